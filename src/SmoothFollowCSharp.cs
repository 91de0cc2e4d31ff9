using UnityEngine;

public class SmoothFollowCSharp : MonoBehaviour {

    //Set by the ramp hurdles: the camera follows the player's height only on a ramp
    public static bool followYAxis;
    public Transform target;
    private Vector3 offset;

    void Start()
    {
        offset = transform.position - target.position;
    }

    void LateUpdate()
    {
        float y = followYAxis ? target.position.y + offset.y : transform.position.y;
        transform.position = new Vector3(target.position.x + offset.x, y, target.position.z + offset.z);
    }
}
