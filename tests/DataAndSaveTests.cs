/*
 * Checks how game data is read and stored. The normal-oil CSV table is read through
 * CSVDataManager, including large costs that arrive as floats in E notation and must parse the
 * same under a comma-decimal culture. An oil tile takes its stats from a row of that table.
 * PlayerData makes a full save-and-reload round trip through one save folder, and an empty folder
 * gives the defaults.
 */
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

public class DataAndSaveTests
{
    [Fact]
    public void NormalOilsReadAsLandScriptAndStageSelectUseThem()
    {
        Play.Start();
        var csv = CSVDataManager.instance;
        // The table has 21 rows, indexed 0 to 20.
        Assert.Equal(21, CSVDataManager.normalOil.Count);
        Assert.Equal(10UL, csv.GetValueFromNormal("hp", 0));
        Assert.Equal(3UL, csv.GetValueFromNormal("oilCount", 0));
        Assert.Equal(0UL, csv.GetValueFromNormal("cost", 0));
        // Past the int range the reader hands over a float, which prints in E notation.
        Assert.IsType<float>(CSVDataManager.normalOil[14]["cost"]);
        // The manager rebuilds the exact integer from the float's text: 1.5E+10 shifts to
        // 15000000000, and 1.2345679E+12 keeps its eight digits and pads with zeros to
        // 1234567900000.
        Assert.Equal(5000000000UL, csv.GetValueFromNormal("cost", 14));
        Assert.Equal(9000000000000UL, csv.GetValueFromNormal("cost", 20));
        Assert.Equal("15000000000", csv.SignificantFiguresToValidationUlongString("1.5E+10"));
        Assert.Equal("1234567900000", csv.SignificantFiguresToValidationUlongString("1.2345679E+12"));
        // A device whose decimal separator is a comma reads the same values.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes the decimal separator as a comma. The finally block puts the previous
        // culture back so later tests run under it.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(17000000000UL, csv.GetValueFromNormal("cost", 15));
            Assert.Equal("15000000000", csv.SignificantFiguresToValidationUlongString("1.5E+10"));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void OilTileTakesItsRowFromTheCsv()
    {
        Play.Start();
        // lands[1] is instantiated on its own, off the map, so SetOilLevel can be checked
        // directly.
        var tile = UnityEngine.Object.Instantiate(LandManager.instance.lands[1]).GetComponent<LandScript>();
        // Level 3 gives 4 payments, 40 hp, 30 per payment and a proper drill level of 6.
        tile.SetOilLevel(3);
        Assert.Equal(4, tile.earnCount);
        Assert.Equal(40, tile.maxHp);
        Assert.Equal(30UL, tile.earnOil);
        Assert.Equal(6, tile.properLevel);
        // A negative level is accepted too: -3 yields 320 hp, 600 per payment and proper level 12.
        tile.SetOilLevel(-3);
        Assert.Equal(320, tile.maxHp);
        Assert.Equal(600UL, tile.earnOil);
        Assert.Equal(12, tile.properLevel);
    }

    [Fact]
    public void SaveThenLoadRestoresPlayerData()
    {
        string dir = Play.NewSaveDir();
        // Both starts share one folder, so the second loads what the first saved. The reset of
        // statics between them means each asserted value must come from the file.
        Play.Start(saveDir: dir);
        PlayerData.money = 12345678901UL;
        PlayerData.cristal = 77;
        PlayerData.drilLevel = 12;
        PlayerData.highestDrilLevel = 15;
        PlayerData.stageUnlock = 4;
        PlayerData.unlockChapter = 2;
        PlayerData.currentCostumeId = 3;
        PlayerData.currentCostumeColor = "red";
        PlayerData.isCostumeUnlocked[3] = "br";
        PlayerData.relicList = new List<ObscuredString> { "5/1", "0/2" };
        PlayerData.userId = "miner1";
        PlayerData.userPassword = "pw";
        SaveManager.SaveData();

        Play.Start(saveDir: dir);
        Assert.Equal(12345678901UL, (ulong)PlayerData.money);
        Assert.Equal(77, (int)PlayerData.cristal);
        Assert.Equal(12, (int)PlayerData.drilLevel);
        Assert.Equal(15, (int)PlayerData.highestDrilLevel);
        Assert.Equal(4, (int)PlayerData.stageUnlock);
        Assert.Equal(2, (int)PlayerData.unlockChapter);
        Assert.Equal(3, (int)PlayerData.currentCostumeId);
        Assert.Equal("red", (string)PlayerData.currentCostumeColor);
        // Only slot 3 was set; slot 0 holds "b" as the default and the other slots stay empty.
        Assert.Equal(new[] { "b", "", "", "br", "", "" }, System.Array.ConvertAll(PlayerData.isCostumeUnlocked, s => (string)s));
        Assert.Equal(new[] { "5/1", "0/2" }, PlayerData.relicList.ConvertAll(s => (string)s));
        Assert.Equal("miner1", PlayerData.userId);
        Assert.Equal("pw", PlayerData.userPassword);
    }

    [Fact]
    public void EmptySaveFolderStartsFresh()
    {
        Play.Start();
        // With no save file, money is 0, costume 0 is unlocked as "b" and no relics are held.
        Assert.Equal(0UL, (ulong)PlayerData.money);
        Assert.Equal("b", (string)PlayerData.isCostumeUnlocked[0]);
        Assert.Empty(PlayerData.relicList);
    }
}
