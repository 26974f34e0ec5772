/*
 * Shows a detail card for one card id. Show starts a coroutine that loads the card picture and an
 * area background from Resources, fills the labels from MasterData, activates the contents and
 * plays the open tweens forward. Closing by button or Escape plays the same tweens in reverse.
 * OnFinishedTween, run when the tweens end, then either hides the contents or enables the close
 * button. The process, reverse and enableButton flags carry state between these steps, so a close
 * request is ignored until the open tweens have finished.
 */
using UnityEngine;
using System.Collections;

public class CardController : MonoBehaviour
{
	public GameObject contents;
	public UILabel characterName;
	public UILabel introduce;
	public UILabel location;
	public UILabel number;
	public UITexture figure;
	public UITexture background;
	public UIEventListener listener;

	[System.Serializable]
	public class Clip
	{
		public AudioClip open;
		public AudioClip close;
	}
	public Clip clip;

	private UITweener[] tweens;
	private bool process;
	private bool reverse;

	// ボタンが押せるかどうかフラグ
	private bool enableButton;

	/// <summary>
	/// True while the textures load or while the contents are shown. The contents stay active until
	/// the reverse tweens finish, so this stays true during the close animation.
	/// </summary>
	public bool isActive {
		get { return process || contents.activeSelf; }
	}

	public void Show (int cardId)
	{
		if (process)
		{
			return;
		}

		StartCoroutine ("DoShow", cardId);
	}

	IEnumerator DoShow (int cardId)
	{

		process = true;

		// カード画像設定
		var request = Resources.LoadAsync ("Card/Card" +  cardId.ToString ("D3"));
		yield return request;
		// The picture path pads the id to three digits (id 7 gives Card/Card007), while the number
		// label below pads it to four (No.0007).
		figure.mainTexture = request.asset as Texture2D;

		MasterCard.Detail detail = MasterData.card [cardId];

		request = Resources.LoadAsync ("Card/pictureBook_cardDetail_bg_" + detail.area.ToText ());
		yield return request;
		background.mainTexture = request.asset as Texture2D;

		// キャラクター名設定
		characterName.text = detail.name;
		// 解説文設定
		introduce.text = detail.description;
		// 生息地設定
		location.text = detail.location;
		number.text = "No." + cardId.ToString ("D4");

		contents.SetActive(true);

		TinyAudio.PlaySE (clip.open);

		reverse = false;

		foreach (var it in tweens)
		{
			it.PlayForward ();
		}

		process = false;
	}
	
	void Start ()
	{
		listener.onClick = OnClickClose;
		tweens = contents.GetComponents<UITweener> ();
		contents.SetActive (false);
	}
	
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			OnClickClose (null);
		}
	}

	void OnClickClose (GameObject sender)
	{
		if (!enableButton)
		{
			return;
		}

		enableButton = false;

		Hide ();
	}

	private void Hide ()
	{
		enableButton = false;

		TinyAudio.PlaySE (clip.close);
		reverse = true;
		foreach (var it in tweens)
		{
			it.PlayReverse ();
		}		
	}
	
	public void OnFinishedTween ()
	{
		if (reverse)
		{
			contents.SetActive (false);
		} else {
			enableButton = true;
		}
	}
}
