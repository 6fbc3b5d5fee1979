/*
 * Builds the two scenes by hand. Register puts Home and Lvls into Engine.scenes so that
 * SceneManager.LoadScene can name them, and the engine calls the named builder at the start of the
 * next frame, after clearing the previous scene's objects. Home makes the camera, a HomeMan and
 * the panels, labels and images it drives, and fills the shared mixer that Program's Show prints.
 * Lvls makes a MainMan and an IAPManager, and hands the MainMan to the IAPManager. Panel, Label
 * and Picture each make one new object, which the GameObject constructor adds to the scene list.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

// The scenes as the Unity editor wires them: their objects, and the fields that the inspector sets.
public static class Scenes
{
    public static readonly string[] English = { "Play", "Options", "Music", "Sound", "Dark mode", "Language", "Rate us", "Feedback" };
    public static readonly string[] Turkish = { "Oyna", "Ayarlar", "Müzik", "Ses", "Karanlık mod", "Dil", "Oy ver", "Geri bildirim" };
    public static AudioMixer mixer;

    public static void Register()
    {
        Engine.scenes["Home"] = Home;
        Engine.scenes["Lvls"] = Lvls;
    }

    static void Home()
    {
        // The two label colours used below; the tests expect the same grey (76, 76, 76) back on
        // Label9 once dark mode is turned off.
        Color32 grey = new Color32(76, 76, 76, 255), white = new Color32(255, 255, 255, 255);
        new GameObject("Main Camera").AddComponent<Camera>().backgroundColor = new Color32(218, 220, 220, 255);
        HomeMan home = new GameObject("HomeMan").AddComponent<HomeMan>();
        home.SlideAnim = Panel("Slide", true);
        home.OptAnim = Panel("Options", false);
        home.InfoAnim = Panel("Info", false);
        home.bgmPrefab = new GameObject("bgs");
        home.bgmPrefab.AddComponent<AudioSource>();
        Engine.objects.Remove(home.bgmPrefab); // a prefab is an asset, not a scene object
        // Both exposed parameters start at 0 dB, and the stub's SetFloat changes only names
        // already present, so a level set under any other name is dropped.
        home.master = mixer = new AudioMixer { levels = { ["Music"] = 0, ["sfxs"] = 0 } };
        home.strgsEng = English;
        home.strgsTr = Turkish;
        // This gives ten labels, Label0 to Label9: the eight English strings, then two more.
        // Label0–3 and Label8–9 are grey and Label4–7 white; for example, i = 5 is neither below 4
        // nor above 7, so it is white.
        home.txts = English.Concat(new[] { "soundimage.org", "v1.0" })
            .Select((s, i) => Label("Label" + i, s, i < 4 || i > 7 ? grey : white)).ToArray();
        home.sfxImage = Picture("SoundImage", grey);
        home.MusicImage = Picture("MusicImage", grey);
        home.DarkSwImage = Picture("DarkSwImage", new Color32(88, 88, 88, 255));
        home.restxt = Label("restxt", "", grey);
        // The names Lvl1 to Lvl96 line up with the 96 zeroed states on the next line.
        home.comst = Enumerable.Range(1, 96).Select(i => "Lvl" + i).ToArray();
        home.comstates = new int[96];
    }

    static void Lvls()
    {
        Color32 grey = new Color32(76, 76, 76, 255);
        MainMan main = new GameObject("MainMan").AddComponent<MainMan>();
        // Range(2, 4) yields 2, 3, 4 and 5, so the locks are Lock2 to Lock5.
        main.locks = Enumerable.Range(2, 4).Select(i => new GameObject("Lock" + i)).ToArray();
        IAPManager iap = new GameObject("IAPManager").AddComponent<IAPManager>();
        iap.resultText = Label("resultText", "", grey);
        iap.Price1Text = Label("Price1", "", grey);
        iap.Price2Text = Label("Price2", "", grey);
        iap.Price3Text = Label("Price3", "", grey);
        iap.RemoveAdsButton = new GameObject("RemoveAdsButton");
        iap.IAPpnel = new GameObject("IAPpnel");
        iap.pacTxts = new[] { Label("Pack1", "0", grey), Label("Pack2", "0", grey) };
        iap.pacSigns = new[] { new GameObject("PackSign1"), new GameObject("PackSign2") };
        // Both pack signs start hidden.
        foreach (GameObject sign in iap.pacSigns) { sign.SetActive(false); }
        iap.Mainm = true;
        iap.mm = main;
    }

    static Animation Panel(string name, bool shown)
    {
        GameObject panel = new GameObject(name);
        panel.SetActive(shown);
        Animation anim = panel.AddComponent<Animation>();
        // Both states last 1 s. Program's Show reads a state's speed to print a played animation
        // as backwards.
        anim.AddState("LvlsInAnim", 1f);
        anim.AddState("LvlsOutAnim", 1f);
        return anim;
    }

    static Text Label(string name, string text, Color32 color)
    {
        Text label = new GameObject(name).AddComponent<Text>();
        label.text = text;
        label.color = color;
        return label;
    }

    static Image Picture(string name, Color32 color)
    {
        Image image = new GameObject(name).AddComponent<Image>();
        image.color = color;
        return image;
    }
}
