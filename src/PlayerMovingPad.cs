/*
 * Each on-screen pad button sends its fixed moveX and moveY to the player object, found by name,
 * while pressed, and sends zero on release. The button shows 0.9 alpha while pressed and 0.7
 * otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerMovingPad : MonoBehaviour {

    public int moveX;
    public int moveY;


    // Start is called before the first frame update
    void Start() {
        GetComponent<Image>().color = new Color(1, 1, 1, 0.7f); ;
    }

    public void GoVector(BaseEventData ev) {
        GameObject.Find("player").GetComponent<PlayerMoveManager>().SetMovingVector(new Vector2(moveX, moveY));

        GetComponent<Image>().color = new Color(1, 1, 1, 0.9f);
    }

    public void StopVector(BaseEventData ev) {
        GameObject.Find("player").GetComponent<PlayerMoveManager>().SetMovingVector(new Vector2(0, 0));

        GetComponent<Image>().color = new Color(1, 1, 1, 0.7f);
    }
}
