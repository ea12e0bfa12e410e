/*
 * Treats a press and release on this UI element as a tap only when the pointer barely moved, so
 * dragging a scroll view across it does not trigger touchFunction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ButtonInScroll : MonoBehaviour
{
    GraphicRaycaster gr;
    PointerEventData ped;

    Vector2 touchLocation;
    Vector2 endLocation;

    public UnityEvent touchFunction;

    void Awake()
    {
        // The raycaster comes from the root object, so this element must sit under a root that has
        // a GraphicRaycaster.
        gr = transform.root.GetComponent<GraphicRaycaster>();
        ped = new PointerEventData(null);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            touchLocation = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            endLocation = Input.mousePosition;
            float distance = Mathf.Sqrt(Mathf.Pow(touchLocation.x - endLocation.x, 2) + Mathf.Pow(touchLocation.y - endLocation.y, 2));
            ped.position = Input.mousePosition;
            List<RaycastResult> result = new List<RaycastResult>();
            gr.Raycast(ped, result);
            // Pressing at (100, 100) and releasing at (106, 108) gives a distance of exactly 10,
            // which still counts as a tap. The topmost hit must also be this object.
            if (distance <= 10)
            {
                if (result.Count > 0 && result[0].gameObject == this.gameObject && touchFunction != null)
                {
                    touchFunction.Invoke();
                }
            }
        }
    }
}
