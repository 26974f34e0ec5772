/*
 * Scrolls the shell's main texture vertically as the BallController reports movement. Start
 * computes theta from the ball size and subscribes; each onUpdateAnimation event lowers the offset
 * by speed times theta, wraps it into 0 to 1 and marks it dirty; Update writes it to the shared
 * material, and OnDestroy resets it to zero.
 */
using UnityEngine;

public class ShellAnimatior : MonoBehaviour
{
    public BallController   controller;
    public Vector2          offset;
    public float            theta;

    bool                    dirty;

	// Use this for initialization
	void Start()
    {
        offset  = Vector2.zero;
        // With a scale of 1, theta is 6 / π ≈ 1.91, so speed 1 moves the texture almost two full
        // repeats.
        theta   = 6.0f / (controller.typeCharacter.BallSize().ToScale() * Mathf.PI);

        controller.onUpdateAnimation += OnUpdateAnimation;
	}
	
	// Update is called once per frame
	void Update()
    {
        if (dirty)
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
        // Any negative value lands in 0 to 1: -2.3 wraps to 0.7.
        while (offset.y < 0.0f)
        {
            offset.y += 1.0f;
        }

        dirty   |= true;
    }
}
