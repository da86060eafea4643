// The scenes that Unity's editor would hold: each is built from the objects, components and
// inspector fields that the scripts look up or are wired to. Art is blank, named placeholders.
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        // Each name maps to a builder that LoadScene runs; SelectMode needs only the shared
        // objects and its own script.
        SceneManager.AddScene("Splash", Splash);
        SceneManager.AddScene("MenuScene", MenuScene);
        SceneManager.AddScene("SelectMode", () => { Common(); Add<SelectMode>("SelectMode"); });
        SceneManager.AddScene("MapScene", MapScene);
        SceneManager.AddScene("GameScene", GameScene);
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // A null parent leaves the object at the scene root.
        go.transform.parent = parent?.transform;
        // Objects made with active false start hidden, as the panels do until a script shows them.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Makes a new active object carrying one component and returns the component.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null) where T : Component => Make(name, parent).AddComponent<T>();

    // Sets a field as the inspector does, private serialized ones included.
    static void Wire(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    static void Labels(object target, GameObject parent, string fields)
    {
        // Each space-separated name becomes a label child of parent and is wired into the field of
        // that name, so "coinText" under coinBoaUI fills control.coinText.
        foreach (string field in fields.Split(' ')) Wire(target, field, Add<TextMeshProUGUI>(field, parent));
    }

    /// <summary>
    /// Names run from zero: Placeholders&lt;Material&gt;("Block", 7) gives Block0 to Block6.
    /// </summary>
    static T[] Placeholders<T>(string name, int count) where T : Object, new() =>
        Enumerable.Range(0, count).Select(i => new T { name = name + i }).ToArray();

    static void Splash()
    {
        Make("Load").AddComponent<Load>();
        sound sd = Add<sound>("sound");
        // Each player gets its own AudioSource on its own object.
        sd.audioSound = sd.gameObject.AddComponent<AudioSource>();
        music ms = Add<music>("music");
        ms.audioMusic = ms.gameObject.AddComponent<AudioSource>();
        foreach (Component c in new Component[] { sd, ms })
        {
            // Every public AudioClip field gets a clip named after the field, so playing menums
            // prints "[music] menums".
            foreach (FieldInfo f in c.GetType().GetFields().Where(f => f.FieldType == typeof(AudioClip)))
                f.SetValue(c, new AudioClip { name = f.Name });
        }
    }

    // Control and the settings object stand in every scene but the splash.
    static GameObject Common()
    {
        Control control = Add<Control>("Control");
        setBtn settings = Add<setBtn>("setBtn");
        settings.gameObject.AddComponent<Animator>();
        GameObject buttons = Make("buttons", settings.gameObject);
        // soundBtn and musicBtn sit under setBtn's buttons child; music.StopMusic finds musicBtn
        // by that name to keep it in step.
        Add<Toggle>("soundBtn", buttons);
        Add<Toggle>("musicBtn", buttons);
        Add<Button>("settingsBtn", settings.gameObject);
        // exitUI starts hidden at the root.
        settings.exitUI = Make("exitUI", null, false);
        // One AdsManager is shared by setBtn and Control.
        settings.unityadsManager = control.unityadsManager = Add<AdsManager>("AdsManager");
        // Returned so GameScene can reach the Control on it.
        return control.gameObject;
    }

    static void MenuScene()
    {
        Common();
        Menu menu = Add<Menu>("Menu");
        // Both Menu panels start hidden under the Menu object.
        menu.rateUI = Make("rateUI", menu.gameObject, false);
        menu.supportUI = Make("supportUI", menu.gameObject, false);
    }

    static void MapScene()
    {
        Common();
        Map map = Add<Map>("Map");
        map.levelBtn = LevelButton("levelBtn");
        map.levelbtnVega = LevelButton("levelbtnVega");
        map.levelList = Make("levelList");
        map.toggleList = Make("toggleList");
        ToggleGroup group = map.toggleList.AddComponent<ToggleGroup>();
        map.switchTgls = new Toggle[7];
        for (int i = 0; i < 7; i++)
        {
            // levelList gets children "0" to "6", each with one "grid" child.
            Make("grid", Make(i.ToString(), map.levelList));
            Toggle toggle = map.switchTgls[i] = Add<Toggle>(i.ToString(), map.toggleList);
            toggle.group = group;
            // Only toggle 0 starts on; the listener is added after isOn is set, so building the
            // scene doesn't call SwitchToggle.
            toggle.isOn = i == 0;
            toggle.onValueChanged.AddListener(on => map.SwitchToggle());
        }
    }

    // Child 0 holds the Button with its number, child 1 is the lock.
    static GameObject LevelButton(string name)
    {
        GameObject button = Make(name);
        // The root holds a same-named child with the Button, whose hidden "number" child carries
        // the Text.
        Make("number", Add<Button>(name, button).gameObject, false).AddComponent<Text>();
        Make("lock", button);
        // Marked as an asset, as Resources does for the prefabs it loads.
        Engine.ToAsset(button);
        return button;
    }

    static void GameScene()
    {
        Control control = Common().GetComponent<Control>();
        GameObject cam = Make("MainCamera");
        // Camera.main finds the camera by this tag, and Cube.Start reads Game and Util through
        // Camera.main, so they must sit on this one object.
        cam.tag = "MainCamera";
        // From (0, 10, -10) tilted down 45 degrees, the view runs straight at the origin.
        cam.transform.position = new Vector3(0, 10, -10);
        cam.transform.rotation = Quaternion.Euler(45, 0, 0);
        cam.AddComponent<Camera>();
        Util util = cam.AddComponent<Util>();
        Game game = cam.AddComponent<Game>();
        cam.AddComponent<SwipeDetector>();
        cam.AddComponent<cameramv>();

        util.star = Make("star");
        Engine.ToAsset(util.star);
        // Util's lists are private, so reflection sets them: Block0 to Block6, vegetable0 to
        // vegetable6 and default0 to default6.
        Wire(util, "listMaterialBlock", Placeholders<Material>("Block", 7));
        Wire(util, "listTextureVegateble", Placeholders<Texture>("vegetable", 7));
        Wire(util, "listTexturePokemon", Placeholders<Texture>("default", 7));
        // Both markers share one material, and Cube.Start takes selected1's material as each
        // block's default.
        var block = new Material { name = "block" };
        game.selected1 = Make("selected1", null, false);
        game.selected1.AddComponent<MeshRenderer>().material = block;
        game.selected2 = Make("selected2", null, false);
        game.selected2.AddComponent<MeshRenderer>().material = block;

        control.backgr = Add<Image>("background").gameObject;
        control.backgrounds = Placeholders<Sprite>("background", 3);
        Labels(control, Make("hud"), "levelText scoreText hintText timeText");
        // Each panel starts hidden at the root and is wired to Control's field of the same name.
        foreach (string panel in "x2combo x3combo x3hints x1min x3coins shuffleText winUI loseUI extraUI coinStore coinBoaUI hintStore".Split(' '))
            Wire(control, panel, Make(panel, null, false));
        // These run after the panels exist, since the labels go under them.
        Labels(control, control.winUI, "winScoreText winbonusText");
        Labels(control, control.loseUI, "losescoreText losebonusText");
        Labels(control, control.coinBoaUI, "coinText");
        Labels(control, control.coinStore, "priceText1 priceText2 priceText3");
        control.videoAdsBtn = Make("videoAdsBtn");
        control.videoAdsBtn.AddComponent<hintAd>();
        control.purchaser = control.gameObject.AddComponent<Purchaser>();
        control.AdmobAD = control.gameObject.AddComponent<AdmodManager>();
        // exitUI is reached through GameObject.Find on the active setBtn that Common made at the
        // start of this method.
        control.allBoas = new[] { control.winUI, control.loseUI, control.extraUI, control.coinStore, control.hintStore,
            GameObject.Find("setBtn").GetComponent<setBtn>().exitUI };
    }
}
