// Jobs of the Bowling scene, driven through the game's own entries on a scene built as the
// Bowling scene holds it (BowlingScene below), against the server stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The Bowling scene as the code finds it: the "/3DRoot/..." and "/UI Root/Camera" paths, the singletons
/// with their inspector fields, the level builder's prefabs (named as the master data's level ids) and the
/// level asset master. Inspector fields are filled with plain child objects of the field's type (Fill);
/// only what the code looks for by name or structure is wired by hand.
/// </summary>
static class BowlingScene
{
	public const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>AddComponent of a type known at run time (the engine's AddComponent&lt;T&gt;).</summary>
	public static Component Add(GameObject go, Type type)
	{
		return (Component)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(go, null);
	}

	public static object Call(object target, string method, params object[] args)
	{
		return target.GetType().GetMethod(method, Any).Invoke(target, args);
	}

	/// <summary>
	/// A new player logged in (HomeScene.Login), then the stage started as StageSetting starts it, with the
	/// StageSetting scene's header bars, which the stage start refreshes.
	/// </summary>
	public static void Login(ServerStandIn.GameServerHost host, int stageId, Action<ServerStandIn.User> beforeStageStart = null)
	{
		ServerStandIn.User user = HomeScene.Login(host);
		if (beforeStageStart != null) beforeStageStart(user);
		GameObject go = new GameObject("Controllers");
		foreach (Type t in new[] { typeof(HeaderGem), typeof(HeaderCoin) })
			Fill(Add(go, t), go.transform);
		bool done = false;
		go.AddComponent<PutStageStartController>().RequestStageStart(stageId, () => done = true);
		Assert.True(Engine.RunUntil(() => done, 10f), string.Join("\n", Engine.Logs));
		UnityEngine.Object.Destroy(go);
	}

	static bool Serialized(FieldInfo f)
	{
		return !f.IsStatic && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
			&& !f.IsDefined(typeof(HideInInspector), true);
	}

	/// <summary>
	/// Fills the empty inspector fields of a component (and of its [Serializable] parts) with child objects
	/// holding a component of the field's type, themselves filled, down to a few levels.
	/// </summary>
	public static void Fill(object target, Transform parent, int depth = 3)
	{
		if (depth <= 0) return;
		foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
			if (!Serialized(f)) continue;
			Type t = f.FieldType;
			object value = f.GetValue(target);
			if (t == typeof(GameObject) && value == null) {
				f.SetValue(target, Child(parent, f.Name).gameObject);
			} else if (t == typeof(Transform) && value == null) {
				f.SetValue(target, Child(parent, f.Name));
			} else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && (UnityEngine.Object)value == null
				&& t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour)) {
				Transform child = Child(parent, f.Name);
				Component c = Add(child.gameObject, t);
				f.SetValue(target, c);
				Fill(c, child, depth - 1);
			} else if (t.IsArray && value != null && ((Array)value).Length == 0 && (t.GetElementType() == typeof(GameObject)
				|| typeof(Component).IsAssignableFrom(t.GetElementType()) && !t.GetElementType().IsAbstract)) {
				// Arrays the code indexes (a slot per throw, star, colour...): four entries.
				Array a = Array.CreateInstance(t.GetElementType(), 4);
				for (int i = 0; i < 4; i++) {
					Transform child = Child(parent, f.Name + i);
					if (t.GetElementType() == typeof(GameObject)) {
						a.SetValue(child.gameObject, i);
					} else if (t.GetElementType() == typeof(Transform)) {
						a.SetValue(child, i);
					} else {
						Component c = Add(child.gameObject, t.GetElementType());
						Fill(c, child, depth - 1);
						a.SetValue(c, i);
					}
				}
				f.SetValue(target, a);
			} else if (value != null && !t.IsArray && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false)
				&& t.Namespace == null && !typeof(UnityEngine.Object).IsAssignableFrom(t)) {
				Fill(value, parent, depth);
			}
		}
	}

	/// <summary>A child object; like most of the scene's UI parts it carries (stopped) tweens the code may look up.</summary>
	public static Transform Child(Transform parent, string name)
	{
		GameObject go = new GameObject(char.ToUpperInvariant(name[0]) + name.Substring(1));
		go.AddComponent<TweenScale>().enabled = false;
		go.AddComponent<TweenPosition>().enabled = false;
		go.AddComponent<TweenAlpha>().enabled = false;
		if (parent != null) go.transform.parent = parent;
		return go.transform;
	}

	/// <summary>An object at a path (its parents made when missing), inactive until Activate.</summary>
	public static T Add<T>(string path, bool fill = true) where T : Component
	{
		Transform parent = null;
		string[] names = path.Trim('/').Split('/');
		for (int i = 0; i < names.Length - 1; i++) {
			GameObject found = parent == null ? GameObject.Find("/" + names[i]) : (parent.Find(names[i]) ?? null)?.gameObject;
			if (found == null) {
				found = new GameObject(names[i]);
				if (parent != null) found.transform.parent = parent;
			}
			parent = found.transform;
		}
		GameObject go = new GameObject(names[names.Length - 1]);
		if (parent != null) go.transform.parent = parent;
		go.SetActive(false);
		T component = go.AddComponent<T>();
		if (fill) Fill(component, go.transform);
		return component;
	}

	/// <summary>A tween on a dialog's contents reporting its end to the dialog (as wired in the scene).</summary>
	public static void TweenTo(GameObject contents, MonoBehaviour dialog, string method = "OnFinishedTween")
	{
		TweenScale tween = contents.GetComponent<TweenScale>();
		tween.duration = 0.2f;
		tween.onFinished.Add(new EventDelegate(dialog, method));
	}

	/// <summary>A prefab: kept under an inactive root, so it doesn't run but its copies do.</summary>
	public static GameObject Prefab<T>(string name, string tag, Action<T> setup = null) where T : Component
	{
		GameObject go = HomeScene.Prefab(name);
		go.tag = tag;
		go.AddComponent<BoxCollider>();
		go.AddComponent<Renderer>();
		T c = go.AddComponent<T>();
		Fill(c, go.transform, 1);
		if (setup != null) setup(c);
		return go;
	}

	public static BowlingManager manager;

	/// <summary>
	/// Builds the scene. The LevelController comes last: its Awake reads the placed LevelDetailObject and
	/// hands it to BowlingManager.SetDetail, as when the scene loads.
	/// </summary>
	public static void Build()
	{
		new GameObject("3DRoot");
		Add<Transform>("/3DRoot/BallRoot").gameObject.SetActive(true);

		// The ball prefab of every cat: BallServer picks it by typeCharacter.
		List<BallController> balls = new List<BallController>();
		foreach (TypeCharacter type in MasterData.character.index) {
			GameObject ball = HomeScene.Prefab("Ball" + type);
			ball.AddComponent<Rigidbody>();
			BallController bc = ball.AddComponent<BallController>();
			bc.typeCharacter = type;
			Fill(bc, ball.transform, 1);
			bc.arm.gameObject.AddComponent<CapsuleCollider>();
			balls.Add(bc);
		}
		manager = Add<BowlingManager>("/BowlingManager");
		foreach (BallController filled in manager.ballServer.balls)
			filled.transform.parent = HomeScene.Prefabs;
		manager.ballServer.balls = balls.ToArray();
		BowlingConfig config = ScriptableObject.CreateInstance<BowlingConfig>();
		config.stoppingPower = new float[] { 0.1f, 0.2f, 0.3f };
		config.stoppingPowerCutback = 0.05f;
		config.lowSpeed = 0.2f;
		config.speed = new float[] { 0.6f, 0.7f, 0.8f, 0.9f, 1f };
		config.maneuver = Enumerable.Range(0, 5).Select(i => new BowlingConfig.Maneuver { force = 10f, insensitivity = 0.5f }).ToArray();
		config.endurance = new float[] { 0f, 0.1f, 0.2f, 0.3f, 0.4f };
		config.armMagic = 1f;
		manager.GetType().GetField("config_", Any).SetValue(manager, config);
		manager.gameObject.SetActive(true);

		Add<Camera>("/UI Root/Camera").gameObject.SetActive(true);
		Add<UIPanel>("/UI Root/Camera/Panel").gameObject.SetActive(true);
		Add<Camera>("/3DRoot/CameraRoot/Main Camera").gameObject.AddComponent<LevelCamera>();
		GameObject.Find("/3DRoot/CameraRoot").transform.Find("Main Camera").gameObject.SetActive(true);

		BowlingEffects effects = Add<BowlingEffects>("/3DRoot/VisualEffects");
		effects.poolHit.prefab = Prefab<BowlingHitEffect>("Hit", "Untagged");
		effects.poolBonusHit.prefab = effects.poolHit.prefab;
		effects.gameObject.SetActive(true);

		foreach (Type t in new[] { typeof(BowlingAudio), typeof(BowlingScorer), typeof(BowlingScreenVeil), typeof(BowlingShadowCaster),
			typeof(BowlingScreenFade), typeof(BowlingSubtitle), typeof(BowlingUINotification), typeof(BowlingCharacterCutIn),
			typeof(ConnectingIndicator), typeof(CommunicationErrorDialog), typeof(BowlingConfetti), typeof(ExtraMissionResult) }) {
			GameObject go = new GameObject(t.Name);
			go.SetActive(false);
			Component single = Add(go, t);
			Fill(single, go.transform);
			if (t == typeof(BowlingSubtitle))
				foreach (Type telop in new[] { typeof(GameTelopControl), typeof(GameTelop_ThrowEndControl), typeof(GameTelop_ThrowStartControl),
					typeof(GameTelop_StrikeController), typeof(GameTelop_AcclaimController) }) {
					Transform child = Child(go.transform, telop.Name);
					Fill(Add(child.gameObject, telop), child);
					Child(child, "TelopRoot");
				}
			go.SetActive(true);
		}
		BowlingShadowCaster.Instance.materials = Enumerable.Range(0, 4).Select(i => new Material((Shader)null)).ToArray();

		// The boot scene's ad manager (kept on load).
		HomeScene.AdMob();
		TweenTo(ExtraMissionResult.Instance.contents, ExtraMissionResult.Instance, "OnFinished");
		BowlingUI ui = Add<BowlingUI>("/UI Root/Camera/Panel/BowlingUI");
		ui.flick = Child(ui.transform, "flick").gameObject.AddComponent<EasyFlickNGUI>();
		ui.flick.directionEnable = EasyFlick.Direction.North;
		ui.gameObject.SetActive(true);

		CharacterSelector selector = Add<CharacterSelector>("/UI Root/Camera/Panel/CharacterSelector");
		Child(selector.sourceItem.transform, "button").gameObject.AddComponent<UIEventListener>();
		selector.grid.gameObject.AddComponent<UICenterOnChild>();
		CharacterSelectorDialog dialog = selector.dialog;
		foreach (Transform button in new[] { dialog.confirm, dialog.cancel }) {
			Transform b = Child(button, "button");
			b.gameObject.AddComponent<UIEventListener>();
			b.gameObject.AddComponent<UILabel>();
		}
		foreach (CharacterSelectorDialog.Type type in Enum.GetValues(typeof(CharacterSelectorDialog.Type)))
			Child(dialog.inner, type.ToString()).gameObject.AddComponent<CharacterSelectorDialogInner>().type = type;
		dialog.optionalCoin.parent = Child(dialog.transform, "optional");
		dialog.optionalTuna.parent = dialog.optionalCoin.parent;
		TweenTo(dialog.contents, dialog);
		TweenTo(selector.subDialog.contents, selector.subDialog);
		selector.gameObject.SetActive(true);

		PauseDialog pause = Add<PauseDialog>("/UI Root/Camera/Panel/PauseDialog");
		TweenTo(pause.confirmDialog.contents, pause.confirmDialog);
		foreach (SpriteRadioGroup group in new[] { pause.radioSE, pause.radioBGM }) {
			int first = group == pause.radioSE ? 0 : 2;
			group.items = new[] { Radio(group.transform, first), Radio(group.transform, first + 1) };
		}
		pause.gameObject.SetActive(true);

		BowlingResult result = Add<BowlingResult>("/UI Root/Camera/Panel/BowlingResult");
		result.bonus.pin = Enumerable.Range(0, 10).Select(i => Child(result.transform, "pin" + i).gameObject.AddComponent<UISprite>()).ToArray();
		result.bonus.card.gameObject.AddComponent<BoxCollider>();
		result.bonus.card.gameObject.AddComponent<UIEventListener>();
		foreach (UISprite button in new[] { result.backToHome, result.retry, result.help })
			button.gameObject.AddComponent<UIEventListener>();
		result.gameObject.SetActive(true);

		BowlingTransition transition = Add<BowlingTransition>("/UI Root/Camera/Panel/BowlingTransition");
		TransitionFootStamp stamp = Child(transition.panel.transform, "stamp").gameObject.AddComponent<TransitionFootStamp>();
		Fill(stamp, stamp.transform, 2);
		stamp.RootFootStamp.AddComponent<Animation>();
		transition.gameObject.SetActive(true);

		// The level builder: the blocks and bricks the stage's level data names, and the area's asset list.
		LevelBuilderForGame builder = Add<LevelBuilderForGame>("/LevelBuilder", false);
		builder.localFields = new[] {
			HomeScene.Prefab("City_0_000_Start"), HomeScene.Prefab("City_0_001_Lane"),
			HomeScene.Prefab("City_0_002_Goal") };
		builder.localPrefab = new[] {
			Prefab<LevelBrickPin>("Pin", "Pin"),
			Prefab<LevelBrickPin>("PinBonus", "Pin", p => p.pinType = PinType.Bonus),
			Prefab<LevelBrickCard>("Card", "Card", c => c.figure.AddComponent<Renderer>()),
			Prefab<LevelBrickBox>("Box", "Box"),
			Prefab<LevelBrickSystem>("Goal", "System", b => b.type = LevelBrickSystem.Type.Goal),
			Prefab<LevelBrickSystem>("GoalFlag", "System", b => b.type = LevelBrickSystem.Type.GoalFlag),
			Prefab<LevelBrickSystem>("EndOfField", "System", b => b.type = LevelBrickSystem.Type.EndOfField) };
		builder.localGimmicks = new GameObject[0];
		builder.localBackgrounds = new GameObject[0];
		builder.assetMaster = new GameObject("LevelAssetMaster").AddComponent<LevelAssetMaster>();
		LevelAssetMaster.Detail city = new LevelAssetMaster.Detail { typeArea = TypeArea.City, field = ScriptableObject.CreateInstance<AssetNameList>(), gimmick = ScriptableObject.CreateInstance<AssetNameList>() };
		FieldInfo items = typeof(AssetNameList).GetField("items", Any);
		items.SetValue(city.field, builder.localFields.Select(f => f.name).ToArray());
		items.SetValue(city.gimmick, new string[0]);
		builder.assetMaster.details = new[] { city };
		builder.gameObject.SetActive(true);
	}

	static SpriteRadioItem Radio(Transform parent, int index)
	{
		Transform t = Child(parent, "radio" + index);
		t.gameObject.AddComponent<UIEventListener>();
		SpriteRadioItem item = t.gameObject.AddComponent<SpriteRadioItem>();
		Fill(item, t, 1);
		item.GetType().GetField("index", Any).SetValue(item, index);
		return item;
	}

	/// <summary>Places the stage chosen in StageSetting (as PlayBowling does) and loads the level.</summary>
	public static LevelController Load(int stageId, bool[] cardAppear = null)
	{
		BowlingStages.Detail stage = MasterData.stages.FindByLevel(stageId);
		LevelDetailObject.Place(stageId, stage.levelData, stage.scoreTable, cardAppear ?? new[] { true, false }, 7,
			ExtraMission.State.Unlocked, false, false);
		return Level();
	}

	/// <summary>The level of the placed stage, loaded as the scene's LevelController loads it.</summary>
	public static LevelController Level()
	{
		GameObject go = GameObject.Find("/3DRoot");
		GameObject level = new GameObject("LevelController");
		level.transform.parent = go.transform;
		return level.AddComponent<LevelController>();
	}

	/// <summary>A swipe as NGUI reports it: press, drags, release.</summary>
	public static void Flick(EasyFlick flick)
	{
		UIEventListener listener = flick.GetComponent<UIEventListener>();
		listener.onPress(flick.gameObject, true);
		for (int i = 0; i < 3; i++) listener.onDrag(flick.gameObject, new Vector2(0f, 200f));
		listener.onPress(flick.gameObject, false);
	}

	public static void Click(UIEventListener listener)
	{
		listener.onClick(listener.gameObject);
	}
}

