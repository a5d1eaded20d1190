/*
 * End-to-end tests that play whole rounds of the game through the Play, Host and Commands helpers
 * and then read the game's components back. Each test calls Play.Open first, sometimes with a
 * random seed, keyboard control or a setup step, then begins a run with Play.StartGame and
 * advances time with Play.Frames. Input reaches the game as Host.key, as mouse and click commands,
 * or as fields set and callbacks called directly on the game's objects. State outside a run, such
 * as Host.key, the XSingleton unlock boxes and PlayerPrefs, is set and read across these calls.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void ArrowKeysAndADragTurnThePlayersCube()
    {
        Play.Open(keyboard: true);
        CubePlayer player = Play.StartGame().player;
        // Ten frames of the left arrow must bring forward.y below -0.3, and then twenty frames of
        // the right arrow must undo that turn and carry on past it to above 0.3.
        Host.key = KeyCode.LeftArrow;
        Play.Frames(10);
        Assert.True(player.forward.y < -0.3f);
        Host.key = KeyCode.RightArrow;
        Play.Frames(20);
        Assert.True(player.forward.y > 0.3f);

        Play.Open();
        player = Play.StartGame().player;
        // A press at (100,100) dragged down to (100,300) turns the cube; once the button is up,
        // the heading must stay exactly the same for ten frames.
        Commands.Run("mouse 100 100");
        Play.Frames(1);
        Commands.Run("mouse 100 300");
        Play.Frames(10);
        Assert.True(player.forward.y > 0.3f);
        Commands.Run("mouse up");
        Play.Frames(1);
        Vector2 heading = player.forward;
        Play.Frames(10);
        Assert.Equal(heading, player.forward);
    }

    [Fact]
    public void ATrailThatComesBackEnlargesTheGroundAndTheScoreWithATip()
    {
        Play.Open(seed: 3, keyboard: true);
        CubeMananger game = Play.StartGame();
        CubePlayer player = game.player;
        double before = player.score;
        string shown = game.playerScore.text;
        bool wentOut = false;
        Host.key = KeyCode.LeftArrow;
        // Runs at most 200 frames, stopping at the first change of score; wentOut records whether
        // the cube left its own ground on the way, so the growth comes from a trail that came
        // back.
        for (int i = 0; i < 200 && player.score == before; i++)
        {
            Play.Frames(1);
            wentOut |= !player.isNowInMesh;
        }
        Play.Frames(1);

        Assert.True(wentOut);
        // The ground must have grown more than fivefold, and both the score label and the first
        // tip, which ends in a percent sign, must show it.
        Assert.True(player.score > before * 5);
        Assert.NotEqual(shown, game.playerScore.text);
        Assert.EndsWith("%", game.tipsRoot.GetChild(0).GetComponent<TipsUi>().text.text);
    }

    [Fact]
    public void CrossingATrailKillsItsOwnerAndCrossingOnesOwnKillsOneself()
    {
        Play.Open(keyboard: true);
        CubeMananger game = Play.StartGame();
        Play.Frames(30);
        CubePlayer player = game.player;
        // The first living opponent is frozen, and three points are laid in a line along y, 0.3
        // ahead of the player, so that the player's path runs into that trail.
        CubePlayer victim = Host.FindAll<AiControllor>().Select(a => a.GetComponent<CubePlayer>()).First(c => !c.isDead);
        victim.speed = 0;
        Vector3 ahead = player.pos + player.forward * 0.3f;
        victim.rc.AddPoint(ahead + new Vector3(0, -1, 0));
        victim.rc.AddPoint(ahead + new Vector3(0, 0.5f, 0));
        victim.rc.AddPoint(ahead + new Vector3(0, 1.5f, 0));
        Play.Frames(6);

        // Object's bool conversion is false for a destroyed object, so this checks that the victim
        // was destroyed, not merely marked dead.
        Assert.False(victim);
        Assert.Equal(1, player.killTotalNumber);
        Assert.Equal("X 1", game.killLabel.text);
        Assert.Equal("kill", player.killText.text);
        Assert.Contains(Host.FindAll<TipsUi>(), tip => tip.text.text == "KILL");

        // Three quarters of a turn, then straight across the trail it left.
        Host.key = KeyCode.LeftArrow;
        Play.Frames(108);
        Host.key = KeyCode.None;
        // Waits up to 100 frames for the player to reach its own trail.
        for (int i = 0; i < 100 && !player.isDead; i++) Play.Frames(1);
        Assert.True(player.isDead);
    }

    [Fact]
    public void DeathOffersARevive_TheRewardAdRevivesAtTheGroundsCentre_TimeOutEndsTheGame()
    {
        Play.Open();
        CubeMananger game = Play.StartGame();
        Play.Frames(30);
        CubePlayer player = game.player;
        // Death is forced by setting the flag; 70 frames later the player is hidden and the
        // continue panel, with its countdown, is showing.
        player.isDead = true;
        Play.Frames(70);

        Assert.False(player.gameObject.activeSelf);
        Assert.True(game.IsContinue.activeSelf);
        Assert.True(game.AddLifeButton.interactable);
        Assert.Equal("3", game.IsContinueCDText.text);

        // Clicking the reward-ad button revives the player at the ground's centre and adds one to
        // the count of unlock box 6.
        Commands.Run("click ClickAdd");
        for (int i = 0; i < 20 && !player.gameObject.activeSelf; i++) Play.Frames(1);
        Assert.False(player.isDead);
        Assert.False(game.IsContinue.activeSelf);
        Assert.Equal((Vector2)player.rm.GetCenterPositon(), player.pos);
        Assert.Equal(1f, XSingleton<UnlockManager>.Instance.Boxes[6].CurUnlockNum1);

        // A second death that goes without a click runs the countdown out into the game-over
        // screen, which repeats the run's score and zero kills.
        player.isDead = true;
        Play.Frames(40);
        Assert.Equal("4", game.IsContinueCDText.text);
        Play.Frames(200);
        Assert.False(game.IsContinue.activeSelf);
        Assert.True(game.GameOverUI.activeSelf);
        Assert.Equal(game.playerScore.text, game.gameOverScore.text);
        Assert.Equal("X 0", game.gameOverKill.text);
    }

    [Fact]
    public void ARewardAdClosedEarlyEndsTheGame()
    {
        Play.Open();
        CubeMananger game = Play.StartGame();
        game.player.isDead = true;
        Play.Frames(40);
        // The reward-ad callback for slot 03 is told the ad did not finish, which must end the
        // game at once instead of reviving.
        AAManager.instance.rewardAdOnShowFinish(AAManager.SlotId_03, false);
        Play.Frames(1);

        Assert.True(game.GameOverUI.activeSelf);
        Assert.False(game.player.gameObject.activeSelf);
    }

    [Fact]
    public void RestartKeepsTheBestScoreAndEveryOtherTimePassesThroughTheInterstitial()
    {
        Play.Open();
        for (int round = 0; round < 2; round++)
        {
            CubeMananger game = Play.StartGame();
            Play.Frames(60);
            // The space before the percent sign is removed so that the in-game best can be
            // compared with the menu's text.
            string best = game.playerHighestScore.text.Replace(" %", "%");
            game.ClickGiveUp();
            string shown = Play.Output(() =>
            {
                game.RestartGame();
                Play.Frames(10);
            });

            // The interstitial message must appear after the first restart and not after the
            // second.
            Assert.Equal(round == 0, shown.Contains("interstitial 31002 shown"));
            Assert.Equal(best, Play.Menu.heighestScore.text);
        }
    }

    [Fact]
    public void LeaderboardShowsTheTopThreeAndThePlayersRankBelowThem()
    {
        Play.Open();
        CubeMananger game = Play.StartGame();
        Play.Frames(90);
        game.AINumber = 0;
        Play.Frames(2);
        var opponents = Host.FindAll<AiControllor>().Select(a => a.GetComponent<CubePlayer>()).ToList();
        Assert.True(opponents.Count > 3);
        // Scores of 10000 down to 10000 minus the count rank the opponents in list order, which
        // puts the player last, so its rank row reads count + 1.
        for (int i = 0; i < opponents.Count; i++) opponents[i].score = 10000 - i;
        Play.Frames(1);

        Assert.StartsWith(opponents[0].name + " 127.32%", game.score1.text);
        Assert.StartsWith(opponents[1].name + " ", game.score2.text);
        Assert.StartsWith(opponents[2].name + " ", game.score3.text);
        Assert.True(game.score4Ui.activeSelf);
        Assert.StartsWith($"{opponents.Count + 1}     Player ", game.score4.text);

        // With the player on top the fourth row, which only shows a rank below the top three, is
        // hidden.
        game.player.score = 20000;
        Play.Frames(1);
        Assert.StartsWith("Player ", game.score1.text);
        Assert.False(game.score4Ui.activeSelf);

        // A board of more than sixteen cubes, all on one score, still sorts.
        while (opponents.Count < 17) opponents.Add(Object.Instantiate(game.AiPrefab).GetComponent<CubePlayer>());
        Play.Frames(2);
        foreach (CubePlayer cube in opponents) cube.score = 20000;
        Play.Frames(1);
        Assert.EndsWith(" 254.65%", game.score1.text);
    }

    [Fact]
    public void AnOpponentTurnsTowardThePlayerWhenNearAndAhead()
    {
        Play.Open();
        CubeMananger game = Play.StartGame();
        game.AINumber = 0;
        // Both opponents are born two units behind the player in x, one half a unit below it and
        // one half a unit above it, and each must turn the way that brings it round toward the
        // player.
        CubePlayer playerOnItsLeft = Object.Instantiate(game.AiPrefab).GetComponent<CubePlayer>();
        playerOnItsLeft.birthPos = game.player.pos + new Vector2(-2, -0.5f);
        CubePlayer playerOnItsRight = Object.Instantiate(game.AiPrefab).GetComponent<CubePlayer>();
        playerOnItsRight.birthPos = game.player.pos + new Vector2(-2, 0.5f);
        Play.Frames(1);

        Assert.Equal(CubePlayer.Action.ROTATE_CLOCKWISE, playerOnItsLeft.action);
        Assert.Equal(CubePlayer.Action.ROTATE_COUNTER_CLOCKWISE, playerOnItsRight.action);
    }

    [Fact]
    public void TheRimHoldsEveryCubeInsideTheArena()
    {
        Play.Open();
        CubeMananger game = Play.StartGame();
        // The player starts half a unit inside the rim; after 300 frames it must rest exactly on
        // the rim, and every cube must lie within 1e-3 of the rim or inside it.
        game.player.pos = new Vector2(game.circleRange - 0.5f, 0);
        Play.Frames(300);

        Assert.Equal(new Vector2(game.circleRange, 0), game.player.pos);
        Assert.All(Host.FindAll<CubePlayer>(), cube => Assert.True(cube.pos.magnitude <= game.circleRange + 1e-3f));
    }

    [Fact]
    public void AGamesFiguresUnlockSkinsAndTheUnlockLastsIntoTheNextRun()
    {
        // A temporary prefs file carries the saved unlocks from the first Play.Open into the
        // second, where selecting role 7 must make child 7 of the role set the active one.
        string file = Path.GetTempFileName();
        Play.Open(() =>
        {
            Host.UsePrefsFile(file);
            PlayerPrefs.SetFloat("highestScore", 0.35f);
        });
        CubeMananger game = Play.StartGame();
        Play.Frames(30);
        game.ClickGiveUp();
        PlayerPrefs.Save();

        Assert.True(XSingleton<UnlockManager>.Instance.Boxes[4].IsUnlock);
        Assert.True(XSingleton<UnlockManager>.Instance.Boxes[7].IsUnlock);
        Assert.False(XSingleton<UnlockManager>.Instance.Boxes[5].IsUnlock);

        MainMenuUIControl menu = Play.Open(() => Host.UsePrefsFile(file));
        menu.SelectRole(7);
        Assert.Equal(7, Play.ActiveChild(menu.roleSet.transform));
        File.Delete(file);
    }
}
