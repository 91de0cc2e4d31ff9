/*
 * Coordinates a single run: it holds the speed, hurdle spawn time, score, coin count and power-up
 * flags that other scripts read through getInstance. StartGame, RestartGame and ContinueGame set
 * the state to PLAYING and launch ScoreCounter, which ticks every 0.1 seconds to raise the score,
 * ramp the speed and keep the best score. GameOver moves the state to GAMEOVER, which ends that
 * loop, and after a second opens the continue screen. Coins are counted per run and also in the
 * persistent "totalcoins" PlayerPrefs key, which DeductCoins spends from.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {

    static private GameManager _instance = null;
    /// <summary>
    /// Finds the instance lazily with FindObjectOfType on first access, so it is null if no
    /// GameManager exists in the scene.
    /// </summary>
    static public GameManager getInstance
    {
        get
        {
            //When we try to access the instance and it's null
            if(_instance == null)
            {
                //we try to find the game manager object in the scene
                _instance = FindObjectOfType<GameManager>();
            }

            //At this point the instance is not null
            return _instance;
        }
    }

    public ShowToast showToast;
    public GameObject magnetIndicator;
    public GameObject coinsIndicator;
    public GameObject scoreIndicator;

    //Game play objects
    public Text coinsTxt;
    public Text scoreTxt;
    public GameObject gameOverUI;

    //Optional
    public GameObject continueUI;

    /// <summary>
    /// currentGameSpeed starts at gameStartSpeed and gains 5 every 10 seconds up to maxGameSpeed;
    /// with a start of 20 it reaches the cap of 40 after 40 seconds.
    /// </summary>
    public float gameStartSpeed;
    public float maxGameSpeed = 40f;
    public float currentGameSpeed;


    public float minHurdleSpawnTime = 0.5f;
    /// <summary>
    /// Starts at 1.0 and loses 0.1 every 10 seconds, floored at minHurdleSpawnTime, so with the
    /// default 0.5 it bottoms out after 50 seconds.
    /// </summary>
    public float currentspawnTime;

    /// <summary>
    /// Sets the continue price as continueCounter * 2 * 100: 200 coins for the first continue and
    /// 400 for the second.
    /// </summary>
    public int continueCounter = 1;
    public bool isMagnetActivated;
    public bool isDoubleScoreActivated;
    public bool isDoubleCoinsActivated;

    public int score;
    public int coins;
    public int gameDifficulty;
    public bool canSpawnPowerup;
    private float gameTimer;
    private float powerUpTimer;

    public POWERUP lastSpawnedPowerup = POWERUP.NONE;


    public bool isGameOver;
    public GAMESTATE gameState;

    /// <summary>
    /// Puts the scene in the ready state: isGameOver is true and the player's maxSpeed is 0 until
    /// StartGame runs.
    /// </summary>
    void Awake()
    {
        Application.targetFrameRate = 60;

        //Replace any previous instance with this one
        if (_instance != null)
        {
            DestroyImmediate(_instance);
        }
        _instance = this;

        PlayerController.getInstance.maxSpeed = 0f;
        isGameOver = true;
        gameState = GAMESTATE.READYTOSTART;

        //Reset Necassary variables
        score = 0;
        coins = 0;
        coinsTxt.text = coins.ToString();
        scoreTxt.text = score.ToString();
        Application.targetFrameRate = 60;
        isMagnetActivated = false;
        isDoubleCoinsActivated = false;
        isDoubleScoreActivated = false;

        //Deactivate all indicators
        magnetIndicator.SetActive(false);
        scoreIndicator.SetActive(false);
        coinsIndicator.SetActive(false);
    }

    /// <summary>
    /// The speed is written to the player before StartRunning so the run begins at gameStartSpeed.
    /// </summary>
    public void StartGame()
    {
        currentGameSpeed = gameStartSpeed;
        currentspawnTime = 1.0f;
        continueCounter = 1;
        isGameOver = false;
        gameState = GAMESTATE.PLAYING;
        PlayerController.getInstance.maxSpeed = currentGameSpeed;
        PlayerController.getInstance.StartRunning();
        StartCoroutine(ScoreCounter());
        PlayerController.getInstance.currentLane = 1;

        //Reset Necassary variables
        score = 0;
        coins = 0;
        coinsTxt.text = coins.ToString();
        scoreTxt.text = score.ToString();
        isMagnetActivated = false;
        isDoubleCoinsActivated = false;
        isDoubleScoreActivated = false;

        //Deactivate all indicators
        magnetIndicator.SetActive(false);
        scoreIndicator.SetActive(false);
        coinsIndicator.SetActive(false);
    }

    /// <summary>
    /// Keeps the current score, coins and speed so the run resumes where it ended; only the counter
    /// rises, which raises the next continue price.
    /// </summary>
    public void ContinueGame()
    {
        //Delete all active coins, hurdles and powerups from the scene
        RoadManager.getInstance.ResetAllTiles();
        //Start player running
        PlayerController.getInstance.StartRunning();
        //Restart the counters
        continueCounter++;
        isGameOver = false;
        gameState = GAMESTATE.PLAYING;
        PlayerController.getInstance.maxSpeed = currentGameSpeed;
        PlayerController.getInstance.StartRunning();
        StartCoroutine(ScoreCounter());
        PlayerController.getInstance.currentLane = 1;

        coinsTxt.text = coins.ToString();
        scoreTxt.text = score.ToString();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Each tick adds 1 to the score, or 2 under double score, so a second of play adds about 10 or
    /// 20 points.
    /// </summary>
    IEnumerator ScoreCounter()
    {
        gameTimer = 0.0f;
        // The loop checks gameState only here, so after GameOver it can run one more tick before
        // it exits.
        while (gameState== GAMESTATE.PLAYING)
        {
            score++;
            

            if(isDoubleScoreActivated)
            {
                score++;
            }
           
            yield return new WaitForSeconds(0.1f);
            // The text is refreshed after the wait, so it shows the score added at the start of
            // this tick.
            scoreTxt.text = score.ToString();
            gameTimer += 0.1f;
            powerUpTimer += 0.1f;

            //Every 15 seconds
            if (powerUpTimer > 15)
            {
                powerUpTimer = 0;
                canSpawnPowerup = true;
            }

           
            //Check timer
            if (gameTimer >= 10)
            {
                gameTimer = 0f;
                currentGameSpeed += 5f;
                currentspawnTime -= 0.1f;
                // Clamping after the step keeps speed within [gameStartSpeed, maxGameSpeed] and
                // spawn time within [minHurdleSpawnTime, 2].
                currentGameSpeed = Mathf.Clamp(currentGameSpeed, gameStartSpeed, maxGameSpeed);
                currentspawnTime = Mathf.Clamp(currentspawnTime, minHurdleSpawnTime, 2f);
                PlayerController.getInstance.maxSpeed = currentGameSpeed;
            }

            // While the run beats the stored best, every tick saves it again and posts it to the
            // leaderboard.
            if (score > PlayerPrefs.GetInt("bestscore", 0))
            {
                PlayerPrefs.SetInt("bestscore", score);
                //Added leaderboard score;
                AdsManager.getInstance.PostScoreToGooglePlayLeaderboards(score);
            }
        }
    }

    public void RestartGame()
    {
        //Delete all gameobjects from the scene
        RoadManager.getInstance.DeleteAllTiles();

        currentGameSpeed = gameStartSpeed;
        currentspawnTime = 1.0f;
        continueCounter = 1;
        isGameOver = false;
        gameState = GAMESTATE.PLAYING;
        PlayerController.getInstance.maxSpeed = currentGameSpeed;
        PlayerController.getInstance.StartRunning();
        StartCoroutine(ScoreCounter());

        //Reset Necassary variables
        score = 0;
        coins = 0;
        coinsTxt.text = coins.ToString();
        scoreTxt.text = score.ToString();
    }

    public void GameOver()
    {

        StopCoroutine(ScoreCounter());
        isGameOver = true;
        gameState = GAMESTATE.GAMEOVER;

        // The one second delay lets the death animation play before any UI appears.
        Invoke("ShowGameOverUI", 1.0f);

    }

    private void ShowGameOverUI()
    {
        // Uses the same formula as ContinueHandler, so the price shown there matches this check.
        int price = continueCounter * 2 * 100;
        int totalCoins = PlayerPrefs.GetInt("totalcoins", 0);
        if (price <= totalCoins)
        {
            continueUI.SetActive(true);
        }
        else
        {
            // Because isLoaded is set to true, the interstitial branch is not taken and continueUI
            // opens in both cases.
            bool isLoaded = true;
            if (isLoaded)
            {
                continueUI.SetActive(true);
            }
            else
            {
                AdsManager.getInstance.ShowGameOverInterstitial();
                Invoke("EnableGameOverUI", 1.0f);
            }
        }


    }

    private void EnableGameOverUI()
    {
        gameOverUI.SetActive(true);
    }

    /// <summary>
    /// Returns to the ready state without starting ScoreCounter, so the score stays at 0 until a
    /// run begins.
    /// </summary>
    public void InitializeHomeScene()
    {

        //Play idle animation
        PlayerController.getInstance.playerAnimator.PlayAnimation(ANIMATIONS.IDLE);

        continueCounter = 1;
        PlayerController.getInstance.maxSpeed = 0f;
        isGameOver = true;
        gameState = GAMESTATE.READYTOSTART;

        //Reset Necassary variables
        score = 0;
        coins = 0;

        //Protect player position
        PlayerController.getInstance.currentLane = 1;
    }

    public void CollectCoin()
    {
        
        // Under double coins the run count rises by 2, while the persistent total below rises by
        // 1.
        coins++;
        if(isDoubleCoinsActivated)
        {
            coins++;
        }
        coinsTxt.text = coins.ToString();

        //Update Global count
        int coinsCollected = PlayerPrefs.GetInt("totalcoins", 0);
        coinsCollected++;
        PlayerPrefs.SetInt("totalcoins", coinsCollected);
    }

    private void OnDestroy()
    {
        // Flushes the coin total and best score to disk when this object is destroyed.
        PlayerPrefs.Save();
    }

    void DeactivateMagnet()
    {
        isMagnetActivated = false;
        magnetIndicator.SetActive(false);
    }

    void DeactivateDoubleCoins()
    {
        isDoubleCoinsActivated = false;
        coinsIndicator.SetActive(false);
    }

    void DeactivateDoubleScore()
    {
        isDoubleScoreActivated = false;
        scoreIndicator.SetActive(false);
    }

    public void ActivateMagnetPower()
    {
        isMagnetActivated = true;
        // Duration grows one second per stored level above 1: level 1 gives 7 seconds and level 3
        // gives 9 seconds.
        float activeTime = PlayerPrefs.GetInt("magnet", 1) - 1f + 7f;
        // Picking up the same power again starts its time over.
        CancelInvoke("DeactivateMagnet");
        Invoke("DeactivateMagnet", activeTime);
        magnetIndicator.SetActive(true);
    }

    public void ActivateDoubleCoinsPower()
    {
        isDoubleCoinsActivated = true;
        // Same rule with a 5 second base: level 1 lasts 5 seconds and level 2 lasts 6 seconds.
        float activeTime = PlayerPrefs.GetInt("doublecoins", 1) - 1f + 5f;
        CancelInvoke("DeactivateDoubleCoins");
        Invoke("DeactivateDoubleCoins", activeTime);

        coinsIndicator.SetActive(true);
    }

    public void ActivateDoubleScorePower()
    {
        isDoubleScoreActivated = true;
        float activeTime = PlayerPrefs.GetInt("doublescore", 1) - 1f + 5f;
        CancelInvoke("DeactivateDoubleScore");
        Invoke("DeactivateDoubleScore", activeTime);

        scoreIndicator.SetActive(true);
    }

    public bool DeductCoins(int amount)
    {
        int totalCoins = PlayerPrefs.GetInt("totalcoins", 0);
        // An amount equal to the total is allowed and leaves 0; a shortfall returns false, shows a
        // toast and leaves the total unchanged.
        if (totalCoins >= amount)
        {
            totalCoins -= amount;
            PlayerPrefs.SetInt("totalcoins", totalCoins);
        }
        else
        {
            //Display a toast
            showToast.showToastOnUiThread("Not enough coins");
            return false;
        }
        return true;
    }
}
