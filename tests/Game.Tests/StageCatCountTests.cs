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

	[Fact]
	public void ReadingACatPresentRefreshesTheCatCountInTheSameForm()
	{
		StageSettingManager manager = JobsStageTests.StageSetting();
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
