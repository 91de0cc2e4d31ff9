using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContinueHandler : MonoBehaviour {

    public GameObject gameOverUI;
    public Text counterTxt;
    public Text continuePrice;
    public Button continueBtn;
    public Button watchVideo;
    private int count = 3;
    private int price;
    private bool watchingVideo;
    private bool isContinue;
    private Coroutine counterRoutine;


    private void OnCompleteRewardedVideo()
    {
        // The rewarded-video path continues without charging coins.
        isContinue = true;
        ContinueGame();
    }

    private void OnEnable()
    {
        //Initilaize all the local variables before happening any event
        AdsManager.OnCompleteRewardVideo += OnCompleteRewardedVideo;
        // Each subscription is removed in OnDisable, so a hidden panel never reacts to ad
        // callbacks.
        AdsManager.OnFailedRewardedVideo += OnCancelVideo;
        watchingVideo = false;
        isContinue = false;
        // Must match the formula in GameManager.ShowGameOverUI: continueCounter 1 costs 200 coins,
        // 2 costs 400, 3 costs 600.
        price = GameManager.getInstance.continueCounter * 100 * 2;

        //Available coins is lesser than the continue price
        //then we need to enable the rewarded video button
        if (price > PlayerPrefs.GetInt("totalcoins", 0))
        {
            watchVideo.gameObject.SetActive(true);
            continueBtn.gameObject.SetActive(false);
        }
        //Available coins is greater than the continue price, we need to activate the continue button
        else
        {
            watchVideo.gameObject.SetActive(false);
            continueBtn.gameObject.SetActive(true);
        }
        continuePrice.text = price.ToString(); //Display the price over the continue button
        // Each opening gives three one-second ticks before the game-over flow starts.
        count = 3;//Reset the counter
        counterTxt.text = count.ToString();
        // The handle is kept so StopCounter can cancel this exact run.
        counterRoutine = StartCoroutine(Counter());
    }

    private void OnDisable()
    {
        AdsManager.OnCompleteRewardVideo -= OnCompleteRewardedVideo;
        AdsManager.OnFailedRewardedVideo -= OnCancelVideo;
        StopCounter();
    }

    private void StopCounter()
    {
        if (counterRoutine != null)
        {
            StopCoroutine(counterRoutine);
            counterRoutine = null;
        }
    }

    // Use this for initialization
    void Awake()
    {
        continueBtn.onClick.AddListener(OnClickContinue);
        watchVideo.onClick.AddListener(OnClickVideoBtn);
    }
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {

    }

    //A coroutine to refresh the ContinueHandle counter
    IEnumerator Counter()
    {
        //if the continue counter reaches 0, we need to stop all the running funcs
        while (count >0)
        {

            // The wait comes before the check, so the first tick lands one second after the panel
            // opens.
            yield return new WaitForSeconds(1.0f);
            
            //Do not decrement the counter when the rewarded video is playing or continue button is pressed
            if (watchingVideo == false && isContinue == false)
            {
                count--;
                AudioManager.getInstance.PlayEffect(SOUNDEFFECT.COUNTDOWN);//We got to plyed the count down sound effect
                counterTxt.text = count.ToString();
            }

        }

        //If the counter reaches 0, then we need to close the ConitnueHandler GO
        //And de-activate the rewarded video button, but it will be triggered only when the rewarded video is not playing
        if (count < 1 &&  watchingVideo == false && isContinue == false)
        {
            this.gameObject.SetActive(false);
            // The interstitial follows one second later and the game-over view one second after
            // that.
            Invoke("ShowGameOverAd", 1.0f);
        }

        yield return null;
    }
    
    //Show the interstitial ad
    private void ShowGameOverAd()
    {
        //After de - activating the continue, we need to show the Ad
        AdsManager.getInstance.ShowGameOverInterstitial();
        Invoke("ShowGameOverView", 1.0f);
    }

    //After the ad is closed
    private void ShowGameOverView()
    {
        //And finally, we need to enable the GameOverUI
        gameOverUI.SetActive(true);
    }

    //When the continue button is pressd
    void OnClickContinue()
    {
        AudioManager.getInstance.PlayEffect(SOUNDEFFECT.UITAP);
        continueBtn.GetComponent<Animator>().Play("btn_tap");
        //If the deduction of coins is successful
        if (!isContinue && GameManager.getInstance.DeductCoins(price))
        {
            // Set at once so the countdown stops ticking and cannot reach game over during the
            // delay below.
            isContinue = true;
            // The continue is delayed 0.167 s after the tap animation starts.
            Invoke("ContinueGame", 0.167f);
        }
    }

    private void ContinueGame()
    {
        GameManager.getInstance.ContinueGame();
        this.gameObject.SetActive(false);
    }
    void OnClickVideoBtn()
    {
        AudioManager.getInstance.PlayEffect(SOUNDEFFECT.UITAP);
        
        watchVideo.GetComponent<Animator>().Play("btn_tap");
        //Watch ad video to continue the ame
        if (NativeMediation.getInstance.isRewardedVideAvailable)
        {
            watchingVideo = true;
            // The countdown is stopped while the video plays; OnCancelVideo restarts it if the
            // video fails.
            StopCounter();
            AdsManager.getInstance.ShowRewardedVideo();
        }
        else
        {
            NativeMediation.getInstance.ShowNativeToast("Video not available");
        }

    }
    private void OnCancelVideo()
    {
        StopCounter();
        // A failed video gives a fresh three-second countdown rather than resuming the old one.
        count = 3;
        watchingVideo = false;
        counterRoutine = StartCoroutine(Counter());
    }
}