public class JobsBowlingTests
{
	static BowlingManager manager { get { return BowlingScene.manager; } }

	/// <summary>
	/// HomeMenu → StageSetting → Bowling (as LoadLevelHelper pushes them), a logged-in player with the
	/// stage started, then the Bowling scene loaded with the stage placed, up to the cat selection.
	/// </summary>
	static void Start(ServerFixture server, int stageId = 1, Action<ServerStandIn.User> before = null)
	{
		HomeScene.Reset();
		Application.LoadLevel("HomeMenu");
		Engine.Step();
		LoadLevelHelper.PushLevel("StageSetting");
		Engine.Step();
		BowlingScene.Login(server.Host, stageId, before);
		LoadLevelHelper.PushLevel("Bowling");
		Engine.Step();
		BowlingScene.Build();
		BowlingScene.Load(stageId);
		Assert.True(Engine.RunUntil(() => manager.sequence == BowlingSequence.Entry && CharacterSelector.Instance.contents.activeSelf, 5f), HomeScene.Errors());
	}

	/// <summary>
	/// One throw from the pick of a cat: the flick, then every brick's trigger as the ball meets them, through the
	/// goal's strike pins to the end of the field, or (toTheGoal false) up to the goal.
	/// </summary>
	static void Throw(TypeCharacter cat = TypeCharacter.Kihon, bool toTheGoal = true)
	{
		Assert.True(Engine.RunUntil(() => manager.sequence == BowlingSequence.Entry && CharacterSelector.Instance.contents.activeSelf, 5f), HomeScene.Errors());
		manager.SelectCharacter(cat);
		Assert.True(Engine.RunUntil(() => manager.sequence == BowlingSequence.Launch, 2f));
		BowlingScene.Flick(BowlingUI.Instance.flick);
		Assert.Equal(BowlingSequence.Running, manager.sequence);
		Engine.Step(2);
		// Physics isn't simulated: the triggers are reported as the rolling ball would meet them, in lane order.
		LevelBrick[] bricks = GameObject.Find("/3DRoot/LevelController").GetComponentsInChildren<LevelBrick>();
		foreach (LevelBrick brick in bricks.OrderBy(b => b.transform.position.z)) {
			if (!toTheGoal && brick is LevelBrickSystem) break;
			BowlingScene.Call(manager.ball, "OnTriggerEnter", brick.collider);
		}
		Engine.Step(2);
	}

