/*
 * Maps the base camp objects to actions that each open one menu canvas and lock input. Awake fills
 * basecampFunctions by index so that its slots line up with basecampObjects. Every action clears
 * ChangeModeUi.canChange, the player's canMove and TouchManager.canTouch before showing its
 * canvas, and the shop and ranking actions also play sound 3.
 */
using UnityEngine;
using UnityEngine.Events;

public class BasecampObjects : MonoBehaviour
{
    public GameObject[] basecampObjects;
    public UnityAction[] basecampFunctions;

    public GameObject oilDecoration;
    public GameObject portalEffect;

    public GameObject shopCanvas;
    public GameObject paintingCanvas;
    public GameObject relicCanvas;
    public GameObject stageSelectCanvas;
    public GameObject rankingCanvas;

    void Awake()
    {
        // Slots 0 to 4 hold relic, shop, ranking, rocket and painting, so basecampObjects needs at
        // least five entries; any further slots stay null.
        basecampFunctions = new UnityAction[basecampObjects.Length];
        basecampFunctions[2] = BasecampRankingFunction;
        basecampFunctions[4] = BasecampPaintingFunction;
        basecampFunctions[3] = BasecampRocketFunction;
        basecampFunctions[1] = BasecampShopFunction;
        basecampFunctions[0] = BasecampRelicFunction;
    }

    void BasecampRocketFunction()
    {
        ChangeModeUi.canChange = false;
        // The player is looked up by the object name player, so an object with that name must
        // exist in the scene when this runs.
        GameObject.Find("player").GetComponent<PlayerMoveManager>().canMove = false;
        TouchManager.canTouch = false;
        stageSelectCanvas.SetActive(true);
    }

    void BasecampShopFunction()
    {
        ChangeModeUi.canChange = false;
        GameObject.Find("player").GetComponent<PlayerMoveManager>().canMove = false;
        TouchManager.canTouch = false;
        SfxManager.instance.StartSound(3);
        shopCanvas.SetActive(true);
    }

    void BasecampRankingFunction()
    {
        ChangeModeUi.canChange = false;
        GameObject.Find("player").GetComponent<PlayerMoveManager>().canMove = false;
        TouchManager.canTouch = false;
        SfxManager.instance.StartSound(3);
        rankingCanvas.SetActive(true);
    }

    void BasecampRelicFunction()
    {
        ChangeModeUi.canChange = false;
        GameObject.Find("player").GetComponent<PlayerMoveManager>().canMove = false;
        TouchManager.canTouch = false;
        relicCanvas.SetActive(true);
    }

    void BasecampPaintingFunction()
    {
        ChangeModeUi.canChange = false;
        GameObject.Find("player").GetComponent<PlayerMoveManager>().canMove = false;
        TouchManager.canTouch = false;
        paintingCanvas.SetActive(true);
    }
}
