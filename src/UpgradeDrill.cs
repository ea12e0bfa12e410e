/*
 * Upgrades drill damage for money. It shows the price and level, greys the button when
 * unaffordable, and updates the offline rank when a new highest level is reached. Holding the
 * button repeats upgrades faster until the money runs out or the press ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UpgradeDrill : MonoBehaviour
{
    /// <summary>
    /// Costs 5 × drilLevel², e.g. 45 at level 3, and is recomputed after each upgrade.
    /// </summary>
    ulong price;
    float waitSeconds = 0.5f;
    Coroutine upgradeCoroutine = null;
    public GameObject rankText;

    private void Start()
    {
        UpdatePrice();
        rankText.GetComponent<Text>().text = RankingManager.GetMyRankFromOfflineTable();
        
        // An empty rank string hides the rank badge; otherwise it is shown at 70% size.
        if (rankText.GetComponent<Text>().text == string.Empty)
            rankText.transform.parent.localScale = new Vector2(0, 0);
        else
            rankText.transform.parent.localScale = new Vector2(0.7f, 0.7f);
    }

    private void Update()
    {
        transform.GetChild(0).GetComponent<Text>().text = price.ToString() + " $";
        transform.GetChild(1).GetComponent<Text>().text = "DMG : LV " + PlayerData.drilLevel.ToString();

        if (PlayerData.money < price)
            GetComponent<Image>().color = new Color(0.7f, 0.7f, 0.7f);
        else
            GetComponent<Image>().color = new Color(1, 1, 1);
    }

    /// <summary>
    /// The first upgrade happens at once. Later ones come after 0.5, 0.4, 0.3… seconds, each wait
    /// 0.1 shorter. The loop ends on the first upgrade that cannot be afforded.
    /// </summary>
    IEnumerator UpgradeCoroutine()
    {
        while (true)
        {
            if (!Upgrade())
            {
                upgradeCoroutine = null;
                yield break;
            }

            yield return new WaitForSeconds(waitSeconds);

            if (waitSeconds >= 0)
                waitSeconds -= 0.1f;
        }
    }

    public void UpgradeDrillButton(BaseEventData ev) => upgradeCoroutine = StartCoroutine(UpgradeCoroutine());
    public void StopUpgrade(BaseEventData ev)
    {
        if (upgradeCoroutine != null) base.StopCoroutine(upgradeCoroutine);
        // Resets the delay so the next press starts slow again.
        waitSeconds = 0.5f;
    }

    bool Upgrade()
    {
        if(PlayerData.money >= price)
        {
            GameObject.Find("player").GetComponent<PlayLevelUpEffect>().CallLevelUpEffect();
            PlayerData.money -= price;
            PlayerData.drilLevel++;
            SfxManager.instance.StartSound(1);

            // The rank is only looked up again when the drill passes its highest level so far.
            if (PlayerData.drilLevel > PlayerData.highestDrilLevel)
            {
                PlayerData.highestDrilLevel = PlayerData.drilLevel;
                rankText.GetComponent<Text>().text = RankingManager.GetMyRankFromOfflineTable();

                if (rankText.GetComponent<Text>().text == string.Empty)
                    rankText.transform.parent.localScale = new Vector2(0, 0);
                else
                    rankText.transform.parent.localScale = new Vector2(0.7f, 0.7f);
            }

            UpdatePrice();
            return true;
        }
        return false;
    }

    void UpdatePrice()
    {
        price = (ulong)PlayerData.drilLevel;
        price *= price; price *= 5;
    }
}
