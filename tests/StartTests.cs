/*
 * Smoke tests for the two scenes. The game scene must build a 9×9 map with the base-camp
 * buildings, their labels, the player at (4, 4) and fresh UI values. The boss scene must play out
 * on its own and hand back to the game scene within 25 seconds. Neither may raise an exception.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void GameSceneStartsInTheBaseCamp()
    {
        Play.Start();
        Play.Do("wait 3");
        Assert.Equal(9, LandManager.instance.mapSize);
        Assert.Equal(new[] { "Relic(Clone)", "Shop(Clone)", "Ranking(Clone)", "Launchpad(Clone)", "Painting(Clone)", "Tent(Clone)" },
            Camera.main.GetComponent<BasecampObjects>().basecampObjects.Select(o => o.name));
        var names = Engine.Objects.Where(o => o.GetComponent<BaseCampName>() != null).Select(o => o.GetComponent<UnityEngine.UI.Text>().text);
        // Only four of the six buildings carry a name label. The names are sorted before
        // comparing, so layout order does not matter.
        Assert.Equal(new[] { "Launch Pad", "Painting", "Ranking", "Shop" }, names.OrderBy(n => n));
        Assert.Equal(new Vector2(4, 4), Play.Player.currentPos);
        Assert.Equal(0UL, (ulong)PlayerData.money);
        Assert.Equal("DMG : LV 1", Play.Text("UpgradeDrill/drillLevel"));
        Assert.Equal("Base Camp", Play.Text("basecampText"));
        Assert.True(Play.Find("basecampText").transform.localScale.y > 0.5f);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void BossSceneRunsTheDuelAndReturnsToGameScene()
    {
        Play.Start("BossScene");
        Play.Do("wait 25");
        Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(0, Debug.exceptionCount);
    }
}
