// The game scene: only what controller, gameInfoDatas, controller_MeisanOutput2, AudioSounder and the effect scripts
// look up or bind, and the prefabs that their Inspector fields hold. The camera shows 17.75 by 10 units.
using UnityEngine;

public static class GameScene
{
	/// <summary>
	/// Program.Register finds this method by reflection, because every type with a public static
	/// Register is invoked; Build then runs when the scene named "game" is loaded.
	/// </summary>
	public static void Register() { Engine.RegisterScene("game", Build); }

	static void Build()
	{
		GameObject cam = Make.Obj("Main Camera", null, 0, 0, -10);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographicSize = 5f;

		// controller, gameInfoDatas and controller_MeisanOutput2 share this one object, and the
		// same object is handed to inputController below as its fallThroughGameObject.
		GameObject ctrlGO = Make.Obj("Controller");
		controller ctrl = ctrlGO.AddComponent<controller>();
		gameInfoDatas data = ctrlGO.AddComponent<gameInfoDatas>();
		controller_MeisanOutput2 output = ctrlGO.AddComponent<controller_MeisanOutput2>();
		ctrlGO.AddComponent<GoogleIABEventListener>();
		ctrl.Cam = cam.GetComponent<Camera>();

		// The background sits at z 10, the far end of the depth range used here; TouchTrace at 9
		// and PrefName at 8 lie in front of it, nearer the camera at z -10.
		GameObject bg = Make.Obj("BackGround", null, 0, 0, 10);
		bg.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 0.1f);
		bg.AddComponent<chgScreenSize>();
		Make.Obj("InputController").AddComponent<inputController>().fallThroughGameObject = ctrlGO;
		Make.Obj("FPS").AddComponent<_DebugFPS>().gameObject.AddComponent<GUIText>();
		ctrl.touchTrace = Make.Obj("TouchTrace", null, 0, 0, 9);
		output.MeisanParent = Make.Obj("MeisanParent");

		GameObject prefName = Make.Obj("PrefName", null, 0, 3, 8);
		ctrl.txtMeshPrefName = prefName.AddComponent<TextMesh>();
		prefName.AddComponent<MeshRenderer>();
		prefName.AddComponent<Bg3DText>().sd = new Shader("Transparent/Diffuse");

		data.goPointChain = Make.Obj("PointChain");
		// The TextMesh sits on the same object as PointChain and is bound to its myTxt, and
		// PointSeries gets its TextMesh the same way.
		data.goPointChain.AddComponent<PointChain>().myTxt = data.goPointChain.AddComponent<TextMesh>();
		data.goPointSeries = Make.Obj("PointSeries");
		data.goPointSeries.AddComponent<PointSeries>().myTxt = data.goPointSeries.AddComponent<TextMesh>();
		GameObject sndGO = Make.Obj("AudioSounder");
		data.snd = sndGO.AddComponent<AudioSounder>();
		// Three AudioSources share the sound object; Make.Clips then gives every public AudioClip
		// field of AudioSounder a blank clip named after that field.
		data.snd.audios = new AudioSource[] { sndGO.AddComponent<AudioSource>(), sndGO.AddComponent<AudioSource>(), sndGO.AddComponent<AudioSource>() };
		Make.Clips(data.snd);

		GameObject point = Make.Obj("PointPopup");
		point.AddComponent<particlePointFukidashi>().txtmesh = point.AddComponent<TextMesh>();
		// Prefab registers the object with Engine.MakePrefab and returns that same object, so the
		// Inspector field holds the object that was built here.
		data.PrehabPoint = Prefab(point);
		GameObject heartBreak = Make.Obj("HeartBreak");
		particleHeartBreak hb = heartBreak.AddComponent<particleHeartBreak>();
		// h1 and h2 are children of HeartBreak, so they are registered as part of the prefab made
		// from it.
		hb.h1 = Make.Obj("h1", heartBreak);
		hb.h2 = Make.Obj("h2", heartBreak);
		data.goOutFire = Prefab(heartBreak);
		GameObject bomb = Make.Obj("Bomb");
		bomb.tag = "Bomb";
		bomb.AddComponent<Bomb>();
		bomb.AddComponent<BoxCollider>();
		bomb.AddComponent<MeshRenderer>();
		output.PrehabBom = Prefab(bomb);

