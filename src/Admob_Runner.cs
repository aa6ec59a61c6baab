/*
 * Drives the mobile ads SDK. Start initializes the SDK with AppId, loads a banner and an
 * interstitial when GlobalData.NoADSPurchaser is 0, and always hooks up and loads the rewarded
 * video. ShowRewardedVideo records which card the reward is for. The reward event only raises
 * isRewardActive; the next Update then hands the reward to a receiver chosen by the active scene
 * and clears the flag. Closing a video loads the next one, each ShowInterstitial call replaces the
 * interstitial, and the ImageADS panel follows the banner's visibility and, in the Game scene, its
 * size.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;
using System;


/// <summary>
/// Attribute that takes a Type; its constructor ignores the argument, so applying it adds only the
/// marker.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type)
    {

    }
}
public class Admob_Runner : MonoBehaviour
{
    /// <summary>
    /// When set, Start replaces the three unit ids below with fixed values before any request uses
    /// them.
    /// </summary>
    public bool isTesting;
    [Space(10)]
    public string AppId;
    public string _bannerId;
    public string _interstitialId;
    public string _videoId;

    [HideInInspector]
    public RectTransform ImageADS, MainCanvas;
    private BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd videoView;
    private GameObject targetCard;
    private DayliReward dayRewardManager;
    /// <summary>
    /// Set by the reward event and cleared by Update once it has run the reward, so several reward
    /// events before the next frame give a single reward.
    /// </summary>
    private bool isRewardActive;
    // Start is called before the first frame update
    void Start()
    {
        if (isTesting)
        {
            _bannerId = "ca-app-pub-3940256099942544/6300978111";
            _interstitialId = "ca-app-pub-3940256099942544/1033173712";
            _videoId = "ca-app-pub-3940256099942544/5224354917";
        }

        MobileAds.SetiOSAppPauseOnBackground(true);
        MobileAds.Initialize(AppId);

        // Must run before any reward arrives, because RewardedVideoManager uses dayRewardManager
        // in the Main scene.
        Init();

        if (GlobalData.NoADSPurchaser==0)
        {
            RequestBanner();
            RequestInterstitial();
        }
        // The rewarded video object is a shared instance, so this runner's handlers are added
        // once here and taken off again in OnDestroy.
        videoView = RewardBasedVideoAd.Instance;
        videoView.OnAdRewarded += VideoHandelReward;
        videoView.OnAdClosed += VideoAdClosed;
        LoadRewardedVideoAd();
        // Runs after RequestBanner, so bannerView exists when the Game scene sizes ImageADS from
        // it.
        SizeBannerManager();
        
    }
    void OnDestroy()
    {
        RewardBasedVideoAd.Instance.OnAdRewarded -= VideoHandelReward;
        RewardBasedVideoAd.Instance.OnAdClosed -= VideoAdClosed;
    }
    void Update()
    {
        if (isRewardActive)
        {
            RewardedVideoManager();
            isRewardActive = false;
        }
    }
    private void Init()
    {
        dayRewardManager = FindObjectOfType<DayliReward>();
    }
    private void RequestBanner()
    {
        bannerView = new BannerView(_bannerId, AdSize.Banner, AdPosition.Bottom);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the banner with the request.
        bannerView.LoadAd(request);
    }
    private void RequestInterstitial()
    {
        interstitial = new InterstitialAd(_interstitialId);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the interstitial with the request
        interstitial.LoadAd(request);
    }
    private void LoadRewardedVideoAd()
    {
        AdRequest videoRequest = new AdRequest.Builder().Build();
        videoView.LoadAd(videoRequest, _videoId);
    }
    /// <summary>
    /// Only raises the flag; the reward itself is granted from Update through RewardedVideoManager.
    /// </summary>
    public void VideoHandelReward(object sender, Reward args)
    {
        isRewardActive = true;
        print("-------------------VIDEO REWARD----------------------");
    }
    public void VideoAdClosed(object sender, EventArgs args)
    {
        // Loading the next video here keeps one ready for the next ShowRewardedVideo call;
        // IsLoaded stays false until it arrives.
        LoadRewardedVideoAd();
        print("-------------------VIDEO CLOSED----------------------");
    }

    public void ShowInterstitial()
    {
        if (GlobalData.NoADSPurchaser==0)
        {
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
            }
            // A fresh interstitial is requested after every call, whether or not one was shown, and
            // the old one is destroyed first.
            interstitial.Destroy();
            RequestInterstitial();
        }
    }
    /// <summary>
    /// With no video loaded nothing happens, and targetCard keeps its old value. A card whose name
    /// is the text "null" sends the reward to the daily reward manager instead of a chest card.
    /// </summary>
    public void ShowRewardedVideo(GameObject card)
    {
        if (videoView.IsLoaded())
        {
            videoView.Show();
            if (card.name != "null")
            {
                targetCard = card;
            }
            else
            {
                targetCard = null;
            }
        }
    }

    /// <summary>
    /// Needs a banner to exist; ImageADS follows whether the banner is shown.
    /// </summary>
    public void BannerManager(bool active)
    {
        if (active)
        {
            bannerView.Show();
            ImageADS.gameObject.SetActive(true);
        }
        else
        {
            bannerView.Hide();
            ImageADS.gameObject.SetActive(false);
        }
    }

    private void RewardedVideoManager()
    {
        // In Main, a null targetCard means the daily-reward video; otherwise the
        // PlaceOfChestManager on the card's grandparent opens the card. Game and Tutorial pass the
        // reward to GameManager, and any other scene drops it.
        switch (SceneManager.GetActiveScene().name)
        {
            case "Main":
                if (targetCard == null)
                    dayRewardManager.VideoEndReward();
                else
                    targetCard.transform.parent.parent.GetComponent<PlaceOfChestManager>().OpenVideoCard();
                break;
            case "Game":
            case "Tutorial":
                FindObjectOfType<GameManager>().isRewardedVideoADS();
                break;
        }
    }

    public void OffADSPurchase()
    {
        ImageADS.gameObject.SetActive(false);
        bannerView.Destroy();

    }

    private void SizeBannerManager()
    {
        if (SceneManager.GetActiveScene().name == "Game")
        {
            if (GlobalData.NoADSPurchaser==0)
            {
                ImageADS.gameObject.SetActive(true);
                if (ImageADS != null)
                {
                    // Converts banner pixels to canvas units. Example: a 320 px banner,
                    // Screen.width 1080 and a canvas 540 wide give a ratio of 2, so the width is
                    // 160. rect.width is a float, so the division is not integer division.
                    ImageADS.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, bannerView.GetWidthInPixels() / (Screen.width / MainCanvas.rect.width));
                    ImageADS.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, bannerView.GetHeightInPixels() / (Screen.height / MainCanvas.rect.height));
                    // Makes the first child square by setting its width to its current height.
                    ImageADS.transform.GetChild(0).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
                        ImageADS.transform.GetChild(0).GetComponent<RectTransform>().rect.height);
                }
            }
            else
                ImageADS.gameObject.SetActive(false);
        }
        else if (bannerView != null) bannerView.Hide();
    }
}
