/*
 * Moves this background vertically at 1/5.5 of the map panel's y for parallax, recomputing only
 * when that y changes; TracePosition instead copies the panel's x and y fully.
 */
using UnityEngine;

public class MapBackground : MonoBehaviour {
	private const float AdjustValue = 5.5f;

	public UIPanel mapFrontPanel;
	private float previousPositionY;
	
	void Start () {
		AdjustPosition ();
	}
	
	void Update () {
	}

	void LateUpdate()
	{
        if (previousPositionY != mapFrontPanel.transform.localPosition.y)
        {
        	AdjustPosition();
		}
	}

	private void AdjustPosition(){
		// Example: panel y -110 gives background y -20; x and z are kept.
		transform.localPosition = new Vector3 (transform.localPosition.x, mapFrontPanel.transform.localPosition.y / AdjustValue, transform.localPosition.z);
		previousPositionY = mapFrontPanel.transform.localPosition.y;
	}

	public void TracePosition() {
		transform.localPosition = new Vector3 (mapFrontPanel.transform.localPosition.x, mapFrontPanel.transform.localPosition.y, transform.localPosition.z);
		previousPositionY = mapFrontPanel.transform.localPosition.y;
	}
}
