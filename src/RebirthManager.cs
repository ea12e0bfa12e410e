/*
 * Turns the player's drill level into a series of relic draws, then resets progress. Rebirth fills
 * a queue with one Gacha per draw and EndUpRebirth last, then runs the first entry. Each Gacha
 * shows its relic in a pausing display and hands CallNextFunction to it. When the display is
 * closed, the next queued step runs. Start must have run first, since it creates the queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Events;

public class RebirthManager : MonoBehaviour
{
    public int price;
    public int lowestLevel;
    /// <summary>
    /// Eight values summing to 1, passed unchanged to RelicManager.Gacha with lowestLevel on every
    /// draw.
    /// </summary>
    public float[] percentages = new float[] {0.2f, 0.3f, 0.3f, 0.14f, 0.04f, 0.02f, 0f, 0f };
    
    public Queue<UnityAction> functionQueue;


    public RebirthManager instance;

    // Start is called before the first frame update
    void Start()
    {
        functionQueue = new Queue<UnityAction>();
        instance = this;
    }

    public void CallNextFunction()
    {
        // Dequeue throws on an empty queue. Each Gacha is followed by at least EndUpRebirth, so
        // the queue still has an entry when a display is closed.
        functionQueue.Dequeue().Invoke();
    }


    public void Rebirth()
    {
        // The number of draws is the square root of the drill level divided by 10, truncated. For
        // example, level 2500 gives 5 draws, and any level below 100 gives none, so progress is
        // reset at once.
        int gachaCount = (int)(Mathf.Sqrt(PlayerData.drilLevel) / 10f);
        for(int i = 0; i < gachaCount; i++)
        {
            functionQueue.Enqueue(Gacha);
        }

        functionQueue.Enqueue(EndUpRebirth);
        functionQueue.Dequeue().Invoke();
    }

    public void Gacha()
    {
        // The first returned value is used as the relic's rank and the second as its code, both
        // for storage and for display.
        int[] relicAddInfo = RelicManager.instance.Gacha(percentages, lowestLevel);
        RelicManager.instance.AddRelicWithSort(relicAddInfo[0], relicAddInfo[1]);
        GameObject.Find("RelicListUi").GetComponent<RelicListUi>().UpdateList();

        RelicDisplayManager.instance.ShowDisplay(relicAddInfo[0], relicAddInfo[1]);
        // The callback is stored by the display and runs when it is hidden, which advances the
        // queue.
        RelicDisplayManager.instance.ShowDisplayWithPauseAndNextFunction(relicAddInfo[0], relicAddInfo[1], CallNextFunction);
    }

    /// <summary>
    /// The last queued step. It zeroes money, drill level and unlock progress, and leaves relics as
    /// they are.
    /// </summary>
    public void EndUpRebirth()
    {
        PlayerData.money = 0;
        PlayerData.drilLevel = 0;
        PlayerData.stageUnlock = 0;
        PlayerData.unlockChapter = 0;
    }
}
