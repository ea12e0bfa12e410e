/*
 * Plays frames from animationResources on the object's SpriteRenderer, or on its Image in UI.
 * SetIndex shows a frame at once, SetPlayPart loops the frames from..to, and imageSpeed is the
 * number of frames a second (0 holds the current frame).
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvancedAnimator : MonoBehaviour
{
    public Sprite[] animationResources;
    public float imageSpeed = 3f;
    public int index;
    public int playFrom;
    public int playTo = 1;

    float timer;

    public void SetIndex(int i)
    {
        index = i;
        timer = 0f;
        ShowFrame();
    }

    public void SetPlayPart(int from, int to)
    {
        playFrom = from;
        playTo = to;
        if (index < from || index > to)
            SetIndex(from);
    }

    void Update()
    {
        if (imageSpeed > 0f)
        {
            timer += Time.deltaTime;
            if (timer >= 1f / imageSpeed)
            {
                timer -= 1f / imageSpeed;
                index = index >= playTo || index < playFrom ? playFrom : index + 1;
            }
        }
        ShowFrame();
    }

    void ShowFrame()
    {
        if (animationResources == null || index < 0 || index >= animationResources.Length)
            return;
        Sprite frame = animationResources[index];
        if (GetComponent<SpriteRenderer>() != null)
            GetComponent<SpriteRenderer>().sprite = frame;
        else if (GetComponent<Image>() != null)
            GetComponent<Image>().sprite = frame;
    }
}
