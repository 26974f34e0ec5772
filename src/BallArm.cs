/*
 * Changes the height of the capsule collider on this object by the amount passed to Expand, after
 * Awake has looked the collider up.
 */
using UnityEngine;

public class BallArm : MonoBehaviour
{
    CapsuleCollider     capsuleCollider;

	// Use this for initialization
	void Awake ()
    {
        capsuleCollider = GetComponent<CapsuleCollider>();
	}

    public void Expand(float delta)
    {
        capsuleCollider.height += delta;
    }
}
