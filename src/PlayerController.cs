using UnityEngine;

public class PlayerController : MonoBehaviour {

    static private PlayerController _instance = null;
    static public PlayerController getInstance
    {
        get
        {
            //When we try to access the instance and it's null
            if (_instance == null)
            {
                //we try to find the player object in the scene
                _instance = FindObjectOfType<PlayerController>();
            }
            return _instance;
        }
    }

    public PlayerAnimator playerAnimator;
    public float maxSpeed;
    //0 is the left lane, 1 the middle and 2 the right
    public int currentLane = 1;
    public float laneWidth = 3f;
    //How far the player is moved back off a hurdle that killed it
    public float pullBackDistance = 5f;
    private bool isRunning;

    void Update()
    {
        Vector3 position = transform.position;
        if (isRunning)
        {
            position.z += maxSpeed * Time.deltaTime;
        }
        position.x = (currentLane - 1) * laneWidth;
        transform.position = position;
    }

    public void StartRunning()
    {
        isRunning = true;
        playerAnimator.PlayAnimation(ANIMATIONS.RUN);
    }

    public void PullBack()
    {
        isRunning = false;
        transform.position = transform.position - new Vector3(0f, 0f, pullBackDistance);
    }
}
