/*
 * Builds the level-select pages. Each page gets 12 buttons, named 1, 2, 3 and so on in creation
 * order. Buttons for levels listed under "levels" in PlayerPrefs are revealed and set
 * Control.level before loading GameScene. The toggles and the left and right buttons switch which
 * page is shown, and StartLevel records the highest unlocked level as "lastmax" to choose the page
 * shown next time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Map : MonoBehaviour
{
    public GameObject levelBtn, levelbtnVega, levelList, toggleList;
    List<GameObject> levelBtns = new List<GameObject>();
    private int[] levels;

    private int newmax;

    public Toggle[] switchTgls;
    private Toggle tglON;
    private bool exit = false;

    // Use this for initialization
    void Start()
    {
        music.ms.PlayMenuMusic();
        // A game mode of 1 uses the levelbtnVega prefab; any other value, including the default 0
        // when the key is missing, uses levelBtn.
        int gameMode = PlayerPrefs.GetInt("gamemode");

        for (int i = 0; i < levelList.transform.childCount; i++)
        {
            for (int j = 0; j < 12; j++)
            {
                if(gameMode == 1)
                {
                    GameObject lvl = Instantiate(levelbtnVega, levelList.transform.GetChild(i).GetChild(0));
                    levelBtns.Add(lvl);
                }
                else
                {
                    GameObject lvl = Instantiate(levelBtn, levelList.transform.GetChild(i).GetChild(0));
                    levelBtns.Add(lvl);
                }
                
            }
        }
        for (int i = 0; i < levelBtns.Count; i++)
        {
            // Names are 1-based, so button i belongs to level i + 1, and the click handlers parse
            // the level back from the name.
            levelBtns[i].name = (i + 1).ToString();
        }

        if (PlayerPrefs.HasKey("levels"))
        {
            levels = PlayerPrefsX.GetIntArray("levels");
            // Without a "levels" key, newmax stays 0 and only level 1 is opened below.
            newmax = levels.Max();
            foreach (GameObject lvBtn in levelBtns)
            {
                if (levels.Contains(int.Parse(lvBtn.name)))
                {
                    // An unlocked button has child 1 hidden and the label under child 0 shown with
                    // a two-digit number, such as "07".
                    lvBtn.transform.GetChild(1).gameObject.SetActive(false);
                    lvBtn.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                    lvBtn.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = int.Parse(lvBtn.name).ToString("00");
                    lvBtn.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
                    {
                        sound.sd.PlayPlaySd();
                        Control.level = int.Parse(lvBtn.name);
                        StartCoroutine(StartLevel());
                    });
                }
            }
        }
        else
        {
            levelBtns[0].transform.GetChild(1).gameObject.SetActive(false);
            levelBtns[0].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            levelBtns[0].transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "01";
            levelBtns[0].transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
            {
                sound.sd.PlayPlaySd();
                Control.level = 1;
                StartCoroutine(StartLevel());
            });
        }

        if (PlayerPrefs.HasKey("lastmax"))
        {
            int lastmax = PlayerPrefs.GetInt("lastmax");
            if (newmax > lastmax)
            {
                // Button index is level minus 1, so levelBtns[newmax - 1] belongs to level newmax.
                // Its grandparent is a page whose name parses as the page index.
                SetToggleOn(int.Parse(levelBtns[newmax - 1].transform.parent.parent.name));
            }
            else
            {
                // With no newly unlocked level, the page holding the current Control.level is
                // shown.
                SetToggleOn(int.Parse(levelBtns[Control.level - 1].transform.parent.parent.name));
            }
        }
        else
        {
            SetToggleOn(0);
        }
    }

    private void Update()
    {
        // The exit flag lets Escape start only one trip back to the menu.
        if(Input.GetKeyDown(KeyCode.Escape) && !exit)
        {
            exit = true;
            BacktoMenu();
        }
    }

    public void SwitchLeft()
    {
        sound.sd.PlayClick();
        // Each toggle's name is its page index; if several are on, the last one found is used.
        foreach (Toggle t in switchTgls)
        {
            if (t.isOn)
            {
                tglON = t;
            }
        }
        if (int.Parse(tglON.name) > 0)
        {
            switchTgls[int.Parse(tglON.name) - 1].isOn = true;
            SetToggleOn(int.Parse(tglON.name) - 1);
        }
    }

    public void SwitchRight()
    {
        sound.sd.PlayClick();
        foreach (Toggle t in switchTgls)
        {
            if (t.isOn)
            {
                tglON = t;
            }
        }

        // Pages above index 6 are not reached by this button.
        if (int.Parse(tglON.name) < 6)
        {
            switchTgls[int.Parse(tglON.name) + 1].isOn = true;
            SetToggleOn(int.Parse(tglON.name) + 1);
        }
    }

    public void SwitchToggle()
    {
        sound.sd.PlayClick();
        foreach (Toggle t in switchTgls)
        {
            if (t.isOn)
            {
                SetToggleOn(int.Parse(t.name));
            }
        }
    }

    /// <summary>
    /// Shows only the page with index t; every other page is hidden.
    /// </summary>
    private void SetToggleOn(int t)
    {
        for (int i = 0; i < levelList.transform.childCount; i++)
        {
            if (t == i)
            {
                levelList.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                levelList.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    private IEnumerator StartLevel()
    {
        if (PlayerPrefs.HasKey("levels"))
        {
            // Saves the current maximum, so the next Map load moves to a new page only if a higher
            // level has been unlocked since.
            PlayerPrefs.SetInt("lastmax", newmax);
        }
        foreach (GameObject lvBtn in levelBtns)
        {
            // Disables every level button, so no second level can be started during the one-second
            // wait.
            lvBtn.transform.GetChild(0).GetComponent<Button>().interactable = false;
        }
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene("GameScene");
    }

    public void BacktoMenu()
    {
        sound.sd.PlayClick();
        StartCoroutine(GotoMenu());
    }

    private IEnumerator GotoMenu()
    {
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene("MenuScene");
    }
}
