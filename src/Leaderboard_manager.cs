/*
 * Fills a leaderboard each time the object is enabled. First the player's row gets a rank
 * placeholder, name, flag and kill count from GlobalData. Then the other rows are sorted by the
 * score parsed from their fourth child's text, and the player is placed in the list by overwriting
 * the highest-listed row whose score the player's kills reach.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Leaderboard_manager : MonoBehaviour
{
    public GameObject Player;
    public List<GameObject> AllOtherPlayers = new List<GameObject>();

    private void OnEnable()
    {
        Init();
    }

    void Init()
    {
        // For example, 10 kills gives 800. This stays as the rank whenever SortOtherPlayer finds
        // no row at or below the player's kills.
        Player.transform.GetChild(1).GetComponent<Text>().text = (810 - GlobalData.LeadboardKills).ToString();
        Player.transform.GetChild(3).GetComponent<Text>().text = GlobalData.Nickname;
        Player.transform.GetChild(4).GetComponent<Image>().sprite = FindObjectOfType<Main>().AllFalgSprite.Find(x => x.name == GlobalData.nameFlag);
        Player.transform.GetChild(5).GetComponent<Text>().text = GlobalData.LeadboardKills.ToString();

        SortOtherPlayer();
    }

    void SortOtherPlayer()
    {
        // int.Parse throws if any row's score text is not a whole number.
        AllOtherPlayers = AllOtherPlayers.OrderBy(row => int.Parse(row.transform.GetChild(4).GetComponent<Text>().text)).ToList();

        // The list is in ascending order and each row moves to the front, so the highest score
        // ends up as the top sibling.
        for (int i = 0; i < AllOtherPlayers.Count; i++)
        {
            AllOtherPlayers[i].transform.SetAsFirstSibling();
        }

        // Scans from the highest score down. With scores [2,4,6,8,10] and 7 kills, i=2 (score 6)
        // matches first. That row becomes the player's and the rank is 5-2=3.
        for (int i = AllOtherPlayers.Count - 1; i >= 0 ; i--)
        {
            if(GlobalData.LeadboardKills >= int.Parse(AllOtherPlayers[i].transform.GetChild(4).GetComponent<Text>().text))
            {
                // The overwritten row takes the avatar sprite shown in the player's own row.
                AllOtherPlayers[i].transform.GetChild(1).GetComponent<Image>().sprite = Player.transform.GetChild(2).GetComponent<Image>().sprite;
                AllOtherPlayers[i].transform.GetChild(2).GetComponent<Text>().text = GlobalData.Nickname;
                AllOtherPlayers[i].transform.GetChild(3).GetComponent<Image>().sprite = FindObjectOfType<Main>().AllFalgSprite.Find(x => x.name == GlobalData.nameFlag);
                AllOtherPlayers[i].transform.GetChild(4).GetComponent<Text>().text = GlobalData.LeadboardKills.ToString();
                Player.transform.GetChild(1).GetComponent<Text>().text = (AllOtherPlayers.Count - i).ToString();
                break;
            }
        }
    }
}
