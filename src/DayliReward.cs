/*
 * Runs two main-menu reward systems. In the seven-day run, Start counts whole days since the saved
 * start date, ShowReward restarts a lapsed run and opens the window if today's prize is unclaimed,
 * and GetReward grants and saves the prize for that day. In the timed chest, while MainWindow is
 * open, RewardedManager sets a deadline that grows with countReward, counts down to it and then
 * marks a chest as waiting. After the rewarded video, VideoEndReward and GetRewarded grant the
 * chest and clear the flags, which starts the next deadline. State is kept in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DayliReward : MonoBehaviour
{
    /// <summary>
    /// Day, month and year the current run started, in that order.
    /// </summary>
    public int[] savedDate = new int[3];
    public int[] OpenedDays = new int[7];
    private System.DateTime currentDate;
    private int countDay;

    [Header("RewardedChest")]
    public GameObject MainWindow, RewardedVideoWindow, RewardedWindow;
    /// <summary>
    /// Parts of the chest deadline: hour, minute, second, day, month, year.
    /// </summary>
    private int[] savedTime = new int[6];
    public Animator RewardAnim;
    public Text TimeText;
    private System.DateTime newRewardedTime;
    /// <summary>
    /// isAddTime is 1 while a deadline is set. isWaitRewarded is 1 once the deadline has passed and
    /// the chest is still unclaimed. countReward counts the chests that have become ready.
    /// </summary>
    private int countHour, countMinute, countSecond, countReward, isAddTime, isWaitRewarded;
    private bool isReadyOpenChest;

    private int rewardCount=1;
    public ParticleSystem[] Particles;

    public GameObject RewardWindow;
    public GameObject ButtonEffect;

    /// <summary>
    /// Loading in Awake puts the timer state in place before Start rebuilds the deadline from it.
    /// </summary>
    void Awake()
    {
        LoadData();
    }
    void Start()
    {
        if (GlobalData.isFirstStart == 1)
            SaveDate();
        currentDate = new System.DateTime(savedDate[2], savedDate[1], savedDate[0]);
        // Counts whole days. Example: a run saved on the 1st (midnight) and now the 3rd at 10:00
        // is 2 days 10 hours, so countDay is 2.
        countDay = System.DateTime.Now.Subtract(currentDate).Days;
        // The deadline is rebuilt only if one was set; otherwise RewardedManager sets a new one.
        if (isAddTime==1)
                    newRewardedTime = new System.DateTime(savedTime[5], savedTime[4], savedTime[3], savedTime[0], savedTime[1], savedTime[2]);
    }

    private void SaveDate()
    {
        savedDate[0] = System.DateTime.Now.Day;
        PlayerPrefs.SetInt("Day", savedDate[0]);
        savedDate[1] = System.DateTime.Now.Month;
        PlayerPrefs.SetInt("Month", savedDate[1]);
        savedDate[2] = System.DateTime.Now.Year;
        PlayerPrefs.SetInt("Year", savedDate[2]);
    }

    void Update()
    {
        if (RewardWindow.activeSelf)
        {
            DaysManager();
            if (ButtonEffect.activeSelf) ButtonEffect.SetActive(false);
        }
        RewardedManager();

        if (RewardAnim.gameObject.activeInHierarchy)
            RewardAnim.SetBool("isComplite", isWaitRewarded==1);
    }
    private void DaysManager()
    {
        
        // The slots are the children of RewardWindow's first child, matched to OpenedDays by
        // index. Today's unclaimed slot turns white with children 3 and 4 shown, claimed slots
        // turn gray with them hidden, and the rest are left unchanged.
        for (int i = 0; i < RewardWindow.transform.GetChild(0).childCount; i++)
        {
            if (i == countDay && OpenedDays[countDay] == 0)
            {
                    RewardWindow.transform.GetChild(0).GetChild(i).GetComponent<Image>().color = Color.white;
                    RewardWindow.transform.GetChild(0).GetChild(i).GetChild(3).gameObject.SetActive(true);
                RewardWindow.transform.GetChild(0).GetChild(i).GetChild(4).gameObject.SetActive(true);
            }
            else
            if (OpenedDays[i] == 1)
            {
                RewardWindow.transform.GetChild(0).GetChild(i).GetComponent<Image>().color = Color.gray;
                RewardWindow.transform.GetChild(0).GetChild(i).GetChild(3).gameObject.SetActive(false);
                RewardWindow.transform.GetChild(0).GetChild(i).GetChild(4).gameObject.SetActive(false);
            }
        }
    }
    public void ShowReward()
    {
        // After day 6, or if yesterday's prize was not claimed, a fresh run starts from today; the
        // window opens only after tutorial stage 3.
        if (countDay > 6 || countDay != 0 && OpenedDays[countDay - 1] == 0)
        {
            // && binds before ||, so this runs when countDay is over 6, or above 0 with the day
            // before unclaimed. Example: countDay 3 with OpenedDays[2] at 0 restarts the run at
            // day 0 from today's date.
            SaveDate();
            countDay = 0;
            for (int i = 0; i < OpenedDays.Length; i++)
            {
                OpenedDays[i] = 0;
                PlayerPrefs.SetInt("OpenedDays" + i, 0);
            }
        }
        if (OpenedDays[countDay] == 0 && GlobalData.TutorialStage>=3)
        {
            RewardWindow.SetActive(true);
        }
    }
    public void GetReward()
    {

        //Награда
        OpenedDays[countDay] = 1;
        PlayerPrefs.SetInt("OpenedDays" + countDay, 1);
        // Prize for each day: one type-0 chest, two type-0 chests, 350 coins, one type-2 chest, 10
        // diamonds, one type-4 chest, then skin 8 unlocked.
        switch (countDay)
        {
            case 0:
                GlobalData.ChestCount[0]++;
                PlayerPrefs.SetInt("ChestCount" + 0, GlobalData.ChestCount[0]);
                if (GlobalData.TutorialStage==0 && GlobalData.Tutorial_step==1)
                    FindObjectOfType<TutorialManager>().ShowMessage("It's time to introduce yourself. Write your nickname and choose your country flag. In the future, you can change your data by clicking on the avatar in the main menu.", 0.5f);
                break;
            case 1:
                GlobalData.ChestCount[0]+=2;
                PlayerPrefs.SetInt("ChestCount" + 0, GlobalData.ChestCount[0]);
                break;
            case 2:
                GlobalData.Coin += 350;
                PlayerPrefs.SetInt("Coin", GlobalData.Coin);
                break;
            case 3:
                GlobalData.ChestCount[2]++;
                PlayerPrefs.SetInt("ChestCount" + 2, GlobalData.ChestCount[2]);
                break;
            case 4:
                GlobalData.Diamond += 10;
                PlayerPrefs.SetInt("Diamond", GlobalData.Diamond);
                break;
            case 5:
                GlobalData.ChestCount[4]++;
                PlayerPrefs.SetInt("ChestCount" + 4, GlobalData.ChestCount[4]);
                break;
            case 6:
                GlobalData.isOpenedSkins[8] = 1;
                PlayerPrefs.SetInt("isOpenedSkins8", 1);
                break;
        }
        FindObjectOfType<MissionManager>().CheckNewReward();
        
        StartCoroutine(CloseRewardWindow());
    }
    IEnumerator CloseRewardWindow()
    {
        // Waits half a second, plays Close, gives it 0.3 s, then hides the window and shows
        // ButtonEffect again, which Update hides while the window is open.
        yield return new WaitForSeconds(0.5f);
        RewardWindow.GetComponent<Animator>().Play("Close");
        yield return new WaitForSeconds(0.3f);
        RewardWindow.SetActive(false);
        ButtonEffect.SetActive(true);
    }
    private void RewardedManager()
    {
        if (MainWindow.activeSelf)
        {
            // Negating the parts of now minus the deadline gives the time left. Example: deadline
            // 10:30:00 and now 10:00:15 give -00:29:45, shown as "0:29:45". The days part is
            // dropped; the longest wait, 20 h, fits within it.
            countHour = -System.DateTime.Now.Subtract(newRewardedTime).Hours;
            countMinute = -System.DateTime.Now.Subtract(newRewardedTime).Minutes;
            countSecond = -System.DateTime.Now.Subtract(newRewardedTime).Seconds;

            isReadyOpenChest = isWaitRewarded == 1;

            TimeText.text = isWaitRewarded==1 ? "Get Rewarded" : countHour.ToString() + ":" + countMinute.ToString("00") + ":" + countSecond.ToString("00");
            if (isWaitRewarded==0)
            {
                if (isAddTime == 0)
                {
                    // Wait before each chest: 5 s for the first, then 5 min, 30 min, 2 h, and 20 h
                    // for the fifth and later ones.
                    if (countReward == 0)
                        newRewardedTime = System.DateTime.Now.AddSeconds(5);
                    else if (countReward == 1)
                        newRewardedTime = System.DateTime.Now.AddMinutes(5);
                    else if (countReward == 2)
                        newRewardedTime = System.DateTime.Now.AddMinutes(30);
                    else if (countReward == 3)
                        newRewardedTime = System.DateTime.Now.AddHours(2);
                    else newRewardedTime = System.DateTime.Now.AddHours(20);
                    // Every part is saved so that Start can rebuild the deadline after a restart.
                    savedTime[0] = newRewardedTime.Hour;
                    PlayerPrefs.SetInt("Hour", savedTime[0]);
                    savedTime[1] = newRewardedTime.Minute;
                    PlayerPrefs.SetInt("Minute", savedTime[1]);
                    savedTime[2] = newRewardedTime.Second;
                    PlayerPrefs.SetInt("Second", savedTime[2]);
                    savedTime[3] = newRewardedTime.Day;
                    PlayerPrefs.SetInt("DayReward", savedTime[3]);
                    savedTime[4] = newRewardedTime.Month;
                    PlayerPrefs.SetInt("MonthReward", savedTime[4]);
                    savedTime[5] = newRewardedTime.Year;
                    PlayerPrefs.SetInt("YearReward", savedTime[5]);
                    isAddTime = 1;
                    PlayerPrefs.SetInt("isAddTime", 1);
                }
                else
                            if (System.DateTime.Now.Subtract(newRewardedTime) >= System.TimeSpan.Zero)
                            {
                                // The deadline has passed: the chest now waits, and the next
                                // deadline will use the next, longer wait.
                                countReward++;
                                PlayerPrefs.SetInt("countReward", countReward);
                                isWaitRewarded = 1;
                                PlayerPrefs.SetInt("isWaitRewarded", 1);
                            }
            }
        }
    }

    public void OpenVideoReward()
    {
            // isReadyOpenChest copies isWaitRewarded and is only refreshed while MainWindow is
            // active.
            if (isReadyOpenChest)
            RewardedVideoWindow.SetActive(true);
    }
    /// <summary>
    /// Admob_Runner calls this after a rewarded video in the Main scene when there is no target
    /// card.
    /// </summary>
    public void VideoEndReward()
    {
        RewardedVideoWindow.SetActive(false);
        RewardedWindow.SetActive(true);
    }
    public void GetRewarded()
    {
        StartCoroutine(GetRewardCorountine());
    }
    IEnumerator GetRewardCorountine()
    {
        Particles[1].transform.position = Vector2.zero;
        RewardedWindow.GetComponent<Animator>().Play("Click");
        GlobalData.ChestCount[0]++;
        PlayerPrefs.SetInt("ChestCount" + 0, GlobalData.ChestCount[0]);
        FindObjectOfType<MissionManager>().CheckNewReward();
        // Clearing both flags makes the next RewardedManager frame set a new deadline.
        isWaitRewarded = 0;
        PlayerPrefs.SetInt("isWaitRewarded", 0);
        isAddTime = 0;
        PlayerPrefs.SetInt("isAddTime", 0);
        yield return new WaitForSeconds(0.5f);
        RewardedWindow.GetComponent<Animator>().Play("Close");
        yield return new WaitForSeconds(0.5f);
        RewardedWindow.SetActive(false);
    }
    public void CloseVideoReward()
    {
        StartCoroutine(CloseVideoRewardCorountine());
    }
    IEnumerator CloseVideoRewardCorountine()
    {
        RewardedVideoWindow.GetComponent<Animator>().Play("Close");
        yield return new WaitForSeconds(0.5f);
        RewardedVideoWindow.SetActive(false);
    }
    private void LoadData()
    {
        // Keys that are missing leave the fields at zero, which means no deadline set and no chest
        // waiting.
        if (PlayerPrefs.HasKey("isAddTime"))
            isAddTime = PlayerPrefs.GetInt("isAddTime");
        if (PlayerPrefs.HasKey("isWaitRewarded"))
            isWaitRewarded = PlayerPrefs.GetInt("isWaitRewarded");
        if (PlayerPrefs.HasKey("Hour"))
            savedTime[0] = PlayerPrefs.GetInt("Hour");
        if (PlayerPrefs.HasKey("Minute"))
            savedTime[1] = PlayerPrefs.GetInt("Minute");
        if (PlayerPrefs.HasKey("Second"))
            savedTime[2] = PlayerPrefs.GetInt("Second");
        if (PlayerPrefs.HasKey("DayReward"))
            savedTime[3] = PlayerPrefs.GetInt("DayReward");
        if (PlayerPrefs.HasKey("MonthReward"))
            savedTime[4] = PlayerPrefs.GetInt("MonthReward");
        if (PlayerPrefs.HasKey("YearReward"))
            savedTime[5] = PlayerPrefs.GetInt("YearReward");
        if (PlayerPrefs.HasKey("countReward"))
            countReward = PlayerPrefs.GetInt("countReward");
    }
}
