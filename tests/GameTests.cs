/*
 * Exercises the player end to end: each test writes a chart into a fresh temporary NoteSets
 * folder, rebuilds the scene on it and feeds frames as the program's input lines. The assertions
 * then read the scene back: lane children's y positions and sprite colours, button colours and the
 * task count text. Because BuildScene clears the one static scene and the axis table, each Play
 * starts from an empty scene, but tests must not overlap.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One class, so that the tests, which share the engine's one scene, run one after another.
public class GameTests
{
    // Lanes 1 and 6 at 8 form the first chord, lanes 2 and 7 at 12 the second, lane 5 at 16 the last
    // (object "0Z", base 36); background sound (01), BPM (03), scratch (16) and channel 10 are no lane notes.
    const string Chart = "#PLAYER 1\r\n#TITLE test\r\n\r\n#00111:0100\r\n#00118:01000000\r\n"
                         + "#00112:00000100\r\n#00119:0001\r\n#00215:0Z\r\n"
                         + "#00101:01000200\r\n#00103:78\r\n#00116:01\r\n#00110:01\r\n";

    // Builds the program's scene on a chart of its own and runs the first frame, then the given ones.
    static InputScript Play(string chart, params string[] frames)
    {
        // A new folder per call holds only this test's chart, so no chart from an earlier test can
        // be loaded.
        var dataPath = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(dataPath + "/NoteSets");
        File.WriteAllText(dataPath + "/NoteSets/test.bms", chart);
        InputScript input = Program.BuildScene(dataPath);
        // The empty first frame lets every behaviour receive Start, which lays out the chart,
        // before any key goes down.
        foreach(string frame in frames.Prepend("")) {
            Program.RunFrame(input, frame);
        }
        return input;
    }

    /// <summary>
    /// Enumerating a Transform walks a copy of its children, in the order they were parented.
    /// </summary>
    static List<Transform> Notes(string lane) => GameObject.Find(lane).transform.Cast<Transform>().ToList();

    static Color ColorOf(Transform note) => note.GetComponent<SpriteRenderer>().color;

    static Color ButtonColor(string button) => GameObject.Find(button).GetComponent<Image>().color;

    static string TaskCount() => GameObject.Find("TaskCount").GetComponent<Text>().text;

    [Fact]
    public void StartLaysOutTheChartOnItsLanes()
    {
        Play(Chart);

        Assert.Equal("1", TaskCount());
        var layout = GameObject.Find("Lanes").transform.Cast<Transform>().Select(lane =>
            lane.gameObject.name + ":" + string.Concat(lane.Cast<Transform>().Select(note => " " + note.position.y)));
        // Lane order follows BuildScene's creation order, LaneS first; each note's y is the chart
        // position from the constant's comment, for example 8 for lanes 1 and 6.
        Assert.Equal(new[] { "LaneS:", "Lane1: 8", "Lane2: 12", "Lane3:", "Lane4:", "Lane5: 16", "Lane6: 8", "Lane7: 12" }, layout);
    }

    [Fact]
    public void LaneButtonHitsTheChordAndAWrongLaneMisses()
    {
        InputScript input = Play(Chart, "JoystickButton2");
        Assert.Equal(Color.green, ColorOf(Notes("Lane1")[0]));
        // The first note after the hit chord sits at y 5, which the falling test starts from.
        Assert.Equal(5, Notes("Lane1")[1].position.y);
        Assert.Equal(Color.white, ColorOf(Notes("Lane1")[1]));

        Program.RunFrame(input, "JoystickButton1");
        Assert.Equal(Color.red, ColorOf(Notes("Lane3").Single()));

        // The chord is still open, so lane 6 hits it.
        Program.RunFrame(input, "JoystickButton4");
        Assert.Equal(Color.green, ColorOf(Notes("Lane6")[0]));
    }

    [Fact]
    public void ClearingTheLastChordLoadsTheNextChart()
    {
        // One note each on lanes 1 and 2 in the first measure, so two hits clear the chart.
        Play("#00111:01\n#00112:0001\n", "JoystickButton2", "JoystickButton6");

        Assert.Equal("2", TaskCount());
        Assert.Equal(new[] { Color.white, Color.white }, Notes("Lane1").Select(ColorOf));
        Assert.Equal(new[] { Color.white, Color.white }, Notes("Lane2").Select(ColorOf));
        Assert.Equal(12, Notes("Lane2")[1].position.y);
    }

    [Fact]
    public void ButtonsSwitchTheControllerMap()
    {
        InputScript input = Play(Chart, "JoystickButton0");
        Assert.Equal(2, Notes("Lane5").Count);

        Program.RunFrame(input, "premium");
        Assert.Equal(Color.red, ButtonColor("PremiumButton"));
        Assert.Equal(Color.white, ButtonColor("NormalButton"));
        Program.RunFrame(input, "JoystickButton0");
        Assert.Equal(2, Notes("Lane1").Count);

        Program.RunFrame(input, "normal");
        Assert.Equal(Color.red, ButtonColor("NormalButton"));
        Assert.Equal(Color.white, ButtonColor("PremiumButton"));
    }

    [Fact]
    public void ScratchIsQOnPremiumAndEachVerticalAxisChangeOnNormal()
    {
        // Axis values persist, so the empty frame sees CustomVer still at 1 and no change.
        InputScript input = Play(Chart, "Q", "CustomVer=1", "");
        Assert.Single(Notes("LaneS"));

        Program.RunFrame(input, "premium");
        Program.RunFrame(input, "Q");
        Assert.Equal(2, Notes("LaneS").Count);
    }

    [Fact]
    public void HorizontalAxisLaneSevenIsCheckedOnNormal()
    {
        // The empty frame keeps CustomHol at -1 and so makes no new change.
        InputScript input = Play("#00119:01\n#00111:0001\n", "CustomHol=-1", "");
        Assert.Equal(Color.green, ColorOf(Notes("Lane7")[0]));
        Assert.Equal(2, Notes("Lane7").Count);

        // The lane-7 chord is cleared, so lane 1 clears the chart.
        Program.RunFrame(input, "JoystickButton2");
        Assert.Equal("2", TaskCount());
    }

    [Fact]
    public void NoteFallsFiveUnitsASecondUntilStopped()
    {
        InputScript input = Play(Chart, "JoystickButton2", "", "");
        Transform note = Notes("Lane1")[1];
        // Two frames at 0.1 s each, at 5 units a second: 5 - 5 * 2 * 0.1 = 4, compared to 3
        // decimals.
        Assert.Equal(5 - 5 * 2 * Program.FrameTime, note.position.y, 3);

        // With is_stop set, a further frame leaves y at 4.
        note.GetComponent<NotesScript>().is_stop = true;
        Program.RunFrame(input, "");
        Assert.Equal(5 - 5 * 2 * Program.FrameTime, note.position.y, 3);
    }
}
