/*
 * Plays the game's sounds. It holds the clip set and a sound-effect controller, shared under a
 * fixed id, for the looping rolling sound. It also loads and starts the background music for each
 * area. The rolling methods use that controller, so they only work once Start has run.
 */
using UnityEngine;

/// <summary>
/// Start reuses a controller that already has the BallSE id, or adds one, so the rolling sound
/// stays on that one channel.
/// </summary>
public class BowlingAudio : SingletonMonoBehaviour<BowlingAudio> {
	public const string BallSEControllerId = "BallSE";

	/// <summary>
	/// All the clips are set in the inspector, except bgm, which PlayBGM replaces at run time.
	/// </summary>
	[System.Serializable]
	public class Clip {
		public AudioClip bgm;
		public AudioClip rolling;
		public AudioClip hit;
		public AudioClip accel;
		public AudioClip deathHit;
		public AudioClip jump;
		public AudioClip leap;
		public AudioClip destroyBox;
		public AudioClip destroyCardboardBox;
		public AudioClip destroyIronBox;
		public AudioClip voice01;
		public AudioClip voice02;
		public AudioClip voice03;
		public AudioClip voice04;
		public AudioClip voice05;
		public AudioClip ignition;
		public AudioClip whistle;
		public AudioClip bumper;
		public AudioClip heavy;
		public AudioClip item;
		public AudioClip start;
		public AudioClip conveyor;
		public AudioClip slidingDoor;
		public AudioClip ninjaJump;
		public AudioClip shutterAlert;
		public AudioClip shutterClose;
		public AudioClip shutterPass;
		public AudioClip wind;
		public AudioClip destroySnowman;
		public AudioClip decide;
		public AudioClip cancel;
		public AudioClip openDialog;
		public AudioClip closeDialog;
		public AudioClip fallWater;
		public AudioClip interval;
		public AudioClip cracker;
		public AudioClip cracker2;
		public AudioClip fanfare;
		public AudioClip card;
		public AudioClip bonus;
		public AudioClip transition;
		public AudioClip star;
	}
	
	public Clip clip;

	AudioSource rollingSE;
	TinyAudioController audioController;
	
	void Start() {
		audioController = TinyAudio.GetController(TinyAudio.Type.SE, BallSEControllerId);
		if (audioController == null) {
			audioController = TinyAudio.AddController(TinyAudio.Type.SE, BallSEControllerId);
		}
	}
	
	public void ChangeRolling(float absoluteSpeed, float maximumSpeed) {
		// Pitch grows with speed: half of maximumSpeed gives 1.0, normal pitch, and full speed
		// gives 2.0.
		audioController.audio.pitch = 2.0f * absoluteSpeed / maximumSpeed;
	}

	public void PlayRolling() {
		// The true argument is passed so the clip keeps playing until it is stopped or paused.
		audioController.PlayClip(clip.rolling, true);
	}

	public void PauseRolling(bool flag) {
		audioController.PauseClip(flag);
	}

	public void StopRolling() {
		audioController.StopClip(0.0f);
	}
	
	public void MuteRolling(bool flag) {
		audioController.audio.mute = flag;
	}

	public void PlayBGM(TypeArea area) {
		// An area that is not listed leaves the previous bgm clip in place, and that clip is
		// played again.
		switch (area) {
			case TypeArea.City:
				clip.bgm = Resources.Load("BGM/BGM_MNB_City") as AudioClip;
				break;
			case TypeArea.Island:
				clip.bgm = Resources.Load("BGM/BGM_MNB_Resort") as AudioClip;
				break;
			case TypeArea.Factory:
				clip.bgm = Resources.Load("BGM/BGM_MNB_Factory") as AudioClip;
				break;
			case TypeArea.IceCave:
				clip.bgm = Resources.Load("BGM/BGM_MNB_Ice") as AudioClip;
				break;
			case TypeArea.Castle:
				clip.bgm = Resources.Load("BGM/BGM_MNB_Shiro") as AudioClip;
				break;
		}

		// A failed load sets bgm to null, so no music starts.
		if (clip.bgm != null) {
			TinyAudio.PlayBGM(clip.bgm, true, true);
		}
	}
}
