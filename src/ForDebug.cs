/*
 * A debug helper: Awake copies master data assigned in the inspector into MasterData's static
 * fields, and OnGUI draws one button per scene name that loads that scene.
 */
using UnityEngine;

public class ForDebug : MonoBehaviour {
	public string[] scenes;
	public MasterScore score;
	public BowlingStages stages; 
	public MasterCharacter masterCharacter;
	public Character[] characters;

	// Use this for initialization
	void Awake () {
		MasterData.character = masterCharacter;
		MasterData.score = score;
		MasterData.stages = stages;
	}

	/// <summary>
	/// On the GUI.
	/// </summary>
	void OnGUI()
	{
		Rect rect = new Rect(20, 20, 200, 50);
		for (int i = 0; i < scenes.Length; i++) {
			if (GUI.Button(rect, scenes[i])) {
				Application.LoadLevel(scenes[i]);
				return;
			}
			// Each button is 50 px tall, and the buttons are placed 70 px apart going down.
			rect.y += 70;
		}
	}

	[System.Serializable]
	public class Character
	{
		public TypeCharacter type;
		public int level;
	}
}
