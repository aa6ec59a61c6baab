using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws the day's five missions among the ids the game counts and shows their progress from
/// GlobalData.MissionValue; marks the menu while a chest waits to be opened.
/// </summary>
public class MissionManager : MonoBehaviour
{
    public GameObject NewRewardMark;
    public Text[] MissionText;

    /// <summary>
    /// Ids 0 to 2 and 8 to 13 are counted by EnemyController.MissionChecker, 4 to 6 by GameManager.
    /// </summary>
    private int[] countedMissions = new int[] { 0, 1, 2, 4, 5, 6, 8, 9, 10, 11, 12, 13 };
    private string[] nameMissions = new string[] { "Kill 3 enemies", "Kill 10 enemies", "Kill 25 enemies", "", "Win a round", "Earn 200 coins", "Play a round", "",
        "Kill 3 enemies with a pistol", "Kill 3 enemies with a shotgun", "Kill 3 enemies with an AK-47", "Kill 3 enemies with a sniper rifle", "Kill 3 enemies with your fists", "Kill 3 enemies with a bat" };
    private int[] goalMissions = new int[] { 3, 10, 25, 0, 1, 200, 1, 0, 3, 3, 3, 3, 3, 3 };

    void Awake()
    {
        LoadData();
    }

    void Start()
    {
        if (GlobalData.isGetMission == 0)
        {
            GetMission();
        }
        for (int i = 0; i < MissionText.Length; i++)
        {
            int id = GlobalData.SelectedActiveMission[i];
            MissionText[i].text = nameMissions[id] + " " + Mathf.Min(GlobalData.MissionValue[id], goalMissions[id]) + "/" + goalMissions[id];
        }
        CheckNewReward();
    }

    /// <summary>
    /// Five different ids are drawn and saved with isGetMission, so the same missions come back on
    /// the next launch.
    /// </summary>
    void GetMission()
    {
        for (int i = 0; i < GlobalData.SelectedActiveMission.Count; i++)
        {
            int id;
            do
            {
                id = countedMissions[Random.Range(0, countedMissions.Length)];
            }
            while (GlobalData.SelectedActiveMission.Contains(id));
            GlobalData.SelectedActiveMission[i] = id;
            PlayerPrefs.SetInt("SelectedActiveMission" + i, id);
        }
        GlobalData.isGetMission = 1;
        PlayerPrefs.SetInt("isGetMission", GlobalData.isGetMission);
    }

    private void LoadData()
    {
        for (int i = 0; i < GlobalData.SelectedActiveMission.Count; i++)
        {
            if (PlayerPrefs.HasKey("SelectedActiveMission" + i))
            {
                GlobalData.SelectedActiveMission[i] = PlayerPrefs.GetInt("SelectedActiveMission" + i);
            }
        }
    }

    /// <summary>
    /// The mark shows while any chest waits to be opened.
    /// </summary>
    public void CheckNewReward()
    {
        bool isReward = false;
        for (int i = 0; i < GlobalData.ChestCount.Length; i++)
        {
            if (GlobalData.ChestCount[i] > 0)
            {
                isReward = true;
            }
        }
        NewRewardMark.SetActive(isReward);
    }
}
