using UnityEngine;

/// <summary>
/// Scrolls a note downward at 5 world units per second from where it started, unless stopped.
/// </summary>
public class NotesScript : MonoBehaviour
{
    private float seconds;
    private float viewportTop;
    private float startY;
    public bool is_stop;

    // Start is called before the first frame update
    void Start()
    {
        seconds = 0f;
        var cam = Camera.main;
        viewportTop = -cam.ScreenToWorldPoint(new Vector3(0, 0, 0)).y;
        startY = transform.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        if(is_stop)return;

        seconds += Time.deltaTime;

        Vector3 tmpPos = transform.position;
        // Position comes from elapsed time, not per-frame steps; after 2 seconds the note sits 10
        // units below startY.
        transform.position = new Vector3(tmpPos.x, startY - seconds*5, tmpPos.z);
    }
}
