/*
 * Fronts a native mediation object for interstitials and rewarded videos, and passes
 * rewarded-video results on to static delegates. It also handles Google Play Games sign-in and
 * leaderboards, and shares a screenshot through an Android send intent. Start initializes and
 * activates the Play Games platform before it tries to sign in. The isSignedInToPlayGames flag,
 * set by the sign-in path, decides whether the leaderboard UI opens. Sharing runs as a coroutine
 * that captures the screen, waits until the image file exists, and then builds the intent.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

using System;
using System.Collections;


public class AdsManager : MonoBehaviour
{
	/// <summary>
	/// Static listeners for rewarded-video results; null means nobody is listening, and being
	/// static they stay assigned regardless of which instance is live.
	/// </summary>
	public static RewardVideoAction OnCompleteRewardVideo = null;
	public static RewardVideoAction OnFailedRewardedVideo;

	public string gameTitle;
	public string socialMessage;

	void OnEnable()
	{

	}
	void OnDisable()
	{

	}

	private static AdsManager _instance;

	/// <summary>
	/// Returns the cached instance, else searches the scene, and as a last resort creates a hidden
	/// GameObject flagged HideAndDontSave so it is neither shown in the hierarchy nor saved.
	/// </summary>
	public static AdsManager getInstance
	{
		get
		{

			if (_instance == null)
			{
				_instance = FindObjectOfType<AdsManager>();
				if (_instance == null)
				{
					_instance = new GameObject().AddComponent<AdsManager>();
					_instance.gameObject.hideFlags = HideFlags.HideAndDontSave;
				}
			}
			return _instance;
		}
	}

	void Awake()
	{
		// Overwrites any cached instance, so the most recently awakened copy becomes the one
		// getInstance returns.
		_instance = this;
	}
	// Use this for initialization
	void Start()
	{

		// Order matters: the platform must be configured and activated before
		// PlayGamesPlatform.Instance is used to authenticate.
		InitializePlayGameServices();
		SignInToPlayGamesServices();

	}


	public void ShowGameOverInterstitial()
	{
		NativeMediation.getInstance.ShowInterstitialAd();
	}

	public void ShowCrosspromotionInterstitial()
	{
		NativeMediation.getInstance.ShowChartboostCrossPromotionInterstitial();
	}

	public void ShowRewardedVideo()
	{
		NativeMediation.getInstance.ShowRewardedVideo();
	}

	/// <summary>
	/// Calls the matching static delegate only if one is assigned, so a result with no listener
	/// does nothing.
	/// </summary>
	public void OnCompleteRewardedVideoEvent()
	{
		if (OnCompleteRewardVideo != null)
		{

			OnCompleteRewardVideo();
		}
	}

	public void OnFailedRewardedVideoEvent()
	{
		if (OnFailedRewardedVideo != null)
		{

			OnFailedRewardedVideo();
		}
	}

	public delegate void RewardVideoAction();

	#region GooglePlayGamesServices
	public bool isSignedInToPlayGames;
	private void InitializePlayGameServices()
	{

		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

		PlayGamesPlatform.DebugLogEnabled = true;

		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();

	}

	private void SignInCallback(bool success)
	{
		// A failed attempt sets the flag back to false.
		isSignedInToPlayGames = success;
	}

	public void SignInToPlayGamesServices()
	{
		if (PlayGamesPlatform.Instance.localUser.authenticated == false)
		{
			PlayGamesPlatform.Instance.Authenticate(SignInCallback, true);
		}
		else
		{
			// Signed in before this scene was loaded, so no callback comes.
			isSignedInToPlayGames = true;
		}
	}

	#region GameLeaderboards
	public void ShowPlayGameLeaderboards()
	{
		// When not signed in, a call only starts sign-in, and the leaderboard opens on a later
		// call once the flag is set.
		if (isSignedInToPlayGames == false)
		{
			SignInToPlayGamesServices();
		}
		else
		{
			PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
		}
	}

	public void PostScoreToGooglePlayLeaderboards(int score)
	{
		// Reports only for an authenticated user and ignores the report's success value, so a
		// score posted while signed out is not kept.
		if (PlayGamesPlatform.Instance.localUser.authenticated)
		{
			PlayGamesPlatform.Instance.ReportScore(score, "YOUR_LEADERBOARD_ID", (bool success) =>
			{
			});
		}
	}
    #endregion
    #endregion


    public void ShareScreenshot()
    {

        // The shared text is the social message, a newline, and a store link built from the
        // application identifier.
        StartCoroutine(ShareScreenshotWithText(socialMessage + "\n https://play.google.com/store/apps/details?id=" + Application.identifier));

    }

    private IEnumerator ShareScreenshotWithText(string text)
    {
        // A timestamp down to the second gives each capture its own filename unless two captures
        // fall in the same second.
        string filename = "ExampleStudio" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".png";

        string imagePath = Application.persistentDataPath + "/" + filename;
        ScreenCapture.CaptureScreenshot(filename);
        // The capture is written at the end of the frame, so the share waits for the file.
        while (!System.IO.File.Exists(imagePath))
            yield return null;
        // The url argument is passed empty and Share never reads it; gameTitle becomes the chooser
        // title.
        Share(text, imagePath, "", gameTitle);


    }

    private void Share(string shareText,string imagePath, string url, string subject = "")
    {

            // Builds an ACTION_SEND intent carrying the PNG as EXTRA_STREAM through a file URI and
            // the text as EXTRA_TEXT. It wraps the intent in a chooser titled by subject and
            // starts it from Unity's current activity.
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("setType", "image/png");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);

            currentActivity.Call("startActivity", chooser);
        

    }
}
