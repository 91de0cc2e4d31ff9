using UnityEngine;

public class BelowGround : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Follows the player on x and z every frame but keeps its own height.
		transform.position = new Vector3 (PlayerController.getInstance.transform.position.x, transform.position.y, PlayerController.getInstance.transform.position.z);
	}
}
