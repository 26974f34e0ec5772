/*
 * Scrolls the main texture of the shared material along v over time so the belt appears to move.
 * Because the shared material is changed, its offset is set back to zero in Awake and OnDisable.
 */
using UnityEngine;

public class Factory_ConveyorControl : MonoBehaviour
{
    [SerializeField] private float scrollSpeed = 0.1f;
    private Vector2 offset;

    private void ResetSetting()
    {
        renderer.sharedMaterial.SetTextureOffset("_MainTex", Vector2.zero);
    }

    void Awake()
    {
        ResetSetting();
    }

    void Update()
    {
        offset.y += Time.deltaTime * scrollSpeed;

        if(offset.y > 1.0f)
        {
            // The wrap reflects rather than subtracting one: an offset of 1.02 becomes -0.02 and
            // scrolling continues from there.
            offset.y = 1.0f - offset.y;
        }

        renderer.sharedMaterial.SetTextureOffset("_MainTex", offset);
    }

    void OnDisable()
    {
        ResetSetting();
    }
}
