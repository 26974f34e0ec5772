/*
 * Scrolls the ball's main texture in step with the BallController's movement. Start sets theta
 * from the ball size and subscribes to onUpdateAnimation; each event lowers the vertical offset by
 * speed times theta and marks it dirty, and Update writes it to the shared material at most once
 * per frame. OnDestroy puts the shared offset back to zero.
 */
using UnityEngine;

public class MitanexAnimator : MonoBehaviour
{
    public BallController controller;
    public Vector2          offset;
    public float            theta;

    bool            dirty;

    // Use this for initialization
    void Start()
    {
        offset  = Vector2.zero;
        // theta is 1 / (scale × π); with a scale of 1 it is about 0.318, so speed 1 moves the
        // texture about a third of its height.
        theta   = 1.0f / (controller.typeCharacter.BallSize().ToScale() * Mathf.PI);

        controller.onUpdateAnimation += OnUpdateAnimation;
    }

    // Update is called once per frame
    void Update()
    {
        if(dirty)
        {
            renderer.sharedMaterial.SetTextureOffset("_MainTex", offset);
            dirty = false;
        }
    }

    void OnDestroy()
    {
        renderer.sharedMaterial.SetTextureOffset("_MainTex", Vector2.zero);
    }

    void OnUpdateAnimation(float speed)
    {
        offset.y    -= speed * theta;
        // Wraps any negative value into 0 to 1: -2.3 becomes 0.7.
        while(offset.y < 0.0f)
        {
            offset.y    += 1.0f;
        }

        dirty   |= true;
    }
}
