/*
 * Loads the six frames of a costume and colour, lays them out as an eight-frame cycle, and hands
 * that to the animator on the same object. The choice is also written back to PlayerData.
 */
using UnityEngine;

[RequireComponent(typeof(AdvancedAnimator))]
public class SetPlayerCostume : MonoBehaviour
{

    /// <summary>
    /// Applies the saved costume as soon as the object loads.
    /// </summary>
    public void Awake()
    {
        SetCostume(PlayerData.currentCostumeId, PlayerData.currentCostumeColor);
    }

    public void SetCostume(int id, string col)
    {
        // The choice is stored before loading, so the shared data always names the costume on
        // screen.
        PlayerData.currentCostumeId = id;
        PlayerData.currentCostumeColor = col;
        Sprite[] costumesetR = new Sprite[6];

        // Frames are loaded from "Sprites/costume/<id>/<colour>/frame1" to "frame6".
        for(int i =0; i < 6; i++)
        {
            costumesetR[i] = Resources.Load<Sprite>("Sprites/costume/" + PlayerData.currentCostumeId +"/"+ col +"/frame" + (i+1)); 
        }
        // The eight frames play the loaded frames in the order 3, 4, 5, 6, 1, 2, 3, 4.
        Sprite[] costumeSet = new Sprite[8];
        costumeSet[0] = costumesetR[2];
        costumeSet[1] = costumesetR[3];
        costumeSet[2] = costumesetR[4];
        costumeSet[3] = costumesetR[5];
        costumeSet[4] = costumesetR[0];
        costumeSet[5] = costumesetR[1];
        costumeSet[6] = costumesetR[2];
        costumeSet[7] = costumesetR[3];

        GetComponent<AdvancedAnimator>().animationResources = costumeSet;
    }
}
