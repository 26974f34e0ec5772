/*
 * Spawns the player's ball. Serv first clears any balls under the ball root, then clones the first
 * prefab in balls whose typeCharacter matches, places it under the root and registers it with
 * BowlingManager as the current ball. If no prefab matches, nothing is spawned and the manager's
 * ball stays null.
 */
using UnityEngine;

public class BallServer : MonoBehaviour {
	public BallController[] balls;
	
	Transform ballRoot;
	public string hierarchyBallRoot = "/3DRoot/BallRoot";

	void Awake() {
		GameObject hierarchy = GameObject.Find (hierarchyBallRoot);
		ballRoot = hierarchy.transform;
	}

	public void Serv(TypeCharacter typeCharacter) {
		Release ();
		
		foreach (BallController original in balls) {
			if (original.typeCharacter == typeCharacter) {
				GameObject go = Instantiate(original.gameObject) as GameObject;
				go.transform.parent = ballRoot;
				go.transform.Identify();
				// The clone is lifted by its size scale on the Y axis, so a scale of 2 puts it 2
				// units above the root's origin.
				go.transform.localPosition = Vector3.up * original.typeCharacter.BallSize().ToScale();
				
				BowlingManager.Instance.ball = go.GetComponent<BallController>();
				return;
			}
		}
	}

	public void Release() {
		BowlingManager.Instance.ball = null;

		// The search starts from the root each time, so it finds any ball left by an earlier Serv.
		BallController[] balls = ballRoot.GetComponentsInChildren<BallController>();

		foreach (BallController ball in balls) {
			ball.Release();
			Destroy(ball);
		}
	}
}
