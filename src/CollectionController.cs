/*
 * Drives the paged card collection grid. Initialize works out the page count from the master card
 * list and sets the page label, arrows and card ids. SetCardData, called once the owned card list
 * is known, builds a texture entry per owned card, loads those textures one per frame in a
 * coroutine and raises both load flags. Each page change updates the card objects and raises
 * isLoadTexture. Update then asks every card object to reload once, but only after SetCardData has
 * run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// コレクションシーンのコントローラー
/// </summary>
public class CollectionController : MonoBehaviour
{
	[SerializeField]
	private AudioClip SEKettei;

	[SerializeField]
	private CollectionCardObject[] mCardObject;
	
	[SerializeField]
	private UILabel mPageView;

	[SerializeField]
	private GameObject mPagePrevArrow;
	
	[SerializeField]
	private GameObject mPageNextArrow;
	
	private int maxPageNo = 1;
	
	private int nowPageNo = 1;

	/// <summary>
	/// Set once, in SetCardData. Until then a page change only raises isLoadTexture, which Update
	/// does not act on.
	/// </summary>
	private bool isLoadOkTexture;

	public class LoadTextureData
	{
		public bool isProsess;
		public int cardId;
		public Texture2D texture;
	}

	/// <summary>
	/// Raised by SetCardData and by each page change, and cleared by Update when it runs
	/// LoadCardObject, so several raises within one frame give a single reload.
	/// </summary>
	private bool isLoadTexture;

	public List<LoadTextureData> charaTextureData;

	void Start ()
	{
	}

	void Update ()
	{
		OnUpdate_LoadCardObject ();
	}

	void OnUpdate_LoadCardObject ()
	{
		if (!isLoadOkTexture)
		{
			return;
		}

		if (!isLoadTexture)
		{
			return;
		}

		isLoadTexture = false;

		LoadCardObject ();
	}

	public void Initialize ()
	{
		// Ceiling of card count over nine per page: 20 cards gives 20 / 9 = 2, and the remainder
		// of 2 bumps it to 3.
		maxPageNo = MasterData.card.details.Length / 9;
		if (MasterData.card.details.Length % 9 > 0)
		{
			maxPageNo++;
		}
		
		nowPageNo = 1;
		UpdagePageNoString ();
		UpagePageChangeArrow ();
		UpdateCardId ();
	}

	public void SetCardData ()
	{
		LoadTextureList ();

		UpdateCardObject ();

		// LoadTextureList has already loaded the card objects once; raising this flag makes Update
		// load them again on the next frame.
		isLoadTexture = true;
		isLoadOkTexture = true;
	}

	public void OnClick_PageNextButton ()
	{
		if (nowPageNo >= maxPageNo)
		{
			return;
		}

		TinyAudio.PlaySE (SEKettei);

		nowPageNo++;

		UpdateCardId ();
		UpdagePageNoString ();
		UpagePageChangeArrow ();
		UpdateCardObject ();
		
		isLoadTexture = true;
	}

	public void OnClick_PagePrevButton ()
	{
		if (nowPageNo <= 1)
		{
			return;
		}

		TinyAudio.PlaySE (SEKettei);

		nowPageNo--;

		UpdateCardId ();
		UpdagePageNoString ();
		UpagePageChangeArrow ();
		UpdateCardObject ();

		isLoadTexture = true;
	}

	public void UpdateCardObject ()
	{
		for (int i = 0; i < mCardObject.Length; i++)
		{
			mCardObject [i].Show ();
		}
	}

	private void UpdateCardId ()
	{
		for (int i = 0; i < mCardObject.Length; i++)
		{
			mCardObject [i].SetCardId (nowPageNo);
			mCardObject [i].Update_BackGround ();
		}
	}
	
	private void UpdagePageNoString ()
	{
		mPageView.text = nowPageNo + "/" + maxPageNo;
	}

	private void UpagePageChangeArrow ()
	{
		bool prevArrow = true;
		bool nextArrow = true;

		if (nowPageNo == 1)
		{
			prevArrow = false;
		}

		if (nowPageNo == maxPageNo)
		{
			nextArrow = false;
		}

		mPagePrevArrow.SetActive (prevArrow);
		mPageNextArrow.SetActive (nextArrow);
	}

	public void LoadTextureList ()
	{
		// Rebuilt from scratch on each call, so entries from an earlier call are dropped. Each
		// entry keeps isProsess true until its texture is set.
		charaTextureData = new List<LoadTextureData> ();

		for (int i = 0; i < UserData.Instance.cardList.Count; i++)
		{
			LoadTextureData textureData = new LoadTextureData ();

			textureData.cardId = UserData.Instance.cardList [i].id;
			textureData.isProsess = true;

			charaTextureData.Add (textureData);
		}

		LoadCardObject ();

		StartCoroutine ("LoadCardObjectTexture");
	}
	
	private IEnumerator LoadCardObjectTexture ()
	{
		for (int i = 0; i < charaTextureData.Count; i++)
		{
			// Resources.Load is synchronous, and yielding its result only waits one frame, so
			// textures fill in one per frame and each entry's isProsess turns false once its
			// texture is set.
			Texture2D _request = Resources.Load ("Card/Card" + charaTextureData [i].cardId.ToString ("D3")) as Texture2D;
			yield return _request;
			charaTextureData [i].texture = _request;
			charaTextureData [i].isProsess = false;
		}
		
		yield return null;
	}

	public void LoadCardObject ()
	{
		for (int index = 0; index < mCardObject.Length; ++index)
		{
			CollectionCardObject cardObject = mCardObject [index];

			cardObject.LoadCardObject ();
		}
	}

	public void DebugMethod_FullOpen_CollectionCard ()
	{
		foreach (MasterCard.Detail data in MasterData.card.details)
		{
			// Adds every master card id to the owned list, then rebuilds the texture list so that
			// all cards display.
			UserData.Instance.cardList.Add (data.id);
		}
		
		LoadTextureList ();
		UpdateCardObject ();
	}

	public void DebugMethod_SetIsNew_CollectionCard ()
	{
		for (int i = 0; i < UserData.Instance.cardList.Count; i++)
		{
			UserCard.Instance.Add (UserData.Instance.cardList [i].id);
		}
		
		UpdateCardObject ();
	}
}
