/*
 * Handles the chest popup: it asks for a rewarded video, pays money scaled by drill level when the
 * reward comes back, and removes the chest.
 */
using UnityEngine;

public class ChestPopup : MonoBehaviour
{
    public void WatchAds()
    {
        // The popup is hidden right away; the payout runs later through the callback.
        AdmobManager.instance.ShowRewardVideo(WatchAdsReward);
        Cancel();
    }
    public void WatchAdsReward()
    {
        // Pays 15 × drilLevel²; at level 4 that is 240.
        PlayerData.money += (ulong)(PlayerData.drilLevel * PlayerData.drilLevel * 15);
        LandManager.instance.chestPosition = new Vector2(-3,-3);
        Destroy(LandManager.instance.chestObject);
    }
    public void Cancel() => PopupManager.instance.HidePopup();
}
