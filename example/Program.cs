// Does the engine's part: puts Boot into an empty scene, runs the player loop and takes the
// player's hands from standard input: click NAME, type NAME TEXT, key NAME, wait SECONDS.
using System;
using System.Collections.Generic;
using System.Linq;
using Battle_Royale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs the game headless from a text script. Main spawns Boot, runs one frame and prints a
/// baseline. It then reads one command per line, hands it to Do and prints the scene's changes
/// after each command. Do drives the game through the same calls the UI uses: pointer events for
/// click, the field's text and end-edit for type. Print keeps the previous set of object paths in
/// shown, so each call reports only what changed since the last one.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Adding the component runs Boot's Awake at once, so all of Boot's static parts exist
        // before the first frame.
        new GameObject("Boot").AddComponent<Boot>();
        Player.Frame(1f / 60);
        // The first Print has no earlier set to compare, so it only stores paths and lists texts.
        Print();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splitting into at most three parts keeps spaces inside TEXT, so "type Nick big boss"
            // sets "big boss".
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            // Lines with fewer than two words are skipped without echo or print.
            if (words.Length < 2)
                continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                Do(words);
            }
            catch (Exception e)
            {
                // An exception only prints its message; the loop continues and Print still runs.
                Console.WriteLine("Error: " + e.Message);
            }
            Print();
        }
    }

    private static void Do(string[] words)
    {
        // Only click and type look up an object, and GameObject.Find sees only active objects by
        // name.
        GameObject target = words[0] == "click" || words[0] == "type" ? GameObject.Find(words[1]) : null;
        switch (words[0])
        {
            case "click" when target != null:
                // Down is sent before click, so a ButtonAdvanced raises OnDown and then OnClick,
                // as a real tap would.
                var pointer = new PointerEventData();
                ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerDownHandler);
                ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerClickHandler);
                break;
            case "type" when target != null:
                var field = target.GetComponent<InputField>();
                field.text = words.Length > 2 ? words[2] : string.Empty;
                // Invoking onEndEdit by hand runs listeners as if the user had finished editing.
                field.onEndEdit.Invoke(field.text);
                break;
            case "key":
                Input.Release(Enum.Parse<KeyCode>(words[1]));
                break;
            case "wait":
                // Invariant culture makes "wait 1.5" mean 1.5 seconds whatever the machine's
                // locale.
                Player.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                // Returning skips the extra frame below.
                return;
            default:
                // Reached by an unknown command, or by click or type when no active object has
                // that name.
                Console.WriteLine("Nothing active is named " + words[1]);
                break;
        }
        Player.Frame(1f / 60);
    }

    /// <summary>
    /// Null until the first Print.
    /// </summary>
    private static HashSet<string> shown;

    /// <summary>Prints what was shown and hidden since the last print, then the active texts.</summary>
    private static void Print()
    {
        var now = UnityEngine.Object.FindObjectsOfType<Transform>().Select(Path).ToHashSet();
        if (shown != null)
        {
            // A path is dropped when an ancestor also just appeared, so a new screen prints once
            // and not once per child.
            foreach (string p in now.Except(shown).Where(p => !now.Except(shown).Any(q => p.StartsWith(q + "/"))))
                Console.WriteLine("shown: " + p);
            foreach (string p in shown.Except(now).Where(p => !shown.Except(now).Any(q => p.StartsWith(q + "/"))))
                Console.WriteLine("hidden: " + p);
        }
        shown = now;
        // Empty texts are skipped, and line breaks print as " / " so each text stays on one line.
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != string.Empty))
            Console.WriteLine(Path(text.transform) + ": " + text.text.Replace("\n", " / "));
        foreach (InputField field in UnityEngine.Object.FindObjectsOfType<InputField>())
            Console.WriteLine(Path(field.transform) + ": [" + field.text + "]");
    }

    /// <summary>
    /// Recurses up the parents, e.g. a Text under UIRoot/UIMain prints as UIRoot/UIMain/Text.
    /// </summary>
    private static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
