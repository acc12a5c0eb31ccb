/*
 * Spawns key and scratch objects under named child lanes of the lanes object, placing each at the
 * top of the view however far the lanes have scrolled. Subclasses must assign lanes and
 * viewportTop before calling either add method.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaneScript : MonoBehaviour
{
    public GameObject blackKey;
    public GameObject whiteKey;
    public GameObject scratch;
    public GameObject laneContainer;
    protected GameObject lanes;

    protected float viewportTop;

    // Use this for initialization
    void Start ()
    {

    }

    // Update is called once per frame
    void Update ()
    {
    }

    protected GameObject AddKey (int i)
    {
        GameObject prefab;

        // Even lane numbers get the black key and odd ones the white key, so i = 2 puts a black
        // key under "Lane2".
        if (i % 2 == 0) {
            prefab = blackKey;
        } else {
            prefab = whiteKey;
        }
            
        GameObject parent = lanes.transform.Find("Lane" + i).gameObject;
        // Subtracting the lanes' y undoes their scroll: with lanes at y = -500 and viewportTop
        // 300, y becomes 800.
        Vector3 pos = new Vector3(0, -lanes.transform.localPosition.y + viewportTop);
        GameObject obj = (GameObject)Instantiate(prefab, pos,
                                    new Quaternion(), parent.transform);
        // Instantiate took pos as a world position, so it is reapplied here as a position relative
        // to the lane parent.
        obj.transform.localPosition = pos;

        return obj;
    }

    protected GameObject AddScratch ()
    {
        GameObject parent = lanes.transform.Find("LaneS").gameObject;
        Vector3 pos = new Vector3(0, -lanes.transform.localPosition.y + viewportTop);
        GameObject obj = (GameObject)Instantiate(scratch, pos,
                                    new Quaternion(), parent.transform);
        obj.transform.localPosition = pos;

        return obj;
    }
}
