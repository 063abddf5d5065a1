/*
 * Builds the narrator and the typewriter by hand in a level scene and samples, frame by frame,
 * what the typewriter's Text shows. The first test records each new non-empty text and compares
 * the list with every prefix of each expected line, so a skipped, repeated or out-of-order
 * character fails it. The second test builds the scene with Level.Systems, rewinds through
 * TimeManager's load mode to a point before a picture, and checks that typing resumes from the
 * rewound text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J16: the level's narrator script (Narrator/S1-1 Narrator.xml) is typed out a character at a time, line after line, and
// rewinds with time.
public class NarratorTests
{
    [Fact]
    public void LevelLinesAreTypedOutInOrder()
    {
        Host.Reset();
        Text text = null;
        Host.AddScene("S1-1", () =>
        {
            new GameObject("LevelManager").AddComponent<LevelManager>();
            GameObject narrator = new GameObject("NarratorSystem");
            Host.SetField(narrator.AddComponent<NarratorSystem>(), "_timeLog", narrator.AddComponent<NarratorSystemTimeLog>());
            GameObject typewriter = new GameObject("Typewriter");
            TypewriterText typewriterText = typewriter.AddComponent<TypewriterText>();
            TypewriterTextTimeLog timeLog = typewriter.AddComponent<TypewriterTextTimeLog>();
            // The typewriter and its time log point at each other; both fields are set before the
            // scene loads.
            Host.SetField(timeLog, "_typewriterText", typewriterText);
            Host.SetField(typewriterText, "_timeLog", timeLog);
            GameObject textObject = new GameObject("Text");
            textObject.transform.SetParent(typewriter.transform);
            text = textObject.AddComponent<Text>();
            GameObject pictureObject = new GameObject("Picture");
            pictureObject.transform.SetParent(typewriter.transform);
            typewriterText.text = text;
            typewriterText.picture = pictureObject.AddComponent<Image>();
        });
        Host.LoadScene("S1-1");
        NarratorSystem.GetInstance().StartSystem();             // as TransitionScene does when the level runs

        List<string> shown = new List<string>();
        // 700 frames is the bound in which all three lines must finish.
        for (int i = 0; i < 700; i++)
        {
            Host.Frame();
            // A text is recorded only when it differs from the last one recorded, so frames with
            // no new character and the empty gaps between lines add nothing.
            if (text.text != "" && (shown.Count == 0 || shown[shown.Count - 1] != text.text)) shown.Add(text.text);
        }

        List<string> expected = new List<string>();
        // Expands each line into its prefixes: "Wake up." gives "W" through "Wake up.", 8 entries,
        // and with 17 and 8 more the list holds 33.
        foreach (string line in new[] { "Wake up.", "The door is open.", "Get out." })
            for (int n = 1; n <= line.Length; n++) expected.Add(line.Substring(0, n));
        Assert.Equal(expected, shown);
    }

    // Rule: rewinding from a picture back into a line being typed goes on typing that line.
    [Fact]
    public void RewindingFromAPictureBackIntoALineGoesOnTypingIt()
    {
        Host.Reset();
        Host.AddScene("S1-1", Level.Systems);
        Host.LoadScene("S1-1");
        TypewriterText typewriter = TypewriterText.GetInstance();
        // Waits, for at most 200 frames, until three characters are shown, so the rewind target
        // falls inside a line being typed.
        for (int i = 0; i < 200 && typewriter.text.text.Length < 3; i++) Host.Frame();
        typewriter.ShowPicture("Blank", 1);                      // as the narrator shows a picture line
        Host.Frame(10);

        TimeManager.GetInstance().StartLoad();
        Host.Frame(8);                                           // 16 records back: before the picture
        TimeManager.GetInstance().EndLoad();
        string typed = typewriter.text.text;
        Assert.StartsWith("Wa", typed);
        Host.Frame(60);
        // The rewound text must stay a prefix and grow, so typing goes on from where the rewind
        // left it instead of starting over.
        Assert.StartsWith(typed, typewriter.text.text);
        Assert.True(typewriter.text.text.Length > typed.Length);
    }
}
