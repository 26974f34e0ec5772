/*
 * Shows the average frame rate for each updateInterval in a GUIText. When a target frame rate is
 * set, it also tints the text from red through yellow to green by how close the rate comes to that
 * target.
 */
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class EasyFPSCounter : SingletonMonoBehaviour<EasyFPSCounter> 
{
	[SerializeField]
	private float updateInterval = 0.5f;
	[SerializeField]
	private string format = "FPS {0:F2}";
	
	private float accumulator = 0f;
	private int frames = 0;
	private float timeLeft;
	
	void Start()
	{
		this.guiText.text = string.Format(format, 0f);
		timeLeft = updateInterval;
	}
	
	void Update()
	{
		timeLeft -= Time.deltaTime;
		// Sums per-frame rates scaled by timeScale, so the value shown is a mean over frames.
		accumulator += Time.timeScale/Time.deltaTime;
		++frames;
		
		if( timeLeft <= 0f )
		{
			float fps = accumulator / frames;
			this.guiText.text = string.Format(format, fps);
			timeLeft = updateInterval;
			accumulator = 0f;
			frames = 0;
			if (Application.targetFrameRate>0)
			{
				var fps2 = fps / Application.targetFrameRate;
				if (fps2 > 1f)
				{
					fps2 = 1f;
				}
				// At 45 fps against a target of 60 the ratio is 0.75, which gives red 0.5 and
				// green 1.
				var r = fps2 < 0.5f ? 1f : 2f - fps2 * 2f;
				var g = fps2 > 0.5f ? 1f : fps2 * 2f;
				guiText.material.color = new Color(r, g, 0);
			}
		}
	}
}
