/*
 * Gives each cloud a random sprite, opacity, size and drift speed on start, then moves it right
 * every frame and destroys it once its local x passes 1900.
 */
using UnityEngine;
using UnityEngine.UI;


public class CloudScript : MonoBehaviour
{
    public Sprite[] cloudSprites;
    private float speed;
    private float alpha = 1f;
    private float scale = 3f;
    // Use this for initialization
    void Start()
    {
        // Speed is added to the world position once per frame, so the drift rate depends on frame
        // rate.
        speed = Random.Range(0.002f, 0.005f);
        alpha = Random.Range(0.7f, 1f);
        scale = Random.Range(2f, 4f);

        this.GetComponent<Image>().sprite = cloudSprites[Random.Range(0, cloudSprites.Length)];
        this.GetComponent<Image>().color = new Color(1, 1, 1, alpha);
        this.transform.localScale = new Vector2(scale, scale);

    }

    // Update is called once per frame
    void Update()
    {
        transform.position += new Vector3(speed, 0, 0);
        if (transform.localPosition.x > 1900)
        {
            Destroy(this.gameObject);
        }
    }
}
