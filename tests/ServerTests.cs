using UnityEngine;
using Xunit;

public class ServerTests
{
    static string Url => "http://127.0.0.1:" + Scenes.Port + "/";

    static string OwnServer()
    {
        var server = new RankingServer(0);
        server.Start();
        return "http://127.0.0.1:" + server.Port + "/";
    }

    [Fact]
    public void Base64SaveRoundTripsUnchanged()
    {
        Play.Start();
        Assert.Equal("-1", new WWW(Url + "getSave?id=nobody").text);
        new WWW(Url + "uploadSave?id=saver&data=ab+c/d==");
        Assert.Equal("ab+c/d==", new WWW(Url + "getSave?id=saver").text);
    }

    [Fact]
    public void RankingKeepsTheBestScoreAndRanksItFirst()
    {
        string Url = OwnServer();
        Assert.Equal("99", new WWW(Url + "getTopRanking?id=stranger").text);
        new WWW(Url + "postScore?id=zed&score=40");
        new WWW(Url + "postTopScore?id=zed&score=7");
        new WWW(Url + "postScore?id=amy&score=9");
        string top = new WWW(Url + "getTopRanking?id=amy").text;
        Assert.StartsWith("[{\"id\":\"zed\",\"score\":\"40\"}", top);
        var percentages = new JSONObject(new WWW(Url + "getRankingPercentages").text);
        Assert.Equal(99, percentages.Count);
        Assert.Equal("40", percentages[0]["score"].ToString());
    }
}
