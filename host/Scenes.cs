// The host's scene builders: each lays out the objects that the scripts of one scene read, with the
// components' fields wired as Unity's inspector would, and blank sprites as placeholder art.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static void Register()
    {
        // Game and Tutorial share one builder and differ only in the flag.
        PlayerLoop.RegisterScene("Main", BuildMain);
        PlayerLoop.RegisterScene("Game", () => BuildBattle(false));
        PlayerLoop.RegisterScene("Tutorial", () => BuildBattle(true));
    }

    /// <summary>
    /// Flag sprites follow this order, and the leaderboard rows cycle through it with i % 5.
    /// </summary>
    static readonly string[] FlagNames = { "us", "ru", "de", "fr", "br" };

    /// <summary>
    /// Each call makes new sprites, so every scene gets its own set with the same names.
    /// </summary>
    static List<Sprite> Flags() => FlagNames.Select(Blank).ToList();

    /// <summary>
    /// A sprite that carries only a name; the name is what Screen prints.
    /// </summary>
    static Sprite Blank(string name) => new Sprite { name = name };

    /// <summary>
    /// With ui set, the object is created with a RectTransform from the start. It is parented
    /// before its position is set, so x and y are local to the parent. Children are appended in
    /// creation order, which is what every "child N" rule in these builders relies on.
    /// </summary>
    static GameObject Node(string name, Transform parent, float x = 0, float y = 0, bool active = true, bool ui = false)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y);
        go.SetActive(active);
        return go;
    }

    static GameObject Ui(string name, Transform parent, float x = 0, float y = 0, bool active = true) => Node(name, parent, x, y, active, true);

    /// <summary>
    /// Labels start with empty text unless text is given.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "", float x = 0, float y = 0, bool active = true)
    {
        var label = Ui(name, parent, x, y, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent, Sprite sprite = null, float x = 0, float y = 0, bool active = true)
    {
        var image = Ui(name, parent, x, y, active).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    /// <summary>
    /// Windows start inactive unless told otherwise, and each gets an Animator.
    /// </summary>
    static GameObject Window(string name, Transform parent, bool active = false)
    {
        var go = Ui(name, parent, 0, 0, active);
        go.AddComponent<Animator>();
        return go;
    }

    static void BuildMain()
    {
        var flags = Flags();
        // Seven avatars and five chest sprites, matching the seven avatar cells and five chest
        // rows built below.
        var avatars = Enumerable.Range(0, 7).Select(i => Blank("avatar" + i)).ToArray();
        var chests = Enumerable.Range(0, 5).Select(i => Blank("chest" + i)).ToArray();

        // The scripts' objects come first, so Main starts before the windows it opens.
        var mainObj = new GameObject("Main");
        var main = mainObj.AddComponent<Main>();
        var missions = mainObj.AddComponent<MissionManager>();
        var ads = mainObj.AddComponent<Admob_Runner>();
        ads.AppId = "ca-app-pub-0000000000000000~0000000000";
        var day = new GameObject("DayManager").AddComponent<DayliReward>();
        var tutorial = new GameObject("TutorialManager").AddComponent<TutorialManager>();
        // An empty root object named "null", with no components.
        new GameObject("null");

        var canvas = Ui("Canvas", null);
        var root = canvas.transform;
        // This StartMainWindow component sits on the canvas itself, not on the inactive form
        // object of the same name created below.
        var levelUp = canvas.AddComponent<StartMainWindow>();
        main.AllFalgSprite = flags;
        main.AllAvatars = avatars;
        main.dayManager = day;

        // The logo is created active.
        main.StartLogoWindow = Picture("StartLogoWindow", root, Blank("logo")).gameObject;

        // Main menu
        var menu = Window("MainWindow", root);
        // Main and DayliReward share the same menu object.
        main.MainWindow = day.MainWindow = menu;
        main.MainAnim = menu.GetComponent<Animator>();
        var menuAvatar = Picture("Avatar", menu.transform, avatars[0]);
        main.FlagImageMain = Picture("Flag", menu.transform);
        main.NicknameMain = Label("Nickname", menu.transform);
        main.LevelMain = Label("Level", menu.transform);
        main.ExpBar = Picture("ExpBar", menu.transform);
        main.CoinMain = Label("Coin", menu.transform);
        main.GemsMain = Label("Gems", menu.transform);
        // An array with a single button.
        main.NoADSButtons = new[] { Ui("NoAdsButton", menu.transform) };
        var rewardsButton = Ui("RewardsButton", menu.transform);
        // The new-reward mark starts hidden inside the rewards button.
        missions.NewRewardMark = Ui("NewRewardMark", rewardsButton.transform, 0, 0, false);
        var missionsButton = Ui("MissionsButton", menu.transform);
        var freeChest = Ui("FreeChest", menu.transform);
        day.RewardAnim = freeChest.AddComponent<Animator>();
        day.TimeText = Label("Time", freeChest.transform);
        day.ButtonEffect = Ui("DailyRewardButtonEffect", menu.transform, 0, 0, false);
        // The day particles come first and the chest particles second.
        day.Particles = new[] { Ui("ParticleDay", root).AddComponent<ParticleSystem>(), Ui("ParticleChest", root).AddComponent<ParticleSystem>() };

        // First-start form: nickname, flag, avatar
        var form = Ui("StartMainWindow", root, 0, 0, false);
        main.StartMainWindow = form;
        main.NameInput = Ui("NameInput", form.transform).AddComponent<InputField>();
        // The form starts on the first flag and the first avatar.
        main.FlagSelected = Picture("FlagSelected", form.transform, flags[0]);
        var formAvatar = Picture("Avatar", form.transform, avatars[0]);

        main.SelectFlagWindow = Ui("SelectFlagWindow", root, 0, 0, false);
        // Flag pictures are named "Flag_" plus the sprite name, in FlagNames order.
        foreach (Sprite flag in flags) Picture("Flag_" + flag.name, main.SelectFlagWindow.transform, flag);

        main.SelectAvatarWindow = Ui("SelectAvatarWindow", root, 0, 0, false);
        main.CoinSelectAvatars = Label("Coin", main.SelectAvatarWindow.transform);
        main.AvatarGridImage = new Image[7];
        for (int i = 0; i < 7; i++)
        {
            // The cell's own image is the selection frame; child 0 the picture, child 1 the lock.
            var cell = Picture("AvatarCell" + i, main.SelectAvatarWindow.transform, Blank("frame"));
            Picture("Picture", cell.transform, avatars[i]);
            Ui("Lock", cell.transform);
            main.AvatarGridImage[i] = cell;
        }

        var setting = Ui("SettingWindow", root, 0, 0, false);
        main.SettingWindow = setting;
        var settingManager = setting.AddComponent<Setting_Main_Manager>();
        settingManager.NickName = Label("Nickname", setting.transform);
        settingManager.FlagImage = Picture("Flag", setting.transform);

        BuildShop(root, main);
        var leaderboardAvatar = BuildLeaderboard(root, main);
        // AvatarsImage holds the menu avatar, then the form avatar, then the leaderboard player
        // row's avatar.
        main.AvatarsImage = new[] { menuAvatar, formAvatar, leaderboardAvatar };

        main.MissionWindow = Ui("MissionWindow", root, 0, 0, false);
        // Five mission labels, Mission0 to Mission4.
        missions.MissionText = Enumerable.Range(0, 5).Select(i => Label("Mission" + i, main.MissionWindow.transform)).ToArray();

        BuildChests(root, main, chests);

        // The seven-day run: each day cell keeps its indicators as children 3 and 4.
        day.RewardWindow = Window("DailyRewardWindow", root);
        var days = Ui("Days", day.RewardWindow.transform);
        // prizes[i] is shown on day i + 1.
        string[] prizes = { "1 chest", "2 chests", "350 coins", "1 chest", "10 gems", "1 chest", "a skin" };
        for (int i = 0; i < 7; i++)
        {
            var cell = Picture("Day" + (i + 1), days.transform, null);
            Label("Day", cell.transform, "Day " + (i + 1));
            Picture("Icon", cell.transform, Blank("prize"));
            Label("Prize", cell.transform, prizes[i]);
            // Created after Day, Icon and Prize, so Today is child 3 and GetButton is child 4.
            // Both start inactive.
            Ui("Today", cell.transform, 0, 0, false);
            Ui("GetButton", cell.transform, 0, 0, false);
        }
        day.RewardedVideoWindow = Window("RewardedVideoWindow", root);
        day.RewardedWindow = Window("RewardedWindow", root);

        // The level-up window belongs to the StartMainWindow component on the canvas.
        levelUp.LevelRewardWindow = Window("LevelRewardWindow", root);
        var content = Ui("Content", Ui("Panel", levelUp.LevelRewardWindow.transform).transform);
        Label("Title", content.transform, "Level up!");
        Label("Reward", content.transform, "150 coins");
        Label("Level", content.transform);
        levelUp.ParticleCoin = Ui("ParticleCoin", root).AddComponent<ParticleSystem>();

        var loading = Ui("CheckInternetWindow", root, 0, 0, false);
        main.CheckInternetWindow = loading;
        var loadingManager = loading.AddComponent<LoadingManager>();
        loadingManager.LoadingWindow = loading;
        loadingManager.LoadBarImage = Picture("LoadBar", loading.transform);
        // The no-network message starts hidden.
        loadingManager.NoNetwork = Label("NoNetwork", loading.transform, "No network connection. Check it and press Restart.", 0, 0, false).gameObject;

        var loadingGame = Window("LoadingGameWindow", root);
        main.LoadingAnim = loadingGame.GetComponent<Animator>();
        main.TitleLoading = Label("TitleLoading", loadingGame.transform);
        main.LoadingBar = Picture("LoadingBar", loadingGame.transform);

        tutorial.TutorialObj = Ui("TutorialWindow", root, 0, 0, false);
        tutorial.TutorialText = Label("TutorialText", tutorial.TutorialObj.transform);
        // Slot 0 is the pointer, slot 1 the rewards button and slot 2 the missions button.
        tutorial.OtherObj = new[] { Ui("TutorialPointer", root, 0, 0, false), rewardsButton, missionsButton };

        // Created last so that it is the canvas's last child and drawn on top. It starts active
        // and is shared by Main and LoadingManager.
        main.BlackPanel = loadingManager.BlackPanel = Window("BlackPanel", root, true).GetComponent<Animator>();
    }

    static void BuildShop(Transform root, Main main)
    {
        var shopWindow = Ui("ShopWindow", root, 0, 0, false);
        main.ShopWindow = shopWindow;
        var shop = shopWindow.AddComponent<Shop_Manager>();
        shop.Coin = Label("Coin", shopWindow.transform);
        shop.Gems = Label("Gems", shopWindow.transform);
        string[] tabs = { "SkinsTab", "CoinsTab", "GemsTab" };
        // Three tab pages in tabs order, all inactive: skins, coins and gems.
        shop.ShopWindow = tabs.Select(t => Ui(t, shopWindow.transform, 0, 0, false)).ToArray();
        shop.ButtonSelectedImage = tabs.Select(t => Picture(t + "Button", shopWindow.transform)).ToArray();
        int[] coinPrices = { 800, 1600, 3000, 3800, 4200 };
        int[] gemPrices = { 5, 6, 7, 8, 9, 35, 35, 35, 35, 35 };
        shop.ConfimSkin = Ui("ConfimSkin", shopWindow.transform, 0, 0, false);
        shop.SkinsCases = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            // The first five skins cost coins or gems, and the rest cost gems only. Skin 2 is
            // "3000 coins or 7 gems" and skin 7 is "35 gems".
            string price = (i < 5 ? coinPrices[i] + " coins or " : "") + gemPrices[i] + " gems";
            // One inactive confirmation label per skin.
            Label("ConfirmSkin" + i, shop.ConfimSkin.transform, "Buy skin " + i + " for " + price + "?", 0, 0, false);
            // Child 0 the card (2: price and status, 3: lock), child 1 the equipped mark.
            var skinCase = Ui("SkinCase" + i, shop.ShopWindow[0].transform);
            var card = Ui("Card", skinCase.transform);
            Picture("Picture", card.transform, Blank("skin" + i));
            Label("Name", card.transform, "Skin " + i);
            // Status is created third, so it is child 2 of the card, after Picture and Name. Lock
            // follows as child 3.
            var status = Ui("Status", card.transform);
            Label("Price", status.transform, price);
            // Status's second label starts inactive.
            Label("Label", status.transform, "", 0, 0, false);
            Ui("Lock", card.transform);
            Ui("Equipped", skinCase.transform, 0, 0, false);
            shop.SkinsCases[i] = skinCase;
        }
    }

    static Image BuildLeaderboard(Transform root, Main main)
    {
        var window = Ui("LeaderboardWindow", root, 0, 0, false);
        main.LeaderboardWindow = window;
        var board = window.AddComponent<Leaderboard_manager>();
        var player = Ui("PlayerRow", window.transform);
        Label("Title", player.transform, "Your rank");
        Label("Rank", player.transform);
        var avatar = Picture("Avatar", player.transform);
        Label("Nickname", player.transform);
        Picture("Flag", player.transform);
        Label("Kills", player.transform);
        board.Player = player;
        var rows = Ui("Rows", window.transform);
        // The rows as laid, not in kills order, each with its place by kills; child 4 holds the kills.
        string[] names = { "Dissi", "Waris", "Laito", "Kalel", "Yikaa", "Geyko", "Frwea", "Jando", "Celol", "Iaven" };
        int[] kills = { 20, 215, 2, 520, 60, 160, 8, 340, 35, 95 };
        // A place is a row's rank by kills, highest first: 520 is place 1, 340 place 2 and 2 place
        // 10. Kills and places must change together.
        int[] places = { 8, 3, 10, 1, 6, 4, 9, 2, 7, 5 };
        for (int i = 0; i < names.Length; i++)
        {
            var row = Ui("Row" + i, rows.transform);
            Label("Place", row.transform, places[i].ToString());
            // Rows 7 to 9 reuse avatars 0 to 2.
            Picture("Avatar", row.transform, Blank("avatar" + i % 7));
            Label("Nickname", row.transform, names[i]);
            Picture("Flag", row.transform, Blank(FlagNames[i % FlagNames.Length]));
            // Place, Avatar, Nickname and Flag come first, so Kills is child 4.
            Label("Kills", row.transform, kills[i].ToString());
            board.AllOtherPlayers.Add(row);
        }
        // Returns the player row's avatar for Main.AvatarsImage.
        return avatar;
    }

    static void BuildChests(Transform root, Main main, Sprite[] chests)
    {
        var window = Ui("RewardWindow", root, 0, 0, false);
        main.RewardWindow = window;
        var cases = window.AddComponent<Case_Manager>();
        cases.Coin = Label("Coin", window.transform);
        cases.Gems = Label("Gems", window.transform);
        cases._content = (RectTransform)Ui("Content", window.transform).transform;
        cases.AllChest = new GameObject[5];
        cases.CountsChestText = new Text[5];
        for (int i = 0; i < 5; i++)
        {
            // Each chest icon's parent is its row in the list.
            var row = Ui("ChestRow" + i, cases._content, 0, 3 - 1.3f * i);
            cases.AllChest[i] = Picture("Chest" + i, row.transform, chests[i]).gameObject;
            cases.CountsChestText[i] = Label("Count", row.transform);
        }
        // The empty-list text and the large chest image both start hidden.
        cases.TextNoChest = Label("TextNoChest", window.transform, "No chests yet", 0, 0, false).gameObject;
        cases.ChestObj = Picture("ChestObj", window.transform, null, 0, 0, false).gameObject;

        var panel = Ui("OpenedChestPanel", window.transform, 0, 0, false);
        cases.OpenedChestPanel = panel;
        var place = panel.AddComponent<PlaceOfChestManager>();
        cases.PlaceManager = place;
        // The panel gets the same five chest sprites as the rows.
        place.ChestSprite = chests;
        var cards = Ui("Cards", panel.transform);
        // Four card labels, Card0 to Card3.
        place.CardsText = Enumerable.Range(0, 4).Select(i => Label("Card" + i, cards.transform)).ToArray();
        // The video card's button passes the card itself; its grandparent holds this panel.
        var videoCard = Ui("VideoCard", cards.transform);
        // The video card's prize label starts hidden.
        place.VideoCardText = Label("Prize", videoCard.transform, "", 0, 0, false);
    }
}
