/*
 * Plays the king cut-in once at a time. PerformKing starts a coroutine that plays the cut-in,
 * stops it and then clears isPlaying. Calls made during that time are ignored.
 */
using UnityEngine;
using System.Collections;

public class BowlingCharacterCutIn : SingletonMonoBehaviour<BowlingCharacterCutIn> {
	
	public UIAtlas[] atlas;
	
	[SerializeField]
	private Hierarchy hierarchy;

	public bool isPlaying {
		get;
		private set;
	}

	Cutin_KingOfNukoNukoController king;

	bool enableSkip;

	float erapsed;
	
	void Start() {
		// The path in hierarchy.king is given to Utility.FindComponent to find the cut-in
		// controller.
		king = Utility.FindComponent<Cutin_KingOfNukoNukoController>(hierarchy.king);
	}
	
	public void PerformKing() {
		if (!isPlaying) {
			// The coroutine is started by name, and the isPlaying flag keeps a second run from
			// overlapping the first.
			StartCoroutine("DoPerformKing");
		}
	}

	private IEnumerator DoPerformKing() {
		isPlaying = true;
		
		king.Play();
		yield return new WaitForSeconds(2.0f);
		
		king.Stop();
		// isPlaying stays true 2.5 seconds in all: 2 seconds of playing and 0.5 seconds after the
		// stop.
		yield return new WaitForSeconds(0.5f);

		isPlaying = false;
	}
	
	[System.Serializable]
	public class Hierarchy {
		public string king = "/UI Root/Camera/Panel/Cutin_KingObNukoNuko";
	}
}
