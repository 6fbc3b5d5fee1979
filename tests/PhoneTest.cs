/*
 * Base class for the xUnit tests, which drive the app's scenes through Engine and check the
 * results. The constructor clears saved settings and resets the OFFLINE variable, UI culture,
 * platform and achievement list. Start then clears what lives only in memory, loads a scene and
 * runs it briefly. Helpers find scene objects by name and read captured console output.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test begins on a phone with nothing saved, English, online, and not signed in.
public abstract class PhoneTest
{
    protected static readonly Color32 Dark = new Color32(200, 200, 200, 255), On = new Color32(89, 89, 89, 255), Off = new Color32(168, 167, 165, 255);
    static StringWriter output = new StringWriter();

    protected PhoneTest()
    {
        PlayerPrefs.DeleteAll();
        Environment.SetEnvironmentVariable("OFFLINE", null);
        CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Achievements.Clear();
    }

    // The app started anew on the same phone: what it held in memory is gone, the saved settings stay.
    protected static void Start(string scene)
    {
        Engine.quit = false;
        PlayGamesPlatform.Instance.SignOut();
        // The private static store controller would otherwise outlive a Start, so IAPManager would
        // skip setting up the store again.
        typeof(IAPManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // A new writer for each start means Output holds only what was printed since the latest
        // Start.
        Console.SetOut(output = new StringWriter());
        Scenes.Register();
        SceneManager.LoadScene(scene);
        // A short run lets the loaded scene's start-up work happen before the test asserts
        // anything.
        Engine.Run(0.1f);
    }

    protected static string Output => output.ToString();
    protected static List<string> Achievements => PlayGamesPlatform.Instance.achievements;
    protected static HomeMan Home => Get<HomeMan>("HomeMan");
    protected static IAPManager Iap => Get<IAPManager>("IAPManager");
    protected static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);
    protected static T Get<T>(string name) => Find(name).GetComponent<T>();
    protected static Text Label(string name) => Get<Text>(name);
    protected static float Level(string name) => Scenes.mixer.levels[name];

    protected static void Back()
    {
        Engine.PressBack();
        // The extra 1.2 seconds lets timed work started by the back press finish.
        Engine.Run(1.2f);
    }
}
