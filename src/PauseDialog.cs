/*
 * The pause menu, opened and closed by the manager's pause event. On pause it shows a screen veil
 * and fills in the current score, goal score and extra mission state. On resume it saves the sound
 * options if they changed, then hides. Its buttons resume play, open a score table, or ask through
 * PauseConfirmDialog before going home. buttonEnable is cleared on each press and set again when
 * the sub-screen closes, so only one tap is handled at a time.
 */
using UnityEngine;
using System.Collections;

public class PauseDialog : SingletonMonoBehaviour<PauseDialog>
{
	public UIEventListener listenerResume;
	public UIEventListener listenerBackToHome;
	public SpriteRadioGroup radioSE;
	public SpriteRadioGroup radioBGM;
	public GameObject root;
	public PauseConfirmDialog confirmDialog;
	public ScoreGauge scoreGauge;
	public UILabel score;
	public UILabel goalScore;

	public UILabel extraMissionTerms;
	public UISprite extraMissionTermsStar;
	public UILabel extraMissionProgress;
	public UISprite extraMissionStamp;

	public UIEventListener listenerDetail;

	private bool buttonEnable;
	private bool secondaryButtonEnable;
	private bool dialogTweenReverse;
	private bool dirty;

	private void Start()
	{
		// The handler is subscribed before the object is deactivated below, so the event can still
		// show the menu later.
		SingletonMonoBehaviour<BowlingManager>.Instance.onPause += OnPause;

		listenerResume.onClick = OnResume;
		listenerBackToHome.onClick = OnBackToHome;
        listenerDetail.onClick = OnClickDetail;

		// The menu starts hidden. root holds the main buttons and is hidden while a sub-screen is
		// open.
		gameObject.SetActive(false);
		root.SetActive(true);

		confirmDialog.Initialize();
		confirmDialog.onClick = OnClick;

		radioSE.Initialize();
		radioBGM.Initialize();
		// The two groups share one index space: 0 and 1 are SE off and on, 2 and 3 are BGM off and
		// on, matching what OnSelectRadioGroup reads.
		radioSE.Select(TinyAudio.GetEnable(TinyAudio.Type.SE) ? 1 : 0);
		radioBGM.Select(TinyAudio.GetEnable(TinyAudio.Type.BGM) ? 3 : 2);
		radioSE.onSelected = OnSelectRadioGroup;
		radioBGM.onSelected = OnSelectRadioGroup;
	}

	private void OnPause(bool flag)
	{
		if (flag)
		{
			SingletonMonoBehaviour<BowlingScreenVeil>.Instance.Show(300);

			// dirty is cleared on each opening, so only changes made during this pause are saved.
			dirty = false;
			scoreGauge.Initialize(SingletonMonoBehaviour<BowlingScorer>.Instance.scoreGauge);
			score.text = SingletonMonoBehaviour<BowlingScorer>.Instance.displayScore.ToString();
			goalScore.text = "目標すこあ: " + SingletonMonoBehaviour<BowlingScorer>.Instance.scoreGauge.GetGoalScore().ToString();
			// Locked shows the star requirement with no progress. Unlocked shows the stage's
			// mission and current progress. Completed shows the mission with the filled stamp.
			switch (SingletonMonoBehaviour<BowlingManager>.Instance.extraMissionState)
			{
				case ExtraMission.State.Locked:
					extraMissionTermsStar.gameObject.SetActive(true);
					extraMissionTerms.text = "★を3つ獲得したら\n挑戦できるにゃ";
					extraMissionProgress.text = string.Empty;
					extraMissionStamp.spriteName = "stamp_blank";
					break;

				case ExtraMission.State.Unlocked:
					extraMissionTermsStar.gameObject.SetActive(false);
					extraMissionTerms.text = ExtraMission.GetDescription(SingletonMonoBehaviour<BowlingManager>.Instance.stageId);
					extraMissionProgress.text = SingletonMonoBehaviour<BowlingScorer>.Instance.MissionProgress();
					extraMissionStamp.spriteName = "stamp_blank";
					break;

				case ExtraMission.State.Completed:
					extraMissionTermsStar.gameObject.SetActive(false);
					extraMissionTerms.text = ExtraMission.GetDescription(SingletonMonoBehaviour<BowlingManager>.Instance.stageId);
					extraMissionProgress.text = string.Empty;
					extraMissionStamp.spriteName = "stamp";
					break;
			}

			buttonEnable = true;
			gameObject.SetActive(true);
		}
		else
		{
			buttonEnable = false;
			
			// Options are written once, on close, rather than on every toggle.
			if (dirty)
			{
				SaveData.SaveOption();
				dirty = false;
			}

			SingletonMonoBehaviour<BowlingScreenVeil>.Instance.Hide();
			gameObject.SetActive(false);
		}
	}

