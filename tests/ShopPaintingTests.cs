/*
 * Covers the shop and painting screens. Shop tabs swap one list in and out, costumes are bought
 * with crystals and then equipped, and money-for-crystal exchanges are saved at once. Crystal
 * packs arrive only with a paying IStore. The painting display browses costumes with wrap-around
 * and sells colours for 10 crystals. The shop is opened by its button on stage 1; the painting
 * screen is reached by walking three tiles left and two down. Store.current is swapped only inside
 * try/finally, so later tests get the non-paying store back.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopPaintingTests
{
    /// <summary>A store that charges: only the tests may use one.</summary>
    class PaidStore : IStore
    {
        /// <summary>
        /// Approves every purchase and returns a receipt built from the product id.
        /// </summary>
        public bool Purchase(string productId, out string receipt)
        {
            receipt = "receipt-" + productId;
            return true;
        }
    }

    static void OpenShopOnAStage(System.Action setup = null)
    {
        // The caller's setup runs after currentStage is set, so it can still override it.
        Play.Start(setup: () => { PlayerData.currentStage = 1; setup?.Invoke(); });
        Play.Do("click ShopButton");
    }

    [Fact]
    public void ShopOpensWithOneListPerTabAndClosesAgain()
    {
        OpenShopOnAStage();
        // The player cannot move while the shop is open; closing it restores movement.
        Assert.False(Play.Player.canMove);
        Assert.NotNull(Play.Find("CostumeList"));
        Assert.Null(Play.Find("ExchangeList"));
        Play.Do("click CategoryExchange");
        Assert.NotNull(Play.Find("ExchangeList"));
        Assert.Null(Play.Find("CostumeList"));
        // The selected tab uses the selected sprite and the other tab the plain one.
        Assert.Equal("ui/categoryButtonSelected", Play.Get<Image>("CategoryExchange").sprite.name);
        Assert.Equal("ui/categoryButton", Play.Get<Image>("CategoryCostume").sprite.name);
        Play.Do("click ShopClose");
        Assert.Null(Play.Find("ShopCanvas"));
        Assert.True(Play.Player.canMove);
    }

    [Fact]
    public void CostumesAreBoughtWithCristalThenEquipped()
    {
        OpenShopOnAStage(() => PlayerData.cristal = 100);
        Assert.Equal("30", Play.Text("Costume1/costumePrice"));
        Assert.Equal("Equipped", Play.Text("Costume0/costumePrice"));
        // Clicking costume 5 spends nothing here, and it stays locked with an empty unlock string
        // at the end.
        Play.Do("click Costume5");
        Assert.Equal(100, (int)PlayerData.cristal);
        Play.Do("click Costume1");
        // The first click on an unowned costume buys it (100 − 30 = 70). A second click equips it,
        // and the previously worn costume drops back to Owned.
        Assert.Equal(70, (int)PlayerData.cristal);
        Assert.Equal("Owned", Play.Text("Costume1/costumePrice"));
        Play.Do("click Costume1");
        Assert.Equal(1, (int)PlayerData.currentCostumeId);
        Assert.Equal("Equipped", Play.Text("Costume1/costumePrice"));
        Assert.Equal("Owned", Play.Text("Costume0/costumePrice"));
        // The player's frames follow costume id and colour: costume 1, basic.
        Assert.Equal("Sprites/costume/1/basic/frame3", Play.Get<AdvancedAnimator>("player").animationResources[0].name);
        Play.Do("click Costume5");
        Assert.Equal(70, (int)PlayerData.cristal);
        Assert.Equal("", (string)PlayerData.isCostumeUnlocked[5]);
    }

    [Fact]
    public void ExchangePaysMoneyForCristalAndSaves()
    {
        OpenShopOnAStage(() => { PlayerData.cristal = 15; PlayerData.drilLevel = 10; });
        Play.Do("click CategoryExchange", "wait 0.1");
        Assert.Equal("10,000 $ for 10 crystals", Play.Text("Exchange0/exchangeText"));
        Assert.Equal("60,000 $ for 50 crystals", Play.Text("Exchange1/exchangeText"));
        // Exchange 0 turns 10 crystals into 10,000 $, leaving 15 − 10 = 5. With only 5 left, the
        // second click changes nothing.
        Play.Do("click Exchange0");
        Assert.Equal(10000UL, (ulong)PlayerData.money);
        Assert.Equal(5, (int)PlayerData.cristal);
        // The exchange is written to the playerData file straight away.
        Assert.Contains("\"money\": 10000", File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerData")));
        Play.Do("click Exchange0");
        Assert.Equal(10000UL, (ulong)PlayerData.money);
        Assert.Equal(5, (int)PlayerData.cristal);
    }

    [Fact]
    public void CristalPacksFailUnpaidAndArriveWhenPaid()
    {
        OpenShopOnAStage();
        // With the default store the purchase fails, logs the failure and adds no crystals.
        Play.Do("click CategoryCristal", "click 55cristal");
        Assert.Equal(0, (int)PlayerData.cristal);
        Assert.Contains(Play.log, l => l.StartsWith("Purchase failed: 55cristal"));
        Store.current = new PaidStore();
        try
        {
            foreach (string pack in new[] { "10cristal", "55cristal", "120cristal", "400cristal", "660cristal" }) Play.Do("click " + pack);
        }
        finally { Store.current = new UnpaidStore(); }
        // The five packs add 10 + 55 + 120 + 400 + 660 = 1245.
        Assert.Equal(1245, (int)PlayerData.cristal);
    }

    static void OpenPainting(System.Action setup = null)
    {
        Play.Start(setup: setup);
        Play.Step("padLeft", 3);
        Play.Step("padDown", 2);
    }

    [Fact]
    public void PaintingBrowsesTheCostumesWrappingRoundWithLocks()
    {
        OpenPainting();
        Assert.Equal("Worker", Play.Text("displayText"));
        // A lock's x scale is 0 when hidden and 1 when shown: costume 0 is owned and its right
        // neighbour is not.
        Assert.Equal(0f, Play.Find("displayCenter/lock").transform.localScale.x);
        Assert.Equal(1f, Play.Find("displayRight/lock").transform.localScale.x);
        Play.Do("press PaintRight", "release PaintRight", "wait 0.5");
        Assert.Equal("Miner", Play.Text("displayText"));
        Assert.Equal(1f, Play.Find("displayCenter/lock").transform.localScale.x);
        // Two steps left from Miner go back to Worker, then wrap past 0 to the last costume, index
        // 5, named Robot.
        Play.Do("press PaintLeft", "release PaintLeft", "wait 0.5", "press PaintLeft", "release PaintLeft", "wait 0.5");
        Assert.Equal("Robot", Play.Text("displayText"));
        Assert.Equal(5, Play.Get<PaintingDisplay>("UpDisplay").displayIndex);
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void ANewColourIsBoughtWithTenCristalThenWorn()
    {
        OpenPainting(() => PlayerData.cristal = 5);
        // An unowned colour opens the buy popup. With 5 crystals the purchase fails and the popup
        // stays open.
        Play.Do("click ColorRed", "wait 0.6");
        Assert.Equal(1f, Play.Find("PaintingPopup").transform.localScale.x, 2);
        Play.Do("click PaintingPopupBuy", "wait 0.6");
        Assert.Equal(1f, Play.Find("PaintingPopup").transform.localScale.x, 2);
        Assert.Equal("b", (string)PlayerData.isCostumeUnlocked[0]);
        PlayerData.cristal = 12;
        // With 12 crystals the buy spends 10, turns costume 0's unlock string from "b" to "br",
        // equips red, closes the popup and saves.
        Play.Do("click PaintingPopupBuy", "wait 0.6");
        Assert.Equal(0f, Play.Find("PaintingPopup").transform.localScale.x, 2);
        Assert.Equal(2, (int)PlayerData.cristal);
        Assert.Equal("br", (string)PlayerData.isCostumeUnlocked[0]);
        Assert.Equal("red", (string)PlayerData.currentCostumeColor);
        Assert.Equal("Sprites/costume/0/red/frame3", Play.Get<AdvancedAnimator>("player").animationResources[0].name);
        Assert.Contains("\"br\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerData")));
        // Once red is owned, switching back to it opens no popup.
        Play.Do("click ColorBasic", "click ColorRed", "wait 0.6");
        Assert.Equal(0f, Play.Find("PaintingPopup").transform.localScale.x, 2);
        Assert.Equal("Sprites/costume/0/red/frame3", Play.Get<AdvancedAnimator>("player").animationResources[0].name);
    }

    [Fact]
    public void AWornColourIsNotCarriedToACostumeThatLacksIt()
    {
        // Costume 0 owns red but costume 1 only basic, so moving to costume 1 resets the worn
        // colour to basic.
        OpenPainting(() => PlayerData.currentCostumeColor = "red");
        PlayerData.isCostumeUnlocked[0] = "br";
        PlayerData.isCostumeUnlocked[1] = "b";
        Play.Do("press PaintRight", "release PaintRight", "wait 0.5");
        Assert.Equal("basic", (string)PlayerData.currentCostumeColor);
        Assert.Equal("Sprites/costume/1/basic/frame3", Play.Get<AdvancedAnimator>("player").animationResources[0].name);
    }
}
