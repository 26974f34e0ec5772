/*
 * Sequences the strike celebration in two stages. Play starts the background and telop, and the
 * telop's completion starts the confetti and the telop effect. The effect's completion begins an
 * idleTime wait. Update then calls End, which reverses the background and telop and rebinds the
 * telop's completion so that its next report raises onFinished.
 */
using UnityEngine;

// 撃破演出制御クラス
public class GameTelop_StrikeController : MonoBehaviour 
{
	#region enum
	// 撃破結果の列挙型
	public enum TypeStrike
	{
		Strike,		// ストライク
		Double,		// ダブル
		Turkey,		// ターキー
	}
	#endregion
	public delegate void FinishEvent();


	#region SerializeField
	[SerializeField] private float idleTime;	// アニメーションが終わるまでの時間
	#endregion
	#region private variables
	private TypeStrike typeStrike;				// 撃破した個数を格納
	#endregion
	#region public variables
	public GameTelop_StrikeBgControl bgControl;
	public GameTelop_StrikeTelopControl telopControl;	// telop制御オブジェクト
	public GameTelop_StrikeTelopEffectControl telopEffectControl;
	public GameTelop_StrikeConfettiControl confettiControl;
	#endregion
	private bool idling;			// 待機中フラグ
	private float counter;			// 経過時間管理
	
	public FinishEvent onFinished;
	
	#region public methods
	// 撃破演出再生
	public void Play( TypeStrike type )
	{
		typeStrike	= type;

		// 初期化
		bgControl.Play( typeStrike );
		// The handler is bound before Play because an out-of-range type makes the telop report
		// completion synchronously inside Play.
		telopControl.onFinished	= TelopEffectStart;
		telopControl.Play( typeStrike );
	}
	
	// 撃破演出は２段階。テロップのアニメーション後に、テロップエフェクトのアニメーションを再生する
	void TelopEffectStart()
	{
		// テロップエフェクト再生
		confettiControl.Play( typeStrike );
		telopEffectControl.onFinished	= Idling;
		telopEffectControl.Play( typeStrike );
		
	}

	void Idling()
	{
		// 待機開始
		idling	= true;
	}

	// 撃破演出終了
	void End()
	{
		bgControl.End();
		// Rebinding here turns the telop's next completion into the end of the whole sequence,
		// instead of starting the effect stage again.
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
		if( idling ) {
			counter	+= Time.deltaTime;
			if( counter > idleTime ) {
				End();
				idling		= false;
				counter		= 0.0f;
			}
		}
	}
	#endregion
}
