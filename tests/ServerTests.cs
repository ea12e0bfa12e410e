/*
 * Round-trips a cloud save through the local ranking server on the port Scenes provides. The raw
 * text fetched from getSave must contain '+' and '/' and decode back to the costume colour, a
 * cloud load must restore that colour, and an unknown id answers "-1".
 */
using UnityEngine;
using Xunit;

public class ServerTests
{
    static string Url => "http://127.0.0.1:" + Scenes.Port + "/";

    [Fact]
    public void CloudSaveWithPlusAndSlashRoundTripsUnchanged()
    {
        Play.Start(setup: () => { PlayerData.userId = "plus1"; PlayerData.currentCostumeColor = "?~?~??~~???~~~"; });
        Play.Do("click SettingButton", "click CloudSaveButton");
        string stored = new WWW(Url + "getSave?id=plus1").text;
        Assert.Contains("+", stored);
        Assert.Contains("/", stored);
        Assert.Contains("?~?~??~~???~~~", OnlineManager.Base64Decoding(stored));
        PlayerData.currentCostumeColor = "basic";
        Play.Do("click CloudLoadButton", "wait 0.1");
        Assert.Equal("?~?~??~~???~~~", (string)PlayerData.currentCostumeColor);
        Assert.Equal("-1", new WWW(Url + "getSave?id=nobody").text);
    }
}
