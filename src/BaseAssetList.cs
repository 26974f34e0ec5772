using UnityEngine;

/// <summary>
///アセット一覧の親クラス 
/// </summary>
public abstract class BaseAssetList : ScriptableObject
{
	/// <summary>
	/// 指定されたオブジェクトでリストを作る
	/// </summary>
	/// <param name='objects'>
	/// Objects.
	/// </param>
	public virtual void Make(Object[] objects)
	{
	}
	/// <summary>
	/// Defaults to no-ops and false, so a subclass that overrides neither accepts nothing.
	/// </summary>
	public virtual bool Contains(Object obj)
	{
		return false;
	}
}
