/*
 * Runs a flip-book animation over two sprites. Play applies the serialized duration to each cached
 * child tween, restarts it forward and starts flipping. Update then swaps which of tuna0 and tuna1
 * is active every switchSpriteTime seconds until OnFinished stops the flipping.
 */
using UnityEngine;

// NGUI Tween制御クラス
public class Effect_UnlockTunaControl : MonoBehaviour 
{
	#region SerializeField
	[SerializeField] private float duration;
	#endregion
	
	#region public variables
	public UISprite tuna0;
	public UISprite tuna1;
	#endregion
	#region private variables
	private float switchSpriteTime = 0.1f;	// スプライトを切り替える時間
	private bool idling;					// 待機中フラグ
	private bool invisible;					// スプライト表示非表示フラグ
	private float counter;					// スプライトを切り替える時間カウンター
	private UITweener[] tweens;				// UITweenerコンポーネント
	#endregion
	#region public methods
	public void Play()
	{
		idling = true;
		foreach( UITweener tween in tweens )
		{
			tween.duration = duration;
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}
	
	// NGUIアニメーション終了ハンドラ
	public void OnFinished()
	{
		idling = false;
	}
	#endregion
	#region private methods
	// スプライトを切り替える
	void SwitchSprite(bool invisible )
	{
		this.invisible = invisible;
		tuna0.gameObject.SetActive(!invisible);
		tuna1.gameObject.SetActive(invisible);
	}
	#endregion
	#region MonoBehaviour functions
	// Use this for initialization
	void Awake () 
	{
		// This starts with tuna0 shown and tuna1 hidden. The tween list is cached once here, so
		// child tweens added later are not played.
		idling = invisible = false;
		counter	= 0.0f;
		tweens = GetComponentsInChildren<UITweener>();
		
		// アニメーションスプライトの切り替え
		SwitchSprite(invisible);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( idling )
		{
			counter += Time.deltaTime;
			// With 0.1 s the sprites swap roughly ten times a second; any time past the threshold
			// is dropped when the counter resets to zero.
			if( counter > switchSpriteTime )
			{	
				SwitchSprite(!invisible);
				counter = 0.0f;
			}
		}	
	}
	#endregion
}
