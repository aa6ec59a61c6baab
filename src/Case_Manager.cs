/*
 * Chest inventory screen. On enable it shows one slot for each chest type with a positive count in
 * GlobalData.ChestCount, sizes the scroll content to the visible slots, and shows a notice when
 * there are none. Picking a chest gives its type to PlaceOfChestManager to deal prizes and flies a
 * copy from the slot to the origin, where it is swapped for the opened-chest panel; the count is
 * then lowered, saved and the screen refreshed. The coin and gem labels are updated from
 * GlobalData every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Case_Manager : MonoBehaviour
{
    public GameObject[] AllChest;
    public GameObject ChestObj, OpenedChestPanel;
    public Text[] CountsChestText;
    public PlaceOfChestManager PlaceManager;
    public RectTransform _content;
    public GameObject TextNoChest;

    public Text Coin, Gems;

    private void OnEnable()
    {
        CountManager(); 
    }
    void Update()
    {
        if (ChestObj.activeSelf)
        {
            // MoveTowards lands exactly on its target, so the exact zero test below fires once the
            // chest arrives.
            ChestObj.transform.position = Vector2.MoveTowards(ChestObj.transform.position, Vector2.zero, Time.deltaTime * 10);
            ChestObj.transform.localScale = Vector2.Lerp(ChestObj.transform.localScale, Vector2.one, Time.deltaTime * 2.5f);
            if (Vector2.Distance(ChestObj.transform.position, Vector2.zero) == 0f)
            {
                OpenedChestPanel.SetActive(true);
                ChestObj.SetActive(false);
            }
        }
        Coin.text = GlobalData.Coin.ToString();
        Gems.text = GlobalData.Diamond.ToString();
    }

    private void InitCountChest()
    {
        bool isEmpty=true;
        // An empty count array also leaves isEmpty true and shows the notice.
        for (int i = 0; i < GlobalData.ChestCount.Length; i++)
        {
            if (GlobalData.ChestCount[i]>0)
            {
                isEmpty = false;
                break;
            }
                
        }
        TextNoChest.SetActive(isEmpty);
    }
    //Добавление и удаление кейсов на нужные места
    private void CountManager()
    {
        // AllChest and CountsChestText use the same index i, so each needs at least
        // ChestCount.Length entries.
        for (int i = 0; i < GlobalData.ChestCount.Length; i++)
        {
            if (GlobalData.ChestCount[i] > 0)
            {
                if (!AllChest[i].transform.parent.gameObject.activeSelf)
                {
                    AllChest[i].transform.parent.gameObject.SetActive(true);
                    
                }
                    
                CountsChestText[i].text = GlobalData.ChestCount[i].ToString();
                print(1);
            }
            else
            {
                if (AllChest[i].transform.parent.gameObject.activeSelf)
                    AllChest[i].transform.parent.gameObject.SetActive(false);
            }
        }
        ContentScaleManager();
        InitCountChest();
    }

    private void ContentScaleManager()
    {
        var count = 0;
        for (int i = 0; i < _content.childCount; i++)
        {
            if (_content.GetChild(i).gameObject.activeSelf)
            {
                count++;
            }
        }
        // Uses 130 units for each active child of the content, chest slot or not; three visible
        // children give 390.
        _content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 130 * count);
    }
    public void SelectedChest(int number)
    {
        // A chest type with a count of zero does nothing.
        if (GlobalData.ChestCount[number] > 0)
        {
            // Prizes are dealt for this chest type before its count is lowered.
            PlaceManager.numberChest = number;
            PlaceManager.DealPrizes();
            ChestObj.GetComponent<Image>().sprite = PlaceManager.ChestSprite[number];
            ChestObj.transform.localScale = new Vector2(0.5f, 0.5f);
            ChestObj.transform.position = AllChest[number].transform.position;
            ChestObj.SetActive(true);
            GlobalData.ChestCount[number]--;
            CountManager();
            // Saved under "ChestCount" plus the index, the same key form DayliReward uses when it
            // grants chests.
            PlayerPrefs.SetInt("ChestCount" + number.ToString(), GlobalData.ChestCount[number]);
            FindObjectOfType<MissionManager>().CheckNewReward();
        }
    }
}
