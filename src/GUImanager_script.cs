/*
 * Runs the menus and in-game display of a globe game in which the player locates photographed
 * places. Panels are shown and hidden through their CanvasGroup flags and PanelFadeTo fades, and
 * their labels are filled with localized text that FileLoader returns for the chosen language,
 * while counters mirror GameController's round, attempt, distance and points. Most shared state
 * sits in two strings, choosenLanguage and choosenCategory, and most FileLoader lookups index by
 * both; choosenCategory is "none" while the category list is up. A panel counts as shown when its
 * CanvasGroup is interactable, and many methods read that flag back to decide whether to fade
 * something in or out. Start builds the lookup tables, picks the language, creates pins and resets
 * every panel before the main panel appears, and most coroutines are started and stopped by name
 * so that a restart replaces the running copy.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class GUImanager_script : MonoBehaviour
{
	[Space(10)]public Texture2D footballTexture;
    /***********GoogleAnalytics*****************/
    public GoogleAnalyticsV3 googleAnalytics;
    private string debug_string;
	
	/****outside goes************/
	public GameObject FileLoader_go;
	public GameObject GameController_go;

	/// <summary>
	/// Ad unit id handed to CreateBanner in Start.
	/// </summary>
	private string Ad_ID = "YOUR_ADMOB_AD_UNIT_ID";

	/// <summary>
	/// Fetched with GetComponent in Start, so the ad plugin must sit on the same GameObject as this
	/// script; every banner and interstitial call here goes through it.
	/// </summary>
	private AdMobPlugin admob;
  
    /// <summary>
    /// Short language code used as the key for FileLoader's messages, patterns and LangsDict. Start
    /// sets it from the system language, and SetLanguage changes it later.
    /// </summary>
    private string choosenLanguage = "en";

    /*********flag and photo downloading***********/
    private PlaceLangData CityDataForGUI = new PlaceLangData();
    /// <summary>
    /// When false, ShowDataForHit returns right after refreshing the counters, so the extra field
    /// with country, flag and photo credit stays hidden. Set only through Set_showPlaceDatails.
    /// </summary>
    private bool showPlaceDatails = false;
    /// <summary>
    /// Filled in Start in LangsDict enumeration order, so the same index in both arrays describes
    /// one language: langShortTab holds the key and langLongTab the value.
    /// </summary>
    private string[] langLongTab;
    private string[] langShortTab;
    /// <summary>
    /// Maps the enum names of Unity's SystemLanguage to the short codes used as language keys.
    /// Entries mapped to "en" make those system languages start in English.
    /// </summary>
    public Dictionary<string, string> SystemLangsDict = new Dictionary<string, string>();
    /// <summary>
    /// Category icon name to its four gallery textures. Element 0 also serves as the category
    /// thumbnail in the unlocked panel and in the locked-category view.
    /// </summary>
    private Dictionary<string, Texture2D[]> CategoryTexturesDict = new Dictionary<string, Texture2D[]>();
    private Dictionary<string, ThemesTicks> ThemeTicksPatternUser;
    /*********** PANELS ************/
    [Header("Panels")]
    //MAIN STUFFS
    public GameObject MainPanel;
    //MAIN>>ALL
    public GameObject MP_allCat;
    //MAIN>oneCat
    public GameObject MP_oneCat;
    public GameObject MP_oC_lev;
    public GameObject MP_oC_lastBestStats;
    public GameObject MP_oC_lBs_StatsVGroup;
    public GameObject MP_oC_lBs_StatsButt;
    public GameObject MP_oC_imageKloda;
    public GameObject MP_oC_blockedCat;
    public GameObject MP_oC_PlayBackButtons;
    public GameObject MP_oC_PBB_ButtonPlay;
    //OTHER BUTTONS - BOTTOM PARTS
    public GameObject StatisticsPanel;
    public GameObject LanguageButton;
    public GameObject LanguagePanel;
    public GameObject PlayPanel;
    public GameObject PP_HitButton;
    public GameObject PP_ExtraField;
    public GameObject ProgressButton;
    public GameObject DiffButton;
    /// <summary>
    /// Expert mode skips two helps in ShowDataForHit: the camera turning toward the target and the
    /// automatic border display. GetIntFromDiffExp exposes the flag as 1 or 0.
    /// </summary>
    public bool difficultyExpert = false;
    public GameObject ResetCat_Button;
    public GameObject Add100Cat_Button;
    public GameObject BigReset_Button;
    public GameObject RoundPanel;
    public GameObject GameOverPanel;
    public GameObject NewRecordPanel;
    public GameObject RateMePanel;
    public GameObject UnblockedPanel;
    /// <summary>
    /// Level shown on the unlocked panel. ShowPanelForFewSeconds_Unblocked stores it together with
    /// the category name before the panel is filled.
    /// </summary>
    private int _gui_unbl_cat_level = 0;
    public GameObject ProgressPanel;
    //ADV background
    public GameObject AdvBackgroundPanel;
    //other stuffs 
    private bool darkPanelNeeded = false;
    /// <summary>
    /// Set on each ShowPanelForFewSeconds call. When the round panel fades out with this true,
    /// FadeAfterFewSeconds tells GameController to add the round's extra distance and a border
    /// highlight, then clears the flag.
    /// </summary>
    private bool specialTaskAfterPannel = false;

    /**************category choosen values**************/
    private string _gui_unbl_cat_name = "error";
    /// <summary>
    /// Icon name of the open category, or "none" while the category list is shown. Escape in Update
    /// quits the application only in the "none" state, and ShowMainPanel resets to it.
    /// </summary>
    private string choosenCategory = "none";
    private int choosenCategory_levelAllowed = 1;
    /// <summary>
    /// Fill colors for the hit button and the play button: activeCol when they can be pressed,
    /// nonActiveCol when they cannot, and nonActiveCol_blockedPlay for the play button of a locked
    /// category.
    /// </summary>
    private Color activeCol = new Color(0.12f, 0.38f, 0.56f, 1.0f);
    private Color nonActiveCol = new Color(0.13671875f, 0.13671875f, 0.265625f, 0.8984375f);
    private Color nonActiveCol_blockedPlay = new Color(0.13671875f, 0.375f, 0.55859375f, 0.7421875f);

    /***********others*************/
    [Space(10)]
    public Sprite zoomINsprite;
    public Sprite zoomOUTsprite;
    /// <summary>
    /// Distance value the play panel is showing or animating toward. UpdateDistanceLeftAndPoints
    /// compares it with GameController's value to decide whether to animate, and DistanceLeftRun
    /// sets it to the target as soon as it starts.
    /// </summary>
    private float GUI_distLeft;
    /// <summary>
    /// Points value last fully shown. GamePointsRun updates it only at its end, so a restarted run
    /// animates again from the last finished value.
    /// </summary>
    private float GUI_gamePoints;
    private string CityName;
    private string CityPhotoString;
    private Texture2D PlacePhoto;
    private Texture2D CountryFlag;
    /// <summary>
    /// Ring buffer of the last 20 frame rates. fpsIndex is the next slot to write, and fpsAvVal is
    /// the buffer's mean, recomputed in Update.
    /// </summary>
    private int fpsIndex = 0;
    private float fpsAvVal = 0f;
    float[] fpsTAB = new float[20];
    /// <summary>
    /// Logical border state. It flips as soon as a fade starts, before the sphere's tint has
    /// finished changing.
    /// </summary>
    public bool bordersVisible = false;
    /// <summary>
    /// Set when borders are turned on by the button or by the timed show, and cleared when any fade
    /// finishes. While it is set, ToggleBordersButton ignores presses.
    /// </summary>
    private bool bordersChange = false;
    /// <summary>
    /// Handle of the running border fade. That coroutine is started from an IEnumerator rather than
    /// by name, so this handle is the only way to stop it.
    /// </summary>
    private Coroutine bordersFade;
	[Space(10)]public GameObject bordersSphere;
    [Header("Category Textures")]
    public Texture2D[] forGal_capitols = new Texture2D[4];
    public Texture2D[] forGal_cities = new Texture2D[4];
    public Texture2D[] forGal_unesco = new Texture2D[4];
    public Texture2D[] forGal_pov = new Texture2D[4];
    public Texture2D[] forGal_monts = new Texture2D[4];
    public Texture2D[] forGal_usa = new Texture2D[4];
    public Texture2D[] forGal_football = new Texture2D[4];
    public Texture2D[] forGal_wars = new Texture2D[4];

    /*********** startSTUFF ************/
    void Start()
    {
		// The banner is created, requested and hidden straight away. The rest of this class works
		// only with interstitials.
		admob = this.GetComponent<AdMobPlugin>();

		admob.CreateBanner("", AdMobPlugin.AdSize.FULL_BANNER, true, Ad_ID, false);
		admob.RequestAd();
		admob.HideBanner ();

		// Update ends the session with StopSession just before each Application.Quit.
		googleAnalytics.StartSession();

		/****category textures dictionary****/

		CategoryTexturesDict.Add ("icon-capitals", forGal_capitols);
		// Keys must match the category icon names that FileLoader's patterns use and the dots_
		// object names in the progress panel. Dictionary.Add throws on a duplicate key.
		CategoryTexturesDict.Add ("icon-cities", forGal_cities);
		CategoryTexturesDict.Add ("icon-unesco", forGal_unesco);
		CategoryTexturesDict.Add ("icon-poi", forGal_pov);
		CategoryTexturesDict.Add ("icon-mountains", forGal_monts);
		CategoryTexturesDict.Add ("icon-usa", forGal_usa);
		CategoryTexturesDict.Add ("icon-football", forGal_football);
		CategoryTexturesDict.Add ("icon-wars1945plus", forGal_wars);



        // Names on the left must match SystemLanguage enum names exactly, because Start looks them
        // up with Application.systemLanguage.ToString().
        SystemLangsDict.Add("Afrikaans", "en");
        SystemLangsDict.Add("Arabic", "ar");
        SystemLangsDict.Add("Basque", "en");
        SystemLangsDict.Add("Belarusian", "en");
        SystemLangsDict.Add("Bulgarian", "en");
        SystemLangsDict.Add("Catalan", "en");
        SystemLangsDict.Add("Chinese", "zh");
        SystemLangsDict.Add("Czech", "cs");
        SystemLangsDict.Add("Danish", "da");
        SystemLangsDict.Add("Dutch", "nl");
        SystemLangsDict.Add("English", "en");
        SystemLangsDict.Add("Estonian", "en");
        SystemLangsDict.Add("Faroese", "en");
        SystemLangsDict.Add("Finnish", "fi");
        SystemLangsDict.Add("French", "fr");
        SystemLangsDict.Add("German", "de");
        SystemLangsDict.Add("Greek", "en");
        SystemLangsDict.Add("Hebrew", "en");
        SystemLangsDict.Add("Icelandic", "en");
        SystemLangsDict.Add("Indonesian", "id");
        SystemLangsDict.Add("Italian", "it");
        SystemLangsDict.Add("Japanese", "ja");
        SystemLangsDict.Add("Korean", "ko");
        SystemLangsDict.Add("Latvian", "en");
        SystemLangsDict.Add("Lithuanian", "en");
        SystemLangsDict.Add("Norwegian", "no");
        SystemLangsDict.Add("Polish", "pl");
        SystemLangsDict.Add("Portuguese", "pt");
        SystemLangsDict.Add("Romanian", "ro");
        SystemLangsDict.Add("Russian", "ru");
        SystemLangsDict.Add("SerboCroatian", "en");
        SystemLangsDict.Add("Slovak", "sk");
        SystemLangsDict.Add("Slovenian", "en");
        SystemLangsDict.Add("Spanish", "es");
        SystemLangsDict.Add("Swedish", "sv");
        SystemLangsDict.Add("Thai", "th");
        SystemLangsDict.Add("Turkish", "tr");
        SystemLangsDict.Add("Ukrainian", "uk");
        SystemLangsDict.Add("Vietnamese", "vi");
        SystemLangsDict.Add("Unknown", "en");
        SystemLangsDict.Add("Hungarian", "hu");
        /****BEGIN LANGUAGE****/
        if (SystemLangsDict.ContainsKey(Application.systemLanguage.ToString()))
        {
            // For example, a system language of Polish gives the key "Polish" and so the code
            // "pl". A name missing from the table falls back to "en".
            choosenLanguage = SystemLangsDict[Application.systemLanguage.ToString()];
        }
        else
        {
            choosenLanguage = "en";
        } // if system language is in list, this lang has been choosen
        /****BEGIN LANGUAGE END***/


        /****loading langs desc values to tabs (works like dictionary)****/
        langLongTab = new string[FileLoader_go.GetComponent<FileLoader>().LangsDict.Count];
        langShortTab = new string[langLongTab.Length];

        // Copies LangsDict into the two parallel arrays. The entry at enumeration position i goes
        // to index i, its key into langShortTab and its value into langLongTab.
        int MyIndex = 0;
        foreach (KeyValuePair<string, string> item in FileLoader_go.GetComponent<FileLoader>().LangsDict)
        {


            langShortTab[MyIndex] = item.Key;
            langLongTab[MyIndex] = item.Value;

            MyIndex++;
        }


        // Pins are created for the language chosen above, which is why the language must be picked
        // first.
        FileLoader_go.GetComponent<FileLoader>().CreateAllSimplePins();
        
        // SetStartUIVisibility must run before ShowMainPanel, because ShowMainPanel reads the
        // CanvasGroup interactable flags that the reset sets.
        SetStartUIVisibility();
        ShowMainPanel();
        Camera.main.GetComponent<swipeCamera3>().MoveCameraToPlayView(false);
    }//START
    /*********** startSTUFF ENDS ************/



    /*********** updateSTUFF ************/
    void Update()
    {

        // Averages the buffer before this frame's value is written, so the mean covers the
        // previous 20 frames, and slots still at zero pull it down early on. A frame of 0.0167 s
        // stores 1/0.0167 ≈ 60.
        fpsAvVal = 0;
        for (int i = 0; i < fpsTAB.Length; i++)
        {
            fpsAvVal += fpsTAB[i];
        }
        fpsAvVal = fpsAvVal / fpsTAB.Length;
        fpsTAB[fpsIndex] = 1 / Time.deltaTime;
        fpsIndex++;
        if (fpsIndex >= fpsTAB.Length)
        {
            fpsIndex = 0;
        }



        // Menu reacts on the frame the key goes down, F4 on every frame it is held. Both save the
        // allowed pattern and end the analytics session before quitting.
        if (Input.GetKeyDown(KeyCode.Menu) || Input.GetKey(KeyCode.F4))
        {
            FileLoader_go.GetComponent<FileLoader>().SaveAllowedTTPattern();
            googleAnalytics.StopSession ();
            Application.Quit();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {

            // Escape works as a back key in three levels: during a game it leaves game mode, in a
            // category view it returns to the list, and on the list it quits.
            if (GameController_go.GetComponent<GameController>().IsGameMode()) //some value from gamecontroler - false menu is available
            {
                GameController_go.GetComponent<GameController>().SuddenGameModeExit();
            }
            else if (choosenCategory == "none")
            {
                googleAnalytics.StopSession ();
                Application.Quit();
            }
            else
            {
                ShowMainPanel();
            }
        }


    }//update

    void OnGUI()
    {
    }

    /*********** upadteSTUFF ends ************/

    /*********** oSTATEvisuals************/
    void StartBlinkingGO(GameObject _go)
    {
        // Stops and restarts by name, so only one BlinkCoroutine_GO runs at a time. Starting it
        // for a new object leaves the old image at whatever alpha it last had.
        StopCoroutine("BlinkCoroutine_GO");
        StartCoroutine("BlinkCoroutine_GO", _go);
    }

    /// <summary>
    /// Same single-instance pattern for the slow cosine blink. ShowMainPanel also stops this
    /// coroutine by name.
    /// </summary>
    void StartBlinking2GO(GameObject _go)
    {
        StopCoroutine("BlinkCoroutine2_GO");
        StartCoroutine("BlinkCoroutine2_GO", _go);
    }

    /// <summary>
    /// Endless pulse used for the chosen category's dots in the progress panel. It runs until
    /// stopped by name.
    /// </summary>
    IEnumerator BlinkCoroutine2_GO(GameObject _go)
    {
        bool toOpaque = true;
        Color transColor = new Color(1f, 1f, 1f, 0.05f);
        Color transColor2 = new Color(1f, 1f, 1f, 0.18f);
        Color imageColor = transColor;
        _go.GetComponent<Image>().color = imageColor;
        float coroutineTime = 0.9f; //overTime
        float moreOpaqueValue = 0.1f;
        float startTime = Time.time;

        while (true)
        {
            if (imageColor.a <= 0.05f)
            {
                toOpaque = true;
            }

            if (imageColor.a >= moreOpaqueValue)
            {
                toOpaque = false;
            }

            // The factor cos(3t)·0.5+0.5 swings between 1 and 0 with a period of 2π/3 ≈ 2.1 s, so
            // alpha moves between 0.05 and 0.18. At t=0 the factor is 1, so the image starts at
            // the fainter transColor.
            imageColor = Color.Lerp(transColor2, transColor, Mathf.Cos((Time.time - startTime) * 3) * 0.5f + 0.5f);
            _go.GetComponent<Image>().color = imageColor;

            yield return null;
        }
    }


    /// <summary>
    /// Endless blink that eases alpha toward white, then back toward transparent, switching
    /// direction when alpha drops to 0.05 or reaches moreOpaqueValue.
    /// </summary>
    IEnumerator BlinkCoroutine_GO(GameObject _go)
    {
        bool toOpaque = true;
        Color transColor = new Color(1f, 1f, 1f, 0f);
        Color imageColor = transColor;
        _go.GetComponent<Image>().color = imageColor;
        float coroutineTime = 0f; //overTime
        float moreOpaqueValue = 0.9f;

        // Objects named Image_dots turn around at alpha 0.15 instead of 0.9, which gives a fainter
        // blink.
        if (_go.gameObject.name == "Image_dots")
        {
            moreOpaqueValue = 0.15f;
        }

        while (true)
        {
            if (imageColor.a <= 0.05f)
            {
                toOpaque = true;
            }

            if (imageColor.a >= moreOpaqueValue)
            {
                toOpaque = false;
            }

            // Lerp covers deltaTime·coroutineTime of the remaining gap each frame, so the target
            // is approached but never reached. That is why the turnaround thresholds sit inside
            // the range: 0.05 above transparent, and 0.9 below full white.
            if (toOpaque)
            {
                imageColor = Color.Lerp(imageColor, Color.white, Time.deltaTime * coroutineTime);
            }
            else
            {
                imageColor = Color.Lerp(imageColor, transColor, Time.deltaTime * coroutineTime);
            }

            _go.GetComponent<Image>().color = imageColor;

            // coroutineTime starts at 0 and grows by real time up to 4, so the blink starts slow
            // and speeds up. At 60 fps with the cap reached, each frame closes about 4/60 ≈ 6.7%
            // of the gap.
            if (coroutineTime < 4)
            {
                coroutineTime += Time.deltaTime;
            }


            yield return null;
        }
    }



    //MAINpanel
    void UpdateProgressButton()
    {
        // Shows open levels over all levels, for example "7/24". It is refreshed whenever the
        // progress button fades in.
        ProgressButton.transform.Find("ButtonProgress/Text").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().AllOpenLevelsCount() + "/" + FileLoader_go.GetComponent<FileLoader>().AllLevelsCount();
    }

    //MAINpanel
    public void ToggleBordersButton()
    {
        // This only turns borders on. Nothing happens while a fade is running, while borders are
        // already visible, or when GameController has no highlight uses left. Each successful use
        // costs one count and refreshes the counter label.
        if (!bordersChange)
        {
            if (!bordersVisible)
            {
                if (GameController_go.GetComponent<GameController>().bordersHighlightCount >= 1)
                {
                    bordersChange = true;
                    TurnOnBorders();
                    GameController_go.GetComponent<GameController>().bordersHighlightCount--;
                    UpdateBordersCountGUI();
                }

            }
        }
    }

    IEnumerator BordersVisibleFor(float sec)
    {
        yield return new WaitForSeconds(sec);
        TurnOffBorders();
    }

    /// <summary>
    /// Shows the borders without spending a highlight count. The timer is restarted by name, so
    /// repeated calls keep the borders on until 3 s after the latest call.
    /// </summary>
    public void Run2SecondBorders()
    {
        bordersChange = true;
        TurnOnBorders();
        StopCoroutine("BordersVisibleFor");
        StartCoroutine("BordersVisibleFor", 3f);
    }

    /// <summary>
    /// targetYellow true fades the tint alpha to 0.35, false to 0, with a black RGB target in both
    /// cases. The fade starts from the current tint of material index 1, so the sphere needs at
    /// least two materials, and it applies one lerped color to every material.
    /// </summary>
    IEnumerator RunBordersFadeToYellow(float fadeTime, bool targetYellow)
    {

        float startTime = Time.time;
        // Reading the live tint as the start color lets a reversal mid-fade continue from the tint
        // on screen instead of jumping.
        Color startColor = bordersSphere.GetComponent<Renderer>().materials[1].GetColor("_TintColor");
        Color targetColor = Color.black;
        if (!targetYellow)
        {
            targetColor.a = 0;
        }
        else
        {
            targetColor.a = 0.35f;
        }

        
        // For a 0.5 s fade, 0.25 s in the lerp factor is 0.5, so the tint is halfway between start
        // and target. The loop ends once the elapsed time reaches fadeTime.
        while (Time.time - startTime < fadeTime)
        {
            foreach (Material mat in bordersSphere.GetComponent<Renderer>().materials)
            {
                Color tempColor = Color.Lerp(startColor, targetColor, (Time.time - startTime) / fadeTime);
                mat.SetColor("_TintColor", tempColor);

            }
            yield return null;
        }


        // Clearing this lets ToggleBordersButton act again. A fade that gets stopped never reaches
        // this line, so the fade that replaced it clears the flag.
        bordersChange = false;
    }
    public void TurnOnBorders()
    {
        // Stopping the previous fade first keeps two fades from writing the tint in the same
        // frame.
        if (bordersFade != null) StopCoroutine(bordersFade);
        bordersVisible = true;
        bordersFade = StartCoroutine(RunBordersFadeToYellow(0.5f, true));
    }

    public void TurnOffBorders()
    {
        if (bordersFade != null) StopCoroutine(bordersFade);
        bordersVisible = false;
        bordersFade = StartCoroutine(RunBordersFadeToYellow(1f, false));
    }

    //used in GameController to Get() level of difficulty
    public int GetIntFromDiffExp()
    {
        if (difficultyExpert)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    //MAINpanel - called when  DifficultyButton is pressed 
    public void ToggleDiffButton()
    {
        // Two child buttons stand for the two states, and exactly one of them is active after each
        // toggle.
        difficultyExpert = !difficultyExpert;
        DiffButton.transform.Find("ButtonDiffStandard").gameObject.SetActive(!difficultyExpert);
        DiffButton.transform.Find("ButtonDiffExpert").gameObject.SetActive(difficultyExpert);
    }

    //MAINpanel
    void UpdateLanguageButton()
    {
        // LangsDict maps short code to display name, so choosenLanguage must be one of its keys or
        // the indexer throws.
        LanguageButton.transform.Find("ButtonLang/Text").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().LangsDict[choosenLanguage];
    }

    //MAINpanel
    public void SetPanelVisibleWithFade(GameObject _goPanel)
    {
        // Input is enabled at once, while PanelFadeTo runs the alpha fade and a 40-unit slide.
        // Code that reads interactable therefore treats a panel as shown even while it is still
        // fading in.
        _goPanel.GetComponent<CanvasGroup>().interactable = true;
        _goPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
        _goPanel.GetComponent<PanelFadeTo>().setVisibility(1);
        _goPanel.GetComponent<PanelFadeTo>().LerpPosition(40f);
        //speciale cases
        if (_goPanel == ProgressButton)
        {
            // The progress and language buttons refresh their labels each time they fade in, so
            // they always match the current progress and language.
            UpdateProgressButton();
        }
        if (_goPanel == LanguageButton)
        {
            UpdateLanguageButton();
        }

    }

    /// <summary>
    /// Instant counterpart of SetPanelVisibleWithFade: alpha is set directly and PanelFadeTo is not
    /// used.
    /// </summary>
    public void SetPanelVisible(GameObject _goPanel)
    {
        _goPanel.GetComponent<CanvasGroup>().interactable = true;
        _goPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;

        _goPanel.GetComponent<CanvasGroup>().alpha = 1f;
    }

    public void SetPanelNONvisibleWithFade(GameObject _goPanel)
    {
        // Only a panel whose own active flag is set is faded out with a -40 slide; an inactive one
        // is hidden instantly through SetPanelNONvisible. activeSelf ignores parent objects.
        if (_goPanel.activeSelf)
        {
            _goPanel.GetComponent<CanvasGroup>().interactable = false;
            _goPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            _goPanel.GetComponent<PanelFadeTo>().setVisibility(0);
            _goPanel.GetComponent<PanelFadeTo>().LerpPosition(-40f);
        }
        else
        {
            SetPanelNONvisible(_goPanel);
        }

    }

    public void SetPanelNONvisible(GameObject _goPanel)
    {
        _goPanel.GetComponent<CanvasGroup>().interactable = false;
        _goPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;

        _goPanel.GetComponent<CanvasGroup>().alpha = 0f;
    }



    /*********ui state begins ************/
    public void SetStartUIVisibility()
    {

        //prepare stuff
        MainPanel.SetActive(true);
        //MainPanel_all
        MP_allCat.SetActive(true);
        //MainPanel_category
        MP_oneCat.SetActive(false);
        // Default layout of the category view's children. OpenCategoryPanel later rewrites these
        // for locked and unlocked categories.
        MP_oC_lev.SetActive(true);
        MP_oC_lastBestStats.SetActive(true);
        MP_oC_lBs_StatsVGroup.SetActive(true);
        MP_oC_lBs_StatsButt.SetActive(false);
        MP_oC_imageKloda.SetActive(false);
        MP_oC_blockedCat.SetActive(false);
        MP_oC_PlayBackButtons.SetActive(true);
        MP_oC_PBB_ButtonPlay.SetActive(true);

        //OTHER BUTTONS - BOTTOM PARTS
        StatisticsPanel.SetActive(true);
        LanguageButton.SetActive(true);
        LanguagePanel.SetActive(true);
        ProgressButton.SetActive(true);
        DiffButton.SetActive(true);
        PlayPanel.SetActive(true);
        PP_HitButton.SetActive(true);
        PP_ExtraField.SetActive(false);
          

        //set visibility


        //MAIN STUFFS
        SetPanelVisibleWithFade(MainPanel);

        // After this block only the main panel and the category list are visible and take input.
        // Every other panel is active but has alpha 0 and blocks no raycasts, ready to fade in.
        SetPanelVisible(MP_allCat);
        //MainPanel_category
        SetPanelNONvisible(MP_oneCat);

        //OTHER BUTTONS - BOTTOM PARTS
        SetPanelNONvisible(StatisticsPanel);
        SetPanelNONvisible(LanguageButton);
        SetPanelNONvisible(LanguagePanel);
        SetPanelNONvisible(ProgressButton);
        SetPanelNONvisible(DiffButton);
        // The result panels are activated before they are hidden by alpha, so later fades work on
        // active objects.
        RoundPanel.SetActive(true);
        SetPanelNONvisible(RoundPanel);
        GameOverPanel.SetActive(true);
        SetPanelNONvisible(GameOverPanel);
        NewRecordPanel.SetActive(true);
        SetPanelNONvisible(NewRecordPanel);
        UnblockedPanel.SetActive(true);
        SetPanelNONvisible(UnblockedPanel);
        ProgressPanel.SetActive(true);
        SetPanelNONvisible(ProgressPanel);
        SetPanelNONvisible(PlayPanel);
    }

    //MainPanel_all
    public void ShowMainPanel()
    {
        // Returns to the category list from any state. It stops the dot blink, resets the
        // category, refreshes the progress panel data, swaps the one-category view for the list
        // and hides the category pins.
        googleAnalytics.LogScreen ("Main Menu");
        StopCoroutine("BlinkCoroutine2_GO");
        // Must be reset before PrepareDarkPanelInputs below, so that no category's dots blink and
        // the progress window scrolls to the top.
        choosenCategory = "none";
        PrepareDarkPanelInputs(ProgressPanel);
        SetPanelNONvisible(MP_oneCat);
        MP_oneCat.SetActive(false);
        MP_allCat.SetActive(true);
        // If the main panel is already shown, only the list fades in. Otherwise the list is set
        // visible at once and the whole main panel fades in.
        if (MainPanel.GetComponent<CanvasGroup>().interactable)
        {
            SetPanelVisibleWithFade(MP_allCat);
        }
        else
        {
            SetPanelVisible(MP_allCat);
            SetPanelVisibleWithFade(MainPanel);
        }



        // Button labels are rewritten on every visit, so a language change shows up the next time
        // the list is opened.
        PrepareMainPanel();


        /*************others hide****************/
        //OTHER BUTTONS - BOTTOM PARTS
        if (StatisticsPanel.GetComponent<CanvasGroup>().interactable)
        {
            SetPanelNONvisibleWithFade(StatisticsPanel);
        }

        if (LanguagePanel.GetComponent<CanvasGroup>().interactable)
        {
            SetPanelNONvisibleWithFade(LanguagePanel);
        }
        if (PlayPanel.GetComponent<CanvasGroup>().interactable)
        {
            SetPanelNONvisibleWithFade(PlayPanel);
        }

        // The bottom buttons come back only while the progress panel is closed. If it is open,
        // CloseProgressPanel brings them back later.
        if (!ProgressPanel.GetComponent<CanvasGroup>().interactable)
        {

            if (!LanguageButton.GetComponent<CanvasGroup>().interactable)
            {
                SetPanelVisibleWithFade(LanguageButton);
            }
            if (!ProgressButton.GetComponent<CanvasGroup>().interactable)
            {
                SetPanelVisibleWithFade(ProgressButton);
            }
            if (!DiffButton.GetComponent<CanvasGroup>().interactable)
            {
                SetPanelVisibleWithFade(DiffButton);
            }

        }

        // Category pins stay hidden on the list. OpenCategoryPanel shows the pins of one category.
        FileLoader_go.GetComponent<FileLoader>().HideAllSimplePins();

        Camera.main.GetComponent<swipeCamera3>().MoveCameraToPlayView (false);


    }

    //playPanel
    public void SetZoomOutSprite(bool _val)
    {
        // true shows the zoom-out icon and false the zoom-in one. overrideSprite leaves the
        // Image's base sprite unchanged.
        if (_val)
        {
            PlayPanel.transform.Find("Panel_bottom/hGropu_pasek/right_vGroup/rigth_bottom_bar_hGroup/Button_zoom/Image").GetComponent<Image>().overrideSprite = zoomOUTsprite;
        }
        else
        {
            PlayPanel.transform.Find("Panel_bottom/hGropu_pasek/right_vGroup/rigth_bottom_bar_hGroup/Button_zoom/Image").GetComponent<Image>().overrideSprite = zoomINsprite;
        }

    }

    /**********others show and fade stuffs**************/
    IEnumerator FadeAfterFewSeconds(GameObject _panel)
    {
        // The countdown is 5 s of frame time, or 10 s for the unlock panel.
        float _sec = 5f;
        if (_panel == UnblockedPanel)
        {
            _sec = 10f;
        }

        darkPanelNeeded = true;
        // darkPanelNeeded is shared by every running copy, so one DarkPanelNotNeeded call releases
        // all waiting panels at once. A new ShowPanelForFewSeconds clears the flag too, but its
        // own copy sets it again before yielding, so older copies keep waiting.
        while (darkPanelNeeded && _sec > 0.0f)
        {
            // Game over and progress panels never count down. They stay until DarkPanelNotNeeded
            // clears the flag, for example through GoBackToCategoryPanel.
            if (_panel != GameOverPanel && _panel != ProgressPanel)
            {
                _sec -= Time.deltaTime;
            }


            yield return null;
        }
        SetPanelNONvisibleWithFade(_panel);
        // The round extras are granted only after the round panel has gone, and
        // specialTaskAfterPannel is cleared so they are granted once.
        if (_panel == RoundPanel && specialTaskAfterPannel)
        {
            GameController_go.GetComponent<GameController>().AddRoundAdditionalDist();
            GameController_go.GetComponent<GameController>().AddBordersCount();
            specialTaskAfterPannel = false;
        }

    }

    /// <summary>
    /// With goToCatPanel true it also leaves the game view. GoBackToCategoryPanel calls this
    /// without the argument, so the two do not call each other in a loop.
    /// </summary>
    public void DarkPanelNotNeeded(bool goToCatPanel = false)
    {
        darkPanelNeeded = false;
        if (goToCatPanel)
        {
            GoBackToCategoryPanel();
        }
    }

    //MainPanel>Gallery  
    private void ShowPanelForFewSeconds(GameObject _panel, bool _specialTaskAfterPannel = false)
    {
        // Order matters: the panel's texts are filled before its fade starts, so it never appears
        // with old values, and the flag is reset before the new wait begins.
        DarkPanelNotNeeded();
        PrepareDarkPanelInputs(_panel);
        SetPanelVisibleWithFade(_panel);
        specialTaskAfterPannel = _specialTaskAfterPannel;
        // Started by name with the panel as argument. A copy already running for the same panel is
        // not stopped.
        StartCoroutine("FadeAfterFewSeconds", _panel);
    }

    /// <summary>
    /// Fills the texts of one result panel from GameController and FileLoader. A panel that matches
    /// none of the branches is left untouched. The progress panel is also refreshed here on every
    /// category change, so its dots follow choosenCategory.
    /// </summary>
    private void PrepareDarkPanelInputs(GameObject _panel)
    {
        //ROUND
        if (_panel == RoundPanel)
        {
            _panel.transform.Find("Text_roundNb").GetComponent<Text>().text = GetFromMessageDict("Round") + " " + GameController_go.GetComponent<GameController>().GetRoundNb();
            // With a factor of 2 the points line reads "Points ×2" (phrase localized). From round
            // 2 on without a multiplier it holds a single space, and in round 1 it is empty.
            if (GameController_go.GetComponent<GameController>().GetRoundNb_factor() > 1)
            {
                _panel.transform.Find("Text_roundPoints").GetComponent<Text>().text = GetFromMessageDict("Points") + " ×" + GameController_go.GetComponent<GameController>().GetRoundNb_factor();
            }
            else if (GameController_go.GetComponent<GameController>().GetRoundNb() > 1)
            {
                _panel.transform.Find("Text_roundPoints").GetComponent<Text>().text = " ";
            }
            else
            {
                _panel.transform.Find("Text_roundPoints").GetComponent<Text>().text = string.Empty;
            }
            string roundDistPlusText = GetFromMessageDict("Find a place on the globe. Good luck!");
            // Round 1 shows the localized greeting. Later rounds show the added distance plus one
            // border use next to the border icon, for example "+500 km, +1 ".
            if (GameController_go.GetComponent<GameController>().GetRoundNb() > 1)
            {
                roundDistPlusText = ("+" + GameController_go.GetComponent<GameController>().GetRoundAdditionalDist()) + " km, +1 ";
                _panel.transform.Find("Text_roundDistPlus/borders_image").gameObject.SetActive(true);
            }
            else
            {
                _panel.transform.Find("Text_roundDistPlus/borders_image").gameObject.SetActive(false);
            }
            _panel.transform.Find("Text_roundDistPlus").GetComponent<Text>().text = roundDistPlusText;


            //GAME OVER
        }
        else if (_panel == GameOverPanel)
        {

            // Title, score label, category name and points are always set. The record branch below
            // decides the badge, the share buttons and the rate panel.
            _panel.transform.Find("Text_GameOver").GetComponent<Text>().text = GetFromMessageDict("Game Over") + " !";
            _panel.transform.Find("Text_yscore").GetComponent<Text>().text = GetFromMessageDict("Your Score:");
            _panel.transform.Find("Text_Category").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().UsersNowTTPattern[choosenLanguage][choosenCategory].themeName;
            _panel.transform.Find("Text_Points").GetComponent<Text>().text = GameController_go.GetComponent<GameController>().GetGamePoints().ToString();
            //PointsDetails
            int aoL = FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern [choosenCategory].levelOpen;
            // levelLimitsTab[levelOpen] is the points threshold of the next level. With a limit of
            // 300, themePoints of 220 and levelOpen 2, the text reads "80 to Level 3" with the
            // phrase localized. levelLimitsTab must have an entry at index levelOpen.
            _panel.transform.Find("Text_PointsDetails").GetComponent<Text>().text = (FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern [choosenCategory].levelLimitsTab[aoL] - FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern [choosenCategory].themePoints) + " " + FileLoader_go.GetComponent<FileLoader> ().GetMessagesDictVal ("to Level", choosenLanguage) + " " + (aoL + 1);
            // With no record, the share buttons show and the rate panel is hidden. With a record,
            // the share buttons hide and the record badge shows.
            if (!GameController_go.GetComponent<GameController>().recordBeated)
            {
                _panel.transform.Find("Text_NewRecord").GetComponent<Text>().text = " ";
                _panel.transform.Find("Image_record").gameObject.SetActive(false);
                _panel.transform.Find("Button_facebook").gameObject.SetActive(true);
                _panel.transform.Find("Button_twitter").gameObject.SetActive(true);
				RateMePanel.SetActive (false);
                googleAnalytics.LogEvent("Game Over event", "no record", choosenCategory, GameController_go.GetComponent<GameController>().GetGamePoints());

            }
            else
            {
				if (!FileLoader_go.GetComponent<FileLoader> ().AlreadyRated ()) {
					// The rate panel appears only for a user FileLoader has not marked as rated,
					// and only when either of FileLoader's two conditions holds.
					if (FileLoader_go.GetComponent<FileLoader> ().newRecordPanelDisplayed || FileLoader_go.GetComponent<FileLoader> ().RatePanelForToughPlayersShoudBeDisplayed ()) {
                        RateMePanel.SetActive(true);
                        googleAnalytics.LogScreen("Rate Panel");
                        RateMePanel.transform.Find("ButtonRate/Text_RateMe").GetComponent<Text>().text = GetFromMessageDict("Rate this game");
                        RateMePanel.transform.Find("ButtonRate/Text_RateNow").GetComponent<Text>().text = GetFromMessageDict("now");
                        RateMePanel.transform.Find("ButtonLater/Text_RateLater").GetComponent<Text>().text = GetFromMessageDict("later");

                    }
				}
				_panel.transform.Find("Text_NewRecord").GetComponent<Text>().text = GetFromMessageDict("New Record") + " !";
                _panel.transform.Find("Image_record").gameObject.SetActive(true);
                _panel.transform.Find("Button_facebook").gameObject.SetActive(false);
                _panel.transform.Find("Button_twitter").gameObject.SetActive(false);
                googleAnalytics.LogEvent("Game Over event", "new record", choosenCategory, GameController_go.GetComponent<GameController>().GetGamePoints());
            }


            //NEW RECORD PANEL
        }
        else if (_panel == NewRecordPanel)
        {
            _panel.transform.Find("Text_NR").GetComponent<Text>().text = GetFromMessageDict("New Record") + " !!!";
            _panel.transform.Find("Text_Cat").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().UsersNowTTPattern[choosenLanguage][choosenCategory].themeName;

            //UNBLOCKED PANEL
        }
        else if (_panel == UnblockedPanel)
        {
            // Uses the stored _gui_unbl_cat_name instead of choosenCategory, because the category
            // that was unlocked differs from the one being played.
            _panel.transform.Find("Text_CatName").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().UsersNowTTPattern[choosenLanguage][_gui_unbl_cat_name].themeName;
            _panel.transform.Find("Image_CatImage").GetComponent<RawImage>().texture = CategoryTexturesDict[_gui_unbl_cat_name][0];
            // The level is shown against tickTab.Length − 1, so a category with six ticks at level
            // 2 reads "2/5".
            _panel.transform.Find("Text_CatLevel").GetComponent<Text>().text = _gui_unbl_cat_level + "/" + (FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern[_gui_unbl_cat_name].tickTab.Length - 1);
            _panel.transform.Find("Text_Unblocked").GetComponent<Text>().text = GetFromMessageDict("Unlocked") + "!";

            //PROGRESS PANEL
        }
        else if (_panel == ProgressPanel)
        {
            // set visibility

            _panel.transform.Find("Image_bck_blue").gameObject.SetActive(true);
            // Restores the full-screen layout of the progress panel.
            // ShowPanelForFewSeconds_GameOver turns these parts off again right after, for its
            // compact version.
            _panel.transform.Find("BackGr_dark").gameObject.SetActive(true);
            _panel.transform.Find("Button_closeProgressPanel").gameObject.SetActive(true);
            _panel.transform.Find("image_progress").gameObject.SetActive(true);
            _panel.transform.Find("Text_ProgressPat_text_GaOv").gameObject.SetActive(false);
            _panel.transform.Find("Text_ProgressPat_text").gameObject.SetActive(true);
            //set language values
            _panel.transform.Find("Text_ProgressPat_text").GetComponent<Text>().text = GetFromMessageDict("Your Progress");
            ProgressPanel.transform.Find("ScrollWindow/Content/Text_unbl").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().AllOpenLevelsCount().ToString();
            ProgressPanel.transform.Find("ScrollWindow/Content/Text_all").GetComponent<Text>().text = "/" + FileLoader_go.GetComponent<FileLoader>().AllLevelsCount();

            // Every category key needs matching dots_<icon>/Image_dots and dotN children in the
            // panel, or Find returns null. The chosen category's dots blink, and all others are
            // dimmed to alpha 0.05.
            foreach (KeyValuePair<string, Texture2D[]> item in CategoryTexturesDict)
            {
                if (item.Key == choosenCategory)
                {
                    _panel.transform.Find("ScrollWindow/Content/BackGr_image/dots_" + item.Key.ToString() + "/Image_dots").gameObject.SetActive(true);
                    StartBlinking2GO(_panel.transform.Find("ScrollWindow/Content/BackGr_image/dots_" + item.Key.ToString() + "/Image_dots").gameObject);
                }
                else
                {
                    _panel.transform.Find("ScrollWindow/Content/BackGr_image/dots_" + item.Key.ToString() + "/Image_dots").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.05f);

                }

                // Runs once per category inside the loop. Each call restarts the scroll coroutine
                // by name, so every call scrolls toward the chosen category's position.
                ScrollWindowToCatPosition(choosenCategory);

                int maxLev;
                maxLev = FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern[item.Key].levelOpen;
                // Dots 1 to tickTab.Length − 1 are painted yellow up to levelOpen and gray after
                // it. For example, levelOpen 2 with six ticks gives dots 1–2 yellow and 3–5 gray.
                for (int i = 1; i <= FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern[item.Key].tickTab.Length - 1; i++)
                {
                    if (i <= maxLev)
                    {
                        _panel.transform.Find("ScrollWindow/Content/BackGr_image/dots_" + item.Key.ToString() + "/dot" + i.ToString()).GetComponent<RawImage>().color = Color.yellow;

                    }
                    else
                    {
                        _panel.transform.Find("ScrollWindow/Content/BackGr_image/dots_" + item.Key.ToString() + "/dot" + i.ToString()).GetComponent<RawImage>().color = Color.gray;

                    }

                }

            }
      
        }
    }

    public void RatePanel_rate()
    {
        // The user is marked as rated before the store page opens, so AlreadyRated in
        // PrepareDarkPanelInputs can report it afterwards.
        FileLoader_go.GetComponent<FileLoader>().UserRated();
		RateMePanel.SetActive(false);
        googleAnalytics.LogEvent("Rate Panel choice", "now", "alltimeRounds", FileLoader_go.GetComponent<FileLoader>().GetRoundsPlayed_alltime());
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");


    }

	public void RatePanel_later()
    {
        // Only logs and closes the panel. Nothing is stored, so FileLoader's conditions decide
        // whether the panel appears again.
        googleAnalytics.LogEvent("Rate Panel choice", "later", "alltimeRounds", FileLoader_go.GetComponent<FileLoader>().GetRoundsPlayed_alltime());
        RateMePanel.SetActive(false);
    }

    IEnumerator ScrollProgressWindow(float _scrollVal)
    {
        // The scroll takes one second.
        float scrollTime = 1f;
        float scrollTimeLeft = scrollTime;

        while (scrollTimeLeft > 0f)
        {
            scrollTimeLeft -= Time.deltaTime;
            var vNP = ProgressPanel.transform.Find("ScrollWindow").GetComponent<ScrollRect>().verticalNormalizedPosition;
            // Each frame lerps from the current position, not the starting one, with a factor that
            // rises from 0 to 1 over the second. Most of the movement therefore happens early, and
            // the last frames close little distance.
            ProgressPanel.transform.Find("ScrollWindow").GetComponent<ScrollRect>().verticalNormalizedPosition = Mathf.Lerp(vNP, _scrollVal, (scrollTime - scrollTimeLeft) / scrollTime);
            yield return null;
        }

        ProgressPanel.transform.Find("ScrollWindow").GetComponent<ScrollRect>().verticalNormalizedPosition = _scrollVal;
    }

    private void ScrollWindowToCatPosition(string _choosenCat)
    {
        // Fixed normalized scroll positions, where 1 is the top; for example icon-usa gives 0.75.
        // Any other name, including "none", keeps 1.
        float _val = 1;
        if (_choosenCat == "icon-capitals")
        {
            _val = 0.95f;
        }
        else if (_choosenCat == "icon-cities")
        {
            _val = 0.85f;
        }
        else if (_choosenCat == "icon-usa")
        {
            _val = 0.75f;
        }
        else if (_choosenCat == "icon-poi")
        {
            _val = 0.65f;
        }
        else if (_choosenCat == "icon-unesco")
        {
            _val = 0.55f;
        }
		else if (_choosenCat == "icon-football")
		{
			_val = 0.45f;
		}
        else if (_choosenCat == "icon-mountains")
        {
            _val = 0.35f;
        }
		else if (_choosenCat == "icon-wars1945plus")
		{
			_val = 0.25f;
		}

        // Restarting by name keeps an earlier scroll from pulling the window toward its own
        // target.
        StopCoroutine("ScrollProgressWindow");
        StartCoroutine("ScrollProgressWindow", _val);
    }

    public void ShowPanelForFewSeconds_Unblocked(string _unb_catname, int _unb_level)
    {
        googleAnalytics.LogScreen ("Unlock Panel");
        googleAnalytics.LogEvent("Unlock event", "unlocked", _unb_catname, _unb_level);
        // Both fields must be stored before ShowPanelForFewSeconds, which fills the panel from
        // them at once.
        _gui_unbl_cat_name = _unb_catname;
        _gui_unbl_cat_level = _unb_level;
        ShowPanelForFewSeconds(UnblockedPanel);
    }

    /** Round Panel part **/
    public void ShowPanelForFewSeconds_Round(bool _specialActionAfterFade)
    {
        googleAnalytics.LogScreen("Round Panel");
        googleAnalytics.LogEvent("Round event", "new round", choosenCategory, GameController_go.GetComponent<GameController>().GetRoundNb());
        // The flag passed on decides whether FadeAfterFewSeconds grants the round extras when this
        // panel fades.
        ShowPanelForFewSeconds(RoundPanel, _specialActionAfterFade);
    }

    public void SetPanelNONvisibleWithFade_PlayPanel()
    {
        SetPanelNONvisibleWithFade(PlayPanel);
    }




    /** GameOverPanel part **/
    //MainPanel>Gallery>empty screen
    public void ShowPanelForFewSeconds_GameOver()
    {
        googleAnalytics.LogScreen("Game Over Panel");
        // Two timed panels are shown together. Neither counts down, so both stay until
        // DarkPanelNotNeeded releases them.
        ShowPanelForFewSeconds(GameOverPanel);
        ShowPanelForFewSeconds(ProgressPanel);
        // PrepareDarkPanelInputs has just switched the full-screen parts on, so they are switched
        // off here. That leaves the dots, the counters and an alternate title over the game-over
        // panel.
        ProgressPanel.transform.Find("Image_bck_blue").gameObject.SetActive(false);
        ProgressPanel.transform.Find("BackGr_dark").gameObject.SetActive(false);
        ProgressPanel.transform.Find("Button_closeProgressPanel").gameObject.SetActive(false);
        ProgressPanel.transform.Find("image_progress").gameObject.SetActive(false);
        ProgressPanel.transform.Find("Text_ProgressPat_text").gameObject.SetActive(false);
        ProgressPanel.transform.Find("Text_ProgressPat_text_GaOv").gameObject.SetActive(true);
        ProgressPanel.transform.Find("Text_ProgressPat_text_GaOv").GetComponent<Text>().text = GetFromMessageDict("Your Progress");
    }

    public void ShowPanelForFewSeconds_NewRecord()
    {
        googleAnalytics.LogScreen("New Record Panel");
        googleAnalytics.LogEvent("New Record event", "new record", choosenCategory, GameController_go.GetComponent<GameController>().GetGamePoints());
        ShowPanelForFewSeconds(NewRecordPanel);
    }

    //PlayPanel
    public void ResetGUIDistLeftVal(float _distLimit)
    {
        // Zeroes both shown counters and fills the slider. The next UpdateDistanceLeftAndPoints
        // then animates up from 0 on the slower rising timing, followed by the points run.
        GUI_distLeft = 0f;
        GUI_gamePoints = 0f;
        PlayPanel.transform.Find("Panel_Round_distLeft/Text_distLeft").GetComponent<Text>().text = GUI_distLeft.ToString();
        PlayPanel.transform.Find("Panel_Round_distLeft/Slider_distLeft").GetComponent<Slider>().value = 1f;
        PlayPanel.transform.Find("Panel_Round_distLeft/Slider_distLeft/Fill Area/Fill").GetComponent<Image>().color = Color.white;
        PlayPanel.transform.Find("Panel_Round_distLeft/Text_distLeft").GetComponent<Text>().color = Color.white;
        PlayPanel.transform.Find("Panel_Round_distLeft/Text_roundPoints").GetComponent<Text>().text = GUI_gamePoints.ToString();
    }

    public void UpdateBordersCountGUI()
    {
        // Mirrors GameController's remaining highlight uses; ToggleBordersButton calls it after
        // spending one.
        PlayPanel.transform.Find("Text_borders").GetComponent<Text>().text = GameController_go.GetComponent<GameController>().bordersHighlightCount.ToString();
    }

    /** PlayPanel part BEGINS **/
    //MainPanel>Gallery>don't forget about ChangePhotoCat 
    public void OpenPlayPanel()
    {
        // The interactable check makes a second press do nothing while the play panel is already
        // shown.
        if (!PlayPanel.GetComponent<CanvasGroup>().interactable)
		{
            googleAnalytics.LogScreen("Play Panel");
            googleAnalytics.LogEvent("Play event", "new game", choosenCategory, FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern[choosenCategory].levelOpen);
            //hide first
            PlayPanel.transform.Find("Text_borders").GetComponent<Text>().text = string.Empty;
            PP_HitButton.transform.Find("Text").GetComponent<Text>().text = string.Empty;
            PP_HitButton.GetComponent<Image>().color = nonActiveCol;
        
            PP_ExtraField.GetComponent<Image>().color = nonActiveCol;
            PP_ExtraField.transform.Find("vertical_gO/Text1").GetComponent<Text>().text = string.Empty;
            // The flag is reset to a black, fully transparent texture. LoadFlagFromSAssets makes
            // it opaque once the new flag has loaded.
            PP_ExtraField.transform.Find("vertical_gO/GameObject/Image_flag").GetComponent<RawImage>().texture = Texture2D.blackTexture;
            PP_ExtraField.transform.Find("vertical_gO/GameObject/Image_flag").GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 0f);
            PP_ExtraField.transform.Find("vertical_gO/GameObject/Text2").GetComponent<Text>().text = string.Empty;
            PP_ExtraField.transform.Find("vertical_gO/GameObject2/Text_extr").GetComponent<Text>().text = string.Empty;
            // Stops the extra-field arrow blink started by ShowDataForHit and clears its image.
            StopCoroutine("BlinkCoroutine_GO");
            PP_ExtraField.transform.Find("GameObject/Image_fforward").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);


            // The photo tile is emptied and tinted until ChangePPPhoto puts the loaded photo in.
            PlayPanel.transform.Find("Panel_bottom/hGropu_pasek/Image_group/GameObject/Image_widok").GetComponent<RawImage>().texture = null;
            PlayPanel.transform.Find("Panel_bottom/hGropu_pasek/Image_group/GameObject/Image_widok").GetComponent<RawImage>().color = new Color(0.125f, 0.375f, 0.55859375f, 0.5f);
            // The camera moves to the play view, and the main panel and the progress and
            // difficulty controls fade out.
            Camera.main.GetComponent<swipeCamera3>().MoveCameraToPlayView (true);
            //hiding
            SetPanelNONvisibleWithFade(MainPanel);
            if (ProgressPanel.GetComponent<CanvasGroup>().interactable)
            {
                SetPanelNONvisibleWithFade(ProgressPanel);
            }
            if (ProgressButton.GetComponent<CanvasGroup>().interactable)
            {
                SetPanelNONvisibleWithFade(ProgressButton);
            }
            if (DiffButton.GetComponent<CanvasGroup>().interactable)
            {
                SetPanelNONvisibleWithFade(DiffButton);
            }
            SetPanelVisibleWithFade(PlayPanel);

            PlayPanel.transform.Find("Panel_Round_distLeft/Text_score").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetMessagesDictVal("score", choosenLanguage);
			PlayPanel.transform.Find("Panel_Round_distLeft/Text_distLeftTxt").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetMessagesDictVal("limit", choosenLanguage);
            //Labels & start actions
            FileLoader_go.GetComponent<FileLoader>().HideAllSimplePins();
            // GameController picks the round's places and sets attempt 0 before
            // ShowDataForHit(true) loads the first place, so the attempt label reads 1 of the
            // round length.
            GameController_go.GetComponent<GameController>().RandomPlacesForOneRound(true);
            GameController_go.GetComponent<GameController>().SetAttempt(0);
            Set_showPlaceDatails(false);
            ShowDataForHit(true);
        }    
    }



    //playPanel
    public void ShouldBeHitButtonActive()
    {
        // The hit button becomes pressable, active-colored and blinking only once the camera
        // reports a placed hit point. Otherwise it is grayed and disabled.
        bool _should = Camera.main.GetComponent<swipeCamera3>().IsHitPointPlaced();
        PP_HitButton.transform.Find("go_target/Image_target").gameObject.SetActive(_should);
        if (_should)
        {
            PP_HitButton.GetComponent<Image>().color = activeCol;
            PP_HitButton.GetComponent<Button>().interactable = true;
            StartBlinkingGO(PP_HitButton.transform.Find("go_target/Image_target").gameObject);
        }
        else
        {
            PP_HitButton.GetComponent<Image>().color = nonActiveCol;
            PP_HitButton.GetComponent<Button>().interactable = false;
        }
    }

    //called when photo rotate
    private void ChangePPPhoto()
    {
        // Runs as iTween's oncomplete after ShowDataForHit has turned the tile 100° away, so the
        // photo changes while it faces away. The tile is then turned back by −100° with an elastic
        // ease.
        PlayPanel.transform.Find("Panel_bottom/hGropu_pasek/Image_group/GameObject/Image_widok").GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 1f);
        GameObject _go = PlayPanel.transform.Find("Panel_bottom/hGropu_pasek/Image_group/GameObject/Image_widok").gameObject;
        PlayPanel.transform.Find("Panel_bottom/hGropu_pasek/Image_group/GameObject/Image_widok").GetComponent<RawImage>().texture = PlacePhoto;
        string _txt = CityDataForGUI.cityName;
        // Only mountain places add their extra text as a second line of the button label.
        if (choosenCategory == "icon-mountains" && CityDataForGUI.extra.Length > 0)
        {
            _txt = _txt + "\n" + CityDataForGUI.extra;
        }

        // Splits into lines so the font size below can be checked line by line.
        string[] _txt_tab = _txt.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

        // The font is 32 unless any line is longer than 17 characters; a 20-character name, for
        // example, drops it to 26.
        PP_HitButton.transform.Find("Text").GetComponent<Text>().fontSize = 32;

        foreach (string _txtItem in _txt_tab)
        {
            if (_txtItem.Length > 17)
            {
                PP_HitButton.transform.Find("Text").GetComponent<Text>().fontSize = 26;

            }
        }

        PP_HitButton.transform.Find("Text").GetComponent<Text>().text = _txt;
        PP_HitButton.SetActive(true);
        PP_ExtraField.SetActive(false);
        ShouldBeHitButtonActive();
        // Turns the tile back by −100° over 1.5 s. Local rotation is used so the two turns cancel.
        iTween.RotateAdd(_go, iTween.Hash("amount", new Vector3(-100, 0f, 0f), "time", 1.5f, "islocal", true, "easetype", iTween.EaseType.easeOutElastic));

    }

    //called when new place category initialized
    public void ShowDataForHit(bool _newDataNeeded)
    {
        // With new data it loads the next place, starts the photo and flag loads and flips the
        // photo tile; ChangePPPhoto finishes the swap after 1 s. Without new data it only
        // refreshes labels and counters, and shows details if they are enabled.
        if (_newDataNeeded)
        {
            LoadPlaceDataForGUI();
            //GA
            googleAnalytics.LogScreen ("Play Panel New Place : " + CityDataForGUI.placeId);
            googleAnalytics.LogEvent ("New Place event", CityDataForGUI.placeId, choosenCategory, GameController_go.GetComponent<GameController>().GetAttempt() + 1);


            // In standard mode the camera turns toward the target. Borders are hidden for every
            // new place, whatever the mode.
            if (!difficultyExpert)
            {
                Camera.main.GetComponent<swipeCamera3>().RotateCameraOverTarget(CityDataForGUI.placeId);
            }
            if (bordersVisible)
            {
                TurnOffBorders();
            }
            GameObject _go = PlayPanel.transform.Find("Panel_bottom/hGropu_pasek/Image_group/GameObject/Image_widok").gameObject;
            // The tile turns 100° away over 1 s with an accelerating ease. oncompletetarget sends
            // the ChangePPPhoto message to this GameObject.
            iTween.RotateAdd(_go, iTween.Hash("amount", new Vector3(100, 0f, 0f), "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeInExpo, "oncomplete", "ChangePPPhoto", "oncompletetarget", gameObject));

        }

        // Attempt is zero-based, so attempt 0 of a 5-place round reads "1/5".
        PlayPanel.transform.Find("Panel_bottom/hGropu_pasek/right_vGroup/rigth_bottom_bar_hGroup/GO_phase/GameObject/Text").GetComponent<Text>().text = (GameController_go.GetComponent<GameController>().GetAttempt() + 1) + "/" + GameController_go.GetComponent<GameController>().GetRoundLenght();
        PlayPanel.transform.Find("Panel_bottom/hGropu_pasek/right_vGroup/rigth_bottom_bar_hGroup/GO_phase/GameObject/Text_roundNb").GetComponent<Text>().text = GameController_go.GetComponent<GameController>().GetRoundNb().ToString();
        UpdateDistanceLeftAndPoints();
        // Details show only after Set_showPlaceDatails(true). From here on, standard mode also
        // turns the borders on.
        if (!showPlaceDatails)
        {
            return;
        }

        // The hit button is swapped for the extra field, which shows name, country, flag and
        // credits.
        if (!difficultyExpert && !bordersVisible)
        {
            TurnOnBorders();
        }
        PP_HitButton.SetActive(false);
        PP_ExtraField.SetActive(true);
        PP_ExtraField.GetComponent<Image>().color = activeCol;
        PP_ExtraField.transform.Find("vertical_gO/Text1").GetComponent<Text>().text = CityDataForGUI.cityName;
        // A countryId of "-" means no country: the country name stays empty, and
        // LoadPlaceDataForGUI has already set a black flag.
        string curCountryId = FileLoader_go.GetComponent<FileLoader>().PlacesDict[CityDataForGUI.placeId].countryId;
        string curCountryName = string.Empty;
        if (curCountryId != "-")
            curCountryName = FileLoader_go.GetComponent<FileLoader>().CountryNameDict[CityDataForGUI.lang][curCountryId];

        PP_ExtraField.transform.Find("vertical_gO/GameObject/Text2").GetComponent<Text>().text = curCountryName;

        PP_ExtraField.transform.Find("vertical_gO/GameObject/Image_flag").GetComponent<RawImage>().texture = CountryFlag;

        string _extraAllString = string.Empty;
        if (CityDataForGUI.extra.Length > 0)
        {
            _extraAllString += CityDataForGUI.extra;
        }

        // The credit is added unless the author is empty or "PD". For example, extra "Built 1890"
        // with author "X" gives "Built 1890. photo by: X", with the phrase localized.
        if (!(FileLoader_go.GetComponent<FileLoader>().PlacesDict[CityDataForGUI.placeId].authorName.Length == 0 || FileLoader_go.GetComponent<FileLoader>().PlacesDict[CityDataForGUI.placeId].authorName == "PD"))
        {

            if (CityDataForGUI.extra.Length > 0)
            {
                _extraAllString += ". ";
            }
            _extraAllString += FileLoader_go.GetComponent<FileLoader>().GetMessagesDictVal("photo by", choosenLanguage) + ": ";
            _extraAllString += FileLoader_go.GetComponent<FileLoader>().PlacesDict[CityDataForGUI.placeId].authorName;
        }

        PP_ExtraField.transform.Find("vertical_gO/GameObject2/Text_extr").GetComponent<Text>().text = _extraAllString;
        // The blinking arrow on the extra field is stopped again by OpenPlayPanel.
        StartBlinkingGO(PP_ExtraField.transform.Find("GameObject/Image_fforward").gameObject);

    }

    IEnumerator GamePointsRun()
    {
        // Starts from the last finished value, not from the number on screen.
        float startT = Time.time;
        float startP = GUI_gamePoints;
        float endP = GameController_go.GetComponent<GameController>().GetGamePoints();
        float runningP = startP;
        // Runs 0.05 s per point, capped at 2 s: 30 points take 1.5 s and 100 points take 2 s.
        float timeInSeconds = Mathf.Min((endP - startP) * 0.05f, 2f);
        // The logged value is start minus end, so a gain is logged as a negative number.
        googleAnalytics.LogEvent("GamePoints Change event", CityDataForGUI.placeId, choosenCategory, Mathf.RoundToInt(startP - endP));

        // If the points went down, runningP is already above endP, so the loop is skipped and the
        // end value is written at once.
        while (runningP < endP)
        {
            float elapsed = Time.time - startT;
            float normalisedTime = Mathf.Clamp(elapsed / timeInSeconds, 0.0f, 1.0f);
            runningP = Mathf.Lerp(startP, endP, normalisedTime);

            PlayPanel.transform.Find("Panel_Round_distLeft/Text_roundPoints").GetComponent<Text>().text = Mathf.FloorToInt(runningP).ToString();

            yield return null;
        }
        PlayPanel.transform.Find("Panel_Round_distLeft/Text_roundPoints").GetComponent<Text>().text = endP.ToString();
        GUI_gamePoints = endP;

    }

    IEnumerator DistanceLeftRun(bool _specialTime = false)
    {


        // Runs after UpdateDistanceLeftAndPoints finds a difference. It animates text, slider and
        // color, then hands over to the points counter.
        float startT = Time.time;
        float startDL = GUI_distLeft;
        float endDL = GameController_go.GetComponent<GameController>().GetDistanceLeft();
        float runningDL = startDL;
        // The target is stored at the start, so a call arriving mid-run compares against the new
        // target rather than the number on screen.
        GUI_distLeft = endDL;
        // A decrease takes 0.0005 s per unit, up to 1 s; an increase or _specialTime takes 0.002 s
        // per unit, up to 2 s. Dropping 1000 units takes 0.5 s, and rising from 0 to 2000 takes 2
        // s.
        float timeInSeconds = Mathf.Min(Mathf.Abs(startDL - endDL) * 0.0005f, 1f);
        if (_specialTime || startDL < endDL)
        {
            timeInSeconds = Mathf.Min(Mathf.Abs(startDL - endDL) * 0.002f, 2f);
        }
        googleAnalytics.LogEvent("Distance Change event", CityDataForGUI.placeId, choosenCategory, Mathf.RoundToInt(startDL - endDL));
        // The loop stops within one unit of the target, and the exact value is written after it.
        // The shown number is rounded up while running.
        while (Mathf.Abs(runningDL - endDL) > 1f)
        {
            float elapsed = Time.time - startT;
            float normalisedTime = Mathf.Clamp(elapsed / timeInSeconds, 0.0f, 1.0f);
            runningDL = Mathf.Lerp(startDL, endDL, normalisedTime);

            PlayPanel.transform.Find("Panel_Round_distLeft/Text_distLeft").GetComponent<Text>().text = Mathf.CeilToInt(runningDL).ToString();

            // The slider shows the fraction of GameController's distance limit that is left.
            float sliderVal = runningDL / GameController_go.GetComponent<GameController>().GetDistanceLimit();
            PlayPanel.transform.Find("Panel_Round_distLeft/Slider_distLeft").GetComponent<Slider>().value = sliderVal;

            Color distLeftSliderColor = Color.white;
            // Below half the limit, the color runs from white toward red: at 0.25, green and blue
            // are 0.5, and at 0 it is pure red.
            if (sliderVal < 0.5f)
            {
                distLeftSliderColor = new Color(1f, sliderVal * 2, sliderVal * 2, 1f);
            }
            PlayPanel.transform.Find("Panel_Round_distLeft/Slider_distLeft/Fill Area/Fill").GetComponent<Image>().color = distLeftSliderColor;
            PlayPanel.transform.Find("Panel_Round_distLeft/Text_distLeft").GetComponent<Text>().color = distLeftSliderColor;
            yield return null;
        }
        PlayPanel.transform.Find("Panel_Round_distLeft/Text_distLeft").GetComponent<Text>().text = endDL.ToString();
        float sliderValF = endDL / GameController_go.GetComponent<GameController>().GetDistanceLimit();
        PlayPanel.transform.Find("Panel_Round_distLeft/Slider_distLeft").GetComponent<Slider>().value = sliderValF;

        Color distLeftSliderColorF = Color.white;
        if (sliderValF < 0.5f)
        {
            distLeftSliderColorF = new Color(1f, sliderValF * 2, sliderValF * 2, 1f);
        }
        PlayPanel.transform.Find("Panel_Round_distLeft/Slider_distLeft/Fill Area/Fill").GetComponent<Image>().color = distLeftSliderColorF;
        PlayPanel.transform.Find("Panel_Round_distLeft/Text_distLeft").GetComponent<Text>().color = distLeftSliderColorF;

        // Points update only after the distance counter finishes, so the two counters run one
        // after the other.
        UpdatePoints();
    }

    //playPanel
    public void UpdateDistanceLeftAndPoints(bool _specialTime = false)
    {
        // Exact float comparison. On equality there is no animation: the text is rewritten with
        // the "0" format, which rounds to whole units, and the points are checked.
        if (GUI_distLeft != GameController_go.GetComponent<GameController>().GetDistanceLeft())
        {
            StopCoroutine("DistanceLeftRun");
            StartCoroutine("DistanceLeftRun", _specialTime);
        }
        else
        {
            PlayPanel.transform.Find("Panel_Round_distLeft/Text_distLeft").GetComponent<Text>().text = GUI_distLeft.ToString("0");
            UpdatePoints();
        }


    }

    //playPanel
    private void UpdatePoints()
    {
        // Restarting by name means a later change starts a new run from GUI_gamePoints.
        if (GUI_gamePoints != GameController_go.GetComponent<GameController>().GetGamePoints())
        {
            StopCoroutine("GamePointsRun");
            StartCoroutine("GamePointsRun");
        }
        else
        {
            PlayPanel.transform.Find("Panel_Round_distLeft/Text_roundPoints").GetComponent<Text>().text = GameController_go.GetComponent<GameController>().GetGamePoints().ToString();
        }
    }


    /** PlayPanel part END **/

    /*********** change showPlaceDetails - true means you can see details about place right after target hit **************/
    public void Set_showPlaceDatails(bool _show)
    {
        showPlaceDatails = _show;
    }

    /************progress panel stuffs*********/
    //MP-mainPanel
    void PrepareMainPanel()
    {
        // Labels Button_cat1, Button_cat2 and so on in the enumeration order of this language's
        // pattern dictionary. There must be at least as many buttons as categories.
        int _count = 1;
        foreach (KeyValuePair<string, ThemesTicks> item in FileLoader_go.GetComponent<FileLoader>().UsersNowTTPattern[choosenLanguage])
        {
            MP_allCat.transform.Find("Button_cat" + _count + "/Text").GetComponent<Text>().text = item.Value.themeName;
            _count++;

        }
    }

    public void OpenStatsPanel()
    {
		googleAnalytics.LogScreen ("Stats Panel");
        // Every other main-view panel fades out, and the camera moves to the stats view.
        SetPanelNONvisibleWithFade(MainPanel);
        SetPanelNONvisibleWithFade(ProgressButton);
        SetPanelNONvisibleWithFade(DiffButton);
        SetPanelNONvisibleWithFade(ProgressPanel);
        SetPanelVisibleWithFade(StatisticsPanel);
        // The play panel is deactivated here, not only hidden. OpenCategoryPanel activates it
        // again.
        PlayPanel.SetActive(false);
        Camera.main.GetComponent<swipeCamera3>().MoveCameraToStatsView();

        StatisticsPanel.transform.Find("Panel_main/guiGO_category/TitleStatistics_hGroup/Text_title").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().UsersNowTTPattern[choosenLanguage][choosenCategory].themeName;
        StatisticsPanel.transform.Find("Panel_main/guiGO_category/Text_avarage").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetMessagesDictVal("Average distance", choosenLanguage);
        StatisticsPanel.transform.Find("Panel_main/guiGO_category/legendGO/Text_dot_descr").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetMessagesDictVal("in next levels", choosenLanguage);
        StatisticsPanel.transform.Find("Panel_main/guiGO_category/legendGO/Text_dot_descr2").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetMessagesDictVal("no shots yet", choosenLanguage);
       

        StatisticsPanel.transform.Find("Text_label_shootCount").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetMessagesDictVal("shots", choosenLanguage);
        StatisticsPanel.transform.Find("Text_label_avDist").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetMessagesDictVal("av.dist.", choosenLanguage) + "(km)";
        StatisticsPanel.transform.Find("Text_label_name").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetMessagesDictVal("place", choosenLanguage);
        // The list for the current language and category must be built before GetListCount and
        // GetStatsData read it.
        CreatePlacesListToChoose(false);
        int _listCount = FileLoader_go.GetComponent<FileLoader>().GetListCount();
        int _fontSize = StatisticsPanel.transform.Find("ScrollRect/Content/Text_name").GetComponent<Text>().fontSize;
        // The content's bottom edge is pushed down by fontSize + 5 per row. A font of 20 with 30
        // rows gives offsetMin.y = −(25 × 30) = −750.
        StatisticsPanel.transform.Find("ScrollRect/Content").GetComponent<RectTransform>().offsetMin = new Vector2(0, -1 * (_fontSize + 5) * _listCount);



        StatisticsPanel.transform.Find("ScrollRect/Content/Text_name").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetStatsData(1);
        StatisticsPanel.transform.Find("ScrollRect/Content/Text_shootCount").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetStatsData(2);
        StatisticsPanel.transform.Find("ScrollRect/Content/Text_shootAvDist").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetStatsData(3);
        
        // The scroll position is reset to the top so each opening starts at the first row.
        StatisticsPanel.transform.Find("ScrollRect").GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        FileLoader_go.GetComponent<FileLoader>().UpdateOneCategorySimplePinsColor(choosenCategory);
    }


    public void CloseProgressPanel()
    {
        SetPanelNONvisibleWithFade(ProgressPanel);
        Camera.main.GetComponent<swipeCamera3>().MoveCameraToPlayView(false);
        // The bottom buttons come back according to which main view takes input: the list gets all
        // three, the category view gets only progress and difficulty.
        if (MP_allCat.GetComponent<CanvasGroup>().interactable) {
            SetPanelVisibleWithFade(LanguageButton);
            SetPanelVisibleWithFade(ProgressButton);
            SetPanelVisibleWithFade(DiffButton);
        } else if (MP_oneCat.GetComponent<CanvasGroup>().interactable) {
            SetPanelVisibleWithFade(ProgressButton);
            SetPanelVisibleWithFade(DiffButton);
        }
    }

    public void OpenProgressPanel()
    {
		googleAnalytics.LogScreen ("Progress Panel");
        // Each bottom button is faded out only if it is shown, so its fade is not restarted.
        if (LanguageButton.GetComponent<CanvasGroup>().interactable)
        {
            SetPanelNONvisibleWithFade(LanguageButton);
        }
        if (ProgressButton.GetComponent<CanvasGroup>().interactable)
        {
            SetPanelNONvisibleWithFade(ProgressButton);
        }
        if (DiffButton.GetComponent<CanvasGroup>().interactable)
        {
            SetPanelNONvisibleWithFade(DiffButton);
        }

        // The panel is filled before it fades in. The two count labels are then written again.
        PrepareDarkPanelInputs(ProgressPanel);
        SetPanelVisibleWithFade(ProgressPanel);
        ProgressPanel.transform.Find("ScrollWindow/Content/Text_unbl").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().AllOpenLevelsCount().ToString();
        ProgressPanel.transform.Find("ScrollWindow/Content/Text_all").GetComponent<Text>().text = "/" + FileLoader_go.GetComponent<FileLoader>().AllLevelsCount();
    }

    public void OpenLanguagePanel()
    {
			googleAnalytics.LogScreen ("Language Panel");
            // The language panel replaces the whole main view, including all three bottom buttons.
            SetPanelNONvisibleWithFade(MainPanel);
            SetPanelNONvisibleWithFade(LanguageButton);
            SetPanelNONvisibleWithFade(ProgressButton);
            SetPanelNONvisibleWithFade(DiffButton);
            //
            SetPanelVisibleWithFade(LanguagePanel);

            LanguagePanel.transform.Find("title_bar/Text").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetMessagesDictVal("Language",choosenLanguage);
            // Fills a grid four buttons wide in LangsDict order. bI runs 1–4 within row hI and
            // then wraps to the next row; after row 6 the loop stops, so at most 24 languages get
            // buttons. The 6th entry, for example, lands in row 2, button 2.
            int hI = 1;
                int bI = 1;
            foreach (KeyValuePair<string, string> item in FileLoader_go.GetComponent<FileLoader>().LangsDict)
            {
            LanguagePanel.transform.Find ("langs_grid_v/langs_hor_group"+hI+"/Button"+bI+"/Text").GetComponent<Text>().text = item.Value;
            LanguagePanel.transform.Find ("langs_grid_v/langs_hor_group"+hI+"/Button"+bI).GetComponent<ButtonSends>().buttonLabel = item.Value;
            LanguagePanel.transform.Find ("langs_grid_v/langs_hor_group"+hI+"/Button"+bI).GetComponent<ButtonSends>().lang_short = item.Key;
            bI++;
            if (bI>4) {
                hI++;
                bI = 1;
            }

                if (hI>6) {
                    break;
                }
            }
    }

    public string GetFromMessageDict(string phrase)
    {
        // Shorthand for a message lookup in the current language.
        return FileLoader_go.GetComponent<FileLoader>().GetMessagesDictVal(phrase, choosenLanguage);
    }

    public void CreatePlacesListToChoose(bool _resetSeenHist)
    {
        // Builds FileLoader's place list for the current language and category. The flag is passed
        // on unchanged to decide whether seen history is reset.
        FileLoader_go.GetComponent<FileLoader>().Create_BOTTP_List(choosenLanguage, choosenCategory, _resetSeenHist);
    }

 

    //MAIN>ALL
    public void OpenCategoryPanel(string _iconname)
    {
        Debug.Log("OpenCategoryPanel");
        // Activated again because OpenStatsPanel deactivates the play panel, and the fade at the
        // end of this method needs it active.
        PlayPanel.SetActive(true);
        // The category is set before PrepareDarkPanelInputs, so the progress panel's dots and
        // scroll follow the new category.
        choosenCategory = _iconname;
        PrepareDarkPanelInputs(ProgressPanel);
        FileLoader_go.GetComponent<FileLoader>().UnhideOneCategorySimplePins(_iconname);

        /******reset points in time to unblock one theme****/
        FileLoader_go.GetComponent<FileLoader>().Reset_UsersNowTTPattern_ThemePoints(choosenLanguage, choosenCategory);
        //
        SetPanelNONvisible(MP_allCat);
        MP_allCat.SetActive(false);
        MP_oneCat.SetActive(true);
        // The same fade-or-show rule as ShowMainPanel, applied to the one-category view.
        if (MainPanel.GetComponent<CanvasGroup>().interactable)
        {
            SetPanelVisibleWithFade(MP_oneCat);
        }
        else
        {
            SetPanelVisible(MP_oneCat);
            SetPanelVisibleWithFade(MainPanel);
        }


        MP_oneCat.transform.Find("TitleGallery_vGroup/Text_title").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().UsersNowTTPattern[choosenLanguage][_iconname].themeName;
        // Gallery Image_1 to Image_4 take textures 0 to 3 of the category.
        for (int i = 1; i < 5; i++)
        {
            MP_oneCat.transform.Find("TitleGallery_vGroup/PicsGallery/Image_" + i).GetComponent<RawImage>().texture = CategoryTexturesDict[_iconname][i - 1];
        }


        // A tickTab[0] of 2 takes the locked branch; any other value takes the unlocked one.
        if (FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern[_iconname].tickTab[0] != 2)
        {
            //GA
			googleAnalytics.LogScreen ("Category Panel - "+_iconname+ " UNLOCKED");
            int aO_level = FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern[_iconname].levelOpen;
            int AoL_max = FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern[_iconname].tickTab.Length - 1;
            //

            //unlocked 
            choosenCategory_levelAllowed = FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern[_iconname].levelOpen;
            MP_oC_lev.SetActive(true);
            MP_oC_lev.transform.Find("Text_level").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetMessagesDictVal("Level", choosenLanguage) + " " + (aO_level);
            // The slider shows points over the next level's threshold: 150 of 300 gives 0.5. The
            // float cast keeps the division from being integer division.
            MP_oC_lev.transform.Find("Slider").GetComponent<Slider>().value = (float)FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern[_iconname].themePoints / FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern[_iconname].levelLimitsTab[aO_level];
            MP_oC_lev.transform.Find("Text_levelVal").GetComponent<Text>().text = (FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern[choosenCategory].levelLimitsTab[aO_level] - FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern[choosenCategory].themePoints).ToString() + " " + FileLoader_go.GetComponent<FileLoader>().GetMessagesDictVal("to Level", choosenLanguage) + " " + (aO_level + 1).ToString();

            MP_oC_lastBestStats.SetActive(true);
            MP_oC_lastBestStats.transform.Find("Last_vGroup/Text_last").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetMessagesDictVal("Last", choosenLanguage);
            MP_oC_lastBestStats.transform.Find("Last_vGroup/Text_lastVal").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetLastScore(choosenCategory).ToString();
            MP_oC_lastBestStats.transform.Find("Best_vGroup/Text_best").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetMessagesDictVal("Best", choosenLanguage);
            MP_oC_lastBestStats.transform.Find("Best_vGroup/Text_bestVal").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetBestScore(choosenCategory).ToString();

            MP_oC_lBs_StatsVGroup.SetActive(false);
            MP_oC_lBs_StatsButt.SetActive(true);
            MP_oC_imageKloda.SetActive(false);
            MP_oC_blockedCat.SetActive(false);
            MP_oC_PlayBackButtons.SetActive(true);
            MP_oC_PBB_ButtonPlay.SetActive(true);
            MP_oC_PBB_ButtonPlay.GetComponent<Button>().interactable = true;
            MP_oC_PBB_ButtonPlay.GetComponent<Image>().color = activeCol;
            MP_oC_PBB_ButtonPlay.transform.Find("Image").GetComponent<Image>().color = Color.white;
        }
        else
        {
            //GA
			googleAnalytics.LogScreen ("Category Panel - "+_iconname+ " LOCKED");
            //locked 
            MP_oC_lev.SetActive(false);
            MP_oC_lastBestStats.SetActive(false);
            MP_oC_imageKloda.SetActive(true);
            MP_oC_imageKloda.transform.Find("Text").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetMessagesDictVal("you need to unlock", choosenLanguage);
            MP_oC_blockedCat.SetActive(true);
            // The locked view names the category that unlocks this one and shows the level from
            // this category's levelLimitsTab[0].
            string curUnblCat_iconName = FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern[_iconname].unblockingTheme_iconname;
            int curUnblCat_lev_max = FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern[curUnblCat_iconName].tickTab.Length - 1;
            MP_oC_blockedCat.transform.Find("Button1/Image").GetComponent<RawImage>().texture = CategoryTexturesDict[curUnblCat_iconName][0];
            MP_oC_blockedCat.transform.Find("Button1/Text").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().UsersNowTTPattern[choosenLanguage][FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern[curUnblCat_iconName].iconName].themeName + "\n" + FileLoader_go.GetComponent<FileLoader>().GetMessagesDictVal("Level", choosenLanguage) + " " + FileLoader_go.GetComponent<FileLoader>().AllowedTTPattern[_iconname].levelLimitsTab[0];
            MP_oC_blockedCat.transform.Find("Text_or").GetComponent<Text>().text = FileLoader_go.GetComponent<FileLoader>().GetMessagesDictVal("or", choosenLanguage);
            // Only these two categories set the share buttons. For other locked categories the
            // buttons keep whatever state they had before.
            if (choosenCategory == "icon-mountains")
            {
                MP_oC_blockedCat.transform.Find("Button_facebook").gameObject.SetActive(true);
                MP_oC_blockedCat.transform.Find("Button_twitter").gameObject.SetActive(false);
            }
            else if (choosenCategory == "icon-wars1945plus")
            {
                MP_oC_blockedCat.transform.Find("Button_facebook").gameObject.SetActive(false);
                MP_oC_blockedCat.transform.Find("Button_twitter").gameObject.SetActive(true);
            }
            MP_oC_PlayBackButtons.SetActive(true);
            MP_oC_PBB_ButtonPlay.SetActive(true);
            MP_oC_PBB_ButtonPlay.GetComponent<Button>().interactable = false;
            MP_oC_PBB_ButtonPlay.GetComponent<Image>().color = nonActiveCol_blockedPlay;
            Color tempColor = MP_oC_PBB_ButtonPlay.transform.Find("Image").GetComponent<Image>().color;
            tempColor.a = 0.33f;
            MP_oC_PBB_ButtonPlay.transform.Find("Image").GetComponent<Image>().color = tempColor;

        }

        /************hiding bottom buttons**************/
        if (StatisticsPanel.activeSelf)
        {
            SetPanelNONvisibleWithFade(StatisticsPanel);
        }
        // activeSelf is checked instead of interactable here, so the fade runs on any active
        // button, even one already hidden.
        if (LanguageButton.activeSelf)
        {
            SetPanelNONvisibleWithFade(LanguageButton);
        }
        if (!ProgressPanel.GetComponent<CanvasGroup>().interactable)
        {


            if (!ProgressButton.GetComponent<CanvasGroup>().interactable)
            {
                SetPanelVisibleWithFade(ProgressButton);
            }
            if (!DiffButton.GetComponent<CanvasGroup>().interactable)
            {
                SetPanelVisibleWithFade(DiffButton);
            }
        }

        // The language panel is hidden instantly, without a fade.
        SetPanelNONvisible(LanguagePanel);
        // Any play panel that is still active fades out, since the category view replaces it.
        if (PlayPanel.activeSelf)
        {
            SetPanelNONvisibleWithFade(PlayPanel);
        }

    }



    //MP-mainPanel
    public void OpenUnblockingCategory()
    {
        // The unlock hint in a locked category opens the progress panel.
        OpenProgressPanel();
    }

    public void OpenFacebookPage()
    {
		Application.OpenURL ("https://www.facebook.com/examplepage");
    }

    public void OpenTwitterPage()
    {
        Application.OpenURL("https://twitter.com/examplepage");
    }

    public void OpenCategoryByFacebook()
    {
		Application.OpenURL ("https://www.facebook.com/examplepage");
        // Unlocks through the same FileLoader call as BuyCategory, then rebuilds the category
        // view. The progress panel is refreshed only if it is shown.
        FileLoader_go.GetComponent<FileLoader>().UnBlockCategoryByCash(choosenCategory);
        SetPanelNONvisible(MP_oneCat);
        OpenCategoryPanel(choosenCategory);
        if (ProgressPanel.GetComponent<CanvasGroup>().interactable)
        {
            PrepareDarkPanelInputs(ProgressPanel);
        }
    }

    public void OpenCategoryByTwitter()
    {
        Application.OpenURL("https://twitter.com/examplepage");
        FileLoader_go.GetComponent<FileLoader>().UnBlockCategoryByCash(choosenCategory);
        SetPanelNONvisible(MP_oneCat);
        OpenCategoryPanel(choosenCategory);
        if (ProgressPanel.GetComponent<CanvasGroup>().interactable)
        {
            PrepareDarkPanelInputs(ProgressPanel);
        }
    }

    public void BuyCategory()
    {
        // Hiding MP_oneCat first makes OpenCategoryPanel fade it back in with the unlocked layout.
        FileLoader_go.GetComponent<FileLoader>().UnBlockCategoryByCash(choosenCategory);
        SetPanelNONvisible(MP_oneCat);
        OpenCategoryPanel(choosenCategory);
        if (ProgressPanel.GetComponent<CanvasGroup>().interactable)
        {
            PrepareDarkPanelInputs(ProgressPanel);
        }
    }

    /* Add 100 points temp Button */
    public void Add100_points()
    {
        // Adds points through FileLoader, which saves them, then rebuilds the category view so the
        // level and slider update.
        FileLoader_go.GetComponent<FileLoader>().Add100_PointsToCategoryAndSave(choosenCategory);
        SetPanelNONvisible(MP_oneCat);
        OpenCategoryPanel(choosenCategory);
    }

    public void ResetOneCategoryPoints()
    {
        // Resets the category's points through FileLoader, which saves the change, then rebuilds
        // the view.
        FileLoader_go.GetComponent<FileLoader>().ResetCategoryPoinstAndSave(choosenCategory);
        SetPanelNONvisible(MP_oneCat);
        OpenCategoryPanel(choosenCategory);
    }

    public void FlushSavedData()
    {
        // Calls FileLoader's DeletePrefs. The UI is not rebuilt here.
        FileLoader_go.GetComponent<FileLoader>().DeletePrefs();
    }

    //PlayPanel
    public void GoBackToCategoryPanel()
    {
		// The ad check comes first. The interstitial loads asynchronously while the UI returns,
		// behind the ad background panel.
		if (FileLoader_go.GetComponent<FileLoader> ().AdvShouldBeDisplayed ()) {
			ShowInterstitialAd ();
		}

        Debug.Log("GoBackToCategoryPanel");
        TurnOffBorders();
        // Game mode and check phase are cleared directly on GameController, and the pointer pin
        // and hit pointer are hidden before the camera moves.
        GameController_go.GetComponent<GameController>().gameModeOn = false;
        GameController_go.GetComponent<GameController>().checkPhase = false;
        FileLoader_go.GetComponent<FileLoader>().HidePointerPin();
        Camera.main.GetComponent<swipeCamera3>().HideHitPointer();
        Camera.main.GetComponent<swipeCamera3>().MoveCameraToPlayView(false);
        if (!ProgressButton.GetComponent<CanvasGroup>().interactable)
        {
            SetPanelVisibleWithFade(ProgressButton);
        }
        if (!DiffButton.GetComponent<CanvasGroup>().interactable)
        {
            SetPanelVisibleWithFade(DiffButton);
        }
        // Releases any panel still waiting in FadeAfterFewSeconds, such as game over, before the
        // category view is rebuilt.
        DarkPanelNotNeeded();
        OpenCategoryPanel(choosenCategory);
    }

    private string GetStreamingAssetsPath()
    {
        // Builds a URL that WWW can read from the streaming assets folder. The default points to
        // dataPath/StreamingAssets.
        string _path = "file:" + Application.dataPath + "/StreamingAssets";

        if (Application.isMobilePlatform)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                _path = "jar:file://" + Application.dataPath + "!/assets";
            }
            else
            {
                _path = "file:" + Application.dataPath + "/Raw";
            }
        }
        return _path;
    }



    IEnumerator LoadPlacePhotoFromSAssets(string path)
    {
        Debug.Log("PATH=" + path);
        WWW localFile = new WWW(path);
        // Waits for the request to finish before the texture is read.
        yield return localFile;

        // ChangePPPhoto reads PlacePhoto when the tile flip completes.
        PlacePhoto = localFile.texture;


    }


    IEnumerator LoadFlagFromSAssets(string path)
    {
        Debug.Log("PATH=" + path);
        WWW localFile = new WWW(path);
        yield return localFile;
        // Errors are only logged, and the texture is assigned afterwards either way.
        if (!string.IsNullOrEmpty(localFile.error))
        {
            Debug.Log("LoadingPhoto_ERROR" + localFile.error);
        }


        CountryFlag = localFile.texture;
        // The flag becomes opaque only after loading, which undoes the transparent reset from
        // OpenPlayPanel.
        PP_ExtraField.transform.Find("vertical_gO/GameObject/Image_flag").GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 1f);

    }

    public void LoadPlaceDataForGUI()
    {
        // FileLoader picks the next place. Each loader is stopped by name before it restarts, so
        // only the latest request's coroutine goes on to assign its field.
        CityDataForGUI = FileLoader_go.GetComponent<FileLoader>().GetAllRandomPlaceData();
        StopCoroutine("LoadPlacePhotoFromSAssets");
		// Football places all use one fixed texture; other places load pic/<placeId>.jpg.
		if (CityDataForGUI.themesIcon == "icon-football") {
			PlacePhoto = footballTexture;
		} else {
			StartCoroutine ("LoadPlacePhotoFromSAssets", GetStreamingAssetsPath () + "/pic/" + CityDataForGUI.placeId + ".jpg");
		}
        // Places whose countryId is "-" get a black flag without any load.
        if (FileLoader_go.GetComponent<FileLoader>().PlacesDict[CityDataForGUI.placeId].countryId != "-")
        {
            StopCoroutine("LoadFlagFromSAssets");
            StartCoroutine("LoadFlagFromSAssets", GetStreamingAssetsPath() + "/result-flags/" + FileLoader_go.GetComponent<FileLoader>().PlacesDict[CityDataForGUI.placeId].countryId + ".png");
        }
        else
        {
            CountryFlag = Texture2D.blackTexture;
        }
    }

    public string GetChoosenLangShort()

    {
        return choosenLanguage;
    }

    public string GetChoosenCategory()
    {
        return choosenCategory;
    }

    //LanguagePanel
    public void SetLanguage(string _langShort)
    {
        // Choosing the current language does nothing. Otherwise the pins are deleted under the old
        // code, because DeleteAllSimplePins takes the language, and rebuilt under the new one.
        if (_langShort != choosenLanguage)
        {
            // This must run before choosenLanguage changes, or the pins of the wrong language
            // would be deleted.
            FileLoader_go.GetComponent<FileLoader>().DeleteAllSimplePins(choosenLanguage);
            choosenLanguage = _langShort;
            FileLoader_go.GetComponent<FileLoader>().CreateAllSimplePins();


        }
    }

    /*
     * ADVERTISMENT
     */
	private void ShowInterstitialAd(){
		// Logs, shows the loading background and requests an interstitial.
		// HandleInterstitialLoaded shows the ad once the plugin fires InterstitialLoaded.
		googleAnalytics.LogScreen ("InterstitialAd Panel");
        googleAnalytics.LogEvent("InterstitialAd event", "show", "alltimeRounds", FileLoader_go.GetComponent<FileLoader>().GetRoundsPlayed_alltime());
		ShowAdvBackGroundPanel ();
		// The background panel stays until one of the events bound in OnEnable hides it.
		admob.RequestInterstitial ();
	}

	//ADVERTISMENT
	public void OnEnable() {
		// These events are static on the plugin class, so they are bound only while this component
		// is enabled. The background hides on open, close, load failure or leaving the
		// application, so it covers only the wait for the ad.
		AdMobPlugin.InterstitialLoaded += HandleInterstitialLoaded;
		AdMobPlugin.InterstitialClosed += HideAdvBackGroundPanel;
		AdMobPlugin.InterstitialFailedToLoad += HideAdvBackGroundPanel;
		AdMobPlugin.InterstitialLeftApplication += HideAdvBackGroundPanel;
		AdMobPlugin.InterstitialOpened += HideAdvBackGroundPanel;
		
	}//onEnable

	//ADVERTISMENT
	public void OnDisable() {

		// Removes the same five handlers that OnEnable added, so a disabled component gets no ad
		// events.
		AdMobPlugin.InterstitialLoaded -= HandleInterstitialLoaded;
		AdMobPlugin.InterstitialClosed -= HideAdvBackGroundPanel;
		AdMobPlugin.InterstitialFailedToLoad -= HideAdvBackGroundPanel;
		AdMobPlugin.InterstitialLeftApplication -= HideAdvBackGroundPanel;
		AdMobPlugin.InterstitialOpened -= HideAdvBackGroundPanel;
	}//OnDisable



	//ADVERTISMENT
	void HandleInterstitialLoaded()
	{
		// Shows the interstitial as soon as it has loaded, with no further check.
		admob.ShowInterstitial();
	}


    public void OpenGooglePlay()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
    }

	private void ShowAdvBackGroundPanel(){
		// The panel is activated and the spinner is restarted by name.
		AdvBackgroundPanel.gameObject.SetActive (true);
		StopCoroutine ("LoadImageRotation");
		StartCoroutine ("LoadImageRotation");
	}

	private void HideAdvBackGroundPanel(){
		
		// The spinner is stopped before the panel is deactivated. The hide handler runs for
		// several plugin events, and repeated calls do nothing more.
		StopCoroutine ("LoadImageRotation");
		AdvBackgroundPanel.gameObject.SetActive (false);
	}

	IEnumerator LoadImageRotation(){
		var _go = AdvBackgroundPanel.transform.Find ("Image_load").gameObject;

		while (true) {			
			// Turns the loading image 1° per frame, about 60° per second at 60 fps, until
			// HideAdvBackGroundPanel stops it.
			_go.GetComponent<RectTransform> ().Rotate (0, 0,1);
			yield return null;
		}
	}
}
