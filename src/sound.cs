/*
 * Keeps one audio player alive across scenes: the first instance stores itself in the static sd
 * and survives scene loads, and any later copy destroys its own GameObject in Awake. Other scripts
 * play effects through sd's Play methods, each of which sends one-shot clips through the single
 * audioSound source.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class sound : MonoBehaviour
{
    public static sound sd = null;

    public AudioClip titlesd, playsd, click, scoresd, coinsd, boardsd,
        selectsd, winsd, losesd, textsd, shufflesd, hintsd, warnsd;

    public AudioSource audioSound;
    /// <summary>
    /// Static mute state, kept across scene loads and mirrored to the toggle that StopSound syncs.
    /// </summary>
    public static bool stopsd;

    private GameObject soundBtn;

    void Awake()
    {
        if (sd == null)
        {
            //initialiase static member sd
            DontDestroyOnLoad(gameObject);

            sd = this;
        }
        else if (sd != this)
        {
            Destroy(gameObject);
        }
    }

    public void StopSound()
    {
        soundBtn = GameObject.Find("soundBtn");

        stopsd = !stopsd;
        // The click is played before the new mute value is applied to the source.
        PlayClick();

        if (audioSound != null)
        {
            audioSound.mute = stopsd;
        }

        // The toggle is looked up by name on each call, so a scene without soundBtn just skips the
        // sync.
        if (soundBtn)
        {
            soundBtn.GetComponent<Toggle>().isOn = stopsd;
        }
    }

    public void PlayTitleSd()
    {
        audioSound.PlayOneShot(titlesd);
    }

    public void PlayPlaySd()
    {
        audioSound.PlayOneShot(playsd);
    }

    public void PlayClick()
    {
        audioSound.PlayOneShot(click);
    }

    public void PlayScoreSd()
    {
        audioSound.PlayOneShot(scoresd);
    }

    public void PlayCoinSd()
    {
        audioSound.PlayOneShot(coinsd);
    }

    public void PlayBoardSd()
    {
        audioSound.PlayOneShot(boardsd);
    }

    public void PlaySelectSd()
    {
        audioSound.PlayOneShot(selectsd);
    }

    public void PlayWinSd()
    {
        audioSound.PlayOneShot(winsd);
    }

    public void PlayLoseSd()
    {
        audioSound.PlayOneShot(losesd);
    }

    public void PlayTextSd()
    {
        audioSound.PlayOneShot(textsd);
    }

    public void PlayHintSd()
    {
        audioSound.PlayOneShot(hintsd);
    }

    public void PlayShuffleSd()
    {
        audioSound.PlayOneShot(shufflesd);
    }

    public void PlayWarnSd()
    {
        StartCoroutine(WarnSd());
    }

    /// <summary>
    /// Plays the warning clip three times, 0.6 s apart.
    /// </summary>
    IEnumerator WarnSd()
    {
        audioSound.PlayOneShot(warnsd);

        yield return new WaitForSeconds(0.6f);

        audioSound.PlayOneShot(warnsd);

        yield return new WaitForSeconds(0.6f);

        audioSound.PlayOneShot(warnsd);
    }
}
