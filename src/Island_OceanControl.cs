/*
 * Scrolls two textures of the shared material, _1stTex and _2ndTex, at independent speeds to
 * animate water. Each frame UvOffset advances one stored offset, x with its x speed and y against
 * its y speed, and the result is written to the material. The material's offsets are zeroed on
 * enable and disable but the stored offsets are not, so scrolling resumes where it stopped.
 */
using UnityEngine;

public class Island_OceanControl : MonoBehaviour
{
    [SerializeField] private float offset_x0;
    [SerializeField] private float offset_x1;
    [SerializeField] private float offset_y0;
    [SerializeField] private float offset_y1;

    private Vector2 offset0;
    private Vector2 offset1;

    private void ResetSettings()
    {
        renderer.sharedMaterial.SetTextureOffset("_1stTex", Vector2.zero);
        renderer.sharedMaterial.SetTextureOffset("_2ndTex", Vector2.zero);
    }

    /// <summary>
    /// Vector2 is a struct, so this works on a copy and the caller must store the return value.
    /// </summary>
    private Vector2 UvOffset(float x, float y, Vector2 offset)
    {
        offset.x += Time.deltaTime * x;
        offset.y -= Time.deltaTime * y;

        // Leaving the range -1 to 1 snaps that axis back to 0: with speed 0.3, x passes 1 after
        // about 3.4 seconds and restarts at 0.
        if (offset.x > 1.0f || offset.x < -1.0f)
        {
            offset.x = 0.0f;
        }
        if (offset.y > 1.0f || offset.y < -1.0f)
        {
            offset.y = 0.0f;
        }
        return offset;
    }

    void OnEnable()
    {
        ResetSettings();
    }

    void OnDisable()
    {
        ResetSettings();
    }

    void Update()
    {
        offset0 = UvOffset(offset_x0, offset_y0, offset0);
        offset1 = UvOffset(offset_x1, offset_y1, offset1);

        renderer.sharedMaterial.SetTextureOffset("_1stTex", offset0);
        renderer.sharedMaterial.SetTextureOffset("_2ndTex", offset1);
    }
}
