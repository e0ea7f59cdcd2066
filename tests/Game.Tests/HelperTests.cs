/*
 * Checks shared helpers inside a running game: the object pool, camera following and shake, damage
 * texts, loot spilling, time scaling and its priorities, conversation bubbles, and UI icon,
 * position and count helpers. StartRun builds a zone 20 x 10 through the scene-load hook and
 * returns the main player once the run is active. Pooled finds the pool's children by the
 * "(Clone)" name Unity gives instantiated prefabs, so counts of inactive ones show what is
 * preloaded and free. Vec3Near compares within 0.01 so camera targets can be written as rounded
 * numbers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HelperTests : GameTest
{
	UI_CombatField Hud { get { return UIManager.instance.combatfieldPanel; } }
	Transform Camera { get { return CameraManager.instance.transform; } }

	// a run into a zone 20 x 10 with an idle skeleton beside the player and the skeleton king (arrows preloaded) further on
	CombatRole_Player StartRun()
	{
		BootToTitle();
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
		{
			CombatField_Zones zone = ZoneBuilder.Build("Zone", new Rect(0, 0, 20, 10), new Vector2(2, 5));
			ZoneBuilder.AddEnemy(zone, 2001, 2000001, new Vector2(3, 5)).isAiWorking = false;
			ZoneBuilder.AddEnemy(zone, 2901, 2900001, new Vector2(15, 5)).isAiWorking = false;
			ZoneBuilder.AddLeave(zone, new Vector2(19, 5), 1);
		};
		UIManager.instance.titlePanel.BTNCallback_OnStartGame();
		Assert.True(Engine.StepUntil(() => CombatFieldInfo.instance.isActive, 3000), "the run did not start");
		return CombatFieldInfo.instance.mainPlayer;
	}

	Transform[] Pooled(string name)
	{
		// Only direct children of the pool are counted; objects handed out and parented elsewhere
		// are not.
		return ObjectPool.instance.transform.Cast<Transform>().Where(t => t.name == name + "(Clone)").ToArray();
	}

	[Fact]
	public void RunPreloadsThePoolTheCameraFollowsAndDamageTextsPopAndGo()
	{
		CombatRole_Player player = StartRun();
		// At the start of a run, eight inactive icons wait in the pool.
		Assert.Equal(8, Pooled("ItemIcon").Count(t => !t.gameObject.activeSelf)); // the pool setting
		Assert.Equal(2, Pooled("Proj_Arrow").Count(t => !t.gameObject.activeSelf)); // the king's preload list

		// the camera (half size 8.9 x 5) stays inside the zone's camera area
		Engine.Step(60);
		// The player starts at x 2, so the camera is clamped to the left edge: 0 plus the half
		// width 8.889, which is 5 x 1920 / 1080.
		Assert.Equal(new Vector3(0 + 8.889f, 5, -10), Camera.position, new Vec3Near());
		player.transform.position = new Vector3(9, 5, 5); // facing right: aims 1.3 ahead and 0.75 up
		Engine.Step(90);
		// 9 + 1.3 gives x 10.3. y stays 5 because a half height of 5 in a zone 10 high pins the
		// camera there despite the 0.75 up.
		Assert.Equal(new Vector3(10.3f, 5, -10), Camera.position, new Vec3Near());
		player.transform.position = new Vector3(19, 9, 9);
		Engine.Step(90);
		// At the right edge the camera stops at 20 - 8.889, and y is still held at 5.
		Assert.Equal(new Vector3(20 - 8.889f, 5, -10), Camera.position, new Vec3Near());

		player.transform.position = new Vector3(2, 5, 5);
		player.roleAttr.crit.current = 0; // a plain hit
		// Key down then up makes one attack, which hits the skeleton standing one unit away at (3,
		// 5).
		Hud.inputPanel.BTNCallback_OnKeyDown("ACTION_ATTACK");
		Hud.inputPanel.BTNCallback_OnKeyUp("ACTION_ATTACK");
		UI_DamageTxt txt = Hud.dmgTxtRoot.GetComponentsInChildren<UI_DamageTxt>().Single();
		// With no crit, the text is the player's attack rounded down.
		Assert.Equal("" + Mathf.FloorToInt(player.atk), txt.dmgStr.text);
		// over the skeleton, as the combat camera sees it
		Vector3 screen = CameraManager.instance.combatCamera.WorldToScreenPoint(CombatFieldInfo.instance.curZone.roleList.Single(r => r.roleId == 2001).position);
		// The text's anchored position is the screen point less half of 1920 x 1080. A screen
		// point of (1000, 600), for example, gives (40, 60).
		Assert.Equal(new Vector2(screen.x - 960, screen.y - 540), txt.GetComponent<RectTransform>().anchoredPosition);
		// The text lasts 30 frames: still shown after 29 and recycled on the 30th.
		Engine.Step(29);
		Assert.True(txt.gameObject.activeSelf);
		Engine.Step();
		Assert.False(txt.gameObject.activeSelf, "the text was not recycled after its animation");
		Assert.Empty(Hud.dmgTxtRoot.GetComponentsInChildren<UI_DamageTxt>());

		// loot spills an entry a frame (gold x2, then the bow as equipment), then its helper goes
		System.Collections.Generic.List<ActiveObject_Base> objs = CombatFieldInfo.instance.curZone.activeObjectList;
		int count = objs.Count;
		// Entries are (item id, count). The count of 2 spawns two objects in the first frame; the
		// second entry spawns its one equipment object in the next.
		CombatFieldUtils.SpawnLootsAtPos(new System.Collections.Generic.List<Vector2> { new Vector2(1012001, 2), new Vector2(1018002, 0) }, new Vector2(10, 5));
		Engine.Step();
		Assert.Equal(count + 2, objs.Count);
		Engine.Step();
		Assert.Equal(count + 3, objs.Count);
		Assert.IsType<LootItem_Equipment>(objs.Last());
		// Once every entry has spilled, the spawning helper object is gone.
		Assert.Empty(Object.FindObjectsOfType<SpawnLootHelper>());
	}

	[Fact]
	public void PoolHandsOutFreeObjectsGrowsKeepsWhatIsToRemainAndTopsUp()
	{
		BootToTitle();
		ObjectPool pool = ObjectPool.instance;
		Transform[] preloaded = Pooled("ItemIcon");
		// Nine requests: the first eight must be the preloaded icons, in any order, and the ninth
		// a new one.
		UI_LootItemIcon[] icons = Enumerable.Range(0, 9).Select(i => UIUtils.GetLootItem()).ToArray();
		Assert.Equal(preloaded.Select(t => t.GetInstanceID()).OrderBy(i => i), icons.Take(8).Select(i => i.transform.GetInstanceID()).OrderBy(i => i));
		Assert.DoesNotContain(icons[8].transform.GetInstanceID(), preloaded.Select(t => t.GetInstanceID()));
		// The extra icon raises the lasting count to 9, so it stays pooled from now on.
		Assert.Equal(9, pool.staticRemainDic["UI/ItemIcon"]); // a new one kept for good
		// Recycling deactivates the icon and parents it back under the pool, and the next request
		// hands it out again.
		pool.RecycleObject(icons[3].transform);
		Assert.False(icons[3].gameObject.activeSelf);
		Assert.Same(pool.transform, icons[3].transform.parent);
		Assert.Same(icons[3].transform, pool.GetObjectByResPath("UI/ItemIcon"));
		Assert.True(icons[3].gameObject.activeSelf);

		// a destroyed pooled object is dropped, a free one handed out again
		Transform arrow = pool.GetObjectByResPath("Projectile/Proj_Arrow");
		Transform arrow2 = pool.GetObjectByResPath("Projectile/Proj_Arrow");
		// Object.Destroy takes effect at the end of the frame, hence the Step. The pool then skips
		// the destroyed arrow and returns the free one.
		Object.Destroy(arrow.gameObject);
		pool.RecycleObject(arrow2);
		Engine.Step();
		Assert.Same(arrow2, pool.GetObjectByResPath("Projectile/Proj_Arrow"));
		Assert.Single(Pooled("Proj_Arrow"));

		// a level's preload: what no remain list holds goes, the rest is topped up
		Transform effect = pool.GetObjectByResPath("Effect/FX_Hit");
		// Temporary remains of +2 then -1 leave one for FX_Hit, so the effect survives the next
		// preloads.
		pool.AddTempStaticRemain("Effect/FX_Hit", 2);
		pool.RemoveTempStaticRemain("Effect/FX_Hit", 1);
		pool.ResetRemainDic();
		pool.AddRemain("Role/Role_Skeleton", 1);
		// Remains for one path add up, 1 + 2 = 3. Preloading twice still leaves 3, so a second
		// pass tops up and does not add.
		pool.AddRemain("Role/Role_Skeleton", 2);
		pool.RePreloadObjectPool();
		pool.RePreloadObjectPool();
		Engine.Step();
		// Arrows are in no remain list and are dropped, while the nine icons are kept by the
		// lasting count.
		Assert.Empty(Pooled("Proj_Arrow"));
		Assert.True(effect);
		Assert.Equal(3, Pooled("Role_Skeleton").Count(t => !t.gameObject.activeSelf));
		Assert.Equal(9, Pooled("ItemIcon").Length);
		// This brings FX_Hit's temporary remain to 0, so the next preload destroys the effect;
		// Unity's bool test on it turns false.
		pool.RemoveTempStaticRemain("Effect/FX_Hit", 1);
		pool.RePreloadObjectPool();
		Engine.Step();
		Assert.False(effect);
		// With 3 skeletons pooled, asking for 4 leaves 4 in all, not 7.
		pool.CreateResMultiple("Role/Role_Skeleton", 4, false);
		Assert.Equal(4, Pooled("Role_Skeleton").Length);

		// an effect recycles itself after its time (4 s) and is handed out again
		Transform fx = pool.GetObjectByResPath("Effect/FX_Smoke");
		// It is parented away from the pool first so the return to the pool shows in its parent.
		fx.SetParent(UIManager.instance.titlePanel.transform);
		fx.gameObject.AddComponent<SelfDestruct>();
		Engine.Step(119);
		Assert.True(fx.gameObject.activeSelf);
		Engine.Step();
		Assert.False(fx.gameObject.activeSelf);
		Assert.Same(pool.transform, fx.parent);
		Assert.Same(fx, pool.GetObjectByResPath("Effect/FX_Smoke"));
	}

	[Fact]
	public void ScaledTimeSlowsTheGameForItsDurationAndPriorityGuardsTheEngineScale()
	{
		StartRun();
		// Sent to all players, the local one included: a scale of 0.25 for 0.5 s.
		MultiPlay_Logic.instance.photonView.RPC("OnNetwork_PlayScaleTime", PhotonTargets.All, 0.25f, 0.5f);
		Engine.Step();
		// Under the scale, one frame of game delta is a quarter of the engine frame time.
		Assert.Equal(Engine.FrameTime * 0.25f, TimeManager.deltaTime, 5);
		// 15 frames, 0.5 s at 30 a second, still show 0.25; the 16th restores 1.
		Engine.Step(14);
		Assert.Equal(0.25f, TimeManager.timeScale); // the duration counts in game time, not slowed time
		Engine.Step();
		Assert.Equal(1f, TimeManager.timeScale);
		TimeManager.SetTimeScale(0); // without a duration: until set again
		Engine.Step(60);
		Assert.Equal(0f, TimeManager.deltaTime);
		TimeManager.SetTimeScale(1);

		// A pause of 1 s at the pause priority; while it lasts, the lower mission-finished request
		// is turned down.
		TimeScaleUtils.ScaleTime(0f, 1f, TimeScaleUtils.PAUSE_PIORITY);
		TimeScaleUtils.ScaleTime(0.5f, 1f, TimeScaleUtils.MISSIONFINISHED_PIORITY); // refused
		Assert.Equal(0f, Time.timeScale);
		// The pause lasts 1 s of real time, about 30 frames: 0 after 29 and back to 1 after 31.
		Engine.Step(29);
		Assert.Equal(0f, Time.timeScale); // real time runs on while the game stands
		Engine.Step(2);
		Assert.Equal(1f, Time.timeScale);
		// With the pause over, a default-priority request is taken, and StopScaleTime brings back
		// 1.
		TimeScaleUtils.ScaleTime(0.5f, 1f, TimeScaleUtils.DEFAULT_PIORITY);
		Assert.Equal(0.5f, Time.timeScale);
		TimeScaleUtils.StopScaleTime();
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ShakeRestsTheCameraAndABubbleFollowsItsRoleThenFadesAndIsReused()
	{
		CombatRole_Player player = StartRun();
		Transform cam = CameraManager.instance.combatCamera.transform;
		Vector3 rest = cam.localPosition;
		CameraManager.instance.effectControl.StartCameraShake(0.5f, 0.5f, 0.2f);
		Engine.Step();
		Assert.NotEqual(rest, cam.localPosition);
		TimeManager.SetTimeScale(0); // a stopped game does not shake
		Vector3 held = cam.localPosition;
		Engine.Step(10);
		Assert.Equal(held, cam.localPosition);
		TimeManager.SetTimeScale(1);
		// One frame before the stop and six after: seven running frames cover the 0.2 s shake, so
		// the camera is back at rest.
		Engine.Step(6);
		Assert.Equal(rest, cam.localPosition);
		CameraManager.instance.effectControl.StartCameraShake(0.5f, 0.5f, 0.2f);
		Engine.Step();
		CameraManager.instance.effectControl.StartCameraShake(0.5f, 0.5f, 0.2f); // again before the first ends
		// Overlapping shakes also end with the camera exactly at rest, with no leftover offset.
		Engine.Step(20);
		Assert.Equal(rest, cam.localPosition);

		Hud.bubbleConversationManager.AddBubbleForRole(player, "Hello", 300, 1f);
		UI_Conversation_BubbleItem bubble = Hud.bubbleConversationManager.GetComponentsInChildren<UI_Conversation_BubbleItem>().Single(b => b.isActive);
		Assert.Equal("Hello", bubble.contentStr.text);
		player.transform.position += new Vector3(1, 1, 1);
		Engine.Step();
		// The bubble follows the role's top point: its screen point under the combat camera,
		// turned back to a world point by the UI camera.
		Vector3 screen = CameraManager.instance.combatCamera.WorldToScreenPoint(player.modelManager.topPoint.position);
		Assert.Equal(UIManager.instance.uiCamera.ScreenToWorldPoint(screen), bubble.transform.position);
		// 46 frames after the bubble appears its text is partly faded, and its background fades
		// with it.
		Engine.Step(45);
		Assert.InRange(bubble.contentStr.color.a, 0.01f, 0.99f); // fading after its time
		Assert.Equal(bubble.contentStr.color.a, bubble.bubbleBG.color.a);
		// 30 frames more and the bubble is hidden; the next call reuses the same object at full
		// alpha.
		Engine.Step(30);
		Assert.False(bubble.gameObject.activeSelf);
		Hud.bubbleConversationManager.AddBubbleForRole(player, "Again", 300, 1f);
		Assert.True(bubble.isActive);
		Assert.Equal(1f, bubble.contentStr.color.a);
	}

	[Fact]
	public void IconsFallBackToTheEmptyIconAndCountsShowWhatIsShort()
	{
		BootToTitle();
		Sprite gold = new Sprite { name = "icon_gold" }, fire = new Sprite { name = "skill_fire" }, talent = new Sprite { name = "talent_hp" };
		// The new UIUtils is the one UIUtils.instance returns from here on, as the reads of its
		// lists below show.
		Engine.BuildSceneObject<UIUtils>("UIUtils2", u =>
		{
			u.lootIconList = new[] { gold };
			u.skillIconList = new[] { fire };
			u.talentIconList = new[] { talent };
			u.lootBGIconList = new[] { new Sprite(), new Sprite() };
		});
		Sprite none = UIUtils.instance.lootIconNull;
		// Each lookup searches only its own list by sprite name. A name missing from that list,
		// even one in another list, gives lootIconNull.
		Assert.Equal(new[] { gold, none, fire, none, talent, none },
			new[] { UIUtils.GetItemIconSprite("icon_gold"), UIUtils.GetItemIconSprite("skill_fire"), UIUtils.GetSkillIconSprite("skill_fire"),
				UIUtils.GetSkillIconSprite("icon_gold"), UIUtils.GetTalentIconSprite("talent_hp"), UIUtils.GetTalentIconSprite("x") });
		Assert.Same(UIUtils.instance.lootBGIconList[1], UIUtils.GetItemBGIconSprite(1));
		// With two background sprites, index 1 gives the second and the out-of-range index 4 falls
		// back to the first.
		Assert.Same(UIUtils.instance.lootBGIconList[0], UIUtils.GetItemBGIconSprite(4));

		// screen positions: the centre is the canvas' origin, the corner its corner
		Assert.Equal(Vector2.zero, UIUtils.InputPosToScreenPos(new Vector2(960, 540)));
		Assert.Equal(new Vector2(960, 540), UIUtils.InputPosToScreenPosLeftBottom(new Vector2(960, 540)));
		Assert.Equal(new Vector2(1920, 1080), UIUtils.DeviceScreenPosToScreenPos(new Vector2(1920, 1080)));

		// 2 stored against 3 needed shows "2/3" in red. When the count is not shown, the text is
		// white and hidden.
		RuntimeDataManager.resouceItemData.AddResource(1013001, 2);
		UI_LootItemIcon icon = UIUtils.GetLootItem();
		icon.UpdateLootItem(1013001, true, 3);
		Assert.Equal("2/3", icon.storageCountText.text);
		Assert.Equal(Color.red, icon.storageCountText.color);
		icon.UpdateLootItem(1013001, false, 2);
		Assert.Equal(Color.white, icon.storageCountText.color);
		Assert.False(icon.storageCountText.gameObject.activeSelf);
	}

	/// <summary>
	/// Hash 0 for every vector makes the comparer decide by Equals alone.
	/// </summary>
	class Vec3Near : System.Collections.Generic.IEqualityComparer<Vector3>
	{
		public bool Equals(Vector3 a, Vector3 b) { return (a - b).magnitude < 0.01f; }
		public int GetHashCode(Vector3 v) { return 0; }
	}
}
