/*
 * Base for the menu tests. Its constructor calls Player.Clear, moves saved preferences to a temp
 * file and wipes it, forgets PlayFab credentials, and captures console output so Log can read what
 * Debug wrote; Dispose puts the console back. Start adds Boot to an empty scene and runs one 60 Hz
 * frame. Click sends pointer-down then click to a named object and runs a frame, and Type sets a
 * field and fires end-edit. Tests run one at a time because all of this is static, process-wide
 * state.
 */
using System;
using System.IO;
using Battle_Royale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game as the example does: Boot in an empty scene, hands through the engine.</summary>
public abstract class Game : IDisposable
{
    private readonly StringWriter log = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected Game()
    {
        Player.Clear();
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "br-tests-prefs.txt");
        PlayerPrefs.DeleteAll();
        PlayFab.PlayFabClientAPI.ForgetAllCredentials();
        Console.SetOut(log);
    }

    public void Dispose() => Console.SetOut(console);

    protected string Log => log.ToString();

    protected static void Start()
    {
        new GameObject("Boot").AddComponent<Boot>();
        Player.Frame(1f / 60);
    }

    /// <summary>Quits and starts again on the same saved preferences.</summary>
    protected static void Restart()
    {
        Player.Clear();
        Start();
    }

    protected static GameObject Find(string name) => GameObject.Find(name);

    protected static void Click(string name)
    {
        var target = Find(name);
        Assert.NotNull(target);
        // Pointer-down goes first, as with a real press, for handlers that react to the press.
        ExecuteEvents.Execute(target, new PointerEventData(), ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(target, new PointerEventData(), ExecuteEvents.pointerClickHandler);
        Player.Frame(1f / 60);
    }

    protected static void Type(string name, string text)
    {
        var field = Find(name).GetComponent<InputField>();
        field.text = text;
        field.onEndEdit.Invoke(field.text);
    }

    /// <summary>
    /// Gives null when the object is absent, but throws if it has no Text.
    /// </summary>
    protected static string TextOf(string name) => Find(name)?.GetComponent<Text>().text;

    protected static void AcceptLicence()
    {
        Click("accept");
        // 1.1 s passes after accepting; the licence test shows that 0.9 s is too short for
        // LicenseAccept to be saved.
        Player.Run(1.1f);
    }
}
