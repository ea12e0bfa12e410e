/*
 * Two UI behaviours. ChangeModeUi switches between walking and drilling. Its hold event sets a
 * touch flag, and Update then enters drill mode once the ground is valid and the player is still;
 * the release event returns to walk mode. The static isDrilling flag it sets is what
 * TouchManager.Update reads to drill each frame. LayoutAlignAdjuster recomputes a horizontal
 * layout's left padding every frame to shift the content left by half its total width.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ChangeModeUi : MonoBehaviour
{
    /// <summary>
    /// Static so that TouchManager.Update can read the mode without a reference to this component.
    /// </summary>
    public static bool isDrilling;

    public GameObject uiBase;
    public GameObject uiSymbol;

    bool isTouched;

    public static bool canChange = true;

    private void OnLevelWasLoaded(int level)
    {
        canChange = true;
    }

    /// <summary>
    /// Movement is re-enabled and the hold cleared before the canChange check, so releasing always
    /// stops Update from retrying drill mode. The camera, animation and UI are reset only when the
    /// player is not moving; otherwise isDrilling keeps its value.
    /// </summary>
    public void ChangeWalkMode(BaseEventData ev)
    {
        GameObject.Find("player").GetComponent<PlayerMoveManager>().canMove = true;

        isTouched = false;

        if (!canChange) return;

        if (!PlayerMoveManager.isMoving)
        {
            // DOKill stops a running zoom so it cannot override this one; walk mode zooms to
            // orthographic size 3 and drill mode to 2.25.
            Camera.main.DOKill();
            Camera.main.DOOrthoSize(3f, 0.7f).SetEase(Ease.OutQuart);

            GameObject.Find("player").GetComponent<AutoDrilManager>().StopDrilling();

            uiBase.transform.DORotate(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.OutQuart);

            GameObject.Find("player").GetComponent<AdvancedAnimator>().SetIndex(0);
            GameObject.Find("player").GetComponent<AdvancedAnimator>().SetPlayPart(0, 1);
            GameObject.Find("player").GetComponent<AdvancedAnimator>().imageSpeed = 3f;

            GameObject.Find("player").GetComponent<TouchManager>().landHpBar.transform.localScale = new Vector3(0, 0, 0);
            // DOComplete ends a grow tween still running from drill mode before the scale is
            // zeroed, so that tween cannot enlarge the text again.
            GameObject.Find("OilNameText").transform.DOComplete();
            GameObject.Find("OilNameText").transform.localScale = new Vector2(0, 0);
            GameObject.Find("OilNameText").GetComponent<Outline>().effectColor = new Color(1, 1, 1);

            isDrilling = false;
        }
    }

    public void ChangeDrilModeHold(BaseEventData ev)
    {
        isTouched = true;
    }

    void Update()
    {
        if (!canChange) return;

        if (!isTouched) return;

        // Update retries every frame while the hold lasts, and the isDrilling check makes
        // ChangeDrilMode run once per hold.
        if (Camera.main.GetComponent<LandManager>().isValidGround())
        {
            {
                if (!PlayerMoveManager.isMoving)
                {
                    if (!isDrilling)
                    {
                        ChangeDrilMode();
                    }
                }
            }
        }
    }

    public void ChangeDrilMode()
    {
        if (!canChange) return;

        // Movement is turned off before the ground and movement checks, so it stays off even when
        // drill mode is not entered.
        GameObject.Find("player").GetComponent<PlayerMoveManager>().canMove = false;

        Vector2 currentPlayerPosition = GameObject.Find("player").GetComponent<PlayerMoveManager>().currentPos;
        int real_x = Mathf.RoundToInt(currentPlayerPosition.x);
        int real_y = Mathf.RoundToInt(currentPlayerPosition.y);

        if (Camera.main.GetComponent<LandManager>().isValidGround())
        {
            if (!PlayerMoveManager.isMoving)
            {
                {
                    Camera.main.DOKill();
                    Camera.main.DOOrthoSize(2.25f, 0.7f).SetEase(Ease.OutQuart);

                    uiBase.transform.DORotate(new Vector3(0, 0, 45f), 0.5f).SetEase(Ease.OutQuart);

                    GameObject.Find("player").GetComponent<AdvancedAnimator>().SetIndex(2);
                    GameObject.Find("player").GetComponent<AdvancedAnimator>().SetPlayPart(2, 3);
                    GameObject.Find("player").GetComponent<AdvancedAnimator>().imageSpeed = 3f;
                    GameObject.Find("player").GetComponent<TouchManager>().landHpBar.transform.localScale = new Vector3(1, 1, 1);
                    GameObject.Find("player").GetComponent<TouchManager>().landHpBar.transform.GetChild(0).localScale 
                        = new Vector3(LandManager.mapArray[real_x, real_y].GetComponent<LandScript>().GetHpPercent(), 1, 1);
                    GameObject.Find("OilNameText").transform.DOScale(1f, 0.7f).SetEase(Ease.OutQuart);
                    GameObject.Find("OilNameText").GetComponent<Text>().text = LandManager.mapArray[real_x, real_y].GetComponent<LandScript>().GetNameAndLevel();
                    GameObject.Find("OilNameText").GetComponent<Text>().color = Color.black;

                    // The name turns red when the tile needs a higher drill level; for example,
                    // properLevel 5 against drilLevel 3.
                    if (LandManager.mapArray[real_x, real_y].GetComponent<LandScript>().properLevel > PlayerData.drilLevel)
                    {
                        GameObject.Find("OilNameText").GetComponent<Text>().color = Color.red;
                    }

                    isDrilling = true;
                }
            }
        }
    }

}

public class LayoutAlignAdjuster : MonoBehaviour
{
    public GameObject[] properties;

    void Update()
    {
        float totalSize = 0;
        for(int i = 0; i<properties.Length; i++)
        {
            totalSize += properties[i].GetComponent<RectTransform>().sizeDelta.x;
        }
        // Adds the gaps between items to their widths: three 100-wide items with spacing 10 give
        // 320, so padding.left becomes -160. The cast happens before the division, so -321 gives
        // -160. With no items the sum is -spacing, and the padding turns positive.
        totalSize += GetComponent<HorizontalLayoutGroup>().spacing * (properties.Length - 1);

        GetComponent<HorizontalLayoutGroup>().padding.left = (int)(-totalSize) / 2;
    }
}
