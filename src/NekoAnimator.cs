/*
 * Flips through four frames of a two-by-two texture sheet at a rate that follows the ball's speed.
 * Each onUpdateAnimation event adds a step to elapsed, every whole unit advances the frame with a
 * wrap from 3 to 0, and Update writes the chosen offset to the shared material when it changed.
 */
using UnityEngine;

public class NekoAnimator : MonoBehaviour {
    public BallController controller;
    public const float minDelta = 0.066f;       // 約66ミリ秒毎
    public const float maxDelta = 1.0f / 2.0f;  // 約500ミリ秒毎
    int                 animationIndex;
    float               elapsed;
    bool                dirty;

    public Vector2[]    pattern = new Vector2[]
    {
        new Vector2(0.0f, 0.0f),
        new Vector2(0.5f, 0.0f),
        new Vector2(0.0f, 0.5f),
        new Vector2(0.5f, 0.5f)
    };

	// Use this for initialization
	void Start ()
    {
        animationIndex  = 0;

        controller.onUpdateAnimation    += OnUpdateAnimation;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(dirty)
        {
            renderer.sharedMaterial.SetTextureOffset("_MainTex", pattern[animationIndex]);
            dirty = false;
        }
	}

    void OnDestroy()
    {
        // The shared material keeps its offset after this object is gone, so it is reset to the
        // first frame.
        renderer.sharedMaterial.SetTextureOffset("_MainTex", UnityEngine.Vector2.zero);
    }

    void OnUpdateAnimation(float speed)
    {
        // The step is 0.066 + 0.434 × speed: 0.066 at speed 0, so 16 events per frame, and 0.5 at
        // speed 1, equal to maxDelta, so 2 events per frame.
        float   delta   = minDelta - (0.566f - 1.0f) * speed;

        elapsed += delta;
        // A large step can advance more than one frame in a single event.
        while(elapsed >= 1.0f)
        {
            elapsed  -= 1.0f;
            if(++animationIndex > 3)
            {
                animationIndex  = 0;
            }

            dirty = true;
        }
    }
}
