// Does the part of Unity's scene and player window on the engine stand-in: builds the objects the
// scripts look up, runs one frame for each line of standard input and prints the scene as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public const float FrameTime = 0.1f;

    static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        InputScript input = BuildScene("src");
        string line;
        while((line = Console.ReadLine()) != null) {
            RunFrame(input, line);
            Console.WriteLine(Show());
        }
    }

    /// <summary>
    /// Builds the scene, fills the scripts' fields as the inspector would and points the data folder
    /// (Unity's Assets) at dataPath, which holds NoteSets/.
    /// </summary>
    public static InputScript BuildScene(string dataPath)
    {
        GameObject.scene.Clear();
        Input.axes.Clear();
        Application.dataPath = Path.GetFullPath(dataPath);

        new GameObject("Main Camera").AddComponent<Camera>().transform.localPosition = new Vector3(0, 0, -10);
        var container = new GameObject("LaneContainer");
        var lanes = Child(container, "Lanes", 0);
        Child(lanes, "LaneS", 4.5f);
        for(int i = 1; i <= 7; i++) {
            Child(lanes, "Lane" + i, (i + 3) * 1.5f);
        }
        new GameObject("TaskCount").AddComponent<Text>().text = "0";

        var input = new GameObject("InputObject").AddComponent<InputScript>();
        input.premiumButton = new GameObject("PremiumButton");
        input.premiumButton.AddComponent<Image>();
        input.normalButton = new GameObject("NormalButton");
        input.normalButton.AddComponent<Image>();
        var song = new GameObject("SongObject").AddComponent<SongScript>();

        GameObject whiteKey = Prefab("WhiteKey"), blackKey = Prefab("BlackKey"), scratch = Prefab("Scratch");
        foreach(LaneScript script in new LaneScript[] { input, song }) {
            script.whiteKey = whiteKey;
            script.blackKey = blackKey;
            script.scratch = scratch;
            script.laneContainer = container;
        }
        return input;
    }

    static GameObject Child(GameObject parent, string name, float x)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = new Vector3(x, 0);
        return child;
    }

    // A note prefab; its art is a blank placeholder.
    static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name, false);
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<NotesScript>();
        return prefab;
    }

    /// <summary>
    /// Runs one frame of what the player does in it: KeyCode names pressed, axis values as Name=value,
    /// and the words premium and normal, clicks on those buttons that land at the end of the frame.
    /// </summary>
    public static void RunFrame(InputScript input, string line)
    {
        var clicks = new List<string>();
        foreach(string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
            string[] axis = word.Split('=');
            if(axis.Length == 2) {
                Input.axes[axis[0]] = float.Parse(axis[1], CultureInfo.InvariantCulture);
            }else if(word == "premium" || word == "normal") {
                clicks.Add(word);
            }else{
                Input.keysDown.Add(Enum.Parse<KeyCode>(word));
            }
        }
        Engine.RunFrame(FrameTime);
        foreach(string click in clicks) {
            // The buttons' onClick.
            input.SetInputType(click);
        }
    }

    /// <summary>
    /// The scene as text in place of the renderer: the task count, the buttons' colours, and each
    /// lane's notes as y position and colour.
    /// </summary>
    public static string Show()
    {
        var text = new StringBuilder("TaskCount " + GameObject.Find("TaskCount").GetComponent<Text>().text);
        foreach(string button in new[] { "PremiumButton", "NormalButton" }) {
            text.Append("  " + button + " " + Name(GameObject.Find(button).GetComponent<Image>().color));
        }
        foreach(Transform lane in GameObject.Find("Lanes").transform) {
            text.Append("\n" + lane.gameObject.name + ":");
            foreach(Transform note in lane) {
                text.Append($" {note.position.y:0.##} {Name(note.GetComponent<SpriteRenderer>().color)}");
            }
        }
        return text.ToString();
    }

    static string Name(Color color)
    {
        return color == Color.red ? "red" : color == Color.green ? "green" : "white";
    }
}
