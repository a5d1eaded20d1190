using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game as the example does: its scene builders, frames, input and handlers.</summary>
static class Play
{
    /// <summary>A fresh start with empty PlayerPrefs (then whatever prefs sets) and a fixed seed; the menu is open.</summary>
    public static MainMenuUIControl Open(Action prefs = null, int seed = 7, bool keyboard = false)
    {
        Host.Reset();
        DCGAds.Reset();
        XSingleton<UnlockManager>.Destroy();
        prefs?.Invoke();
        UnityEngine.Random.InitState(seed);
        Scenes.keyboard = keyboard;
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        Frames(2);
        return Menu;
    }

    public static MainMenuUIControl Menu { get { return Host.FindAll<MainMenuUIControl>().SingleOrDefault(); } }

    public static void Frames(int n)
    {
        for (; n > 0; n--) Host.Frame();
    }

    /// <summary>Presses start and runs until the player's cube is out on its ground.</summary>
    public static CubeMananger StartGame()
    {
        Menu.GotoPlay();
        Frames(4);
        return CubeMananger.Instance;
    }

    public static string Output(Action action)
    {
        TextWriter old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { action(); }
        finally { Console.SetOut(old); }
        return writer.ToString();
    }

    public static int ActiveChild(Transform parent)
    {
        return Enumerable.Range(0, parent.childCount).Single(i => parent.GetChild(i).gameObject.activeSelf);
    }
}
