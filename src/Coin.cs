using UnityEngine;

public class Coin : MonoBehaviour {


    private Transform mplayer;
    private bool isCollected;
    public Transform coinsCollectionPoint;
    private Vector3 myPosition;
    private bool isScheduledToRemove;

    void Awake()
    {
        mplayer = GameObject.FindGameObjectWithTag("Player").transform;
        coinsCollectionPoint = GameObject.FindGameObjectWithTag("coinPoint").transform;

        // Local position is captured once so a pooled coin pulled away by the magnet returns to
        // its slot in the tile each time it is re-enabled.
        myPosition = transform.localPosition;
    }
    

	// Use this for initialization
	void OnEnable () {

        //Initialize all local variables before happening anything
        this.gameObject.tag = "coins";
        isCollected = false;
        transform.localPosition = myPosition;
        
    }
	
	// Update is called once per frame
	void Update () {

        //If the magnet power up is activated
        if (GameManager.getInstance.isMagnetActivated && isCollected == false) 
        {
            //And the distance between Player and the Coin is very close
            if(Vector3.Distance(transform.position, mplayer.position) < 35)   
            {
                //Move towards the Player
                transform.position = Vector3.MoveTowards(transform.position, mplayer.position, 3.5f);

            }
        }

        //If the coin is collected and hitted by the player with dash/nos animation
        //then we need to disable this object
        if(isCollected && isScheduledToRemove)
        {
            // Clearing the flag first means DisableThisObject, and so CollectCoin, runs once per
            // pickup even though Update keeps running until the object is disabled.
            isScheduledToRemove = false;
            Invoke("DisableThisObject", 0.0f);
        }
       
	}

    private void DisableThisObject()
    {
        this.gameObject.SetActive(false);
        // Coins are counted only here, so coins switched off by non-player triggers never add to
        // the totals.
        GameManager.getInstance.CollectCoin();
    }



    // Check for collision
    private void OnTriggerEnter(Collider other)
    {

        //Check when the other gameobject hits this gameobject
        if (other.gameObject.tag ==  "Player")
        {
            AudioManager.getInstance.PlayEffect(SOUNDEFFECT.COINPICKUP);
            isCollected = true;
            isScheduledToRemove = true;
        }
        else
        {
            // Any other trigger removes the coin without counting it.
            isCollected = false;
            this.gameObject.SetActive(false);
        }
    }
}
