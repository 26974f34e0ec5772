/*
 * Carries the chosen stage's settings across a scene load on a named GameObject that survives
 * loading. Place creates or reuses that object and fills in every field. LevelController in the
 * next scene finds it with Find and copies its level data, and Erase destroys it.
 */
using UnityEngine;

public class LevelDetailObject : MonoBehaviour
{
	public const string objectName = "LevelDetailObject";

	public LevelData levelData;
	public int stageId;
	public int[] scoreTable;
	public ExtraMission.State extraMissionState;
	public bool special;
	public bool perfect;
	public bool[] cardAppear;
	public int cardId;

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		// Also runs when Place adds the component, so a newly made object survives scene loads.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// 削除
	/// </summary>
	public void Erase()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// 検索
	/// </summary>
	public static LevelDetailObject Find()
	{
		// The lookup is by name, so any object with that name matches; if it lacks the component,
		// the result is null.
		GameObject go = GameObject.Find(objectName);
		return go == null ? null : go.GetComponent<LevelDetailObject>();
	}

	/// <summary>
	/// 設置
	/// </summary>
	public static void Place(
		int stageId, LevelData levelData, int[] scoreTable, bool[] cardAppear, int cardId,
		ExtraMission.State extraMissionState, bool special, bool perfect)
	{
		// Create Object

		GameObject go = GameObject.Find(objectName);
		// Reusing an existing object keeps a single instance, and each call to Place overwrites
		// its fields.
		if (go == null)
		{
			go = new GameObject();
			go.name = objectName;
		}

		// Add Component

		LevelDetailObject component = go.GetComponent<LevelDetailObject>();
		if (component == null)
		{
			component = go.AddComponent<LevelDetailObject>();
		}

		component.stageId = stageId;
		component.levelData = levelData;
		component.scoreTable = scoreTable;
		component.extraMissionState = extraMissionState;
		component.cardAppear = cardAppear;
		component.cardId = cardId;
		component.special = special;
		component.perfect = perfect;
	}
}
