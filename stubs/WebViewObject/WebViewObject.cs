// Stand-in for unity-webview's WebViewObject: shows no page; keeps the URL it is given.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string url { get; private set; }

	public void Init(Action<string> cb = null)
	{
	}

	public void LoadURL(string url)
	{
		this.url = url;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void SetVisibility(bool v)
	{
	}
}
