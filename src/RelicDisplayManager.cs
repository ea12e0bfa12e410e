/*
 * Shows one relic in a shared popup frame, optionally blocking play until it is closed. One
 * instance persists across scene loads and is reached through the static field. The pausing
 * variants set a flag and may store a callback. HideDisplay closes the frame, restores input only
 * if it had been blocked, and then runs the stored callback once. RebirthManager uses that
 * callback to chain several displays one after another.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using I2.Loc;


public class RelicDisplayManager : MonoBehaviour
{
    public static RelicDisplayManager instance;

    string strRank;
    Color rankTextColor;

    public GameObject targetImage;
    public GameObject targetText;
    public GameObject targetFrame;

    /// <summary>
    /// Callback to run once the popup closes. Only one is held at a time, and a later call replaces
    /// it.
    /// </summary>
    UnityAction savedFunc;
    /// <summary>
    /// Records whether this popup blocked input, so that closing it only restores input it took
    /// away.
    /// </summary>
    bool isGamePaused = false;

    // Start is called before the first frame update
    void Start()
    {
        // The first instance is kept across scene loads and any later copy destroys itself.
        if (instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
    
    public void ShowDisplayWithPause(int relicLevel, int relicCode)
    {
        StopGamePlay();
        ShowDisplay(relicLevel, relicCode);
        isGamePaused = true;
    }

    /// <summary>
    /// Same as ShowDisplayWithPause, but also stores a callback for HideDisplay to run.
    /// </summary>
    public void ShowDisplayWithPauseAndNextFunction(int relicLevel, int relicCode, UnityAction func)
    {
        StopGamePlay();
        ShowDisplay(relicLevel, relicCode);
        isGamePaused = true;
        savedFunc = func;
    }

    public void HideDisplay()
    {
        if (isGamePaused)
        {
            isGamePaused = false;
            StartGamePlay();
        }
        
        targetFrame.SetActive(false);
        if(savedFunc != null)
        {
            // The field is cleared before invoking, because the callback may open a new paused
            // display that stores its own callback. Clearing it afterwards would discard that one.
            UnityAction func = savedFunc;
            savedFunc = null;
            func.Invoke();
        }
    }

    /// <summary>
    /// Shows the frame without touching input.
    /// </summary>
    public void ShowDisplay(int relicLevel, int relicCode)
    {
        targetFrame.SetActive(true);
        // Ranks 3 and 6 share one outline colour and ranks 4 and 7 another; the rest stay white. A
        // rank outside 0 to 7 keeps the previous label.
        rankTextColor = new Color(255 / 255.0f, 255 / 255.0f, 255 / 255.0f);
        switch (relicLevel)
        {
            case 0: strRank = "C"; break;
            case 1: strRank = "B"; break;
            case 2: strRank = "A"; break;
            case 3: strRank = "AA"; rankTextColor = new Color(255 / 255.0f, 124 / 255.0f, 102 / 255.0f); break;
            case 4: strRank = "AAA"; rankTextColor = new Color(255 / 255.0f, 193 / 255.0f, 67 / 255.0f); break;
            case 5: strRank = "S"; break;
            case 6: strRank = "SS"; rankTextColor = new Color(255 / 255.0f, 124 / 255.0f, 102 / 255.0f); break;
            case 7: strRank = "SSS"; rankTextColor = new Color(255 / 255.0f, 193 / 255.0f, 67 / 255.0f); break;
        }
        // The sprite name is the code followed by the level, as elsewhere.
        targetImage.GetComponent<Image>().sprite = Resources.Load<Sprite>($"images/Relics/{relicCode}" + relicLevel);
        targetText.GetComponent<LocalizationParamsManager>().SetParameterValue("rankText", strRank, true);
        targetText.GetComponent<Localize>().SetTerm("RelicTitle" + relicCode + relicLevel.ToString());
        targetText.GetComponent<Outline>().effectColor = rankTextColor;
    }

    /// <summary>
    /// Turns off mode changes, player movement and touch input; StartGamePlay turns the same three
    /// back on.
    /// </summary>
    void StopGamePlay()
    {
        ChangeModeUi.canChange = false;
        GameObject.Find("player").GetComponent<PlayerMoveManager>().canMove = false;
        TouchManager.canTouch = false;
    }

    void StartGamePlay()
    {
        ChangeModeUi.canChange = true;
        GameObject.Find("player").GetComponent<PlayerMoveManager>().canMove = true;
        TouchManager.canTouch = true;
    }
}
