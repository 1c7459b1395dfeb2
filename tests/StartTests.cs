/*
 * Checks that a new save opens the stage list with 500 coins, stage 1, the main music and the
 * daily reward popup.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void StartOpensTheStageListWithCoinsMusicAndTheDailyReward()
    {
        using var game = new TestGame();
        string shown = game.Run("show");

        Assert.Contains("textCoin: 500", shown);
        // The newline stops a stage number such as 10 from also matching.
        Assert.Contains("stageNum: 1\n", shown);
        Assert.Contains("daily_reward_popup", shown);
        Assert.Contains("m_MainBGM(MainBGM)", shown);
        Assert.Equal(GameMode.StageSelect, MainSceneScript.mode);
    }
}
