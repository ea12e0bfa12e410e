/*
 * Removes the enchant pick in this slot and clears the list dimming once no pick is left.
 */
using UnityEngine;

public class RelicEnchantItemScript : MonoBehaviour
{
    public int id;

    public void GetTouched()
    {
        int count = GameObject.Find("Circle").GetComponent<RelicCircle>().DeleteChosenRelic(id);
        
        // With no picks left there is no rank to filter by, so the whole list is shown at full
        // colour again.
        if(count == 0)
        {
            GameObject.Find("RelicListUi").GetComponent<RelicListUi>().ClearFilter();
        }
    }
}
