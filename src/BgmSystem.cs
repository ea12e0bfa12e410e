using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BgmSystem : MonoBehaviour
{
    public static BgmSystem instance = null;
    // Start is called before the first frame update
    void Start()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        }
        else
            Destroy(this.gameObject);
    }


}
