// The level builder of the editor scene: a stage loaded into the Bowling scene with LevelBuilderForEditor
// as the scene's LevelBuilder must be built by it, as LevelBuilderForGame builds it in the game.
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelBuilderTests
{
	[Fact]
	public void EditorBuilder_BuildsTheStageTheLevelControllerLoads()
	{
		using ServerFixture server = new ServerFixture();
		HomeScene.Reset();
		Application.LoadLevel("HomeMenu");
		Engine.Step();
		LoadLevelHelper.PushLevel("StageSetting");
		Engine.Step();
		BowlingScene.Login(server.Host, 1);
		LoadLevelHelper.PushLevel("Bowling");
		Engine.Step();
		// Placed first, so it is the scene's LevelBuilder; the game builder that Build adds destroys itself as a duplicate.
		GameObject go = HomeScene.Go("LevelBuilderForEditor");
		LevelBuilderForEditor editor = go.AddComponent<LevelBuilderForEditor>();
		BowlingScene.Build();
		GameObject Prefab(string name) => HomeScene.Prefabs.Find(name).gameObject;
		editor.prefabs = new LevelBuilderForEditor.Prefabs {
			fields = new[] { "City_0_000_Start", "City_0_001_Lane", "City_0_002_Goal" }.Select(Prefab).ToArray(),
			pins = new[] { "Pin", "PinBonus", "Card", "Box", "Goal", "GoalFlag", "EndOfField" }.Select(Prefab).ToArray(),
			gimmicks = new GameObject[0] };
		BowlingScene.Load(1);
		BowlingManager manager = BowlingScene.manager;
		Assert.True(Engine.RunUntil(() => manager.sequence == BowlingSequence.Entry && CharacterSelector.Instance.contents.activeSelf, 5f), HomeScene.Errors());
		Assert.Same(editor, SingletonMonoBehaviour<LevelBuilder>.Instance);
		LevelBrick[] bricks = GameObject.Find("/3DRoot/LevelController").GetComponentsInChildren<LevelBrick>();
		Assert.Contains(bricks, b => b is LevelBrickPin);
		Assert.Contains(bricks, b => b is LevelBrickSystem && ((LevelBrickSystem)b).type == LevelBrickSystem.Type.Goal);
		HomeScene.NoErrors();
	}
}
