/*
 * Plays the captions of a throw. On sequence changes it shows the throw-start caption at launch,
 * swaps it for the start caption when running, and plays a whistle with the end caption on retire.
 * PerformGoal shows a strike caption or a fail caption.
 */
using System;
using UnityEngine;

public class BowlingSubtitle : SingletonMonoBehaviour<BowlingSubtitle>
{
	private GameTelopControl telopStart_;

	private GameTelop_ThrowEndControl telopEnd_;

	private GameTelop_ThrowStartControl telopBeginning_;

	private GameTelop_StrikeController telopStrike_;

	private GameTelop_AcclaimController telopAcclaim_;

	private void Start()
	{
		// The caption components are looked up among the children once, so they must exist there
		// at start.
		SingletonMonoBehaviour<BowlingManager>.Instance.onChangeSequence += new BowlingManager.OnChangeSequenceHandler(this.OnChangeSequence);
		this.telopStart_ = base.GetComponentInChildren<GameTelopControl>();
		this.telopEnd_ = base.GetComponentInChildren<GameTelop_ThrowEndControl>();
		this.telopBeginning_ = base.GetComponentInChildren<GameTelop_ThrowStartControl>();
		this.telopStrike_ = base.GetComponentInChildren<GameTelop_StrikeController>();
		this.telopAcclaim_ = base.GetComponentInChildren<GameTelop_AcclaimController>();
	}

	private void OnChangeSequence(BowlingSequence sequence)
	{
		switch (sequence)
		{
		case BowlingSequence.Launch:
			this.telopBeginning_.Play(SingletonMonoBehaviour<BowlingManager>.Instance.numberOfPlayTimes);
			break;
		case BowlingSequence.Running:
			this.telopBeginning_.Stop();
			this.telopStart_.Play();
			break;
		case BowlingSequence.Retire:
			TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.whistle);
			this.telopEnd_.Play(SingletonMonoBehaviour<BowlingManager>.Instance.numberOfPlayTimes, false);
			break;
		}
	}

	public void PerformGoal(bool isStrike)
	{
		if (isStrike)
		{
			// Two or more continuous strikes give Turkey, one gives Double, and none gives a plain
			// Strike; MakeStrikeResult picks its labels with the same thresholds.
			if (SingletonMonoBehaviour<BowlingManager>.Instance.continuousStrikeNumberOfTimes >= 2)
			{
				this.telopStrike_.Play(GameTelop_StrikeController.TypeStrike.Turkey);
			}
			else if (SingletonMonoBehaviour<BowlingManager>.Instance.continuousStrikeNumberOfTimes == 1)
			{
				this.telopStrike_.Play(GameTelop_StrikeController.TypeStrike.Double);
			}
			else
			{
				this.telopStrike_.Play(GameTelop_StrikeController.TypeStrike.Strike);
			}
		}
		else
		{
			// Any non-strike throw plays the fail caption.
			this.telopAcclaim_.Play(GameTelop_AcclaimController.TypeResult.Fail);
		}
	}
}
