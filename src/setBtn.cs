/*
 * Drives the settings and exit controls. A child button toggles the Animator's setB flag, and
 * Escape outside MapScene toggles the exit panel, pausing or resuming the timer through
 * Control.control.timetick. ExittoMap returns to MapScene after 0.5 s while requesting an ad.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class setBtn : MonoBehaviour
{
    public GameObject exitUI;

    public AdsManager unityadsManager;

    Animator anim;
    bool setb, exit;

    void Start()
    {
        anim = GetComponent<Animator>();

        transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate ()
        {
            sound.sd.PlayClick();
            setb = !setb;
        });
    }

    void Update()
    {
        anim.SetBool("setB", setb);

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (SceneManager.GetActiveScene().name != "MapScene")
            { ShowExitUI(); }
        }
    }

    public void ShowExitUI()
    {
        sound.sd.PlayClick();

        exit = !exit;

        exitUI.SetActive(exit);

        if (exit)
        {
            sound.sd.PlayBoardSd();

            Control.control.timetick = false;
        }
        else
        {
            Control.control.timetick = true;
        }
    }

    public void ExittoMap()
    {
        sound.sd.PlayClick();

        StartCoroutine(BacktoMap());

        // BacktoMap has already run up to its first wait, so ShowingAds, when the game is lost, is
        // called before this ad request.
        unityadsManager.ShowAd(string.Empty);
    }

    IEnumerator BacktoMap()
    {
        if (Control.control.lose)
        {
            Control.control.ShowingAds();
        }

        yield return new WaitForSeconds(0.5f);

        SceneManager.LoadScene("MapScene");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
