/*
 * Trades cost crystals for 5 × drilLevel² × multiplier money, the same amount ExchangeParamManager
 * shows, and saves whether or not the trade went through.
 */
using UnityEngine;

public class ExchangeButtonScript : MonoBehaviour
{
    public ulong multiplier;
    public int cost;
    public void Purchase()
    {
        if (PlayerData.cristal >= cost)
        {
            PlayerData.cristal -= cost;
            PlayerData.money += (ulong)(1 * 5 * PlayerData.drilLevel * PlayerData.drilLevel) * multiplier;
        }
        SaveManager.SaveData();
    }
}
