using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The opened-chest panel. Each chest opened deals chest numberChest's prizes on its cards once,
/// coins on even cards and gems on odd ones, more for a higher chest number. The video card stays
/// closed until a rewarded video has been watched for it.
/// </summary>
public class PlaceOfChestManager : MonoBehaviour
{
    public int numberChest;
    public Sprite[] ChestSprite;
    public Text[] CardsText;
    public Text VideoCardText;

    /// <summary>
    /// Called by Case_Manager when it opens a chest.
    /// </summary>
    public void DealPrizes()
    {
        VideoCardText.gameObject.SetActive(false);
        for (int i = 0; i < CardsText.Length; i++)
        {
            if (i % 2 == 0)
            {
                int coin = Random.Range(20, 50) * (numberChest + 1);
                GlobalData.Coin += coin;
                CardsText[i].text = coin + " coins";
            }
            else
            {
                int gems = Random.Range(1, 4) * (numberChest + 1);
                GlobalData.Diamond += gems;
                CardsText[i].text = gems + " gems";
            }
        }
        PlayerPrefs.SetInt("Coin", GlobalData.Coin);
        PlayerPrefs.SetInt("Diamond", GlobalData.Diamond);
    }

    /// <summary>
    /// Called by Admob_Runner after the rewarded video shown for the video card.
    /// </summary>
    public void OpenVideoCard()
    {
        if (VideoCardText.gameObject.activeSelf)
        {
            return;
        }
        int coin = Random.Range(50, 100) * (numberChest + 1);
        GlobalData.Coin += coin;
        PlayerPrefs.SetInt("Coin", GlobalData.Coin);
        VideoCardText.text = coin + " coins";
        VideoCardText.gameObject.SetActive(true);
    }

    public void CloseChest()
    {
        gameObject.SetActive(false);
    }
}
