using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverHandler : MonoBehaviour {

    //To deactivate the title UI when the replay button is clicked
    public GameObject 
        titleUI;

    //Display Best Score and Current score when player dies
    public Text gameoverStats;
    
    //Replay and home buttons
    public Button replayBtn;
    public Button homeBtn;


    private void OnEnable()
    {
        // Built on each enable, so the stats show the run that just ended; ScoreCounter has
        // already saved the best score.
        gameoverStats.text = "Coins : " + GameManager.getInstance.coins + "\n" + "Score : " + GameManager.getInstance.score + "\n" + "Best Score : " + PlayerPrefs.GetInt("bestscore", 0);

    }

    void OnClickReplay()
    {
        AudioManager.getInstance.PlayEffect(SOUNDEFFECT.UITAP);
        replayBtn.GetComponent<Animator>().Play("btn_tap");
        // Replay waits 0.167 s after the tap animation starts.
        Invoke("ReplayGame", 0.167f);
    }

    void OnClickHome()
    {
        AudioManager.getInstance.PlayEffect(SOUNDEFFECT.UITAP);
        homeBtn.GetComponent<Animator>().Play("btn_tap");

        Invoke("GotoHome", 0.167f);
    }

    void ReplayGame()
    {
        // The panel is hidden before RestartGame clears the road and restarts scoring.
        this.gameObject.SetActive(false);
        GameManager.getInstance.RestartGame();
    }

    void GotoHome()
    {
        //Disable all UI
        this.gameObject.SetActive(false);
        titleUI.SetActive(true);
        // Reloading scene 0 destroys this scene's objects, and GameManager.OnDestroy saves
        // PlayerPrefs on the way.
        SceneManager.LoadScene(0);

    }
	// Use this for initialization
	void Awake()
    {
        replayBtn.onClick.AddListener(OnClickReplay);
        homeBtn.onClick.AddListener(OnClickHome);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
