/*
 * Runs one round of a last-player-standing match: it picks and shows a level, counts the players
 * still alive, closes map boxes in waves, hurts the player who stands in a closed box, moves the
 * player between levels and houses, and pays out rewards at game over. Awake finds the current
 * level and the other managers. Start spawns loot and sets a two-minute countdown. Update then
 * drives every timer each frame. WaveManager or TutorialCloseZone picks boxes, and CloseZone runs
 * their 59-second warning and then writes their names into nameClosedZone, which Update reads into
 * isFatic for FaticManager. Level changes go through TravelCorountine, guarded by isTravel, and
 * the round ends once in GameOverCorountine, guarded by isPlayerDead; a TutorialStage below 3
 * swaps loot, bots and waves for tutorial steps.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class GameManager : MonoBehaviour
{
   /// <summary>
   /// Bots spawned into the level are tracked here; Update drops and destroys inactive ones, and
   /// GameOverCorountine destroys every remaining entry.
   /// </summary>
   public List<GameObject> AllBots = new List<GameObject>();
   public List<GameObject> AllWeapons = new List<GameObject>();
   /// <summary>
   /// Flag sprites picked at random for the kill feed when FalseDead removes an unseen player.
   /// </summary>
   public List<Sprite> AllFlags = new List<Sprite>();

    [Header("Houses")]
    public List<GameObject> AllHouses = new List<GameObject>();
    /// <summary>
    /// Players still alive, the player included. FalseDead lowers it, a value of 1 triggers the
    /// win, SpawnBot reads it to decide how many bots to add, and the game over title and rank are
    /// built from it.
    /// </summary>
    public int GeneralCountPlayers;

    /// <summary>
    /// Candidate levels; Awake shows one of them at random outside the tutorial, and Travel looks a
    /// target up here by name.
    /// </summary>
    public List<GameObject> AllLevels;
    /// <summary>
    /// Loot prefabs grouped by index: 0–5 are the common roll, 6–7 the middle roll and 8 onward the
    /// rare roll, so SpawnLoot needs at least nine entries.
    /// </summary>
    public GameObject[] Loots;
    public GameObject BotObj;

    public Animator BlackPanel;
    public Image BluePanel;

    public Text CountKillsText;
    /// <summary>
    /// Name of the level the player is in; the value "house" marks a house interior and turns off
    /// bot spawning and borders.
    /// </summary>
    public string currentNameLevel;
    /// <summary>
    /// Selects the WaveManager case (1 to 6) and goes up by one each time CloseZone finishes a
    /// closure.
    /// </summary>
    public int CountWave;


    /// <summary>
    /// Kills this round; it feeds the kill text, experience, the coin reward and the leaderboard
    /// total.
    /// </summary>
    public int CountKill;

    /// <summary>
    /// Set by GameOverCorountine; it stops fake deaths, the damage from closed zones and a second
    /// game over.
    /// </summary>
    public bool isPlayerDead;

    /// <summary>
    /// Seconds until the first fake death; FalseDead then resets it to a random 5–19 seconds.
    /// </summary>
    private float falseDeadTimer = 15;
    /// <summary>
    /// Seconds between damage ticks while the player is in a closed zone.
    /// </summary>
    private float timerFatic = 1;

    public float SessionTime;

    /// <summary>
    /// Names of boxes that have fully closed; Update checks whether the current level's name is
    /// among them.
    /// </summary>
    public List<string> 

        nameClosedZone = new List<string>();

    [Header("UI Manager")]
    public GameObject InputPlayer;
    public GameObject AllButtonsUi;
    public GameObject TravelButton;
    public GameObject TravelButtonHouse;
    /// <summary>
    /// Guide arrows: 0 points left off screen, 1 points right off screen, and 2 marks an on-screen
    /// target.
    /// </summary>
    public GameObject[] ArrowsPath;
    public Text UiTimer;
    public Text GeneralCountPlayersText;
    public GameObject DeadInfoObj;

    [Header("UI Window")]
    public GameObject GameOverWindow;
    public GameObject SettingWindows;

    [Header("Game over UI")]
    public Text Nickname;
    public Text Title;
    public Text CountKillsGameOver;
    public Text NumberTop;
    public Text RewardCoin;
    public GameObject VideoRewardedButton;

    [HideInInspector]
    public string NameLevelTrigger;
    [HideInInspector]
    public GameObject targetHouse;
    [HideInInspector]
    public GameObject LevelIsCurrent;

    //==============================================
    private string[] allNames = { "Mendi" , "Skeni", "Hanan", "Arnda", "Beoni", "Iarin", "Zamoi", "Manni", "Winny", "Yreva", "Uilov", "Ainge", "Nelis", "Ekoti", "Ofela", "Usite" , "Eyorr", "Gesem", "Zilen", "Gahar", "Qakar", "Kache", "Dannd", "Obrin", "Xinen", "Onema", "Lbara", "Holav", "Benan", "Izahe", "Holek", "Erril", "Benta", "Quroa", "Pelvo" , "Xiema", "Reval", "Rarel", "Cithe", "Kalel", "Jando", "Waris", "Geyko", "Iaven", "Yikaa", "Celol", "Dissi", "Frwea" , "Laito", "Felyu"  };

    /// <summary>
    /// The level object now shown; TravelCorountine replaces it, and NewBorders and the arrows read
    /// its children.
    /// </summary>
    private GameObject currentLevels;
    private GameObject player;
    private CameraManager cManager;
    /// <summary>
    /// Player position saved on entering a house, used when returning to a level that has no entry
    /// point named after the house.
    /// </summary>
    private Vector2 savePos;
    private MapManager mManager;
    private PathManager pManager;
    private TutorialManager tManager;
    /// <summary>
    /// True while TravelCorountine runs, so further travel requests are ignored until it has
    /// swapped levels.
    /// </summary>
    private bool isTravel;

    /// <summary>
    /// True while inside a house; Update then clamps the player to the camera's visible width,
    /// because CameraManager is disabled there.
    /// </summary>
    private bool isHouse;

    /// <summary>
    /// True from the moment boxes are picked until CloseZone finishes them; it pauses WaveManager's
    /// countdown and lets CloseZone run.
    /// </summary>
    private bool isClosed;
    private bool isSlowMotion;
    private bool isFatic;
    /// <summary>
    /// Set just before the winning game over; it keeps the win from firing twice and raises the
    /// coin base to 80.
    /// </summary>
    private bool isWinner;
    /// <summary>
    /// Allows the rewarded-video bonus to be paid once.
    /// </summary>
    private bool isRewarded;
    private bool isDeadFatic;

    /// <summary>
    /// Every box already picked for closing, across the tutorial and all waves, so later picks can
    /// exclude them.
    /// </summary>
    private List<GameObject> closedBoxObj = new List<GameObject>();

    
    /// <summary>
    /// WaveManager's countdown; minutes starts at 2 in Start and seconds at 0, so the first frame
    /// turns 2:00 into 1:59.
    /// </summary>
    private float minutes;
    private float seconds;
    /// <summary>
    /// Seconds left in the current closing warning, set to 59 each time boxes are picked.
    /// </summary>
    public float secontToClosed;

    private int[] numberNextClosedZone;
    /// <summary>
    /// Boxes picked in the latest wave, handed to CloseZone every frame.
    /// </summary>
    private GameObject[] objNextClosedZone;

    private int countCloseZone;

    /// <summary>
    /// Bonus paid by isRewardedVideoADS, twice the base reward; with a base of 86 it pays 172.
    /// </summary>
    private int rewardedCoin;

    private int countTransferAnalitics;
    private int countWayAnalitics;
    private int countHouseAnalitics;

    private string statusFromAnalitics;

    void Awake()
    {
        // Outside the tutorial one random level is switched on here, before the loop below reads
        // which level is active.
        if (GlobalData.TutorialStage >= 3)
        {
            AllLevels[Random.Range(0, AllLevels.Count)].SetActive(true);
        }

        //=========== Current Levels ================
         for (int i = 0; i < AllLevels.Count; i++)
        {
            // If several levels are active, the last one in AllLevels becomes current.
            if(AllLevels[i].activeSelf)
            {
                currentLevels = AllLevels[i];
                currentNameLevel = currentLevels.name;
                LevelIsCurrent = currentLevels;
            }
        }

        //============= ref =======================
        player = GameObject.FindGameObjectWithTag("Player");
        cManager = FindObjectOfType<CameraManager>();
        mManager = FindObjectOfType<MapManager>();
        pManager = FindObjectOfType<PathManager>();
        tManager = FindObjectOfType<TutorialManager>();

        // NewBorders must run after currentLevels and cManager are set; it returns early if no
        // level was active.
        NewBorders();
    }

    void Start()
    {
        // The map marker is moved to the level Awake chose.
        mManager.RePosMap(currentNameLevel);

        if (GlobalData.TutorialStage >= 3)
        {
            // Loot and the two-minute countdown are used only outside the tutorial; in the
            // tutorial minutes stays 0.
            SpawnLoot();
            minutes = 2;
        }
        switch (GlobalData.TutorialStage)
        {
            case 0:
                tManager.ShowMessage("Congratulations on a successful landing. But there is no time to rest. There are enemies on the island.", 1);
                break;
            case 1:
                break;
            case 2:
                break;
        }

        Nickname.text = GlobalData.Nickname;

        // The round count and mission 6 are saved as soon as the round starts, whatever its
        // outcome.
        GlobalData.RoundCount +=1;

        GlobalData.MissionValue[6] = 1;
        // Mission flags are stored under "MissionValue" plus the index, here the key
        // "MissionValue6".
        PlayerPrefs.SetInt("MissionValue" + 6 , GlobalData.MissionValue[6]);
        print("Mission 6: " +GlobalData.MissionValue[6]);
    }

    void Update()
    {
        SessionTime += Time.deltaTime;
        // The shared parent of both travel buttons shows only while at least one of them is
        // active.
        TravelButton.transform.parent.gameObject.SetActive(TravelButton.activeSelf ||TravelButtonHouse.activeSelf);

        GetArrowCurrentPath();
        FaticManager();

        GeneralCountPlayersText.text = GeneralCountPlayers.ToString();

        // List.Find returns null when the name is absent, so isFatic is true only once CloseZone
        // has added the current level's name.
        isFatic = currentNameLevel == nameClosedZone.Find(x => x == currentNameLevel) ? true : false;

        CountKillsText.text = CountKill.ToString();

        if(GlobalData.TutorialStage >= 3)
        {
            // Once the round is over for the player, no one else dies.
            if(!isPlayerDead)
                FalseDead();
            // Outside the tutorial the wave countdown keeps running after the player dies; only
            // fake deaths stop.
            WaveManager();
        }
        else if(GlobalData.TutorialStage == 0 && FindObjectOfType<TutorialManager>().step == 7)
        {
            TutorialCloseZone();
        }
        // Called every frame; it does nothing until a wave or the tutorial sets isClosed.
        CloseZone(numberNextClosedZone, objNextClosedZone);

        if(isHouse)
        {
            // Half the visible width is aspect times orthographicSize; with aspect 16/9 and size 5
            // the player stays within about 8.89 units of the camera's x.
            if (player.transform.position.x > Camera.main.transform.position.x+(Camera.main.aspect*Camera.main.orthographicSize)) 
            {
                player.transform.position = new Vector2(Camera.main.transform.position.x+(Camera.main.aspect*Camera.main.orthographicSize), player.transform.position.y);
            }
            if (player.transform.position.x < Camera.main.transform.position.x-(Camera.main.aspect*Camera.main.orthographicSize)) 
            {
                player.transform.position = new Vector2(Camera.main.transform.position.x-(Camera.main.aspect*Camera.main.orthographicSize), player.transform.position.y);
            }
        }

        // Inactive bots are taken out of AllBots and destroyed; null entries are left in the list.
        for(int i = 0; i < AllBots.Count; i++)
        {
            if(AllBots[i] == null)
            {

            }
            else if(!AllBots[i].activeInHierarchy)
            {
                GameObject go = AllBots[i];

                AllBots.Remove(go);
                Destroy(go);

            }
        }

        // When the counter reaches 1 the player is the last one left, unless the player is already
        // dead. isWinner stops this from firing every frame and, set before the game over starts,
        // also sets the 80-coin base in the reward.
        if(GeneralCountPlayers == 1 && !isWinner && !isPlayerDead)
        {
            isWinner = true;
            StartCoroutine(GameOverCorountine());
            GlobalData.MissionValue[4] = 1;
            // Mission 4 is the win; it is saved under "MissionValue4" as soon as the win is
            // detected.
            PlayerPrefs.SetInt("MissionValue" + 4 , GlobalData.MissionValue[4]);
            print("Mission 4: " +GlobalData.MissionValue[4]);

        }

        // Tutorial step 3: once the player is in a house, holds a weapon and the heal button is
        // showing, the next tutorial object appears.
        if(GlobalData.TutorialStage == 0 && FindObjectOfType<TutorialManager>().step == 3)
        {
            if(isHouse && player.GetComponent<PlayerController>().CurrentWeapon != null && player.GetComponent<PlayerController>().ButtonHealth.activeSelf)
            {
                FindObjectOfType<TutorialManager>().OtherObj[3].SetActive(true);
            }
           
        }
    }

    /// <summary>
    /// UI entry point; the coroutine lets each action wait for its closing animation.
    /// </summary>
    public void Buttons(string name)
    {
        StartCoroutine(ButtonsCorountine(name));
    }

    IEnumerator ButtonsCorountine(string name)
    {
        switch (name)
        {
            // Plays the fade, turns ads off unless NoADSPurchaser is 1, then loads "Main" after
            // 0.5 s so the fade can finish.
            case "Main":
                BlackPanel.Play("Close");
                if(GlobalData.NoADSPurchaser != 1)
                {
                    FindObjectOfType<Admob_Runner>().OffADSPurchase();
                }
                yield return new WaitForSeconds(0.5f);
                 SceneManager.LoadScene("Main");
               

                
                break;

            // Same steps as "Main", but it also sets GlobalData.isLoading after the scene load is
            // requested.
            case "Replay":
                BlackPanel.Play("Close");
                if(GlobalData.NoADSPurchaser != 1)
                {
                    FindObjectOfType<Admob_Runner>().OffADSPurchase();
                }
                yield return new WaitForSeconds(0.5f);
                 SceneManager.LoadScene("Main");
                GlobalData.isLoading = true;

                break;

                case "Close setting":
                    SettingWindows.GetComponent<Animator>().Play("Close");
                    // The banner returns only when NoADSPurchaser is 0, the same check that hid it
                    // in OpenSetting.
                    if(GlobalData.NoADSPurchaser == 0)
                    {
                        FindObjectOfType<Admob_Runner>().BannerManager(true);
                    }
                    yield return new WaitForSeconds(0.25f);
                    SettingWindows.SetActive(false);
                break;

                case "Reward":
                        // A new GameObject named "null" is passed to ShowRewardedVideo.
                        FindObjectOfType<Admob_Runner>().ShowRewardedVideo(new GameObject { name = "null" });
                break;
        }
    }

    /// <summary>
    /// Damage applies only while the player is alive; the blue overlay shows at alpha 0.177 inside
    /// a closed zone and is clear otherwise.
    /// </summary>
    void FaticManager()
    {
        if(!isPlayerDead)
        {
            BluePanel.color = isFatic ? new Color(BluePanel.color.r, BluePanel.color.g, BluePanel.color.b, 0.177f) : new Color(BluePanel.color.r, BluePanel.color.g, BluePanel.color.b, 0.000f);

            if (isFatic)
            {
                // The timer counts down in frame time, then deals 5 damage and resets to 1, so the
                // player takes 5 damage per second spent in a closed zone.
                if(timerFatic > 0)
                {
                    timerFatic -= Time.deltaTime;
                }
                else
                {
                     player.GetComponent<PlayerController>().Damage(5, 0 , player.transform.position);
                     timerFatic = 1;
                     if(player.GetComponent<PlayerController>().Health <= 0){
                        isDeadFatic = true;
                     }
                }

            }
        }
    }

    /// <summary>
    /// Simulates other players dying: after each wait it lowers GeneralCountPlayers by one and
    /// shows a random flag and name in the kill feed.
    /// </summary>
    void FalseDead()
    {
        if(falseDeadTimer > 0) 
        {
            falseDeadTimer -= Time.deltaTime;
        }
        else
        {
            // Random.Range with ints excludes its maximum, so the next wait is 5 to 19 whole
            // seconds.
            falseDeadTimer = Random.Range(5, 20);
            GeneralCountPlayers-=1;

            SpawnDeadInfo(AllFlags[Random.Range(0, AllFlags.Count)], allNames[Random.Range(0, allNames.Length)]);
        }
    }

    /// <summary>
    /// Shows the kill feed and advances tutorial steps; if the feed is already showing, the new
    /// entry is not displayed, though the caller has already counted the death.
    /// </summary>
    public void SpawnDeadInfo(Sprite _flag, string nickName)
    {
        if(!DeadInfoObj.activeSelf)
        {
            DeadInfoObj.SetActive(true);
            // The feed's first child holds the flag Image at child 0 and the name Text at child 1.
            DeadInfoObj.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = _flag;
            DeadInfoObj.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = nickName;
            StartCoroutine(DeadInfoCorountine());

        }
        // Tutorial step 4 moves to step 5 here, which means a kill in that step.
        if(GlobalData.TutorialStage == 0 && FindObjectOfType<TutorialManager>().step == 4)
        {
            FindObjectOfType<TutorialManager>().ShowMessage("Good job! You took some hits, though. Use the first-aid kit to heal.", 1);
            FindObjectOfType<TutorialManager>().step = 5;
        }
        if(GlobalData.TutorialStage == 0 && FindObjectOfType<TutorialManager>().step == 9)
        {
            FindObjectOfType<TutorialManager>().ShowMessage("Congratulations, you've learned the basics. Let's move on.", 0.01f);
        }
    }
    
    IEnumerator DeadInfoCorountine()
    {
        // The kill feed hides itself after 3 seconds.
        yield return new WaitForSeconds(3);
        DeadInfoObj.SetActive(false);
    }

    public void GameOver()
    {
        StartCoroutine(GameOverCorountine());
    }

    IEnumerator GameOverCorountine()
    {
        // isPlayerDead makes everything below run once, whether the round ended by death or by
        // win.
        if(!isPlayerDead)
        {
            isPlayerDead = true;
            InputPlayer.SetActive(false);
            AllButtonsUi.SetActive(false);
            // More than 10 players left shows the first title, 2–10 the TOP 10 title, and 1 the
            // winner title.
            Title.text = GeneralCountPlayers > 10 ?"Better luck next time" : GeneralCountPlayers > 1 ? "You were in the TOP 10!" : "Winner winner stickman dinner!";
            NumberTop.text = "#"+GeneralCountPlayers;
            CountKillsGameOver.text = $"Kills {CountKill}";

            // The kills of every round add up in a saved total.
            GlobalData.LeadboardKills += CountKill;
            PlayerPrefs.SetInt("LeadboardKills", GlobalData.LeadboardKills);

            //========= exp Player =============

            if(GlobalData.LevelPlayer <= 4)
            {
                // Players at level 4 or below gain 1.2 experience per round, enough for a level
                // each time.
                GlobalData.ExpPlayer += 1.2f;
            }
            else
            {
                // From level 5 the gain is 0.1 plus 0.01 per kill; 10 kills gives 0.2.
                GlobalData.ExpPlayer += 0.1f + (CountKill * 0.01f);
            }


            // At most one level is gained per round, and the remainder is kept; from 0.5 plus 1.2
            // the level rises by one and 0.7 remains.
            if(GlobalData.ExpPlayer >= 1)
            {
                GlobalData.LevelPlayer+=1;
                GlobalData.isReadyShowLevelUp = 1;
                PlayerPrefs.SetInt("isReadyShowLevelUp", 1);
                GlobalData.ExpPlayer-=1;
                PlayerPrefs.SetInt("LevelPlayer", GlobalData.LevelPlayer);
            }

            PlayerPrefs.SetFloat("ExpPlayer", GlobalData.ExpPlayer);
            //===================================

            int rewardCount = isWinner ? 80+(CountKill*2):Random.Range(0,10)+(CountKill*2);

            // This is stored for isRewardedVideoADS, which adds it on top of the base already
            // paid.
            rewardedCoin = rewardCount*2;

            GlobalData.Coin += rewardCount;
            PlayerPrefs.SetInt("Coin", GlobalData.Coin);

            // Mission 5 counts coins earned, so it takes the same amount as the coin balance.
            GlobalData.MissionValue[5] +=rewardCount;
            PlayerPrefs.SetInt("MissionValue" + 5 , GlobalData.MissionValue[5]);

            print("Mission 5: " +GlobalData.MissionValue[5]);
                       

            RewardCoin.text = rewardCount.ToString();

            // The half-second delay comes before the interstitial and the game over window appear.
            yield return new WaitForSeconds(0.5f);
            if(GlobalData.NoADSPurchaser == 0)
            {
                FindObjectOfType<Admob_Runner>().ShowInterstitial();
                FindObjectOfType<Admob_Runner>().BannerManager(false);

            }
            GameOverWindow.SetActive(true);

            // Remaining bots are destroyed once the window is up; AllBots keeps the destroyed
            // entries.
            for(int i = 0; i < AllBots.Count; i++)
            {
                Destroy(AllBots[i]);
            }

            print("----------GameOver----------");
        }
    }

    /// <summary>
    /// Called after a rewarded video; the bonus is paid once, the button is hidden, and the coin
    /// text shows the bonus alone. With a base of 86, the coins gained total 86 plus 172, 258 in
    /// all.
    /// </summary>
    public void isRewardedVideoADS()
    {
        if(!isRewarded)
        {
            GlobalData.Coin += rewardedCoin;
            PlayerPrefs.SetInt("Coin", GlobalData.Coin);

            GlobalData.MissionValue[5] +=rewardedCoin;
            PlayerPrefs.SetInt("MissionValue" + 5 , GlobalData.MissionValue[5]);
            print("Mission 5: " +GlobalData.MissionValue[5]);

            RewardCoin.text = rewardedCoin.ToString();
            
            VideoRewardedButton.SetActive(false);
            isRewarded = true;
        }
    }



    /// <summary>
    /// Fills every level in AllLevels, shown or hidden, and every house with loot, choosing each
    /// item's tier by a roll.
    /// </summary>
    void SpawnLoot()
    {
        for(int i = 0; i < AllLevels.Count; i++)
        {
            // Each level's spawn points are the children of the last child of its first child.
            for(int a = 0; a < AllLevels[i].transform.GetChild(0).GetChild(AllLevels[i].transform.GetChild(0).childCount-1).childCount; a++)
        {
                Transform spawnLoot = AllLevels[i].transform.GetChild(0).GetChild(AllLevels[i].transform.GetChild(0).childCount-1).GetChild(a);

                // The roll is 0–100: 0–39 (40 values) picks Loots 0–5, 40–89 (50 values) picks 6
                // or 7, and 90–100 (11 values) picks from 8 to the end.
                int lootRoll = Random.Range(0, 101);

                GameObject go = lootRoll < 40 ? Loots[Random.Range(0, 6)] : lootRoll >= 40 && lootRoll < 90 ? Loots[Random.Range(6, 8)] : Loots[Random.Range(8, Loots.Length)];

                GameObject inst = Instantiate(go, spawnLoot.position, go.transform.rotation);
                // The clone takes the prefab's name so that it loses the "(Clone)" suffix.
                inst.name = go.name;

                inst.transform.SetParent(spawnLoot);
            }
        }
        for(int a = 0; a < AllHouses.Count; a++)
        {

            // A house's loot point is its second child.
            Transform spawnLoot = AllHouses[a].transform.GetChild(1);

            int lootRoll = Random.Range(0, 101);
            
            GameObject go = lootRoll < 40 ? Loots[Random.Range(0, 6)] : lootRoll >= 40 && lootRoll < 90 ? Loots[Random.Range(6, 8)] : Loots[Random.Range(8, Loots.Length)];

            GameObject inst = Instantiate(go);

            // The house loot is parented first, then moved to the spawn point in world space and
            // scaled to 30 on its parent.
            inst.transform.SetParent(spawnLoot);
            inst.name = go.name;
            inst.transform.position = spawnLoot.position;
            inst.transform.localScale = new Vector2(30,30);
        }
    }
    /// <summary>
    /// Adds bots to a level only when the player is outside a house: count bots while more than 4
    /// players remain, one bot while 2–4 remain, and none when only the player is left.
    /// </summary>
    public void SpawnBot(Transform curLevel, int count)
    {
        if(GeneralCountPlayers > 4 && !(currentNameLevel == "house"))
        {
            for(int i = 0 ; i < count; i++)
            {
                GameObject go = Instantiate(BotObj, curLevel);
                // A 0–998 suffix is added to the clone's name.
                go.name = go.name + Random.Range(0, 999);
                // The bot is parented to the level but placed at world x −15 to 14 and y 0.
                go.transform.position = new Vector2(Random.Range(-15, 15), 0);
            }
        }
        else if(GeneralCountPlayers > 1 && !(currentNameLevel == "house"))
        {
            GameObject go = Instantiate(BotObj, curLevel);
            go.name = go.name + Random.Range(0, 999);
            go.transform.position = new Vector2(Random.Range(-15, 15), 0);
        }
    }

    /// <summary>
    /// A request made while slow motion is running is ignored; the earlier duration is not
    /// extended.
    /// </summary>
    public void SlowMotion(float time)
    {
        if(!isSlowMotion)
        {
            StartCoroutine(SlowMotionCorountine(time));
        }
    }

    IEnumerator SlowMotionCorountine(float time)
    {
        isSlowMotion = true;

        // WaitForSeconds runs on scaled time, so at 0.45 a time of 1 lasts about 2.2 real seconds.
        Time.timeScale = 0.45f;
        yield return new WaitForSeconds(time);
        Time.timeScale = 1;

        isSlowMotion = false;
    }

    /// <summary>
    /// In the tutorial, this closes all four listed boxes in random order after a 59-second
    /// warning. They go into closedBoxObj so later checks skip them.
    /// </summary>
    public void TutorialCloseZone()
    {
        if(!isClosed)
        {
            // The fixed tutorial set; Find returns null for any name missing from ContainerBox.
            string[] boxNames = {"D4", "A3", "B2", "C1"}; 

            List<GameObject> allBoxObj = new List<GameObject>();

            for(int i = 0; i < boxNames.Length; i++)
            {
                string _name = boxNames[i];
                allBoxObj.Add(pManager.ContainerBox.Find(x => x.name == _name));
            }

            objNextClosedZone = new GameObject[4];
            for(int i = 0; i < objNextClosedZone.Length; i++)
            {
                // Each pick is taken out of allBoxObj, so each box is chosen once and only the
                // order is random.
                int number = Random.Range(0, allBoxObj.Count);
                GameObject go = allBoxObj[number];
                allBoxObj.Remove(go);

                objNextClosedZone[i] = go;
                closedBoxObj.Add(go);

            }
            secontToClosed = 59;

            isClosed = true;
        }
    }

    /// <summary>
    /// A countdown of minutes and seconds runs while no zone is closing. When both reach zero,
    /// random boxes from the wave's candidate list are picked to close. Boxes already in
    /// closedBoxObj are excluded, so the tutorial closure and earlier waves are never picked
    /// twice. The number picked must not exceed the candidates that remain, or allBoxObj[number]
    /// fails on an empty list.
    /// </summary>
    void WaveManager() 
{
        // While a zone is closing, CloseZone owns the timer text and this countdown pauses.
        if (!isClosed)
        {
            UiTimer.text = minutes.ToString("0") + ":" + seconds.ToString("00");

            List<GameObject> allBoxObj = new List<GameObject>();

            string[] boxNames;
            // A CountWave outside 1–6 matches no case, so no further boxes close.
            switch (CountWave)
            {
                case 1:
                    
                    // Wave 1 candidates; boxes closed earlier, for example D4 from the tutorial,
                    // are filtered out below.
                    boxNames = new string[] { "B4", "C4", "D4", "D3", "D2"};

                    for (int i = 0; i < boxNames.Length; i++)
                    {
                        string _name = boxNames[i];


                        // Проверяем, не является ли текущий объект уже закрытым
                        bool isAlreadyClosed = false;
                        foreach (GameObject closedObj in closedBoxObj)
                        {
                            if (closedObj.name == _name)
                            {
                                isAlreadyClosed = true;
                                break;
                            }
                        }

                        // Если объект еще не закрыт, добавляем его в список
                        if (!isAlreadyClosed)
                        {
                            allBoxObj.Add(pManager.ContainerBox.Find(x => x.name == _name));
                        }
                    }

                    // Проверяем, не истекло ли время ожидания перед закрытием текущих объектов
                    if (seconds > 0)
                    {
                        seconds -= Time.deltaTime;
                    }
                    // minutes and seconds are not reset after a closure, so only the first wave
                    // waits out the countdown; each later wave starts its 59-second warning on the
                    // next frame after the previous one finishes.
                    if (seconds <= 0)
                    {
                        // Если время истекло и минуты еще остались, уменьшаем их и сбрасываем секунды
                        if (minutes > 0)
                        {
                            seconds = 59;
                            minutes -= 1;
                        }
                        else
                        {
                            // Если время истекло и минут больше не осталось, начинаем закрытие случайных объектов
                            objNextClosedZone = new GameObject[5];
                            for (int i = 0; i < objNextClosedZone.Length; i++)
                            {
                                int number = Random.Range(0, allBoxObj.Count);
                                GameObject go = allBoxObj[number];
                                allBoxObj.Remove(go);

                                objNextClosedZone[i] = go;
                                closedBoxObj.Add(go);
                            }
                            secontToClosed = 59;

                            isClosed = true;
                        }
                    }
                    break;


                    case 2:
                    
                    boxNames = new string[] { "B3", "C3", "C2", "D1"};

                    for (int i = 0; i < boxNames.Length; i++)
                    {
                        string _name = boxNames[i];

                        // Проверяем, не является ли текущий объект уже закрытым
                        bool isAlreadyClosed = false;
                        foreach (GameObject closedObj in closedBoxObj)
                        {
                            if (closedObj.name == _name)
                            {
                                isAlreadyClosed = true;
                                break;
                            }
                        }

                        // Если объект еще не закрыт, добавляем его в список
                        if (!isAlreadyClosed)
                        {
                            allBoxObj.Add(pManager.ContainerBox.Find(x => x.name == _name));
                        }
                    }

                    // Проверяем, не истекло ли время ожидания перед закрытием текущих объектов
                    if (seconds > 0)
                    {
                        seconds -= Time.deltaTime;
                    }
                    if (seconds <= 0)
                    {
                        // Если время истекло и минуты еще остались, уменьшаем их и сбрасываем секунды
                        if (minutes > 0)
                        {
                            seconds = 59;
                            minutes -= 1;
                        }
                        else
                        {
                            // Если время истекло и минут больше не осталось, начинаем закрытие случайных объектов
                            objNextClosedZone = new GameObject[4];
                            for (int i = 0; i < objNextClosedZone.Length; i++)
                            {
                                int number = Random.Range(0, allBoxObj.Count);
                                GameObject go = allBoxObj[number];
                                allBoxObj.Remove(go);

                                objNextClosedZone[i] = go;
                                closedBoxObj.Add(go);
                            }
                            secontToClosed = 59;

                            isClosed = true;
                        }
                    }
                    break;

                case 3:
                    
                    boxNames = new string[] { "A4", "A3", "B2"};

                    for (int i = 0; i < boxNames.Length; i++)
                    {
                        string _name = boxNames[i];

                        // Проверяем, не является ли текущий объект уже закрытым
                        bool isAlreadyClosed = false;
                        foreach (GameObject closedObj in closedBoxObj)
                        {
                            if (closedObj.name == _name)
                            {
                                isAlreadyClosed = true;
                                break;
                            }
                        }

                        // Если объект еще не закрыт, добавляем его в список
                        if (!isAlreadyClosed)
                        {
                            allBoxObj.Add(pManager.ContainerBox.Find(x => x.name == _name));
                        }
                    }

                    // Проверяем, не истекло ли время ожидания перед закрытием текущих объектов
                    if (seconds > 0)
                    {
                        seconds -= Time.deltaTime;
                    }
                    if (seconds <= 0)
                    {
                        // Если время истекло и минуты еще остались, уменьшаем их и сбрасываем секунды
                        if (minutes > 0)
                        {
                            seconds = 59;
                            minutes -= 1;
                        }
                        else
                        {
                            // Если время истекло и минут больше не осталось, начинаем закрытие случайных объектов
                            objNextClosedZone = new GameObject[3];
                            for (int i = 0; i < objNextClosedZone.Length; i++)
                            {
                                int number = Random.Range(0, allBoxObj.Count);
                                GameObject go = allBoxObj[number];
                                allBoxObj.Remove(go);

                                objNextClosedZone[i] = go;
                                closedBoxObj.Add(go);
                            }
                            secontToClosed = 59;

                            isClosed = true;
                        }
                    }
                    break;

                    
                    case 4:
                    
                    // Waves 4, 5 and 6 share these four candidates, so closures in later waves
                    // come from what waves 4 and 5 left.
                    boxNames = new string[] {"A2", "A1", "B1", "C1"}; 

                    for (int i = 0; i < boxNames.Length; i++)
                    {
                        string _name = boxNames[i];

                        // Проверяем, не является ли текущий объект уже закрытым
                        bool isAlreadyClosed = false;
                        foreach (GameObject closedObj in closedBoxObj)
                        {
                            if (closedObj.name == _name)
                            {
                                isAlreadyClosed = true;
                                break;
                            }
                        }

                        // Если объект еще не закрыт, добавляем его в список
                        if (!isAlreadyClosed)
                        {
                            allBoxObj.Add(pManager.ContainerBox.Find(x => x.name == _name));
                        }
                    }

                    // Проверяем, не истекло ли время ожидания перед закрытием текущих объектов
                    if (seconds > 0)
                    {
                        seconds -= Time.deltaTime;
                    }
                    if (seconds <= 0)
                    {
                        // Если время истекло и минуты еще остались, уменьшаем их и сбрасываем секунды
                        if (minutes > 0)
                        {
                            seconds = 59;
                            minutes -= 1;
                        }
                        else
                        {
                            // Если время истекло и минут больше не осталось, начинаем закрытие случайных объектов
                            objNextClosedZone = new GameObject[2];
                            for (int i = 0; i < objNextClosedZone.Length; i++)
                            {
                                int number = Random.Range(0, allBoxObj.Count);
                                GameObject go = allBoxObj[number];
                                allBoxObj.Remove(go);

                                objNextClosedZone[i] = go;
                                closedBoxObj.Add(go);
                            }
                            secontToClosed = 59;

                            isClosed = true;
                        }
                    }
                    break;

                case 5:
                    

                    boxNames = new string[] {"A2", "A1", "B1", "C1"}; 

                    for (int i = 0; i < boxNames.Length; i++)
                    {
                        string _name = boxNames[i];

                        // Проверяем, не является ли текущий объект уже закрытым
                        bool isAlreadyClosed = false;
                        foreach (GameObject closedObj in closedBoxObj)
                        {
                            if (closedObj.name == _name)
                            {
                                isAlreadyClosed = true;
                                break;
                            }
                        }

                        // Если объект еще не закрыт, добавляем его в список
                        if (!isAlreadyClosed)
                        {
                            allBoxObj.Add(pManager.ContainerBox.Find(x => x.name == _name));
                        }
                    }

                    // Проверяем, не истекло ли время ожидания перед закрытием текущих объектов
                   if (seconds > 0)
                    {
                        seconds -= Time.deltaTime;
                    }
                    if (seconds <= 0)
                    {
                        // Если время истекло и минуты еще остались, уменьшаем их и сбрасываем секунды
                        if (minutes > 0)
                        {
                            seconds = 59;
                            minutes -= 1;
                        }
                        else
                        {
                            // Если время истекло и минут больше не осталось, начинаем закрытие случайных объектов
                            objNextClosedZone = new GameObject[1];
                            for (int i = 0; i < objNextClosedZone.Length; i++)
                            {
                                int number = Random.Range(0, allBoxObj.Count);
                                GameObject go = allBoxObj[number];
                                allBoxObj.Remove(go);

                                objNextClosedZone[i] = go;
                                closedBoxObj.Add(go);
                            }
                            secontToClosed = 59;

                            isClosed = true;
                        }
                    }
                    break;

                    case 6:
                    

                    boxNames = new string[] {"A2", "A1", "B1", "C1"}; 

                    for (int i = 0; i < boxNames.Length; i++)
                    {
                        string _name = boxNames[i];

                        // Проверяем, не является ли текущий объект уже закрытым
                        bool isAlreadyClosed = false;
                        foreach (GameObject closedObj in closedBoxObj)
                        {
                            if (closedObj.name == _name)
                            {
                                isAlreadyClosed = true;
                                break;
                            }
                        }

                        // Если объект еще не закрыт, добавляем его в список
                        if (!isAlreadyClosed)
                        {
                            allBoxObj.Add(pManager.ContainerBox.Find(x => x.name == _name));
                        }
                    }
                    // Проверяем, не истекло ли время ожидания перед закрытием текущих объектов
                    if (seconds > 0)
                    {
                        seconds -= Time.deltaTime;
                    }

                    if (seconds <= 0)
                    {
                        if (minutes > 0) 
                        {
                            seconds = 59;
                            minutes -= 1;
                        }
                        else
                        {
                            objNextClosedZone = new GameObject[1];
                            for(int i = 0; i < objNextClosedZone.Length; i++)
                            {
                                int number = Random.Range(0, allBoxObj.Count);
                                GameObject go = allBoxObj[number];
                                allBoxObj.Remove(go);
                                
                                objNextClosedZone[i] = go;
                                closedBoxObj.Add(go);
                            }
                            secontToClosed = 59;
                            
                            isClosed = true;
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Runs the warning and then the closure for the picked boxes: for secontToClosed seconds each
    /// box's animator and the timer's animator hold isClosed true, and at zero the boxes turn black
    /// and are cut from the map.
    /// </summary>
    void CloseZone(int[] numberZone, GameObject[] objZone)
    {
        if(isClosed)
        {
            if(secontToClosed > 0)
            {
                // During the warning the timer shows "0:" and the whole seconds left.
                UiTimer.text = "0:"+secontToClosed.ToString("00");
                secontToClosed-=Time.deltaTime;

                for(int i = 0; i < objZone.Length; i++)
                {
                objZone[i].GetComponent<Animator>().SetBool("isClosed", true);
                }
                UiTimer.GetComponent<Animator>().SetBool("isClosed",true);

            }
            else
            {
                for(int i = 0; i < objZone.Length; i++)
                {
                    objZone[i].GetComponent<Animator>().SetBool("isClosed", false);
                    // The box's animator is disabled before it is painted, so the black color
                    // stays fixed.
                    objZone[i].GetComponent<Animator>().enabled = false;
                    objZone[i].GetComponent<Image>().color = new Color(0,0,0,1);

                    // Adding the name is what makes isFatic true for a player inside this box.
                    nameClosedZone.Add(objZone[i].name);

                    // The closed box is removed from the Neighbor list of every ContainerBox, so
                    // no box lists it as a neighbor after this.
                    for(int number = 0; number < pManager.ContainerBox.Count; number++)
                    {
                        if (pManager.ContainerBox[number].GetComponent<NeighborManager>().Neighbor.Find(x => x == objZone[i]))
                        {
                            pManager.ContainerBox[number].GetComponent<NeighborManager>().Neighbor.Remove(objZone[i]);
                        }
                    }
                }
                UiTimer.GetComponent<Animator>().SetBool("isClosed", false);
                // Moving to the next wave and clearing isClosed lets WaveManager pick again.
                CountWave +=1;
                isClosed = false;
            }
        }
    }

    /// <summary>
    /// Shows the arrows toward the next box on the path: left or right when its exit in this level
    /// is off screen, or a marker over it when it is visible.
    /// </summary>
    void GetArrowCurrentPath()
    {
        // Tutorial step 7 forces the right arrow on, whatever the path.
        if(GlobalData.TutorialStage < 3 && tManager.step == 7)
        {
            ArrowsPath[1].SetActive(true);
        }
        else if(mManager.ImageTarget.gameObject.activeSelf)
        {
            string nameBox = "";

            // The target is the last box in CurBox, other than the current level, that also exists
            // as a child of the current level, which marks that level's exit toward it.
            foreach(Transform box in pManager.CurBox)
            {
                if(box.name != currentNameLevel)
                {
                    if(currentLevels.transform.Find(box.name))
                    {
                        nameBox = box.name;
                    }
                }
            }

            // The visible edges are the camera's x plus or minus aspect times orthographicSize,
            // the same bounds as the house clamp in Update.
            if(currentLevels.transform.Find(nameBox).position.x < Camera.main.transform.position.x-(Camera.main.aspect*Camera.main.orthographicSize))
            {
                ArrowsPath[0].SetActive(true);
                ArrowsPath[1].SetActive(false);

                if(ArrowsPath[2].activeSelf)
                {
                    ArrowsPath[2].SetActive(false);
                }
            }
            else if(currentLevels.transform.Find(nameBox).position.x > Camera.main.transform.position.x+(Camera.main.aspect*Camera.main.orthographicSize))
            {
                ArrowsPath[1].SetActive(true);
                ArrowsPath[0].SetActive(false);

                if(ArrowsPath[2].activeSelf)
                {
                    ArrowsPath[2].SetActive(false);
                }
            }
            else
            {
                ArrowsPath[0].SetActive(false);
                ArrowsPath[1].SetActive(false);

                if(!ArrowsPath[2].activeSelf)
                {
                    ArrowsPath[2].SetActive(true);
                }
                // The marker follows the exit's x in the full game; in tutorial stage 0, steps 2
                // and 3, it sits on the first tutorial object.
                if(GlobalData.TutorialStage >= 3)
                {
                    ArrowsPath[2].transform.position = new Vector2(currentLevels.transform.Find(nameBox).position.x , ArrowsPath[2].transform.position.y);
                }
                else
                {
                    switch(GlobalData.TutorialStage)
                    {
                        case 0:
                            switch(tManager.step)
                            {
                                case 2:
                                    ArrowsPath[2].transform.position = FindObjectOfType<TutorialManager>().OtherObj[0].transform.position;
                                    break;
                                case 3:
                                    ArrowsPath[2].transform.position = FindObjectOfType<TutorialManager>().OtherObj[0].transform.position;
                                    break;
                            }
                            break;
                    }
                }
            }
        }
        else
        {

            if(ArrowsPath[0].activeSelf)
            {
                ArrowsPath[0].SetActive(false);
            }
            if(ArrowsPath[1].activeSelf)
            {
                ArrowsPath[1].SetActive(false);
            }
            if(ArrowsPath[2].activeSelf)
            {
                ArrowsPath[2].SetActive(false);
            }
        }
    }

    public void TravelButtonDown()
    {
        // NameLevelTrigger is set elsewhere before the button is pressed; Travel ignores the press
        // while a trip is running.
        Travel(NameLevelTrigger);
        // Counts trips between levels; countHouseAnalitics counts house entries.
        countWayAnalitics++;
        switch(GlobalData.TutorialStage)
        {
            case 0:
                // Tutorial step 3 moves to step 4 when the player travels.
                if(FindObjectOfType<TutorialManager>().step == 3)
                {
                    FindObjectOfType<TutorialManager>().ShowMessage("Kill him before he kills you.", 1);
                    FindObjectOfType<TutorialManager>().step = 4;
                }
                break;
            case 1:
                break;
            case 2:
                break;
        }
    }

    public void TravelHouseButtonDown()
    {
        if(!isTravel)
        {
            // The position is saved before entering so that leaving the house, whose name has no
            // matching entry point in the level, restores it.
            savePos = player.transform.position;
            StartCoroutine(TravelCorountine(currentLevels, targetHouse));
            countHouseAnalitics++;
            switch(GlobalData.TutorialStage)
            {
                case 0:
                    if(FindObjectOfType<TutorialManager>().step == 3)
                    {
                        FindObjectOfType<MapManager>().ClearDotPath();
                    }
                    break;
                case 1:
                    break;
                case 2:
                    break;
            }
        }
    }

    /// <summary>
    /// Finds the level's edge colliders for the camera: any child whose Collider2D has a nonzero x
    /// offset. The first goes into slot 0 and every later one overwrites slot 1.
    /// </summary>
    void NewBorders()
    {
        if (currentLevels == null)
        {
            return;
        }

        for (int i = 0; i < currentLevels.transform.childCount; i++)
        {
            if (currentLevels.transform.GetChild(i).GetComponent<Collider2D>() && currentLevels.transform.GetChild(i).GetComponent<Collider2D>().offset.x != 0)
            {
                // This depends on TravelCorountine clearing borders first; otherwise slot 0 would
                // keep the previous level's edge.
                if (cManager.borders[0] == null)
                {
                    cManager.borders[0] = currentLevels.transform.GetChild(i);
                }
                else
                {
                    cManager.borders[1] = currentLevels.transform.GetChild(i);
                }
            }
        }
    }

    public void Travel(string nameCase)
    {
        if(!isTravel)
        {
            // The target is the first level in AllLevels with this exact name.
            StartCoroutine(TravelCorountine(currentLevels, AllLevels.Find(x => x.name == nameCase)));

            if(GlobalData.TutorialStage == 0 && FindObjectOfType<TutorialManager>().step == 7)
            {
                FindObjectOfType<MapManager>().ClearDotPath();
            }
        }
    }
    /// <summary>
    /// Fades out, swaps levelA for levelB, places the player, resets camera borders and map, then
    /// spawns bots or advances the tutorial.
    /// </summary>
    IEnumerator TravelCorountine(GameObject levelA, GameObject levelB)
    {
        isTravel = true;

        BlackPanel.Play("Close");
        // The half-second wait lets the fade cover the screen before the swap.
        yield return new WaitForSeconds(0.5f);

        // Old borders are cleared so NewBorders can fill slot 0 again for the new level.
        for (int i = 0; i < cManager.borders.Length; i++)
        {
            cManager.borders[i] = null;
        }
        BlackPanel.Play("Open");

        levelA.SetActive(false);
        levelB.SetActive(true);

        TravelButtonHouse.SetActive(false);

        if(levelB.name != "house")
        {
            // A level entered from another level has a child named after the old level; its first
            // child is the entry point. Without one, as when coming from a house, the saved
            // position is used.
            player.transform.position = levelB.transform.Find(levelA.name) ? levelB.transform.Find(levelA.name).GetChild(0).position : (Vector3)savePos;
            FindObjectOfType<CameraManager>().enabled = true;
        }
        else
        {
            FindObjectOfType<CameraManager>().enabled = false;
            // In a house the camera stops following, and the player's parent is moved 5 units
            // left.
            player.transform.parent.position = new Vector2(player.transform.parent.position.x - 5, player.transform.parent.position.y);
        }

        currentLevels = levelB;
        LevelIsCurrent = currentLevels;

        currentNameLevel = currentLevels.name;

        // isTravel is cleared here, before the bot spawn below, so a new travel request can start
        // from this point.
        isTravel = false;

        TravelButton.SetActive(false);

        if (levelB.name != "house")
        {
            NewBorders();
            isHouse = false;
        }
        else
        {
            isHouse = true;
        }

        mManager.RePosMap(currentNameLevel);

        if(GlobalData.TutorialStage >= 3)
        {
            // One to four bots are requested; SpawnBot reduces or skips this by the players left
            // and skips houses.
            SpawnBot(LevelIsCurrent.transform, Random.Range(1, 5));
        }
        else if(GlobalData.TutorialStage == 0)
        {
            // Tutorial step 4 shows the next tutorial object on arrival, and step 7 points the
            // path at another.
            if(tManager.step == 4)
            {
                tManager.OtherObj[2].SetActive(true);
            }
            if(tManager.step == 7)
            {
                pManager.TargetVectorPos(tManager.OtherObj[7].transform.position);
            }
        }
    }

    public void OpenSetting()
    {
        SettingWindows.SetActive(true);
        // The banner is hidden while settings are open; "Close setting" shows it again under the
        // same check.
        if(GlobalData.NoADSPurchaser == 0)
        {
            FindObjectOfType<Admob_Runner>().BannerManager(false);
        }
    }
}
