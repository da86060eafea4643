/*
 * Runs the main menu by starting menu music and then a title sound, and by handling button
 * callbacks that play a click, toggle the rate and support panels, open web pages, or load the
 * mode selection scene after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour {

    public GameObject rateUI;
    public GameObject supportUI;

	// Use this for initialization
	IEnumerator Start () {
        music.ms.PlayMenuMusic();
        yield return new WaitForSeconds(0.1f);
        sound.sd.PlayTitleSd();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void StartGame()
    {
        sound.sd.PlayPlaySd();
        StartCoroutine(GotoScene("SelectMode"));
    }

    IEnumerator GotoScene(string name)
    {
        // The scene loads half a second after the call, so the play sound from StartGame starts
        // before the scene changes.
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene(name);
    }
    
    public void ShowRateUI(bool r)
    {
        sound.sd.PlayClick();
        // The flag is inverted first, so passing false shows the panel and plays the board sound,
        // while passing true hides it.
        r = !r;
        rateUI.SetActive(r);
        if (r) { sound.sd.PlayBoardSd(); }
    }

    public void ShowSupportUI(bool s)
    {
        sound.sd.PlayClick();
        // This uses the same inversion as ShowRateUI: false shows the panel and true hides it.
        s = !s;
        supportUI.SetActive(s);
        if (s) { sound.sd.PlayBoardSd(); }
    }

    public void GotoGameUrl()
    {
        sound.sd.PlayClick();
        Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
    }

    public void GotoStoreUrl()
    {
        sound.sd.PlayClick();
        Application.OpenURL("http://play.google.com/store/dev?id=YOUR_DEVELOPER_ID");
    }

    public void PrivacyUrl()
    {
        sound.sd.PlayClick();
        Application.OpenURL("http://privacy.example/policy");
    }
}
