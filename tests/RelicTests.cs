/*
 * Exercises relics, kept in PlayerData.relicList as "rank/code" strings sorted by descending rank.
 * The gacha spends 30 crystals, or an ad, for a random pair. Each code has a summed effect. The
 * inventory grid shows a detail text, Enchant mode synthesises five of a rank, and rebirth draws
 * relics one display at a time before resetting progress. Most tests reach the relic UI by walking
 * three tiles up from the start, then click objects by name; list-item clones are addressed by an
 * index suffix.
 */
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RelicTests
{
    /// <summary>
    /// Relics are appended after the scene has started, then the player walks three tiles up, where
    /// the tests expect the relic UI to be reachable.
    /// </summary>
    static void OpenRelics(int cristal = 0, int drilLevel = 1, params string[] relics)
    {
        Play.Start(setup: () => { PlayerData.cristal = cristal; PlayerData.drilLevel = drilLevel; });
        PlayerData.relicList.AddRange(relics.Select(r => (ObscuredString)r));
        Play.Step("padUp", 3);
    }

    static string[] Relics => PlayerData.relicList.Select(r => (string)r).ToArray();
    static string Item(int i) => "relicItem(Clone)#" + i;

    [Fact]
    public void GachaPaysDrawsSortsAndShowsTheRelic()
    {
        OpenRelics(40, 1, "3/0", "0/1");
        Play.Do("click GachaButton");
        // One paid draw costs 30 crystals: 40 leaves 10.
        Assert.Equal(10, (int)PlayerData.cristal);
        Assert.Equal(3, Relics.Length);
        int[] ranks = Relics.Select(r => int.Parse(r.Split('/')[0])).ToArray();
        // After the new relic is inserted, the list must still be in descending rank order.
        Assert.Equal(ranks.OrderByDescending(r => r), ranks);
        Assert.NotNull(Play.Find("RelicDisplayFrame"));
        // Picks out the drawn entry: a value that is not one of the two seeded ones, or a seeded
        // value that now appears twice.
        string drawn = Relics.First(r => r != "3/0" && r != "0/1" || Relics.Count(x => x == r) > 1);
        string[] rc = drawn.Split('/');
        // The sprite is named by code then rank, so "3/0" would give images/Relics/03. The title
        // ends with the name indexed by code: 0 Lucky Coin, 1 Ancient Drill Bit, 2 Oil Lamp.
        Assert.Equal("images/Relics/" + rc[1] + rc[0], Play.Get<Image>("RelicDisplayImage").sprite.name);
        Assert.EndsWith(new[] { "Lucky Coin", "Ancient Drill Bit", "Oil Lamp" }[int.Parse(rc[1])], Play.Text("RelicDisplayText"));
        Play.Do("click RelicDisplayClose");
        Assert.Null(Play.Find("RelicDisplayFrame"));
        Assert.Equal(3, Play.Find("RelicListUi").transform.childCount);
        Play.Do("click " + Item(0));
        Assert.StartsWith(Play.Get<RelicItem>(Item(0)).transform.GetChild(1).GetComponent<Text>().text + " ", Play.Text("InventoryText"));
        // With 10 crystals left a second paid draw adds nothing. The ad button still adds a relic
        // and leaves the crystals at 10.
        Play.Do("click GachaButton");
        Assert.Equal(3, Relics.Length);
        Play.Do("click GachaAdButton");
        Assert.Equal(4, Relics.Length);
        Assert.Equal(10, (int)PlayerData.cristal);
    }

    [Fact]
    public void RelicTitlesCarryRankLettersAndColours()
    {
        Play.Start();
        // ShowDisplay takes rank then code. Rank 7 shows as SSS and rank 3 as AA, each with its
        // own outline colour.
        RelicDisplayManager.instance.ShowDisplay(7, 2);
        Assert.Equal("SSS Oil Lamp", Play.Text("RelicDisplayText"));
        Assert.Equal(new Color(1, 193 / 255f, 67 / 255f), Play.Get<Outline>("RelicDisplayText").effectColor);
        RelicDisplayManager.instance.ShowDisplay(3, 0);
        Assert.Equal("AA Lucky Coin", Play.Text("RelicDisplayText"));
        Assert.Equal(new Color(1, 124 / 255f, 102 / 255f), Play.Get<Outline>("RelicDisplayText").effectColor);
    }

    [Fact]
    public void GachaDrawsByItsPercentagesElseTheLowestLevel()
    {
        Play.Start();
        for (int i = 0; i < 20; i++)
        {
            // Gacha returns {rank, code}. A weight of 1 at index 2 always gives rank 2, and
            // all-zero weights give 6, the second argument, with a code still in 0 to 2. The 20
            // repeats cover several random draws.
            Assert.Equal(2, RelicManager.instance.Gacha(new[] { 0f, 0f, 1f }, 6)[0]);
            Assert.Equal(6, RelicManager.instance.Gacha(new[] { 0f, 0f }, 6)[0]);
            Assert.InRange(RelicManager.instance.Gacha(new[] { 0f, 0f }, 6)[1], 0, 2);
        }
    }

    [Fact]
    public void SortPutsHigherRanksFirstAndGroupsCodes()
    {
        Play.Start();
        PlayerData.relicList.AddRange(new ObscuredString[] { "0/1", "4/0", "0/2", "4/2", "0/1", "7/1" });
        RelicManager.instance.QuickSortRelic();
        // Ranks come out descending, codes within a rank also descend, and equal entries end up
        // next to each other.
        Assert.Equal(new[] { "7/1", "4/2", "4/0", "0/2", "0/1", "0/1" }, Relics);
    }

    [Fact]
    public void EffectsSumEachCodesBonusAfterEveryChange()
    {
        Play.Start();
        RelicManager.instance.AddRelicWithSort(3, 0);
        // Rank 3 code 0 adds 170 to code 0; rank 1 code 0 adds 6; rank 2 code 2 adds 32. Each
        // removal subtracts only its own share, so 176 − 170 = 6, then 6 − 6 = 0.
        Assert.Equal(new ulong[] { 170, 0, 0 }, RelicManager.instance.relicEffects);
        RelicManager.instance.AddRelicWithSort(1, 0);
        RelicManager.instance.AddRelicWithSort(2, 2);
        Assert.Equal(new ulong[] { 176, 0, 32 }, RelicManager.instance.relicEffects);
        RelicManager.instance.RemoveRelicWithSort(3, 0);
        Assert.Equal(new ulong[] { 6, 0, 32 }, RelicManager.instance.relicEffects);
        RelicManager.instance.RemoveRelicWithSort(1, 0);
        Assert.Equal(new ulong[] { 0, 0, 32 }, RelicManager.instance.relicEffects);
    }

    [Fact]
    public void InventoryListsFiveARowAndShowsTheTappedRelic()
    {
        OpenRelics(0, 1, "5/1", "1/0", "1/0", "1/0", "1/0", "0/2");
        Assert.Equal(6, Play.Find("RelicListUi").transform.childCount);
        // Items go five to a row, so the sixth (index 5) starts the second row at (-400, -225).
        Assert.Equal(new Vector3(-400, -225, 0), Play.Find(Item(5)).transform.localPosition);
        Assert.Equal("S", Play.Text(Item(0) + "/relicRank"));
        Play.Do("click " + Item(0));
        // Rank 5 shows as S. The sprite name images/Relics/15 is code 1 followed by rank 5.
        Assert.Equal("S Ancient Drill Bit\nDrill power +4800 Level", Play.Text("InventoryText"));
        Assert.Equal("images/Relics/15", Play.Get<Image>("InventoryRelic").sprite.name);
        Play.Do("click " + Item(1));
        // Index 1 is a rank 1 code 0 relic: B, with the same +6 that the effect sums give that
        // pair.
        Assert.Equal("B Lucky Coin\nMoney from oil +6%", Play.Text("InventoryText"));
    }

    [Fact]
    public void FiveRelicsOfARankSynthesiseIntoOneOfTheNext()
    {
        OpenRelics(0, 1, "2/1", "1/0", "1/0", "1/2", "1/1", "1/0");
        Play.Do("click SwitchButton");
        Assert.Equal("Enchant", Play.Text("switchText"));
        // Clicking item 1 twice and then items 0, 2, 3 and 4 does not make a set that synthesises:
        // all six relics stay, and item 0 is drawn greyed.
        foreach (int i in new[] { 1, 1, 0, 2, 3, 4 }) Play.Do("click " + Item(i));
        Assert.Equal(new Color(0.6f, 0.6f, 0.6f), Play.Get<Image>(Item(0)).color);
        Play.Do("click SynthesisButton");
        Assert.Equal(6, Relics.Length);
        // After EnchantRelic0 and items 5 and 1 are clicked, five rank-1 relics fuse into one
        // rank-2 relic. With the existing "2/1" that leaves two rank-2 entries, and the result is
        // already in the save file.
        Play.Do("click EnchantRelic0", "click " + Item(5), "click " + Item(1), "click SynthesisButton");
        Assert.Equal(2, Relics.Length);
        Assert.All(Relics, r => Assert.StartsWith("2/", r));
        Assert.Equal(2, Play.Find("RelicListUi").transform.childCount);
        Assert.NotNull(Play.Find("RelicDisplayFrame"));
        Assert.Contains("\"2/", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "playerData")));
    }

    [Fact]
    public void SssRelicsCannotBeChosenForSynthesis()
    {
        OpenRelics(0, 1, "7/0", "7/0", "7/1", "7/2", "7/0");
        Play.Do("click SwitchButton");
        for (int i = 0; i < 5; i++) Play.Do("click " + Item(i));
        Play.Do("click SynthesisButton");
        // Five rank-7 relics are refused, so all five remain.
        Assert.Equal(5, Relics.Length);
    }

    [Fact]
    public void RebirthDrawsOneRelicAfterAnotherThenResets()
    {
        // Drill level 400, chapter 3 and 5000 money set up a rebirth.
        OpenRelics(0, 400);
        PlayerData.money = 5000;
        PlayerData.unlockChapter = 3;
        Play.Do("click RebirthButton");
        // Rebirth shows one relic at a time and locks movement. Closing the display adds the next
        // relic, and money, drill level, stage and chapter reset only after the last display is
        // closed.
        Assert.Single(Relics);
        Assert.False(Play.Player.canMove);
        Play.Do("click RelicDisplayClose");
        Assert.Equal(2, Relics.Length);
        Assert.Equal(2, Play.Find("RelicListUi").transform.childCount);
        Assert.NotNull(Play.Find("RelicDisplayFrame"));
        Assert.Equal(400, (int)PlayerData.drilLevel);
        Play.Do("click RelicDisplayClose");
        Assert.Null(Play.Find("RelicDisplayFrame"));
        Assert.Equal(0UL, (ulong)PlayerData.money);
        Assert.Equal(0, (int)PlayerData.drilLevel);
        Assert.Equal(0, (int)PlayerData.stageUnlock);
        Assert.Equal(0, (int)PlayerData.unlockChapter);
    }
}
