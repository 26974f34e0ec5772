/*
 * Moves this object toward negative local x at a fixed speed, at a set height and depth, looping
 * within a band two halfDistance widths wide. Each gondola starts at its index times halfDistance
 * and is put back there when disabled.
 */
using UnityEngine;

public class Factory_GondolaControl : MonoBehaviour
{
    [SerializeField] private int index;
    private float basePosition;
    [SerializeField] private float baseHeight = 15.5f;
    [SerializeField] private float baseDepth = 25.0f;
    private int halfDistance = 18;
    private float speed = 3.0f;

    private void SetPosition()
    {
        Vector3 position = new Vector3(basePosition, baseHeight, baseDepth);
        transform.localPosition = position;
    }

    private void ResetSetting()
    {
        // Index 1 starts at x 18, index 2 at x 36.
        basePosition = index * halfDistance;
        SetPosition();
    }

    void Awake()
    {
        ResetSetting();
    }

    void Update()
    {
        basePosition -= Time.deltaTime * speed;

        // Past -18 the position jumps forward 36 units, so at speed 3 one lap takes 12 seconds.
        if(basePosition < -halfDistance)
        {
            basePosition += halfDistance * 2;
        }

        SetPosition();
    }

    void OnDisable()
    {
        ResetSetting();
    }
}