	/// <summary>The extra result shown (its telop: result_telop03 the first perfect, result_telop02 the extra mission), tapped away.</summary>
	static void TapExtraResult(string telop)
	{
		Assert.True(Engine.RunUntil(() => manager.sequence == BowlingSequence.Extra && ExtraMissionResult.Instance.isActive, 5f), HomeScene.Errors());
		Assert.Equal(telop, ExtraMissionResult.Instance.subtitle.spriteName);
		Engine.Step(30);
		BowlingScene.Click(ExtraMissionResult.Instance.listener);
		Assert.True(Engine.RunUntil(() => !ExtraMissionResult.Instance.isActive, 5f));
	}

	/// <summary>Both throws, every pin taken: the first perfect and the extra mission tapped away, up to the final result.</summary>
	static void PlayToResult()
	{
		Throw();
		Throw();
		TapExtraResult("result_telop03");
		TapExtraResult("result_telop02");
		Assert.True(Engine.RunUntil(() => manager.sequence == BowlingSequence.Result && BowlingResult.Instance.root.activeSelf, 10f), manager.sequence + HomeScene.Errors());
	}

	[Fact]
	public void PlayStage_HitsScoreAndTheSequenceReachesTheResult()
	{
		using ServerFixture server = new ServerFixture();
		Start(server);
		// Two results were seen since the boot: this one is the third, which the result's interstitial comes before.
		AdMobManager.AdMobData ad = AdMobManager.Instance.adMobData.Single(d => d.target == AdMobManager.AdMobData.Target.result);
		ad.impressionsCount = 2;
		Throw();
		// Throw 1 takes the three pins (10 each), the bonus pin (50), the box and the card, then all 50 strike
		// pins past the goal (10 each, and 100 for the strike), and the end of field finishes it: a short
		// result, then throw 2.
		Assert.Equal(680, BowlingScorer.Instance.displayScore);
		Assert.Equal(54, BowlingScorer.Instance.numberOfPins);
		Assert.True(BowlingScorer.Instance.isStrike);
		Assert.True(BowlingScorer.Instance.IsCardGet);
		Assert.True(Engine.RunUntil(() => manager.sequence == BowlingSequence.Result && BowlingResult.Instance.root.activeSelf, 5f), HomeScene.Errors());
		Assert.Equal("", BowlingResult.Instance.second.count.text);
		Throw();
		// Taken pins stay down (their level elements are disabled), so throw 2 finds none left.
		Assert.Equal(680, BowlingScorer.Instance.displayScore);
		// After the second throw: every placed pin is taken, a first perfect, and the extra mission (one box)
		// is done: each is shown and tapped away, then the final result, with all three stars, once the
		// interstitial has shown (its count starts again) and closed.
		TapExtraResult("result_telop03");
		TapExtraResult("result_telop02");
		Assert.True(Engine.RunUntil(() => manager.sequence == BowlingSequence.Result && BowlingResult.Instance.root.activeSelf, 10f), manager.sequence + HomeScene.Errors());
		Assert.Equal(0, ad.impressionsCount);
		Assert.Equal(2, manager.numberOfPlayTimes);
		Assert.True(BowlingScorer.Instance.isPerfect);
		Assert.True(BowlingScorer.Instance.MissionComplete());
		Assert.Equal(3, BowlingScorer.Instance.GetStar());
		Assert.Equal("すこあ：680", BowlingResult.Instance.score.total.text);
		Assert.Equal("0ひき", BowlingResult.Instance.second.count.text);
		HomeScene.NoErrors();
	}

