/*
 * Runs a character entry cut-in built from several AppearLeaveTweenPlayControl pieces. Play swaps
 * the atlas and sprite sizes, activates the first controlsCount controls (3, or 4 for Boss) and
 * raises onFinished once all of them have appeared. Stop does the same for leaving, then hides the
 * controls and resets the layout. Skip hides them at once and raises onFinished.
 */
using UnityEngine;

public class Cutin_EntryCharacterController : MonoBehaviour
{
	public delegate void FinishEvent();

	//カットインの画像たち
	public UISprite cutinNameSprite;
	public UISprite cutinCharacterSprite;
	public UISprite cutinSpeechSprite;
	public UISprite cutinSubSpeechSprite;

	//出現・退場の制御スクリプト
	public AppearLeaveTweenPlayControl[] controls;

	//使用する画像の数
	int controlsCount;

	//アニメーションの数えカウント
	int finishCount;

	//全てのアニメーションが終わった
	public FinishEvent onFinished;

	//カットインを再生する
	public void Play(TypeCharacter typeCharacter, UIAtlas atlas)
	{
		// Resets first so that the count and the controls[2] position from an earlier Boss play do
		// not carry over.
		ResetSetting();

		//画像を切り替える
		SetSprite(atlas, this.cutinNameSprite, "Name");
		SetSprite(atlas, this.cutinCharacterSprite, "Character");
		SetSprite(atlas, this.cutinSpeechSprite, "Speech");

		//ボスは別枠でサブの台詞が喋る
		if(typeCharacter == TypeCharacter.Boss)
		{
			SetSprite(atlas, this.cutinSubSpeechSprite, "SubSpeech");
			// Boss also uses the fourth control for the sub speech, and controls[2] moves to x
			// -200 instead of -170.
			this.controlsCount = 4;
			//台詞が左にはみ出るため
			Vector3 pos = this.controls[2].transform.localPosition;
			pos.x = -200;
			this.controls[2].transform.localPosition = pos;
		}

		for(int i=0;i<this.controlsCount;i++)
		{
			this.controls[i].gameObject.SetActive(true);
			this.controls[i].onFinished = OnAppear;
			this.controls[i].PlayAppear();
		}
	}

	//カットインを閉じる
	public void Stop()
	{
		for(int i=0;i<this.controlsCount;i++)
		{
			this.controls[i].onFinished = OnLeave;
			this.controls[i].PlayLeave();
		}
	}

	//スキップ(アニメーションなしで終了)
	public void Skip()
	{
		for(int i=0;i<this.controlsCount;i++)
		{
			this.controls[i].gameObject.SetActive(false);
		}

		if(this.onFinished != null)
		{
			this.onFinished();
		}
	}

	//アニメーションで使用する画像の切り替え
	void SetSprite(UIAtlas atlas, UISprite sprite, string spriteName)
	{
		// Width and height come from the atlas entry with this name; the sprite's own spriteName
		// is not assigned here.
		sprite.atlas = atlas;
		sprite.width = atlas.GetSprite(spriteName).width;
		sprite.height = atlas.GetSprite(spriteName).height;
	}

	//カットインの出現終了
	void OnAppear()
	{
		// Counts callbacks from the controls. With 3 controls, onFinished fires on the third, and
		// the count returns to 0 so Stop starts afresh.
		if(++this.finishCount == this.controlsCount)
		{
			this.finishCount = 0;

			if(this.onFinished != null)
			{
				this.onFinished();
			}
		}
	}

	//カットインの退場終了
	void OnLeave()
	{
		if(++this.finishCount == this.controlsCount)
		{
			for(int i=0;i<this.controlsCount;i++)
			{
				this.controls[i].gameObject.SetActive(false);
			}

			ResetSetting();

			if(this.onFinished != null)
			{
				this.onFinished();
			}
		}
	}

	//表示する画像のデータと表示位置をリセット
	void ResetSetting()
	{
		this.controlsCount = 3;
		this.finishCount = 0;

		//位置もとに戻す
		Vector3 pos = this.controls[2].transform.localPosition;
		pos.x = -170;
		this.controls[2].transform.localPosition = pos;
	}
}
