using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SelectMode : MonoBehaviour {

    public void ChooseMode(int mode)
    {
        sound.sd.PlayPlaySd();
        // Map and Util read the saved mode: 1 is the vegetable set, any other value the default one.
        PlayerPrefs.SetInt("gamemode", mode);
        PlayerPrefs.Save();
        StartCoroutine(GotoMap());
    }

    IEnumerator GotoMap()
    {
        // As in Menu, the play sound starts before the map replaces this scene.
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene("MapScene");
    }
}
