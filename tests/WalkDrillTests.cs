/*
 * Covers movement and drilling in the game scene. A pad tap moves the player one grid tile, a held
 * pad keeps flying until release, and the map edge stops walking. Drilling tests hold the drill
 * button on a tile found by TileWhere, or call Dril on an instantiated tile to check hp, payments
 * and running out. The rest check auto drill and the two upgrade buttons, which buy levels with
 * money while held.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WalkDrillTests
{
    /// <summary>
    /// The left jet flame's x scale: 0 while walking, 1 while flying.
    /// </summary>
    static float FireScale => Play.Find("fireEffectLeft").transform.localScale.x;

    [Fact]
    public void PadsWalkTileByTileAndFlyOverBlockedTiles()
    {
        Play.Start();
        Play.Step("padRight");
        Assert.Equal(new Vector2(5, 4), Play.Player.currentPos);
        Assert.Equal(1f, Play.Player.transform.localScale.x);
        Assert.Equal(0f, FireScale);
        Play.Step("padRight");
        // The second step, to (6, 4), is taken at jet speed with the flame shown.
        Assert.Equal(new Vector2(6, 4), Play.Player.currentPos);
        Assert.Equal(Play.Player.playerJetSpeed, Play.Player.playerSpeed);
        Assert.Equal(1f, FireScale);
        // Holding left for 1.2 s flips the sprite and carries the player past the start column.
        // After release the player must settle on a whole tile in the same row.
        Play.Do("press padLeft", "wait 1.2", "release padLeft", "wait 1");
        Assert.Equal(-1f, Play.Player.transform.localScale.x);
        Vector2 at = Play.Player.currentPos;
        Assert.True(at.x < 4 && at.x == Mathf.RoundToInt(at.x) && at.y == 4, at.ToString());
    }

    [Fact]
    public void WalkingNeverLeavesTheMap()
    {
        Play.Start();
        // Five steps left from x = 4 stop at 0, and five up from y = 4 stop at 8, the last tile of
        // the 9-wide map.
        Play.Step("padLeft", 5);
        Assert.Equal(new Vector2(0, 4), Play.Player.currentPos);
        Play.Step("padUp", 5);
        Assert.Equal(new Vector2(0, 8), Play.Player.currentPos);
    }

    [Fact]
    public void HoldingTheDrillButtonDrillsPlainGround()
    {
        Play.Start(setup: () => PlayerData.earnLevel = 10);
        Play.Do("press buttonBase", "wait 1");
        Assert.True(ChangeModeUi.isDrilling);
        // Drilling zooms the camera from size 3 to 2.25 and shows the land hp bar and oil name;
        // releasing reverses both.
        Assert.Equal(2.25f, Camera.main.orthographicSize, 2);
        Assert.Equal(1f, Play.Find("landHpBar").transform.localScale.x);
        Assert.Equal(1f, Play.Find("OilNameText").transform.localScale.x, 2);
        ulong earned = PlayerData.money;
        // With earnLevel 10, one second on plain ground earns 110 to 124 in +2$ payments. After
        // release at most one more 2 $ payment may land.
        Assert.InRange(earned, 110UL, 124UL);
        Assert.Contains(Engine.Objects, o => o.name == "earnMoneyEffect(Clone)" && o.activeInHierarchy && o.GetComponent<Text>().text == "+2$");
        Play.Do("release buttonBase", "wait 1");
        Assert.False(ChangeModeUi.isDrilling);
        Assert.Equal(3f, Camera.main.orthographicSize, 2);
        Assert.Equal(0f, Play.Find("landHpBar").transform.localScale.x);
        Assert.InRange((ulong)PlayerData.money - earned, 0UL, 2UL);
    }

    static LandScript TileWhere(System.Func<LandScript, bool> match, out int x, out int y)
    {
        // Scans row by row for the first non-null tile where GetTileIsBlank is true, that is
        // neither the rocket nor the chest, and that matches the predicate. When none does, it
        // returns null with x and y set to -1.
        for (y = 0; y < LandManager.instance.mapSize; y++)
            for (x = 0; x < LandManager.instance.mapSize; x++)
                if (LandManager.mapArray[x, y] != null && LandManager.instance.GetTileIsBlank(x, y) && new Vector2(x, y) != LandManager.instance.rocketPosition
                    && new Vector2(x, y) != LandManager.instance.chestPosition && match(LandManager.mapArray[x, y].GetComponent<LandScript>()))
                    return LandManager.mapArray[x, y].GetComponent<LandScript>();
        x = y = -1;
        return null;
    }

    [Fact]
    public void DrillingAnOilTileShowsItsNameAndPaysItsMoney()
    {
        // Stage 1, chapter 1 and drill level 3 give a level-2 oil tile to stand on.
        Play.Start(setup: () => { PlayerData.currentStage = 1; PlayerData.currentChapter = 1; PlayerData.drilLevel = 3; });
        var tile = TileWhere(t => t.oilLevel == 2, out int x, out int y);
        Play.PutPlayerOn(x, y);
        Play.Do("press buttonBase", "wait 0.2");
        Assert.Equal("Sand Oil <3Lv>", Play.Text("OilNameText"));
        // At drill level 3 the oil name is black. In the next test, with the default drill level,
        // the same kind of tile shows red.
        Assert.Equal(Color.black, Play.Get<Text>("OilNameText").color);
        Assert.Equal(12UL, (ulong)PlayerData.money);
        Assert.Equal(2, tile.earnCount);
        Play.Do("release buttonBase");
    }

    [Fact]
    public void OilAboveTheDrillLevelShowsRedAndBlockedTilesCannotBeDrilled()
    {
        Play.Start(setup: () => { PlayerData.currentStage = 1; PlayerData.currentChapter = 1; });
        TileWhere(t => t.oilLevel == 2, out int x, out int y);
        Play.PutPlayerOn(x, y);
        Play.Do("press buttonBase", "wait 0.1", "release buttonBase");
        Assert.Equal(Color.red, Play.Get<Text>("OilNameText").color);
        // Finds the first row in column 0 where GetTileIsBlank is false. Standing there and
        // pressing drill must neither start drilling nor pay.
        for (y = 0; y < LandManager.instance.mapSize && LandManager.instance.GetTileIsBlank(0, y); y++) { }
        Play.PutPlayerOn(0, y);
        Play.Do("wait 0.5", "press buttonBase", "wait 0.5");
        Assert.False(ChangeModeUi.isDrilling);
        Assert.Equal(0UL, (ulong)PlayerData.money);
    }

    [Fact]
    public void OilRunsOutAfterItsCountAndTurnsToPlainGround()
    {
        Play.Start();
        var tile = Object.Instantiate(LandManager.instance.lands[1]).GetComponent<LandScript>();
        tile.SetOilLevel(1);
        Play.Do("wait 0.1");
        Assert.Equal(0.9f, tile.Dril(1), 3);
        // Four hits of 10 pay 20 in all. Then maxHp is -1 and the tile's child objects are gone,
        // so the next hit pays 1 more, 20 to 21.
        for (int payments = 0; payments < 4; payments++) tile.Dril(10);
        Assert.Equal(20UL, (ulong)PlayerData.money);
        Assert.Equal(-1, tile.maxHp);
        Play.Do("wait 0.1");
        Assert.Equal(0, tile.transform.childCount);
        tile.Dril(1);
        Assert.Equal(21UL, (ulong)PlayerData.money);
    }

    [Fact]
    public void DrillFarBelowTheOilLevelHitsForAFifth()
    {
        Play.Start();
        var tile = Object.Instantiate(LandManager.instance.lands[1]).GetComponent<LandScript>();
        tile.SetOilLevel(5);
        // Against level 5, a drill of 2 leaves hp at 150, while a drill of 3 removes a full 3 (150
        // to 147).
        tile.Dril(2);
        Assert.Equal(150, tile.GetHp());
        tile.Dril(3);
        Assert.Equal(147, tile.GetHp());
    }

    [Fact]
    public void AutoDrillDrillsEveryBeatUntilWalkMode()
    {
        Play.Start();
        // Auto drill pays 3 over 1.9 s on plain ground. Pressing the drill button switches to walk
        // mode, and payments then stop.
        Play.Do("click AutoDrilButton", "wait 1.9");
        Assert.Equal(3UL, (ulong)PlayerData.money);
        Play.Do("press buttonBase", "release buttonBase");
        ulong stopped = PlayerData.money;
        Play.Do("wait 2");
        Assert.Equal(stopped, (ulong)PlayerData.money);
    }

    [Fact]
    public void AutoDrillUpgradesShortenTheBeatThenDrillTwiceAFrame()
    {
        Play.Start();
        // After 401 upgrades, one second of auto drill earns 120 to 126.
        for (int i = 0; i < 401; i++) Play.Find("player").GetComponent<AutoDrilManager>().UpgradeMinusDuration();
        Play.Do("click AutoDrilButton", "wait 1");
        Assert.InRange((ulong)PlayerData.money, 120UL, 126UL);
    }

    [Fact]
    public void HoldingUpgradeDrillBuysLevelsWhileMoneyLasts()
    {
        Play.Start(setup: () => PlayerData.money = 100);
        Play.Do("press UpgradeDrill");
        Assert.Equal(0.75f, Play.Find("levelUpEffect").GetComponent<SpriteRenderer>().color.a, 2);
        Play.Do("wait 2", "release UpgradeDrill");
        // From level 1 with 100 money, two seconds of holding buy levels up to 4 and leave 30. The
        // next level costs 80, more than remains, so the button greys.
        Assert.Equal(4, (int)PlayerData.drilLevel);
        Assert.Equal(4, (int)PlayerData.highestDrilLevel);
        Assert.Equal(30UL, (ulong)PlayerData.money);
        Assert.Equal("80 $", Play.Text("UpgradeDrill/drillPrice"));
        Assert.Equal("DMG : LV 4", Play.Text("UpgradeDrill/drillLevel"));
        Assert.Equal(new Color(0.7f, 0.7f, 0.7f), Play.Get<Image>("UpgradeDrill").color);
    }

    [Fact]
    public void UpgradeEfficiencyCostsFiveTimesItsLevelSquared()
    {
        Play.Start(setup: () => { PlayerData.money = 30; PlayerData.earnLevel = 1; });
        Play.Do("press UpgradeEfficient", "wait 1", "release UpgradeEfficient");
        // Each level costs 5 × level²: 5 for level 1 to 2 and 20 for 2 to 3, leaving 30 − 25 = 5.
        // Level 3 to 4 would cost 45, so holding longer buys nothing.
        Assert.Equal(3, (int)PlayerData.earnLevel);
        Assert.Equal(5UL, (ulong)PlayerData.money);
        Assert.Equal("EFC : LV 3", Play.Text("UpgradeEfficient/efficientLevel"));
        Play.Do("press UpgradeEfficient", "wait 2", "release UpgradeEfficient");
        Assert.Equal(3, (int)PlayerData.earnLevel);
    }

    [Fact]
    public void KeyRReloadsTheScene()
    {
        Play.Start();
        var before = LandManager.instance;
        Play.Step("padRight");
        // Pressing R reloads the scene: a new LandManager instance exists and the player is back
        // at (4, 4).
        Play.Do("key R", "wait 0.5");
        Assert.NotSame(before, LandManager.instance);
        Assert.Equal(new Vector2(4, 4), Play.Player.currentPos);
        Assert.Equal(0, Debug.exceptionCount);
    }
}
