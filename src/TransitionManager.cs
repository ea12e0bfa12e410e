/*
 * Covers the screen with a grid of square panels before a scene load and uncovers it afterwards.
 * Start builds xRepeat by yRepeat panels, hidden at zero scale. LoadSceneWithTransition stores the
 * target scene and starts the fade-out, which spins and grows the panels in a wave. Each panel's
 * rotation tween ends in TransitionEndedCallBack, and the scene loads once every panel has
 * reported. OnLevelWasLoaded then replays the stored direction and duration as a fade-in that
 * shrinks the panels away. isFaded makes fade-out and fade-in alternate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class TransitionManager : MonoBehaviour
{
    public static TransitionManager instance;
    public GameObject transitionPrefab;
    /// <summary>
    /// Indexed [column, row], with column 0 on the left and row 0 at the bottom of the grid.
    /// </summary>
    public GameObject[,] transitionPanels;
    /// <summary>
    /// Marks panels already started during a diagonal sweep. The advancing line re-tests every
    /// panel on each step, and each panel must start only once.
    /// </summary>
    bool[,] isTransitionDoing;

    public int xRepeat;
    public int yRepeat;
    public int squareSize = 120;

    /// <summary>
    /// Transition mode of the last fade-out, replayed by OnLevelWasLoaded; only 0 has an effect.
    /// </summary>
    int fadeMode;

    Vector2 transitionDirection = new Vector2();
    float transitionDuration;

    /// <summary>
    /// When false, the new scene stays covered until ForceFadeIn is called.
    /// </summary>
    public bool isAutoFadeIn = true;

    /// <summary>
    /// True from the start of a fade-out until a fade-in begins; both kinds of fade return early
    /// when it is in the wrong state.
    /// </summary>
    bool isFaded;

    public float rotateDebugX;
    public float rotateDebugY;

    public string loadSceneName;

    /// <summary>
    /// transitionEndCount counts finished fade-out rotations, and the scene loads when it reaches
    /// transitionAllCount.
    /// </summary>
    public int transitionAllCount;
    public int transitionEndCount;

    public int screenWidth;
    public int screenHeight;

    void Start()
    {
        // Screen size is read once, so the grid does not follow later resolution changes.
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Destroy takes effect at the end of the frame, so the rest of Start still runs on a
            // duplicate before it goes.
            Destroy(gameObject);
        }

        // Ceiling division makes the grid cover the whole screen. A height of 2340 with squareSize
        // 120 gives (2340 + 119) / 120 = 20 rows, one more than 2340 / 120 would give.
        xRepeat = (screenWidth + squareSize - 1) / squareSize;
        yRepeat = (screenHeight + squareSize - 1) / squareSize;

        transitionAllCount = xRepeat * yRepeat;

        transitionPanels = new GameObject[xRepeat, yRepeat];
        isTransitionDoing = new bool[xRepeat, yRepeat];

        for (int i = 0; i < yRepeat; i++)
        {
            for (int j = 0; j < xRepeat; j++)
            {
                transitionPanels[j, i] = Instantiate(transitionPrefab, transform);

                // Centres the grid on this transform's origin. With width 1080 and size 120,
                // column 0 sits at 0 - 540 + 60 = -480 and column 8 at 960 - 540 + 60 = 480.
                transitionPanels[j, i].transform.localPosition = new Vector2((j * squareSize) - (screenWidth / 2) + (squareSize / 2f), (i * squareSize) - (screenHeight / 2) + (squareSize / 2f));

                // Each panel is 30 units larger than the grid step, so neighbours overlap and
                // leave no gaps at full size.
                transitionPanels[j, i].GetComponent<RectTransform>().sizeDelta = new Vector2(squareSize + 30, squareSize + 30);

                transitionPanels[j, i].transform.rotation = Quaternion.identity;
                transitionPanels[j, i].transform.localScale = new Vector2(0, 0);

                isTransitionDoing[j, i] = false;
            }
        }
    }

    public void LoadSceneWithTransition(int transitionMode, Vector2 direction, float duration)
    {
        // Moves this object to the end of its parent's children; under a Canvas, that draws it
        // above its siblings. Only this overload, which reloads the active scene, does so.
        transform.SetAsLastSibling();
        LoadSceneWithTransition(SceneManager.GetActiveScene().name, transitionMode, direction, duration);
    }

    public void LoadSceneWithTransition(string scene, int transitionMode, Vector2 direction, float duration)
    {
        loadSceneName = scene;

        // Only mode 0 starts a transition; any other value stores the scene name but never loads
        // it.
        switch (transitionMode)
        {
            case 0:
                RotateFadeOut(direction, duration);
                break;
            default:
                break;
        }
    }

    void LoadScene()
    {
        SceneManager.LoadScene(loadSceneName);
    }

    private void OnLevelWasLoaded(int level)
    {
        // Fades in only after this manager has faded out, only when automatic fade-in is on, and
        // only on the registered instance.
        if (!isFaded || !isAutoFadeIn || instance != this)
            return;

        switch (fadeMode)
        {
            case 0:
                RotateFadeIn(transitionDirection, transitionDuration);
                break;
            default:
                break;
        }
    }

    public void ForceFadeIn(Vector2 direction, float duration)
    {
        // Does the same reset as RotateFadeIn, but it is public and uses the caller's direction
        // and duration instead of the ones stored at fade-out.
        if (!isFaded) return;

        isFaded = false;

        transitionEndCount = 0;
        // Clearing the flags lets the diagonal sweep start every panel again.
        for (int i = 0; i < yRepeat; i++)
        {
            for (int j = 0; j < xRepeat; j++)
            {
                isTransitionDoing[j, i] = false;
            }
        }

        StartCoroutine(RotateFadeInCoroutine(direction, duration));
    }

    void RotateFadeIn(Vector2 direction, float duration)
    {
        if (!isFaded) return;

        isFaded = false;

        transitionEndCount = 0;
        for (int i = 0; i < yRepeat; i++)
        {
            for (int j = 0; j < xRepeat; j++)
            {
                isTransitionDoing[j, i] = false;
            }
        }

        StartCoroutine(RotateFadeInCoroutine(direction, duration));
    }

    IEnumerator RotateFadeInCoroutine(Vector2 direction, float duration)
    {
        // Exactly one non-zero axis sweeps whole columns or rows; both zero or both non-zero fall
        // to the else branch. For example, (1, 0) sweeps columns, (0, 0) shrinks every panel at
        // once and (1, 1) runs the diagonal sweep.
        if (direction.x * direction.y == 0 && direction.x != direction.y)
        {
            if (direction.x != 0)
            {
                // Maps direction.x of 1 to the last column and -1 to column 0.
                // Mathf.Abs(startPoint - count) then walks across from there: with 9 columns, 8, 7
                // … 0, or 0, 1 … 8.
                int startPoint = (int)((1 + direction.x) * 0.5f * (xRepeat - 1));

                float leftDuration = duration;

                for (int count = 0; count < xRepeat; count++)
                {
                    for (int i = 0; i < yRepeat; i++)
                    {
                        transitionPanels[Mathf.Abs(startPoint - count), i].transform.DORotate(new Vector3(0, 0, 0), leftDuration, RotateMode.FastBeyond360);
                        transitionPanels[Mathf.Abs(startPoint - count), i].transform.DOScale(0, leftDuration);
                    }

                    // Each later column starts one step later and runs one step shorter, so all
                    // columns finish together. With duration 1.2 and squareSize 120 the step is
                    // 0.01 s, so column k starts at 0.01k s and lasts 1.2 - 0.01k s.
                    leftDuration -= duration / squareSize;

                    // The wait is one step minus the current frame time. WaitForSecondsRealtime
                    // ignores timeScale, so the wave also runs while time is scaled to 0.
                    yield return new WaitForSecondsRealtime(duration / squareSize - Time.deltaTime);
                }
            }
            else if (direction.y != 0)
            {
                int startPoint = (int)((1 + direction.y) * 0.5f * (yRepeat - 1));

                float leftDuration = duration;

                for (int count = 0; count < yRepeat; count++)
                {
                    for (int i = 0; i < xRepeat; i++)
                    {
                        transitionPanels[i, Mathf.Abs(startPoint - count)].transform.DORotate(new Vector3(0, 0, 0), leftDuration, RotateMode.FastBeyond360);

                        transitionPanels[i, Mathf.Abs(startPoint - count)].transform.DOScale(0, leftDuration);
                    }

                    leftDuration -= duration / squareSize;

                    yield return new WaitForSecondsRealtime(duration / squareSize - Time.deltaTime);
                }
            }
        }
        else
        {
            float leftDuration = duration;

            // With no direction, every panel shrinks at once over the full duration.
            if (direction.x * direction.y == 0)
            {
                for (int j = 0; j < yRepeat; j++)
                {
                    for (int i = 0; i < xRepeat; i++)
                    {
                        transitionPanels[i, j].transform.DORotate(new Vector3(0, 0, 359f), duration, RotateMode.FastBeyond360);
                        transitionPanels[i, j].transform.DOScale(0, duration);
                    }
                }
            }
            else
            {
                //y = (direction.y / direction.x) * x
                int startX = (int)(direction.x * screenWidth / 2);
                int startY = (int)(direction.y * screenHeight / 2);

                // startX and startY are the screen-edge point in the given direction; (1, 1) on a
                // 1080 by 2340 screen gives (540, 1170). slope is that diagonal's gradient, 2.17
                // here, and targSlope is the perpendicular gradient, -0.46.
                float slope = (float)startY / (float)startX;
                float targSlope = -1 / slope;

                for (int count = 0; count < xRepeat; count++)
                {
                    float targX;

                    // The perpendicular line passes through a point on the diagonal that starts
                    // three squares in from the start edge and moves one square inward per step.
                    // In the example above, step 0 gives targX = 540 - 360 = 180 and targY = 390.
                    if (startX < 0) targX = -screenWidth / 2 + (count + 3) * squareSize;
                    else targX = screenWidth / 2 - (count + 3) * squareSize;

                    float targY = slope * targX;

                    for (int i = 0; i < xRepeat; i++)
                    {
                        for (int j = 0; j < yRepeat; j++)
                        {
                            // Height of the perpendicular line at this column's x, shifted by half
                            // the screen height like the panel y it is compared with.
                            float posY = targSlope * ((i * squareSize - screenWidth / 2) - targX) + targY - screenHeight / 2;

                            // The four branches pick the side of the line that faces the start
                            // corner. Panels above the line start when heading top-right or
                            // top-left, and panels below it when heading bottom-right or
                            // bottom-left.
                            if (slope > 0)
                            {
                                if (startX > 0)
                                {
                                    if (j * squareSize - screenHeight / 2 >= posY && !isTransitionDoing[i, j])
                                    {
                                        transitionPanels[i, j].transform.DORotate(new Vector3(0, 0, 0), leftDuration, RotateMode.FastBeyond360);
                                        transitionPanels[i, j].transform.DOScale(0, leftDuration);

                                        // The flag keeps this panel from getting another tween on
                                        // later steps, while it is still on the same side of the
                                        // advancing line.
                                        isTransitionDoing[i, j] = true;
                                    }
                                }
                                else
                                {
                                    if (j * squareSize - screenHeight / 2 <= posY && !isTransitionDoing[i, j])
                                    {
                                        transitionPanels[i, j].transform.DORotate(new Vector3(0, 0, 0), leftDuration, RotateMode.FastBeyond360);
                                        transitionPanels[i, j].transform.DOScale(0, leftDuration);

                                        isTransitionDoing[i, j] = true;
                                    }
                                }
                            }
                            else
                            {
                                if (startX > 0)
                                {
                                    if (j * squareSize - screenHeight / 2 <= posY && !isTransitionDoing[i, j])
                                    {
                                        transitionPanels[i, j].transform.DORotate(new Vector3(0, 0, 0), leftDuration, RotateMode.FastBeyond360);
                                        transitionPanels[i, j].transform.DOScale(0, leftDuration);

                                        isTransitionDoing[i, j] = true;
                                    }
                                }
                                else
                                {
                                    if (j * squareSize - screenHeight / 2 >= posY && !isTransitionDoing[i, j])
                                    {
                                        transitionPanels[i, j].transform.DORotate(new Vector3(0, 0, 0), leftDuration, RotateMode.FastBeyond360);
                                        transitionPanels[i, j].transform.DOScale(0, leftDuration);

                                        isTransitionDoing[i, j] = true;
                                    }
                                }
                            }
                        }
                    }

                    yield return new WaitForSecondsRealtime(duration / squareSize - Time.deltaTime);

                    leftDuration -= duration / squareSize;
                }
            }
        }
    }

    void RotateFadeOut(Vector2 direction, float duration)
    {
        // A second call during a fade-out is ignored, so the panels do not get a second set of
        // tweens and callbacks.
        if (isFaded) return;

        isFaded = true;

        fadeMode = 0;

        // Stored so OnLevelWasLoaded can replay the same direction and duration as the fade-in.
        transitionDirection = direction;
        transitionDuration = duration;

        // The counter restarts so that TransitionEndedCallBack counts only this fade-out's
        // rotations.
        transitionEndCount = 0;

        for(int i = 0; i<yRepeat; i++)
        {
            for(int j = 0; j<xRepeat; j++)
            {
                isTransitionDoing[j, i] = false;
            }
        }

        StartCoroutine(RotateFadeOutCoroutine(direction, duration));
    }

    IEnumerator RotateFadeOutCoroutine(Vector2 direction, float duration)
    {
        if (direction.x * direction.y == 0 && direction.x != direction.y)
        {
            if (direction.x != 0)
            {
                int startPoint = (int)((1 + direction.x) * 0.5f * (xRepeat - 1));

                float leftDuration = duration;

                for (int count = 0; count < xRepeat; count++)
                {
                    for (int i = 0; i < yRepeat; i++)
                    {
                        // Only the rotation tween reports completion, so each panel adds one to
                        // transitionEndCount while it turns to 359 degrees and grows to full size.
                        transitionPanels[Mathf.Abs(startPoint - count), i].transform.DORotate(new Vector3(0, 0, 359f), leftDuration, RotateMode.FastBeyond360).OnComplete(TransitionEndedCallBack);
                        transitionPanels[Mathf.Abs(startPoint - count), i].transform.DOScale(1f, leftDuration);
                    }

                    leftDuration -= duration / squareSize;

                    yield return new WaitForSecondsRealtime(duration / squareSize - Time.deltaTime);
                }
            }
            else if (direction.y != 0)
            {
                int startPoint = (int)((1 + direction.y) * 0.5f * (yRepeat - 1));

                float leftDuration = duration;

                for (int count = 0; count < yRepeat; count++)
                {
                    for (int i = 0; i < xRepeat; i++)
                    {
                        transitionPanels[i, Mathf.Abs(startPoint - count)].transform.DORotate(new Vector3(0, 0, 359f), leftDuration, RotateMode.FastBeyond360).OnComplete(TransitionEndedCallBack);

                        transitionPanels[i, Mathf.Abs(startPoint - count)].transform.DOScale(1f, leftDuration);
                    }

                    leftDuration -= duration / squareSize;

                    yield return new WaitForSecondsRealtime(duration / squareSize - Time.deltaTime);
                }
            }
        }
        else
        {
            // With no direction, every panel grows at once, and the scene loads when they all
            // finish together.
            if (direction.x * direction.y == 0)
            {
                for (int j = 0; j < yRepeat; j++)
                {
                    for (int i = 0; i < xRepeat; i++)
                    {
                        transitionPanels[i, j].transform.DORotate(new Vector3(0, 0, 359f), duration, RotateMode.FastBeyond360).OnComplete(TransitionEndedCallBack);
                        transitionPanels[i, j].transform.DOScale(1f, duration);
                    }
                }
            }
            else
            {
                //y = (direction.y / direction.x) * x
                int startX = (int)(direction.x * screenWidth / 2);
                int startY = (int)(direction.y * screenHeight / 2);

                // Uses the same line construction as the fade-in sweep.
                float slope = (float)startY / (float)startX;
                float targSlope = -1 / slope;

                float leftDuration = duration;

                for (int count = 0; count < xRepeat; count++)
                {
                    float targX;

                    if (startX < 0) targX = -screenWidth / 2 + (count + 3) * squareSize;
                    else targX = screenWidth / 2 - (count + 3) * squareSize;

                    float targY = slope * targX;

                    for (int i = 0; i < xRepeat; i++)
                    {
                        for (int j = 0; j < yRepeat; j++)
                        {
                            float posY = targSlope * ((i * squareSize - screenWidth / 2) - targX) + targY - screenHeight / 2;

                            if (slope > 0)
                            {
                                if (startX > 0)
                                {
                                    if (j * squareSize - screenHeight / 2 >= posY && !isTransitionDoing[i, j])
                                    {
                                        // In this sweep the rotation runs for the full duration
                                        // while the scale uses the shrinking leftDuration.
                                        // Rotations started on later steps, and therefore the
                                        // load, finish one step later each.
                                        transitionPanels[i, j].transform.DORotate(new Vector3(0, 0, 359f), duration, RotateMode.FastBeyond360).OnComplete(TransitionEndedCallBack);
                                        transitionPanels[i, j].transform.DOScale(1f, leftDuration);

                                        isTransitionDoing[i, j] = true;
                                    }
                                }
                                else
                                {
                                    if (j * squareSize - screenHeight / 2 <= posY && !isTransitionDoing[i, j])
                                    {
                                        transitionPanels[i, j].transform.DORotate(new Vector3(0, 0, 359f), duration, RotateMode.FastBeyond360).OnComplete(TransitionEndedCallBack);
                                        transitionPanels[i, j].transform.DOScale(1f, leftDuration);

                                        isTransitionDoing[i, j] = true;
                                    }
                                }
                            }
                            else
                            {
                                if (startX > 0)
                                {
                                    if (j * squareSize - screenHeight / 2 <= posY && !isTransitionDoing[i, j])
                                    {
                                        transitionPanels[i, j].transform.DORotate(new Vector3(0, 0, 359f), duration, RotateMode.FastBeyond360).OnComplete(TransitionEndedCallBack);
                                        transitionPanels[i, j].transform.DOScale(1f, leftDuration);

                                        isTransitionDoing[i, j] = true;
                                    }
                                }
                                else
                                {
                                    if (j * squareSize - screenHeight / 2 >= posY && !isTransitionDoing[i, j])
                                    {
                                        transitionPanels[i, j].transform.DORotate(new Vector3(0, 0, 359f), duration, RotateMode.FastBeyond360).OnComplete(TransitionEndedCallBack);
                                        transitionPanels[i, j].transform.DOScale(1f, leftDuration);

                                        isTransitionDoing[i, j] = true;
                                    }
                                }
                            }
                        }
                    }

                    yield return new WaitForSecondsRealtime(duration / squareSize - Time.deltaTime);

                    leftDuration -= duration / squareSize;
                }
            }

        }
    }

    /// <summary>
    /// Called once per finished fade-out rotation. The scene loads only when the count equals
    /// transitionAllCount, so every panel must complete exactly one such tween for the load to
    /// happen. The count is then cleared for the next transition.
    /// </summary>
    public void TransitionEndedCallBack()
    {
        transitionEndCount++;

        if(transitionEndCount == transitionAllCount)
        {
            LoadScene();
            transitionEndCount = 0;
        }
    }
}
