/*
 * Builds a practice task from a randomly chosen .bms chart. SetTask reads the file, GetCommand
 * turns each lane-note line into stationary notes grouped by position, and the groups are queued
 * in ascending position. CheckAnswer, called with each pressed lane and its spawned note, matches
 * the lane against the first group, colours hits green and misses red, and calls SetTask once all
 * groups are cleared.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class SongScript : LaneScript {
    private int debugIndex = 0;

    List<List<ArrayList>> answer = new List<List<ArrayList>>();
    List<List<ArrayList>> currentAnswer = new List<List<ArrayList>>();
    Hashtable tmpAnswer = new Hashtable();
    List<GameObject> oldNotes = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        var cam = Camera.main;
        viewportTop = -cam.ScreenToWorldPoint(new Vector3(0, 0, 0)).y;
        lanes = laneContainer.transform.Find("Lanes").gameObject;
        SetTask();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetTask(){

        Text t = GameObject.Find("TaskCount").GetComponent<Text>();
        t.text = (int.Parse(t.text)+1).ToString();

        foreach(GameObject note in oldNotes){
            Destroy(note);
        }

        oldNotes.RemoveRange(0, oldNotes.Count);

        tmpAnswer = new Hashtable();
        DirectoryInfo d = new DirectoryInfo(Application.dataPath + "/NoteSets/");
        FileInfo[] Files = d.GetFiles("*.bms", SearchOption.AllDirectories);
        // At least one .bms file must exist under NoteSets or its subfolders, or indexing Files
        // fails.
        int fileIndex = new System.Random().Next(Files.Length);
        FileInfo Fi = Files[fileIndex];

        string fileName, strInput;
        fileName = Fi.FullName;
        using (StreamReader sr = new StreamReader(fileName, Encoding.UTF8)) {
            strInput = sr.ReadToEnd();
        }
        string[] lines = strInput.Split('\n');
        foreach(string line in lines) {
            if(line == string.Empty) continue;
            if(line.ToCharArray()[0] == '#') {
                // Trim strips the trailing carriage return of CRLF files, which the regex's (.*)
                // would otherwise capture into the slot data.
                string cmds = line.Trim();
                GetCommand(cmds);
            }
        }

        // Keys are note positions as floats, so sorting puts the groups in chart order, earliest
        // first, which is the order CheckAnswer consumes them in.
        ArrayList keys = new ArrayList(tmpAnswer.Keys);
        keys.Sort();
        foreach (var key in keys)
        {
            answer.Add((List<ArrayList>)tmpAnswer[key]);
        }
        currentAnswer = answer;
    }

    public void CheckAnswer(int keyNum, GameObject note){
        // Only the earliest remaining group can be answered; a lane that appears only in a later
        // group counts as a miss.
        List<ArrayList> answers = currentAnswer[0];

        GameObject obj = null;

        foreach(ArrayList tmpList in answers){
             if((int)tmpList[0] == keyNum){
                obj = (GameObject)tmpList[1];
                obj.GetComponent<SpriteRenderer>().color = Color.green;
                oldNotes.Add(obj);
                answers.Remove(tmpList);
                break;
            }
        }

        if(obj == null){
            note.GetComponent<SpriteRenderer>().color = Color.red;
        }

        // Once every note of a group has been hit, the group is dropped and the next one becomes
        // currentAnswer[0].
        if(answers.Count <= 0){
            currentAnswer.Remove(answers);
        }

        if(currentAnswer.Count <= 0){
            SetTask();
        }
    }

    private int GetCommand(string s){
        string[] header = {"PLAYER", "GENRE", "TITLE", "ARTIST", "BPM", "MIDIFILE", "PLAYLEVEL", "RANK", "VOLWAV", "TOTAL", "StageFile"};

        for(int i = 0; i < header.Length; i++){
            if(s.IndexOf(header[i]) >= 1){
                return i;
            }
        }

        // Captures a three-digit measure, a two-digit channel and the slot data; for example,
        // "#00111:0100" gives measure 1, channel 11 and data "0100".
        Regex r = new Regex(@"#(\d{3})(\d{2}):(.*)");
        Match m = r.Match(s);
        if(m.Success){
            int meas = int.Parse(m.Groups[1].ToString());
            int ch = int.Parse(m.Groups[2].ToString());
            // Only the key channels 11-15, 18 and 19 are lane notes; background sound, BPM, scratch
            // (16) and the other channels are skipped.
            if(ch < 11 || ch > 19 || ch == 16 || ch == 17) return -1;
            var commands = m.Groups[3].ToString().ToCharArray();
            float lineLength = 8;
            // Each measure is 8 units long and is split evenly among its two-character slots. For
            // "0100" there are 2 slots, so cLength = 4, and slot 0 sits at 1*8+0 = 8.
            float cLength = lineLength / (commands.Length/2);
            for(int i=0;i<commands.Length/2;i++){
                StringBuilder sb = new StringBuilder();
                sb.Append(commands[i*2]);
                sb.Append(commands[i*2+1]);
                // Slots hold base-36 object numbers such as "0Z"; only "00" means no note.
                if(sb.ToString() != "00")
                {
                    int keyNum = (ch%10);
                    // Channels 11 to 15 give lanes 1 to 5, and channels 18 and 19 give lanes 6 and
                    // 7.
                    if(keyNum >= 8) keyNum = keyNum - 2;
                    float length = meas * lineLength + cLength*i;
                    GameObject note = AddKey(keyNum);
                    note.transform.localPosition = new Vector3(0, length);
                    // Notes at the same position, even from different channels, share one list and
                    // form a chord whose notes must all be hit.
                    if(tmpAnswer[length] == null){
                        tmpAnswer[length] = new List<ArrayList>();
                    }
                    List<ArrayList> tmpList = (List<ArrayList>)tmpAnswer[length];

                    tmpList.Add(new ArrayList(){keyNum, note});
                }
            }
            return -1;
        }

        return -2;
    }


    GameObject AddKey(int i, float len){
        GameObject obj;

        // Even lanes use blackKey and odd lanes use whiteKey. The x position is (i + 3) * 1.5, so
        // lane 1 lands at 6, and len raises y above -(viewportTop/2).
        if(i % 2 == 0) {
            obj = blackKey;
        } else {
            obj = whiteKey;
        }

        GameObject notes = Instantiate(obj, new Vector3((i + 3) * 1.5f, -(viewportTop/2) + len), new Quaternion());
        notes.GetComponent<NotesScript>().is_stop = true;

        return notes;
    }
}
