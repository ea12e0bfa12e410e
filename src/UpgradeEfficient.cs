/*
 * Raises the earning level for money with the same press-and-hold repeat as the drill upgrade,
 * showing price and level each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UpgradeEfficient : MonoBehaviour
{
    ulong price;
    float waitSeconds = 0.5f;
    Coroutine upgradeCoroutine = null;

    private void Start()
    {
        UpdatePrice();
    }

    private void Update()
    {
        transform.GetChild(0).GetComponent<Text>().text = price.ToString() + " L";
        transform.GetChild(1).GetComponent<Text>().text = "EFC : LV " + PlayerData.earnLevel.ToString();
    }

    /// <summary>
    /// Unlike the drill version, a failed purchase does not end the loop; only StopUpgrade does.
    /// </summary>
    IEnumerator UpgradeCoroutine()
    {
        while (true)
        {
            Upgrade();
            yield return new WaitForSeconds(waitSeconds);

            if (waitSeconds >= 0)
                waitSeconds -= 0.1f;
        }
    }

    public void UpgradeDrillButton(BaseEventData ev) => upgradeCoroutine = StartCoroutine(UpgradeCoroutine());
    public void StopUpgrade(BaseEventData ev)
    {
        if (upgradeCoroutine != null) base.StopCoroutine(upgradeCoroutine);
        waitSeconds = 0.5f;
    }

    void Upgrade()
    {
        if (PlayerData.money >= price)
        {
            GameObject.Find("player").GetComponent<PlayLevelUpEffect>().CallLevelUpEffect2();
            PlayerData.money -= price;
            PlayerData.earnLevel++;
            UpdatePrice();

        }
    }

    void UpdatePrice()
    {
        // Costs 5 × earnLevel², e.g. 20 at level 2.
        price = (ulong)PlayerData.earnLevel;
        price *= price; price *= 5;
    }
}
