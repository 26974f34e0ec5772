/*
 * Shows a paged comic for the current area. Area 1 is a five-page opening story with typewriter
 * text, and any other area is a four-page extra comic with one title label. Initialize runs from
 * Start and builds the labels. Clicks on the message window and on next share ClickCommon, which
 * finishes the typing first and turns the page only once messageEnd_ is set. Going past the last
 * page, or pressing skip, plays a transition and then loads the HomeMenu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoryLineManager : MonoBehaviour {

	private int pageId_;
	private int areaId_;
	/// <summary>
	/// Page counts for the opening story and for the extra comics; they bound pageId_ and the page
	/// counter text.
	/// </summary>
	private int storyLineMax_ = 5;
	private int omakeLineMax_ = 4;
	private bool messageEnd_;
	
	public UITexture storyLine;
	public GameObject window;
	public GameObject typewriter;

	public UILabel page;
	public UILabel omakeLabel;

	private List<GameObject> contentList;
	private GameObject target_;
	private TypewriterEffect effect_;
	
	// Use this for initialization
	void Awake () {
	}

	void Start () {
		Initialize();

	}
	
	// Update is called once per frame
	void Update () {
	}

	private void Initialize () {
		// Area 0 falls back to 1, so it shows the opening story.
		areaId_ = (UserData.Instance.currentArea == 0) ? 1 : UserData.Instance.currentArea;
		pageId_ = 1;
		messageEnd_ = false;
		contentList = new List<GameObject>();
		omakeLabel.enabled = false;
		storyLine.mainTexture = GetTexture(pageId_);
		// The counter starts as "1/5" for the opening story and "1/4" otherwise.
		page.text = (areaId_ == 1) ? pageId_.ToString() + "/" + storyLineMax_.ToString() : pageId_.ToString() + "/" + omakeLineMax_.ToString();
		if (areaId_ == 1) {
			CreateLabel();
			target_ = GetTarget(pageId_);
			target_.SetActive(true);
		} else {
			CreateOmakeLabel(areaId_);
		}
	}
	
	// ストーリーラベル生成
	private void CreateLabel() {
		// Creates one hidden label per story page, named story0 to story4, and each reports
		// completion to MessageFinish.
		for (int i = 0; i < storyLineMax_; i++) {
			GameObject target = NGUITools.AddChild(window, typewriter);
			target.name = "story" + i;
			target.SetActive(false);
			target.transform.localPosition = new Vector3(-230, 100, 0);
			target.GetComponent<UILabel>().text = GetStoryLineMessage(i);
			TypewriterEffect effect = target.GetComponent<TypewriterEffect>();
			EventDelegate.Set(effect.onFinished, new EventDelegate.Callback(this.MessageFinish));
			contentList.Add(target);
		}
	}
	
	// メッセージ表示完了
	private void MessageFinish() {
		messageEnd_ = true;
	}
	
	// おまけのタイトルラベル生成
	private void CreateOmakeLabel(int id) {
		omakeLabel.text = null;
		omakeLabel.enabled = true;
		omakeLabel.text = GetOmakeTitle(areaId_);
	}
	
	// 表示するターゲットを返す
	private GameObject GetTarget(int id) {
		// Pages are 1-based and contentList is 0-based, so page 2 uses index 1; effect_ follows
		// the target so that Finish acts on the visible label.
		int index = id - 1;
		effect_ = contentList[index].GetComponent<TypewriterEffect>();
		return contentList[index];
	}
	
	public void OnClickSkip() {
		ClickSkip();
	}
	
	// スキップボタンが押された
	private void ClickSkip() {
		SingletonMonoBehaviour<TransitionCollider>.Instance.Play(new TransitionFootStamp.DelegateOnFinishHandler(ClickSkipComplete));
	}
	
	// 遷移完了後にホームメニューへ移動
	private void ClickSkipComplete() {
		Application.LoadLevel("HomeMenu");
	}
	
	public void OnClickMessageWindow() {
		ClickCommon();
	}
	
	public void OnClickNext() {
		ClickCommon();
	}

	// ページ送りが押された
	private void ClickCommon() {
		if (areaId_ == 1) {
			// A click while the text is still typing only calls Finish on the current typewriter;
			// a click after messageEnd_ is set turns the page.
			if (messageEnd_) {
				ClickNext();
			} else {
				effect_.Finish();
			}
		} else {
			ClickNextOmake();
		}
	}
	
	public void ClickNext() {
		if (!messageEnd_) {
			return;
		}
		// Reset so the new page's text must finish before the next page turn.
		messageEnd_ = false;
		pageId_++;
		if (pageId_ > storyLineMax_) {
			ClickSkip();
		} else {
			page.text = pageId_.ToString() + "/" + storyLineMax_.ToString();
			storyLine.mainTexture = GetTexture(pageId_);
			target_.SetActive(false);
			target_ = GetTarget(pageId_);
			// Started by name; it activates the next label after a 0.1 second wait.
			StartCoroutine("StartTypeWriter");
		}
	}

	private IEnumerator StartTypeWriter() {
		yield return new WaitForSeconds(0.1f);
		target_.SetActive(true);
	}


	/// <summary>
	/// Extra pages have no typewriter text, so each click turns the page at once.
	/// </summary>
	public void ClickNextOmake() {
		pageId_++;
		if (pageId_ > omakeLineMax_) {
			ClickSkip();
		} else {
			page.text = pageId_.ToString() + "/" + omakeLineMax_.ToString();
			storyLine.mainTexture = GetTexture(pageId_);
		}
	}


	private string GetStoryLineMessage (int id) {
		if (areaId_ != 1) {return string.Empty;}
		switch (id) {
		case 0:
			return "みっちりする事が大好きな、\n不思議な生き物、みっちりねこ。\n今日もどこかでみっちりライフ♪";
		case 1:
			return "ところがある日、\nみっちりする事に飽きたねこ達が\n各地へと旅に出てしまいました。";
		case 2:
			return "みっちり出来なくなってしまった\nみっちりねこ！\nこのままではキャラクターの\n存続の危機に・・・。";
		case 3:
			return "それを見た天才科学者ニャートン\n博士は、なんと夜なべで触れた\nねこを何でも吸い込む画期的な\n装置を発明してくれました！";
		case 4:
			return "それいけ、みっちりねこ！\n各地に散らばったねこ達を集め、\n平和で幸せなみっちりライフを\n取り戻すのです！";
		default:
			return string.Empty;
		}
	}

	private string GetOmakeTitle(int id) {
		switch (id) {
		case 2:
			return "〜思い出の1ページ〜\n\n「常夏の密室」\n - リゾートにて";
		case 3:
			return "〜思い出の1ページ〜\n\n「運ばれてどこまでも」\n - お菓子工場にて";
		case 4:
			return "〜思い出の1ページ〜\n\n「眠れる雪のねこ」\n - 氷の洞窟にて";
		case 5:
			return "〜思い出の1ページ〜\n\n「一度やってみたかった」\n - みっちり城にて";
		default:
			return string.Empty;
		}
	}
	
	// その場所のマップにあったマンガのテクスチャを返す
	private Texture GetTexture(int id) {
		string spriteName = null;

		// For example, area 2 and page 3 load "Yonkoma/resort_03"; the result is null if no such
		// texture exists.
		spriteName = "Yonkoma/" + GetMap() + "_" + id.ToString("00");
		return Resources.Load(spriteName) as Texture;
	}

	// エリアに対応するマップ名を返す
	private string GetMap() {
		// Areas outside 1–5 give an empty map name.
		switch (areaId_) {
		case 1:
			return "opening";
		case 2:
			return "resort";
		case 3:
			return "factory";
		case 4:
			return "icecave";
		case 5:
			return "castle";
		default:
			return string.Empty;
		}
	}
}
