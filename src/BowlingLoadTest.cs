/*
 * Test bootstrap for a bowling stage. Awake copies the inspector's master-data assets into
 * MasterData. Start then runs, one after another, the level lookup by stageId, the ranking load
 * and the PostLogin, GetUserData and PutStageStart requests. Each step waits a frame at a time
 * until it is done. After a successful stage start, it stores currencies and the play id, places
 * the level details and loads the Bowling scene.
 */
using UnityEngine;
using System.Collections;

public class BowlingLoadTest : MonoBehaviour
{
	public MasterCharacter character;

	public BowlingStages stages;

	public MasterScore score;

	public MasterPayment payment;

	public BowlingArea area;

	public BowlingArea specialArea;

	public int stageId;

	public int[] scoreTable;

	public bool[] cardAppear;

	public int cardId;

	public ExtraMission.State extra;

	public bool import;

	public int money;

	public int gem;

	public bool special;

	public Login login;
	
	[System.Serializable]
	public class Login
	{
		public int userIdHigh;

		public int userIdLow;

		public string uuid;

		public string platformId;

		/// <summary>
		/// Combines the two halves into one 64-bit id. For example, high 1 and low 2 give (1
		/// &lt;&lt; 32) | 2 = 4294967298.
		/// </summary>
		public ulong userId
		{
			get
			{
				ulong temp = (ulong)this.userIdHigh;
				return temp << 32 | (ulong)this.userIdLow;
			}
		}
	}

	/// <summary>
	/// Awake runs before Start, so MasterData and the uuid are set before Start's level lookup and
	/// login.
	/// </summary>
	void Awake()
	{
		MasterData.area = area;
		MasterData.specialarea = specialArea;
		MasterData.character = character;
		MasterData.stages = stages;
		MasterData.score = score;
		MasterData.payment = payment;

		UserData.Instance.uuId = login.uuid;
	}

	IEnumerator Start()
	{
		var levelData = MasterData.stages.FindByLevel ( this.stageId );
		if ( levelData == null )
		{
			Debug.Log ( "level data not found." );
			yield break;
		}

		RankingData.Instance.Load ( this.stageId );
		// Requests run strictly in sequence because the later calls use the apiKey stored after
		// PostLogin.
		while ( RankingData.Instance.isLoading )
			yield return null;

		//:Network:PostLogin
		var connectionPostLogin = NetworkHelper.PostLogin.Connect ( this.login.platformId , this.login.uuid );
		while ( !connectionPostLogin.isDone )
			yield return null;

		// A response that is not valid skips this block and the chain goes on. A non-zero Status
		// logs the error and ends the coroutine.
		if ( connectionPostLogin.isValidResponse )
		{
			NetworkHelper.PostLogin responsePostLogin = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PostLogin>( connectionPostLogin );
			Debug.Log ( "PostLogin:" + responsePostLogin.Status.ToString () );
			if ( responsePostLogin.Status == 0 )
			{
				UserData.Instance.apiKey = responsePostLogin.ApiKey;
				UserData.Instance.userId = login.userId;
			}
			else
			{
				Debug.Log ( "Error:" + responsePostLogin.Status.ToString () );
				yield break;
			}
		}
		
		//:Network:GetUserData
		var connectionGetUserData = NetworkHelper.GetUserData.Connect ( login.userId , UserData.Instance.apiKey , string.Empty , string.Empty );
		while ( !connectionGetUserData.isDone )
			yield return null;

		if ( connectionGetUserData.isValidResponse )
		{
			NetworkHelper.GetUserData responseGetUserData = NetworkHelper.Utility.UnpackResponse<NetworkHelper.GetUserData>( connectionGetUserData );
			Debug.Log ( "GetUserData:" + responseGetUserData.Status.ToString () );
			if ( responseGetUserData.Status == 0 )
			{
				UserData.Instance.Import ( responseGetUserData );
				UserData.Instance.getLoginBonusFlag = false;
			}
			else
			{
				Debug.Log ("Error:" + responseGetUserData.Status.ToString ());
				yield break;
			}
		}

		//:Network:PutStageStart
		var connectionPutStageStart = NetworkHelper.PutStageStart.Connect ( this.login.userId , UserData.Instance.apiKey , (ulong)this.stageId );

		while ( !connectionPutStageStart.isDone )
			yield return null;

		// Only this step loads the scene. An invalid response or a non-zero Status ends the
		// coroutine and stays in the current scene.
		if ( connectionPutStageStart.isValidResponse )
		{
			NetworkHelper.PutStageStart responsePutStageStart = NetworkHelper.Utility.UnpackResponse<NetworkHelper.PutStageStart>( connectionPutStageStart );
			Debug.Log ( "PutStageStart:" + responsePutStageStart.Status.ToString () );
			if ( responsePutStageStart.Status == 0 )
			{
				UserData.Instance.ownership.Import ( responsePutStageStart.CatList );
				UserData.Instance.gem = (int)responsePutStageStart.GoldTuna;
				UserData.Instance.money = (int)responsePutStageStart.CatCoin;
				// Server flags are integers where any non-zero value means set. For example, Card1
				// 0 and Card2 3 become the card flags {false, true}.
				ExtraMission.State extraState = ( responsePutStageStart.ExtraMissionClear != 0 ) ? ExtraMission.State.Completed : ExtraMission.State.Locked;
				BowlingManager.playId = responsePutStageStart.PlayId;
				LevelDetailObject.Place ( this.stageId , levelData.levelData , levelData.scoreTable , new bool[]{ responsePutStageStart.Card1 != 0 , responsePutStageStart.Card2 != 0 } , (int)responsePutStageStart.CardId , 
				                         extraState , responsePutStageStart.SpecialArea != 0 , false );
				Application.LoadLevel ( "Bowling" );
			}
		}
	}
}
