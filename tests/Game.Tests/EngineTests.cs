// The engine stand-in driven through the game's own code: the scene history over Application.LoadLevel,
// EasyLib's atlas packing on Texture2D pixels, and TinyAudio's BGM on its AudioSource.
using EasyLib;
using UnityEngine;
using Xunit;

public class EngineTests
{
	[Fact]
	public void LevelStackPushesAndPopsScenesThroughLoadLevel()
	{
		Engine.Reset();
		LoadLevelHelper.Clear();
		Application.LoadLevel("Title");
		Engine.Step();
		GameObject sceneObject = new GameObject("SceneObject");
		GameObject kept = new GameObject("Kept");
		Object.DontDestroyOnLoad(kept);

		LoadLevelHelper.PushLevel("Home");
		Engine.Step();
		LoadLevelHelper.PushLevel("Stage");
		Engine.Step();
		LoadLevelHelper.PushLevel("Game");
		Engine.Step();
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.True(sceneObject == null);
		Assert.True(kept != null);

		LoadLevelHelper.PopLevel(2);    // drops Stage, back to Home
		Engine.Step();
		Assert.Equal("Home", Application.loadedLevelName);
		LoadLevelHelper.PopLevel("Missing");    // not on the stack: nothing happens
		LoadLevelHelper.PopLevel("Title");
		Engine.Step();
		LoadLevelHelper.PopLevel();    // empty stack: nothing happens
		Engine.Step();
		Assert.Equal(new[] { "Title", "Home", "Stage", "Game", "Home", "Title" }, Engine.LoadedLevels);
	}

	static Texture2D Filled(int w, int h, Color c)
	{
		Texture2D t = new Texture2D(w, h);
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
				t.SetPixel(x, y, c);
		return t;
	}

	[Fact]
	public void AtlasBuilderPacksTexturesWithoutOverlapOrFailsWhenTooBig()
	{
		Engine.Reset();
		Color[] colors = { new Color(1f, 0f, 0f, 1f), new Color(0f, 1f, 0f, 1f), new Color(0f, 0f, 1f, 1f), new Color(1f, 1f, 0f, 1f) };
		int[,] sizes = { { 30, 20 }, { 16, 16 }, { 40, 10 }, { 20, 24 } };
		Texture2D[] textures = new Texture2D[4];
		for (int i = 0; i < 4; i++) textures[i] = Filled(sizes[i, 0], sizes[i, 1], colors[i]);

		TextureAtlasBuilder builder = new TextureAtlasBuilder(64, 64, 1);
		Texture2D atlas = builder.Build(textures, TextureAtlasBuilder.AtlasType.DontRotate);
		Assert.NotNull(atlas);
		Assert.Equal(4, builder.textureCount);
		for (int i = 0; i < 4; i++) {
			TextureAtlasRect r = builder.GetRect(i);
			Assert.Equal(sizes[r.index, 0], r.width);
			Assert.Equal(sizes[r.index, 1], r.height);
			Assert.True(r.left >= 0 && r.top >= 0 && r.right <= 64 && r.bottom <= 64);
			for (int j = 0; j < i; j++) {
				TextureAtlasRect o = builder.GetRect(j);
				Assert.False(r.left < o.right && o.left < r.right && r.top < o.bottom && o.top < r.bottom);
			}
		}
		// Every source pixel landed in the atlas exactly once; the rest stays clear.
		int[] count = new int[5];
		for (int y = 0; y < 64; y++)
			for (int x = 0; x < 64; x++)
				count[System.Array.IndexOf(colors, atlas.GetPixel(x, y)) + 1]++;
		for (int i = 0; i < 4; i++) Assert.Equal(sizes[i, 0] * sizes[i, 1], count[i + 1]);

		Assert.Null(new TextureAtlasBuilder(32, 32, 1).Build(textures, TextureAtlasBuilder.AtlasType.RotationWithFlip));
	}

	[Fact]
	public void TinyAudioPlaysBgmMutesWhenDisabledAndFadesToTheNextTrack()
	{
		// The audio singleton outlives the engine's reset: start from a fresh one.
		HomeScene.Reset();
		AudioClip city = Resources.Load<AudioClip>("BGM/BGM_MNB_City");
		AudioClip resort = Resources.Load<AudioClip>("BGM/BGM_MNB_Resort");

		TinyAudio.PlayBGM(city, true);
		AudioSource source = TinyAudio.GetController(TinyAudio.Type.BGM, TinyAudio.primaryBGMId).GetComponent<AudioSource>();
		Assert.Same(city, source.clip);
		Assert.True(source.isPlaying && source.loop);
		Assert.Equal(1f, source.volume);

		TinyAudio.SetEnable(TinyAudio.Type.BGM, false);
		Assert.False(TinyAudio.GetEnable(TinyAudio.Type.BGM));
		Assert.Equal(0f, source.volume);
		TinyAudio.SetEnable(TinyAudio.Type.BGM, true);
		Assert.Equal(1f, source.volume);

		// Another track fades the current one out over a second, then starts.
		TinyAudio.PlayBGM(resort, true);
		Engine.Step(30);
		Assert.Same(city, source.clip);
		Assert.True(source.volume < 1f);
		Assert.True(Engine.RunUntil(() => source.clip == resort, 5f));
		Assert.True(source.isPlaying && source.loop);
		Assert.Equal(1f, source.volume);
	}
}
