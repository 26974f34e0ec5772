using UnityEngine;

/// <summary>
///  LINE&Twitter連携　Class
/// </summary>
public class LINEandTwitterController : SingletonMonoBehaviour<LINEandTwitterController> 
{
	string	url_;
	private System.Action OnComplete_ = null;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// LINE投稿
	/// </summary>
	public void LINEPost(string message, System.Action OnComplete = null)
	{
		this.OnComplete_ = OnComplete;

        url_ = GameData.Instance.LINEURL;
		// The message is escaped and appended directly, so LINEURL must end where the text
		// parameter begins.
		url_	+= WWW.EscapeURL(message);
		
		MessagePost(url_);
	}
	
	/// <summary>
	/// Twitter投稿
	/// </summary>
	public void TwitterPost(string message, System.Action OnComplete = null)
	{
		this.OnComplete_ = OnComplete;

        url_ = GameData.Instance.TwitterURL;
		// Hashtags are joined before escaping, so "#" and the spaces are encoded along with the
		// message.
		url_	+= WWW.EscapeURL(message + " #" + GameData.Instance.title  + " #"  + GameData.Instance.titleCommon);
		
		MessagePost(url_);
	}
	
	/// <summary>
	/// メッセージ投稿
	/// </summary>
	private void MessagePost(string url)
	{
		Application.OpenURL(url);

		// Runs right after the URL is opened, not after the user actually posts.
		if( this.OnComplete_ != null) 
            this.OnComplete_();
	}
}
