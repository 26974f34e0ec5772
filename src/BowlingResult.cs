/*
 * Shows the end-of-stage result screen that Perform fills in, in one of two modes. The simple mode
 * shows only the first throw's pins, plays a sound and closes itself after two seconds or on a
 * screen tap, then asks the manager for the Beginning sequence. The full mode runs DoPerform,
 * which reports achievements and plays the subtitle tweens and the star animation. The star's
 * appear callback then starts DoPerformSecond, which plays confetti and finally shows and wires
 * the home, retry and help buttons. Every button handler shares the buttonEnable flag, so a tap is
 * ignored while another handler's work is still running.
 */
using System;
using System.Collections;
using UnityEngine;

public class BowlingResult : SingletonMonoBehaviour<BowlingResult>
{
	[Serializable]
	public class Score
	{
		public ResultStar star;

		public UILabel total;
	}

	[Serializable]
	public class Pin
	{
		public UILabel count;

		public UILabel result;
	}

	[Serializable]
	public class Reward
	{
		public UILabel stars;

		public UILabel coin;

		public UILabel total;
	}

	[Serializable]
	public class Bonus
	{
		public UISprite[] pin;

		public UISprite card;

		public UISprite newCard;

		public UILabel labelBonus;
	}

	public BowlingResult.Score score;

	public BowlingResult.Pin first;

	public BowlingResult.Pin second;

	public BowlingResult.Reward reward;

	public BowlingResult.Bonus bonus;

	public UISprite backToHome;

	public UISprite retry;

	public UISprite help;

	public UIEventListener listener;

	public GameObject root;

	public GameObject contents;

	public GameObject full;

	public GameObject subtitle;

	public GameObject simpleSubtitle;

	public CardController card;

	/// <summary>
	/// Star count from Perform; zero means no confetti to stop and no achievement to report.
	/// </summary>
	private int numberOfStars;

	/// <summary>
	/// Gate for all result-screen buttons: false until DoPerformSecond or Restart sets it, cleared
	/// by each handler and set again when the coroutine that handler starts has finished.
	/// </summary>
	private bool buttonEnable;

	private int stage;

	/// <summary>
	/// True only while the simple screen waits, so a tap after FinishSimple cannot run it a second
	/// time.
	/// </summary>
	private bool enableClick;

	private int cardId;

	/// <summary>
	/// Hidden until Perform; the buttons stay hidden until DoPerformSecond shows them.
	/// </summary>
	private void Start()
	{
		this.backToHome.gameObject.SetActive(false);
		this.retry.gameObject.SetActive(false);
		this.root.SetActive(false);
	}

