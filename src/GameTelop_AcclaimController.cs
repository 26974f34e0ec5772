/*
 * Sequences the result telop and its background. Play starts both and routes the telop's
 * completion to Idling. Update then waits idleTime seconds, and End reverses both and reroutes the
 * telop's completion to raise this object's onFinished. Swapping telopControl.onFinished before
 * each call keeps the two telop completions apart.
 */
using UnityEngine;

// 撃破演出制御クラス
public class GameTelop_AcclaimController : MonoBehaviour 
{
	#region enum
	// 撃破結果の列挙型
	public enum TypeResult
	{
		Fail,		// 無残
		Good,		// Good
		Excellent,	// Excellent
		Fuck,		// Fuck
		Die,		// Die
	}
	#endregion
	
	public delegate void FinishEvent();

	#region SerializeField
	[SerializeField]
	private static float idleTime = 1.0f;	// アニメーションが終わるまでの時間
	#endregion
	
	#region private variables
	private TypeResult typeResult;	// 撃破した個数を格納
	#endregion
	
	#region public variables
	public GameTelop_AcclaimBgControl bgControl;
	public GameTelop_AcclaimTelopControl telopControl;	// telop制御オブジェクト
	#endregion
	
	private bool idling;			// 待機中フラグ
	private float counter;			// 経過時間管理
	
	public FinishEvent onFinished;
	
	#region public methods
	// 撃破演出再生
	public void Play( TypeResult type )
	{
		typeResult	= type;
		
		// 初期化
		idling	= false;
		bgControl.Play( typeResult );
		// The handler is bound before Play because an out-of-range type makes the telop report
		// completion synchronously inside Play.
		telopControl.onFinished	= Idling;
		telopControl.Play( typeResult );
	}

	// 撃破演出最後のアニメーション終了時ハンドラ
	void Idling()
	{
		idling	= true;
	}

	// 撃破演出終了
	void End()
	{
		bgControl.End();
		telopControl.onFinished	= OnFinished;
		telopControl.End();
	}

	// 撃破演出全終了時ハンドラ
	void OnFinished()
	{
		if( onFinished != null )
		{
			onFinished();
		}
	}
	#endregion
	
	#region MonoBehaviour functions
	// Use this for initialization
	void Awake() 
	{
		idling	= false;
		counter	= 0.0f;
	}
	
	// Update is called once per frame
	void Update() 
	{
		if( idling ) 
		{
			counter	+= Time.deltaTime;
			// With 1.0, End runs on the first frame after more than one second of idling.
			if( counter > idleTime ) 
			{
				End();
				counter		= 0.0f;
				idling		= false;
			}
		}
	}
	#endregion
}
