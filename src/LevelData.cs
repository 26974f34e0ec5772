/*
 * A ScriptableObject describing one level: its area type, counts, one detail per lane block and
 * optional optimize entries. LevelController builds one block per detail and derives the field
 * length from numberOfFieldBlocks.
 */
using UnityEngine;

public class LevelData : ScriptableObject
{
	[System.Serializable]
		public class Detail
	{
		public string id;
		public TypeField typeField;
		public LevelDataElement[] elements;
	}
	[System.Serializable]
		public class OptimizeData
	{
		public string id;
		public int count;
	}

	public TypeArea typeArea;
	public int numberOfPins;
	public int numberOfFieldBlocks;
	public int numberOfBonus;
	public int numberOfCards;
	public Detail[] details;
	public OptimizeData[] optimizeData;
}
