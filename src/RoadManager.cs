using UnityEngine;

public class RoadManager : MonoBehaviour {

    static private RoadManager _instance = null;
    static public RoadManager getInstance
    {
        get
        {
            //When we try to access the instance and it's null
            if (_instance == null)
            {
                //we try to find the road manager object in the scene
                _instance = FindObjectOfType<RoadManager>();
            }
            return _instance;
        }
    }

    //The road's patches, laid end to end in this order
    public BuildingsPatch[] patches;
    //Where the next patch is laid
    private float roadEnd;

    void Start()
    {
        DeleteAllTiles();
    }

    void Update()
    {
        //A patch the player has passed moves to the front of the road
        float playerZ = PlayerController.getInstance.transform.position.z;
        foreach (BuildingsPatch patch in patches)
        {
            if (patch.transform.position.z + patch.patchLength < playerZ)
            {
                LayPatch(patch);
            }
        }
    }

    //Enables the patch afresh at the road's end, so its stones turn and its hurdles and coins come back
    private void LayPatch(BuildingsPatch patch)
    {
        patch.gameObject.SetActive(false);
        patch.transform.position = new Vector3(0f, 0f, roadEnd);
        for (int i = 0; i < patch.transform.childCount; i++)
        {
            patch.transform.GetChild(i).gameObject.SetActive(true);
        }
        patch.gameObject.SetActive(true);
        roadEnd += patch.patchLength;
    }

    //Switches off every hurdle, coin row and power-up on the road
    public void ResetAllTiles()
    {
        foreach (Hurdle hurdle in FindObjectsOfType<Hurdle>())
        {
            hurdle.gameObject.SetActive(false);
        }
    }

    //Lays the whole road afresh, starting where the player stands
    public void DeleteAllTiles()
    {
        roadEnd = PlayerController.getInstance.transform.position.z;
        foreach (BuildingsPatch patch in patches)
        {
            LayPatch(patch);
        }
    }
}
