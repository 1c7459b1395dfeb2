/*
 * Drives the stage list and stage play through TestGame's text commands, then checks the printed
 * "show" output, the static MainSceneScript mode and stage number, and PlayerData. Each test seeds
 * a save through an Action<PlayerData>, which TestGame applies and saves before the game boots.
 * Starred builds such actions and Stage finds a list cell from its row object's name. Commands
 * passed to one Run call execute in order, and only their combined output is returned. Several
 * tests call Game_Manager.GameClear directly instead of playing a stage to its end.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests
{
    /// <summary>
    /// A save with the given stages starred (stage index, stars) and the daily reward taken today.
    /// </summary>
    static Action<PlayerData> Starred(params (int stage, int star)[] stages)
    {
        // The returned action adds each star to totalStar, so the total matches the per-stage
        // scores the save holds.
        return player =>
        {
            player.lastDailyRewardDate = DateTime.Today.ToBinary();
            foreach (var (stage, star) in stages)
            {
                player.GetScore(stage).star = star;
                player.totalStar += star;
            }
        };
    }

    static UIStageItem Stage(int idx)
    {
        // Rows hold four cells each, so stage 6 gives 6 / 4 * 4 = 4, finds "Cell 4 to 7" and takes
        // rowCellViews[2].
        return GameObject.Find("Cell " + idx / 4 * 4 + " to " + (idx / 4 * 4 + 3)).GetComponent<UIStageItemView>().rowCellViews[idx % 4];
    }

    [Fact]
    public void TheListShowsStarsTheCurrentAndLockedStagesAndOnlyOpenStagesStart()
    {
        using var game = new TestGame(Starred((0, 3), (1, 1)));
        var stages = Data_Manager.Instance.gamedata.stageInfoData;

        // Stage 0 has 3 stars and shows "star2", stage 1 has 1 star and shows "star0", and the
        // unscored stages 2 and 3 show "star3".
        Assert.Equal(new[] { "star2", "star0", "star3", "star3" }, Enumerable.Range(0, 4).Select(i => Stage(i).starView.sprite.name));
        // Cleared stages use icon 0, stage 2 (the first uncleared one) uses 1, and the locked
        // stage 3 uses 3.
        Assert.Equal(new[] { "normalMode0", "normalMode0", "normalMode1", "normalMode3" }, Enumerable.Range(0, 4).Select(i => Stage(i).transform.Find("icon").GetComponent<UnityEngine.UI.Image>().sprite.name));
        // Covers the first two rows, stages 0 to 7.
        for (int i = 0; i < 8; i++)
            Assert.Equal("missionIcon" + (stages[i].missionType - 1), Stage(i).missionIconView.sprite.name);
        // Only the current stage's icon background is active.
        Assert.Equal(new[] { false, false, true, false }, Enumerable.Range(0, 4).Select(i => Stage(i).iconBG.activeSelf));
        var pulse = Stage(2).iconBGColor.color;
        // The current stage's background colour must change over time.
        game.Run("wait 0.2");
        Assert.NotEqual(pulse, Stage(2).iconBGColor.color);

        Assert.Contains("OpenURL about:blank", game.Run("click \"Cell 0 to 3/inHouseImage\""));

        // Stage 3 is locked, so the click leaves the list open.
        game.Run("click \"Cell 0 to 3/stage3\"");
        Assert.Equal(GameMode.StageSelect, MainSceneScript.mode);
        string shown = game.Run("click \"Cell 0 to 3/stage2\"", "show");
        Assert.Equal(GameMode.Stage, MainSceneScript.mode);
        Assert.Equal(2, MainSceneScript.stageNum);
        Assert.Contains("m_MoveLabel: " + stages[2].moveLimit, shown);
    }

    [Fact]
    public void AClearGivesStarsFirstClearAndMilestoneCoinsAndTheRandomBox()
    {
        using var game = new TestGame(player =>
        {
            Starred()(player);
            // Set to 9 so the one star from this clear brings the total to 10.
            player.totalStar = 9;
        });
        var player = PlayerData.instance;
        // Two left swipes and one down swipe clear stage 0 with one star; the wait lets the result
        // popup appear.
        string shown = game.Run("click \"Cell 0 to 3/stage0\"", "swipe left", "swipe left", "swipe down", "wait 2", "show");

        Assert.Contains("popups: result_popup", shown);
        Assert.Contains("m_score: " + Data_Manager.Instance.m_Score, shown);
        Assert.Equal(1, player.GetScore(0).star);
        Assert.Equal(10, player.totalStar);
        // Starting coins of 500 plus grants of 10 and 100.
        Assert.Equal(500 + 10 + 100, player.coin);
        Assert.Contains("randomBoxCount: 1", shown);

        // Opening spends STAR_INTERVAL stars and grants one drawn reward: items, coins or a piece.
        int before = player.coin + player.itemCount.Sum() + new[] { "MUSIC_02_PIECE", "MUSIC_03_PIECE", "MUSIC_06_PIECE" }.Sum(player.GetExtraItem);
        shown = game.Run("click randomBox", "click open", "show");
        Assert.Contains("gift_popup", shown);
        Assert.Equal(10, player.usedStar);
        int after = player.coin + player.itemCount.Sum() + new[] { "MUSIC_02_PIECE", "MUSIC_03_PIECE", "MUSIC_06_PIECE" }.Sum(player.GetExtraItem);
        Assert.NotEqual(before, after);
    }

    [Fact]
    public void NextRetryAndMainMenuLandWhereTheyShouldWithTheRatingOnTheTenthClear()
    {
        using var game = new TestGame(player =>
        {
            Starred()(player);
            // Clear count of 7 becomes 8, 9 and 10 over the three clears below, so the rating
            // popup should only show after the third.
            PlayerPrefs.SetInt("StageClear", 7);
        });
        string shown = game.Run("click \"Cell 0 to 3/stage0\"", "swipe left", "swipe left", "swipe down", "click next", "show");
        Assert.Equal(GameMode.Stage, MainSceneScript.mode);
        Assert.Equal(1, MainSceneScript.stageNum);
        // Starting stage 1 through "next" plays this sound.
        Assert.Contains("sounds: beat2(SetA_0)", shown);

        game.Run("call Game_Manager.GameClear", "click retry");
        Assert.Equal(1, MainSceneScript.stageNum);
        Assert.Equal(GameMode.Stage, MainSceneScript.mode);

        shown = game.Run("call Game_Manager.GameClear", "click menu", "show");
        Assert.Contains("popups: rate_popup", shown);
        game.Run("click later");
        // Choosing "later" records that the rating was declined.
        Assert.Equal(1, PlayerPrefs.GetInt("RateIgnore", 0));
        Assert.Equal(GameMode.StageSelect, MainSceneScript.mode);
        // Stage 1 is now cleared, so stage 2 becomes the current stage.
        Assert.True(Stage(2).iconBG.activeSelf);
    }

    [Fact]
    public void AFailedStageShowsItsReasonContinuesByGoldOrByAnAdAndGivesUp()
    {
        using var game = new TestGame(Starred());
        game.Run("call MainSceneScript.OnStagePlay 2");
        var manager = Data_Manager.Instance.m_Game_Manager;
        var chance = Data_Manager.Instance.m_ChancePopup;
        // Leaves one move, so the next swipe uses the last one and the stage fails.
        manager.currentSimulator.moveCount = manager.currentSimulator.moveLimit - 1;
        string shown = game.Run("swipe left", "show");
        Assert.Contains("failText: Out of moves!", shown);
        Assert.Contains("popups: chance_popup", shown);

        // The continue button's gold path (the ad stand-in always has a video ready).
        Data_Manager.Instance.m_Button_Manager.GameOver_Continue2(chance, false);
        // The gold continue cost 100 of the starting 500 coins.
        Assert.Equal(400, PlayerData.instance.coin);
        Assert.Equal(5, manager.GetLeftMove());
        Assert.False(chance.activeSelf);
        // Uses up all moves again, so the next swipe fails, and giving up returns to the list.
        manager.currentSimulator.moveCount = manager.currentSimulator.moveLimit;
        game.Run("swipe left", "click giveUp");
        Assert.Equal(GameMode.StageSelect, MainSceneScript.mode);

        // A full board with moves left: the ad's continue takes CONTINUE_REMOVE blocks away.
        Data_Manager.Instance.gamedata.stageInfoData[2].board = new[] { "2 4 2 4", "4 2 4 2", "2 4 2 4", "4 2 4 2" };
        shown = game.Run("call MainSceneScript.OnStagePlay 2", "call Data_Manager.GameOver", "show");
        Assert.Contains("failText: The board is full!", shown);
        // Read again after OnStagePlay so the checks below use the manager in use at this point.
        manager = Data_Manager.Instance.m_Game_Manager;
        int moves = manager.GetLeftMove();
        game.Run("click btnContinue");
        // Four of the 16 filled cells are cleared.
        Assert.Equal(12, manager.currentSimulator.grid.Count(c => c != null));
        Assert.Equal(moves, manager.GetLeftMove());
        // Continuing through the ad leaves the coins as they were.
        Assert.Equal(400, PlayerData.instance.coin);
        Assert.False(Data_Manager.Instance.m_ChancePopup.activeSelf);
    }

    [Fact]
    public void Stage100ClearedOpensHardModeOnceAndTheListTurnsHard()
    {
        using var game = new TestGame(player =>
        {
            // Stages 0 to 98 each get one star, and the total is then set to 48 instead of the 99
            // they add up to.
            Starred(Enumerable.Range(0, 99).Select(i => (i, 1)).ToArray())(player);
            player.totalStar = 48;
        });
        // Row 96 to 99, cell 3 is stage index 99, the hundredth stage.
        game.Run("click \"Cell 96 to 99/stage3\"");
        // With this score, the clear gives 3 stars.
        Data_Manager.Instance.m_Score = 240;
        game.Run("call Game_Manager.GameClear");
        Assert.Equal(3, PlayerData.instance.GetScore(99).star);
        Assert.Equal(500 + 10 + 500, PlayerData.instance.coin);

        string shown = game.Run("click menu", "show");
        Assert.Contains("popups: hardmode_popup", shown);
        shown = game.Run("click hardmode_popup/btnAccept", "show");
        Assert.True(PlayerData.instance.isHardMode);
        Assert.Contains("m_HardBGM(HardBGM)", shown);
        // In hard mode, stage 0 is the current stage and stage 1 is locked.
        Assert.Equal(new[] { "hardMode1", "hardMode3" }, new[] { 0, 1 }.Select(i => Stage(i).transform.Find("icon").GetComponent<UnityEngine.UI.Image>().sprite.name));
        Assert.Contains("m_MoveLabel: 23", game.Run("click \"Cell 0 to 3/stage0\"", "show"));

        shown = game.Run("call Game_Manager.GameClear", "click menu", "show");
        Assert.DoesNotContain("hardmode_popup", shown);
        Assert.Equal(GameMode.StageSelect, MainSceneScript.mode);
        // Clearing hard stage 0 leaves lastHOpenLevel at 0, and the hard mode popup stays closed.
        Assert.Equal(0, PlayerData.instance.lastHOpenLevel);
    }

    [Fact]
    public void NoClosesTheHardModePopupAndTheResultsRetryStartsTheStageAgain()
    {
        using var game = new TestGame(Starred(Enumerable.Range(0, 99).Select(i => (i, 1)).ToArray()));
        game.Run("click \"Cell 96 to 99/stage3\"");
        // Recorded before any swipe, so the retry check can compare against a full set of moves.
        int moves = Data_Manager.Instance.m_Game_Manager.GetLeftMove();
        game.Run("swipe left", "swipe down", "call Game_Manager.GameClear", "click menu");
        Assert.Contains("popups: hardmode_popup, result_popup", game.Run("show"));

        string shown = game.Run("click hardmode_popup/btnNo", "show");
        Assert.DoesNotContain("hardmode_popup", shown);
        Assert.Contains("popups: result_popup", shown);
        // The retry must restart stage 99 with the same number of moves it began with.
        shown = game.Run("click retry", "show");
        Assert.DoesNotContain("result_popup", shown);
        Assert.Equal(GameMode.Stage, MainSceneScript.mode);
        Assert.Equal(99, MainSceneScript.stageNum);
        Assert.Equal(moves, Data_Manager.Instance.m_Game_Manager.GetLeftMove());
        // Declining the popup must leave hard mode off.
        Assert.False(PlayerData.instance.isHardMode);
    }
}
