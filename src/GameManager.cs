/*
 * Runs the game as a screen state machine. OnGUI draws the buttons for each State and switches
 * between title, options, controls, shake and game over, while Update drives each frame of play. A
 * round goes ShowShake, then a few shake frames, then StartGame, which adds the manager components
 * and starts SpeedUp. Each frame one velocity vector is passed to every manager's HandleUpdate.
 * HandleGameOver removes the managers and stores totals in PlayerPrefs, then SetGameOverState may
 * show an interstitial ad. Settings, best score and play count persist in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// waiting has no branch in OnGUI or Update, so nothing is drawn or moved while the game is
    /// between screens.
    /// </summary>
    public enum State
    {
        title = 0,
        options = 8,
        controls = 1,
        shake = 3,
        game = 4,
        gameOver = 5,
        waiting = -1,
        twitter = 6,
        submit = 7,
        scores = 9
    };

    /// <summary>
    /// Position maps directly to an index in the sounds array. fart1..fart14 must stay together
    /// and in order, because StartGame picks one at random from fart1 to fart14.
    /// </summary>
    public enum Sounds
    {
        doink,
        angel,
        ducky,
        button1,
        button2,
        fart1,
        fart2,
        fart3,
        fart4,
        fart5,
        fart6,
        fart7,
        fart8,
        fart9,
        fart10,
        fart11,
        fart12,
        fart13,
        fart14,
        whistle,
        rainbow
    };

    //Ad Variables
    private const string MY_BANNERS_AD_UNIT_ID = "YOUR_BANNER_AD_UNIT_ID";
    private const string MY_INTERSTISIALS_AD_UNIT_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

    /// <summary>
    /// Set by OnInterstisialsLoaded and cleared when the ad opens or after SetGameOverState shows
    /// it.
    /// </summary>
    private bool IsInterstisialsAdReady = false; //Check if the Ad have loaded to show it

    //Banners Ad
    private GoogleMobileAdBanner banner1;
    private GoogleMobileAdBanner banner2;

    /// <summary>
    /// Counts game overs since the last interstitial; SetGameOverState shows one only once this
    /// exceeds 4, so on the fifth game over at the earliest.
    /// </summary>
    int adTimer = 0;
    public static float timeSinceLastAd = 0;

    /// <summary>
    /// Set in Awake, so the most recently awoken GameManager is the one reachable through this
    /// field.
    /// </summary>
    static public GameManager instance = null;

    public string allScoresText = string.Empty;

    /// <summary>
    /// SpeedUp loops while this is true; clearing it ends the coroutine after its current wait.
    /// </summary>
    [HideInInspector]
    public bool canSpeedup = true;

    private bool showingOverallScores = true;

    private string m_status = string.Empty;

    private string m_secretKey = "YOUR_SECRET_KEY";

    public string messageUrl = "http://www.games.example/doodledump/message.php";
    private string m_message = string.Empty;

    private bool requestScore;

    private float m_slide = 100f;

    /// <summary>
    /// ShowShake resets this to 0 and Update increments it on each shake frame; with the minimum of
    /// 3 the game starts on the fourth shake frame.
    /// </summary>
    private int m_shakeCounter = 30;
    private int m_shakeCounterMin = 3;

    /// <summary>
    /// The static flags are the settings in effect. The m_ copies below hold the options toggles,
    /// so OnGUI can spot which flag the player changed.
    /// </summary>
    public static bool soundEnabled = true;
    public static bool musicEnabled = true;
    public static bool hasShownControls = false;
    private bool m_musicEnabled = true;
    private bool m_soundEnabled = true;
    /// <summary>
    /// Seconds allowed for GetMessage before GetMessageTimeout stops it.
    /// </summary>
    private float m_timeout = 15f;

    /// <summary>
    /// Set by the options slider in the range 0.5 to 1.5 and passed to the player in StartGame; it
    /// is held only in memory.
    /// </summary>
    private float m_sensitivity = 1f;

    public AudioSource music;
    public AudioSource effects;
    public AudioSource voice;
    /// <summary>
    /// Indexed by the Sounds enum value, so the array order must match the enum.
    /// </summary>
    public AudioClip[] sounds;

    public GUIStyle guiStyle;
    public GUIStyle inputStyle;
    public GUIStyle labelStyle;
    public GUIStyle homeStyle;

    public GUIStyle toggleStyle;
    public GUIStyle guiStyleSelected;
    public GUIStyle textLabelStyle;
    public GUIStyle textLabelStyle2;

    public GUIText guiNews;
    public GUIText guiGameOver;
    public GUIText guiGameOverTotals;
    public GUIText guiSensitivity;

    public GameObject[] spritesTitle;
    public GameObject[] spritesControls;
    public GameObject[] spritesOptions;
    public GameObject[] spritesShake;
    public GameObject[] spritesGameOver;

    public float score;
    public SpriteBum spriteBum;
    public Player spritePoo;
    public GameObject spriteTrailPrefab;
    public GameObject spriteObstaclePrefab;
    public GameObject spritePaperPrefab;
    public GameObject spriteSceneryPrefab;
    public Hud hud;

    public State state = State.title;
    private State m_nextState = State.title;

    private TrailManager m_trailManager;
    private ObstacleManager m_obstacleManager;
    private PaperManager m_paperManager;
    private BackgroundManager m_backgroundManager;

    /// <summary>
    /// Reused each frame; only z is set, to the current forward speed.
    /// </summary>
    private Vector3 m_vector = new Vector3(0, 0, 0);
    private float m_velocity;
    /// <summary>
    /// Multiplier for speed during angel mode; it is 1.5 while active and decays back to 1
    /// afterwards.
    /// </summary>
    private float m_velocityAngel;
    private float m_velocityRate;
    private float m_velocityIncrease;
    private float m_velocityMax;

    private bool m_submitting;

    private bool m_mushroomMode;

    /// <summary>
    /// Taken from toggleStyle before any HD doubling, then written back into the style on each
    /// options pass.
    /// </summary>
    private float toggleWidth;
    private float toggleHeight;

    //SCREEN!
    public Texture2D screenTexture;

    private int i;

    public void Awake()
    {
        instance = this;

        toggleWidth = toggleStyle.fixedWidth;
        toggleHeight = toggleStyle.fixedHeight;

        // HD turns off the TitleMusic object, doubles the toggle size and the vertical offset of
        // the button text, and loads larger fonts from Resources.
        if (GameData.isHD)
        {
            GameObject.Find("TitleMusic").SetActive(false);

            toggleWidth = toggleStyle.fixedWidth * 2;
            toggleHeight = toggleStyle.fixedHeight * 2;

            Font tmpFont = (Font)Resources.Load("Fonts/Lemons Can Fly 40x2");
            textLabelStyle.font = tmpFont;
            textLabelStyle2.font = tmpFont;

            guiStyle.font = (Font)Resources.Load("Fonts/Lemons Can Fly 50x2");
            guiStyle.contentOffset = new Vector2(guiStyle.contentOffset.x, guiStyle.contentOffset.y * 2);

            guiSensitivity.font = (Font)Resources.Load("Fonts/Lemons Can Fly 30x2");

            guiGameOver.font = (Font)Resources.Load("Fonts/Lemons Can Fly 50x2");
            guiGameOverTotals.font = (Font)Resources.Load("Fonts/Lemons Can Fly 30x2");
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public void Start()
    {
        // An empty stored name, including a missing key, falls back to DEFAULT_NAME.
        GameData.PLAYER_NAME = PlayerPrefs.GetString("DoodleDump_Name");

        if(GameData.PLAYER_NAME == string.Empty)
        {
            GameData.PLAYER_NAME = GameData.DEFAULT_NAME;
        }

        // A stored 1 means disabled; a missing key reads as 0, so music and sound default to on.
        if (PlayerPrefs.GetInt("DoodleDump_Music") == 1)
        {
            musicEnabled = false;
        }

        if (PlayerPrefs.GetInt("DoodleDump_Sounds") == 1)
        {
            soundEnabled = false;
        }

        m_musicEnabled = musicEnabled;
        m_soundEnabled = soundEnabled;

        if(musicEnabled)
        {
            music.volume = 1;
            music.Play();
        }

        // Started by name so GetMessageTimeout can stop it with StopCoroutine after m_timeout
        // seconds if the request has not finished.
        StopAllCoroutines();
        StartCoroutine("GetMessage");
        Invoke("GetMessageTimeout", m_timeout);

        InitializeAdMob();
    }

    public void OnApplicationFocus(bool focusStatus) {
        //Control ad request when applications opens and check interstisial ad status.

        if(focusStatus)
        {
            // Start has set up the ads; each return of focus asks for an interstitial again.
            AndroidAdMobController.instance.LoadInterstitialAd();
        }
    }

    void OnInterstisialsLoaded()//Refresh to know if the interstisial ad is ready.
    {
        IsInterstisialsAdReady = true;
    }

    void OnInterstisialsOpen()//Refresh to know if the interstisial ad is ready.
    {
        IsInterstisialsAdReady = false;
    }

    public void TakeScreenShot()
    {
        StartCoroutine("takeScreenShot");
    }

    /// <summary>
    /// Waits for the end of the frame so ReadPixels reads the finished image. Any earlier texture
    /// is destroyed first so each capture replaces the last. The game over buttons appear only once
    /// this has produced a texture.
    /// </summary>
    private IEnumerator takeScreenShot()
    {
        // Wait for screen rendering to complete
        yield return new WaitForEndOfFrame();

        if (screenTexture != null)
        {
            Destroy(screenTexture);
        }

        // Take screenshot
        screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        // Apply uploads the pixels just read so the texture can be used for sharing.
        screenTexture.Apply();
    }

    /// <summary>
    /// Passes the ad unit IDs and targeting to the controller and binds the load and open events to
    /// the interstitial ready flag. It creates a banner at the bottom center and asks for the first
    /// interstitial.
    /// </summary>
    private void InitializeAdMob()
    {
        //Initialize the AdMob SDK
        AndroidAdMobController.instance.Init(MY_BANNERS_AD_UNIT_ID);

        AndroidAdMobController.instance.SetInterstisialsUnitID(MY_INTERSTISIALS_AD_UNIT_ID);

        AndroidAdMobController.instance.SetGender(GoogleGenger.Male);

        AndroidAdMobController.instance.AddKeyword("game");
        AndroidAdMobController.instance.SetBirthday(1989, AndroidMonth.MARCH, 18);
        AndroidAdMobController.instance.TagForChildDirectedTreatment(false);

        AndroidAdMobController.instance.AddTestDevice("YOUR_TEST_DEVICE_ID");

        AndroidAdMobController.instance.addEventListener("on_interstitial_ad_loaded", OnInterstisialsLoaded);
        AndroidAdMobController.instance.addEventListener("on_interstitial_ad_opened", OnInterstisialsOpen);

        banner2 = AndroidAdMobController.instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);

        AndroidAdMobController.instance.LoadInterstitialAd();
    }

    private void GetMessageTimeout()
    {
        StopCoroutine("GetMessage");
    }

    /// <summary>
    /// Does nothing when sound is off. The rainbow clip plays on its own voice source so it does
    /// not cut off effects. Each source holds one clip, so a new effect stops the one already
    /// playing.
    /// </summary>
    public void PlaySound(Sounds sound)
    {
        if (soundEnabled)
        {
            if(sound == Sounds.rainbow)
            {
                voice.clip = sounds[(int)sound];
                voice.Play();
            }
            else
            {
                effects.clip = sounds[(int) sound];
                effects.Play();
            }
        }
    }

    /// <summary>
    /// Reached both from the controls OK button and from a tap anywhere on the controls screen in
    /// Update.
    /// </summary>
    public void HandleGameStart()
    {
        PlaySound(Sounds.button1);
        HideControls();
        ShowShake();
    }

    public void OnGUI()
    {

        if (state == State.options)
        {
            // The layout uses fractions of the screen size, so positions scale with resolution;
            // tsx is the height of one toggle row.
            float sx = Screen.width * 0.105f;
            float sy = Screen.height * 0.17915f;

            float tsx = Screen.height * 0.134585f;
            
            toggleStyle.fixedWidth = toggleWidth;
            toggleStyle.fixedHeight = toggleHeight;

            GUI.Label(new Rect( sx + toggleWidth, sy + (tsx/3), toggleWidth, tsx), "music", textLabelStyle);
            GUI.Label(new Rect( sx + toggleWidth, sy + tsx + (tsx/3), toggleWidth, tsx), "sound fx", textLabelStyle);

            m_musicEnabled = GUI.Toggle(new Rect( sx, sy, toggleWidth, tsx), m_musicEnabled, string.Empty, toggleStyle);
            m_soundEnabled = GUI.Toggle(new Rect( sx, sy + tsx, toggleWidth, tsx), m_soundEnabled, string.Empty, toggleStyle);

            // Music is only played or paused when its flag changed, but the sound flag is copied
            // before the click plays, so turning sound off makes no click.
            if(GUI.changed)
            {
                if(m_musicEnabled != musicEnabled)
                {
                    musicEnabled = m_musicEnabled;

                    if(musicEnabled)
                    {
                        music.Play();
                    }
                    else
                    {
                        music.Pause();
                    }
                }
                
                soundEnabled = m_soundEnabled;
                PlaySound(Sounds.button1);

                //SAVE PRESETS
                if (m_musicEnabled)
                {
                    PlayerPrefs.SetInt("DoodleDump_Music", 0);
                }
                else
                {
                    PlayerPrefs.SetInt("DoodleDump_Music", 1);
                }

                if (m_soundEnabled)
                {
                    PlayerPrefs.SetInt("DoodleDump_Sounds", 0);
                }
                else
                {
                    PlayerPrefs.SetInt("DoodleDump_Sounds", 1);
                }
            }

            if (GUI.Button(new Rect(Screen.width * 0.3f, Screen.height * 0.725f, Screen.width * 0.4f, Screen.height * 0.13333f), "back", guiStyle))
            {
                PlaySound(Sounds.button2);
                state = State.title;
                HideOptions();
                ShowTitle();
            }

            m_sensitivity = GUI.HorizontalSlider(new Rect(Screen.width * 0.1875f, Screen.height * 0.575f, Screen.width * 0.625f, Screen.width * 0.0625f), m_sensitivity, 0.5f, 1.5f);

        }
        else if (state == State.title)
        {
            // Both buttons have separate HD and standard layouts. Play shows the controls screen
            // only the first time in a session, because hasShownControls is static and set by
            // ShowControls; after that it goes straight to the shake.
            if (GUI.Button(
                GameData.isHD ? new Rect(Screen.width * 0.17f, Screen.height * 0.19f, Screen.width * 0.43f, Screen.height * 0.13333f)
                : new Rect(Screen.width * (0.34375f), Screen.height * 0.17708f, Screen.width * 0.4f, Screen.height * 0.13333f), "play", guiStyle))
            {
                PlaySound(Sounds.button1);
                HideTitle();
                if (!hasShownControls)
                {
                    state = State.controls;
                    ShowControls();
                }
                else
                {
                    state = State.shake;
                    ShowShake();
                }
            }

            if (GUI.Button(
                GameData.isHD ? new Rect(Screen.width * 0.17f, Screen.height * 0.295f, Screen.width * 0.43f, Screen.height * 0.13333f)
                : new Rect(Screen.width * (0.546875f), Screen.height * 0.39585f, Screen.width * 0.4f, Screen.height * 0.13333f), "options", guiStyle))
            {
                PlaySound(Sounds.button1);
                state = State.options;
                HideTitle();
                ShowOptions();
            }

            // Refreshed on every title pass, so a message that arrives late from GetMessage still
            // appears.
            guiNews.text = m_message;
        }
        else if (state == State.controls)
        {
            if (GUI.Button(new Rect(Screen.width * 0.3125f, Screen.height * 0.75f, Screen.width * 0.4f, Screen.height * 0.13333f), "ok", guiStyle))
            {
                HandleGameStart();
            }
        }
        else if (state == State.scores)
        {
            // The current tab is drawn in the selected style and its click is ignored. Clicking
            // the other tab switches, clears the text and sets requestScore.
            if (showingOverallScores)
            {
                GUI.Button(new Rect(Screen.width * 0.0625f, Screen.height * 0.06458f, Screen.width * 0.4f, Screen.height * 0.13333f), "overall", guiStyleSelected);
                if (GUI.Button(new Rect(Screen.width * 0.53125f, Screen.height * 0.06458f, Screen.width * 0.4f, Screen.height * 0.13333f), "today", guiStyle))
                {
                    PlaySound(Sounds.button1);
                    showingOverallScores = false;
                    allScoresText = string.Empty;
                    requestScore = true;
                }
            }
            else
            {
                GUI.Button(new Rect(Screen.width * 0.53125f, Screen.height * 0.06458f, Screen.width * 0.4f, Screen.height * 0.13333f), "today", guiStyleSelected);
                if (GUI.Button(new Rect(Screen.width * 0.0625f, Screen.height * 0.06458f, Screen.width * 0.4f, Screen.height * 0.13333f), "overall", guiStyle))
                {
                    PlaySound(Sounds.button1);
                    showingOverallScores = true;
                    allScoresText = string.Empty;
                    requestScore = true;
                }
            }

            GUI.Label(new Rect(Screen.width * 0.06f, Screen.height * 0.25f, Screen.width * 0.60f, Screen.height * 0.55f), allScoresText, textLabelStyle);

            if (GUI.Button(new Rect(Screen.width * 0.3f, Screen.height * 0.725f, Screen.width * 0.4f, Screen.height * 0.13333f), "back", guiStyle))
            {
                PlaySound(Sounds.button2);
                allScoresText = string.Empty;
                state = State.title;
                showingOverallScores = true;
                ShowTitle();
            }
        }
        else if (state == State.gameOver)
        {
            // The game over buttons are drawn only after a screenshot exists.
            if (screenTexture != null)
            {
                if (GUI.Button(new Rect(Screen.width * 0.22f, Screen.height * 0.65f, Screen.width * 0.56f, Screen.height * 0.13333f), "Share", guiStyle))
                {
                    // The score is cast to int, so 12.87 inches is shared as 12.
                    AndroidSocialGate.StartShareIntent("I just scored " + (int)score + " in Doodle Dump", "Can you do better? Download for free on Android http://download.example/doodledump", screenTexture, "face");

                    Debug.Log("Post To Social");
                }

                if (GUI.Button(new Rect(Screen.width * 0.3125f, Screen.height * 0.75375f, Screen.width * 0.4f, Screen.height * 0.13333f), "replay", guiStyle))
                {
                    PlaySound(Sounds.button1);
                    // Replay passes through waiting and calls ShowShake 0.1 seconds later, so no
                    // buttons are drawn in between.
                    state = State.waiting;
                    HideGameOver();
                    Invoke("ShowShake", 0.1f);
                }

                if (GUI.Button(new Rect(0, Screen.height * 0.75375f, Screen.width * 0.20f, Screen.height * 0.13333f), string.Empty, homeStyle ))
                {
                    PlaySound(Sounds.button2);
                    state = State.title;
                    HideGameOver();
                    ShowTitle();
                }
            }

        }
    }

    /// <summary>
    /// A request error or an empty body leaves the message empty; otherwise the body text becomes
    /// the title news.
    /// </summary>
    IEnumerator GetMessage()
    {
        WWW hs_get = new WWW(messageUrl);
        yield return hs_get;

        if (hs_get.error != null)
        {
            m_message = string.Empty;
        }
        else
        {
            if (hs_get.data == string.Empty)
            {
                m_message = string.Empty;
            }
            else
            {
                m_message = hs_get.data;
            }
        }
    }

    /// <summary>
    /// Starts a round by resetting the speed and score and adding a new PaperManager. The paper is
    /// created here, not in StartGame, because the shake branch of Update already calls
    /// m_paperManager.HandleUpdate. HandleGameOver destroys it again.
    /// </summary>
    private void ShowShake()
    {
        Reset();
        hud.HideHud();

        m_shakeCounter = 0;

        spriteBum.StartShake();
        state = State.shake;

        // The component is added by type name, then fetched back so its prefab can be set before
        // Init.
        gameObject.AddComponent("PaperManager");
        m_paperManager = (PaperManager)gameObject.GetComponent("PaperManager");
        m_paperManager.spritePaperPrefab = spritePaperPrefab;
        m_paperManager.Init();

        music.Pause();
    }
    
    public void HandleAngel()
    {
        PlaySound(Sounds.angel);
        spritePoo.ShowAngelMode();
    }

    /// <summary>
    /// Slows the game by 0.5 only while velocity is above 3, so 3.2 becomes 2.7 and 3.0 stays 3.0.
    /// </summary>
    public void HandleRubberDucky()
    {
        PlaySound(Sounds.ducky);
        if(m_velocity > 3)
        {
            m_velocity -= 0.5f;
        }
    }

    public void ShowMushroomMode()
    {
        // The guard keeps a second pickup from replaying the sound or queuing another
        // HideMushroomMode. ShowGameOver's CancelInvoke drops a pending call.
        if(!m_mushroomMode)
        {
            PlaySound(Sounds.rainbow);
            m_mushroomMode = true;
            m_backgroundManager.ShowMushroomMode();
            spritePoo.ShowMushroomMode();
            Invoke("HideMushroomMode", 5);
        }
    }

    public void HideMushroomMode()
    {
        m_mushroomMode = false;
        spritePoo.HideMushroomMode();
    }

    private void HideShake()
    {

    }

    private void ShowOptions()
    {
        guiSensitivity.text = "Change Sensitivity\nLESS             MORE";
        guiSensitivity.active = true;

        for (int i = 0; i < spritesOptions.Length; i++)
        {
            spritesOptions[i].active = true;
        }
    }

    private void HideOptions()
    {
        guiSensitivity.text = string.Empty;
        guiSensitivity.active = false;

        for (int i = 0; i < spritesOptions.Length; i++)
        {
            spritesOptions[i].active = false;
        }
    }

    /// <summary>
    /// Marks the controls as seen, so later plays from the title skip this screen.
    /// </summary>
    private void ShowControls()
    {
        hasShownControls = true;
        for (int i = 0; i < spritesControls.Length; i++)
        {
            spritesControls[i].active = true;
        }
    }

    private void HideControls()
    {
        for (int i = 0; i < spritesControls.Length; i++)
        {
            spritesControls[i].active = false;
        }
    }

    /// <summary>
    /// CancelInvoke drops every pending Invoke on this component, such as GetMessageTimeout and
    /// HideMushroomMode. HandleGameOver therefore queues SetGameOverState only after this runs. A
    /// new record needs a strictly higher score: with a best of 10.00, 12.50 is a record and 10.00
    /// is not. Each score is also added to a stored running total.
    /// </summary>
    private void ShowGameOver()
    {
        m_status = string.Empty;
        m_submitting = false;

        CancelInvoke();

        for (int i = 0; i < spritesGameOver.Length; i++)
        {
            spritesGameOver[i].active = true;
        }

        guiGameOver.text = "DISTANCE\n" + score.ToString("0.00") + " INCHES\n";


        if (score > PlayerPrefs.GetFloat("DoodleDump_PreviousBest"))
        {
            PlayerPrefs.SetFloat("DoodleDump_PreviousBest", score);

            guiGameOverTotals.text = "BEST EVER " + PlayerPrefs.GetFloat("DoodleDump_PreviousBest").ToString("0.00") + " INCHES\n" +
				"NEW RECORD!\n\n";

        }
        else
        {
            guiGameOverTotals.text = "BEST EVER " + PlayerPrefs.GetFloat("DoodleDump_PreviousBest").ToString("0.00") + " INCHES\n";
        }

        float tmpTotal = PlayerPrefs.GetFloat("DoodleDump_Total");
        tmpTotal += score;

        guiGameOverTotals.text += "\nTOTAL SKIDMARKS\n" + tmpTotal.ToString("0.00") + " INCHES\n";
        PlayerPrefs.SetFloat("DoodleDump_Total", tmpTotal);
    }

    private void HideGameOver()
    {
        for (int i = 0; i < spritesGameOver.Length; i++)
        {
            spritesGameOver[i].active = false;
        }
    }

    /// <summary>
    /// Music resumes or stays paused to match the setting. Objects named TitleMusic are skipped, so
    /// once HideTitle or Awake has turned them off they stay off.
    /// </summary>
    private void ShowTitle()
    {
        Debug.Log("ShowTitle");
        guiNews.text = m_message;

        if(musicEnabled)
        {
            music.Play();
        }
        else
        {
            music.Pause();
        }

        guiNews.active = true;

        for (int i = 0; i < spritesTitle.Length; i++)
        {
            if(spritesTitle[i].name == "TitleMusic")
            {
                continue;
            }

            spritesTitle[i].active = true;
        }
    }

    private void HideTitle()
    {
        guiNews.active = false;

        for (int i = 0; i < spritesTitle.Length; i++)
        {
            spritesTitle[i].active = false;
        }
    }

    /// <summary>
    /// With these values SpeedUp adds 0.05 every 2 seconds, so velocity climbs from 2.5 to 8 in
    /// about 110 steps, roughly 220 seconds.
    /// </summary>
    public void Reset()
    {
        Debug.Log("Reset");

        score = 0;

        m_velocity = 2.5f;
        m_velocityRate = 2f;
        m_velocityIncrease = 0.05f;
        m_velocityMax = 8f;

        GameData.PLAYER_DEAD = false;

        m_mushroomMode = false;
    }

    public void GameOver()
    {
        HandleGameOver();

    }

    /// <summary>
    /// The state becomes waiting first, so Update stops calling the managers removed below.
    /// ShowGameOver runs before SetGameOverState is queued because its CancelInvoke would drop that
    /// call. StopAllCoroutines ends SpeedUp and any running GetMessage. Each manager cleans up
    /// through its own Destroy before its component is removed.
    /// </summary>
    public void HandleGameOver()
    {
        Debug.Log("GameOver");
        hud.HideHud();
        state = State.waiting;

        ShowGameOver();

        StopAllCoroutines();

        m_trailManager.Destroy();
        m_backgroundManager.Destroy();
        m_obstacleManager.Destroy();
        m_paperManager.Destroy();

        Destroy(m_trailManager);
        Destroy(m_backgroundManager);
        Destroy(m_obstacleManager);
        Destroy(m_paperManager);

        Invoke("SetGameOverState", 0.5f);
    }

    /// <summary>
    /// Counts this game over toward the ad threshold. When an interstitial is ready and the count
    /// is above 4, the ad is shown, another is requested and the count restarts. Entering gameOver
    /// afterwards lets OnGUI draw the buttons.
    /// </summary>
    private void SetGameOverState()
    {
        adTimer++;
        if (IsInterstisialsAdReady & adTimer > 4)//Check if Ad are ready and the time to show it
        {
            //Show intersiatial
            AndroidAdMobController.instance.ShowInterstitialAd();
            AndroidAdMobController.instance.LoadInterstitialAd();//Request for another Interstisial ad
            IsInterstisialsAdReady = false;
            adTimer = 0;
        }
        state = State.gameOver;
    }

    public void StartGame()
    {
        Reset();

        Debug.Log("RESOLUTION SCALE_Y = " + GameData.RESOLUTION_SCALE_Y);
        Debug.Log("RESOLUTION SCALE_X = " + GameData.RESOLUTION_SCALE_X);

        // The player gets the sensitivity from the options slider, or 1 if it was never moved.
        spritePoo.Init(m_sensitivity);
        SpriteBum.SHAKING = false;

        // Each manager is added as a new component per round and removed again in HandleGameOver.
        gameObject.AddComponent("TrailManager");
        m_trailManager = (TrailManager)gameObject.GetComponent("TrailManager");
        m_trailManager.spriteTrailPrefab = spriteTrailPrefab;
        m_trailManager.target = spritePoo.gameObject.transform;
        m_trailManager.Init();

        gameObject.AddComponent("BackgroundManager");
        m_backgroundManager = (BackgroundManager)gameObject.GetComponent("BackgroundManager");
        m_backgroundManager.spriteSceneryPrefab = spriteSceneryPrefab;
        m_backgroundManager.Init();

        gameObject.AddComponent("ObstacleManager");
        m_obstacleManager = (ObstacleManager)gameObject.GetComponent("ObstacleManager");
        m_obstacleManager.spriteObstaclePrefab = spriteObstaclePrefab;
        m_obstacleManager.Init();

        // Screen (0,0) becomes BOUNDS_BOTTOM_RIGHT and screen (width,height) becomes
        // BOUNDS_TOP_LEFT.
        GameData.BOUNDS_BOTTOM_RIGHT = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
        GameData.BOUNDS_TOP_LEFT = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

        GameData.BOUNDS_TOP_LEFT.y = 0;
        GameData.BOUNDS_BOTTOM_RIGHT.y = 0;

        StartCoroutine("SpeedUp");

        // The counter stops at 13. The first 13 games always play fart13; after that, a random one
        // of fart1 to fart14 plays.
        if (PlayerPrefs.GetInt("DoodleDump_GamePlays") > 12)
        {
            // The integer RandomRange excludes its upper bound, so fart14 plus 1 is passed to
            // include fart14.
            PlaySound((Sounds)UnityEngine.Random.RandomRange((int)Sounds.fart1, (int)Sounds.fart14 + 1));
        }
        else
        {
            PlayerPrefs.SetInt("DoodleDump_GamePlays", PlayerPrefs.GetInt("DoodleDump_GamePlays") + 1);
            PlaySound(Sounds.fart13);
        }

        hud.ShowHud();
    }

    /// <summary>
    /// Every m_velocityRate seconds it raises velocity toward its maximum and lowers the trail
    /// delay toward its minimum.
    /// </summary>
    private IEnumerator SpeedUp()
    {
        while (canSpeedup)
        {
            if (m_velocity < m_velocityMax)
            {
                m_velocity += m_velocityIncrease;
            }
            if(GameData.TRAIL_DELAY > GameData.TRAIL_DELAY_MIN)
            {
                GameData.TRAIL_DELAY -= GameData.TRAIL_DELAY_RATE;
            }
            yield return new WaitForSeconds(m_velocityRate);
        }
    }

    // Update is called once per frame
    public void Update()
    {
        if (state == State.shake)
        {
            // The paper keeps scrolling at base speed while shaking, including the frame StartGame
            // runs.
            m_shakeCounter++;

            if (m_shakeCounter > m_shakeCounterMin)
            {
                state = State.game;
                HideShake();
                StartGame();
            }

            m_vector.x = 0;
            m_vector.y = 0;
            m_vector.z = m_velocity;

            m_paperManager.HandleUpdate(m_vector);
        }
        else if (state == State.game)
        {
            // The boost is frame-based: 1.5 while the angel is active, then 1.35, 1.215, 1.0935,
            // and the next frame's 0.984 is clamped back to 1.
            if (Player.ANGEL_MODE)
            {
                m_velocityAngel = 1.5f;
            }
            else
            {
                m_velocityAngel *= 0.9f;
            }

            if (m_velocityAngel < 1)
            {
                m_velocityAngel = 1f;
            }

            m_vector.x = 0;
            m_vector.y = 0;
            m_vector.z = m_velocity * m_velocityAngel;

            spritePoo.HandleUpdate(m_vector);
            m_trailManager.HandleUpdate(m_vector);
            m_obstacleManager.HandleUpdate(m_vector);
            m_paperManager.HandleUpdate(m_vector);
            m_backgroundManager.HandleUpdate(m_vector);

            // The score uses the base velocity without the angel multiplier, so the angel boost
            // moves faster but adds no extra distance.
            score += m_velocity * GameData.SCALE;
            hud.UpdateDisplay(score);

            // A collision only marks the player dead, once thanks to PLAYER_DEAD; this branch does
            // not end the round itself.
            if (m_obstacleManager.CheckCollisions(spritePoo.transform.position))
            {
                if (!GameData.PLAYER_DEAD)
                {
                    GameData.PLAYER_DEAD = true;
                    spritePoo.HandleDead();
                }
            }
        }
        else if (state == State.scores)
        {
            if (requestScore)
            {
           
                requestScore = false;
            }
        }
        else if(state == State.controls)
        {
            // A tap anywhere works like the OK button drawn in OnGUI.
            if(Input.GetMouseButtonDown(0))
            {
                HandleGameStart();
            }
        }
    }

    /// <summary>
    /// In the editor, marks the two play bounds set by StartGame with unit wire cubes, white for
    /// top left and black for bottom right.
    /// </summary>
    public void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireCube(GameData.BOUNDS_TOP_LEFT, Vector3.one);

        Gizmos.color = Color.black;
        Gizmos.DrawWireCube(GameData.BOUNDS_BOTTOM_RIGHT, Vector3.one);
    }
}
