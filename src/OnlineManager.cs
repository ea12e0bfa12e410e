/*
 * Keeps a single persistent instance that talks to a ranking and save server through WWW GET
 * requests. It handles login and register, posts the best score, fetches the top ranking or a
 * percentile, and uploads or downloads PlayerData as Base64-encoded JSON. Each public method
 * starts a coroutine that waits for the reply, updates PlayerData or this object's fields, and
 * runs an optional callback. The ranking refreshes every ten minutes, and the save methods return
 * early while PlayerData.userId is empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Events;
using System.Security.Cryptography;
using I2.Loc;
using UnityEngine.Networking;
using System.Text;

public class OnlineManager : MonoBehaviour
{
    public static OnlineManager instance;
    public string serverAddress = "http://203.0.113.10:3000/";


    /// <summary>
    /// Parallel arrays from the top ranking, where id[i] and score[i] belong to rank i+1.
    /// </summary>
    public string[] id;
    public int[] score;
    public int[] percentScore;
    public string myRank;//실제 등수


    // Use this for initialization
    void Awake ()
    {
        // The first instance survives scene loads and runs the refresh loop. Later copies destroy
        // themselves.
        if(instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            StartCoroutine(UpdateServerRanking());
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
		
	} 
    IEnumerator UpdateServerRanking()
    {
        while(true)
        {
            // Each pass starts the score request without waiting for it, so the first refresh
            // happens immediately at startup.
            PostAndGetScore();
            yield return new WaitForSeconds(600f);
        }
    }


    public void Login(string id, string pw, UnityAction successCallback = null, UnityAction failCallback = null)
    {
        StartCoroutine(LoginCoroutine(id, pw, successCallback, failCallback));
    }
    IEnumerator LoginCoroutine(string id, string pw, UnityAction successCallback, UnityAction failCallback)
    {
        // Only the SHA-256 hex of the password goes in the URL, and the id is URL-escaped.
        string encryptedPw = SHA256Hash(pw);
        WWW wwwUrl = new WWW(serverAddress + "login?id=" + System.Uri.EscapeDataString(id) + "&pw=" + encryptedPw);
        yield return wwwUrl;

        // The server signals success with the text "1". Any other text, including the empty text
        // of a failed request, runs failCallback.
        if (wwwUrl.text == "1")
        {
            PlayerData.userId = id;
            PlayerData.userPassword = pw;
            if(successCallback != null)
            {
                successCallback();
            }
        }
        else
        {
            if(failCallback != null)
            {
                failCallback();
            }
        }
    }
    public void Register(string id, string pw, UnityAction successCallback = null, UnityAction failCallback = null)
    {
        StartCoroutine(RegisterCoroutine(id, pw, successCallback, failCallback));
    }
    IEnumerator RegisterCoroutine(string id, string pw, UnityAction successCallback, UnityAction failCallback)
    {
        string encryptedPw = SHA256Hash(pw);

        WWW wwwUrl = new WWW(serverAddress + "register?id="+System.Uri.EscapeDataString(id)+"&pw="+encryptedPw);
        yield return wwwUrl;
        if (wwwUrl.text == "1")
        {
            PlayerData.userId = id;
            PlayerData.userPassword = pw;
            if(successCallback != null)
            {
                successCallback();
            }
        }
        else
        {
            if(failCallback != null)
            {
                failCallback();
            }
        }
    }

    public void PostAndGetScore(UnityAction callbackFunction = null)
    {
        StartCoroutine(PostScoreCoroutine(callbackFunction));
    }

    //score 업로드
    IEnumerator PostScoreCoroutine(UnityAction callbackFunction)
    {
        // Both uploads are awaited in turn before the ranking fetch starts.
        WWW wwwUrl = new WWW(serverAddress + "postScore?id="+ PlayerData.userId + "&score=" + PlayerData.highestDrilLevel );
        yield return wwwUrl;

        wwwUrl = new WWW(serverAddress+"postTopScore?id=" + PlayerData.userId + "&score=" + PlayerData.highestDrilLevel);
        yield return wwwUrl;

        StartCoroutine(GetTopScoreCoroutine(callbackFunction));
    }

    //순위 불러오기
    IEnumerator GetTopScoreCoroutine(UnityAction callbackFunction)
    {
        myRank = string.Empty;
        WWW wwwUrl = new WWW(serverAddress + "getTopRanking?id="+PlayerData.userId);
        yield return wwwUrl;
        // A "99" reply leaves myRank empty and id and score unchanged, but the callback still
        // runs.
        if (wwwUrl.text != "99")
        {
            JSONObject json = new JSONObject(wwwUrl.text);
            id = new string[json.Count];
            score = new int[json.Count];
            for(int i = 0; i < json.Count; i++)
            {
                string jsonId = json[i]["id"].ToString();
                // A JSON string value keeps its quotes in ToString, so the first and last
                // characters are cut: "\"abc\"" becomes "abc".
                jsonId = jsonId.Substring(1, jsonId.Length - 2);

                string jsonScore = json[i]["score"].ToString();
                jsonScore = jsonScore.Substring(1, jsonScore.Length - 2);
                id[i] = jsonId;
                score[i] = int.Parse(jsonScore);

                if (jsonId.Equals(PlayerData.userId))
                {
                    myRank = (i + 1).ToString();
                    // The suffix comes from the last digit unless the tens digit is 1. Rank 22
                    // gives "22nd". For 13, 13 % 100 / 10 is 1, so the empty key falls to default
                    // and gives "13th".
                    switch ((i + 1) % 100 / 10 == 1 ? "" : myRank.Substring(myRank.Length - 1))
                    {
                        case "1":
                            myRank = myRank + "st";
                            break;
                        case "2":
                            myRank = myRank + "nd";
                            break;
                        case "3":
                            myRank = myRank + "rd";
                            break;
                        default:
                            myRank = myRank + "th";
                            break;
                    }
                }
            }
            if (myRank.Equals(string.Empty))
            {
                wwwUrl = new WWW(serverAddress + "getRankingPercentages");
                yield return wwwUrl;

                percentScore = new int[99];
                JSONObject data = new JSONObject(wwwUrl.text);
                int percentRank = 0;
                // Scans the thresholds from index 0 and stops at the first one highestDrilLevel
                // reaches, so index 4 gives "4%". If none is reached it stops at 99, giving "99%",
                // and unread entries stay 0.
                while(percentRank < 99)
                {
                    percentScore[percentRank] = int.Parse(data[percentRank]["score"].ToString());
                    if(PlayerData.highestDrilLevel >= percentScore[percentRank])
                    {
                        break;
                    }
                    percentRank++;
                }
                myRank = percentRank.ToString() + "%";
            }
        }

        if (callbackFunction != null)
        {
            callbackFunction();
        }
    }

    public string SHA256Hash(string data)
    {
        SHA256 sha256 = new SHA256Managed();
        byte[] hash = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(data));
        System.Text.StringBuilder SB = new System.Text.StringBuilder();
        foreach (var b in hash)
        {
            // Two lowercase hex digits per byte make a 64-character string.
            SB.AppendFormat("{0:x2}", b);
        }

        return SB.ToString();
    }

    //saveCloud
    public void SaveCloud()
    {
        if(PlayerData.userId == string.Empty || PlayerData.userId == null)
        {
            return;
        }

        JSONObject json = new JSONObject();
        json.AddField("money", PlayerData.money.ToString());
        json.AddField("cristal", PlayerData.cristal.ToString());
        json.AddField("drilLevel", PlayerData.drilLevel.ToString());
        json.AddField("stageUnlock", PlayerData.stageUnlock.ToString());
        json.AddField("unlockChapter", PlayerData.unlockChapter.ToString());
        json.AddField("currentCostumeId", PlayerData.currentCostumeId.ToString());
        json.AddField("currentCostumeColor", PlayerData.currentCostumeColor.ToString());
        // Each costume entry and relic gets its own numbered field. relicCount tells loading how
        // many relicList keys to read.
        for (int i = 0; i < PlayerData.isCostumeUnlocked.Length; i++)
        {
            json.AddField("isCostumeUnlocked"+ i, PlayerData.isCostumeUnlocked[i].ToString());
        }
        json.AddField("relicCount", PlayerData.relicList.Count.ToString());
        for (int i = 0; i < PlayerData.relicList.Count; i++)
        {
            json.AddField("relicList"+ i, PlayerData.relicList[i].ToString());
        }

        StartCoroutine(SaveCoroutine(json));
    }
    IEnumerator SaveCoroutine(JSONObject jsonData)
    {
        // Base64 output can contain '+', '/' and '=', so it is URL-escaped as well.
        WWW wwwUrl = new WWW(serverAddress + "uploadSave?id=" + PlayerData.userId + "&data=" + System.Uri.EscapeDataString(Base64Encoding(jsonData.ToString())));
        yield return wwwUrl;
        // The popup appears once the request completes, without looking at the reply.
        PopupManager.instance.Popup(objectIndex.saveDataSuccess, null);
    }

    //본클라의 save를 덮어씌움
    public void LoadFromCloud()
    {
        if (PlayerData.userId == string.Empty || PlayerData.userId == null)
        {
            return;
        }
        StartCoroutine(LoadCoroutine());
    }
    IEnumerator LoadCoroutine()
    {
        WWW wwwUrl = new WWW(serverAddress + "getSave?id=" + PlayerData.userId);
        yield return wwwUrl;
        // A "-1" reply or a request error leaves PlayerData untouched, but SaveManager.SaveData
        // still runs afterwards.
        if(wwwUrl.text == "-1" || !string.IsNullOrEmpty(wwwUrl.error))
        {
        }
        else
        {
            JSONObject json = new JSONObject(Base64Decoding(wwwUrl.text));
            PlayerData.money = ulong.Parse(GetJsonData(json, "money"));
            PlayerData.cristal = int.Parse(GetJsonData(json, "cristal"));
            PlayerData.drilLevel = int.Parse(GetJsonData(json, "drilLevel"));
            PlayerData.stageUnlock = int.Parse(GetJsonData(json, "stageUnlock"));
            PlayerData.unlockChapter = int.Parse(GetJsonData(json, "unlockChapter"));
            PlayerData.currentCostumeId = int.Parse(GetJsonData(json, "currentCostumeId"));
            PlayerData.currentCostumeColor = GetJsonData(json, "currentCostumeColor");
            // Missing costume fields are skipped, so local values remain for costumes the save
            // lacks.
            for (int i = 0; i < PlayerData.costumeCount; i++)
            {
                if (json.HasField("isCostumeUnlocked" + i) == true)
                {
                    PlayerData.isCostumeUnlocked[i] = GetJsonData(json, "isCostumeUnlocked" + i);
                }
            }

            int relicCount = int.Parse(GetJsonData(json, "relicCount"));
            // Relics are replaced, not merged.
            PlayerData.relicList.Clear();

            for (int i = 0; i < relicCount; i++)
            {
                PlayerData.relicList.Add(GetJsonData(json, "relicList" + i));
            }
        }
        SaveManager.SaveData();
    }

    public static string Base64Encoding(string EncodingText, Encoding oEncoding = null)
    {
        // Both helpers default to UTF-8, so text round-trips only when the same encoding is used
        // on each side.
        if (oEncoding == null)
        {
            oEncoding = Encoding.UTF8;
        }
        byte[] Buffer = oEncoding.GetBytes(EncodingText);
        return System.Convert.ToBase64String(Buffer);
    }
    public static string Base64Decoding(string DecodingText, Encoding oEncoding = null)
    {
        if (oEncoding == null)
        {
            oEncoding = Encoding.UTF8;
        }
        byte[] Buffer = System.Convert.FromBase64String(DecodingText);
        return oEncoding.GetString(Buffer);
    }

    public string GetJsonData(JSONObject jsonData, string _id)
    {
        string str = jsonData[_id].ToString();
        // SaveCloud stores every field as a string, so the value comes back quoted, and Substring
        // removes the quotes.
        return str.Substring(1, str.Length - 2);
    }
}
