/*
 * Each time the patch is enabled, it gives every direct child tagged "stone" a random whole-degree
 * yaw from 0 to 359, keeping a fixed 7.5-degree X tilt.
 */
using UnityEngine;

public class BuildingsPatch : MonoBehaviour {

	public float patchLength;
	public PATCHTYPE type;
	private void OnEnable(){
		for (int i = 0; i < transform.childCount; i++) {
			if(transform.GetChild (i).gameObject.tag=="stone"){
				int value = Random.Range (0,360);
				transform.GetChild (i).rotation =  Quaternion.Euler (new Vector3(7.5f,value,0f));
			}
		}
	}

	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}
}