	private void OnResume(GameObject sender)
	{
		if (!buttonEnable)
		{
			return;
		}

		buttonEnable = false;
		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.voice01);
		// The menu is not hidden here; resuming goes through the manager's Pause call.
		SingletonMonoBehaviour<BowlingManager>.Instance.Pause(false);
	}

	private void OnBackToHome(GameObject sender)
	{
		if (!buttonEnable)
		{
			return;
		}

		buttonEnable = false;
		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.decide);
		// Going home needs confirmation, and the main buttons stay hidden until the confirm dialog
		// answers.
		OpenDialog();
	}

    private void OnClickDetail(GameObject sender)
    {
        if (!buttonEnable)
        {
            return;
        }

        TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.voice01);
        buttonEnable = false;
        root.SetActive(false);
		StartCoroutine("DoShowScore");
	}

	private IEnumerator DoShowScore()
	{
		// This object stays on the focus stack for as long as the score table shows.
		SingletonMonoBehaviour<BowlingManager>.Instance.focus.Push(gameObject);
		SingletonMonoBehaviour<ScoreTable>.Instance.Show(
			SingletonMonoBehaviour<BowlingManager>.Instance.stageId, ScoreTable.Type.Simple);
		// Polls each frame until the table closes, then brings the main buttons back.
		while (SingletonMonoBehaviour<ScoreTable>.Instance.isActive)
		{
			yield return null;
		}
		SingletonMonoBehaviour<BowlingManager>.Instance.focus.Pop();

		buttonEnable = true;
		root.SetActive(true);
	}

	private void OnSelectRadioGroup(int index)
	{
		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.voice01);
		switch (index)
		{
			case 0:
				TinyAudio.SetEnable(TinyAudio.Type.SE, false);
				break;
			case 1:
				TinyAudio.SetEnable(TinyAudio.Type.SE, true);
				break;
			case 2:
				TinyAudio.SetEnable(TinyAudio.Type.BGM, false);
				break;
			case 3:
				TinyAudio.SetEnable(TinyAudio.Type.BGM, true);
				break;
		}
		// Any selection marks the options as changed, even choosing the value already set.
		dirty = true;
	}

	private void OpenDialog()
	{
		root.SetActive(false);
		confirmDialog.Show();
	}

	public void Restart()
	{
		// Re-enables the confirm dialog's buttons, which stay off after an answer.
		confirmDialog.Restart();
	}

	private void OnClick(PauseConfirmDialog.Result result)
	{
		if (result == PauseConfirmDialog.Result.Decide)
		{
			// Decide leaves through the manager, and the confirm dialog's buttons stay disabled.
			SingletonMonoBehaviour<BowlingManager>.Instance.BackToHome(false);
		}
		else
		{
			StartCoroutine("DoCloseDialog");
		}
	}

	private IEnumerator DoCloseDialog()
	{
		confirmDialog.Hide();
		// Waits for the close tween, so the main buttons return only after the confirm dialog is
		// gone.
		while (confirmDialog.isActive)
		{
			yield return null;
		}
		buttonEnable = true;
		root.SetActive(true);
	}
}
