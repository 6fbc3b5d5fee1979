/*
 * Drives the Home scene as a player would. Each test starts the scene, calls a button's method on
 * Home, and lets the engine run frames where the effect is delayed. It then reads the labels,
 * images, camera colour, mixer levels, saved PlayerPrefs and printed output. Settings saved before
 * Start stand for an earlier run that the scene has to restore.
 */
using System.Globalization;
using System.Linq;
using System.Net;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests : PhoneTest
{
    [Fact]
    public void StartRestoresTheSavedSettings()
    {
        // These are saved before the scene starts, so Home finds them as settings from an earlier
        // run.
        PlayerPrefs.SetInt("Dark", 1);
        PlayerPrefs.SetInt("Music", -80);
        PlayerPrefs.SetInt("sfx", -80);
        PlayerPrefs.SetInt("LangState", 1);
        Start("Home");
        Assert.Equal(new Color32(47, 47, 47, 255), Camera.main.backgroundColor);
        Assert.Equal(Dark, Label("Label3").color);
        // Scenes builds Label4–7 white, and dark mode leaves them white while Label3 and Label8
        // take the dark colour.
        Assert.Equal(new Color32(255, 255, 255, 255), Label("Label4").color);
        Assert.Equal(Dark, Label("Label8").color);
        Assert.Equal("Oyna", Label("Label0").text);
        Assert.Equal(-80, Level("Music"));
        Assert.Equal(-80, Level("sfxs"));
        Assert.Equal(Off, Get<Image>("MusicImage").color);
        Assert.Equal(Off, Get<Image>("SoundImage").color);
        // With music saved at -80 dB, no background-sound copy is made.
        Assert.Null(GameObject.Find("bgs(Clone)"));
        Assert.Equal("LvlsInAnim", Get<Animation>("Slide").played);
        Assert.True(Screen.autorotateToPortrait);
        Assert.False(Screen.autorotateToLandscapeLeft);
    }

    [Theory]
    [InlineData("tr-TR", "Oyna", 1)]
    [InlineData("en-US", "Play", 2)]
    public void FirstRunTakesTheSystemLanguageAndPlaysTheBackgroundSound(string culture, string play, int saved)
    {
        // Application.systemLanguage reads CurrentUICulture, so tr-TR gives Turkish. LangState 1
        // then stands for Turkish and 2 for English, as in the Lang test below.
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        Start("Home");
        Assert.Equal(play, Label("Label0").text);
        Assert.Equal(saved, PlayerPrefs.GetInt("LangState"));
        Assert.True(GameObject.Find("bgs(Clone)").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void PlayLoadsTheLevelsAfterASecondAndComingBackSlidesOut()
    {
        Start("Home");
        Home.LoadLvls();
        // The load comes about a second after the click. At 0.9 s the scene is still Home; by 1.1
        // s the next frame has built Lvls.
        Engine.Run(0.9f);
        Assert.Equal("Home", Engine.scene);
        Engine.Run(0.2f);
        Assert.Equal("Lvls", Engine.scene);
        // Coming back to Home after the levels scene plays the slide out, and From is back to 0.
        Start("Home");
        Assert.Equal("LvlsOutAnim", Get<Animation>("Slide").played);
        Assert.Equal(0, PlayerPrefs.GetInt("From"));
    }

    [Fact]
    public void LangSwitchesTheEightLabelsAndIsSaved()
    {
        Start("Home");
        Home.Lang();
        // Only Label0–7 are translated; Label8 and Label9 keep their text.
        Assert.Equal(Scenes.Turkish, Enumerable.Range(0, 8).Select(i => Label("Label" + i).text));
        Assert.Equal(1, PlayerPrefs.GetInt("LangState"));
        Home.Lang();
        Assert.Equal(Scenes.English, Enumerable.Range(0, 8).Select(i => Label("Label" + i).text));
        Assert.Equal(2, PlayerPrefs.GetInt("LangState"));
    }

    [Fact]
    public void MusicFadesOutAndBackIn()
    {
        Start("Home");
        Home.MusicOnf();
        // The 1.5 s of frames let the fade reach -80 dB before the level, the saved value and the
        // removed source are checked.
        Engine.Run(1.5f);
        Assert.Equal(-80, Level("Music"));
        Assert.Equal(-80, PlayerPrefs.GetInt("Music"));
        Assert.Null(GameObject.Find("bgs(Clone)"));
        Assert.Equal(Off, Get<Image>("MusicImage").color);
        Home.MusicOnf();
        Engine.Run(1.5f);
        Assert.Equal(0, Level("Music"));
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.NotNull(GameObject.Find("bgs(Clone)"));
        Assert.Equal(On, Get<Image>("MusicImage").color);
        PlayerPrefs.SetInt("sfx", -80); // sounds off, music on: the music still plays and fades out
        Start("Home");
        Assert.NotNull(GameObject.Find("bgs(Clone)"));
        Home.MusicOnf();
        Engine.Run(1.5f);
        Assert.Null(GameObject.Find("bgs(Clone)"));
        // Exceptions thrown in a message or click are caught and printed by the engine with their
        // type name rather than failing the test, so the test looks for that name in Output.
        Assert.DoesNotContain("NullReferenceException", Output);
    }

    [Fact]
    public void SfxSwitchesTheSoundsAndIsSaved()
    {
        Start("Home");
        Home.SfxOnf();
        Assert.Equal(-80, Level("sfxs"));
        Assert.Equal(-80, PlayerPrefs.GetInt("sfx"));
        Assert.Equal(Off, Get<Image>("SoundImage").color);
        Home.SfxOnf();
        Assert.Equal(0, Level("sfxs"));
        Assert.Equal(On, Get<Image>("SoundImage").color);
    }

    [Fact]
    public void DarkSwitchChangesTheColoursAndIsSaved()
    {
        Start("Home");
        Home.DarkSwitch();
        Assert.Equal(new Color32(47, 47, 47, 255), Camera.main.backgroundColor);
        Assert.Equal(Dark, Label("Label9").color);
        Assert.Equal(Dark, Get<Image>("DarkSwImage").color);
        Assert.Equal(1, PlayerPrefs.GetInt("Dark"));
        Home.DarkSwitch();
        Assert.Equal(new Color32(218, 220, 220, 255), Camera.main.backgroundColor);
        Assert.Equal(new Color32(76, 76, 76, 255), Label("Label9").color);
        Assert.Equal(0, PlayerPrefs.GetInt("Dark"));
    }

    [Fact]
    public void BackKeyClosesInfoThenOptionsThenQuits()
    {
        Start("Home");
        Home.OpenCloseOptions();
        Home.OpenCloseOptions(); // ignored while the panels move
        // A second of frames lets the opening panel finish moving before the next click is taken.
        Engine.Run(1f);
        Assert.True(Find("Options").activeSelf);
        Home.OpenCloseInfo();
        Engine.Run(1f);
        Assert.True(Find("Info").activeSelf);
        // Each back press closes only the panel opened last: Info first, then Options, and only a
        // third press quits.
        Back();
        Assert.False(Find("Info").activeSelf);
        Assert.True(Find("Options").activeSelf);
        Back();
        Assert.False(Find("Options").activeSelf);
        Assert.False(Engine.quit);
        Back();
        Assert.True(Engine.quit);
    }

    [Fact]
    public void EmailUsOpensAMailtoWithTheDevice()
    {
        Start("Home");
        Home.EmailUs();
        Assert.Contains("OpenURL mailto:pelvolin@gmail.com?subject=FEEDBACK%2FQUESTION&body=Please%20Enter%20your%20message%20here%0A", Output);
        // WebUtility.UrlEncode writes a space as '+', so the machine name is expected with each
        // '+' changed to %20, as in the rest of the body.
        Assert.Contains("%0A%0AModel%3A%20" + WebUtility.UrlEncode(SystemInfo.deviceModel).Replace("+", "%20") + "%0A%0AOS%3A%20", Output);
    }

    [Fact]
    public void LinksOpenTheirUrls()
    {
        Start("Home");
        Home.Eric();
        Home.Fb();
        Home.Tw();
        Home.Rate();
        Assert.Contains("OpenURL http://www.soundimage.org", Output);
        Assert.Contains("OpenURL https://www.facebook.com/pelvolin/", Output);
        Assert.Contains("OpenURL https://twitter.com/belrizo", Output);
        Assert.Contains("OpenURL market://details?id=com.pelvolin.hexaturn", Output);
    }
}
