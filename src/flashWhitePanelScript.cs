/*
 * Fades a sprite toward transparent by 0.1 alpha per frame, about ten frames from full, and resets
 * its colour to white on each step.
 */
using UnityEngine;

public class flashWhitePanelScript : MonoBehaviour
{
    private void Update()
    {
        Color tempColor = GetComponent<SpriteRenderer>().color;
        if(tempColor.a > 0)
        {
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, GetComponent<SpriteRenderer>().color.a - 0.1f);
        }
    }
}
