using UnityEngine;

[System.Serializable]
public class TexturePadding 
{
	/// <summary>
	/// 周りのパディング方法
	/// </summary>
	public enum Method
	{ 
        //パディングなし
		None, 
        //パディング部分を拡張
		Extend, 
        //パディングで穴開け
		Clear
	}
	
	/// <summary>
	/// The padding method and amount are serialized so they can be set in the inspector.
	/// </summary>
	public Method method;   //パディング方法設定読み込み
	[SerializeField]    
	private int amount_;    //パディング量の制御保持値

    //パディング量は　パディング方法設定によって違う
	public int amount
	{
		// With method None the stored amount is ignored and the padding is 0.
		get { return method == Method.None ? 0 : amount_; }
		// Negative values are stored as 0.
		set { amount_ = value < 0 ? 0 : value; }
	}
}
