/*
 * Plays the final-throw telop carried by a tweened root. Play picks the finisher or normal root,
 * reparents the telop for throwNumber under a child of TelopRoot, and plays that root's tweens.
 * After idleTime seconds Update fades the telop's alpha tweens. TweenOnFinished then moves the
 * telop under tweenRoots[2], clears isPlaying and raises onFinished. isPlaying blocks overlapping
 * plays until that handler runs.
 */
using UnityEngine;

// 最終投擲演出セットクラス
public class GameTelop_ThrowEndControl : MonoBehaviour 
{
	public delegate void FinishEvent();

	#region SerializeField
	[SerializeField]
	private float idleTime;	// アニメーションが終わるまでの時間
	#endregion
	#region public variables
	public GameObject [] tweenRoots;
	public GameObject [] telops;
	#endregion
	#region private variables
	private bool isPlaying;				// 演出再生中フラグ
	private bool idling;				// 待機中フラグ
	private float counter;				// 経過時間管理
	private int throwNumber;			// 投擲回数
	private string hookPath;			// 投擲回数に応じたロボットアームの子オブジェクトへの相対パス
	private UITweener[] transformTweeners;
	private TweenAlpha[] alphaTweeners;
	#endregion
	
	public FinishEvent onFinished;
	
	#region public methods
	// 投擲回数に応じた演出再生
	public void Play( int throwNumber = 0, bool finisher = false )
	{
		// Calls made while a play is running, or with an index beyond telops, are ignored, and
		// onFinished never fires for them.
		if( isPlaying || throwNumber >= telops.Length )
		{
			return;
		}
		isPlaying = true;
		this.throwNumber = throwNumber;
		
		ResetSettings( finisher );
		TweenPlay( transformTweeners );
		
		// アニメーション演出終了待機開始
		idling = true;
	}
	
	// フェードアウト再生
	void TelopFadeOut()
	{
		TweenPlay( alphaTweeners );
	}

	// 全演出終了
	public void TweenOnFinished()
	{
		// 操作停止延長防止ため
		// ロボットアーム外部オブジェクトの子として複製したオブジェクトを元のオブジェクトに戻し再利用可能にする
		isPlaying = false;
		telops[ throwNumber ].transform.parent	= tweenRoots[ 2 ].transform;
		
		// 親オブジェクト終了時ハンドラ呼び出し
		if( onFinished != null )
		{
			onFinished();
		}
	}
	#endregion

	#region private methods
	// プレハブ自体のアニメーション再生
	void TweenPlay( UITweener[] tweens )
	{
		foreach( UITweener tween in tweens )
		{
			tween.PlayForward();
		}
	}
	
	// ロボットアーム最終投擲演出プレハブのリセット
	void ResetSettings( bool finisher )
	{
		// 制御変数のリセット
		idling = false;
		counter = 0.0f;
		
		// Tweenコンポーネントの初期設定
		// プレハブ自身
		UITweener[] tweeners = GetComponentsInChildren<UITweener>( );
		foreach( var tween in tweeners )
		{
			tween.ResetToBeginning();
		}
		
		// ロボットアーム
		string hookPath;
		if( finisher )
		{
			transformTweeners = tweenRoots[ 0 ].GetComponentsInChildren<UITweener>( );
			// The finisher variant resolves a deeper child path under tweenRoots[0], while the
			// normal variant uses the tweenRoots[1] name itself. Both paths are looked up under
			// TelopRoot, so the child must exist there or Find returns null and the call throws.
			hookPath = tweenRoots[ 0 ].name + "/Roll_1/Roll_2/Roll_3/Roll_4/HOOK_FINISHER"; 
		}
		else
		{
			transformTweeners = tweenRoots[ 1 ].GetComponentsInChildren<UITweener>( );
			hookPath = tweenRoots[ 1 ].name; 
		}
		Transform telopRoot = transform.Find( "TelopRoot/" + hookPath ).GetComponent<Transform>();
		// Reparenting makes the telop follow the chosen root's tweens. The alpha tweens are
		// collected from the telop afterwards for the later fade.
		telops[ throwNumber ].transform.parent	= telopRoot;
		telops[ throwNumber ].transform.localScale	= new Vector3(1.0f, 1.0f, 1.0f);
		telops[ throwNumber ].transform.localPosition	= new Vector3(1.0f, 1.0f, 1.0f);
		alphaTweeners = telops[ throwNumber ].GetComponentsInChildren<TweenAlpha>( );
	}
	#endregion
	
	#region MonoBehaviour functions
	// Update is called once per frame
	void Update() 
	{
		// プレハブ演出再生終わるまで待機
		if( idling )
		{
			counter	+= Time.deltaTime;
			if( counter > idleTime )
			{	
				TelopFadeOut();
				idling = false;
				counter = 0.0f;
			}
		}
	}
	#endregion
}
