/*
 * Starts and stops a set of inspector-assigned animations and particle systems as one item effect.
 * Play turns particle emission on before playing. Stop halts everything, turns emission off and
 * calls ResetSetting, which re-enables every child renderer cached in Awake. Blink changes the
 * playback speed of child particle systems. Update toggles the renderers by frame count while
 * idling is true.
 */
using UnityEngine;

public class Effect_ItemEffectController : MonoBehaviour
{
	public Animation[] animations;
	public ParticleSystem[] particles;

	[SerializeField]
	private float blinkBias = 0.75f;	//ブリンクエフェクト時のブリンク間隔調整用

	private bool idling;	//ブリンクするか
	private bool hidden;	//ブリンクの非表示

	private Renderer[] renderers;	//レンダラー
	
	/// <summary>
	/// エフェクト再生
	/// </summary>
	public void Play()
	{
		if (animations != null)
		{
			foreach (Animation anim in animations)
			{
				anim.Play();
			}
		}
		if (particles != null)
		{
			foreach (ParticleSystem particle in particles)
			{
				particle.enableEmission = true;
				particle.Play();
			}
		}		
	}

	/// <summary>
	/// ブリンクエフェクト
	/// </summary>
	/// <param name="flag">true:再生速度2倍 false:通常速度</param>
	public void Blink( bool flag ) 
	{
		//ブリンキングをするかを調べる(true=再生スピード2倍する)
		float playbackSpeed = flag ? 2f : 1f; 

		//子供持ちのパーティクルの再生速度を上げる
		var childCatalog = GetComponentsInChildren<ParticleSystem>();
		foreach (var particle in childCatalog)
		{
			// This reaches every ParticleSystem under this object, not only those in particles;
			// true doubles the speed and false restores 1.
			particle.playbackSpeed = playbackSpeed;
		}
		
	}
	
	/// <summary>
	/// 再生停止
	/// </summary>
	public void Stop()
	{
		if (animations != null)
		{
			foreach (Animation anim in animations)
			{
				anim.Stop();
            }
		}
		if (particles != null)
		{
			foreach (ParticleSystem particle in particles)
			{
				particle.Stop();
			}
		}
		foreach (ParticleSystem particle in particles)
		{
			particle.enableEmission = false;
		}
		ResetSetting();
	}
	
	private void ResetSetting()
	{
		idling = false;
		hidden = false;
		foreach (Renderer r in renderers)
		{
			r.enabled = true;
		}
	}
	
	//起動時に、コンポーネント取得して初期化
	private void Awake() 
	{
		renderers = GetComponentsInChildren<Renderer>();
		ResetSetting();
	}
	
	//ブリンキング時に、レンダラーをTrueFalse切り替え
	private void Update()
	{
		if (idling)
		{
            //フレーム数に応じて表示/非表示を切り替え
			hidden = Mathf.Sin(Time.frameCount * blinkBias) >= 0.0f ? true : false ;
			foreach (Renderer r in renderers)
			{
				r.enabled = hidden;
			}
		}
	}
}