	static CharacterSelectorItem Item(TypeCharacter type)
	{
		return (CharacterSelectorItem)BowlingScene.Call(CharacterSelector.Instance, "FindItem", type);
	}

	static void ClickItemAndConfirm(TypeCharacter type)
	{
		BowlingScene.Click(Item(type).GetComponentInChildren<UIEventListener>());
		CharacterSelectorDialog dialog = CharacterSelector.Instance.dialog;
		Assert.True(dialog.isActive);
		Engine.Step(20);
		BowlingScene.Click(dialog.confirm.GetComponentInChildren<UIEventListener>());
	}

	[Fact]
	public void PickCat_ConsumesOneOnTheServerAndStartsTheThrow()
	{
		using ServerFixture server = new ServerFixture();
		// A player who owns two Mike (a paid cat).
		Start(server, 1, u => u.Cats[(ulong)TypeCharacter.Mike] = 2);
		Assert.Equal(2, UserData.Instance.ownership[TypeCharacter.Mike]);
		ClickItemAndConfirm(TypeCharacter.Mike);
		Assert.True(Engine.RunUntil(() => manager.sequence == BowlingSequence.Launch, 10f), HomeScene.Errors());
		Assert.Equal(1u, server.Host.Users.Values.Single().Cats[(ulong)TypeCharacter.Mike]);
		Assert.Equal(1, UserData.Instance.ownership[TypeCharacter.Mike]);
		Assert.Equal("1匹", Item(TypeCharacter.Mike).number.text);
		Assert.Equal(TypeCharacter.Mike, manager.currentCharacter);
		Assert.Equal(TypeCharacter.Mike, manager.ball.typeCharacter);
		HomeScene.NoErrors();
	}

