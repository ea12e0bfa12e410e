/*
 * Runs a five-slot costume carousel: left, center and right slots plus two off-screen slots, each
 * an Image whose sprite is loaded for its costume index and the current color. Touching a side
 * arrow starts a coroutine that repeats a step every 0.25 seconds until release. Each step wraps
 * the index, tweens the slots one place over, snaps them back and reloads sprites, so the pictures
 * appear to move. It then refreshes lock overlays, falls back to the basic color when needed,
 * equips the costume on the player, and raises delegates for the color buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class PaintingDisplay : MonoBehaviour {
    /// <summary>
    /// The reset and apply-unlock delegates are invoked with no null check. Each needs a subscriber
    /// before a step runs, or the call throws NullReferenceException.
    /// </summary>
    public delegate void paintingDelegate();
    public paintingDelegate colorButtonOffEvent;
    public paintingDelegate colorButtonResetEvent;
    public paintingDelegate colorButtonApplyUnlockEvent;

    public GameObject left;
    public GameObject center;
    public GameObject right;
    public GameObject outLeft;
    public GameObject outRight;

    /// <summary>
    /// This is the costume index in the center slot; AddDisplayIndex derives the four neighbor
    /// indices from it.
    /// </summary>
    public int displayIndex;
    public string displayColor = "basic";
    /// <summary>
    /// This single-letter code is searched for in a costume's unlock value; the reset calls pair b
    /// with basic.
    /// </summary>
    public string displayColorCode = "b";
    public int displayLeftIndex;
    public int displayRightIndex;
    public int displayOutLeftIndex;
    public int displayOutRightIndex;

    public GameObject displayText;

    /// <summary>
    /// These are the fixed local positions the slots snap back to after each step, in the order
    /// left, center, right, outLeft, outRight.
    /// </summary>
    Vector3[] displayPos;



    Coroutine rightCoroutine;
    Coroutine leftCoroutine;

    public static PaintingDisplay instance;
    /// <summary>
    /// True from the start of a step until its refresh ends; the exit handlers read it.
    /// </summary>
    bool isDisplayMoving = false;

    /// <summary>
    /// These flags are set on release and read only at the end of a step, so every accepted touch
    /// produces at least one step.
    /// </summary>
    bool leftCoroutineStopFlag = false;
    bool rightCoroutineStopFlag = false;

    public void ApplyColorUnlockStatus() {
        colorButtonApplyUnlockEvent();
    }

    /// <summary>
    /// For each slot, hides child 0 at zero scale when that slot's costume passes IsUnlocked, and
    /// shows it at scale 1 otherwise.
    /// </summary>
    public void ApplyUnlockStatus() {
        // left
        if (IsUnlocked(displayLeftIndex)) {
            left.transform.GetChild(0).localScale = new Vector2(0, 0);

        }
        else {
            left.transform.GetChild(0).localScale = new Vector2(1, 1);
        }

        // center
        if (IsUnlocked(displayIndex)) {
            center.transform.GetChild(0).localScale = new Vector2(0, 0);

        }
        else {
            center.transform.GetChild(0).localScale = new Vector2(1, 1);
        }

        // right
        if (IsUnlocked(displayRightIndex)) {
            right.transform.GetChild(0).localScale = new Vector2(0, 0);

        }
        else {
            right.transform.GetChild(0).localScale = new Vector2(1, 1);
        }

        // out left
        if (IsUnlocked(displayOutLeftIndex)) {
            outLeft.transform.GetChild(0).localScale = new Vector2(0, 0);

        }
        else {
            outLeft.transform.GetChild(0).localScale = new Vector2(1, 1);
        }

        // out right
        if (IsUnlocked(displayOutRightIndex)) {
            outRight.transform.GetChild(0).localScale = new Vector2(0, 0);

        }
        else {
            outRight.transform.GetChild(0).localScale = new Vector2(1, 1);
        }


    }

    public bool IsUnlocked() {
        return IsUnlocked(displayIndex);
    }

    public bool IsUnlocked(int index) {

        // A costume counts as unlocked when the text form of its isCostumeUnlocked entry contains
        // b. An index outside the array throws.
        if (PlayerData.isCostumeUnlocked[index].ToString().IndexOf("b") != -1) { return true; }
        return false;
    }

    public bool isUnlockedColor(int index) {
        return isUnlockedColor(index, displayColorCode);
    }

    public bool isUnlockedColor(int index, string colorCode) {
        if (PlayerData.isCostumeUnlocked[index].ToString().IndexOf(colorCode) != -1) {
            return true;
        }
        return false;
    }

    // Start is called before the first frame update
    void Start() {

        // PaintingDisplay.instance stays null until this Start runs.
        instance = this;

        displayIndex = PlayerData.currentCostumeId;
        displayColor = PlayerData.currentCostumeColor;

        displayLeftIndex = displayIndex - 1;
        displayRightIndex = displayIndex + 1;

        // A sign of 0 leaves displayIndex as it is but wraps it and fills all four neighbors,
        // replacing the two values set just above.
        AddDisplayIndex(0);


        displayPos = new Vector3[5];
        displayPos[0] = new Vector3(-500, 59, 0); // left
        displayPos[1] = new Vector3(0, 59, 0); //center
        displayPos[2] = new Vector3(500, 59, 0);//right
        displayPos[3] = new Vector3(-1000, 59, 0);//outLeft
        displayPos[4] = new Vector3(1000, 59, 0); // outRight

        // The heading text uses the localization term made of the index plus CosHead, e.g.
        // 3CosHead for costume 3.
        displayText.GetComponent<I2.Loc.Localize>().SetTerm(displayIndex.ToString() + "CosHead");

        ApplyUnlockStatus();

        ReLoadDisplaySprites();
    }

    public bool IsMoving() {
        return isDisplayMoving;
    }

    public void ChangeDisplayColor(string color, string colorCode) {
        displayColor = color;
        displayColorCode = colorCode;
        ReLoadDisplaySprites();
    }

    //UIControls

    public void GetRightTouch(BaseEventData ev) {
        // Only one direction runs at a time; a touch while either coroutine is active is ignored.
        if(rightCoroutine == null && leftCoroutine == null) {
            rightCoroutineStopFlag = false;
            rightCoroutine = StartCoroutine(RightCoroutine());
        }
    }

    public void GetRightRelease(BaseEventData ev) {
        rightCoroutineStopFlag = true;
    }

    public void GetLeftTouch(BaseEventData ev) {
        if (leftCoroutine == null && rightCoroutine == null) {
            leftCoroutineStopFlag = false;
            leftCoroutine = StartCoroutine(LeftCoroutine());
        }
    }

    public void GetLeftRelease(BaseEventData ev) {
        leftCoroutineStopFlag = true;
    }

    /// <summary>
    /// Leaving the button counts as a release only between steps. An exit during a step's 0.25 s
    /// animation does not set the stop flag.
    /// </summary>
    public void GetRightExit(BaseEventData ev) {
        if (!IsMoving()) {
            GetRightRelease(ev);
        }
    }

    public void GetLeftExit(BaseEventData ev) {
        if (!IsMoving()) {
            GetLeftRelease(ev);
        }
    }

    /// <summary>
    /// Each pass moves one step right, so the right neighbor becomes the center. Tweens carry
    /// center to -500, right to 0, left to -1000 and outRight to 500. After the wait, the slots
    /// return to displayPos and get sprites for the new indices, so each object keeps its role.
    /// </summary>
    IEnumerator RightCoroutine() {
        while (true) {

            isDisplayMoving = true;

            AddDisplayIndex(1);

            //points exchange

            displayText.GetComponent<I2.Loc.Localize>().SetTerm(displayIndex.ToString() + "CosHead");


            center.transform.DOLocalMoveX(-500, 0.25f).SetEase(Ease.OutQuart);
            center.transform.DOScale(0.8f, 0.25f);
            center.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f, 1);


            right.transform.DOLocalMoveX(0, 0.25f).SetEase(Ease.OutQuart);
            right.transform.DOScale(1f, 0.25f);
            right.GetComponent<Image>().color = new Color(1, 1, 1, 1);


            left.transform.DOLocalMoveX(-1000, 0.25f).SetEase(Ease.OutQuart);
            left.transform.DOScale(0.8f, 0.25f);
            left.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f, 1);

            outRight.transform.DOLocalMoveX(500, 0.25f).SetEase(Ease.OutQuart);
            outRight.transform.DOScale(0.8f, 0.25f);
            outRight.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f, 1);


            yield return new WaitForSeconds(0.25f);

            //replace
            left.transform.localPosition = displayPos[0];
            center.transform.localPosition = displayPos[1];
            right.transform.localPosition = displayPos[2];
            outRight.transform.localPosition = displayPos[4];


            left.transform.localScale = new Vector2(0.8f, 0.8f);
            right.transform.localScale = new Vector2(0.8f, 0.8f);
            center.transform.localScale = new Vector2(1, 1);

            left.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f);
            right.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f);
            center.GetComponent<Image>().color = new Color(1, 1, 1);

            // Both branches reload the sprites. The else branch also switches to basic and raises
            // the reset event when the new costume lacks the current color.
            if (isUnlockedColor(displayIndex)) {
                ReLoadDisplaySprites();
            } else {
                ChangeDisplayColor("basic", "b");
                colorButtonResetEvent();
            }

            // This is re-checked after a possible reset, so the player, found by name, is dressed
            // only if the costume has the color now selected.
            if (isUnlockedColor(displayIndex)) {
                GameObject.Find("player").GetComponent<SetPlayerCostume>().SetCostume(displayIndex, displayColor);
            }
            ApplyUnlockStatus();
            ApplyColorUnlockStatus();
            isDisplayMoving = false;


            // The flag is read after the refresh, so a release during a step ends the loop once
            // that step completes.
            if (rightCoroutineStopFlag == true) {
                break;
            }

        }

        // Clearing the handle lets the next touch start a coroutine.
        rightCoroutine = null;
        rightCoroutineStopFlag = false;
    }

    /// <summary>
    /// Mirrors RightCoroutine: left slides to the center, center to 500, right to 1000, and outLeft
    /// to -500. outLeft is moved here but not rescaled or tinted.
    /// </summary>
    IEnumerator LeftCoroutine() {
        while (true) {
            isDisplayMoving = true;


            AddDisplayIndex(-1);
            displayText.GetComponent<I2.Loc.Localize>().SetTerm(displayIndex.ToString() + "CosHead");

            center.transform.DOLocalMoveX(500, 0.25f).SetEase(Ease.OutQuart);
            center.transform.DOScale(0.8f, 0.25f);
            center.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f, 1);


            right.transform.DOLocalMoveX(1000, 0.25f).SetEase(Ease.OutQuart);
            right.transform.DOScale(0.8f, 0.25f);
            right.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f, 1);


            left.transform.DOLocalMoveX(0, 0.25f).SetEase(Ease.OutQuart);
            left.transform.DOScale(1f, 0.25f);
            left.GetComponent<Image>().color = new Color(1, 1, 1, 1);

            outLeft.transform.DOLocalMoveX(-500, 0.25f).SetEase(Ease.OutQuart);


            yield return new WaitForSeconds(0.25f);

            //replace
            left.transform.localPosition = displayPos[0];
            center.transform.localPosition = displayPos[1];
            right.transform.localPosition = displayPos[2];
            outLeft.transform.localPosition = displayPos[3];


            left.transform.localScale = new Vector2(0.8f, 0.8f);
            right.transform.localScale = new Vector2(0.8f, 0.8f);
            center.transform.localScale = new Vector2(1, 1);

            left.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f);
            right.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f);
            center.GetComponent<Image>().color = new Color(1, 1, 1);



            if (isUnlockedColor(displayIndex)) {
                ReLoadDisplaySprites();
            } else {
                ChangeDisplayColor("basic", "b");
                colorButtonResetEvent();
            }


            if (isUnlockedColor(displayIndex)) {
                GameObject.Find("player").GetComponent<SetPlayerCostume>().SetCostume(displayIndex, displayColor);
            }
            ApplyUnlockStatus();
            ApplyColorUnlockStatus();
            isDisplayMoving = false;
            if (leftCoroutineStopFlag == true) {
                break;
            }
        }
        leftCoroutine = null;
        leftCoroutineStopFlag = false;
    }


    /// <summary>
    /// Each slot gets the sprite for its own index in displayColor, so calling this after an index
    /// or color change redraws the whole carousel.
    /// </summary>
    public void ReLoadDisplaySprites() {
        left.GetComponent<UnityEngine.UI.Image>().sprite = LoadDisplaySprite(displayLeftIndex);
        center.GetComponent<UnityEngine.UI.Image>().sprite = LoadDisplaySprite(displayIndex);
        right.GetComponent<UnityEngine.UI.Image>().sprite = LoadDisplaySprite(displayRightIndex);

        outLeft.GetComponent<UnityEngine.UI.Image>().sprite = LoadDisplaySprite(displayOutLeftIndex);
        outRight.GetComponent<UnityEngine.UI.Image>().sprite = LoadDisplaySprite(displayOutRightIndex);
    }

    Sprite LoadDisplaySprite(int index) {
        // This builds a Resources path such as Sprites/costume/3/basic/frame3. Resources.Load
        // returns null when no sprite exists there.
        return Resources.Load<Sprite>("Sprites/costume/" + index + "/" + displayColor + "/frame3");
    }
    Sprite LoadDisplaySprite(int index, string color) {
        return Resources.Load<Sprite>("Sprites/costume/" + index + "/" + color + "/frame3"); ;
    }


    /// <summary>
    /// Moves displayIndex by the sign of the argument, wraps it, then derives the neighbors.
    /// Wrapping only tests for exactly costumeCount or -1, so displayIndex must already lie in
    /// 0..costumeCount-1. Example with costumeCount 5, index 4 and sign +1: the index becomes 5 and
    /// wraps to 0, left -1 becomes 4, right is 1, outLeft -2 becomes 3, and outRight is 2.
    /// </summary>
    void AddDisplayIndex(int sign) {
        if (sign > 0) {
            displayIndex++;
        }
        else if (sign < 0) {
            displayIndex--;
        }

        if (displayIndex == PlayerData.costumeCount) {
            displayIndex = 0;
        }
        else if (displayIndex == -1) {
            displayIndex = PlayerData.costumeCount - 1;
        }


        displayLeftIndex = displayIndex - 1;
        displayRightIndex = displayIndex + 1;
        displayOutLeftIndex = displayIndex - 2;
        displayOutRightIndex = displayIndex + 2;

        if (displayLeftIndex == -1) {
            displayLeftIndex = PlayerData.costumeCount - 1;
        }
        if(displayRightIndex == PlayerData.costumeCount) {
            displayRightIndex = 0; 
        }
        if(displayOutLeftIndex < 0) {
            displayOutLeftIndex += PlayerData.costumeCount; 
        }
        if(displayOutRightIndex >= PlayerData.costumeCount) {
            displayOutRightIndex -= PlayerData.costumeCount; 
        }


    }

}
