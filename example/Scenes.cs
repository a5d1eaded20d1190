/*
 * Builds the MainMenu and GameLogic scenes in code. Register gives Host a builder for each scene
 * name, and a builder runs when a load set by SceneManager.LoadScene takes effect. Each builder
 * creates the objects, assigns the fields of MainMenuUIControl or CubeMananger, and refills panels
 * and buttons, which Commands reads for "show" and "click". The menu canvas, the camera carrying
 * CubeMananger, and the rim stay inactive while they are wired. They are activated last, so their
 * scripts wake with every reference already set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part that the scene files would: builds what the MainMenu and GameLogic scenes
/// hold and wires each script's fields. Materials and textures are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Counts the eight role models in the menu and the eight skin children of the avatar prefab,
    /// and sets seven line and seven face textures.
    /// </summary>
    public const int Skins = 8;

    /// <summary>The player prefab's MouseControllor.isKeyBoard, as the Inspector would set it.</summary>
    public static bool keyboard;

    /// <summary>The open scene's panels, for "show".</summary>
    public static readonly List<GameObject> panels = new List<GameObject>();

    /// <summary>Each handler of the open scene, by the object its button or toggle sits on.</summary>
    public static readonly Dictionary<string, GameObject> buttons = new Dictionary<string, GameObject>();

    /// <summary>
    /// These names must match the ones passed to SceneManager.LoadScene; Main loads "MainMenu".
    /// </summary>
    public static void Register()
    {
        Host.AddScene("MainMenu", BuildMainMenu);
        Host.AddScene("GameLogic", BuildGameLogic);
    }

    /// <summary>
    /// Each call makes a new material, so no two renderers share one.
    /// </summary>
    static Material Placeholder() { return new Material(Shader.Find("Unlit/Texture")); }

    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        // The parent is set before the active flag, so a child of an inactive parent stays asleep
        // until its hierarchy turns active.
        go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        return Child(parent, name, active).AddComponent<T>();
    }

    static void BuildMainMenu()
    {
        // Both tables are refilled on every build, so they describe only the scene that is open.
        panels.Clear();
        buttons.Clear();
        new GameObject("AAManager").AddComponent<AAManager>();

        // Built inactive and wired first, so that Awake sees every field set, as in a loaded scene.
        var canvas = new GameObject("MainMenu");
        canvas.SetActive(false);
        var menu = canvas.AddComponent<MainMenuUIControl>();
        menu.heighestScore = Add<Text>(canvas, "BestScore");
        menu.scoreSliderBG = Add<Image>(canvas, "ScoreSliderBG");
        menu.scoreSlider = Add<Image>(canvas, "ScoreSlider");
        menu.input = Add<InputField>(canvas, "NameInput");
        // PlayerRecord sits on the input's own object; Commands.Type reaches it through
        // menu.input.
        menu.input.gameObject.AddComponent<PlayerRecord>().nameInput = menu.input;
        menu.startbtn = Child(canvas, "StartButton");
        menu.roleSet = Child(canvas, "RoleSet");
        for (int i = 0; i < Skins; i++)
        {
            // Role models start hidden.
            Child(menu.roleSet, "Role" + i, false).AddComponent<MeshRenderer>().material = Placeholder();
        }
        menu.selectRoleButton = Child(canvas, "SkinButton");
        // The skin and settings panels start closed, so the handlers mapped to them cannot be
        // clicked until they open.
        menu.selectRoleBottom = Child(canvas, "SkinPanel", false);
        menu.setRoot = Child(canvas, "SettingsPanel", false);
        menu.shakeToggle = Add<Toggle>(menu.setRoot, "ShakeToggle");
        menu.noAdsButton = Child(canvas, "NoAdsButton");
        panels.AddRange(new[] { menu.selectRoleBottom, menu.setRoot, menu.noAdsButton });
        buttons["GotoPlay"] = menu.startbtn;
        buttons["OpenSelectRole"] = menu.selectRoleButton;
        // Selecting, saving and closing all belong to the open skin panel.
        buttons["SelectRole"] = buttons["SaveSelectRole"] = buttons["CloseSelectRole"] = menu.selectRoleBottom;
        // Mapped to the canvas, this handler is clickable whenever the menu shows.
        buttons["OnClickSettingBtn"] = canvas;
        buttons["OnShakeSettingToogle"] = menu.shakeToggle.gameObject;
        buttons["OnClickNoAdsBtn"] = menu.noAdsButton;
        // Activation wakes MainMenuUIControl and its children with every field set.
        canvas.SetActive(true);
    }

    static void BuildGameLogic()
    {
        panels.Clear();
        buttons.Clear();
        var camera = new GameObject("Main Camera");
        // Stays inactive until the end of the build, so CubeMananger wakes only once all its
        // fields are assigned.
        camera.SetActive(false);
        camera.transform.position = new Vector3(0, 0, -10);
        Camera view = camera.AddComponent<Camera>();
        // Half the height is 10, so the view is 20 units tall and 20 × 9/16 = 11.25 wide, a
        // portrait frame.
        view.orthographicSize = 10;
        view.aspect = 9f / 16f;
        var game = camera.AddComponent<CubeMananger>();

        game.bgroot = new GameObject("Background");
        for (int i = 0; i < 2; i++)
        {
            Child(game.bgroot, "Ground" + i, false);
            // Sky tiles hang under the camera and move with it; ground tiles stay under
            // Background.
            Child(camera, "Sky" + i, false);
        }

        var hud = new GameObject("HUD");
        game.killLabel = Add<Text>(hud, "KillLabel");
        game.playerScore = Add<Text>(hud, "PlayerScore");
        game.playerScoreSlider = Add<Image>(hud, "PlayerScoreSlider");
        game.playerHighestScore = Add<Text>(hud, "PlayerHighestScore");
        game.score1 = Add<Text>(hud, "Score1");
        game.score2 = Add<Text>(hud, "Score2");
        game.score3 = Add<Text>(hud, "Score3");
        game.score4Ui = Child(hud, "Score4Row", false);
        game.score4 = Add<Text>(game.score4Ui, "Score4");

        game.IsContinue = Child(hud, "RevivePopup", false);
        game.IsContinueCDText = Add<Text>(game.IsContinue, "ReviveCountdown");
        // This is the button whose interactable flag Commands.Click checks before calling
        // ClickAdd.
        game.AddLifeButton = Add<Button>(game.IsContinue, "AddLifeButton");

        game.GameOverUI = Child(hud, "GameOverPanel", false);
        game.gameOverKill = Add<Text>(game.GameOverUI, "GameOverKill");
        game.gameOverScore = Add<Text>(game.GameOverUI, "GameOverScore");
        game.gameOverScoreSlider = Add<Image>(game.GameOverUI, "GameOverScoreSlider");
        panels.AddRange(new[] { game.IsContinue, game.GameOverUI });
        buttons["ClickAdd"] = game.AddLifeButton.gameObject;
        buttons["ClickGiveUp"] = game.IsContinue;
        buttons["RestartGame"] = game.GameOverUI;

        game.tipsRoot = Child(hud, "Tips").transform;
        // The tip is a prefab, so it gets no calls until it is instantiated; its text child is
        // wired into TipsUi here.
        game.tipUiRes = Host.Prefab("Tip", typeof(RectTransform), typeof(TipsUi));
        game.tipUiRes.GetComponent<TipsUi>().text = Add<Text>(game.tipUiRes, "TipText");

        game.ParticalBoom = new GameObject("ParticalBoom");
        game.ParticalBoom.AddComponent<ParticleSystemRenderer>().material = Placeholder();
        game.ParticalBoom.SetActive(false);

        var names = new GameObject("NameRandom").AddComponent<NameRandom>();
        // Reads Resources/names.txt beside the executable; if the file is missing this throws and
        // the build stops.
        names.TextFile = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "names.txt")));

        var rim = new GameObject("Rim");
        rim.SetActive(false);
        rim.AddComponent<MeshFilter>();
        rim.AddComponent<MeshRenderer>().material = Placeholder();
        var ring = rim.AddComponent<CircleMeshRender>();
        // Takes the value CubeMananger holds before it wakes; a circleRange of 30 gives a ring
        // from 30 to 31.
        ring.InnerCircleSize = game.circleRange;
        ring.OutterCircleSize = game.circleRange + 1;
        // The sizes are set before activation, so the ring's own calls see them.
        rim.SetActive(true);

        game.lineTex = new Texture2D[Skins - 1];
        game.faceTex = new Texture2D[Skins - 1];
        for (int i = 0; i < Skins - 1; i++)
        {
            game.lineTex[i] = new Texture2D(1, 1);
            game.faceTex[i] = new Texture2D(1, 1);
        }

        game.AiPrefab = Cube("AiPrefab", typeof(AiControllor), true);
        game.PlayerPrefab = Cube("PlayerPrefab", typeof(MouseControllor), false);
        // The flag is copied into the prefab at build time, so --keyboard must be set before
        // GameLogic loads.
        game.PlayerPrefab.GetComponent<MouseControllor>().isKeyBoard = keyboard;
        var particle = Add<ParticleSystemRenderer>(game.PlayerPrefab, "Particle", false);
        particle.material = Placeholder();
        game.PlayerPrefab.GetComponent<CubePlayer>().particle = particle.gameObject;

        game.AvatarPrefab = Host.Prefab("AvatarPrefab");
        for (int i = 0; i < Skins; i++)
        {
            Add<MeshRenderer>(game.AvatarPrefab, "Skin" + i, false).material = Placeholder();
        }

        camera.SetActive(true);
    }

    /// <summary>
    /// A cube prefab: its ground with a shadow, its trail, and the moving cube with its head, name
    /// and kill texts. The player's head is the avatar that CreatePlayer puts under cubeObject.
    /// </summary>
    static GameObject Cube(string name, Type controller, bool withHead)
    {
        // A prefab root that carries CubePlayer and the given controller type, both asleep until
        // the prefab is instantiated.
        GameObject root = Host.Prefab(name, typeof(CubePlayer), controller);
        CubePlayer cube = root.GetComponent<CubePlayer>();
        cube.rm = Add<RenderMesh>(root, "Ground");
        cube.rm.mat = Placeholder();
        // The shadow is a child of the ground, and RenderMesh.UpdateMesh copies the ground's
        // outline into it.
        cube.rm.shadow = Add<RenderMesh>(cube.rm.gameObject, "Shadow");
        cube.rm.shadow.mat = Placeholder();
        cube.rc = Add<RenderChain>(root, "Trail");
        cube.rc.mat = Placeholder();
        cube.rc.matCut = Placeholder();
        cube.cube = Child(root, "Cube");
        cube.cubeObject = Child(cube.cube, "CubeObject");
        if (withHead)
        {
            // Only AI cubes get a head renderer here; the player's cubeRender is left unset.
            cube.cubeRender = Add<MeshRenderer>(cube.cubeObject, "Head");
            cube.cubeRender.material = Placeholder();
        }
        cube.cubeName = Add<TextMesh>(cube.cube, "Name");
        // With its renderer disabled, the name does not draw until something enables it; the kill
        // text below works the same way.
        cube.cubeName.gameObject.AddComponent<MeshRenderer>().enabled = false;
        cube.killText = Add<TextMesh>(cube.cube, "KillText");
        cube.killText.gameObject.AddComponent<MeshRenderer>().enabled = false;
        return root;
    }
}
