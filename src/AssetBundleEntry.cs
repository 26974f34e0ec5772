/*
 * Holds a named, versioned asset bundle with an error slot; isValid is true only when no error is
 * recorded and a bundle is present.
 */
using UnityEngine;

public class AssetBundleEntry
{
	public readonly string name;
	public readonly int version;
	
	public AssetBundleEntry(string name, int version, AssetBundle assetBundle)
	{
		this.name = name;
		this.version = version;
		this.assetBundle = assetBundle;
	}
	public AssetBundle assetBundle
	{
		get;
		protected set;
	}
	public string error
	{
		get;
		protected set;
	}
	public bool isValid
	{
		get { return string.IsNullOrEmpty(error) && assetBundle != null; }
	}
}
