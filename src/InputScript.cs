/*
 * Turns each frame's keyboard and joystick input into notes. A press on lanes 1 to 7 spawns a note
 * through AddKey and passes it to CheckAnswer on the SongObject's SongScript, while scratch input
 * calls AddScratch. SetInputType points h at one of two button tables and highlights the matching
 * UI button; Start calls it before any Update reads h.
 */
using System.Collections;
using UnityEngine;

public class InputScript : LaneScript {
    private float seconds;
    private float lastYAxis;
    private float lastXAxis;
    private int lastAxisDir;
    public GameObject premiumButton;
    public GameObject normalButton;

    private string inputType;

    //配列
    private ArrayList axis = new ArrayList();
    private ArrayList axisR = new ArrayList();
    /// <summary>
    /// Active button table, either hp or hn; it stays null until SetInputType runs, and Update
    /// casts its entries to KeyCode.
    /// </summary>
    private Hashtable h;
    /// <summary>
    /// Premium layout: lanes 1 to 7 map in order to joystick buttons 0 to 6.
    /// </summary>
    private Hashtable hp = new Hashtable() {
        ["1"] = KeyCode.JoystickButton0,
        ["2"] = KeyCode.JoystickButton1,
        ["3"] = KeyCode.JoystickButton2,
        ["4"] = KeyCode.JoystickButton3,
        ["5"] = KeyCode.JoystickButton4,
        ["6"] = KeyCode.JoystickButton5,
        ["7"] = KeyCode.JoystickButton6,
        ["start"] = KeyCode.JoystickButton8,
        ["select"] = KeyCode.JoystickButton9
    };

    /// <summary>
    /// Normal layout: a different lane-to-button order from hp, with start and select the same in
    /// both tables.
    /// </summary>
    private Hashtable hn = new Hashtable() {
        ["1"] = KeyCode.JoystickButton2,
        ["2"] = KeyCode.JoystickButton6,
        ["3"] = KeyCode.JoystickButton1,
        ["4"] = KeyCode.JoystickButton7,
        ["5"] = KeyCode.JoystickButton0,
        ["6"] = KeyCode.JoystickButton4,
        ["7"] = KeyCode.JoystickButton19,
        ["start"] = KeyCode.JoystickButton8,
        ["select"] = KeyCode.JoystickButton9
    };

    // Start is called before the first frame update
    void Start() {
        // This also requires premiumButton and normalButton to be assigned, since SetInputType
        // recolours both.
        SetInputType("normal");
        var cam = Camera.main;
        viewportTop = -cam.ScreenToWorldPoint(new Vector3(0, 0, 0)).y;
        lanes = laneContainer.transform.Find("Lanes").gameObject;
        // Seeding the last axis values keeps a stick already held at startup from counting as a
        // new move on the first frame.
        lastYAxis = Input.GetAxis("CustomVer");
        lastXAxis = Input.GetAxis("CustomHol");
    }

    // Update is called once per frame
    void Update() {
        seconds += Time.deltaTime;

        //1－7のキー
        ArrayList inputedKeyList = new ArrayList();
        for(int i = 1; i <= 7; i++) {
            // The table is keyed by strings, so the loop index is converted; for example, i = 3
            // looks up "3".
            var keyCode = (KeyCode)h[i.ToString()];
            if(Input.GetKeyDown(keyCode)) {
                GameObject note = AddKey(i);
                inputedKeyList.Add(i.ToString());
                SongScript song = GameObject.Find("SongObject").GetComponent<SongScript>();
                song.CheckAnswer(i, note);
            }
        }
        //optionやselectは譜面表示には関係ないので処理しない
        foreach(string key in new ArrayList(){"start", "select"}) {
            var keyCode = (KeyCode)h[key];
            if(Input.GetKeyDown(keyCode)) {
                inputedKeyList.Add(key);
            }
        }

        //premiumはキーコンフィグに関わらず、hashのままにする
        if(inputType == "premium") {
            if (Input.GetKeyDown (KeyCode.Q) || Input.GetKeyDown (KeyCode.W)){
                AddScratch();
            }
        }else{
            // In the normal layout the horizontal axis also acts as lane 7. It fires only on a
            // frame where the value changed and is -1, so holding the stick at -1 triggers once.
            if(lastXAxis != Input.GetAxis ("CustomHol")) {
                if(Input.GetAxis ("CustomHol") == -1) {
                    int keyNum = 7;
                    GameObject note = AddKey(keyNum);
                    inputedKeyList.Add(keyNum.ToString());
                    GameObject.Find("SongObject").GetComponent<SongScript>().CheckAnswer(keyNum, note);
                }
            }
            lastXAxis = Input.GetAxis ("CustomHol");

            if(lastYAxis != Input.GetAxis ("CustomVer")){
                // Unlike lastXAxis, lastYAxis is only updated when a scratch fires, so later
                // frames compare against the last value that triggered one.
                if(Input.GetAxisRaw("CustomVer") == 1 || Input.GetAxisRaw("CustomVer") == -0.5)
                {
                    lastYAxis = Input.GetAxis("CustomVer");
                    AddScratch();
                }
            }
        }
    }

    public void SetInputType(string type){
        inputType = type;
        if(inputType == "premium"){
            h = hp;
            premiumButton.GetComponent<UnityEngine.UI.Image>().color = Color.red;
            normalButton.GetComponent<UnityEngine.UI.Image>().color = Color.white;
        }else{
            h = hn;
            normalButton.GetComponent<UnityEngine.UI.Image>().color = Color.red;
            premiumButton.GetComponent<UnityEngine.UI.Image>().color = Color.white;
        }
    }
}
