using UnityEngine;

public class Hurdle : MonoBehaviour {

    //Mark the Hurdle type in unity editor
    [SerializeField]
    public HURDLTYPE type;
    public float length;
    
    //transfoms in the hurdle for reference support
    public float offset = 10;
    public float yOffset = 1.0f;
    public float xOffset = 1.0f;
    // Use this for initialization
    void Start () {

    }
	
    void OnEnable()
    {
        //To handle duplication of gameobjects, child gameobjects are disabled
        if(type == HURDLTYPE.COINS)
        {
            // Collected coins disable themselves, so a pooled coin row turns all its children back
            // on each time it is reused.
            for(int i =0; i< this.transform.childCount; i++)
            {
                this.transform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }
	// Update is called once per frame
	void Update () {
		
	}

    private void OnTriggerEnter(Collider other)
    {
        //Incase the Hurdle is not Coin
        //then it's a hurdle that isn't power up
        //Player should die here
        if (other.gameObject.tag == "Player")
        {
            if (type != HURDLTYPE.OTHER) // Coins or Hurdle Hit the Player
            {
                // GameOver sets isGameOver at once, so only the first hit ends the run and later
                // triggers during the pull-back do nothing.
                if (!GameManager.getInstance.isGameOver)
                {
                    AudioManager.getInstance.PlayEffect(SOUNDEFFECT.DYING);

                    GameManager.getInstance.GameOver();
                    GameObject player = GameObject.FindGameObjectWithTag("Player");
                    player.GetComponent<PlayerAnimator>().PlayAnimation(ANIMATIONS.DIE);

                    player.GetComponent<PlayerController>().PullBack();
                 
                }
            }
        }

        //For the hurdles tagged with RampStart (Normal Hurdles)
        //Look back on to SmoothFollowC#
        if (gameObject.tag == "rampstart")
        {
            // This tag check runs for any collider that enters, not only the player, and switches
            // the camera's vertical follow on or off.
            SmoothFollowCSharp.followYAxis = true;
        }
        else if (gameObject.tag == "rampend")
        {
            SmoothFollowCSharp.followYAxis = false;
        }
    }
}