	[Fact]
	public void AnExpiredKeyIsRenewedAndThePickSentAgain()
	{
		using ServerFixture server = new ServerFixture();
		Start(server, 1, u => u.Cats[(ulong)TypeCharacter.Mike] = 2);
		// The server answers 9800 to a key that is not the latest; the game logs in again and resends.
		UserData.Instance.apiKey = "expired";
		ClickItemAndConfirm(TypeCharacter.Mike);
		Assert.True(Engine.RunUntil(() => manager.sequence == BowlingSequence.Launch, 10f), HomeScene.Errors());
		ServerStandIn.User user = server.Host.Users.Values.Single();
		Assert.Equal(user.ApiKey, UserData.Instance.apiKey);
		Assert.Equal(1u, user.Cats[(ulong)TypeCharacter.Mike]);
		Assert.Equal(1, UserData.Instance.ownership[TypeCharacter.Mike]);
		HomeScene.NoErrors();
	}

	[Fact]
	public void BuyCatWithCoins_AndTheShortagePath()
	{
		using ServerFixture server = new ServerFixture();
		Start(server);
		ServerStandIn.User user = server.Host.Users.Values.Single();
		CharacterSelectorSubDialog sub = CharacterSelector.Instance.subDialog;
		// The server has less than the game thinks (spent elsewhere): 5102, the shortage message, nothing bought.
		ulong coins = user.CatCoin;
		user.CatCoin = 0;
		ClickItemAndConfirm(TypeCharacter.Mike);   // 300 coins
		Assert.True(Engine.RunUntil(() => sub.isActive, 10f), HomeScene.Errors());
		Assert.Equal(CharacterSelector.faildPaymentDesc, sub.description.text);
		Assert.True(sub.coin.gameObject.activeSelf);
		Assert.Equal(0, UserData.Instance.ownership[TypeCharacter.Mike]);
		Engine.Step(20);
		BowlingScene.Click(sub.listener);
		Assert.True(Engine.RunUntil(() => !CharacterSelector.Instance.dialog.isActive && !sub.isActive, 5f), HomeScene.Errors());

		user.CatCoin = coins;
		int money = UserData.Instance.money;
		ClickItemAndConfirm(TypeCharacter.Mike);
		Assert.True(Engine.RunUntil(() => sub.isActive, 10f), HomeScene.Errors());
		Assert.Equal("ミークをほじゅうしたにゃ", sub.description.text);
		Assert.Equal(money - 300, UserData.Instance.money);
		Assert.Equal((int)user.CatCoin, UserData.Instance.money);
		Assert.Equal(1, UserData.Instance.ownership[TypeCharacter.Mike]);
		Assert.Equal(1u, user.Cats[(ulong)TypeCharacter.Mike]);
		Assert.Equal((money - 300).ToString(), CharacterSelector.Instance.coin.text);
		HomeScene.NoErrors();
	}