	public void Perform(int stage, BowlingScore rawScore, int stars, BowlingScorer.Pins[] pins, string[] strikeResult, int cardId, int bonusTotal, bool complete, bool simple = false)
	{
		this.numberOfStars = stars;
		this.stage = stage;
		this.score.total.text = "すこあ：" + rawScore.total;
		this.first.count.text = pins[0].total + "ひき";
		this.first.result.text = strikeResult[0];
		this.cardId = cardId;
		// A card id above zero means a card was earned; it decides the card reward, the card icon
		// and whether the card can be opened.
		bool hasCard = cardId > 0;
		if (!simple)
		{
			this.second.count.text = pins[1].total + "ひき";
			this.second.result.text = strikeResult[1];
			// Rewards are the per-star amount times stars, plus a flat card amount. For example,
			// 10 per star with 3 stars and a card worth 50 gives 30, 50 and a total of 80.
			int starReward = MasterData.score.rewardStar * stars;
			int cardReward = (!hasCard) ? 0 : MasterData.score.rewardCard;
			this.reward.stars.text = starReward.ToString();
			this.reward.coin.text = cardReward.ToString();
			this.reward.total.text = (starReward + cardReward).ToString();
		}
		else
		{
			this.second.count.text = string.Empty;
			this.second.result.text = string.Empty;
		}
		if (hasCard)
		{
			this.bonus.card.spriteName = "result_card";
			// In the simple screen the card icon is shown lit but cannot be tapped.
			this.bonus.card.GetComponent<Collider>().enabled = !simple;
			this.bonus.card.GetComponent<UIEventListener>().onClick = new UIEventListener.VoidDelegate(this.OnClickCard);
			// The new mark appears only when the user's card list does not hold this card yet.
			if (UserData.Instance.cardList.IsExist(cardId))
			{
				this.bonus.newCard.gameObject.SetActive(false);
			}
			else
			{
				this.bonus.newCard.gameObject.SetActive(true);
			}
		}
		else
		{
			this.bonus.card.spriteName = "result_card_gray";
			this.bonus.card.GetComponent<Collider>().enabled = false;
			this.bonus.newCard.gameObject.SetActive(false);
		}
		// Bonus pins hit over both throws; pins[1] is read even in the simple mode.
		int bonusCount = pins[0].NumberOf(PinType.Bonus) + pins[1].NumberOf(PinType.Bonus);
		int index = 0;
		// Icons below bonusTotal are shown, lit for the bonus pins hit and gray for the rest, and
		// every later icon up to ten is hidden. For example, bonusTotal 3 with 1 hit lights icon
		// 0, grays icons 1 and 2, and hides icons 3 to 9. The pin array needs ten entries.
		while (index < bonusTotal)
		{
			this.bonus.pin[index].gameObject.SetActive(true);
			this.bonus.pin[index].spriteName = ((index >= bonusCount) ? "result_icon_bonuspin_gray" : "result_icon_bonuspin");
			index++;
		}
		while (index < 10)
		{
			this.bonus.pin[index].gameObject.SetActive(false);
			index++;
		}
		this.bonus.labelBonus.text = "+" + rawScore.Detail(BowlingScore.Type.BonusPin);
		// Registered before the star animation starts, so its appear callback can continue with
		// DoPerformSecond.
		this.score.star.onStarAppear = new ResultStar.OnPerform(this.OnStarAppear);
		this.subtitle.SetActive(!simple);
		this.simpleSubtitle.SetActive(simple);
		this.full.SetActive(!simple);
		this.root.SetActive(true);
		// The full-screen tap listener is active only in the simple mode, where a tap skips the
		// wait.
		this.listener.gameObject.SetActive(simple);
		if (!simple)
		{
			// The full mode waits for the star animation; the buttons stay disabled until
			// DoPerformSecond.
			base.StartCoroutine("DoPerform", stars);
		}
		else
		{
			TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.interval);
			this.listener.onClick = new UIEventListener.VoidDelegate(this.OnClickScreen);
			// Started by name so that OnClickScreen can stop it by the same name before finishing
			// early.
			base.StartCoroutine("DoPerformSimple");
		}
	}

	/// <summary>
	/// Ranking callback passed in DoPerform; hands the chosen entry to the manager and blocks the
	/// other buttons while it communicates.
	/// </summary>
	private void OnPresent(RankingData.RankingDataDetail detail)
	{
		if (!this.buttonEnable)
		{
			return;
		}
		this.buttonEnable = false;
		SingletonMonoBehaviour<BowlingManager>.Instance.Present(detail);
		base.StartCoroutine("DoPresent");
	}

	private IEnumerator DoPresent()
	{
		yield return null;
		// Polls the manager's communication flag each frame and re-enables the buttons once it is
		// false.
		while (SingletonMonoBehaviour<BowlingManager>.Instance.communication)
		{
			yield return null;
		}
		this.buttonEnable = true;
		yield break;
	}

	private IEnumerator DoPerform(int starCount)
	{
		// Achievements are reported before any animation, once per full result.
		this.CheckAchivement();
		// The ranking is created only when the user is logged in to Facebook; OnPresent is its
		// callback.
		if (FB.IsLoggedIn)
		{
			SingletonMonoBehaviour<RankingManager>.Instance.CreateRanking(new Action<RankingData.RankingDataDetail>(this.OnPresent), null);
		}
		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.fanfare);
		UITweener[] tweens = this.subtitle.GetComponentsInChildren<UITweener>();
		for (int i = 0; i < tweens.Length; i++)
		{
			UITweener tween = tweens[i];
			tween.PlayForward();
		}
		yield return new WaitForSeconds(0.7f);
		// With stars the star animation starts 1.2 seconds in; without stars it starts at 0.7
		// seconds.
		if (starCount > 0)
		{
			yield return new WaitForSeconds(0.5f);
		}
		this.score.star.Perform(starCount);
		yield break;
	}

	private IEnumerator DoPerformSimple()
	{
		this.enableClick = true;
		// The wait lasts two seconds unless OnClickScreen stops this coroutine first.
		yield return new WaitForSeconds(2f);
		this.FinishSimple();
		yield break;
	}

	private void FinishSimple()
	{
		this.enableClick = false;
		this.root.SetActive(false);
		// Moves on to the Beginning sequence, which also resets the scorer's strike count.
		SingletonMonoBehaviour<BowlingManager>.Instance.NextSequence(BowlingSequence.Beginning);
	}

	private void OnButtonHelpClick(GameObject sender)
	{
		if (!this.buttonEnable)
		{
			return;
		}
		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.voice01);
		this.buttonEnable = false;
		// Confetti plays only when stars were earned, so it is stopped only then.
		if (this.numberOfStars > 0)
		{
			SingletonMonoBehaviour<BowlingConfetti>.Instance.Stop();
		}
		// Contents are hidden while the score table shows; DoShowScore restores them.
		this.contents.SetActive(false);
		base.StartCoroutine("DoShowScore");
	}

	private IEnumerator DoShowScore()
	{
		SingletonMonoBehaviour<ScoreTable>.Instance.Show(this.stage, ScoreTable.Type.Simple);
		// Waits until the score table closes itself.
		while (SingletonMonoBehaviour<ScoreTable>.Instance.isActive)
		{
			yield return null;
		}
		this.buttonEnable = true;
		this.contents.SetActive(true);
		yield break;
	}

	private void OnButtonHomeClick(GameObject sender)
	{
		if (!this.buttonEnable)
		{
			return;
		}
		this.buttonEnable = false;
		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.decide);
		if (this.numberOfStars > 0)
		{
			SingletonMonoBehaviour<BowlingConfetti>.Instance.Stop();
		}
		SingletonMonoBehaviour<BowlingManager>.Instance.BackToHome(true);
	}

	private void OnButtonRetryClick(GameObject sender)
	{
	}

	/// <summary>
	/// Lets other code re-enable the result buttons; OnButtonHomeClick does not re-enable them on
	/// its own.
	/// </summary>
	public void Restart()
	{
		this.buttonEnable = true;
	}

	private void OnStarAppear()
	{
		base.StartCoroutine("DoPerformSecond");
	}

	private IEnumerator DoPerformSecond()
	{
		if (this.numberOfStars > 0)
		{
			yield return new WaitForSeconds(0.5f);
			// The confetti level is stars minus one; for example, 3 stars play level 2.
			SingletonMonoBehaviour<BowlingConfetti>.Instance.Play(this.numberOfStars - 1);
			// Three stars get the cracker2 sound, two get cracker, and one gets no sound.
			if (this.numberOfStars == 3)
			{
				TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.cracker2);
			}
			else if (this.numberOfStars == 2)
			{
				TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.cracker);
			}
			yield return new WaitForSeconds(1f);
		}
		this.backToHome.gameObject.SetActive(true);
		this.retry.gameObject.SetActive(true);
		// One frame passes after the buttons appear before they accept clicks and receive their
		// handlers.
		yield return null;
		this.buttonEnable = true;
		this.backToHome.GetComponent<UIEventListener>().onClick = new UIEventListener.VoidDelegate(this.OnButtonHomeClick);
		this.retry.GetComponent<UIEventListener>().onClick = new UIEventListener.VoidDelegate(this.OnButtonRetryClick);
		this.help.GetComponent<UIEventListener>().onClick = new UIEventListener.VoidDelegate(this.OnButtonHelpClick);
		yield break;
	}

	private void OnClickScreen(GameObject sender)
	{
		if (this.enableClick)
		{
			base.StopCoroutine("DoPerformSimple");
			this.FinishSimple();
		}
	}

	private void OnClickCard(GameObject sender)
	{
		if (!this.buttonEnable)
		{
			return;
		}
		this.buttonEnable = false;
		TinyAudio.PlaySE(SingletonMonoBehaviour<BowlingAudio>.Instance.clip.voice01);
		base.StartCoroutine("DoShowCard");
	}

	private IEnumerator DoShowCard()
	{
		// A veil at depth 500 covers the screen; Hide pops that same entry when the card closes.
		SingletonMonoBehaviour<BowlingScreenVeil>.Instance.Show(500);
		this.card.Show(this.cardId);
		while (this.card.isActive)
		{
			yield return null;
		}
		this.buttonEnable = true;
		SingletonMonoBehaviour<BowlingScreenVeil>.Instance.Hide();
		yield break;
	}

	/// <summary>
	/// Reports at most one achievement per result, and only with at least one star. Stages 20, 40,
	/// 60, 80 and 100 have their own achievements. Any other stage above the special border uses
	/// the stored special clear count plus one and takes the highest tier reached; for example, a
	/// stored 5 gives 6 and the 6 tier.
	/// </summary>
	private void CheckAchivement()
	{
		if (this.numberOfStars < 1)
		{
			return;
		}
		if (this.stage == 20)
		{
			SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayCompleteAchievement("ACHIEVEMENT_ID_STAGE_20", null);
		}
		else if (this.stage == 40)
		{
			SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayCompleteAchievement("ACHIEVEMENT_ID_STAGE_40", null);
		}
		else if (this.stage == 60)
		{
			SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayCompleteAchievement("ACHIEVEMENT_ID_STAGE_60", null);
		}
		else if (this.stage == 80)
		{
			SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayCompleteAchievement("ACHIEVEMENT_ID_STAGE_80", null);
		}
		else if (this.stage == 100)
		{
			SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayCompleteAchievement("ACHIEVEMENT_ID_STAGE_100", null);
		}
		else if (this.stage > GameData.Instance.specialStageBorder)
		{
			int clearCount = UserData.Instance.stage.specialClearCount + 1;
			if (clearCount >= 12)
			{
				SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayCompleteAchievement("ACHIEVEMENT_ID_SPECIAL_12", null);
			}
			else if (clearCount >= 6)
			{
				SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayCompleteAchievement("ACHIEVEMENT_ID_SPECIAL_6", null);
			}
			else if (clearCount >= 1)
			{
				SingletonMonoBehaviour<GooglePlayController>.Instance.GooglePlayCompleteAchievement("ACHIEVEMENT_ID_SPECIAL_1", null);
			}
		}
	}
}
