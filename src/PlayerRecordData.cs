/*
 * Holds one player's record: Facebook identity fields, unlock progress, and a Stage collection
 * built by copying server RecordStageList entries into StageDetail objects keyed by stage id.
 */
using System.Collections.Generic;

public class PlayerRecordData
{

	public bool isPlayerMine;

	//プレイヤーのフェース的なデータ
	public ulong mPlayerFaceBookId;
	public string mPlayerFaceBookName;
	public string mPlayerFaceBookMyPicter;

	//動的なプレイヤーデータ
	public Stage stage;
	public int unlockedSpecialLevel;
	
	//プレイヤーの確認できているステージ解放情報
	public int confirmedUnlockStageLevel;

	//イニシャライズ
	public PlayerRecordData()
	{
		stage		= new Stage();
	}

	//ステージデータ
	public class RecordStageList
	{
		public int StageId;
		public int Score;
		public int Achievement;
		public uint Pins;
		public bool Unlock;
		public bool ExtraMissionClear;
	}

	//ステージ詳細
	public class StageDetail
	{
		public int id;
		public int stars;
		public int hiscore;
		public uint pins;
		public bool unlock;
		public bool extraCleard;

		public StageDetail( RecordStageList list )
		{
			id			= list.StageId;
			hiscore		= list.Score;
			stars		= list.Achievement;
			unlock		= list.Unlock;
			extraCleard	= list.ExtraMissionClear;
			pins		= list.Pins;
		}
	}

	//ステージ詳細の一覧
	public class Stage
	{
		List<StageDetail> details;

		public Stage()
		{
			details = new List<StageDetail>();
		}

		/// <summary>
		/// Indexes by stage id, not list position. Find scans linearly and returns null when no
		/// detail has that id; with duplicate ids, the first one imported wins.
		/// </summary>
		public StageDetail this[int i]
		{
			get { return Find(i); }
		}

		StageDetail Find( int id )
		{
			foreach ( StageDetail detail in details )
			{
				if ( detail.id == id )
				{
					return detail;
				}
			}

			return null;
		}

		/// <summary>
		/// Clears before adding, so each import replaces the previous set rather than merging with
		/// it.
		/// </summary>
		public void Import( RecordStageList[] list )
		{
			details.Clear();

			foreach ( RecordStageList item in list )
			{
				details.Add( new StageDetail( item ) );
			}
		}
	}

}
