using UnityEngine;
using UnityEngine.UI;

public class music : MonoBehaviour
{
    public static music ms = null;

    public AudioClip menums, gamems;

    public AudioSource audioMusic;
    public static bool stopms;

    private GameObject musicBtn;

    /// <summary>
    /// As with sound, the first instance survives scene loads and later copies destroy themselves.
    /// </summary>
    void Awake()
    {
        if (ms == null)
        {
            DontDestroyOnLoad(gameObject);

            ms = this;
        }
        else if (ms != this)
        {
            Destroy(gameObject);
        }
    }

    public void StopMusic()
    {
        musicBtn = GameObject.Find("musicBtn");

        // stopms is static, so the mute state outlives any one instance; each call flips it.
        stopms = !stopms;
        sound.sd.PlayClick();

        audioMusic.mute = stopms;

        // Keeps the on-screen toggle in step, as sound.StopSound does for soundBtn.
        if (musicBtn)
        {
            musicBtn.GetComponent<Toggle>().isOn = stopms;
        }
    }

    public void PlayMenuMusic()
    {
        PlayLoop(menums);
    }

    public void PlayGameMusic()
    {
        PlayLoop(gamems);
    }

    void PlayLoop(AudioClip clip)
    {
        audioMusic.clip = clip;
        audioMusic.loop = true;
        audioMusic.Play();
    }
}
