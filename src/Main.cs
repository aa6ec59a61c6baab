/*
 * Drives the menu scene: it restores saved progress from PlayerPrefs into GlobalData before
 * anything else runs, fills the start form and main window from it, and shows the logo,
 * internet-check and loading screens in turn. Buttons call the public methods, and each one starts
 * a coroutine that fades BlackPanel closed, waits half a second, swaps which window GameObjects
 * are active and fades back open. Update runs a three-step fake loading sequence whenever
 * isLoading is set, then loads the Game or Tutorial scene. Avatar purchases, the flag choice, the
 * nickname and the no-ads state are written back to PlayerPrefs as soon as they change, and during
 * tutorial stage 0 some window closes move the TutorialManager on to its next step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Main : MonoBehaviour
{
    /// <summary>
    /// When set, Start skips the logo coroutine, so the logo and internet-check windows keep
    /// whatever active state the scene gives them.
    /// </summary>
    public bool isTest;

    [Header("Windows")]
    public GameObject StartLogoWindow;
    public GameObject CheckInternetWindow;
    public GameObject StartMainWindow;
    public GameObject MainWindow, SettingWindow, SelectFlagWindow, SelectAvatarWindow, ShopWindow;
    public GameObject LeaderboardWindow;
    public GameObject MissionWindow;
    public GameObject RewardWindow;

    [Header("The first start window")]
    public InputField NameInput;
    public Image FlagSelected;
    public List<Sprite> AllFalgSprite;
    /// <summary>
    /// Flag picked on the start form; it only reaches GlobalData and PlayerPrefs when
    /// StartMainCorountine saves the form.
    /// </summary>
    string nameFlag = "us";

    [Header("Main window")]
    public Image FlagImageMain;
    public Text NicknameMain;
    public Text CoinMain, CoinSelectAvatars, GemsMain;
    public Text LevelMain;
    public Image ExpBar;

    [Header("Loading game")]
    public Text TitleLoading;
    public Image LoadingBar;
    /// <summary>
    /// Countdown in seconds that is reused by every loading step; each step sets it again before
    /// moving on.
    /// </summary>
    float timeProgress = 2f;
    public Animator MainAnim, LoadingAnim;

    [Header("Avatars")]
    public Sprite[] AllAvatars;
    public Image[] AvatarsImage;
    [Space(5f)]
    public Image[] AvatarGridImage;
    /// <summary>
    /// Coin cost of each avatar, indexed by avatar number; the first three cost nothing.
    /// </summary>
    int[] priceAvatars = new int[] { 0, 0, 0, 250, 350, 650, 1000 };
    /// <summary>
    /// Minimum player level for each avatar, parallel to priceAvatars; avatar 4, for example, needs
    /// level 20 and 350 coins.
    /// </summary>
    int[] levelAvatars = new int[] { 1, 5, 10, 15, 20, 25, 30 };

    [Header("No ADS Buttons")]
    public GameObject[] NoADSButtons;

    [Space(10f)]

    public DayliReward dayManager;
    public Animator BlackPanel;

    bool isLoading;
    /// <summary>
    /// Current loading step: 0 is connecting to the server, 1 is the player ticks, 2 is ready.
    /// </summary>
    int _stepsLoading = 0;
    /// <summary>
    /// Counts the ticks in loading step 1; the step ends after ten of them.
    /// </summary>
    int countLoadedPlayer = 0;
    /// <summary>
    /// Index into AllAvatars and AvatarGridImage; 0 unless a saved choice is found by LoadData.
    /// </summary>
    int avatarSelectedNumber = 0;

    void Awake()
    {
        Application.targetFrameRate = 60;
        LoadData();
        // Builds a suffix from the round counter, for example RoundCount 3 gives "_round_3".
        GlobalData.RoundNumber = "_round_" + GlobalData.RoundCount;
    }

    void Start()
    {
        // The session count goes up only when isFirstGame is set, but it is written back on every
        // Start.
        if (GlobalData.isFirstGame)
            GlobalData.SessionCount++;
        PlayerPrefs.SetInt("SessionCount", GlobalData.SessionCount);
        InitAvatars();
        if (!isTest)
        {
            StartCoroutine(StartLogoCorountine());
        }
        // The flag sprite is found by name in AllFalgSprite, so every saved flag name must match a
        // sprite's name.
        FlagImageMain.sprite = AllFalgSprite.Find(x => x.name == GlobalData.nameFlag);
        // The saved flag stays unless another is picked before the form is saved.
        nameFlag = GlobalData.nameFlag;
        NicknameMain.text = GlobalData.Nickname;
        LevelMain.text = GlobalData.LevelPlayer.ToString();
        ExpBar.fillAmount = GlobalData.ExpPlayer;
        // A pending load request skips the main window and goes straight to the loading screen.
        // The flag is cleared so that the request is used only once.
        if (GlobalData.isLoading)
        {
            MainWindow.SetActive(false);
            LoadingAnim.gameObject.SetActive(true);
            isLoading = true;
            GlobalData.isLoading = false;
        }
        
        // Once the tutorial is past stage 2, the start form is pre-filled with the saved nickname
        // and flag so that editing it keeps the current values.
        if(GlobalData.TutorialStage >= 3)
        {
            NameInput.text = GlobalData.Nickname;
            FlagSelected.sprite = AllFalgSprite.Find(x => x.name == GlobalData.nameFlag);
        }

        for(int i = 0; i < NoADSButtons.Length; i++)
        {
            // A value of 0 means no purchase, so the no-ads buttons are shown; any other value
            // hides them.
            if (GlobalData.NoADSPurchaser == 0)
                NoADSButtons[i].SetActive(true);
            else
                NoADSButtons[i].SetActive(false);
        }
    }

    void TextManager()
    {
        // Runs every frame, so currency changes made anywhere show up here on the next frame
        // without an explicit refresh.
        CoinMain.text = GlobalData.Coin.ToString();
        CoinSelectAvatars.text = GlobalData.Coin.ToString();
        GemsMain.text = GlobalData.Diamond.ToString();
    }

    void Update()
    {
        LoadingManager();
        TextManager();
        // Pressing D clears every saved PlayerPrefs key; the values already in GlobalData stay
        // until the next LoadData.
        if (Input.GetKeyDown(KeyCode.D))
        {
            PlayerPrefs.DeleteAll();
            print("Delete all data");
        }
    }

    void LoadData()
    {
        // Each value is read only when its key exists, so on a fresh install the GlobalData
        // defaults stay in place.
        if (PlayerPrefs.HasKey("isFirstStart"))
        {
            GlobalData.isFirstStart = PlayerPrefs.GetInt("isFirstStart");
        }
        if (PlayerPrefs.HasKey("SessionCount"))
        {
            GlobalData.SessionCount = PlayerPrefs.GetInt("SessionCount");
        }
        if (PlayerPrefs.HasKey("isReadyShowLevelUp"))
        {
            GlobalData.isReadyShowLevelUp = PlayerPrefs.GetInt("isReadyShowLevelUp");
        }

        if (PlayerPrefs.HasKey("Day"))
        {
            // The saved date is split into three keys and stored as day, month and year in
            // savedDate slots 0, 1 and 2.
            dayManager.savedDate[0] = PlayerPrefs.GetInt("Day");
        }
        if (PlayerPrefs.HasKey("Month"))
        {
            dayManager.savedDate[1] = PlayerPrefs.GetInt("Month");
        }
        if (PlayerPrefs.HasKey("Year"))
        {
            dayManager.savedDate[2] = PlayerPrefs.GetInt("Year");
        }

        if (PlayerPrefs.HasKey("Nickname"))
        {
            GlobalData.Nickname = PlayerPrefs.GetString("Nickname");
        }

        if (PlayerPrefs.HasKey("NumberFlag"))
        {
            // The flag is saved under "NumberFlag" but holds the flag sprite's name, as
            // StartMainCorountine writes it.
            GlobalData.nameFlag = PlayerPrefs.GetString("NumberFlag");
        }

        if (PlayerPrefs.HasKey("Coin"))
        {
            GlobalData.Coin = PlayerPrefs.GetInt("Coin");
        }

        if (PlayerPrefs.HasKey("Diamond"))
        {
            GlobalData.Diamond = PlayerPrefs.GetInt("Diamond");
        }

        if (PlayerPrefs.HasKey("AvatarNumber"))
        {
            GlobalData.AvatarNumber = PlayerPrefs.GetInt("AvatarNumber");
        }

        if (PlayerPrefs.HasKey("LevelPlayer"))
        {
            GlobalData.LevelPlayer = PlayerPrefs.GetInt("LevelPlayer");
        }

        if (PlayerPrefs.HasKey("ExpPlayer"))
        {
            GlobalData.ExpPlayer = PlayerPrefs.GetFloat("ExpPlayer");
        }

        if (PlayerPrefs.HasKey("avatarSelectedNumber"))
        {
            avatarSelectedNumber = PlayerPrefs.GetInt("avatarSelectedNumber");
        }

        if (PlayerPrefs.HasKey("SelectedSkin"))
        {
            GlobalData.SelectedSkin = PlayerPrefs.GetInt("SelectedSkin");
        }

        if (PlayerPrefs.HasKey("NoADSPurchaser"))
        {
            GlobalData.NoADSPurchaser = PlayerPrefs.GetInt("NoADSPurchaser");
        }

        if (PlayerPrefs.HasKey("LeadboardKills"))
        {
            GlobalData.LeadboardKills = PlayerPrefs.GetInt("LeadboardKills");
        }

        if (PlayerPrefs.HasKey("TutorialStage"))
        {
            GlobalData.TutorialStage = PlayerPrefs.GetInt("TutorialStage");
        }

        if (PlayerPrefs.HasKey("Tutorial_step"))
        {
            GlobalData.Tutorial_step = PlayerPrefs.GetInt("Tutorial_step");
        }

        // Arrays
        for (int i = 0; i < GlobalData.isOpenedAvatars.Length; i++)
        {
            if (PlayerPrefs.HasKey("isOpenedAvatars" + i))
            {
                GlobalData.isOpenedAvatars[i] = PlayerPrefs.GetInt("isOpenedAvatars" + i);
            }
        }

        for (int i = 0; i < GlobalData.isOpenedSkins.Length; i++)
        {
            if (PlayerPrefs.HasKey("isOpenedSkins" + i))
            {
                GlobalData.isOpenedSkins[i] = PlayerPrefs.GetInt("isOpenedSkins" + i);
            }
        }

        for (int i = 0; i < dayManager.OpenedDays.Length; i++)
        {
            if (PlayerPrefs.HasKey("OpenedDays" + i))
            {
                dayManager.OpenedDays[i] = PlayerPrefs.GetInt("OpenedDays" + i);
            }
        }

        for (int i = 0; i < GlobalData.ChestCount.Length; i++)
        {
            if (PlayerPrefs.HasKey("ChestCount" + i))
            {
                GlobalData.ChestCount[i] = PlayerPrefs.GetInt("ChestCount" + i);
            }
        }

        for (int i = 0; i < GlobalData.isOpenedChest.Length; i++)
        {
            if (PlayerPrefs.HasKey("isOpenedChest" + i))
            {
                GlobalData.isOpenedChest[i] = PlayerPrefs.GetInt("isOpenedChest" + i);
            }
        }

        if (PlayerPrefs.HasKey("CountDayliStars"))
        {
            GlobalData.CountDayliStars = PlayerPrefs.GetInt("CountDayliStars");
        }
        if (PlayerPrefs.HasKey("CountWeekStars"))
        {
            GlobalData.CountWeekStars = PlayerPrefs.GetInt("CountWeekStars");
        }

        if (PlayerPrefs.HasKey("isGetMission"))
        {
            GlobalData.isGetMission = PlayerPrefs.GetInt("isGetMission");
        }

        // Both mission arrays are read using MissionValue's length, so isCompliteMission must be
        // at least that long.
        for (int i = 0; i < GlobalData.MissionValue.Length; i++)
        {
            if (PlayerPrefs.HasKey("MissionValue" + i))
            {
                GlobalData.MissionValue[i] = PlayerPrefs.GetInt("MissionValue" + i);
            }
            if (PlayerPrefs.HasKey("isCompliteMission" + i))
            {
                GlobalData.isCompliteMission[i] = PlayerPrefs.GetInt("isCompliteMission" + i);
            }
        }
    }

    public void NoADSPurchase()
    {
        // Saves the purchase at once and hides every no-ads button; Start hides them again on
        // later launches from the saved value.
        GlobalData.NoADSPurchaser = 1;
        PlayerPrefs.SetInt("NoADSPurchaser", GlobalData.NoADSPurchaser);
        for (int i = 0; i < NoADSButtons.Length; i++)
        {
            NoADSButtons[i].SetActive(false);
        }
    }

    IEnumerator StartLogoCorountine()
    {
        // On a first game without a pending load, the logo stays for 2.75 seconds before the
        // internet check appears on top of it. Otherwise the logo is hidden at once, and the
        // internet check opens only when no load is pending.
        if (GlobalData.isFirstGame)
        {
            if (!GlobalData.isLoading)
            {
                yield return new WaitForSeconds(2.75f);
                CheckInternetWindow.SetActive(true);
            }
            else
            {
                StartLogoWindow.SetActive(false);
            }
        }
        else
        {
            if (!GlobalData.isLoading)
            {
                StartLogoWindow.SetActive(false);
                CheckInternetWindow.SetActive(true);
            }
            else
            {
                StartLogoWindow.SetActive(false);
            }
        }
    }

    void LoadingManager()
    {
        // Called from Update every frame. Each step counts timeProgress down by the frame time and
        // moves on when it reaches zero.
        if (isLoading)
        {
            switch (_stepsLoading)
            {
                case 0:
                    // Step 0 lasts 2 seconds. After the first frame the countdown is below 2, so
                    // the bar shows 0.35; at zero it shows 0.65 and a 0.1 second pause begins.
                    if (timeProgress > 0)
                    {
                        TitleLoading.text = "Connection server...";
                        timeProgress -= Time.deltaTime;
                        if (timeProgress < 2)
                            LoadingBar.fillAmount = 0.35f;
                    }
                    else
                    {
                        LoadingBar.fillAmount = 0.65f;
                        timeProgress = 0.1f;
                        _stepsLoading = 1;
                    }
                    break;

                case 1:
                    // Step 1 waits out the pause, then ticks ten times, each after a random delay
                    // of 0 to 0.2 seconds, so it takes between 0.1 and 2.1 seconds.
                    if (timeProgress > 0)
                    {
                        timeProgress -= Time.deltaTime;
                    }
                    else
                    {
                        if (countLoadedPlayer < 10)
                        {
                            TitleLoading.text = "Connection player...";
                            countLoadedPlayer += 1;
                            timeProgress = UnityEngine.Random.Range(0f, 0.2f);
                        }
                        else
                        {
                            // Ten ticks done: step 2 gets a fresh 2 second countdown.
                            _stepsLoading = 2;
                            timeProgress = 2f;
                        }
                    }
                    break;

                case 2:
                    // During step 2 the bar shows 0.95 until the last half second, then 1.
                    if (timeProgress > 0)
                    {
                        TitleLoading.text = "Ready...";
                        timeProgress -= Time.deltaTime;
                        if (timeProgress < 2 && timeProgress > 0.5f)
                            LoadingBar.fillAmount = 0.95f;
                        if (timeProgress <= 0.5f)
                            LoadingBar.fillAmount = 1f;
                    }
                    else
                    {
                        // Clearing isLoading stops further LoadingManager work, so the game start
                        // coroutine is started only once.
                        StartCoroutine(StartGameCorountine());
                        isLoading = false;
                    }
                    break;

                default:
                    break;
            }
        }
    }

    IEnumerator StartGameCorountine()
    {
        // Fades to black for half a second before the scene load. Stage 3 or higher loads Game;
        // stage 0 loads Tutorial.
        BlackPanel.Play("Close");
        yield return new WaitForSeconds(0.5f);//open windows
        if(GlobalData.TutorialStage >= 3)
        {
            SceneManager.LoadScene("Game");
        }
        else
        {
            switch (GlobalData.TutorialStage)
            {
                case 0:
                    SceneManager.LoadScene("Tutorial");
                    break;
            }
        }
    }

    public void StartLoading()
    {
        StartCoroutine(StartLoadingCorountine());
    }

    IEnumerator StartLoadingCorountine()
    {
        // Plays the main window's close animation, then shows the loading animator after 0.5
        // seconds; Update then drives the loading steps.
        MainAnim.Play("Close");
        yield return new WaitForSeconds(0.5f);
        LoadingAnim.gameObject.SetActive(true);
        isLoading = true;
    }

    public void StartMain()
    {
        // An empty nickname stops here, so nothing is saved and the form stays open.
        if (NameInput.text == "")
            return;

        // The coroutine saves the form at once, before its fade, so the tutorial message below
        // sees the new nickname already stored.
        StartCoroutine(StartMainCorountine());

        //Tutorial
        if (GlobalData.TutorialStage == 0)
            FindObjectOfType<TutorialManager>().ShowMessage("That's fine! Now you are fully instructed and ready for a real battle. Do not forget to come more often and raise your combat skills, see you on the battlefield!", 1);
    }

    public void OpenSelectedFlagWindow(bool open)
    {
        StartCoroutine(SelectFlagCorountine(open));
    }

    public void OpenSelectedAvatarWindow(bool open)
    {
        StartCoroutine(SelectAvatarCorountine(open));
    }

    public void SelectFlag(Image image)
    {
        // Looks up the sprite by the name of the clicked button's sprite; the main window's flag
        // changes right away, but the choice is saved only with the form.
        FlagSelected.sprite = AllFalgSprite.Find(x => x.name == image.sprite.name);
        FlagImageMain.sprite = FlagSelected.sprite;
        nameFlag = AllFalgSprite.Find(x => x.name == image.sprite.name).name;
        StartCoroutine(SelectFlagCorountine(false));
    }

    public void SelectAvatar(int number)
    {
        // Avatars above the player's level are ignored. An owned avatar is just selected;
        // otherwise it is bought when there are enough coins. With too few coins, nothing changes.
        if(GlobalData.LevelPlayer >= levelAvatars[number])
        {
            if (GlobalData.isOpenedAvatars[number] == 1)
            {
                avatarSelectedNumber = number;
                PlayerPrefs.SetInt("avatarSelectedNumber", avatarSelectedNumber);
                foreach (Image image in AvatarsImage)
                    image.sprite = AllAvatars[number];
                foreach (Image item in AvatarGridImage)
                    item.enabled = false;
                AvatarGridImage[number].enabled = true;
            }
            else
            {
                if (GlobalData.Coin >= priceAvatars[number])
                {
                    // The purchase is saved before the coins are taken, and both the avatar's
                    // state and the new coin total go to PlayerPrefs at once.
                    GlobalData.isOpenedAvatars[number] = 1;
                    PlayerPrefs.SetInt("isOpenedAvatars" + number, GlobalData.isOpenedAvatars[number]);
                    avatarSelectedNumber = number;
                    PlayerPrefs.SetInt("avatarSelectedNumber", avatarSelectedNumber);
                    foreach (Image image in AvatarsImage)
                        image.sprite = AllAvatars[number];
                    foreach (Image item in AvatarGridImage)
                        item.enabled = false;
                    AvatarGridImage[number].enabled = true;
                    // Child 1 of a grid cell is hidden once the avatar is owned, and child 0 is
                    // the image that gets tinted.
                    AvatarGridImage[number].transform.GetChild(1).gameObject.SetActive(false);
                    GlobalData.Coin -= priceAvatars[number];
                    PlayerPrefs.SetInt("Coin", GlobalData.Coin);
                }
            }
        }
        // Refreshes the whole grid after every call, whether or not anything was selected or
        // bought.
        InitAvatars();
    }

    /// <summary>
    /// Every grid cell is checked against levelAvatars by index, so AvatarGridImage must have no
    /// more than seven cells.
    /// </summary>
    void InitAvatars()
    {
        foreach (Image image in AvatarsImage)
            image.sprite = AllAvatars[avatarSelectedNumber];
        foreach (Image item in AvatarGridImage)
            item.enabled = false;
        AvatarGridImage[avatarSelectedNumber].enabled = true;
        for (int i = 0; i < AvatarGridImage.Length; i++)
        {
            // A cell is shown white only when the level is reached and the avatar is owned; any
            // other cell is tinted gray.
            if (GlobalData.LevelPlayer >= levelAvatars[i])
            {
                if (GlobalData.isOpenedAvatars[i] == 1)
                {
                    AvatarGridImage[i].transform.GetChild(0).GetComponent<Image>().color = Color.white;
                    // Cells 0 to 2 keep child 1 visible even when owned; from cell 3 on it is
                    // hidden once the avatar is owned.
                    if(i > 2)
                    AvatarGridImage[i].transform.GetChild(1).gameObject.SetActive(false);
                }
                else
                {
                    AvatarGridImage[i].transform.GetChild(0).GetComponent<Image>().color = Color.gray;
                }
            }
            else
            {
                AvatarGridImage[i].transform.GetChild(0).GetComponent<Image>().color = Color.gray;
            }
        }
    }

    IEnumerator StartMainCorountine()
    {
        // Saves nickname and flag before the fade, so a second press during the half-second wait
        // writes the same values again.
        GlobalData.Nickname = NameInput.text;
        PlayerPrefs.SetString("Nickname", NameInput.text);
        NicknameMain.text = GlobalData.Nickname;
        GlobalData.nameFlag = nameFlag;
        PlayerPrefs.SetString("NumberFlag", nameFlag);

        BlackPanel.Play("Close");
        yield return new WaitForSeconds(0.5f);//open windows
        StartMainWindow.SetActive(false);
        MainWindow.SetActive(true);
        BlackPanel.Play("Open");
        InitAvatars();
        yield return new WaitForSeconds(0.5f);//open windows
        // The daily reward is shown half a second after the main window opens, once the fade-in
        // has had time to play.
        dayManager.ShowReward();
    }

    IEnumerator SelectFlagCorountine(bool open)
    {
        // Same fade pattern as the other window coroutines: close the black panel, wait 0.5
        // seconds while the screen is covered, swap the windows, open the panel.
        if (open)
        {
            BlackPanel.Play("Close");
            yield return new WaitForSeconds(0.5f);//open windows
            SelectFlagWindow.SetActive(true);
            StartMainWindow.SetActive(false);
            BlackPanel.Play("Open");
        }
        else
        {
            BlackPanel.Play("Close");
            yield return new WaitForSeconds(0.5f);//open windows
            SelectFlagWindow.SetActive(false);
            StartMainWindow.SetActive(true);
            BlackPanel.Play("Open");
        }
    }

    /// <summary>
    /// Opens or closes the avatar picker over the start form, using the same half-second fade as
    /// the flag picker.
    /// </summary>
    IEnumerator SelectAvatarCorountine(bool open)
    {
        if (open)
        {
            BlackPanel.Play("Close");
            yield return new WaitForSeconds(0.5f);//open windows
            SelectAvatarWindow.SetActive(true);
            StartMainWindow.SetActive(false);
            BlackPanel.Play("Open");
        }
        else
        {
            BlackPanel.Play("Close");
            yield return new WaitForSeconds(0.5f);//open windows
            SelectAvatarWindow.SetActive(false);
            StartMainWindow.SetActive(true);
            BlackPanel.Play("Open");
        }
    }

    /// <summary>
    /// Shows settings in place of the main window, or the reverse when isOpen is false.
    /// </summary>
    public void OpenSetting(bool isOpen)
    {
        StartCoroutine(OpenSettingCorountine(isOpen));
    }

    IEnumerator OpenSettingCorountine(bool isOpen)
    {
        if (isOpen)
        {
            BlackPanel.Play("Close");
            yield return new WaitForSeconds(0.5f);//open windows
            SettingWindow.SetActive(true);
            MainWindow.SetActive(false);
            BlackPanel.Play("Open");
        }
        else
        {
            BlackPanel.Play("Close");
            yield return new WaitForSeconds(0.5f);//open windows
            SettingWindow.SetActive(false);
            MainWindow.SetActive(true);
            BlackPanel.Play("Open");
        }
    }

    public void OpenEditorCharaters(string name_screen)
    {
        StartCoroutine(OpenEditorCorountine());
    }

    /// <summary>
    /// Goes from settings back to the start form, where the nickname, flag and avatar can be edited
    /// again; saving the form then returns to the main window.
    /// </summary>
    IEnumerator OpenEditorCorountine()
    {
        BlackPanel.Play("Close");
        yield return new WaitForSeconds(0.5f);//open windows
        SettingWindow.SetActive(false);
        MainWindow.SetActive(false);
        StartMainWindow.SetActive(true);
        BlackPanel.Play("Open");
    }

    public void OpenShop()
    {
        StartCoroutine(OpenShopCorountine());
    }

    /// <summary>
    /// Opens the shop with its window index 0; the gem and coin entry points below open indices 2
    /// and 1.
    /// </summary>
    IEnumerator OpenShopCorountine()
    {
        BlackPanel.Play("Close");
        yield return new WaitForSeconds(0.5f);//open windows
        MainWindow.SetActive(false);
        ShopWindow.SetActive(true);
        ShopWindow.GetComponent<Shop_Manager>().SelectWindow(0);
        BlackPanel.Play("Open");
    }

    public void CloseShop()
    {
        StartCoroutine(CloseShopCorountine());
    }

    /// <summary>
    /// Leaves the shop on whatever window index was last selected and shows the main window again.
    /// </summary>
    IEnumerator CloseShopCorountine()
    {
        BlackPanel.Play("Close");
        yield return new WaitForSeconds(0.5f);//open windows
        MainWindow.SetActive(true);
        ShopWindow.SetActive(false);
        BlackPanel.Play("Open");
    }

    public void OpenPurchaserGem()
    {
        StartCoroutine(OpenPurchaserGemCorountine());
    }

    IEnumerator OpenPurchaserGemCorountine()
    {
        BlackPanel.Play("Close");
        yield return new WaitForSeconds(0.5f);//open windows
        MainWindow.SetActive(false);
        ShopWindow.SetActive(true);
        ShopWindow.GetComponent<Shop_Manager>().SelectWindow(2);
        BlackPanel.Play("Open");
    }
    public void OpenPurchaserCoin()
    {
        StartCoroutine(OpenPurchaserCoinCorountine());
    }

    IEnumerator OpenPurchaserCoinCorountine()
    {
        BlackPanel.Play("Close");
        yield return new WaitForSeconds(0.5f);//open windows
        MainWindow.SetActive(false);
        ShopWindow.SetActive(true);
        ShopWindow.GetComponent<Shop_Manager>().SelectWindow(1);
        BlackPanel.Play("Open");
    }

    /// <summary>
    /// Switches between the leaderboard and the main window behind the half-second fade.
    /// </summary>
    public void OpenLeaderboard(bool isOpen)
    {
        StartCoroutine(OpenLeaderboardCorountine(isOpen));
    }

    IEnumerator OpenLeaderboardCorountine(bool isOpen)
    {
        if(isOpen)
        {
            BlackPanel.Play("Close");
            yield return new WaitForSeconds(0.5f);//open windows
            MainWindow.SetActive(false);
            LeaderboardWindow.SetActive(true);
            BlackPanel.Play("Open");
        }
        else
        {
            BlackPanel.Play("Close");
            yield return new WaitForSeconds(0.5f);//open windows
            MainWindow.SetActive(true);
            LeaderboardWindow.SetActive(false);
            BlackPanel.Play("Open");
        }
        
    }

    /// <summary>
    /// Public iterator with no fade of its own; callers must run it with StartCoroutine, since
    /// calling it directly runs none of its body.
    /// </summary>
    public IEnumerator StartDaysCorountine()
    {
        MainWindow.SetActive(true);
        yield return new WaitForSeconds(0.5f);//open windows
        dayManager.ShowReward();
    }

    public void OpenMission(bool isOpen)
    {
        // The fade starts first. During tutorial stage 0, closing the missions window at step 4
        // shows the store hint, hides the first tutorial object and moves on to step 5.
        StartCoroutine(OpenMissionCorountine(isOpen));
        //Tutorial
        if(!isOpen && GlobalData.TutorialStage == 0 && FindObjectOfType<TutorialManager>().step == 4)
        {
            FindObjectOfType<TutorialManager>().ShowMessage("By the way, do not forget to visit the 'store', where you can buy cool skins and exchange crystals for coins", 1f);
            FindObjectOfType<TutorialManager>().OtherObj[0].SetActive(false);
            FindObjectOfType<TutorialManager>().step = 5;
        }
    }

    /// <summary>
    /// Shows the missions window in place of the main window, or the reverse when isOpen is false.
    /// </summary>
    IEnumerator OpenMissionCorountine(bool isOpen)
    {
        if (isOpen)
        {
            BlackPanel.Play("Close");
            yield return new WaitForSeconds(0.5f);//open windows
            MainWindow.SetActive(false);
            MissionWindow.SetActive(true);
            BlackPanel.Play("Open");
        }
        else
        {
            BlackPanel.Play("Close");
            yield return new WaitForSeconds(0.5f);//open windows
            MainWindow.SetActive(true);
            MissionWindow.SetActive(false);
            BlackPanel.Play("Open");
        }
    }

    public void OpenRewardChest(bool isOpen)
    {
        StartCoroutine(OpenRewardChestCorountine(isOpen));
        //Tutorial
        if (!isOpen && GlobalData.TutorialStage == 0 && FindObjectOfType<TutorialManager>().step == 2)
        {
            FindObjectOfType<TutorialManager>().ShowMessage("Now open the 'Missions' window and see what combat missions you have today", 1f);
            FindObjectOfType<TutorialManager>().OtherObj[0].SetActive(false);
            FindObjectOfType<TutorialManager>().step = 3;
        }
    }

    /// <summary>
    /// Shows the reward window in place of the main window, or the reverse when isOpen is false.
    /// </summary>
    IEnumerator OpenRewardChestCorountine(bool isOpen)
    {
        if (isOpen)
        {
            BlackPanel.Play("Close");
            yield return new WaitForSeconds(0.5f);//open windows
            MainWindow.SetActive(false);
            RewardWindow.SetActive(true);
            BlackPanel.Play("Open");
        }
        else
        {
            BlackPanel.Play("Close");
            yield return new WaitForSeconds(0.5f);//open windows
            MainWindow.SetActive(true);
            RewardWindow.SetActive(false);
            BlackPanel.Play("Open");
        }
    }
}
