// The start: builds level S1-1, then plays lines "<frames> [Axis=value] [Button]..." from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    public static void Main()
    {
        // Saved data goes to a save folder beside the program; this is set before the level is
        // built or loaded.
        Host.SetPersistentDataPath(Path.Combine(AppContext.BaseDirectory, "save"));
        Level.Setup();
        Host.LoadScene("S1-1");
        // True while the door was in Escape3 on the previous frame, so NextLevel runs once when
        // that state is entered, not on every frame it lasts.
        bool escaping = false;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines, and lines whose first word starts with #, are skipped without running a
            // frame or printing status.
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            List<string> axes = new List<string>(), buttons = new List<string>();
            for (int i = 1; i < words.Length; i++)
            {
                // A word with exactly one = is an axis: "30 Horizontal=1 Jump" holds Horizontal at
                // 1 and Jump down for 30 frames. float.Parse throws on a bad number, and any other
                // word is pressed as a button.
                string[] axis = words[i].Split('=');
                if (axis.Length == 2) { Host.SetAxis(axis[0], float.Parse(axis[1])); axes.Add(axis[0]); }
                else { Host.Press(words[i]); buttons.Add(words[i]); }
            }
            // A count of 0 or less runs no frame, but inputs are still reset and status is
            // printed; int.Parse throws if the first word is not a number.
            for (int i = int.Parse(words[0]); i > 0; i--)
            {
                Host.Frame();
                // Animation events at the end of clips, called as Unity's Animator would: the escape door's
                // "Escape3" calls NextLevel; the loading screen's "Enter" lets the next scene activate.
                EscapeDoor door = EscapeDoor.GetInstance();
                bool inEscape3 = door && door.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Escape3");
                if (inEscape3 && !escaping) door.NextLevel();
                escaping = inEscape3;
                // This is checked on every frame, so EnterNextScene is called again on each frame
                // the transition stays in TRANSITION.
                if (TransitionScene.GetInstance() && TransitionScene.GetInstance().GetTransitionState() == TransitionScene.TransitionState.TRANSITION)
                    TransitionScene.GetInstance().EnterNextScene();
            }
            // Inputs last only for their own line: axes go back to 0 and buttons are released, so
            // the next line starts from no input.
            foreach (string axis in axes) Host.SetAxis(axis, 0f);
            foreach (string button in buttons) Host.Release(button);
            Status();
        }
    }

    static void Status()
    {
        // Only the first prisoner found is reported.
        Prisoner prisoner = UnityEngine.Object.FindObjectOfType<Prisoner>();
        LevelManager level = LevelManager.GetInstance();
        // Positions print with two decimals. The deaths and rescued part is left out when no
        // LevelManager exists.
        Console.WriteLine("== frame " + Time.frameCount + ", scene " + SceneManager.GetActiveScene().name
            + (prisoner ? string.Format(", prisoner at ({0:0.00}, {1:0.00}) {2}", prisoner.transform.position.x, prisoner.transform.position.y, prisoner.GetCurrentState()) : ", no prisoner")
            + (level ? ", deaths " + level.Get_deathCount() + ", rescued " + level.rescuedCount : "")
            + ", corpses " + UnityEngine.Object.FindObjectsOfType<Corpse>().Length);
    }
}
