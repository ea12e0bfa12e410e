/*
 * Drives the boss duel scene through the test host and checks its timeline: the entrance slide, a
 * countdown, a timed oil contest whose bars and fire effects follow each side's share, and the
 * result. A win or tie moves the current stage up and a loss moves it down, before the game scene
 * returns. Each test seeds PlayerData in Play.Start's setup and then advances game time with wait
 * commands, so every assertion rests on the total seconds waited so far.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BossTests
{
    /// <summary>
    /// Looked up again on each access, so it always reads the manager of the scene that the latest
    /// Play.Start loaded.
    /// </summary>
    static BossManagerScript Duel => Camera.main.GetComponent<BossManagerScript>();

    [Fact]
    public void DuelCountsDownDrillsAndAWinRaisesTheStage()
    {
        Play.Start("BossScene", setup: () => { PlayerData.drilLevel = 3; PlayerData.earnLevel = 1; });
        Play.Do("wait 0.1");
        Assert.True(Play.Find("player").transform.localPosition.x < -960);
        Assert.True(Play.Find("boss").transform.localPosition.x > 960);
        Assert.Equal(-1f, Play.Find("boss").transform.localScale.x);
        Assert.StartsWith("Sprites/costume/", Play.Get<AdvancedAnimator>("boss").animationResources[0].name);
        Play.Do("wait 2");
        // By 2.1 s the player has slid in from beyond x = -960 and stopped at -510.
        Assert.Equal(-510f, Play.Find("player").transform.localPosition.x, 1);
        Assert.Equal("3", Play.Text("countingText"));
        Play.Do("wait 3");
        Assert.Equal("Start!", Play.Text("readyText"));
        // At 5.1 s the contest is running with 14 seconds on the clock; the player's oil comes in
        // steps of 4 and is shown as 243 litres per unit.
        Assert.Equal("00 : 14", Play.Text("timeText"));
        ulong oil = Duel.playerOil;
        Assert.True(oil > 0 && oil % 4 == 0);
        Assert.Equal(oil * 243 + "L", Play.Text("playerText"));
        Assert.Equal(11f, Play.Get<BossScript>("boss").touchCount);
        Play.Do("wait 9");
        // Nine seconds later the clock reads 5 s and the text turns red.
        Assert.Equal("00 : 05", Play.Text("timeText"));
        Assert.Equal(Color.red, Play.Get<Text>("timeText").color);
        Play.Do("wait 1.5");
        Assert.Equal(1f, Play.Find("playerGraph").transform.localScale.x, 2);
        Assert.Equal(3f, Play.Find("player/fireParticle").transform.localScale.x, 1);
        Play.Do("wait 5");
        Assert.Equal("Victory!", Play.Text("readyText"));
        // Accepted range: 4·11·15 − 40 = 620 up to 4·14·15 + 8 = 848.
        Assert.InRange((ulong)Duel.playerOil, 4UL * 11 * 15 - 40, 4UL * 14 * 15 + 8);
        // The win raises currentStage from its reset value of 0 to 1, and stageUnlock rises with
        // it.
        Assert.Equal(1, (int)PlayerData.currentStage);
        Assert.Equal(1, (int)PlayerData.stageUnlock);
        Play.Do("wait 4");
        Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("Stage 1", Play.Text("stageNameText"));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void ALossLowersTheStageAndTheBossLeadsTheBars()
    {
        Play.Start("BossScene", setup: () => { PlayerData.currentStage = 5; PlayerData.stageUnlock = 5; });
        Play.Do("wait 10");
        Assert.Equal(100, Play.Get<BossScript>("boss").power);
        Assert.Equal(8f, Play.Get<BossScript>("boss").touchCount);
        ulong player = Duel.playerOil, boss = Duel.bossOil;
        // The boss bar's x scale is its share of all oil, truncated to whole percent: boss 300 and
        // player 100 give 300·100/400 = 75, shown as 0.75.
        Assert.Equal((ulong)(boss * 100 / (player + boss)) / 100f, Play.Find("bossGraph").transform.localScale.x, 2);
        Assert.Equal(3f, Play.Find("boss/fireParticle").transform.localScale.x, 1);
        Play.Do("wait 10");
        Assert.Equal("Defeat...", Play.Text("readyText"));
        // The loss lowers the current stage from 5 to 4 but leaves stageUnlock at 5.
        Assert.Equal(4, (int)PlayerData.currentStage);
        Assert.Equal(5, (int)PlayerData.stageUnlock);
        Play.Do("wait 4");
        Assert.Equal("Stage 4", Play.Text("stageNameText"));
    }

    [Fact]
    public void ATieCountsAsAWinAndKeepsAHigherUnlock()
    {
        Play.Start("BossScene", setup: () => PlayerData.stageUnlock = 5);
        Play.Do("wait 4.4");
        // Zeroing the player's power at 4.4 s leaves both totals at 0; the test treats that tie as
        // a win, so the stage goes from 0 to 1 and the higher unlock of 5 is kept.
        Play.Get<PlayerScript>("player").power = 0;
        Play.Do("wait 16");
        Assert.Equal(0UL, (ulong)Duel.playerOil);
        Assert.Equal(0UL, (ulong)Duel.bossOil);
        Assert.Equal(1, (int)PlayerData.currentStage);
        Assert.Equal(5, (int)PlayerData.stageUnlock);
    }
}
