/*
 * Shows a locally stored ad image, either as a banner or as an interstitial, from a texture under
 * Resources/Ad. The show methods are ignored while OnHideCommand is set or an ad is already shown.
 * Otherwise they set isShow, pick the type and start ShowContent, which loads the texture and
 * activates the matching objects. Closing hides every part at once, but isShow is cleared only
 * half a second later, so a new show within that time is ignored.
 */
using UnityEngine;
using System.Collections;

public class MitanexAdManager : SingletonMonoBehaviour<MitanexAdManager>
{
	public UIRoot root;
	public GameObject contentInterstitial;
	public GameObject contentBanner;
	public GameObject closeButton;
	public GameObject background;
	public UITexture interstitialTexture;
	public UITexture bannerTexture;

	private enum AdType
	{
		banner,
		interstitial,
	}

	private AdType adType_;

	private int id_;

	public bool isShow { get; private set; }

	public bool OnHideCommand;

	void Start () {

		isShow = false;

		contentBanner.SetActive(false);
		contentInterstitial.SetActive(false);

		closeButton.SetActive (false);
		background.SetActive(false);
	}
	
	void Update () {

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(isShow)
			{
				// Escape closes only the interstitial; a banner stays up.
				if(adType_ == AdType.interstitial)
				{
					ClickClose();
				}
			}
		}
	}

	public void ShowInterStitial()
	{

		if (OnHideCommand) {
			return;
		}
		
		if (isShow) {
			return;
		}

		isShow = true;

		adType_ = AdType.interstitial;

		id_ = 1;

		StartCoroutine ("ShowContent");
	}

	public void ShowBanner()
	{

		if (OnHideCommand) {
			return;
		}
		
		if (isShow) {
			return;
		}

		isShow = true;

		adType_ = AdType.banner;
		
		id_ = 1;
		
		StartCoroutine ("ShowContent");
	}

	public void OnClickContent ()
	{
		Application.OpenURL (GameData.Instance.linkAppPassCrisis);
	}

	IEnumerator ShowContent ()
	{

		switch (this.adType_) {
		case AdType.banner:

			this.bannerTexture.mainTexture = this.GetTexture(this.id_);
			// The banner is resized to its texture's pixel size, while the interstitial texture
			// keeps its set size.
			this.bannerTexture.MakePixelPerfect();

			contentBanner.SetActive(true);
			
			break;
		case AdType.interstitial:

			this.interstitialTexture.mainTexture = this.GetTexture(this.id_);
			
			this.background.SetActive(true);
			this.closeButton.SetActive(true);
			contentInterstitial.SetActive(true);
			break;
		}

		yield return null;
	}

	public void OnClickClose ()
	{
		ClickClose ();
	}

	public void HideContent()
	{
		ClickClose ();
	}

	private void ClickClose ()
	{
		background.SetActive(false);
		contentInterstitial.SetActive(false);
		contentBanner.SetActive(false);
		closeButton.SetActive(false);

		StartCoroutine ("Clear");
	}

	IEnumerator Clear ()
	{
		yield return new WaitForSeconds (0.5f);

		isShow = false;
	}

	private Texture GetTexture (int id) {
		
		string url = null;
		string type = ( this.adType_ == AdType.banner ? "banner" : "interstitial" );

		// The id is padded to two digits, so a banner with id 1 loads Ad/banner_01.
		url = "Ad/" + type + "_" + id.ToString ("00");
		
		return Resources.Load (url) as Texture;
	}
}
