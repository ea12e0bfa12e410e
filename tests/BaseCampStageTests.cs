/*
 * Moves the player with Play's pad steps and clicks, then checks LandManager, PlayerData and the
 * UI. It covers portals opening and closing their buildings' canvases, buying and entering
 * chapters, a generated stage's layout, the rocket, the chest, recall and a scene transition.
 * Checks on a new scene follow three-second waits. Most tests end with Debug.exceptionCount at 0,
 * the counter the Debug stub raises for each logged exception.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BaseCampStageTests
{
    /// <summary>
    /// Each row gives a canvas and its close button, then one or two pad legs of direction and tile
    /// count from the start; a null second direction means there is only one leg.
    /// </summary>
    [Theory]
    [InlineData("RelicCanvas", "RelicClose", "padUp", 3, null, 0)]
    [InlineData("ShopCanvas", "ShopClose", "padUp", 1, "padLeft", 3)]
    [InlineData("StageSelectCanvas", "StageSelectClose", "padUp", 1, "padRight", 3)]
    [InlineData("RankingCanvas", "RankingClose", "padDown", 2, null, 0)]
    [InlineData("PaintingCanvas", "PaintingClose", "padLeft", 3, "padDown", 2)]
    public void ArrivingOnAPortalOpensItsBuildingAndCloseUnlocks(string canvas, string close, string pad1, int tiles1, string pad2, int tiles2)
    {
        Play.Start();
        Play.Step(pad1, tiles1);
        if (pad2 != null) Play.Step(pad2, tiles2);
        Assert.NotNull(Play.Find(canvas));
        // While a canvas is open, walking, touch and mode changes are all blocked; closing
        // restores walking and touch.
        Assert.False(Play.Player.canMove);
        Assert.False(TouchManager.canTouch);
        Assert.False(ChangeModeUi.canChange);
        Play.Do("click " + close);
        Assert.Null(Play.Find(canvas));
        Assert.True(Play.Player.canMove);
        Assert.True(TouchManager.canTouch);
        Assert.Equal(0, Debug.exceptionCount);
    }

    /// <summary>
    /// Path of the i-th stageButton clone for Play's lookups.
    /// </summary>
    static string Button(int i) => "stageButton(Clone)#" + i;

    [Fact]
    public void StageSelectListsChaptersAndBuysTheNextOne()
    {
        // 1000 covers chapter 1's cost of 300 but not chapter 2's 1,500.
        Play.Start(setup: () => PlayerData.money = 1000);
        Play.Step("padUp");
        Play.Step("padRight", 3);
        Assert.Equal(21, Play.Find("StageSelectContent").transform.childCount);
        Assert.Equal("Mud Oil", Play.Text(Button(0) + "/stageName"));
        Assert.Equal("Level : 1", Play.Text(Button(0) + "/stageInfo"));
        Assert.Equal("300", Play.Text(Button(1) + "/stageCost/stageCostText"));
        Assert.Equal("???", Play.Text(Button(1) + "/stageName"));
        Assert.Equal("Locked", Play.Text(Button(2) + "/stageInfo"));
        Assert.Equal("1,500", Play.Get<StageSelectButtonScript>(Button(2)).cost.ToString("#,0"));

        // Neither clicking chapter 2, which isn't next in line, nor dragging chapter 1's button
        // may buy anything; only a plain click on chapter 1 does.
        Play.Do("click " + Button(2), "drag " + Button(1) + " 60 0");
        Assert.Equal(0, (int)PlayerData.unlockChapter);
        Play.Do("click " + Button(1), "wait 0.1");
        Assert.Equal(1, (int)PlayerData.unlockChapter);
        // 1000 - 300 leaves 700, and the unlock is already in the playerData file.
        Assert.Equal(700UL, (ulong)PlayerData.money);
        Assert.Equal("Level : 3", Play.Text(Button(1) + "/stageInfo"));
        Assert.Contains("\"chapterUnlock\": 1", File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerData")));
        // Chapter 2's 1,500 exceeds the 700 left, so this click changes nothing.
        Play.Do("click " + Button(2));
        Assert.Equal(1, (int)PlayerData.unlockChapter);
        Assert.Equal(700UL, (ulong)PlayerData.money);

        // Clicking the owned chapter enters its stage 1, on a 20-tile map.
        Play.Do("click " + Button(1), "wait 3");
        Assert.Equal(1, (int)PlayerData.currentStage);
        Assert.Equal(1, (int)PlayerData.currentChapter);
        Assert.Equal(20, LandManager.instance.mapSize);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void StageMapHoldsTheChaptersOilRocketChestAndPlayer()
    {
        Play.Start(setup: () => { PlayerData.currentStage = 3; PlayerData.currentChapter = 4; });
        Play.Do("wait 3");
        var land = LandManager.instance;
        Assert.Equal(20, land.mapSize);
        int blocked = 0, oil = 0;
        for (int y = 0; y < 20; y++)
            for (int x = 0; x < 20; x++)
            {
                // Blocked tiles must hold no object, so they read as level 0 and never count as
                // oil.
                int level = LandManager.mapArray[x, y]?.GetComponent<LandScript>().oilLevel ?? 0;
                if (!land.GetTileIsBlank(x, y)) { blocked++; Assert.Null(LandManager.mapArray[x, y]); continue; }
                if (level != 0) { oil++; Assert.Equal(5, System.Math.Abs(level)); }
            }
        // Blocked tiles and oil must both exist, and neither may fill all 400 tiles.
        Assert.InRange(blocked, 1, 399);
        Assert.InRange(oil, 1, 399);
        // The rocket and the chest sit on open tiles with no oil.
        foreach (var special in new[] { land.rocketPosition, land.chestPosition })
        {
            Assert.True(land.GetTileIsBlank((int)special.x, (int)special.y));
            Assert.Equal(0, LandManager.mapArray[(int)special.x, (int)special.y].GetComponent<LandScript>().oilLevel);
        }
        Vector2 at = Play.Player.currentPos;
        Assert.Equal(new Vector2(Mathf.RoundToInt(at.x), Mathf.RoundToInt(at.y)), at);
        Assert.True(land.GetTileIsBlank((int)at.x, (int)at.y));
        // In a stage the arrows show at 0.9, Recall and Shop at 1, and Setting is hidden.
        Assert.Equal(0.9f, Play.Find("rocketArrow").transform.localScale.x, 2);
        Assert.Equal(0.9f, Play.Find("chestArrow").transform.localScale.x, 2);
        Assert.Equal(1f, Play.Find("RecallButton").transform.localScale.x);
        Assert.Equal(1f, Play.Find("ShopButton").transform.localScale.x);
        Assert.Equal(0f, Play.Find("SettingButton").transform.localScale.x);
        Assert.Equal("Stage 3", Play.Text("stageNameText"));
        Assert.Equal(0, Debug.exceptionCount);
    }

    /// <summary>Puts the player beside the target tile, away from the tile to avoid, and steps onto it.</summary>
    static void ArriveOn(Vector2 target, Vector2 avoid)
    {
        int x = (int)target.x, y = (int)target.y;
        // Reads as (x > 0 and left is not avoid) or x == 19 or right is avoid. For target (5, 3)
        // and avoid (4, 3), left is avoid and right isn't, so the player goes on (6, 3) and steps
        // left.
        bool fromLeft = x > 0 && new Vector2(x - 1, y) != avoid || x == 19 || new Vector2(x + 1, y) == avoid;
        Play.PutPlayerOn(fromLeft ? x - 1 : x + 1, y);
        Play.Step(fromLeft ? "padRight" : "padLeft");
    }

    [Fact]
    public void ArrivingOnTheRocketLaunchesToTheNextStage()
    {
        Play.Start(setup: () => PlayerData.currentStage = 1);
        var land = LandManager.instance;
        // Landing on the rocket raises currentStage at once; the new stage, with a new
        // LandManager, is in place after three seconds.
        ArriveOn(land.rocketPosition, land.chestPosition);
        Assert.Equal(2, (int)PlayerData.currentStage);
        Play.Do("wait 3");
        Assert.NotSame(land, LandManager.instance);
        Assert.Equal("Stage 2", Play.Text("stageNameText"));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void ChestPausesPlayAndItsAdPaysFifteenTimesDrillLevelSquared()
    {
        Play.Start(setup: () => { PlayerData.currentStage = 1; PlayerData.drilLevel = 2; });
        var land = LandManager.instance;
        ArriveOn(land.chestPosition, land.rocketPosition);
        Play.Do("wait 0.5");
        Assert.Equal(1f, Play.Find("ChestPopup").transform.localScale.x, 2);
        Assert.False(Play.Player.canMove);
        Play.Do("click ChestWatchAd", "wait 1");
        // The ad reward is 15 × 2² = 60, from a start of 0 money.
        Assert.Equal(60UL, (ulong)PlayerData.money);
        Assert.True(land.chestObject == null);
        Assert.Equal(0f, Play.Find("chestArrow").transform.localScale.x);
        Assert.Equal(0f, Play.Find("ChestPopup").transform.localScale.x, 2);
        Assert.True(Play.Player.canMove);
    }

    [Fact]
    public void ChestCancelClosesThePopupAndKeepsTheChest()
    {
        Play.Start(setup: () => PlayerData.currentStage = 1);
        var land = LandManager.instance;
        ArriveOn(land.chestPosition, land.rocketPosition);
        Play.Do("click ChestCancel", "wait 1");
        Assert.Equal(0f, Play.Find("ChestPopup").transform.localScale.x, 2);
        Assert.True(Play.Player.canMove);
        Assert.True(land.chestObject != null);
        Assert.Equal(0UL, (ulong)PlayerData.money);
    }

    [Fact]
    public void RecallBringsThePlayerBackToTheBaseCamp()
    {
        Play.Start(setup: () => PlayerData.currentStage = 4);
        // Recall from stage 4 returns to stage 0, the 9-tile base camp, with the player at its
        // centre (4, 4).
        Play.Do("click RecallButton", "wait 3");
        Assert.Equal(0, (int)PlayerData.currentStage);
        Assert.Equal(9, LandManager.instance.mapSize);
        Assert.Equal(new Vector2(4, 4), Play.Player.currentPos);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void ATransitionAlongAUnitDiagonalCoversLoadsAndUncovers()
    {
        Play.Start();
        var before = LandManager.instance;
        // Afterwards a new LandManager exists and every transition panel is back to an x scale of
        // 0.
        TransitionManager.instance.LoadSceneWithTransition(0, new Vector2(-0.7071f, -0.7071f), 0.7f);
        Play.Do("wait 3");
        Assert.NotSame(before, LandManager.instance);
        foreach (GameObject panel in TransitionManager.instance.transitionPanels)
            Assert.Equal(0f, panel.transform.localScale.x, 2);
    }
}