	[Fact]
	public void PauseMuteSoundAndResume_SavesTheOption()
	{
		using ServerFixture server = new ServerFixture();
		Start(server);
		Throw(TypeCharacter.Kihon, false);
		BowlingScene.Click(BowlingUI.Instance.pauseButton);
		Assert.True(manager.isPaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(PauseDialog.Instance.gameObject.activeSelf);
		Assert.Equal("80", PauseDialog.Instance.score.text);
		Assert.Equal("箱を1個以上\n壊すのにゃ！", PauseDialog.Instance.extraMissionTerms.text);
		Assert.Equal("1/1", PauseDialog.Instance.extraMissionProgress.text);
		BowlingScene.Click(PauseDialog.Instance.radioSE.items[0].GetComponent<UIEventListener>());
		Assert.False(TinyAudio.GetEnable(TinyAudio.Type.SE));
		BowlingScene.Click(PauseDialog.Instance.listenerResume);
		Assert.False(manager.isPaused);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(PauseDialog.Instance.gameObject.activeSelf);
		Assert.False(ZMonoSingleton<ZDatabase>.instance.ReadEncBool("OptionEnableSE", true));
		HomeScene.NoErrors();
	}

	[Fact]
	public void GiveUp_SendsRetireAndGoesHome()
	{
		using ServerFixture server = new ServerFixture();
		Start(server);
		Throw(TypeCharacter.Kihon, false);
		BowlingScene.Click(BowlingUI.Instance.pauseButton);
		BowlingScene.Click(PauseDialog.Instance.listenerBackToHome);
		PauseConfirmDialog confirm = PauseDialog.Instance.confirmDialog;
		Assert.True(confirm.isActive);
		Engine.Step(20);
		Assert.NotEmpty(server.Host.Users.Values.Single().Plays);
		BowlingScene.Click(confirm.listenerYes);
		Assert.True(Engine.RunUntil(() => Engine.LoadedLevels.Last() == "HomeMenu" && Engine.LoadedLevels.Count > 2, 10f), HomeScene.Errors());
		// retire = 1: the play is closed, nothing recorded for the stage.
		ServerStandIn.User user = server.Host.Users.Values.Single();
		Assert.Empty(user.Plays);
		Assert.Equal(0ul, user.Stages[1].Score);
		Assert.Null(LevelDetailObject.Find());
		Assert.Equal(1f, Time.timeScale);
		HomeScene.NoErrors();
	}

	[Fact]
	public void SubmitResult_RecordsTheStarsOpensTheNextStageAndGoesHome()
	{
		using ServerFixture server = new ServerFixture();
		// HomeMenu → StageSetting, where the player (stage 1's tutorial seen) starts stage 1; then the Bowling scene.
		HomeScene.Reset();
		Application.LoadLevel("HomeMenu");
		Engine.Step();
		LoadLevelHelper.PushLevel("StageSetting");
		Engine.Step();
		ServerStandIn.User user = HomeScene.Login(server.Host);
		HomeMenuManager.selectStageLevel = 1;
		UserData.Instance.gameTutorial[1].confirm = true;
		JobsStageTests.StageSetting().StartBowling();
		Assert.True(Engine.RunUntil(() => Engine.LoadedLevels.Last() == "Bowling", 10f), HomeScene.Errors());
		int card = LevelDetailObject.Find().cardId;
		BowlingScene.Build();
		BowlingScene.Level();
		ulong coins = user.CatCoin;
		uint tuna = user.Tuna;

		PlayToResult();
		Assert.True(Engine.RunUntil(() => BowlingResult.Instance.backToHome.gameObject.activeSelf, 10f), HomeScene.Errors());
		Engine.Step(2);
		BowlingScene.Click(BowlingResult.Instance.backToHome.GetComponent<UIEventListener>());
		Assert.True(Engine.RunUntil(() => Engine.LoadedLevels.Last() == "HomeMenu" && Engine.LoadedLevels.Count > 3, 10f), HomeScene.Errors());

		// Three stars recorded, stage 2 opened, on the server and in UserData.
		Assert.Equal(3, user.Stages[1].Achievement);
		Assert.Equal(680ul, user.Stages[1].Score);
		Assert.Equal(1, user.Stages[2].Unlock);
		Assert.Equal(3, UserData.Instance.stage[1].stars);
		Assert.Equal(680, UserData.Instance.stage[1].hiscore);
		Assert.Equal(2, UserData.Instance.unlockedLevel);
		Assert.True(UserData.Instance.stage[1].extraCleard);
		// The card the server offered, picked up on throw 1.
		Assert.Equal(1, card);
		Assert.Equal(1, user.Cards[(uint)card]);
		Assert.True(UserData.Instance.cardList.IsExist(card));
		// The coins: each star, the card and the extra mission; the first perfect's tuna.
		Assert.Equal(coins + (ulong)(3 * MasterData.score.rewardStar + MasterData.score.rewardCard + ExtraMission.GetReward(1)), user.CatCoin);
		Assert.Equal((int)user.CatCoin, UserData.Instance.money);
		Assert.Equal(tuna + (uint)MasterData.score.perfectTuna, user.Tuna);
		Assert.Equal((int)user.Tuna, UserData.Instance.gem);
		// The new card and the first perfect reach the home scene.
		BowlingAchievement achievement = BowlingAchievement.Find();
		Assert.True(achievement.newCard);
		Assert.True(achievement.newPerfect);
		Assert.Null(LevelDetailObject.Find());
		HomeScene.NoErrors();
	}

	[Fact]
	public void AResultSentWithAnExpiredKeyIsSentAgainAfterTheReLogin()
	{
		using ServerFixture server = new ServerFixture();
		Start(server);
		PlayToResult();
		Assert.True(Engine.RunUntil(() => BowlingResult.Instance.backToHome.gameObject.activeSelf, 10f), HomeScene.Errors());
		Engine.Step(2);
		UserData.Instance.apiKey = "expired";
		BowlingScene.Click(BowlingResult.Instance.backToHome.GetComponent<UIEventListener>());
		Assert.True(Engine.RunUntil(() => Engine.LoadedLevels.Last() == "HomeMenu" && Engine.LoadedLevels.Count > 3, 10f), HomeScene.Errors());
		ServerStandIn.User user = server.Host.Users.Values.Single();
		Assert.Equal(user.ApiKey, UserData.Instance.apiKey);
		Assert.Equal(680ul, user.Stages[1].Score);
		HomeScene.NoErrors();
	}
}
