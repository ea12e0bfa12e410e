/*
 * Runs one duel round. Start launches an intro that walks both characters in, counts 3-2-1, then
 * starts the 15-second timer and both drillers. BossScript and PlayerScript add to playerOil and
 * bossOil through Camera.main, so this component must sit on the main camera. Update redraws both
 * litre counters, moves the leader highlight and rescales the share bars every frame. When the
 * timer runs out, GameEnd stops the drillers, moves the stage up for a win or tie and down for a
 * loss, and loads GameScene a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using UnityEngine.UI;

public class BossManagerScript : MonoBehaviour
{
    public GameObject player;
    public GameObject boss;
    public GameObject readyText;
    public GameObject countingText;
    public GameObject timeText;
    public GameObject timeGraph;

    public GameObject playerName;
    public GameObject bossName;
    public GameObject playerText;
    public GameObject bossText;

    public GameObject defeatParticle;
    public GameObject winParticle;

    public GameObject playerGraph;
    public GameObject bossGraph;

    public ObscuredULong playerOil;
    public ObscuredULong bossOil;

    private bool playerSizeUp=true;

    public bool goHome = false;

    public int leftTime = 15;

    private void Start()
    {
        StartCoroutine(StartDirectionCoroutine());
    }

    private void Update()
    {
        // The counter shows the stored total times 243; for example, 10 becomes "2430L".
        playerText.GetComponent<Text>().text = ((ulong)playerOil*243).ToString()+"L";
        bossText.GetComponent<Text>().text = ((ulong)bossOil * 243).ToString()+ "L";

        // The scale check stops the tweens restarting every frame: it only passes while the new
        // leader's text is still small, which is right after the lead changes. Equal totals match
        // neither branch and leave the highlight as it was.
        if ((ulong)playerOil>(ulong)bossOil)
        {
            if(playerText.transform.localScale.x <= 1.1f)
            {
                playerText.transform.DOScale(1.3f, 0.5f).SetEase(Ease.OutQuart);
                bossText.transform.DOScale(0.9f, 0.5f).SetEase(Ease.OutQuart);
                player.GetComponent<PlayerAnimationScriptInBossScene>().ShowFire();
                boss.GetComponent<PlayerAnimationScriptInBossScene>().HideFire();
            }
        }
        if((ulong)playerOil < (ulong)bossOil)
        {
            if(bossText.transform.localScale.x <= 1.1f)
            {
                playerText.transform.DOScale(0.9f, 0.5f).SetEase(Ease.OutQuart);
                player.GetComponent<PlayerAnimationScriptInBossScene>().HideFire();
                bossText.transform.DOScale(1.3f, 0.5f).SetEase(Ease.OutQuart);
                boss.GetComponent<PlayerAnimationScriptInBossScene>().ShowFire();
            }
        }


        // This guards the division below, so both bars stay as they are until someone has drilled.
        if((ulong)playerOil + (ulong)bossOil > 0)
        {
            // The share is taken as an integer percent and then divided by 100, so it is
            // truncated: totals of 3 and 1 give 0.75 and 0.25, while 1 and 2 give 0.33 and 0.66.
            float playerOilNorm = ((ulong)((ulong)playerOil*100/((ulong)playerOil + (ulong)bossOil)))/100.0f;
            float bossOilNorm = ((ulong)((ulong)bossOil*100 / ((ulong)playerOil + (ulong)bossOil))) / 100.0f;
            playerGraph.transform.DOScaleX(playerOilNorm, 0.05f).SetEase(Ease.OutQuart);
            bossGraph.transform.DOScaleX(bossOilNorm, 0.05f).SetEase(Ease.OutQuart);
        }


    }

    private void GameEnd()
    {
        // Stopping both drillers first freezes the totals before the winner is decided.
        boss.GetComponent<BossScript>().StopDrilling();
        player.GetComponent<PlayerScript>().StopDrilling();
        StartCoroutine(GameEndCoroutine());
    }

    private IEnumerator GameEndCoroutine()
    {

        // A tie counts as a win. A win also raises stageUnlock to the new stage; a loss only
        // lowers currentStage.
        if((ulong)playerOil >= (ulong)bossOil)
        {
            PlayerData.currentStage += 1;
            if (PlayerData.currentStage > PlayerData.stageUnlock)
                PlayerData.stageUnlock = PlayerData.currentStage;
            boss.transform.DOMoveX(Screen.width / 2 + 200, 1);
            readyText.GetComponent<Localize>().SetTerm("Victory");
            winParticle.GetComponent<ParticleSystem>().Play();
        }
        else
        {
            player.transform.DOMoveX(-(Screen.width / 2 + 200), 1);
            PlayerData.currentStage -= 1;
            readyText.GetComponent<Localize>().SetTerm("Defeat");
            defeatParticle.GetComponent<ParticleSystem>().Play();
        }

        readyText.transform.localScale = new Vector2(0, 0);

        readyText.transform.DOScale(1, 1).SetEase(Ease.OutElastic);

        // The text is reset to opaque black because ReadyTextColorAdjuster faded it to transparent
        // after "Start!".
        readyText.GetComponent<Text>().color = new Color(0, 0, 0, 1);
        yield return new WaitForSeconds(1);

        TransitionManager.instance.LoadSceneWithTransition("GameScene", 0, new Vector2(0, 1), 1);
    }

    IEnumerator StartDirectionCoroutine()
    {
        // Waiting one frame lets every Start run first, so the animation components have their
        // animator before SetWalkingMode uses it.
        yield return null;

        SetBossCostume();

        // Both characters start just past their screen edges and walk in to x = ±510 over one
        // second. The boss is mirrored so it faces the player.
        player.transform.localPosition = new Vector3(-Screen.width / 2 - 200, 16, 0);
        boss.transform.localPosition = new Vector3(Screen.width / 2 + 200, 16, 0);
        playerText.transform.localPosition = new Vector2(-510, 196);
        bossText.transform.localPosition = new Vector2(+510, 196);
        boss.transform.localScale = new Vector2(-1, 1);

        player.GetComponent<PlayerAnimationScriptInBossScene>().SetWalkingMode();
        boss.GetComponent<PlayerAnimationScriptInBossScene>().SetWalkingMode();

        yield return new WaitForSeconds(0.5f);

        player.transform.DOLocalMoveX(-510, 1);
        boss.transform.DOLocalMoveX(510, 1);

        StartCoroutine(nameTextColorAdjuster());

        readyText.transform.DOScale(1, 1).SetEase(Ease.OutElastic);

        yield return new WaitForSeconds(1.0f);

        player.GetComponent<PlayerAnimationScriptInBossScene>().SetDrilingMode();
        boss.GetComponent<PlayerAnimationScriptInBossScene>().SetDrilingMode();

        timeGraph.transform.DOScaleX(1, 1).SetEase(Ease.OutQuart);
        StartCoroutine(TimeTextColorAdjuster());
        // Finishes the elastic pop-in before shrinking, so the two scale tweens don't overlap.
        readyText.transform.DOComplete();
        readyText.transform.DOScale(0, 0.5f).SetEase(Ease.OutBounce);

        for (int i = 3; i > 0; i--)
        {
            // Each digit starts ten times larger and transparent, then shrinks to full size while
            // CountingTextColorAdjuster fades it in over 30 frames.
            countingText.transform.localScale = new Vector2(10, 10);
            countingText.GetComponent<Text>().color = new Color(0, 0, 0, 0);
            countingText.GetComponent<Text>().text = i.ToString();
            countingText.transform.DOScale(1, 1).SetEase(Ease.OutQuint);
            StartCoroutine(CountingTextColorAdjuster());
            yield return new WaitForSeconds(1);
        }

        StartCoroutine(TimerCoroutine());

        countingText.transform.localScale = new Vector2(0, 0);

        readyText.transform.DOScale(1, 0.5f).SetEase(Ease.OutQuart);
        readyText.GetComponent<Localize>().SetTerm("Start!");

        StartCoroutine(ReadyTextColorAdjuster());
        // Touch is enabled and both drillers start only after the countdown, in the same frame as
        // the timer.
        player.GetComponent<PlayerAnimationScriptInBossScene>().canTouch = true;
        boss.GetComponent<BossScript>().StartDrilling();
        player.GetComponent<PlayerScript>().StartDrilling();
        yield return null;

    }

    IEnumerator TimerCoroutine()
    {
        while (true)
        {
            // The decrement comes before the display, so 14 is shown first and 0 stays up for a
            // full second before -1 ends the loop: fifteen one-second steps in all.
            leftTime--;
            if (leftTime < 0)
            {
                break;
            }
            timeGraph.transform.DOScaleX(1 * (leftTime /15.0f), 0.5f).SetEase(Ease.OutQuart);
            // Single digits get a leading zero; for example, 9 shows "00 : 09".
            if (leftTime < 10)
            {
                timeText.GetComponent<Text>().text = "00 : 0"+leftTime;
            }
            else
            {
                timeText.GetComponent<Text>().text = "00 : " + leftTime;
            }

            // At five seconds left the timer turns red, grows and shakes through its last five
            // seconds.
            if (leftTime == 5)
            {
                timeText.transform.DOShakeRotation(5, 8, 10, 90, false);
                timeText.transform.DOScale(1.25f, 1).SetEase(Ease.OutQuart);
                timeText.GetComponent<Text>().color = new Color(1, 0, 0, 1);
            }

            yield return new WaitForSeconds(1.0f);
        }
        
        GameEnd();
    }

    IEnumerator ReadyTextColorAdjuster()
    {
        yield return new WaitForSeconds(0.5f);
        Color col = readyText.GetComponent<Text>().color;
        for(int i =0; i < 30; i++)
        {
            // After a half-second hold, alpha drops from 1 over 30 frames; dividing by 29 makes
            // the last frame exactly 0.
            col.a = 1 - (float)i / 29.0f;
            readyText.GetComponent<Text>().color = col;
            yield return null;
        }
    }

    IEnumerator CountingTextColorAdjuster()
    {
        // Fades the text in from 0 to exactly 1 over 30 frames, keeping its colour.
        Color col = countingText.GetComponent<Text>().color;
        for (int i = 0; i < 30; i++)
        {
            col.a = (float)i / 29.0f;
            countingText.GetComponent<Text>().color = col;
            yield return null;
        }
    }

    IEnumerator TimeTextColorAdjuster()
    {
        Color col = timeText.GetComponent<Text>().color;
        for (int i = 0; i < 30; i++)
        {
            col.a = (float)i / 29.0f;
            timeText.GetComponent<Text>().color = col;
            yield return null;
        }
    }

    IEnumerator nameTextColorAdjuster()
    {
        // One colour value is written to all four texts, so they all take playerName's RGB.
        Color col = playerName.GetComponent<Text>().color;
        for(int i = 0; i<30; i++)
        {
            col.a = (float)i / 29.0f;
            playerName.GetComponent<Text>().color = col;
            bossName.GetComponent<Text>().color = col;
            playerText.GetComponent<Text>().color = col;
            bossText.GetComponent<Text>().color = col;
            yield return null;
        }
    }

    private void SetBossCostume()
    {
        // Integer Range excludes its maximum, so id runs from 0 to costumeCount-1, and each of the
        // five colours has equal odds.
        int id = UnityEngine.Random.Range(0, PlayerData.costumeCount);
        string color = "basic";
        switch (UnityEngine.Random.Range(0, 5))
        {
            case 0:
                color = "basic";
                break;
            case 1:
                color = "gray";
                break;
            case 2:
                color = "green";
                break;
            case 3:
                color = "red";
                break;
            case 4:
                color = "yellow";
                break;
        }
        boss.GetComponent<BossCostume>().SetCostume(id, color);
    }
}
