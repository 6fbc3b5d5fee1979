/*
 * Drives the home menu scene. On start it restores saved settings from PlayerPrefs (theme, music
 * and effect levels, language), applies them to the mixer and UI, and finds or creates the
 * background music object. The "logged" key mirrors Play Games sign-in, and CompPCheck turns saved
 * level states and flags into achievement reports whenever the user is signed in. The options and
 * info panels slide in and out through Invoke-delayed callbacks, and the moving flag blocks new
 * toggles until the pending callback has run. The "From" key, set before loading the level scene,
 * picks which slide clip plays when this scene starts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class HomeMan : MonoBehaviour {

    /// <summary>
    /// SlideAnim moves the home content away before the options panel or the level scene appears.
    /// Its clips, like the panels' clips, are played backwards by setting speed to -1 and time to
    /// the clip length.
    /// </summary>
    public Animation SlideAnim, OptAnim, InfoAnim;

    public GameObject bgmPrefab;

    public AudioMixer master;

    public Image sfxImage, MusicImage;

    /// <summary>
    /// CheckLang writes only entries 0–7, so strgsTr and strgsEng need at least 8 entries. Theme
    /// recoloring covers indices 0–3 and 8 onward.
    /// </summary>
    public Text[] txts;
    public string[] strgsTr;
    public string[] strgsEng;

    /// <summary>
    /// comst holds the PlayerPrefs key for each level state and is read into comstates by index in
    /// Start. CompPCheck reads indices up to 95, so comstates needs at least 96 entries and comst
    /// at least as many as comstates.
    /// </summary>
    public string[] comst;
    public int[] comstates;
    /// <summary>
    /// Counts how many TurnnAch calls have arrived in the exact order 0, 1, 2 and so on.
    /// </summary>
    public int tAch;
    public Text restxt;
    public Image DarkSwImage;

    AudioSource bgm;
    /// <summary>
    /// Mixer values: the toggles and fades write 0 for on and -80 for off. For dark, 1 means the
    /// dark theme.
    /// </summary>
    int musicLevel, sfxLevel, dark;
    int lang;
    /// <summary>
    /// Opting and Infoing track which panels are open. moving stays true while a panel animation's
    /// delayed callback is still pending.
    /// </summary>
    bool Infoing, Opting, musicMuted, moving;

    private void Awake()
    {
        // Activating in Awake makes Play Games the Social backend before Start calls GPlaygames
        // and CompPCheck.
        PlayGamesPlatform.Activate();
    }

    // Use this for initialization
    void Start () {

        Application.targetFrameRate = 30;
        InitLandscapeSupport();

        // A missing key reads 0, so the scene's own colors stay unless dark was saved.
        dark = PlayerPrefs.GetInt("Dark");
        if(dark == 1)
        {
            DarkSwImage.color = new Color32(200, 200, 200, 255);
            Camera.main.backgroundColor = new Color32(47, 47, 47, 255);
            for (int i = 0; i < txts.Length; i++)
            {
                txts[i].color = new Color32(200, 200, 200, 255);
                // Setting i to 7 makes the loop's increment resume at 8, so texts 4–7 keep their
                // color.
                if (i == 3) { i = 7; }
            }
        }
       
        // Missing keys read 0, so a first run starts with music and effects on.
        musicLevel = PlayerPrefs.GetInt("Music");
        sfxLevel = PlayerPrefs.GetInt("sfx");
        master.SetFloat("sfxs", sfxLevel);

        // LoadLvls writes 2, so returning from the level scene plays the slide clip instead of the
        // entry clip.
        if(PlayerPrefs.GetInt("From") == 2)
        {
            SlideAnim.Play("LvlsOutAnim");
        }       
        else { SlideAnim.Play("LvlsInAnim"); }
        // Stored music levels are 0 or -80, so anything below -3 counts as muted.
        musicMuted = musicLevel < -3;
        
        master.SetFloat("Music", musicLevel);
        // The music object is looked up by its clone name and reused if it exists, otherwise
        // created. This happens when effects are on or music is unmuted.
        if (sfxLevel == 0 || !musicMuted)
        {
            if (!GameObject.Find("bgs(Clone)"))
            {
                GameObject go1 = Instantiate(bgmPrefab, transform.position, transform.rotation);
                bgm = go1.GetComponent<AudioSource>();
            }
            else
            {
                GameObject bg = GameObject.Find("bgs(Clone)");
                bgm = bg.GetComponent<AudioSource>();
            }
        }


        // Dark grey marks a switch as on, light grey as off.
        sfxImage.color = sfxLevel == 0 ? new Color32(89, 89, 89, 255) : new Color32(168, 167, 165, 255);
        MusicImage.color = !musicMuted ? new Color32(89, 89, 89, 255) : new Color32(168, 167, 165, 255);

        // LangState 0 means never chosen, 1 Turkish strings, 2 English strings. On a first run
        // with a Turkish system language, Lang sees lang 0 and switches to 1. Any other language
        // stores 2 and leaves the scene's text unchanged.
        lang = PlayerPrefs.GetInt("LangState");
        if (lang == 1)
        {
            CheckLang();
        }
        else if (lang == 0)
        {
            if (Application.systemLanguage == SystemLanguage.Turkish)
            {
                Lang();
            }
            else { lang = 2; PlayerPrefs.SetInt("LangState", 2); }
        }

        // Resetting From makes a later entry from elsewhere play the normal entry clip.
        PlayerPrefs.SetInt("From", 0);
        for (int i = 0; i < comstates.Length; i++)
        {
            comstates[i] = PlayerPrefs.GetInt(comst[i]);
        }
        // Sign-in is attempted automatically only if the user signed in before.
        if(PlayerPrefs.GetInt("logged") == 1)
        {
            GPlaygames();
        }
        // Reports only if already signed in at this moment. The sign-in started above completes
        // later, and AchUI checks again after its own sign-in.
        CompPCheck();
    }

    /// <summary>
    /// On success only the key and the label change. The sign-out watcher starts only when this is
    /// called while already signed in, or from AchUI.
    /// </summary>
    public void GPlaygames()
    {
        if(!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) => {
                if (success)
                {
                    if (PlayerPrefs.GetInt("logged") == 0)
                    {
                        PlayerPrefs.SetInt("logged", 1);
                    }
                    restxt.text = "logged in";
                }
                else
                {
                    restxt.text = "connection failed";
                    Invoke("Cleartxt", 2f);

                }
            });
        }
        else
        {
            restxt.text = "logged in";
            StartCoroutine(CheckGPG());
        }
        
    }

    /// <summary>
    /// Signs in first when needed. On success it starts the sign-out watcher and reports earned
    /// achievements before opening the achievements screen. On failure it shows a message for two
    /// seconds.
    /// </summary>
    public void AchUI()
    {
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) => {
                if (success)
                {
                    StartCoroutine(CheckGPG());
                    CompPCheck();
                    Social.ShowAchievementsUI();

                }
                else
                {
                    restxt.text = "connection failed";
                    Invoke("Cleartxt", 2f);
                }
            });
        }
        else
        {
            StartCoroutine(CheckGPG());
            Social.ShowAchievementsUI();
        }
    }

    /// <summary>
    /// Polls every 0.3 s plus one frame while signed in. Once the user is signed out it clears
    /// "logged", so Start stops trying automatic sign-in. Each call starts its own watcher.
    /// </summary>
    IEnumerator CheckGPG()
    {
        yield return new WaitForSeconds(.3f);
        while (Social.localUser.authenticated)
        {
            yield return new WaitForSeconds(.3f);
            yield return null;
        }
        PlayerPrefs.SetInt("logged", 0);
    }

    void Cleartxt()
    {
        restxt.text = string.Empty;
    }

    /// <summary>
    /// A state of 1 or more at index 22, 46, 70 or 94 earns one achievement each. Each block of 24
    /// (0–23, 24–47, 48–71, 72–95) earns another only if every state in it is at least 2.
    /// </summary>
    void CompPCheck()
    {
        if (Social.localUser.authenticated)
        {
            if (comstates[22] >= 1)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_1", 100f, (bool result) => {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }
            if (comstates[46] >= 1)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_2", 100f, (bool result) => {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }
            if (comstates[70] >= 1)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_3", 100f, (bool result) => {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }
            if (comstates[94] >= 1)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_4", 100f, (bool result) => {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }

            // The loop breaks on the first state of 1 or less, so reaching i == 23 means all 24
            // passed. Example: states 0–22 all 2 and state 23 equal to 1 breaks at 23 before the
            // report.
            for (int i = 0; i < 24; i++)
            {
                if (comstates[i] <= 1) { break; }
                if (i == 23)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_5", 100f, (bool result) => {
                        Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                    });
                }
            }

            for (int i = 24; i < 48; i++)
            {
                if (comstates[i] <= 1) { break; }
                if (i == 47)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_6", 100f, (bool result) => {
                        Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                    });
                }
            }

            for (int i = 48; i < 72; i++)
            {
                if (comstates[i] <= 1) { break; }
                if (i == 71)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_7", 100f, (bool result) => {
                        Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                    });
                }
            }

            for (int i = 72; i < 96; i++)
            {
                if (comstates[i] <= 1) { break; }
                if (i == 95)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_8", 100f, (bool result) => {
                        Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                    });
                }
            }

            // TurnnAch sets this flag when the sequence was finished while signed out, so the
            // achievement is reported at a later sign-in.
            if (PlayerPrefs.GetInt("HexaTurner") == 1)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_9", 100f, (bool result) => {
                    Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                });
            }

        }
    }
    // Update is called once per frame
    void Update () {
		// With options open, Back closes info if it is open and otherwise closes options. With
		// options closed it quits the application.
		if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(Opting)
            {
                if(Infoing)
                {
                    OpenCloseInfo();
                }
                else
                {
                    OpenCloseOptions();
                }
            }
            else
            {
                Application.Quit();
            }
        }
	}

    /// <summary>
    /// Plays the slide clip backwards from its end and loads the level scene one second later. From
    /// 2 tells the next Start of this scene to enter with the slide clip.
    /// </summary>
    public void LoadLvls()
    {
        PlayerPrefs.SetInt("From", 2);

        Invoke("LoadingLvl", 1f);

        SlideAnim["LvlsOutAnim"].speed = -1;
        SlideAnim["LvlsOutAnim"].time = SlideAnim["LvlsOutAnim"].length;
        SlideAnim.Play("LvlsOutAnim");

    }

    void LoadingLvl()
    {
        SceneManager.LoadScene("Lvls");
    }

    /// <summary>
    /// Toggles between Turkish (1) and English (2) and saves the choice. Any value other than 1,
    /// including the unset 0, moves to Turkish.
    /// </summary>
    public void Lang()
    {
        if (lang == 1)
        {
            lang = 2;
            PlayerPrefs.SetInt("LangState", 2);
            CheckLang();
        }
        else
        {
            lang = 1;
            PlayerPrefs.SetInt("LangState", 1);
            CheckLang();
        }
    }

    /// <summary>
    /// Copies the first eight strings of the chosen language into txts. With lang 0 nothing
    /// changes.
    /// </summary>
    void CheckLang()
    {
        int ch = 8;
        if (lang == 1)
        {
            for (int i = 0; i < ch; i++)
            {
                txts[i].text = strgsTr[i];
            }
        }
        else if (lang == 2)
        {
            for (int i = 0; i < ch; i++)
            {
                txts[i].text = strgsEng[i];
            }
        }
    }


    /// <summary>
    /// Each toggle stops the opposite fade by name before starting its own, so a running fade is
    /// cut off and the new one starts from the mixer's current value. StopCoroutine(string) only
    /// finds coroutines that were started by name, as both are here.
    /// </summary>
    public void MusicOnf()
    {
        if (musicMuted)
        {
            StopCoroutine("fadeOut");
            StartCoroutine("fadeIn");

        }
        else
        {
            StopCoroutine("fadeIn");
            StartCoroutine("fadeOut");
        }
    }

    /// <summary>
    /// Sets the flag first, so a second toggle during the fade runs fadeOut. It finds or creates
    /// the music object, then raises the mixer value at 40 units per second from no lower than -35
    /// up to -2, and finally sets 0. Example: from -80, clamped to -35, this takes about (35 - 2) /
    /// 40 ≈ 0.8 s.
    /// </summary>
    IEnumerator fadeIn()
    {
        musicMuted = false;
        if (!GameObject.Find("bgs(Clone)"))
        {
            GameObject go1 = Instantiate(bgmPrefab, transform.position, transform.rotation);
            bgm = go1.GetComponent<AudioSource>();
        }
        else
        {
            GameObject bg = GameObject.Find("bgs(Clone)");
            bgm = bg.GetComponent<AudioSource>();
        }

        MusicImage.color = new Color32(89, 89, 89, 255);
        float val;
        master.GetFloat("Music", out val);
        // Clamping keeps the audible fade short even when the stored value is -80.
        if (val <= -35)
        {
            val = -35;
        }

        while (val < -2f)
        {
            val += Time.deltaTime * 40;
            master.SetFloat("Music", val);
            yield return new WaitForSeconds(0);
        }
        master.SetFloat("Music", 0);
        PlayerPrefs.SetInt("Music", 0);
    }

    /// <summary>
    /// Lowers the value at 40 units per second until it is below -40, then sets -80, saves it and
    /// destroys the music object, so the next fadeIn or Start creates a fresh one. From 0 this
    /// takes about one second.
    /// </summary>
    IEnumerator fadeOut()
    {
        musicMuted = true;
        float val;
        master.GetFloat("Music", out val);
        if (val <= -35)
        {
            val = -35;
        }
        MusicImage.color = new Color32(168, 167, 165, 255);
        while (val > -40f)
        {
            val -= Time.deltaTime * 40;
            master.SetFloat("Music", val);
            yield return new WaitForSeconds(0);
        }
        master.SetFloat("Music", -80);
        PlayerPrefs.SetInt("Music", -80);
        bgm.Stop();
        Destroy(bgm.gameObject);
    }

    public void SfxOnf()
    {
        // Toggles between 0 and -80. Switching effects on also finds or creates the music object,
        // as Start does.
        sfxLevel = sfxLevel == 0 ? -80 : 0;
        master.SetFloat("sfxs", sfxLevel);
        PlayerPrefs.SetInt("sfx", sfxLevel);
        if (sfxLevel == 0)
        {
            sfxImage.color = new Color32(89, 89, 89, 255);
            if (!GameObject.Find("bgs(Clone)"))
            {
                GameObject go1 = Instantiate(bgmPrefab, transform.position, transform.rotation);
                bgm = go1.GetComponent<AudioSource>();
            }
            else
            {
                GameObject bg = GameObject.Find("bgs(Clone)");
                bgm = bg.GetComponent<AudioSource>();
            }
        }
        else
        {
            sfxImage.color = new Color32(168, 167, 165, 255);
        }
    }

    public void DarkSwitch()
    {
        // Flips the theme and saves it, then recolors the switch icon, camera background and texts
        // with the same index skip as Start.
        dark = dark == 1 ? 0 : 1;
        PlayerPrefs.SetInt("Dark", dark);
        if(dark == 0)
        {
            DarkSwImage.color = new Color32(88, 88, 88, 255);
            Camera.main.backgroundColor = new Color32(218, 220, 220, 255);
            for (int i = 0; i < txts.Length; i++)
            {
                txts[i].color = new Color32(76, 76, 76, 255);
                if(i == 3) { i = 7; }
            }
        }
        else
        {
            DarkSwImage.color = new Color32(200, 200, 200, 255);
            Camera.main.backgroundColor = new Color32(47, 47, 47, 255);
            for (int i = 0; i < txts.Length; i++)
            {
                txts[i].color = new Color32(200, 200, 200, 255);
                if (i == 3) { i = 7; }
            }
        }
    }

    /// <summary>
    /// Opens a mail draft with a fixed subject and a body prefilled with the device model and OS.
    /// Both parts are escaped so spaces and line breaks survive the mailto link.
    /// </summary>
    public void EmailUs()
    {
        string email = "pelvolin@gmail.com";
        string subject = MyEscapeURL("FEEDBACK/QUESTION");
        string body = MyEscapeURL("Please Enter your message here" + "\n\n\n\n" + "________" + "\n\nModel: " + SystemInfo.deviceModel + "\n\nOS: " + SystemInfo.operatingSystem + "\n\n" + "________");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);

    }
    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    /// <summary>
    /// Eric, Fb, Tw and Rate each open a fixed external address with the system handler. Rate uses
    /// the market: scheme, which an Android store app handles.
    /// </summary>
    public void Eric()
    {
        Application.OpenURL("http://www.soundimage.org");
    }

    public void Fb()
    {
        Application.OpenURL("https://www.facebook.com/pelvolin/");
    }

    public void Tw()
    {
        Application.OpenURL("https://twitter.com/belrizo");
    }

    public void Rate()
    {
        Application.OpenURL("market://details?id=com.pelvolin.hexaturn");
    }

    /// <summary>
    /// Opening plays the slide clip backwards, and OptAnims shows the options panel after 0.8 s.
    /// Closing plays the options clip backwards, and OptAnims restores the slide after 1 s. Calls
    /// made while moving is set are ignored.
    /// </summary>
    public void OpenCloseOptions()
    {
        if(!moving)
        {
            if (!Opting)
            {
                Opting = true; moving = true;
                SlideAnim["LvlsOutAnim"].speed = -1;
                SlideAnim["LvlsOutAnim"].time = SlideAnim["LvlsOutAnim"].length;
                SlideAnim.Play("LvlsOutAnim");
                Invoke("OptAnims", .8f);
                
            }
            else
            {
                Opting = false; moving = true;
                OptAnim["LvlsInAnim"].speed = -1;
                OptAnim["LvlsInAnim"].time = OptAnim["LvlsInAnim"].length;
                OptAnim.Play("LvlsInAnim");
                Invoke("OptAnims", 1f);
            }
        }
        
    }

    /// <summary>
    /// Runs from the delayed Invoke and acts on the Opting value set when the toggle began.
    /// Clearing moving here lets the next toggle through. Closing deactivates the options panel.
    /// </summary>
    void OptAnims()
    {
        if (Opting)
        {
            moving = false;
            OptAnim["LvlsInAnim"].speed = 1;
            OptAnim["LvlsInAnim"].time = 0;
            OptAnim.gameObject.SetActive(true);
            OptAnim.Play("LvlsInAnim");
        }
        else
        {
            moving = false;
            SlideAnim.Play("LvlsOutAnim");
            SlideAnim["LvlsOutAnim"].speed = 1;
            SlideAnim["LvlsOutAnim"].time = 0;
            OptAnim.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same pattern as OpenCloseOptions one level deeper: the options panel slides away before info
    /// appears and comes back after info closes. It shares the moving flag, so options and info
    /// toggles block each other.
    /// </summary>
    public void OpenCloseInfo()
    {       
        if (!moving)
        {
            if (!Infoing)
            {
                 Infoing = true; moving = true;
                OptAnim["LvlsOutAnim"].speed = -1;
                OptAnim["LvlsOutAnim"].time = OptAnim["LvlsOutAnim"].length;
                OptAnim.Play("LvlsOutAnim");
                Invoke("InfoAnims", .8f);

            }
            else
            {
               Infoing = false; moving = true;
                InfoAnim["LvlsInAnim"].speed = -1;
                InfoAnim["LvlsInAnim"].time = InfoAnim["LvlsInAnim"].length;
                InfoAnim.Play("LvlsInAnim");
                Invoke("InfoAnims", 1f);
            }
        }
       
    }

    /// <summary>
    /// The delayed half of OpenCloseInfo, mirroring OptAnims with the info panel in place of
    /// options.
    /// </summary>
    void InfoAnims()
    {
        if (Infoing)
        {
            moving = false;
            InfoAnim["LvlsInAnim"].speed = 1;
            InfoAnim["LvlsInAnim"].time = 0;
            InfoAnim.gameObject.SetActive(true);
            InfoAnim.Play("LvlsInAnim");
        }
        else
        {
            moving = false;
            OptAnim.Play("LvlsOutAnim");
            OptAnim["LvlsOutAnim"].speed = 1;
            OptAnim["LvlsOutAnim"].time = 0;
            InfoAnim.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The argument must equal the current count, so 0, 1, … 7 in order reaches 8 and earns the
    /// achievement. Any out-of-order value resets to 0; for example 0, 1, 3 leaves tAch at 0. Only
    /// reaching exactly 8 triggers, so a further call with 8 does not repeat it. When signed out,
    /// it saves a flag for CompPCheck instead.
    /// </summary>
    public void TurnnAch(int an)
    {
        if (an == tAch)
        {
            tAch++;
            if (tAch == 8)
            {
                if (Social.localUser.authenticated)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_9", 100f, (bool result) => {
                        Debug.Log(result ? "Reported achievement" : "Failed to report achievement");
                    });

                    UnityEngine.Analytics.Analytics.CustomEvent("HexaTurner");
                }
                else
                {
                    PlayerPrefs.SetInt("HexaTurner", 1);
                }
            }
           
        }
        else { tAch = 0; }
    }

    void InitLandscapeSupport()
    {
        // Portrait is always allowed. The other three orientations follow the value
        // AndroidRotationLockUtil.AllowAutorotation returns.
        bool allowAutorotation = AndroidRotationLockUtil.AllowAutorotation();

        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = allowAutorotation;
        Screen.autorotateToLandscapeLeft = allowAutorotation;
        Screen.autorotateToLandscapeRight = allowAutorotation;
    }
}
