/*
 * Toggles the relic circle between inventory and enchant mode and relabels the button to match.
 */
using UnityEngine;

public class SwitchingButtonScript : MonoBehaviour
{
    public GameObject Circle;
    /// <summary>
    /// Shared with RelicItem, which reads it to decide how a tile touch is handled. It starts in
    /// inventory mode.
    /// </summary>
    public static bool isInventory = true;

    public void GetButtonTouched()
    {
        isInventory = !isInventory;

        if(isInventory)
        {
            transform.GetChild(0).GetComponent<I2.Loc.Localize>().SetTerm("Inventory");
            Circle.GetComponent<RelicCircle>().SetInventoryMode();
        }
        else
        {
            transform.GetChild(0).GetComponent<I2.Loc.Localize>().SetTerm("Enchant");
            Circle.GetComponent<RelicCircle>().SetEnchantMode();
        }
    }
}
