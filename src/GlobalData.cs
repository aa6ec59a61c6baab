/*
 * Holds the game's shared state as static fields that any script reads and writes directly, with
 * nothing loaded or saved here. Among the scripts shown, LoadingManager uses isFirstGame to run
 * the loading screen only once per launch, then reads isFirstStart and the tutorial counters and
 * stores isFirstStart in PlayerPrefs. Leaderboard_manager reads the nickname, flag name and kill
 * count to build the player's row.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GlobalData
{
	//FirstStart
    public static int isFirstStart = 1;

    //IsGetMission
    public static int isGetMission = 0;

    //Is first game
    public static bool isFirstGame = true;

    //Player Data
    public static string Nickname = "Player";
    /// <summary>
    /// Leaderboard_manager looks this up by sprite name in Main.AllFalgSprite, and List.Find
    /// returns null when no sprite has this name.
    /// </summary>
    public static string nameFlag = "us";

    public static int AvatarNumber = 0;
    /// <summary>
    /// The value -1 is not a valid index into isOpenedSkins, which holds ten entries.
    /// </summary>
    public static int SelectedSkin = -1;

    public static int[] isOpenedAvatars =
    {
        1,1,1,0,0,0,0
    };
    public static int[] isOpenedSkins = new int[10];

    //Player Resources
    public static int Coin = 867725562;
    public static int Diamond = 867725562;
    public static int LevelPlayer = 1;
    public static float ExpPlayer = 0;
    /// <summary>
    /// Leaderboard_manager shows 810 minus this as the player's first rank, then compares it with
    /// each listed score.
    /// </summary>
    public static int LeadboardKills = 0;
    public static int isReadyShowLevelUp = 0;
    public static bool isLoading = false;
    public static int NoADSPurchaser = 0;

    //Missions
    public static int[] ActiveMission = new int[14];
    /// <summary>
    /// Has five slots, the same count as isCompliteMission.
    /// </summary>
    public static List<int> SelectedActiveMission = new List<int> { -1, -1, -1, -1, -1 };
    public static int CountDayliStars = 0;
    public static int CountWeekStars = 0;
    public static int[] MissionValue = new int[14];
    public static int[] isCompliteMission = new int[5];

    //Chest
    public static int[] ChestCount =
    {
        1,0,0,0,0
    };
    public static int[] isOpenedChest = new int[5];

    //In-Game Desription
    public static int SessionCount = 0;
    public static int RoundCount = 0;
    /// <summary>
    /// Has no initializer, so it stays null until some script assigns it.
    /// </summary>
    public static string RoundNumber;

    //Tutorial
    public static int TutorialStage = 0;
    public static int Tutorial_step = 0;
}