		// The seven effects are placed by index (0 HeartEffect, 1 Slash1, 2 Slash2, 3 BombEffect,
		// 4 SlashEffect, 5 Explosion, 6 Kunai), so reordering these lines changes which effect
		// each index gives.
		ctrl.Particles = new GameObject[7];
		ctrl.Particles[0] = Effect("HeartEffect", 1f);
		ctrl.Particles[1] = Effect("Slash1", 0.5f);
		ctrl.Particles[2] = Effect("Slash2", 0.5f);
		ctrl.Particles[3] = Effect("BombEffect", 1f);
		GameObject slashEffect = Make.Obj("SlashEffect");
		slashEffect.AddComponent<ParticleslashEffect>();
		slashEffect.AddComponent<TrailRenderer>();
		ctrl.Particles[4] = Prefab(slashEffect);
		ctrl.Particles[5] = Effect("Explosion", 1f);
		GameObject kunai = Make.Obj("Kunai");
		kunai.AddComponent<kunais>();
		kunai.AddComponent<Rigidbody>();
		// The kunai's collider is thin in x and y but 10 units deep along z.
		kunai.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 10f);
		ctrl.Particles[6] = Prefab(kunai);

		GameObject ui = Make.UIRoot();
		ctrl.panel00 = Panel("Panel00", ui);
		Make.Label("Loading", ctrl.panel00.gameObject, "Loading...");

		ctrl.panel01 = Panel("Panel01", ui);
		ctrl.panel01ItemLabels = new UILabel[11];
		// Names are numbered from 1 with two digits: i = 0 gives ItemCount01, i = 10 gives
		// ItemCount11.
		for (int i = 0; i < 11; i++) ctrl.panel01ItemLabels[i] = Make.Label("ItemCount" + (i + 1).ToString("00"), ctrl.panel01.gameObject);
		ctrl.panel01ItemSlotNum = new UILabel[3];
		ctrl.panel01ItemSlotName = new UILabel[3];
		ctrl.panel01ItemSlotPic = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			// Each slot repeats the child names Num, Name and Pic, so only the parent Slot1 to
			// Slot3 tells them apart.
			GameObject slot = Make.Obj("Slot" + (i + 1), ctrl.panel01.gameObject);
			ctrl.panel01ItemSlotNum[i] = Make.Label("Num", slot);
			ctrl.panel01ItemSlotName[i] = Make.Label("Name", slot);
			ctrl.panel01ItemSlotPic[i] = Make.Sprite("Pic", slot);
		}

		ctrl.panel02 = Panel("Panel02", ui);
		GameObject p2 = ctrl.panel02.gameObject;
		ctrl.panel02Point = Make.Label("Point", p2);
		GameObject hearts = Make.Obj("Hearts", p2);
		ctrl.panel02Heart01 = Make.Sprite("Heart01", hearts);
		ctrl.panel02Heart02 = Make.Sprite("Heart02", hearts);
		ctrl.panel02Heart03 = Make.Sprite("Heart03", hearts);
		// Only Heart01 carries the tween; it starts disabled so it does not run until something
		// enables it.
		ctrl.panel02TweenPositionHeart = ctrl.panel02Heart01.gameObject.AddComponent<TweenPosition>();
		ctrl.panel02TweenPositionHeart.enabled = false;
		ctrl.panel02ItemSlot = new UISprite[3];
		ctrl.panel02ItemNum = new UILabel[3];
		ctrl.panel02ItemPic = new UISprite[3];
		ctrl.panel02ItemGage = new UISlider[3];
		for (int i = 0; i < 3; i++)
		{
			ctrl.panel02ItemSlot[i] = Make.Sprite("ItemSlot" + (i + 1), p2);
			GameObject slot = ctrl.panel02ItemSlot[i].gameObject;
			ctrl.panel02ItemNum[i] = Make.Label("Num", slot);
			ctrl.panel02ItemPic[i] = Make.Sprite("Pic", slot);
			ctrl.panel02ItemGage[i] = Make.Obj("Gage", slot).AddComponent<UISlider>();
		}

		ctrl.panel03 = Panel("Panel03", ui);
		Make.Label("Pause", ctrl.panel03.gameObject, "PAUSE");
		ctrl.panel03a = Panel("Panel03a", ui);
		ctrl.panel03aSoundOff = Make.Sprite("SoundOff", ctrl.panel03a.gameObject, "se_off");
		ctrl.panel03aMusicOff = Make.Sprite("MusicOff", ctrl.panel03a.gameObject, "music_off");
		ctrl.panel03b = Panel("Panel03b", ui);
		Make.Label("BackHome", ctrl.panel03b.gameObject, "ホームに戻りますか？");

		ctrl.panel04 = Panel("Panel04", ui);
		// Panels 04 and 05 each carry a TweenPosition that starts disabled, like the heart's.
		ctrl.panel04.gameObject.AddComponent<TweenPosition>().enabled = false;
		ctrl.panel04Stars = new UISprite[3];
		ctrl.panel04checks = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			ctrl.panel04Stars[i] = Make.Sprite("Star" + (i + 1), ctrl.panel04.gameObject);
			ctrl.panel04checks[i] = Make.Sprite("Check" + (i + 1), ctrl.panel04.gameObject);
		}
		ctrl.panel04score = Make.Label("Score", ctrl.panel04.gameObject);

		ctrl.panel05 = Panel("Panel05", ui);
		ctrl.panel05.gameObject.AddComponent<TweenPosition>().enabled = false;
		ctrl.panel05message = Make.Label("Message", ctrl.panel05.gameObject);
		ctrl.panel06 = Panel("Panel06", ui);
		ctrl.panel06Label = Make.Label("Count", ctrl.panel06.gameObject);
	}

	static UIPanel Panel(string name, GameObject parent)
	{
		return Make.Obj(name, parent).AddComponent<UIPanel>();
	}

	static GameObject Prefab(GameObject go)
	{
		Engine.MakePrefab(go);
		return go;
	}

	/// <summary>
	/// Each effect carries ParticleDestroy with the endTime given here (1 or 0.5) and is registered
	/// as a prefab through Prefab.
	/// </summary>
	static GameObject Effect(string name, float endTime)
	{
		GameObject go = Make.Obj(name);
		go.AddComponent<ParticleDestroy>().endTime = endTime;
		return Prefab(go);
	}
}
