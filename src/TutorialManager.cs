/*
 * Drives a step-based tutorial using the public step counter together with
 * GlobalData.TutorialStage and GlobalData.Tutorial_step. Only stage 0 does anything: Update
 * returns for every other stage, and CloseTutorial's outer switch handles only case 0. ShowMessage
 * waits its delay and then pauses the game with the message panel shown. CloseTutorial resumes
 * time and advances step by scene: in the Main scene it goes through the rank, reward and
 * daily-prize steps and ends by saving TutorialStage 3. In other scenes it leads the player
 * through the location steps, and step 9 ends the game and saves Tutorial_step 1. Some steps are
 * only advanced by Update's distance checks or by other classes writing step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    public Text TutorialText;
    public GameObject TutorialObj;
    public GameObject[] OtherObj;

    public int step;

    private void Update()
    {
        // Only stage 0 falls through to the proximity checks; stage 3, set when the tutorial ends,
        // hits default and returns.
        switch (GlobalData.TutorialStage)
        {
            case 0: break;
            case 1: return;
            case 2: return;
            default: return;
        }

        if (SceneManager.GetActiveScene().name == "Tutorial")
        {
            //go to the house
            if (step == 2)
            {
                // Within 4 units of OtherObj[0] the house hint is shown. Step becomes 3 in the
                // same frame, so the message is not queued again on the next frame.
                if(Vector2.Distance(FindObjectOfType<PlayerController>().transform.position,OtherObj[0].transform.position)<4)
                {
                    ShowMessage("There is a house nearby. I think you should go there.", 0.25f);
                    step = 3;
                }
            }
            //go away from shotgun enemy
            else if (step == 7)
            {
                // The shotgun check runs only while OtherObj[9] is active in the hierarchy. Within
                // 3 units, the map path is cleared, OtherObj[8] is shown and step moves to 8.
                if (OtherObj[9].activeInHierarchy)
                {
                    if (Vector2.Distance(FindObjectOfType<PlayerController>().transform.position, OtherObj[9].transform.position) < 3 )
                    {
                        ShowMessage("Watch out, he has a shotgun. It is powerful, but shoots at short range. Keep your distance.", 0.25f);
                        FindObjectOfType<MapManager>().ClearDotPath();
                        OtherObj[8].SetActive(true);
                        step = 8;
                    }
                }
            }
        }
    }

    public void ShowMessage(string _text, float _delay)
    {
        StartCoroutine(ShowMessageCorountine(_text, _delay));
    }

    IEnumerator ShowMessageCorountine(string _text, float _delay)
    {
        // WaitForSeconds counts scaled time, so the delay elapses only while timeScale is above 0;
        // the pause comes after it.
        yield return new WaitForSeconds(_delay);

        Time.timeScale = 0;
        TutorialObj.SetActive(true);
        TutorialText.text = _text;
    }

    public void CloseTutorial()
    {
        // Time is resumed before the switch so that any ShowMessage started below can finish its
        // scaled-time delay.
        Time.timeScale = 1;
        TutorialObj.SetActive(false);

        switch (GlobalData.TutorialStage)
        {
            case 0:
                //Type Game
                if (SceneManager.GetActiveScene().name == "Main")
                {
                    switch (GlobalData.Tutorial_step)
                    {
                        //first call
                        case 0:
                            // First call in the Main scene: OtherObj[0] is only shown, and step is
                            // left unchanged.
                            OtherObj[0].SetActive(true);
                            break;

                        //Press the Rank button and see the statistics
                        case 1:
                            switch (step)
                            {
                                case 0:
                                    ShowMessage("Rise your rank and open new opportunities and prizes", 0.05f);
                                    step = 1;
                                    break;

                                case 1:
                                    ShowMessage("Go to the 'Rewards' menu and open the available box", 0.05f);
                                    OtherObj[0].SetActive(true);
                                    // SetAsLastSibling moves each object to the end of its parent,
                                    // where UI draws it on top. OtherObj[1] is moved second, so it
                                    // ends up above OtherObj[0].
                                    OtherObj[0].transform.SetAsLastSibling();
                                    OtherObj[1].transform.SetAsLastSibling();
                                    step = 2;
                                    break;

                                case 2: break;

                                case 3:
                                    OtherObj[0].SetActive(true);
                                    OtherObj[0].transform.SetAsLastSibling();
                                    OtherObj[2].transform.SetAsLastSibling();
                                    step = 4;
                                    break;

                                case 4: break;

                                case 5:
                                    ShowMessage("Come to us every day and get cool prizes!", 0.05f);
                                    step = 6;
                                    break;

                                case 6:
                                    FindObjectOfType<DayliReward>().RewardWindow.SetActive(true);
                                    step = 7;
                                    break;

                                case 7:
                                    FindObjectOfType<Main>().OpenEditorCharaters("setting_screen");
                                    step = 8;
                                    break;

                                case 8:
                                    // Stage 3 ends the tutorial: Update returns from then on, and
                                    // TravelTrigger's TutorialStage >= 3 check lets the travel
                                    // button appear without tutorial conditions.
                                    GlobalData.TutorialStage = 3;
                                    PlayerPrefs.SetInt("TutorialStage", GlobalData.TutorialStage);
                                    break;
                            }

                            break;
                    }
                }
                //Type Location
                else
                {
                    switch (step)
                    {
                        case 0:
                            ShowMessage("You need to find a weapon promptly. Let’s look round.", 0.1f);
                            step = 1;
                            break;

                        case 1:
                            FindObjectOfType<PathManager>().TargetVectorPos(new Vector2(-31.600f, -2.900f));
                            ShowMessage("There is a house nearby. I think you should go there.", 0.25f);
                            OtherObj[1].SetActive(true);
                            step = 2;
                            break;

                        case 2: break;
                        case 3: break;
                        case 4: break;

                        case 5:
                            OtherObj[5].transform.parent.gameObject.SetActive(true);
                            // Health is lowered only when it is exactly 100, which leaves 90;
                            // other values are untouched, and step is not advanced here.
                            if (FindObjectOfType<PlayerController>().Health == 100)
                                FindObjectOfType<PlayerController>().Health = 90;
                            break;
                        case 6:
                            step = 7;
                            ShowMessage("I marked the next point on the map in your navigator. Let’s go!", 0.25f);
                            FindObjectOfType<PathManager>().TargetVectorPos(OtherObj[7].transform.position);
                            Destroy(OtherObj[6].gameObject);
                            break;

                        case 7: break;
                        case 8:
                            step = 9;
                            break;
                        case 9:
                            // Saving Tutorial_step 1 moves the next Main scene into the rank
                            // branch above, where StartMainWindow also shows the second-rank
                            // message.
                            FindObjectOfType<GameManager>().GameOver();

                            GlobalData.Tutorial_step = 1;
                            PlayerPrefs.SetInt("Tutorial_step",GlobalData.Tutorial_step);
                            break;

                        default: return;
                    }
                }
                break;
        }
    }
}
