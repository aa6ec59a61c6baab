/*
 * On scene start, shows the level-up reward window with the player's level if GlobalData marks one
 * as pending. During the first tutorial stage it also shows the rank message. Tapping the reward
 * pays 150 coins, plays the coin particles at the window, and clears and saves the pending flag. A
 * coroutine then animates the window closed and hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StartMainWindow : MonoBehaviour
{
    public GameObject LevelRewardWindow;

    public ParticleSystem ParticleCoin;

    private void Start()
    {
        if(GlobalData.isReadyShowLevelUp == 1)
        {
            LevelRewardWindow.SetActive(true);
            LevelRewardWindow.transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = GlobalData.LevelPlayer.ToString();
        }

        //tutorial
        //Open Rank page
        if (GlobalData.TutorialStage == 0 && GlobalData.Tutorial_step == 1)
            FindObjectOfType<TutorialManager>().ShowMessage("You have reached the second rank. You’re not a newcomer, anymore, Soldier.", 0.2f);
    }

    public void GetRewardWindow()
    {
        // The flag is cleared by the first tap, so another tap before the window closes pays
        // nothing more.
        if (GlobalData.isReadyShowLevelUp == 0)
            return;
        ParticleCoin.transform.position = LevelRewardWindow.transform.GetChild(0).GetChild(0).position;
        ParticleCoin.Play();

        GlobalData.Coin += 150;
        PlayerPrefs.SetInt("Coin",GlobalData.Coin);

        GlobalData.isReadyShowLevelUp = 0;
        PlayerPrefs.SetInt("isReadyShowLevelUp", 0);

        StartCoroutine(CloseRewardWindow());
    }

    IEnumerator CloseRewardWindow()
    {
        // The first wait delays the close by half a second after the payout. The second wait gives
        // the Close animation 0.3 seconds before the window is deactivated.
        yield return new WaitForSeconds(0.5f);
        LevelRewardWindow.GetComponent<Animator>().Play("Close");
        yield return new WaitForSeconds(0.3f);
        LevelRewardWindow.SetActive(false);
    }
}
