/*
 * Runs the startup loading screen. Update fills the bar at 0.5 per second and checks reachability
 * every frame. With no network, a warning appears once the bar is half full. When the network is
 * reachable and the bar is full, ContinueGameCorountine starts once. It fades out, hides the
 * window and starts Main's day coroutine. On first start it may also show the tutorial greeting
 * and store the flag in PlayerPrefs. RestartButton fades out and reloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingManager : MonoBehaviour
{
    public GameObject LoadingWindow;

    [Space(10)]
    public GameObject NoNetwork;
    public Image LoadBarImage;

    public Animator BlackPanel;

    Main mManager;
    float progressLoad = 0;
    bool isContinuing = false;

    private void Start()
    {
        mManager = FindObjectOfType<Main>();

        // isFirstGame is static and survives scene loads, so later loads of this scene skip
        // straight to the main window.
        if(!GlobalData.isFirstGame)
        {
            LoadingWindow.SetActive(false);
            mManager.MainWindow.SetActive(true);
        }
        else
        {
            GlobalData.isFirstGame = false;
        }
    }

    void Update()
    {
        // At 0.5 per second, the bar reaches 0.5 after 1 s and 1 after 2 s.
        progressLoad += Time.deltaTime * 0.5f;
        LoadBarImage.fillAmount = progressLoad;

        InitializeNetwork();
    }

    void InitializeNetwork()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                if(progressLoad >= 0.5f)
                    NoNetwork.SetActive(true);
                break;

            case NetworkReachability.ReachableViaCarrierDataNetwork:
                if (progressLoad >= 1 && !isContinuing)
                {
                    // Update keeps calling this every frame, and this flag keeps the coroutine
                    // from starting again.
                    isContinuing = true;
                    StartCoroutine(ContinueGameCorountine());
                }
                break;

            case NetworkReachability.ReachableViaLocalAreaNetwork:
                if (progressLoad >= 1 && !isContinuing)
                {
                    isContinuing = true;
                    StartCoroutine(ContinueGameCorountine());
                }
                break;
        }
    }

    IEnumerator ContinueGameCorountine()
    {
        BlackPanel.Play("Close");
        yield return new WaitForSeconds(0.5f);
        BlackPanel.Play("Open");

        LoadingWindow.SetActive(false);

        // Started on Main, so the coroutine runs under Main's lifetime rather than this object's.
        mManager.StartCoroutine(mManager.StartDaysCorountine());

        // Only stage 0, step 0 shows a message. Stages 1 and 2 do nothing, yet isFirstStart is
        // cleared in every case.
        if (GlobalData.isFirstStart == 1)
        {
            switch (GlobalData.TutorialStage)
            {
                case 0:
                    if (GlobalData.Tutorial_step == 0)
                    {
                        mManager.MainWindow.SetActive(true);
                        FindObjectOfType<TutorialManager>().ShowMessage("Welcome to the battle Royale, begginer! Let's start mastering the game! Press the button 'Play'", .5f);
                    }
                    break;
                case 1:
                    break;
                case 2:
                    break;
            }
            GlobalData.isFirstStart = 0;
            PlayerPrefs.SetInt("isFirstStart", GlobalData.isFirstStart);
        }
    }

    public void RestartButton()
    {
        StartCoroutine(RestartLoad());
    }

    IEnumerator RestartLoad()
    {
        BlackPanel.Play("Close");
        // The 0.4 s wait lets the close animation play before the scene reloads.
        yield return new WaitForSeconds(.4f);

        // The reloaded scene is a first load again, so it runs the network check once more.
        GlobalData.isFirstGame = true;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
