// The UI library's stand-in driven through the game's own UI code: tweens played to their end with
// their finished callbacks, and a tap delivered as NGUI's OnClick message.
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from Engine.Reset, builds its own objects and checks the control under test
/// only through its public calls and the sprites it drives.
/// </summary>
public class NguiTests
{
	/// <summary>
	/// Returns the new tween so the caller can set its from and to values before handing it to the
	/// control.
	/// </summary>
	static T AddTween<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.AddComponent<T>();
		tween.duration = duration;
		// Placed in the scene disabled: the control plays them.
		tween.enabled = false;
		return tween;
	}

	[Fact]
	public void AppearAndLeaveTweensPlayToTheirEndAndReportEachFinish()
	{
		Engine.Reset();
		GameObject root = new GameObject("Explanation");
		GameObject appear = new GameObject("appear");
		appear.transform.parent = root.transform;
		UISprite appearSprite = appear.AddComponent<UISprite>();
		TweenAlpha fadeIn = AddTween<TweenAlpha>(appear, 0.25f);
		fadeIn.from = 0f;
		fadeIn.to = 1f;
		TweenPosition slideIn = AddTween<TweenPosition>(appear, 0.5f);
		slideIn.from = new Vector3(0f, -200f, 0f);
		slideIn.to = new Vector3(0f, 40f, 0f);
		GameObject leave = new GameObject("leave");
		leave.transform.parent = root.transform;
		UISprite leaveSprite = leave.AddComponent<UISprite>();
		TweenAlpha fadeOut = AddTween<TweenAlpha>(leave, 0.3f);
		fadeOut.from = 1f;
		fadeOut.to = 0f;

		AppearLeaveTweenPlayControl control = root.AddComponent<AppearLeaveTweenPlayControl>();
		control.appear = appear;
		control.leave = leave;
		int finishes = 0;
		control.onFinished = () => finishes++;

		// PlayAppear puts the sprite at the tweens' start values at once: alpha 0 and y of -200.
		control.PlayAppear();
		Assert.Equal(0f, appearSprite.alpha);
		Assert.Equal(-200f, appear.transform.localPosition.y);
		// The longest appear tween (0.5 s) is the one that reports.
		Engine.Step(20);
		// After 20 steps the 0.25 s fade has ended and switched itself off, but the 0.5 s slide
		// still runs, so no finish is counted yet.
		Assert.Equal(0, finishes);
		Assert.Equal(1f, appearSprite.alpha);
		Assert.False(fadeIn.enabled);
		Assert.True(Engine.RunUntil(() => finishes == 1, 5f));
		// Checked to 3 decimal places, since the slide's end position is reached through float
		// interpolation.
		Assert.Equal(40f, appear.transform.localPosition.y, 3);
		Assert.False(slideIn.enabled);

		control.PlayLeave();
		// Nine steps leave the 0.3 s fade-out partway, with alpha near the middle and no second
		// finish yet.
		Engine.Step(9);
		Assert.Equal(1, finishes);
		Assert.InRange(leaveSprite.alpha, 0.4f, 0.6f);
		Assert.True(Engine.RunUntil(() => finishes == 2, 5f));
		Assert.Equal(0f, leaveSprite.alpha);

		// Closed while still appearing: it finishes at once, and only once.
		control.PlayAppear();
		control.PlayLeave();
		Assert.Equal(3, finishes);
		// Sixty steps cover every tween's duration, so a late report from the cut appear or from
		// the leave would show here.
		Engine.Step(60);
		Assert.Equal(3, finishes);
	}

	[Fact]
	public void ClickOnARadioItemSelectsItAndDeselectsTheOther()
	{
		Engine.Reset();
		SpriteRadioGroup group = new GameObject("Radio").AddComponent<SpriteRadioGroup>();
		SpriteRadioItem[] items = new SpriteRadioItem[2];
		for (int i = 0; i < items.Length; i++)
		{
			GameObject go = new GameObject("item" + i);
			go.transform.parent = group.transform;
			go.AddComponent<UISprite>();
			go.AddComponent<UIEventListener>();
			items[i] = go.AddComponent<SpriteRadioItem>();
			items[i].selectedSpriteName = "tab_on";
			items[i].unselectedSpriteName = "tab_off";
			// Set in the inspector in the scene.
			typeof(SpriteRadioItem).GetField("index", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(items[i], i);
		}
		// Items and the onSelected callback are set before Initialize, so the group sees both.
		group.items = items;
		int picked = -1;
		group.onSelected = index => picked = index;
		group.Initialize();

		// The tap is sent by calling the listener's OnClick directly, as NGUI would on a touch.
		items[1].GetComponent<UIEventListener>().OnClick();
		Assert.Equal(1, picked);
		Assert.Same(items[1], group.selected);
		Assert.Equal("tab_on", items[1].GetComponent<UISprite>().spriteName);
		Assert.Equal("tab_off", items[0].GetComponent<UISprite>().spriteName);

		// Picking item 0 turns item 1 back to tab_off, so only one item shows as selected.
		items[0].GetComponent<UIEventListener>().OnClick();
		Assert.Equal(0, picked);
		Assert.Equal("tab_off", items[1].GetComponent<UISprite>().spriteName);
	}
}
