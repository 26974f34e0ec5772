/*
 * Asset data holding loading-screen tips, each with a subtitle and a description.
 */
using UnityEngine;

public class LoadingTips : ScriptableObject
{
		[System.Serializable]
		public class Detail
		{
				public string subtitle;
				public string description;
		}
		
		public Detail[] details;
}
