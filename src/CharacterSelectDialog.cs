/*
 * Fills a character detail dialog from master data and runs its show-and-close cycle. Show hands
 * the close step to dialogBase, whose scale-down completion calls WindowClose to run the caller's
 * callbacks and destroy the dialog.
 */
using UnityEngine;

public class CharacterSelectDialog : MonoBehaviour {

	public AudioClip SEKettei;
	public HomeMenuDialogBase dialogBase;
	public float zPosition;
	
	private System.Action OnComplete;
	private System.Action OnClose;

	public UITexture texture;
	
	public UILabel characterName;
	public UILabel skill;
	public UILabel statusCurve;
	public UILabel statusDef;
	public UILabel statusSize;

	MasterCharacter.Detail characterDetail_;

	void Start () {
		Initialize ();
	}
	
	// Update is called once per frame
	void Update () {
	}
	public void CharacterSelectSettings(TypeCharacter id, Texture tex)
	{
		characterDetail_ = MasterData.character.FindById(id);

		texture.mainTexture = tex;
		texture.MakePixelPerfect();
		characterName.text = characterDetail_.displayName;
		statusCurve.text = characterDetail_.attributes.ManeuverDescription();
		statusDef.text = characterDetail_.attributes.EnduranceDescription ();
		statusSize.text = GetSize(id.BallSize());

		// Six listed characters get a fixed line here instead of their master text; every other id
		// falls back to characterDetail_.description.
		string description;
		switch (characterDetail_.id) {
		case TypeCharacter.Kihon:
			description = "・何もないけどがんばるにゃ！";
			break;
		case TypeCharacter.Mike:
			description = "・何もないけど何とかするにゃ！";
			break;
		case TypeCharacter.Prince:
			description = "・何もないけどイケてるにゃ！";
			break;
		case TypeCharacter.Zipper:
			description = "・何もないけど心はあるにゃ！";
			break;
		case TypeCharacter.Red:
			description = "・何もないけど努力と根性にゃ！";
			break;
		case TypeCharacter.Umibozu:
			description = "・何もないけど癒し系にゃ！";
			break;
		default:
			description = characterDetail_.description;
			break;
		}
		skill.text = description;
	}


	void Initialize()
    {
		// Runs from Start: the dialog is centred at depth zPosition and its collider is enabled so
		// it takes input until WindowClose turns it off.
		transform.localPosition = new Vector3(0f, 0f, zPosition);

        gameObject.collider.enabled = true;
    }

    public void Show(System.Action onComplete = null, System.Action onClose = null)
    {
    	OnComplete = onComplete;
    	OnClose = onClose;
		// WindowClose runs only once dialogBase finishes scaling down, so both callbacks fire
		// after the close animation, OnComplete before OnClose.
		dialogBase.OnCompleteScaleDown = this.WindowClose;
		dialogBase.ShowStart ();
    }

	//最初の画面にもどる
	private void WindowClose()
	{
		if(OnComplete != null)
			OnComplete();
		
		if(OnClose != null)
			OnClose();

        gameObject.collider.enabled = false;
        GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// Any size outside the three listed gives an empty string, leaving statusSize blank.
	/// </summary>
	private string GetSize(TypeBallSize size)
	{
		switch (size) {
		case TypeBallSize.Small:
			return "小";
		case TypeBallSize.Medium:
			return "中";
		case TypeBallSize.Large:
			return "大";
		default: return string.Empty;
		}
	}
}
