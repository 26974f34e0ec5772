/*
 * Shows one character's ball icon and owned count as a row of a scrolling list, and reports clicks
 * with that character's id.
 */
using UnityEngine;

public class StageCharacterController : MonoBehaviour
{
	public UISprite ballTexture;
	public UILabel ballNum;
	public UIDragScrollView dragScrollView;
	// クリック検知後に走る関数
	public System.Action<TypeCharacter> onClick;

	//怪獣ID
	TypeCharacter id_ = TypeCharacter.Undefined;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void Initialize(TypeCharacter catid, UIScrollView view)
	{
		id_ = catid;
		dragScrollView.scrollView = view;
		//怪獣表示用の画像を表示する　and 所持数を表示する
		ballTexture.spriteName = "caticon_" + id_.ToIndex().ToString("D2") + "_a";
		// Kihon shows a dash instead of a count, here and in UpdateAmount.
		if(id_==TypeCharacter.Kihon)
		{
			ballNum.text = "ー";
		}
		else
		{
			ballNum.text = UserData.Instance.ownership[id_].ToString() + "匹";
		}
	}

	// クリックしたら…
	public void OnClickCharacter()
	{
		// Before Initialize the reported id is still Undefined.
		if(onClick != null)
			onClick(id_);
	}

	//所持数の更新
	public void UpdateAmount()
	{
		if (id_ == TypeCharacter.Kihon)
		{
			ballNum.text = "ー";
		}
		else
		{
			ballNum.text = UserData.Instance.ownership[id_].ToString() + "匹";
		}
	}


}
