/*
 * Blocks mode changes, player movement and touch input, then shows the settings frame in place of
 * the ranking frame.
 */
using UnityEngine;

public class RankingLoginButton : MonoBehaviour
{
    public GameObject settingFrame;
    public GameObject rankingFrame;

    public void Touched()
    {
        ChangeModeUi.canChange = false;
        GameObject.Find("player").GetComponent<PlayerMoveManager>().canMove = false;
        TouchManager.canTouch = false;
        settingFrame.SetActive(true);
        rankingFrame.SetActive(false);
    }
}
