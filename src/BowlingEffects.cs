/*
 * Runs the visual effects around the ball and the course. It keeps pooled hit effects, turns
 * area-specific effects on or off, and runs the wind through a small controller that remembers
 * direction. It attaches a hook to the ball. SelectArea must run before Stop, Activate or
 * Deactivate, because it sets the sideslip effect they use. Retire, Finish and Beginning reset the
 * speed effects, wind and hit effects.
 */
using UnityEngine;

public class BowlingEffects : MonoBehaviour {
	public const float continuousEffectBlinkTime = 3.0f;

	public Effect_LineworkControl acceleration;
	
	public Effect_PinHitControl deathHit;

	public GameObjectPool poolHit;

	public GameObjectPool poolBonusHit;
	
	public Effect_ItemEffectController boost;
	
	[HideInInspector]
	public SideslipEffect sideslip;
	public SideslipEffect sideslipSnow;
	public SideslipEffect sideslipSmoke;
	
	public Island_WindControl islandWind;
	public Island_SplashControl islandSplash;

	public Effect_CardGetControl cardHit;

	public BowlingSpeedEffect topSpeed;
	
	public BowlingSpeedEffect lowSpeed;

	public Transform hook;

	/// <summary>
	/// Remembers whether the wind is playing and in which direction, so PerformWind can tell a
	/// change of direction from a repeat call.
	/// </summary>
	class WindController {
		public WindController(Island_WindControl wind) {
			this.wind = wind;
		}
		
		public bool isPlaying {
			get;
			private set;
		}
		
		public bool leftToRight {
			get;
			private set;
		}

		public Island_WindControl wind {
			get;
			private set;
		}
		
		public void Stop() {
			isPlaying = false;
			wind.Stop();
		}
		
		public void Play(bool leftToRight) {
			this.leftToRight = leftToRight;
			isPlaying = true;
			wind.Play(this.leftToRight);
		}
	}
	
	WindController windController;

	void Awake() {
		// The pools start with 32 hit effects and 8 bonus hit effects. PerformHit and
		// PerformHitBonus each grow their pool by 8 when it runs empty.
		poolHit.Initialize(32);
		poolBonusHit.Initialize(8);

		// The wind controller exists only when a wind effect is set, and PerformWind returns early
		// without it.
		if (islandWind != null) {
			windController = new WindController(islandWind);
		}

		BowlingManager.Instance.onChangeSequence += OnChangeSequence;
	}
	
	public void SelectArea(TypeArea typeArea) {
		if (typeArea == TypeArea.IceCave) {
			sideslipSnow.gameObject.SetActive(true);
			sideslipSmoke.gameObject.SetActive(false);
			sideslip = sideslipSnow;
		} else {
			sideslipSnow.gameObject.SetActive(false);
			sideslipSmoke.gameObject.SetActive(true);
			sideslip = sideslipSmoke;
		}

		if (typeArea == TypeArea.Island) {
			islandWind.gameObject.SetActive(true);
			islandSplash.gameObject.SetActive(true);
		} else {
			islandWind.gameObject.SetActive(false);
			islandSplash.gameObject.SetActive(false);
		}
	}

	public void PerformWind(bool play, bool leftToRight = false) {
		if (windController == null) {
			return;
		}

		if (play) {
			// A new direction while the wind is playing restarts the wind. A repeat call with the
			// same direction changes nothing.
			if (windController.isPlaying && windController.leftToRight != leftToRight) {
				windController.Stop();
			}
			if (!windController.isPlaying) {
				windController.Play(leftToRight);
			}
		} else {
			windController.Stop();
		}
	}

	public void PerformHit(Vector3 position) {
		if (poolHit.isEmpty) {
			// An empty pool grows before Activate, for example from 32 to 40.
			poolHit.Resize(poolHit.capacity + 8);
		}

		GameObject go = poolHit.Activate();
		BowlingHitEffect effect = go.GetComponent<BowlingHitEffect>();

		TinyAudio.PlaySE(BowlingAudio.Instance.clip.hit);
		
		// Each effect is made a child of this object so HitEffectTerminate can find it.
		effect.transform.parent = transform;
		
		effect.Play(position);
	}

	public void PerformHitBonus(Vector3 position) {
		if (poolBonusHit.isEmpty) {
			poolBonusHit.Resize(poolBonusHit.capacity + 8);
		}

		GameObject go = poolBonusHit.Activate();
		BowlingHitEffect effect = go.GetComponent<BowlingHitEffect>();

		effect.transform.parent = transform;

		effect.Play(position);
	}

	public void PerformHitCard() {
		cardHit.Play();
	}

	public void PerformDeathHit(Vector3 position) {
		deathHit.transform.position = position;
		deathHit.Play();
	}

	public void PerformSplash(Vector3 position) {
		if (islandSplash != null) {
			// The splash keeps the given X and Z but always uses a fixed height of -1.5.
			islandSplash.transform.position = new Vector3(position.x, -1.5f, position.z);
			islandSplash.Play();
		}
	}

	public void PerformBoost(bool blink) {
		if (blink) {
			// With blink true, only blinking is switched on. With blink false, blinking is turned
			// off and the boost plays.
			boost.Blink(true);
		} else {
			boost.Blink(false);
			boost.Play();
		}
	}

	public void StopBoost() {
		boost.Stop();
	}

	public void Stop() {
		acceleration.Stop();
		StopBoost();
		sideslip.Stop();
		sideslip.SetDirection(SideslipEffect.Direction.None);
		cardHit.Stop();
	}
	
	public void PerformTopSpeed(bool flag) {
		topSpeed.Perform(flag);
	}
	
	public void PerformLowSpeed(bool flag) {
		lowSpeed.Perform(flag);
	}

	public void Activate() {
		hook.parent = BowlingManager.Instance.ball.transform;
		// The hook sits half the ball's size scale below the ball's centre. A scale of 2 places it
		// 1 unit down.
		hook.localPosition = Vector3.down * BowlingManager.Instance.ball.ballSizeScale * 0.5f;
		
		sideslip.SetDirection(SideslipEffect.Direction.None);
		sideslip.Play();
	}
	
	public void Deactivate() {
		Stop();
		// The hook is moved back under this object, so it no longer follows the ball.
		hook.parent = transform;
	}

	void OnChangeSequence(BowlingSequence sequence) {
		switch (sequence) {
			case BowlingSequence.Retire:
			case BowlingSequence.Finish:
			case BowlingSequence.Beginning:
				topSpeed.Perform(false);
				lowSpeed.Perform(false);
				PerformWind(false);
				HitEffectTerminate();
				break;
		}
	}

	void HitEffectTerminate() {
		// This covers only the effects that are still children. Each Stop call returns its effect
		// to the pool.
		BowlingHitEffect[] effects = GetComponentsInChildren<BowlingHitEffect>();
		foreach (BowlingHitEffect effect in effects) {
			effect.Stop();
		}
	}
}
