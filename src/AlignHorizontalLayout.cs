/*
 * Lines UI objects up side by side, centred on the parent's origin, using their RectTransform
 * widths. It runs once at Start, or every frame when forUpdate is set.
 */
using UnityEngine;

public class AlignHorizontalLayout : MonoBehaviour
{
    public GameObject[] objects;
    public bool forUpdate;
    // Start is called before the first frame update

    void Start()
    {
        AlignObjects();
    }

    void Update()
    {
        if (forUpdate)
            AlignObjects();
    }

    void AlignObjects()
    {
        float width = 0f;
        //start==total width
        for (int i = 0; i < objects.Length; i++)
        {
            width += objects[i].GetComponent<RectTransform>().sizeDelta.x;
        }

        // Each object is placed at its own centre: widths 100 and 200 give a total of 300 and x
        // positions of -100 and 50.
        float cursor = 0;
        for (int i = 0; i < objects.Length; i++)
        {
            cursor += objects[i].GetComponent<RectTransform>().sizeDelta.x / 2;
            objects[i].transform.localPosition = new Vector2(-width / 2 + cursor, 0);
            cursor += objects[i].GetComponent<RectTransform>().sizeDelta.x / 2;
        }
    }
}
