/*
 * Exercises the main menu through the Play helper. Each test starts from a reset state with
 * Play.Open, which can seed PlayerPrefs before the scene loads. The tests then drive the menu by
 * direct calls or Commands.Run and check widgets, stored prefs and console text captured with
 * Play.Output. Several tests go on into the game with Play.StartGame to check that menu choices
 * reach the player.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuOpensWithWhatWasSaved()
    {
        // Prefs set in this callback run after Play.Open clears state but before the MainMenu
        // scene loads, so the menu reads them at startup.
        MainMenuUIControl menu = Play.Open(() =>
        {
            PlayerPrefs.SetFloat("highestScore", 0.4235f);
            PlayerPrefs.SetInt("playerId", 2);
            PlayerPrefs.SetInt("IsOpenShake", 1);
            BoxIO.Utils.SetRemoveAds();
        });

        // A stored 0.4235 is shown as two-decimal percent text with no space before the sign,
        // unlike the in-game label checked in the last test.
        Assert.Equal("Best Score 42.35%", menu.heighestScore.text);
        Assert.Equal(0.4235f, menu.scoreSlider.fillAmount);
        // ActiveChild uses Single, so this also fails if no skin or more than one skin is shown.
        Assert.Equal(2, Play.ActiveChild(menu.roleSet.transform));
        Assert.True(menu.shakeToggle.isOn);
        Assert.False(menu.noAdsButton.activeSelf);
    }

    [Fact]
    public void TypedNameIsSavedAndWornInTheGame()
    {
        Play.Open();
        Commands.Run("type Alice");

        Assert.Equal("Alice", PlayerPrefs.GetString("name"));
        CubePlayer player = Play.StartGame().player;
        Assert.Equal("Alice", player.name);
        Assert.Equal("Alice", player.cubeName.text);
    }

    [Fact]
    public void OnlyUnlockedSkinsCanBeChosenAndTheSavedOneIsWorn()
    {
        // With only CoverMapIsUnlock set, skin 3 stays locked while skin 4 can be chosen.
        MainMenuUIControl menu = Play.Open(() => PlayerPrefs.SetInt("CoverMapIsUnlock", 1));
        Transform roles = menu.roleSet.transform;
        menu.OpenSelectRole();

        string sent = Play.Output(() => menu.SelectRole(3));
        Assert.Equal(0, Play.ActiveChild(roles));
        Assert.DoesNotContain("Skin_Select_Click", sent);

        sent = Play.Output(() => menu.SelectRole(4));
        Assert.Equal(4, Play.ActiveChild(roles));
        Assert.Contains("Skin_Select_Click", sent);
        // Selecting only previews a skin; playerId is written here.
        menu.SaveSelectRole();
        Assert.Equal(4, PlayerPrefs.GetInt("playerId"));

        // Closing without saving puts the preview back to the saved skin 4.
        menu.SelectRole(0);
        menu.CloseSelectRole();
        Assert.Equal(4, Play.ActiveChild(roles));

        CubeMananger game = Play.StartGame();
        Transform avatar = game.player.cubeObject.transform.GetChild(0);
        Assert.Equal(4, Play.ActiveChild(avatar));
        Assert.Same(avatar.GetChild(4).GetComponent<MeshRenderer>(), game.player.cubeRender);
        // The face texture is taken from entry 3 for skin 4.
        Assert.Same(game.faceTex[3], game.player.faceTex);
    }

    [Fact]
    public void SettingsPanelOpensAndClosesAndShakeIsStored()
    {
        MainMenuUIControl menu = Play.Open();

        Commands.Run("click OnClickSettingBtn");
        Assert.True(menu.setRoot.activeSelf);
        Commands.Run("click OnShakeSettingToogle true");
        Assert.True(menu.shakeToggle.isOn);
        Assert.Equal(1, PlayerPrefs.GetInt("IsOpenShake"));

        Commands.Run("click OnClickSettingBtn");
        Assert.False(menu.setRoot.activeSelf);
    }

    [Fact]
    public void PurchaseHidesTheButtonAndStopsBannerAndInterstitialAds()
    {
        MainMenuUIControl menu = Play.Open();
        // After 60 frames a banner is up, and shown holds its id; after the purchase it is null.
        Play.Frames(60);
        Assert.Equal("31001", DCGBannerAds.shown);

        menu.OnItemPurchased();
        Assert.False(menu.noAdsButton.activeSelf);
        Assert.Null(DCGBannerAds.shown);

        // Giving up and restarting runs the path that would request ads; the captured output must
        // show none.
        string requests = Play.Output(() =>
        {
            CubeMananger game = Play.StartGame();
            game.ClickGiveUp();
            game.RestartGame();
            Play.Frames(60);
        });
        Assert.DoesNotContain("banner", requests);
        Assert.DoesNotContain("interstitial 31002 shown", requests);
        Assert.NotNull(Play.Menu);
    }

    [Fact]
    public void StartOpensTheGameWithThePlayerBestScoreAndNamedOpponents()
    {
        Play.Open(() => PlayerPrefs.SetFloat("highestScore", 0.25f));
        CubeMananger game = Play.StartGame();
        Play.Frames(60);

        Assert.Null(Play.Menu);
        Assert.True(game.player);
        Assert.Equal("Best Score 25.00 %", game.playerHighestScore.text);
        // Opponent names must come from the same names.txt that is copied beside the test
        // binaries.
        string[] names = System.IO.File.ReadAllLines(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", "names.txt"));
        var opponents = Host.FindAll<AiControllor>();
        Assert.NotEmpty(opponents);
        Assert.All(opponents, ai => Assert.Contains(ai.name, names));
    }
}
