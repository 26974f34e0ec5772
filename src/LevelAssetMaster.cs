/*
 * Inspector table of asset name lists per area; Find returns the first entry whose typeArea
 * matches, or null if none does, so any later duplicates are never returned.
 */
using System;
using UnityEngine;

public class LevelAssetMaster : MonoBehaviour
{
	[Serializable]
	public class Detail
	{
		public TypeArea typeArea;

		public AssetNameList field;

		public AssetNameList gimmick;
	}

	public LevelAssetMaster.Detail[] details;

	public LevelAssetMaster.Detail Find(TypeArea typeArea)
	{
		LevelAssetMaster.Detail[] array = this.details;
		for (int i = 0; i < array.Length; i++)
		{
			LevelAssetMaster.Detail detail = array[i];
			if (detail.typeArea == typeArea)
			{
				return detail;
			}
		}
		return null;
	}
}
