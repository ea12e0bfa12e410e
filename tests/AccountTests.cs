/*
 * Checks the game's account features by driving it with Play's scripted steps: registration,
 * login, ranking, cloud save and load, and the ten-second autosave. Server state at the loopback
 * port Scenes.Port is seeded and read directly with blocking WWW requests to register, login and
 * postScore. Each test begins with Play.Start, sometimes seeding PlayerData in a setup callback,
 * and waits after steps that reach the server before it asserts anything.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests
{
    static string Url => "http://127.0.0.1:" + Scenes.Port + "/";
    /// <summary>
    /// Assertions read a scale of 1 as shown and 0 as hidden.
    /// </summary>
    static float Shown(string popup) => Play.Find(popup).transform.localScale.x;
    /// <summary>
    /// Uses the game's own hash, so accounts made here accept the password the game sends, as the
    /// miner7 login check confirms.
    /// </summary>
    static string Hash(string pw) => OnlineManager.instance.SHA256Hash(pw);

    static void OpenSetting(string frameButton) => Play.Do("click SettingButton", "click " + frameButton);

    [Fact]
    public void RegisterChecksTheIdThenSignsUpAndSaves()
    {
        Play.Start();
        // Claims taken1 first, so the game's later attempt with that id ends in RegisterFailPopup,
        // not the id popup.
        new WWW(Url + "register?id=taken1&pw=x");
        OpenSetting("RegisterFrameButton");
        Play.Do("type RegisterId ab1", "type RegisterPw pw", "click RegisterButton", "wait 0.6");
        Assert.Equal(1f, Shown("RegisterFailDueToIdPopup"), 2);
        Play.Do("click RegisterFailDueToIdPopupClose", "type RegisterId bad_id", "click RegisterButton", "wait 0.6");
        Assert.Equal(1f, Shown("RegisterFailDueToIdPopup"), 2);
        // bad_id is still free on the server, so the game rejected it before sending any request.
        Assert.Equal("1", new WWW(Url + "register?id=bad_id&pw=x").text);
        Play.Do("click RegisterFailDueToIdPopupClose", "type RegisterId taken1", "click RegisterButton", "wait 0.6");
        Assert.Equal(1f, Shown("RegisterFailPopup"), 2);
        Play.Do("click RegisterFailPopupClose", "type RegisterId miner7", "type RegisterPw secret", "click RegisterButton", "wait 0.1");
        Assert.Equal("ID : miner7", Play.Text("userIdText"));
        Assert.Equal("miner7", PlayerData.userId);
        Assert.Equal("1", new WWW(Url + "login?id=miner7&pw=" + Hash("secret")).text);
        Assert.Contains("\"userId\": \"miner7\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerData")));
    }

    [Fact]
    public void LoginTakesTheRightPasswordOnly()
    {
        Play.Start();
        // The wrong password typed below differs from this one only in its non-ASCII first letter.
        new WWW(Url + "register?id=digger2&pw=" + Hash("öffnen"));
        OpenSetting("LoginFrameButton");
        Play.Do("type LoginId digger2", "type LoginPw äffnen", "click LoginButton", "wait 0.6");
        Assert.Equal(1f, Shown("FailPopup"), 2);
        Assert.Null(Play.Find("UserFrame"));
        Play.Do("click FailPopupClose", "type LoginPw öffnen", "click LoginButton", "wait 0.1");
        Assert.Equal("ID : digger2", Play.Text("userIdText"));
        Assert.Equal("öffnen", PlayerData.userPassword);
    }

    [Fact]
    public void RankingWithoutLoginOffersTheLogin()
    {
        Play.Start();
        Play.Step("padDown", 2);
        // With no user id, the board offers RankingLoginButton and no loadingText; clicking the
        // button swaps RankingCanvas for SettingCanvas.
        Assert.NotNull(Play.Find("RankingLoginButton"));
        Assert.Null(Play.Find("loadingText"));
        Play.Do("click RankingLoginButton");
        Assert.NotNull(Play.Find("SettingCanvas"));
        Assert.Null(Play.Find("RankingCanvas"));
    }

    [Fact]
    public void RankingListsTheTopPlayersAndOnesOwnPlace()
    {
        // Level 9000 ranks toprank above the 8999 posted for second, and the money covers the
        // drill upgrade at the end.
        Play.Start(setup: () => { PlayerData.userId = "toprank"; PlayerData.highestDrilLevel = 9000; PlayerData.money = 1000000000; PlayerData.drilLevel = 9000; });
        new WWW(Url + "postScore?id=second&score=8999");
        Play.Step("padDown", 2);
        var rows = Play.Find("RankingContent").transform;
        Assert.True(rows.childCount >= 2);
        Assert.Equal(new[] { "toprank", "9000 Lv", "1st" }, Enumerable.Range(0, 3).Select(i => rows.GetChild(0).GetChild(i).GetComponent<Text>().text));
        Assert.Equal(new Color(1, 69 / 255f, 0), rows.GetChild(0).GetChild(0).GetComponent<Text>().color);
        Assert.Equal(new[] { "second", "8999 Lv", "2nd" }, Enumerable.Range(0, 3).Select(i => rows.GetChild(1).GetChild(i).GetComponent<Text>().text));
        Assert.Equal("1st", Play.Text("myRankText"));
        Play.Do("click RankingClose", "press UpgradeDrill", "release UpgradeDrill");
        Assert.Equal("1st", Play.Text("rankText"));
    }

    [Fact]
    public void UpgradingBelowEveryListedScoreStillPricesTheNextLevel()
    {
        // The local level stays at its default, below every listed score, yet the upgrade must
        // still price the next level at 20 $ without an exception.
        Play.Start(setup: () => { PlayerData.userId = "newdevice"; PlayerData.money = 100; });
        new WWW(Url + "postScore?id=newdevice&score=50");
        Play.Step("padDown", 2);
        Play.Do("click RankingClose", "press UpgradeDrill", "release UpgradeDrill");
        Assert.Equal("20 $", Play.Text("UpgradeDrill/drillPrice"));
        Assert.Equal(0, Debug.exceptionCount);
    }

    [Fact]
    public void RankOutsideTheTopTenShowsAPercentage()
    {
        Play.Start(setup: () => { PlayerData.userId = "lowrank"; PlayerData.highestDrilLevel = 1; });
        // Scores 5000 to 5010 fill the top ten above lowrank's level 1, so its place shows as a
        // percentage.
        for (int i = 0; i < 11; i++) new WWW(Url + "postScore?id=strong" + i + "&score=" + (5000 + i));
        Play.Step("padDown", 2);
        Assert.Matches("^[0-9]+%$", Play.Text("myRankText"));
        Assert.Equal(99, OnlineManager.instance.percentScore.Length);
    }

    [Fact]
    public void CloudSaveThenLoadFromAnEmptyFolderRestoresProgress()
    {
        Play.Start(setup: () =>
        {
            PlayerData.userId = "cloudy"; PlayerData.money = 4321; PlayerData.cristal = 12; PlayerData.drilLevel = 7;
            PlayerData.stageUnlock = 3; PlayerData.unlockChapter = 2; PlayerData.currentCostumeId = 1;
        });
        PlayerData.isCostumeUnlocked[1] = "bg";
        PlayerData.relicList.Add("2/1");
        new WWW(Url + "register?id=cloudy&pw=" + Hash("pw"));
        Play.Do("click SettingButton", "click CloudSaveButton", "wait 1");
        Assert.Equal(1f, Shown("SaveDataSuccessPopup"));

        // The second session starts with money at 0, and SaveCloud and LoadFromCloud called before
        // any login must leave it there.
        Play.Start();
        OnlineManager.instance.SaveCloud();
        OnlineManager.instance.LoadFromCloud();
        Play.Do("wait 0.1");
        Assert.Equal(0UL, (ulong)PlayerData.money);
        OpenSetting("LoginFrameButton");
        Play.Do("type LoginId cloudy", "type LoginPw pw", "click LoginButton", "wait 0.1", "click CloudLoadButton", "wait 0.1");
        Assert.Equal(4321UL, (ulong)PlayerData.money);
        Assert.Equal(12, (int)PlayerData.cristal);
        Assert.Equal(7, (int)PlayerData.drilLevel);
        Assert.Equal(3, (int)PlayerData.stageUnlock);
        Assert.Equal(2, (int)PlayerData.unlockChapter);
        Assert.Equal(1, (int)PlayerData.currentCostumeId);
        Assert.Equal("bg", (string)PlayerData.isCostumeUnlocked[1]);
        Assert.Equal(new[] { "2/1" }, PlayerData.relicList.Select(r => (string)r));
        // The cloud load also rewrites the local playerData file.
        Assert.Contains("\"money\": 4321", File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerData")));
    }

    [Fact]
    public void EveryTenSecondsTheGameSavesAndShowsSaved()
    {
        // Both sessions share one fresh folder, so the second reads what the autosave wrote.
        string dir = Play.NewSaveDir();
        Play.Start(saveDir: dir);
        Play.Do("press buttonBase", "wait 1", "release buttonBase");
        ulong money = PlayerData.money;
        // One second held plus 9.1 seconds waited passes the ten-second mark, when SavedText's
        // alpha must be 1 to one decimal place.
        Play.Do("wait 9.1");
        Assert.Equal(1f, Play.Get<Text>("SavedText").color.a, 1);
        Play.Start(saveDir: dir);
        Assert.Equal(money, (ulong)PlayerData.money);
    }
}
