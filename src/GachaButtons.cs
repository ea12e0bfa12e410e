/*
 * Buys one relic gacha roll for crystals, adds the result to the relic list and displays it.
 */
using UnityEngine;

public class GachaButtons : MonoBehaviour
{
    public float[] percentages;
    public int price;
    public int lowestLevel;

    public void PurchaseGacha()
    {
        if (PlayerData.cristal >= price)
        {
            PlayerData.cristal -= price;
            int[] gachaResult = RelicManager.instance.Gacha(percentages, lowestLevel);
            RelicManager.instance.AddRelicWithSort(gachaResult[0], gachaResult[1]);
            GameObject.Find("RelicListUi").GetComponent<RelicListUi>().UpdateList();
            RelicDisplayManager.instance.ShowDisplay(gachaResult[0], gachaResult[1]);
        }
    }

    public void ShowAd()
    {
        // The ad reward runs the same purchase, so the price is still checked and charged.
        AdmobManager.instance.ShowRewardVideo(PurchaseGacha);
    }
}
