/*
 * Runs the game headless from standard input. Main reads its options, loads saved PlayerPrefs,
 * registers the scene builders and loads the main menu, then passes each input line to
 * Commands.Run until the input ends. Commands turns a line into one of three things: a change to
 * Host's held input, a run of frames, or a direct call on the open scene's script. It finds that
 * script through Host.FindAll and the handler table in Scenes.buttons. Game time moves only on
 * "frames"; every other command acts at once, between frames.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The player's input, one command a line: frames, mouse, key, type, click and show.
/// </summary>
public static class Commands
{
    public static void Run(string line)
    {
        // Empty entries are dropped, so words may be split by several spaces, and a blank line
        // does nothing.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            // A missing argument indexes past words and throws IndexOutOfRangeException, which the
            // catch reports as a bad number; "frames" alone or "mouse 5" both end there.
            switch (words[0])
            {
                case "frames":
                    // Each pass is one 1/30 s frame, so "frames 30" advances one second; a zero or
                    // negative count runs none.
                    for (int n = int.Parse(words[1], CultureInfo.InvariantCulture); n > 0; n--) Host.Frame();
                    break;
                // This guarded case must stay above the plain "mouse" case, which would try to
                // parse "up" as a coordinate.
                case "mouse" when words.Length == 2 && words[1] == "up":
                    Host.mouseButton = false;
                    break;
                case "mouse":
                    Host.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
                    // The button stays down across frames until "mouse up".
                    Host.mouseButton = true;
                    break;
                // The key stays held until "key none"; any other word after "key" falls to the
                // default case.
                case "key" when words.Length == 2 && words[1] == "left":
                    Host.key = KeyCode.LeftArrow;
                    break;
                case "key" when words.Length == 2 && words[1] == "right":
                    Host.key = KeyCode.RightArrow;
                    break;
                case "key" when words.Length == 2 && words[1] == "none":
                    Host.key = KeyCode.None;
                    break;
                case "type":
                    // The text is everything after the command word, inner spaces kept: "type  Ann
                    // Lee" gives "Ann Lee".
                    Type(line.Trim().Substring(4).Trim());
                    break;
                // A bare "click" has no name and falls to the default case.
                case "click" when words.Length >= 2:
                    Click(words[1], words.Length > 2 ? words[2] : null);
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown command: " + line.Trim());
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
        {
            Console.WriteLine("bad number: " + line.Trim());
        }
    }

    /// <summary>Types into the menu's name field, then calls what the field's events are wired to.</summary>
    static void Type(string text)
    {
        MainMenuUIControl menu = Host.FindAll<MainMenuUIControl>().FirstOrDefault();
        if (menu == null)
        {
            Console.WriteLine("there is no name field on this screen");
            return;
        }
        menu.input.text = text;
        menu.InputFieldValueChanged();
        menu.input.GetComponent<PlayerRecord>().SaveName();
    }

    /// <summary>Calls a handler whose button or toggle is on the screen, on its script.</summary>
    static void Click(string name, string arg)
    {
        // Loading a scene destroys the previous scene's roots, so at most one of these two scripts
        // is normally found.
        MonoBehaviour script = Host.FindAll<MainMenuUIControl>().FirstOrDefault();
        script = script ?? Host.FindAll<CubeMananger>().FirstOrDefault();
        // A handler counts only while its mapped object is active in the hierarchy, so
        // "SelectRole" works only while SkinPanel is open.
        bool onScreen = Scenes.buttons.TryGetValue(name, out GameObject button) && button && button.activeInHierarchy;
        MethodInfo handler = onScreen ? script?.GetType().GetMethod(name) : null;
        if (handler == null)
        {
            Console.WriteLine("nothing to click by that name here: " + name);
            return;
        }
        // A real button ignores clicks while not interactable; this check does the same.
        if (script is CubeMananger game && name == "ClickAdd" && !game.AddLifeButton.interactable)
        {
            Console.WriteLine("the button is not ready yet");
            return;
        }
        ParameterInfo[] parameters = handler.GetParameters();
        if (parameters.Length > 0 && arg == null)
        {
            Console.WriteLine(name + " needs a value");
            return;
        }
        // Every parameter gets the same text converted to its type, so "click SelectRole 3" passes
        // 3; text that does not convert throws FormatException, reported by Run.
        object[] args = parameters.Select(p => Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        // The toggle takes the new state before its handler runs, as a real toggle does.
        if (script is MainMenuUIControl menu && name == "OnShakeSettingToogle")
        {
            menu.shakeToggle.isOn = (bool)args[0];
        }
        try
        {
            // Invoke wraps anything the handler throws in TargetInvocationException; only an
            // out-of-range index is caught here.
            handler.Invoke(script, args);
        }
        catch (TargetInvocationException e) when (e.InnerException is ArgumentOutOfRangeException)
        {
            Console.WriteLine("no such skin: " + arg);
        }
    }

    /// <summary>What the screen shows: texts, fills and the open panels.</summary>
    static void Show()
    {
        // Empty texts are skipped, but input fields print even when empty; a fill of 0.5 prints as
        // "0.50".
        foreach (Text text in Host.FindAll<Text>())
            if (text.isActiveAndEnabled && text.text != "") Console.WriteLine(text.name + ": " + text.text);
        foreach (TextMesh text in Host.FindAll<TextMesh>())
            if (text.gameObject.activeInHierarchy && text.text != "") Console.WriteLine(text.name + ": " + text.text);
        foreach (InputField field in Host.FindAll<InputField>())
            if (field.isActiveAndEnabled) Console.WriteLine(field.name + ": " + field.text);
        foreach (Image image in Host.FindAll<Image>())
            if (image.isActiveAndEnabled) Console.WriteLine(image.name + " fill: " + image.fillAmount.ToString("F2", CultureInfo.InvariantCulture));
        // The "p &&" test is false for destroyed objects, so those drop out along with inactive
        // panels.
        string open = string.Join(", ", Scenes.panels.Where(p => p && p.activeInHierarchy).Select(p => p.name));
        Console.WriteLine("open: " + (open == "" ? "none" : open));
    }
}

public static class Program
{
    /// <summary>PlayerPrefs are kept here, in the working directory, between runs.</summary>
    public const string PrefsFile = "playerprefs.txt";

    public static void Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            // If the value is missing or not an int, "--seed" and the word after it are each
            // reported as unknown options.
            if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], out int seed))
            {
                UnityEngine.Random.InitState(seed);
                i++;
            }
            else if (args[i] == "--keyboard") Scenes.keyboard = true;
            else Console.WriteLine("unknown option: " + args[i]);
        }
        // Prefs load before any scene is built, so scripts see saved values from their first
        // Awake.
        Host.UsePrefsFile(Path.Combine(Directory.GetCurrentDirectory(), PrefsFile));
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        // The first frame builds the menu; its scripts start on the second.
        Host.Frame();
        // Behaviours woken in frame 1 have bornFrame 1, and Start needs bornFrame < frame, so
        // Start runs here, in frame 2.
        Host.Frame();

        string line;
        // Reading null means the input has ended, which ends the loop.
        while ((line = Console.ReadLine()) != null)
        {
            Commands.Run(line);
        }
        // As Unity does on quit.
        PlayerPrefs.Save();
    }
}
