/*
 * Runs one round of the game scene. It keeps the countdown, score and bonus, shows the win, lose
 * and extra-time panels, and loads the next scene. Level, coins and hints are static, so they keep
 * their values across scene loads: Map sets level before GameScene loads, and Start reads the
 * saved coin and hint counts and picks the round's time. Update counts the timer down, and
 * SetTimeText ends the round at zero through TimeUp, which leads to CheckWin or the extra-time
 * panel. CheckWin ends the round as won once matches is zero or below.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;


public class Control : MonoBehaviour
{

    /// <summary>
    /// Awake sets this, so other scripts such as hintAd reach the live instance; each later Awake
    /// replaces it with the newer instance.
    /// </summary>
    public static Control control;


    public static int noads;
    /// <summary>
    /// Map writes this before loading GameScene, and StartNextLevel adds one. It also indexes
    /// leveltimes, which has 85 entries, so it must stay between 0 and 84.
    /// </summary>
    public static int level = 1;
    /// <summary>
    /// These starting counts apply only until PlayerPrefs holds "coin" or "hint"; Start then loads
    /// the saved counts over them.
    /// </summary>
    public static int coin = 5;
    public static int hint = 5;

    /// <summary>
    /// GetLevelTime fills this, replacing any array set in the Inspector.
    /// </summary>
    public float[] leveltimes;
    public Sprite[] backgrounds;

    public int score = 0, bonus = 0;

    public TextMeshProUGUI levelText, scoreText, hintText, timeText;
    public TextMeshProUGUI coinText, losescoreText, losebonusText, winScoreText;
    public TextMeshProUGUI winbonusText, priceText1, priceText2, priceText3;
    public GameObject backgr, x2combo, x3combo, x3hints, x1min, x3coins, winUI, loseUI, extraUI;
    public GameObject coinStore, coinBoaUI, hintStore, shuffleText, videoAdsBtn;
    /// <summary>
    /// Seconds left in the round. Update lowers it, a bonus block adds 60 and bought extra time
    /// adds 180.
    /// </summary>
    private float time;
    /// <summary>
    /// timetick gates the countdown. warn makes the ten-second sound play once; nothing in this
    /// class sets it back to false.
    /// </summary>
    public bool timetick, warn;

    public List<GameObject> stars = new List<GameObject>();
    public GameObject[] allBoas;

    /// <summary>
    /// CheckWin treats zero or below as a won round.
    /// </summary>
    public int matches = 0;
    public bool win = false, lose = false;

    public Purchaser purchaser;

    public AdsManager unityadsManager;
    public AdmodManager AdmobAD;


    private void Awake() {
        control = this;
    }

    private IEnumerator Start()
    {
        // The toggles show the mute state before they are wired, so a click flips it once.
        GameObject.Find("soundBtn").GetComponent<Toggle>().isOn = sound.stopsd;
        GameObject.Find("musicBtn").GetComponent<Toggle>().isOn = music.stopms;
        GameObject.Find("soundBtn").GetComponent<Toggle>().onValueChanged.AddListener((b) => { sound.sd.StopSound(); });
        GameObject.Find("musicBtn").GetComponent<Toggle>().onValueChanged.AddListener((b) => { music.ms.StopMusic(); });
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            music.ms.PlayGameMusic();
            backgr.GetComponent<Image>().sprite = backgrounds[Random.Range(0, backgrounds.Length)];
            if (PlayerPrefs.HasKey("coin"))
                coin = PlayerPrefs.GetInt("coin");
            if (PlayerPrefs.HasKey("hint"))
                hint = PlayerPrefs.GetInt("hint");
            GetLevelTime();
            time = leveltimes[level];
            levelText.text = "LEVEL " + level.ToString("00");
            SetHintText();
            SetScoreText();
            SetTimeText(time);
            // Starts the countdown half a second after the board and texts are set up.
            yield return new WaitForSeconds(0.5f);
            timetick = true;
        }
    }

    void Update()
    {

        // The time > 0 test stops ticking once zero is reached, so each expiry calls SetTimeText,
        // and through it TimeUp, only once.
        if (timetick == true && time > 0)
        {
            time -= Time.deltaTime;
            if (time <= 0)
            {
                time = 0;
            }
            SetTimeText(time);
        }
    }

    public void SetHintText()
    {
        hintText.text = hint.ToString();
    }

    public void SetScores(string blockTag)
    {
        StartCoroutine(ScoreEffects(blockTag));
        // This runs right away, before ScoreEffects finishes its 0.7 second wait; score and bonus
        // are already counted then.
        CheckWin();
    }


    /// <summary>
    /// A "BlockG" block earns 40 points plus one of four rewards; any other tag earns 20 points and
    /// no bonus. Each branch test draws a new Random.value, so the tests do not share one roll.
    /// </summary>
    private IEnumerator ScoreEffects(string blockTag)
    {
        sound.sd.PlayScoreSd();
        if (blockTag == "BlockG")
        {
            if (Random.value > 0.9f)
            {
                score += 40;
                bonus += 20;
                x3coins.SetActive(true);
                yield return new WaitForSeconds(0.7f);
                x3coins.SetActive(false);
                // Coins, hints and time are granted only after the 0.7 second banner, so a scene
                // load during that wait stops the coroutine before the grant.
                coin += 3;
                PlayerPrefs.SetInt("coin", coin);
            }
            else if (Random.value < 0.1f)
            {
                score += 40;
                bonus += 20;
                x3hints.SetActive(true);
                yield return new WaitForSeconds(0.7f);
                x3hints.SetActive(false);
                hint += 3;
                PlayerPrefs.SetInt("hint", hint);
                SetHintText();
            }
            else if (Random.value >= 0.1f && Random.value < 0.2f)
            {
                score += 40;
                bonus += 40;
                x1min.SetActive(true);
                yield return new WaitForSeconds(0.7f);
                x1min.SetActive(false);
                time += 60;
                SetTimeText(time);
            }
            else
            {
                score += 40;
                bonus += 20;
                x2combo.SetActive(true);
                yield return new WaitForSeconds(0.7f);
                x2combo.SetActive(false);
            }
            sound.sd.PlayTextSd();
        }
        else
        {
            score += 20;
        }
        SetScoreText();
        // Writes the coin or hint change to disk, together with any other PlayerPrefs changes not
        // yet saved.
        PlayerPrefs.Save();
    }

    public void SetScoreText()
    {
        scoreText.text = score.ToString();
    }

    /// <summary>
    /// Index 0 holds 0, so each index matches its level number. Level 1 gets 90 seconds and level
    /// 84, the last entry, gets 160; a higher level makes Start throw IndexOutOfRangeException.
    /// </summary>
    public void GetLevelTime()
    {
        leveltimes = new float[] {
            0f, 90f, 120f, 180f, 240f, 240f, 200f, 220f, 200f, 180f, 240f,
            180f,200f,100f,90f,220f,80f,60f,120f,60f,70f,210f,
            120f,180f,90f,100f,60f,180f,120f,140f,80f,100f,60f,150f,
            170f,120f,160f,90f,120f,90f,90f,120f,150f,90f,110f,
            120f,80f,70f,110f,120f,120f,140f,130f,125f,160f,
            90f,120f,120f,140f,130f,150f,145f,90f,100f,120f,
            120f,
            80f,
            90f,
            90f,
            100f,
            90f,
            110f,
            100f,
            110f,
            60f,
            80f,
            90f,
            110f,
            60f,
            90f,
            60f,
            120f,
            140f,
            150f,
            160f
        };
    }

    /// <summary>
    /// Example: 125.7 seconds gives 2 minutes and 5 seconds, shown as "02:05".
    /// </summary>
    public void SetTimeText(float time)
    {
        int minutes = Mathf.FloorToInt(time / 60f);
        int seconds = Mathf.FloorToInt(time % 60f);

        if (seconds == 60)
        {
            seconds = 0;
            minutes--;
        }

        timeText.text = minutes.ToString("00") + ":" + seconds.ToString("00");
        if (!warn && time <= 10)
        {
            warn = true;
            sound.sd.PlayWarnSd();
        }

        // At zero the countdown stops and lose is set, but TimeUp still calls CheckWin, which can
        // turn the round into a win.
        if (time <= 0)
        {
            timetick = false;
            timeText.text = "00:00";
            lose = true;
            StartCoroutine(TimeUp());
        }
    }

    /// <summary>
    /// h is the panel's current state and gets inverted, so passing false opens the store and
    /// passing true closes it. Opening pauses the countdown, and closing always restarts it.
    /// </summary>
    public void ShowHintStore(bool h)
    {
        sound.sd.PlayClick();
        h = !h;
        hintStore.SetActive(h);
        coinBoaUI.SetActive(h);
        if (h)
        {
            sound.sd.PlayBoardSd();
            timetick = false;
        }
        else
        {
            timetick = true;
        }
    }

    /// <summary>
    /// Destroys every hint marker held in stars.
    /// </summary>
    public void DestroyHints()
    {
        if (control.stars.Count > 0)
        {
            foreach (GameObject star in control.stars)
            {
                Destroy(star);
            }
        }
    }

    /// <summary>
    /// Uses the same inverted flag as ShowHintStore. It fetches local prices before copying them
    /// into the three labels, and it does not pause the timer.
    /// </summary>
    public void ShowCoinStore(bool s)
    {
        sound.sd.PlayClick();
        s = !s;
        coinStore.SetActive(s);
        if (s)
        {
            sound.sd.PlayBoardSd();
            purchaser.GetLocalPrices();
            priceText1.text = purchaser.price1;
            priceText2.text = purchaser.price2;
            priceText3.text = purchaser.price3;
        }
    }

    /// <summary>
    /// Checks for a win at once and again after half a second. The extra-time panel opens only if
    /// the round is still not won and lose is still set.
    /// </summary>
    private IEnumerator TimeUp()
    {
        CheckWin();
        yield return new WaitForSeconds(0.5f);
        CheckWin();
        if (!win && lose)
            StartCoroutine(ShowExtraUI());
    }

    private IEnumerator ShowExtraUI()
    {
        yield return new WaitForSeconds(0.5f);
        sound.sd.PlayBoardSd();
        extraUI.SetActive(true);
        coinBoaUI.SetActive(true);
        SetCoinBoa();
    }

    public void SetCoinBoa()
    {
        coinText.text = coin.ToString();
    }

    /// <summary>
    /// Ten coins buy 180 seconds. With fewer coins, ShowCoinStore(false) opens the coin store
    /// instead.
    /// </summary>
    public void BuyExtraTime()
    {
        if (coin >= 10)
        {
            sound.sd.PlayCoinSd();
            coin -= 10;
            PlayerPrefs.SetInt("coin", coin);
            PlayerPrefs.Save();
            SetCoinBoa();
            AddMoreMinutes();

        }
        else
        {
            ShowCoinStore(false);
        }
    }

    /// <summary>
    /// Restarts the countdown. warn stays true, so the warning sound does not play a second time.
    /// </summary>
    private void AddMoreMinutes()
    {
        time += 180;
        SetTimeText(time);
        extraUI.SetActive(false);
        timetick = true;
        coinBoaUI.SetActive(false);
    }

    public void ShowLoseUI()
    {
        sound.sd.PlayLoseSd();
        extraUI.SetActive(false);
        sound.sd.PlayBoardSd();
        loseUI.SetActive(true);
        // The lose panel shows the raw bonus; the win panel also adds a bonus for the time left.
        losebonusText.text = "Bonus Score: " + bonus.ToString();
        losescoreText.text = "Score: " + score.ToString();
        if (coinBoaUI.activeSelf) coinBoaUI.SetActive(false);
    }

    /// <summary>
    /// Each call with matches at zero or below marks the round as won, stops the timer, starts
    /// WinUI and asks AdMob for an interstitial.
    /// </summary>
    public void CheckWin()
    {
        if (matches <= 0)
        {
            lose = false;
            win = true;
            timetick = false;
            StartCoroutine(WinUI());
            if (extraUI.activeSelf)
                extraUI.SetActive(false);
            AdmobAD.ShowInterstial();
        }
    }

    private IEnumerator WinUI()
    {
        yield return new WaitForSeconds(0.5f);
        sound.sd.PlayBoardSd();
        sound.sd.PlayWinSd();
        winUI.SetActive(true);
        // The bonus is 10 for each full minute left, plus bonus. Example: 150 seconds left and a
        // bonus of 40 give 2 * 10 + 40 = 60.
        winbonusText.text = "Bonus Score: " + (Mathf.FloorToInt(time / 60f) * 10 + bonus).ToString();
        winScoreText.text = "Score: " + score.ToString();
        if (extraUI.activeSelf)
            extraUI.SetActive(false);
    }

    public void ReplayLevel()
    {
        sound.sd.PlayClick();
        StartCoroutine(RestartLevel());
    }

    /// <summary>
    /// SaveGame runs before the reload, so replaying also unlocks the next level, and ShowingAds
    /// adds one to the ad play counter.
    /// </summary>
    private IEnumerator RestartLevel()
    {
        SaveGame();
        ShowingAds();
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene("GameScene");
    }

    public void NextLevel()
    {
        sound.sd.PlayClick();
        SaveGame();
        StartCoroutine(StartNextLevel());
    }

    private IEnumerator StartNextLevel()
    {
        // level goes up before the wait, so the reloaded scene's Start reads the new value.
        level++;
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene("GameScene");
    }

    /// <summary>
    /// Returns true if any object in allBoas is active; an empty array gives false.
    /// </summary>
    public bool BoaActive()
    {
        foreach (GameObject boa in allBoas)
        {
            if (boa.activeSelf) return true;
        }
        return false;
    }

    public void WintoMap()
    {
        sound.sd.PlayClick();
        SaveGame();
        StartCoroutine(BacktoMap());
        unityadsManager.ShowAd("");
    }

    private IEnumerator BacktoMap()
    {
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene("MapScene");
    }

    /// <summary>
    /// Adds level + 1 to the unlocked list, but only while it is below 60 and not yet listed.
    /// Example: at level 5 with [1..5], 6 is added; at level 59, 60 is not added. Without a
    /// "levels" key it writes [1, 2] whatever the level.
    /// </summary>
    private void SaveGame()
    {
        List<int> levelsList = new List<int>();
        if (PlayerPrefs.HasKey("levels"))
        {
            levelsList = PlayerPrefsX.GetIntArray("levels").ToList();
            if (level + 1 < 60 && !levelsList.Contains(level + 1))
                levelsList.Add(level + 1);
            PlayerPrefsX.SetIntArray("levels", levelsList.ToArray());
        }
        else
        {
            levelsList.Add(1); levelsList.Add(2);
            PlayerPrefsX.SetIntArray("levels", levelsList.ToArray());
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Calls hintAd.ShowAds, which counts plays and may show an interstitial.
    /// </summary>
    public void ShowingAds()
    {
        videoAdsBtn.GetComponent<hintAd>().ShowAds();
    }



}
