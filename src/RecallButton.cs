/*
 * Shows a recall button away from the base camp that returns the player to stage 0 with a
 * transition, a sound and a particle effect.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RecallButton : MonoBehaviour
{
    public GameObject recallEffect;

    public void Start()
    {
        // The button is only made visible away from stage 0.
        if (PlayerData.currentStage != 0) transform.localScale = new Vector2(1, 1);
    }

    public void Recall(BaseEventData ev)
    {
        PlayerData.currentStage = 0;
        // Touch is turned off so no input gets through while the scene reloads.
        TouchManager.canTouch = false;
        TransitionManager.instance.LoadSceneWithTransition("GameScene", 0, new Vector2(-1, -1), 1f);
        SfxManager.instance.StartSound(2);
        recallEffect.GetComponent<ParticleSystem>().Play();
    }
}
