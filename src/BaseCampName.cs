/*
 * Keeps a UI label over parentObject each frame. Its world position, shifted back by the player's
 * speedVec, is converted to screen space, raised 150 px, and then made relative to the screen
 * centre.
 */
using UnityEngine;

public class BaseCampName : MonoBehaviour
{
    public GameObject parentObject;

    private void Update()
    {
        if(parentObject != null)
        {
            Vector3 screenPos = Camera.main.WorldToScreenPoint(parentObject.transform.position - (Vector3)GameObject.Find("player").GetComponent<PlayerMoveManager>().speedVec);
            transform.localPosition = screenPos + new Vector3(0, 150, 0);
            transform.localPosition = this.transform.localPosition - new Vector3(Screen.width/2, Screen.height/2, 0);
        }
    }
}
