// The cat counts on the stage-setting screen: the header's post box refreshes them (HeaderPost.CatUpdate)
// after a read post, and the refreshed rows show the count as the screen first showed it.
using System;
using System.Linq;
using ServerStandIn;
using UnityEngine;
using Xunit;

public class StageCatCountTests : IDisposable
{
	readonly ServerFixture server = new ServerFixture();
	readonly User user;

	public StageCatCountTests()
	{
		HomeScene.Reset();
		HomeMenuManager.selectStageLevel = 1;
		user = HomeScene.Login(server.Host);
	}

	public void Dispose()
	{
		HomeScene.Reset();
		server.Dispose();
	}

	/// <summary>The StageSetting scene: its manager and the character list with one row per master cat.</summary>
	static StageSettingManager StageSetting()
	{
		HomeScene.Ui();
		StageSettingController list = HomeScene.Add<StageSettingController>("StageSettingController");
		list.table = HomeScene.Add<UITable>("Table");
		list.scrollView = HomeScene.Add<UIScrollView>("ScrollView");
		GameObject row = HomeScene.Prefab("CharacterContent");
		StageCharacterController character = row.AddComponent<StageCharacterController>();
		character.ballTexture = HomeScene.Add<UISprite>("ball", row);
		character.ballNum = HomeScene.Add<UILabel>("num", row);
		character.dragScrollView = HomeScene.Add<UIDragScrollView>("drag", row);
		list.characterContentPrefab = row;

		GameObject go = HomeScene.Go("StageSettingManager", null, false);
		StageSettingManager manager = go.AddComponent<StageSettingManager>();
		list.manager = manager;
		manager.stageSettingController = list;
		HomeScene.Wire<UILabel>(manager, go, "stageDescription", "stageIndexLabel", "score", "getCatCount", "extraMissionStatus", "catButtonLabel");
		HomeScene.Wire<UISprite>(manager, go, "stageBackground", "star1", "star2", "star3", "perfectIcon", "extraMissionIcon");
		HomeScene.Wire<Transform>(manager, go, "colliderAll", "stageInfoRoot", "catShowRoot", "catContents", "noFBLoginRankingMessage");
		manager.stageBackgroundButton = HomeScene.Add<UIButton>("stageBackgroundButton", go);
		manager.catContentsPanel = HomeScene.Add<UIPanel>("catContentsPanel", go);
		go.SetActive(true);
		Engine.Step();
		return manager;
	}

	[Fact]
	public void ReadingACatPresentRefreshesTheCatCountInTheSameForm()
	{
		StageSettingManager manager = StageSetting();
		int i = Array.FindIndex(MasterData.character.details, d => d.id != TypeCharacter.Kihon);
		TypeCharacter cat = MasterData.character.details[i].id;
		UILabel count = manager.stageSettingController.stateCharacterList[i].ballNum;
		int owned = UserData.Instance.ownership[cat];
		Assert.Equal(owned + "匹", count.text);

		// A cat present in the post box, listed as the post dialog lists it, then claimed from its row.
		user.Posts.Add(new Post { Id = user.NextPostId, PostId = user.NextPostId++, PostType = 1, Title = "ねこ", Message = "ねこのプレゼント", ItemType = 4, ItemId = (uint)(int)cat, ItemQunantity = 1 });
		GetPostDataController posts = HomeScene.Add<GetPostDataController>("GetPostDataController");
		HomeScene.Run((ok, fail) => posts.RequestGetPostData(ok, fail, fail, fail));
		UserData.MessageDetail message = UserData.Instance.message.details.Single(m => m.title == "ねこ");
		GameObject rowPrefab = HomeScene.Prefab("PostContent");
		PostContent content = rowPrefab.AddComponent<PostContent>();
		HomeScene.Wire<UILabel>(content, rowPrefab, "buttonLabel", "messageLabel");
		HomeScene.Wire<UISprite>(content, rowPrefab, "buttonSprite", "iconTexture", "backgroundTexture");
		content.button = HomeScene.Add<UIButton>("button", rowPrefab);
		content.putPostReadController = HomeScene.Add<PutPostReadController>("PutPostReadController", rowPrefab);
		PostContent row = NGUITools.AddChild(HomeScene.Go("Grid"), rowPrefab).GetComponent<PostContent>();
		row.SettingMessage(message);

		row.OnClickContents();
		Assert.True(Engine.RunUntil(() => message.postRead, 10f));

		Assert.Equal(owned + 1, UserData.Instance.ownership[cat]);
		Assert.Equal(owned + 1 + "匹", count.text);
		HomeScene.NoErrors();
	}
}
