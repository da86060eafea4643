using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The engine stand-in is one static world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game afresh through the host for each test and reads what it printed.
/// </summary>
public static class Play
{
    static StringWriter output;

    public static void Start()
    {
        Engine.Reset();
        sound.sd = null;
        music.ms = null;
        sound.stopsd = music.stopms = false;
        Control.level = 1;
        Control.coin = Control.hint = 5;
        Control.noads = 0;
        UnityPurchasing.approvePurchases = false;
        Application.quit = false;
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.GetTempFileName());
        Console.SetOut(output = new StringWriter());
        Host.Start();
    }

    // Runs the commands and returns what they printed.
    public static string Run(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands) Host.Run(command);
        return output.ToString();
    }

    // From the splash through the menu, mode select and map into a level, unlocked up to it; returns
    // what the level's start printed.
    public static string ToLevel(int level, int mode = 0)
    {
        Start();
        if (level > 1) PlayerPrefsX.SetIntArray("levels", Enumerable.Range(1, level).ToArray());
        Run("wait 3", "call Menu.StartGame", "wait 0.6", "call SelectMode.ChooseMode " + mode, "wait 0.6");
        for (int page = 0; page < (level - 1) / 12; page++) Run("call Map.SwitchRight");
        return Run("click " + level, "wait 1.2");
    }

    public static bool Shown(string name) => GameObject.Find(name) != null;

    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static GameObject Blocks => Camera.main.GetComponent<Util>().Blocks;

    public static Cube[] Cubes => Blocks.transform.Cast<Transform>().Select(t => t.GetComponent<Cube>()).ToArray();

    public static string Text(string name) => Find<TMPro.TextMeshProUGUI>(name).text;

    public static object Field(object target, string name) =>
        target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
}
