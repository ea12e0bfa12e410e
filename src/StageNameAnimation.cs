/*
 * Plays a timed intro for the stage title. Two decorative lines widen, the title grows in, then
 * shrinks to 70%, and the lines collapse. It shows the base-camp label at stage 0 and the numbered
 * stage name elsewhere. The stage number is also written into the localized text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class StageNameAnimation : MonoBehaviour
{
    public GameObject decoLine;
    public GameObject decoLine2;
    public GameObject nameText;
    public GameObject basecampText;

    void Start()
    {
        // Lines start collapsed on X and texts on Y, so the tweens below open them along one axis.
        decoLine.transform.localScale = new Vector2(0, 1);
        decoLine2.transform.localScale = new Vector2(0, 1);
        nameText.transform.localScale = new Vector2(1, 0);
        basecampText.transform.localScale = new Vector2(1, 0);
        CallAnimation();

        SetStageNameText();
    }

    public void CallAnimation() => StartCoroutine(CallAnimationCoroutine());

    /// <summary>
    /// Steps begin at 0.5, 0.7, 1.0, 2.0, 2.3 and 2.5 seconds after start, each tween lasting 0.5
    /// seconds.
    /// </summary>
    IEnumerator CallAnimationCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        decoLine2.transform.DOScaleX(1, 0.5f).SetEase(Ease.OutQuart);

        yield return new WaitForSeconds(0.2f);
        decoLine.transform.DOScaleX(1, 0.5f).SetEase(Ease.OutQuart);

        yield return new WaitForSeconds(0.3f);
        if (PlayerData.currentStage == 0)
        {
            basecampText.transform.DOScaleY(1, 0.5f).SetEase(Ease.OutQuart);
        }
        else
        {
            nameText.transform.DOScaleY(1, 0.5f).SetEase(Ease.OutQuart);
        }
        yield return new WaitForSeconds(1);
        if (PlayerData.currentStage == 0)
        {
            basecampText.transform.DOScale(0.7f, 0.5f).SetEase(Ease.OutQuart);
        }
        else
        {
            nameText.transform.DOScale(0.7f, 0.5f).SetEase(Ease.OutQuart);
        }

        yield return new WaitForSeconds(0.3f);
        decoLine.transform.DOScaleX(0, 0.5f).SetEase(Ease.OutQuart);

        yield return new WaitForSeconds(0.2f);
        decoLine2.transform.DOScaleX(0, 0.5f).SetEase(Ease.OutQuart);
    }

    public void SetStageNameText()
    {
        // Fills the StageNumber parameter of the localized name text with the current stage.
        nameText.GetComponent<I2.Loc.LocalizationParamsManager>().SetParameterValue("StageNumber", PlayerData.currentStage.ToString());
    }
}
