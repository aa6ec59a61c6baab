/*
 * Runs the shop screen: switching tabs, showing the skin cases, and buying skins or coins.
 * Balances and unlock states live in GlobalData and are saved to PlayerPrefs right after each
 * change. On start, each skin case is set up from GlobalData.isOpenedSkins and
 * GlobalData.SelectedSkin. Tapping a locked skin opens the confirmation panel and remembers its
 * index; BuySkinCoin or BuySkinGems then charges, equips, unlocks and closes the panel. Tapping an
 * unlocked skin goes straight to ChoosingAPurchasedSkin, which equips it, or unequips it if it is
 * already equipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop_Manager : MonoBehaviour
{
    /// <summary>
    /// ShopWindow and ButtonSelectedImage are matched by index: SelectWindow shows window i and
    /// tints button i, so both arrays need the same order and length.
    /// </summary>
    public GameObject[] ShopWindow;
    public Image[] ButtonSelectedImage;

    [Space(10)]
    public GameObject ConfimSkin;
    /// <summary>
    /// Indexed by skin number, the same index used by GlobalData.isOpenedSkins and the price
    /// arrays. Each case needs child 1 as the equipped marker, and child 0 must hold the children 2
    /// and 3 that the code toggles.
    /// </summary>
    public GameObject[] SkinsCases;

    [Header("UI Manager")]
    public Text Coin;
    public Text Gems;

    /// <summary>
    /// Index of the skin whose confirmation child is open under ConfimSkin, or -1 when none is
    /// open; ClosePriew uses it to hide that child.
    /// </summary>
    private int numberSelectedSkin = -1;

    private void Start()
    {
        InitSkinStart();
    }

    private void Update()
    {
        Coin.text = GlobalData.Coin.ToString();
        Gems.text = GlobalData.Diamond.ToString();
    }

    //При входе в магазин проверяем закрытые и открытые скины, а также выбранный
    private void InitSkinStart()
    {
        //Устанавливаем выбранный раннее
        if (GlobalData.SelectedSkin != -1)
        {
            // Only the saved skin gets its child 1 marker. A value of -1 means nothing is
            // equipped, and it is skipped so the array is never indexed with -1.
            SkinsCases[GlobalData.SelectedSkin].transform.GetChild(1).gameObject.SetActive(true);
            SkinsCases[GlobalData.SelectedSkin].transform.GetChild(0).GetChild(2).GetChild(1).GetComponent<Text>().text = "equipid";
        }

        //Проверяем все открытые скины и при нахождении выбранного скина пропускаем действие равное выбранну закрытому скину
        for (int j=0;j< GlobalData.isOpenedSkins.Length; j++)
        {
            // A value of 1 marks an unlocked skin. Child 0/3 is hidden, and label 0/2/0 is swapped
            // for 0/2/1, which reads purchased unless this is the equipped skin labelled above.
            if(GlobalData.isOpenedSkins[j]==1)
            {
                SkinsCases[j].transform.GetChild(0).GetChild(3).gameObject.SetActive(false);
                SkinsCases[j].transform.GetChild(0).GetChild(2).GetChild(0).gameObject.SetActive(false);
                SkinsCases[j].transform.GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(true);
                
                if (j != GlobalData.SelectedSkin)
                {
                    SkinsCases[j].transform.GetChild(0).GetChild(2).GetChild(1).GetComponent<Text>().text = "purchased";
                }
            }
        }
    }

    public void SelectWindow(int number)
    {
        foreach (GameObject Window in ShopWindow)
        {
            Window.SetActive(false);
        }

        foreach (Image SelectedButton in ButtonSelectedImage)
        {
            SelectedButton.color = new Color(0, 0, 0, 0);
        }

        ShopWindow[number].SetActive(true);
        ButtonSelectedImage[number].color = Color.white;

        switch (number)
        {
            case 0:
                
                break;
            case 1:
                
                break;
            case 2:
                
                break;
        }
    }

    public void SelectedSkin(int number)
    {
        //если скин закрыт, то мы вызоваем окно подтверждения
        if (GlobalData.isOpenedSkins[number] == 0)
        {
            ConfimSkin.SetActive(true);
            // The confirmation panel holds one child per skin, in the same order as SkinsCases.
            ConfimSkin.transform.GetChild(number).gameObject.SetActive(true);
            numberSelectedSkin = number;
            return;
        }

        ChoosingAPurchasedSkin(number);
    }

    //Функция выбора купленного скина
    private void ChoosingAPurchasedSkin(int number)
    {
        // проверяем является ли скин уже выбранным
        if (GlobalData.SelectedSkin != number)
        {
            //если скин не выбран, то выбираем скин и помечаем его как Выбранный
            foreach (GameObject Case in SkinsCases)
            {
                Case.transform.GetChild(1).gameObject.SetActive(false);
            }

            SkinsCases[number].transform.GetChild(1).gameObject.SetActive(true);
            SkinsCases[number].transform.GetChild(0).GetChild(3).gameObject.SetActive(false);
            SkinsCases[number].transform.GetChild(0).GetChild(2).GetChild(0).gameObject.SetActive(false);
            SkinsCases[number].transform.GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(true);
            SkinsCases[number].transform.GetChild(0).GetChild(2).GetChild(1).GetComponent<Text>().text = "equipid";

            //ставим окно с прошлым Выбранным скином как Купленом
            if (GlobalData.SelectedSkin != -1)
            {
                // The old skin's label is reset before SelectedSkin is overwritten, because the
                // old index is lost after that.
                SkinsCases[GlobalData.SelectedSkin].transform.GetChild(0).GetChild(2).GetChild(1).GetComponent<Text>().text = "purchased";
            }

            GlobalData.SelectedSkin = number;
            PlayerPrefs.SetInt("SelectedSkin",GlobalData.SelectedSkin);
        }
        else // если проверяемый на Выбранное скин совпадает с текущим Выбранным, отменяем действие
        {
            // Tapping the equipped skin unequips it: every marker is hidden, every case's label
            // 0/2/1 is set to purchased, and -1 is stored and saved.
            foreach (GameObject Case in SkinsCases)
            {
                Case.transform.GetChild(1).gameObject.SetActive(false);
            }

            foreach(GameObject Case in SkinsCases)
            {
                Case.transform.GetChild(0).GetChild(2).GetChild(1).GetComponent<Text>().text = "purchased";
            }

            GlobalData.SelectedSkin = -1;
            PlayerPrefs.SetInt("SelectedSkin", GlobalData.SelectedSkin);
        }
    }

    //Окно подтверждения, покупка за Монеты
    public void BuySkinCoin(int number)
    {
        // number must be 0 to 4 here. For example, number 2 needs at least 3000 coins and lowers
        // Coin by 3000. With too few coins nothing happens and the panel stays open.
        int[] SkinPriceCoin = new int[] { 800, 1600, 3000, 3800, 4200 };

        if (GlobalData.Coin >= SkinPriceCoin[number])
        {
            ChoosingAPurchasedSkin(number);

            //Вычитаем цену скина
            GlobalData.Coin -= SkinPriceCoin[number];
            PlayerPrefs.SetInt("Coin", GlobalData.Coin);

            //Сохраняем определнный скин в PlayerPrefs
            GlobalData.isOpenedSkins[number] = 1;
            PlayerPrefs.SetInt("isOpenedSkins" + number, GlobalData.isOpenedSkins[number]);

            ClosePriew();
        }
    }

    //Окно подтверждения, покупка за Гемы
    public void BuySkinGems(int number)
    {
        // Gem prices cover indices 0 to 9, so gems can buy skins that have no entry in the coin
        // table.
        int[] SkinPriceGems = new int[] { 5, 6, 7, 8, 9, 35,35,35,35,35 };

        if (GlobalData.Diamond >= SkinPriceGems[number])
        {
            ChoosingAPurchasedSkin(number);

            //Вычитаем цену скина
            GlobalData.Diamond -= SkinPriceGems[number];
            PlayerPrefs.SetInt("Diamond", GlobalData.Diamond);

            //Сохраняем определнный скин в PlayerPrefs
            GlobalData.isOpenedSkins[number] = 1;
            PlayerPrefs.SetInt("isOpenedSkins" + number, GlobalData.isOpenedSkins[number]);

            ClosePriew();
        }
    }

    //Оконо закрытие окна подтверждения
    public void ClosePriew()
    {
        ConfimSkin.transform.GetChild(numberSelectedSkin).gameObject.SetActive(false);
        ConfimSkin.SetActive(false);
        numberSelectedSkin = -1;
    }

    #region BuyCoin and Gems
    public void BuyCoinInGems(int number)
    {
        // Each price is in gems and gives a hundred times as many coins. For example, number 2
        // spends 25 gems for 2500 coins, and only when Diamond is at least 25.
        int[] CoinPriceInGems = new int[] { 5, 15, 25, 50 };

        if (GlobalData.Diamond >= CoinPriceInGems[number])
        {
            GlobalData.Coin += CoinPriceInGems[number] * 100;
            PlayerPrefs.SetInt("Coin",GlobalData.Coin);
            GlobalData.Diamond -= CoinPriceInGems[number];
            PlayerPrefs.SetInt("Diamond", GlobalData.Diamond);
        }
    }
    #endregion
}
