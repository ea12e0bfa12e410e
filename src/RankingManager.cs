/*
 * Fills a ranking list from scores fetched online, or shows a login button when no user id is
 * stored. OnEnable either shows the login button or starts the request and shows loading text.
 * PostAndGetScoreCallBack then builds one row per returned id, sizes the content to fit, marks the
 * player's own row and shows their rank. OnDisable destroys the rows, so each enable starts from
 * an empty list. GetMyRankFromOfflineTable derives a rank label from the score arrays held by
 * OnlineManager, without a request.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class RankingManager : MonoBehaviour
{
    public GameObject rankingPanelPrefab;
    public GameObject myRankText;
    public GameObject rankingPanel;
    public GameObject loginButton;
    public GameObject loadingText;
    
    void OnEnable()
    {
        
        
        // A null id and an empty id are handled the same way: only the login button stays visible.
        if (PlayerData.userId == null)
        {
            loginButton.SetActive(true);
            rankingPanel.SetActive(false);
            loadingText.SetActive(false);
            return;
        }
        if (PlayerData.userId.Equals(string.Empty))
        {
            loginButton.SetActive(true);
            rankingPanel.SetActive(false);
            loadingText.SetActive(false);
            return;
        }
        
        // Rows are built later in the callback; until then the panel stays hidden and the loading
        // text shows.
        OnlineManager.instance.PostAndGetScore(PostAndGetScoreCallBack);
        rankingPanel.SetActive(false);
        loginButton.SetActive(false);
        loadingText.SetActive(true);
        
    }

    /// <summary>
    /// Clears every row built by the callback, so the next fetch does not stack new rows over old
    /// ones.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// Returns an ordinal place if the player's highest level reaches a listed score, otherwise a
    /// percent label, and an empty string when no score array is loaded.
    /// </summary>
    public static string GetMyRankFromOfflineTable()
    {
        string returnNumString = string.Empty;
        if ((OnlineManager.instance.score != null) && OnlineManager.instance.score.Length > 0)
        {
            bool found = false;
            int k;
            // Stops at the first score the player's level meets or beats. For example, scores {50,
            // 40, 30} and level 42 stop at k = 1, giving "2nd".
            for (k = 0; k < OnlineManager.instance.score.Length; k++)
            {
                if (PlayerData.highestDrilLevel >= OnlineManager.instance.score[k])
                {
                    found = true;
                    break;
                }
            }
            if (found)
            {
                switch (k)
                {
                    case 0: returnNumString = "1st"; break;
                    case 1: returnNumString = "2nd"; break;
                    case 2: returnNumString = "3rd"; break;
                    default: returnNumString = (k + 1) + "th"; break;
                }
            }
            else
            {
                // If no percentScore entry is met either, k ends equal to that array's length, and
                // that number is used.
                for (k = 0; k < OnlineManager.instance.percentScore.Length; k++)
                {
                    if (PlayerData.highestDrilLevel >= OnlineManager.instance.percentScore[k])
                    {
                        break;
                    }
                }
                returnNumString = k+"%";
            }
        }
        return returnNumString;

    }
    public void PostAndGetScoreCallBack()
    {
        rankingPanel.SetActive(true);
        loadingText.SetActive(false);
        // The content height grows 140 per row past the first. For example, 10 ids give 310 + 140
        // * 9 = 1570.
        GetComponent<RectTransform>().sizeDelta = new Vector2(1308, 310f + 140f * (OnlineManager.instance.id.Length-1));
        for (int i = 0; i < OnlineManager.instance.id.Length; i++)
        {
            string id = OnlineManager.instance.id[i];
            string scoreText = OnlineManager.instance.score[i].ToString();
            string rankText;
            switch (i)
            {
                case 0: rankText = "1st"; break;
                case 1: rankText = "2nd"; break;
                case 2: rankText = "3rd"; break;
                default: rankText = (i+1) + "th"; break;
            }

            GameObject temp = Instantiate(rankingPanelPrefab, this.transform);
            // Rows are spaced 140 apart from y = -70, so row 2 sits at y = -350.
            temp.transform.localPosition = new Vector3(654, -70f - 140f * i, 0);

            temp.transform.GetChild(0).GetComponent<Text>().text = id;
            temp.transform.GetChild(1).GetComponent<Text>().text = scoreText + " Lv";
            temp.transform.GetChild(2).GetComponent<Text>().text = rankText;

            // The player's own id is coloured orange in the list.
            if (PlayerData.userId.Equals(id))
            {
                temp.transform.GetChild(0).GetComponent<Text>().color = new Color(255 / 255f, 69 / 255.0f, 0 / 255.0f);
            }
        }

        // The player's rank text comes straight from the server reply, not from the offline table.
        myRankText.GetComponent<Text>().text = OnlineManager.instance.myRank;
    }
}
