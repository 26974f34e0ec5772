/*
 * Keeps two achievement flags on a named object that outlives scene loads. Place finds or creates
 * that object and writes the flags, Find reads it back, and Erase removes it.
 */
using UnityEngine;

public class BowlingAchievement : MonoBehaviour {
	public const string objectName = "BowlingAchievement";

	public bool newCard;
	public bool newPerfect;

	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	public void Erase() {
		Destroy (gameObject);
	}

	public static BowlingAchievement Find() {
		GameObject go = GameObject.Find(objectName);
		// Returns null both when no object has the name and when the object lacks this component.
		return go == null ? null : go.GetComponent<BowlingAchievement>();
	}

	public static void Place(bool newCard, bool newPerfect) {
		GameObject go = GameObject.Find(objectName);
		if (go == null) {
			go = new GameObject();
			go.name = objectName;
		}
		
		BowlingAchievement achievement = go.GetComponent<BowlingAchievement>();
		if (achievement == null) {
			// Adding the component runs Awake, which marks the new object to survive scene loads.
			achievement = go.AddComponent<BowlingAchievement>();
		}

		achievement.newCard = newCard;
		achievement.newPerfect = newPerfect;
	}
}
