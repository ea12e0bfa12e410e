/*
 * Loads a costume's six frames from Resources and sets them as the animator's eight-frame list;
 * Awake applies costume 0 in "basic".
 */
using UnityEngine;

public class BossCostume : MonoBehaviour
{
    private void Awake()
    {
        SetCostume(0, "basic");
    }

    public void SetCostume(int id, string col)
    {
        Sprite[] tempSprites = new Sprite[6];
        for (int i = 0; i < 6; i++)
        {
            tempSprites[i] = Resources.Load<Sprite>("Sprites/costume/" + id.ToString() + "/" + col + "/frame" + (i + 1).ToString());
        }
        // The resulting order is frames 3, 4, 5, 6, 1, 2, 3, 4.
        GetComponent<AdvancedAnimator>().animationResources = new Sprite[8] { tempSprites[2], tempSprites[3], tempSprites[4], tempSprites[5], tempSprites[0], tempSprites[1], tempSprites[2], tempSprites[3] };
    }
}
