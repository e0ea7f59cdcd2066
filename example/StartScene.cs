using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

// The host's part: what the start scene holds, and the hot-update server the game downloads its data from.
public static class StartScene
{
	public const string DataVersion = "01_000_00001";
	public const string LevelVersion = "00_000_00000";

	// Fills a server folder from the data tables: androidVer.txt (app, data and level versions) and the
	// data zip for the storage address, ver.txt for the PlayFab content address. Returns the folder's URL.
	public static string PrepareServer(string serverFolder)
	{
		string apkVersion = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "apkVersion.txt")).Trim();
		string[] ver = DataVersion.Split('_');
		Directory.CreateDirectory(Path.Combine(serverFolder, ver[0] + "_" + ver[1]));
		File.WriteAllText(Path.Combine(serverFolder, "androidVer.txt"), apkVersion + "\n" + DataVersion + "\n" + LevelVersion);
		File.WriteAllText(Path.Combine(serverFolder, "ver.txt"), DataVersion + "\n" + LevelVersion);

		string tables = Path.Combine(System.AppContext.BaseDirectory, "data", "StaticDataTXT");
		using (ZipOutputStream zip = new ZipOutputStream(File.Create(Path.Combine(serverFolder, ver[0] + "_" + ver[1], "excelData_" + ver[2] + ".zip"))))
		{
			foreach (string file in Directory.GetFiles(tables))
			{
				zip.PutNextEntry(new ZipEntry("StaticDataTXT/" + Path.GetFileName(file)));
				byte[] bytes = File.ReadAllBytes(file);
				zip.Write(bytes, 0, bytes.Length);
			}
		}
		return new System.Uri(Path.GetFullPath(serverFolder) + "/").AbsoluteUri;
	}

	// Builds the start scene's objects, with the hot-update panel pointed at the server.
	public static void Build(string addressPrefix)
	{
		// roles, active objects and zones are made by the game at run time: no scene field is wired to a new one.
		Engine.RuntimeMadeTypes.Add(typeof(CombatRole));
		Engine.RuntimeMadeTypes.Add(typeof(ActiveObject_Base));
		Engine.RuntimeMadeTypes.Add(typeof(CombatField_Zones));

		HoldPrefabValues();

		Engine.BuildSceneObject<Camera>("Main Camera").tag = "MainCamera";
		Engine.BuildSceneObject<LogCather>("LogCather");
		Engine.BuildSceneObject<GameStarter>("GameStarter");
		UIManager ui = Engine.BuildSceneObject<UIManager>("UIManager", HoldPanelContents);
		HotUpdate_AliYun hotUpdate = ui.hotUpdatePanel.gameObject.AddComponent<HotUpdate_AliYun>();
		hotUpdate.addressPrefix = addressPrefix;
		Engine.BuildSceneObject<HotUpdate>("HotUpdate");
		Engine.BuildSceneObject<MultiPlay_Logic>("MultiPlay_Logic");
		Engine.BuildSceneObject<BGMManager>("BGMManager");
		Engine.BuildSceneObject<ADInit>("ADInit");
		// the project's PlayFab title and Vungle app: settings, as the project settings and the scene hold them.
		PlayFab.PlayFabSettings.TitleId = System.Environment.GetEnvironmentVariable("PLAYFAB_TITLE_ID") ?? "LOCAL";
		Engine.BuildSceneObject<VungleInit>("VungleInit").appId = System.Environment.GetEnvironmentVariable("VUNGLE_APP_ID") ?? "LOCAL";
		// the skill icons, named as the skill table's icons (blank: the art is not part of this project).
		UIUtils uiUtils = Engine.BuildSceneObject<UIUtils>("UIUtils", u => u.skillIconList = new[] { Resources.Load<Sprite>("UI/SkillIcon/skill_slash"), Resources.Load<Sprite>("UI/SkillIcon/skill_arrow") });
		uiUtils.lootBGIconList = new Sprite[5];
		for (int i = 0; i < uiUtils.lootBGIconList.Length; i++)
		{
			uiUtils.lootBGIconList[i] = Resources.Load<Sprite>("UI/LootBG_" + i);
		}
	}

	// Values the prefabs hold that the plain prefab files cannot: the combat camera's view size and follow speed and its
	// main camera tag (a level's Camera.main: the floating texts are placed through it), the weapon and armour each NPC wears,
	// the human rig (one Spine skeleton file, starting in its base skin) of the player and those NPCs.
	static void HoldPrefabValues()
	{
		CameraManager camera = Resources.Load<GameObject>("PlayerKit").GetComponentInChildren<CameraManager>(true);
		camera.fov = 5f;
		camera.speed = 5f;
		camera.combatCamera.tag = "MainCamera";
		SkeletonDataAsset rig = ScriptableObject.CreateInstance<SkeletonDataAsset>();
		rig.skeletonJSON = new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Spine", "Player.json")));
		HoldRig(Resources.Load<GameObject>("Player"), rig);
		foreach (string npc in new[] { "Donate", "EquipUpgrade", "Language", "MonsterLib", "MultiPlay", "RentPet", "Talent" })
		{
			GameObject prefab = Resources.Load<GameObject>("AcitveObject/ActiveObject_" + npc);
			ActiveObject_PlayerSkin skin = prefab.GetComponentInChildren<ActiveObject_PlayerSkin>(true);
			skin.wpnId = 1018001;
			skin.armorId = 1018003;
			HoldRig(prefab, rig);
		}
	}

	static void HoldRig(GameObject prefab, SkeletonDataAsset rig)
	{
		SkeletonAnimation model = prefab.GetComponentInChildren<SkeletonAnimation>(true);
		model.skeletonDataAsset = rig;
		model.initialSkinName = "base";
	}

	// What the UI scene holds beyond single references: the slots and stars of the input panel, its keys (the actions they send, the pick key hidden), the active hint's name in its panel.
	static void HoldPanelContents(UIManager ui)
	{
		UI_Controller_Input input = ui.combatfieldPanel.inputPanel;
		input.item01IconList = Slots(input.transform, "Item01_", 4);
		input.item02IconList = Slots(input.transform, "Item02_", 4);
		input.starList.AddRange(Slots(input.starGO.transform, "Star", 3, 1));
		Engine.AddSceneComponent<UI_Controller_Input_Key>(input.hpBottleGameobject).keyValue = PlayerInput.HPBOTTLE_ORDER;
		Engine.AddSceneComponent<UI_Controller_Input_Key>(input.pickBTN).keyValue = CombatField_Zones.PICK_ORDER;
		input.pickBTN.SetActive(false);
		input.mainBTNKey.keyValue = "ACTION_ATTACK";
		input.action2BTNKey.keyValue = "ACTION_SKILL";
		Engine.AddSceneComponent<Image>(input.mainBTNKey.gameObject);
		Engine.AddSceneComponent<Image>(input.action2BTNKey.gameObject);
		input.activeObjName.transform.SetParent(input.activeObjectPanel.transform, false);
		foreach (string hint in new[] { "move", "attack" })
		{
			Child(Child(input.tutorial_move_attack.transform, hint), "text").gameObject.AddComponent<Text>();
		}
		input.tutorial_move_attack.SetActive(false);
		ui.combatfieldPanel.resourceGatherPrefabPath = "UI/ResourceGather";
		// the floating texts pop for a second, then their animation calls them back to be recycled.
		UI_CombatField hud = ui.combatfieldPanel;
		foreach (UI_DamageTxt txt in new[] { hud.dmgTxtPrefab, hud.critdmgTxtPrefab, hud.goldTxtPrefab, hud.soulTxtPrefab, hud.resistTxtPrefab })
		{
			txt.aniController = PopAnimator(txt);
		}
		hud.lootTxtPrefab.aniController = PopAnimator(hud.lootTxtPrefab);
		Child(ui.combatfieldPanel.transform, "playerGroupRoot");
		Child(ui.combatfieldPanel.transform, "bossGroupRoot");

		// the passive upgrade panel: the stars of a passive, each in its frame; the confirm window starts closed.
		UI_PassiveUpgradePanel passives = ui.passiveUpgradePanel;
		foreach (UI_PassiveUpgrade_Item item in new[] { passives.passiveItemPrefab, passives.upgradeConfirmItem })
		{
			item.passiveStarList.AddRange(Slots(item.startGO.transform, "Star", 5, 1));
		}
		passives.passiveUpgradeConfirmPanel.SetActive(false);

		// the talent icons and the donate products are buttons.
		Engine.AddSceneComponent<Button>(ui.talentPanel.talentIconPrefab.gameObject);
		Engine.AddSceneComponent<Button>(ui.donatePanel.productItemPrefab.gameObject);

		// the log view: a content area holding the template line, an image with its text.
		Transform content = Child(ui.logShowPanel.transform, "Content");
		ui.logTextPrefab.transform.SetParent(content, false);
		ui.logTextPrefab.AddComponent<Image>();
		Child(ui.logTextPrefab.transform, "Text").gameObject.AddComponent<Text>();
		// the pause screen's log view, held the same way.
		UI_Pause pause = ui.pasuePanel;
		pause.logTextPrefab.transform.SetParent(Child(pause.logPanel.transform, "Content"), false);
		pause.logTextPrefab.AddComponent<Image>();
		Child(pause.logTextPrefab.transform, "Text").gameObject.AddComponent<Text>();
	}

	static Animator PopAnimator(Component txt)
	{
		Animator animator = txt.gameObject.AddComponent<Animator>();
		animator.runtimeAnimatorController = new RuntimeAnimatorController();
		animator.runtimeAnimatorController.animationClips = System.Array.ConvertAll(new[] { "Normal", "Element_Left", "Element_Right" }, pop => new AnimationClip
		{
			name = "UI_DamageTxt_Pop_" + pop,
			length = 1f,
			events = new[] { new AnimationEvent { time = 1f, functionName = "OnAniCallback_RecycleSelf" } },
		});
		return animator;
	}

	static Transform Child(Transform parent, string name)
	{
		Transform child = new GameObject(name, typeof(RectTransform)).transform;
		child.SetParent(parent, false);
		return child;
	}

	// count images, each nested depth objects below its slot.
	static Image[] Slots(Transform parent, string name, int count, int depth = 2)
	{
		Image[] images = new Image[count];
		for (int i = 0; i < count; i++)
		{
			Transform holder = parent;
			for (int d = 0; d < depth; d++)
			{
				Transform slot = new GameObject(d == 0 ? name + i : "Frame").transform;
				slot.SetParent(holder, false);
				holder = slot;
			}
			images[i] = new GameObject("Image", typeof(Image)).GetComponent<Image>();
			images[i].transform.SetParent(holder, false);
		}
		return images;
	}
}
