/*
 * Scrolls the siren texture on this renderer's own material while running, and sets the material
 * offset back to zero when stopped. Play fixes the horizontal offset at 0.5 and Update advances
 * the vertical one; the stored offset keeps its vertical value across Stop, so a later run resumes
 * from there.
 */
using UnityEngine;

public class Factory_ShutterSirenControl : MonoBehaviour
{
    private bool isIdling;

    private Vector2 offset;
    private float scrollSpeed = 3.0f;

    public void Play()
    {
        // A second Play while running is ignored.
        if (isIdling)
        {
            return;
        }

        offset.x = 0.5f;
        isIdling = true;
    }

    public void Stop()
    {
        ResetSetting();
    }

    private void ResetSetting()
    {
        isIdling = false;

        renderer.material.SetTextureOffset("_MainTex", Vector2.zero);
    }

    void Awake()
    {
        ResetSetting();
    }

    void Update()
    {
        if (isIdling)
        {
            offset.y += Time.deltaTime * scrollSpeed;

            if (offset.y > 1.0f)
            {
                // The wrap reflects: 1.02 becomes -0.02 rather than 0.02.
                offset.y = 1.0f - offset.y;
            }

            renderer.material.SetTextureOffset("_MainTex", offset);
        }
    }
}
