/*
 * Runs one stage of a touch-slicing game. At start it measures the orthographic view into
 * gameInfoDatas, downloads four models from an asset bundle and then shows the item-selection
 * panel. OnPress and OnDrag store the two latest touch points, and Update turns them into ray or
 * sphere casts that split models through MeisanSplit and react to bombs; active items (explode,
 * kunai, sword) add their own sweeps and effects. gameInfoDatas.gameStatus gates Update: START
 * runs a countdown, a purchase-wait state polls money, and only PLAYING runs hits, item timers,
 * heart display, explosion timing and meisanOutput.Move. Button handlers switch status and panels,
 * and clear or game over store progress in MyPrefs before loading the "Main" scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class controller : MonoBehaviour {
	/// <summary>
	/// Indices into the Particles array, one per effect; the inspector order of Particles must
	/// match these values.
	/// </summary>
	private int _Slash01 = 1;
	private int _Slash02 = 2;
	private int _Bomb    = 3;
	private int _SlashEff= 4;
	private int _Explode = 5;
	private int _Kunai   = 6;

//Inspecter Set
	public Camera Cam;
	/// <summary>
	/// Replaced in Start by the controller_MeisanOutput2 on this same GameObject, so any inspector
	/// assignment is overwritten.
	/// </summary>
	public controller_MeisanOutput2 meisanOutput;
	/// <summary>
	/// Moving it to z 9 is how it is cleared; during a plain slash it follows the background hit
	/// point.
	/// </summary>
	public GameObject touchTrace;
	public UIPanel panel00;
	public UIPanel panel01;
	public UILabel[] panel01ItemLabels;
	public UILabel[] panel01ItemSlotNum;
	public UILabel[] panel01ItemSlotName;
	public UISprite[] panel01ItemSlotPic;
	public UIPanel panel02;
	public UILabel panel02Point;
	public TweenPosition panel02TweenPositionHeart;
	public UISprite panel02Heart01;
	public UISprite panel02Heart02;
	public UISprite panel02Heart03;
	public UISprite[] panel02ItemSlot;
	public UILabel[] panel02ItemNum;
	public UISprite[] panel02ItemPic;
	public UISlider[] panel02ItemGage;
	public UIPanel panel03;
	public UIPanel panel03a;
	public UISprite panel03aSoundOff;
	public UISprite panel03aMusicOff;
	public UIPanel panel03b;
	public UIPanel panel04;
	public UISprite[] panel04Stars;
	public UISprite[] panel04checks;
	public UILabel panel04score;
	public UIPanel panel05;
	public UILabel panel05message;
	public UIPanel panel06;
	public UILabel panel06Label;
	public TextMesh txtMeshPrefName;
	/// <summary>
	/// Effect prefabs, picked by the index fields above and spawned by Instantiate at hit or touch
	/// points.
	/// </summary>
	public GameObject[] Particles;

//Value
	gameInfoDatas gameData;
	/// <summary>
	/// Set by OnDrag once a drag passes the minimum length; Update consumes it and sets it back to
	/// false in the same frame.
	/// </summary>
	bool isSlash;
	/// <summary>
	/// Newest sampled touch point in screen pixels; touchVec2 is the sample before it, so the
	/// current stroke runs from touchVec2 to touchVec1.
	/// </summary>
	Vector3 touchVec1;
	Vector3 touchVec2;
	/// <summary>
	/// True between press and release; the explode and kunai items act every frame while it holds.
	/// </summary>
	bool isClicking;
	int _Heart;
	/// <summary>
	/// Scratch values reused by Update and its helpers. MeisanSplit reads vecAdd for its effect
	/// direction, so it always uses the last direction Update computed, kunai hits included.
	/// </summary>
	GameObject go;
	float uf;
	Ray ray;
	RaycastHit[] hits;
	GameObject obj;
	float vecLen;
	Vector3 vecBase;
	Vector3 vecAdd;
	/// <summary>
	/// degZ1 is the cut angle derived from the stroke direction, and degZ2 is that angle plus 180,
	/// normalised by ChgDeg.
	/// </summary>
	float degZ1;
	float degZ2;
	/// <summary>
	/// Cleared when a bomb goes off, so the delayed explosion sound plays once per explosion.
	/// </summary>
	bool isBombSound;
	Vector3 vecBase2;
	ParticleslashEffect psE;
	kunais kuna;
	Vector3 g3dv;
	Meisan Mei;
	int hitret;
	int imi;
	int cii;
	/// <summary>
	/// Cool-down timers for the item effects; each counts down every playing frame and the effect
	/// fires again once it reaches zero or below.
	/// </summary>
	float ItemExplodeMoveTime;
	float ItemSwordMoveTime;
	float ItemKunaiMoveTime;
	/// <summary>
	/// Start countdown value, lowered at twice real time by GameStartCounting.
	/// </summary>
	float GameStartCountTime;

	/// <summary>
	/// Star results of the current clear, worked out in DispPanel04Sub_SetClearInfo and merged into
	/// the saved stage info.
	/// </summary>
	bool isStar2;
	bool isStar3;

	/// <summary>
	/// Parent names already split during the current sweep. One model is split once per sweep even
	/// when rays hit several of its child colliders or hit it at several sample points.
	/// </summary>
	Dictionary<string, bool> dicName = new Dictionary<string, bool>();

	/// <summary>
	/// Prefs are loaded here, before Start reads target stage, difficulty and sound flags.
	/// </summary>
	private void Awake() {
		Application.targetFrameRate = 60;
		MyPrefs.data.Load();
	}

	private void Start(){
		gameData = GetComponent<gameInfoDatas>();

		MyDebug.Log("Diff="+MyPrefs.data.targetDifficulty+", Pref="+MyPrefs.data.targetPrefID+", Level="+MyPrefs.data.prefsInfo[MyPrefs.data.targetPrefID,MyPrefs.data.targetDifficulty].prefNo);	

		//カメラの座標取得
		gameData.Xmax =  Cam.orthographicSize * ((float)Screen.width / Screen.height);
		gameData.Ymax =  Cam.orthographicSize;
		gameData.Xmin =  gameData.Xmax * -1f;
		gameData.Ymin =  gameData.Ymax * -1f;
		// Xlen[i] and Ylen[i] hold the view size divided by i for i from 2 to 20, and index 0 and
		// 1 both hold the full size. Example: orthographic size 5 on 1920x1080 gives Xmax ≈ 8.89,
		// Xlen[1] ≈ 17.78, Xlen[2] ≈ 8.89 and Xlen[20] ≈ 0.89.
		gameData.Xlen = new float[21];
		gameData.Ylen = new float[21];
		gameData.Xlen[0]= gameData.Xlen[1] = gameData.Xmax - gameData.Xmin;
		gameData.Ylen[0]= gameData.Ylen[1] = gameData.Ymax - gameData.Ymin;
		for(int i=2; i<=20; i++){
			gameData.Xlen[i] = gameData.Xlen[1] / i;
			gameData.Ylen[i] = gameData.Ylen[1] / i;
		}
		// World-space diagonal of the view; ScreenSlant below is the pixel diagonal, e.g.
		// 1920x1080 gives about 2202.9, and it caps the sword sweep loops.
		gameData.XYSlant = Mathf.Sqrt(Mathf.Pow((gameData.Xmax - gameData.Xmin), 2) + Mathf.Pow((gameData.Ymax - gameData.Ymin), 2));
		// Horizontal bounds pulled in by one twentieth of the view width on each side.
		gameData.Xmax2 =  gameData.Xmax - gameData.Xlen[20];
		gameData.Xmin2 =  gameData.Xmin + gameData.Xlen[20];
		gameData.Xcen = (gameData.Xmax + gameData.Xmin) / 2f;
		gameData.ScreenSlant = Mathf.Sqrt(Mathf.Pow(Screen.width,2f) + Mathf.Pow(Screen.height,2f));

		// Data is loaded before status is set to INIT, and meisanOutput gets gameData before Init
		// calls meisanOutput.init.
		gameData.LoadDatas();
		gameData.gameStatus = gameInfoDatas._GAME_STATUS.INIT;

		meisanOutput = GetComponent<controller_MeisanOutput2>();
		meisanOutput.SetGameData(gameData);

		txtMeshPrefName.text = gameData._PrefNames[MyPrefs.data.targetPrefID];
		Init();
		DispPanel00();

//for Debug
		MyDebugInfo();

		// The stage ID goes in as two digits, e.g. 7 becomes "07". Panel00 stays visible until the
		// coroutine finishes or quits.
		StartCoroutine("LoadCoroutine", string.Format("{0:00}", gameData.targetPrefID));
	}

	/// <summary>
	/// Fetches the stage's bundle (cache version 1) and instantiates objects named "obj" + id +
	/// "_01" through "_04". On a download error it saves and returns to the Main scene, so play
	/// never starts without models.
	/// </summary>
	private IEnumerator LoadCoroutine(string pref) {
		MyDebug.Log("LoadCoroutine:" + pref);
		string url = "http://figures.example/meisanFigure/pref" + pref;
		url += ".Android.unity3d";
		using (WWW www = WWW.LoadFromCacheOrDownload(url, 1)) {
			MyDebug.Log("Loading " + url);
		    yield return www;
			MyDebug.Log("Loaded " + url);
			if (www.error != null) {
				MyDebug.Log(www.error);
				ApplicationEnd();
				yield break;
			}
			AssetBundle assetBundle = www.assetBundle;
			GameObject[] gos = new GameObject[4];
			for(int i=0; i<gos.Length; i++){
  			// Each loaded object is instantiated at once, so the bundle can be unloaded afterwards
  			// without losing these copies.
  			gos[i] = (GameObject)Instantiate(assetBundle.Load("obj" + pref + string.Format("_{0:00}",i+1), typeof(GameObject)));
			}
			meisanOutput.PrehabModels = new GameObject[4];
			for(int i=0; i<4; i++){
				meisanOutput.PrehabModels[i] = gos[i];
				// Parked far outside the view until meisanOutput uses them as templates.
				meisanOutput.PrehabModels[i].transform.position = new Vector3(1000, 1000, 1000);
				Meisan m = meisanOutput.PrehabModels[i].AddComponent<Meisan>();
				// MeisanSplitDegs is indexed with targetPrefID - 1, so IDs are one-based; model i
				// takes the pair at 2i and 2i+1, e.g. model 2 gets entries 4 and 5.
				m.split1DegZ = meisanOutput.MeisanSplitDegs[gameData.targetPrefID-1][i*2];
				m.split2DegZ = meisanOutput.MeisanSplitDegs[gameData.targetPrefID-1][i*2+1];
			}
			// Passing false releases the bundle but keeps objects already instantiated from it.
			assetBundle.Unload(false);
			www.Dispose();
			// The item panel, and with it the start button, appears only after all four models are
			// set up.
			DispPanel01();
		}
	}

	/// <summary>
	/// Full reset for a new stage: sound settings come from prefs, and both game data and output
	/// get init(true).
	/// </summary>
	private void Init() {
		gameData.snd.Init(MyPrefs.data.playSE, MyPrefs.data.playBGM);
		gameData.snd.StopMusic();
		gameData.snd.PlayMusic();
		gameData.initGameStatus(true);
		meisanOutput.init(true);

		isSlash = false;		// true:キーを押しながら移動中
		isClicking = false;		// スライスしたかどうか
		touchTrace.transform.position = new Vector3(touchTrace.transform.position.x, touchTrace.transform.position.y, 9f);	// タッチの位置を示す図形のクリア
	}

	/// <summary>
	/// Reset after a paid continue; sound settings are left as they are, and gameData and
	/// meisanOutput get init(false).
	/// </summary>
	private void InitContinue() {
		gameData.snd.StopMusic();
		gameData.snd.PlayMusic();
		gameData.initGameStatus(false);
		meisanOutput.init(false);

		isSlash = false;		// true:キーを押しながら移動中
		isClicking = false;		// スライスしたかどうか
		touchTrace.transform.position = new Vector3(touchTrace.transform.position.x, touchTrace.transform.position.y, 9f);	// タッチの位置を示す図形のクリア
	}

	/// <summary>
	/// On press both points start at the touch position, so the first drag segment begins there.
	/// Release hides the trace and stops the hold-based items.
	/// </summary>
	private void OnPress(bool pressed) {
        if (pressed){
			isClicking = true;
            touchVec1 = touchVec2 = Input.mousePosition;
			gameData.PointManageTouch(true);
        } else {
			touchTrace.transform.position = new Vector3(touchTrace.transform.position.x, touchTrace.transform.position.y, 9f);	// タッチの位置を示す図形のクリア
			isClicking = false;
			gameData.PointManageTouch(false);
        }
	}

	/// <summary>
	/// Distance is measured from touchVec2, the older sample, so small jitter is ignored. Each
	/// accepted move shifts the newest point into touchVec2.
	/// </summary>
	private void OnDrag(Vector2 delta) {
//ドラッグ最小距離以下は処理を行わない
		if (Vector3.Distance(touchVec2, Input.mousePosition) <= gameData._DEF_DragMinLength) return;

		isSlash = true;
		touchVec2 = touchVec1;
		touchVec1 = Input.mousePosition;
	}

	/// <summary>
	/// Runs the whole per-frame loop; each early return stops the later stages for that frame.
	/// </summary>
	private void Update(){
		//BackButton down
		if (Application.platform == RuntimePlatform.Android) {
			// The Android back and home keys act by status: quit from INIT, resume from PAUSE,
			// pause from PLAYING.
			if (Input.GetKeyDown (KeyCode.Home) ||
				Input.GetKeyDown (KeyCode.Escape)) {
				if (gameData.gameStatus == gameInfoDatas._GAME_STATUS.INIT) {
					BtnPush_X_End ();
				} else if (gameData.gameStatus == gameInfoDatas._GAME_STATUS.PAUSE) {
					BtnPush_X_BackGame ();
				} else if (gameData.gameStatus == gameInfoDatas._GAME_STATUS.PLAYING) {
					BtnPush_Pause ();
				}
			}
		}

		// The countdown runs until GameStartCounting reports zero, then the in-game HUD is shown
		// and play starts.
		if (gameData.gameStatus == gameInfoDatas._GAME_STATUS.START) {
			if (GameStartCounting()) {
				DispPanel02();
				gameData.gameStatus = gameInfoDatas._GAME_STATUS.PLAYING;
			}
			return;
		}

		// Waits for a purchase: money is checked every frame, and once it covers the continue cost
		// the status returns to GAMEOVER so the continue button can spend it.
		if (gameData.gameStatus == gameInfoDatas._GAME_STATUS.KAKINWAIT_IN_GAMEOVER) {
			if (MyPrefs.data.money >= gameData._MoneyContinue) {
				gameData.gameStatus = gameInfoDatas._GAME_STATUS.GAMEOVER;
				gameData.snd.PlaySoundKakin();
				panel05message.text = string.Format(gameData._StrContinueOk, MyPrefs.data.money);
			}
			return;
		}

		if (gameData.gameStatus != gameInfoDatas._GAME_STATUS.PLAYING) return; 

//Process ItemExplode
		if (gameData.ItemExplode) {
			ItemExplodeMove();
			if (isClicking) {
				// The cut angle comes from the last drag segment even though the explosion is
				// placed at the held point.
				vecAdd = (touchVec1 - touchVec2).normalized;
				degZ1 = gameData.ChgUnityDeg(gameData.ChgDeg(Mathf.Atan2(vecAdd.y, vecAdd.x) * Mathf.Rad2Deg));
				degZ2 = gameData.ChgDeg(degZ1 + 180f);
				dicName.Clear();
				ItemExplodeMove2(touchVec1);

				//UNITYの座標から実際にスクリーンとの当たり判定を知る
				ray = Cam.ScreenPointToRay(touchVec1);
				// A sphere of radius 1.2 swept 25 units from the touch point catches everything
				// near the finger, not just what lies under it.
				hits = Physics.SphereCastAll(ray, 1.2f, 25f);
				foreach (RaycastHit hit in hits) {
					obj = hit.collider.gameObject;
					if (obj.name == "obj1" || obj.name == "obj2" || obj.name == "obj3" || obj.name == "obj4") {
						if (!dicName.ContainsKey(obj.gameObject.transform.parent.name)) {
							dicName[obj.gameObject.transform.parent.name] = true;
							MeisanSplit(obj, hit.point, degZ1, degZ2, false);
						}
					} else if (obj.tag == "Bomb") {
						// Pushes the bomb away from the touch point, both taken in the bomb's z
						// plane.
						obj.GetComponent<Bomb>().bombFlip((obj.transform.position - get3DVec(touchVec1, obj.transform.position.z)).normalized);
					}
				}
			}
		}

//Process ItemKunai
		if (gameData.ItemKunai) {
			ItemKunaiMove();
			if (isClicking) {
				// Kunai are spawned at world z 5 under the held point, once per cool-down.
				vecBase = get3DVec(touchVec1, 5f);
				ItemKunaiMove2(vecBase);
			}
		}

//Process ItemSword
		if (gameData.ItemSword) {
			ItemSwordMove();
			if (isSlash) {
				// The sword cuts the whole line through the stroke. It first walks back from
				// touchVec2 one pixel at a time until it leaves the screen, then walks forward to
				// the opposite edge.
				vecBase = touchVec2;
				vecAdd = (touchVec1 - touchVec2).normalized;
				degZ1 = gameData.ChgUnityDeg(gameData.ChgDeg(Mathf.Atan2(vecAdd.y, vecAdd.x) * Mathf.Rad2Deg));
				degZ2 = gameData.ChgDeg(degZ1 + 180f);
				dicName.Clear();
				// ScreenSlant caps the walk, so a zero direction (both points equal) ends after
				// that many steps instead of looping forever.
				for (uf=0; uf<gameData.ScreenSlant; uf++) {
					vecBase -= vecAdd;
					if (vecBase.x < 0 || vecBase.x > Screen.width || vecBase.y < 0 || vecBase.y > Screen.height){
						break;
					}
				}
				// The screen edge where the cut starts, kept for the effect drawn when the forward
				// walk exits.
				vecBase2 = vecBase;
		
				// The forward walk casts a ray every _DEF_SearchPoint pixels, and the effect is
				// drawn once it leaves the screen.
				for (uf=0; uf<gameData.ScreenSlant; uf+=gameData._DEF_SearchPoint) {
					vecBase += vecAdd * gameData._DEF_SearchPoint;
					if (vecBase.x < 0 || vecBase.x > Screen.width || vecBase.y < 0 || vecBase.y > Screen.height){
						ItemSwordMove2(vecBase2, vecBase);
						break;
					}

					//UNITYの座標から実際にスクリーンとの当たり判定を知る
					ray = Cam.ScreenPointToRay(vecBase);
					hits = Physics.RaycastAll(ray, 25f);
					foreach (RaycastHit hit in hits) {
						obj = hit.collider.gameObject;
						if (obj.name == "BackGround") {
							continue;
						} else if (obj.name == "obj1" || obj.name == "obj2" || obj.name == "obj3" || obj.name == "obj4") {
							if (dicName.ContainsKey(obj.gameObject.transform.parent.name)) {
								continue;
							}
							dicName[obj.gameObject.transform.parent.name] = true;

							MeisanSplit(obj, hit.point, degZ1, degZ2, true);
						} else if (obj.tag == "Bomb") {
							// Bombs hit by the sword get flipped along the cut direction and do
							// not explode in this path.
							obj.GetComponent<Bomb>().bombFlip2(vecAdd);
						}
					}
				}
			}
		}

		// While any of these items is active, the drag is consumed here, so the plain slash below
		// does not also run.
		if (gameData.ItemExplode || gameData.ItemKunai || gameData.ItemSword) {
			isSlash = false;
		}

//Screen SlashCheck
		if (isSlash) {
			// Samples the stroke every _DEF_SearchPoint pixels, starting one step in. Example:
			// length 50 and step 10 cast at 10, 20, 30, 40 and 50 pixels along it.
			vecLen = Vector3.Distance(touchVec1, touchVec2);
			vecBase = touchVec2;
			vecAdd = (touchVec1 - touchVec2).normalized;
			degZ1 = gameData.ChgUnityDeg(gameData.ChgDeg(Mathf.Atan2(vecAdd.y, vecAdd.x) * Mathf.Rad2Deg));
			degZ2 = gameData.ChgDeg(degZ1 + 180f);
			dicName.Clear();
			for (uf=0; uf<vecLen; uf+=gameData._DEF_SearchPoint) {
				vecBase += vecAdd * gameData._DEF_SearchPoint;
				//UNITYの座標から実際にスクリーンとの当たり判定を知る
				ray = Cam.ScreenPointToRay(vecBase);
				hits = Physics.RaycastAll(ray, 25f);
				foreach (RaycastHit hit in hits) {
					obj = hit.collider.gameObject;
					if (obj.name == "BackGround") {
						// Background hits only move the trace marker; they split nothing.
						touchTrace.transform.position = new Vector3(hit.point.x, hit.point.y, 9f);
					} else if (obj.name == "obj1" || obj.name == "obj2" || obj.name == "obj3" || obj.name == "obj4") {
						if (dicName.ContainsKey(obj.gameObject.transform.parent.name)) {
							continue;
						}
						dicName[obj.gameObject.transform.parent.name] = true;

						MeisanSplit(obj, hit.point, degZ1, degZ2, true);
					} else if (obj.tag == "Bomb") {
						// Bombs are ignored while an explosion is still running. The active
						// slice-bomb item is spent on the first bomb touched.
						if (gameData.BomingTime <= 0) {
							if (gameData.ItemSlicebom){
								//アイテム『スライスボム』が発動している場合爆弾無視はとく
								ClearItem(gameData._ItemSlicebom);
								//有効化時間セット
								gameData.BombSafeTime = gameData._BombSafeTime;
							}
							// Bomb result 0 does nothing and 1 only plays a sound. Result 2 starts
							// an explosion: effect, a miss for the clear rating (OutCount), the
							// explosion timer and its position.
							switch(obj.GetComponent<Bomb>().bomb(vecAdd)) {
							case 0:
							     break;
							case 1:
								 gameData.snd.PlaySoundBombSafe();
							     break;
							case 2:
							     Instantiate(Particles[_Bomb], obj.transform.position, Quaternion.identity);
							    //爆発アウトポイント＋１
						      	gameData.OutCount++;
							    //爆発中にする
							     gameData.BomingTime = gameData._BomingTime;
							    //爆発ポジションセット
							     gameData.BomPos = obj.transform.position;
							    //爆発音を鳴らす
							     gameData.snd.PlaySoundBombSlash();
							     // Rearms the delayed explosion sound played in the countdown
							     // below.
							     isBombSound=false;
							     break;			
							}
						}
					}
				}
			}
		
			// The stroke is handled once; a new drag event is needed to slash again.
			isSlash = false;

		}

		// Item timers run after hit handling, so an item cleared during the slash expires in this
		// same frame.
		ItemMove();

		// HeartBK holds the last shown value. Any change refreshes the sprites, and a drop also
		// plays the shake tween.
		if(gameData.HeartBK != gameData.Heart){
			if (gameData.HeartBK > gameData.Heart){
				// Equal from and to x means the tween has not been set up yet. It is filled in
				// once as a 10-unit shift left from the first heart's current position.
				if(panel02TweenPositionHeart.from.x == panel02TweenPositionHeart.to.x){
					panel02TweenPositionHeart.from.x = panel02Heart01.transform.localPosition.x;
					panel02TweenPositionHeart.to.x = panel02Heart01.transform.localPosition.x - 10f;
					panel02TweenPositionHeart.from.y = panel02TweenPositionHeart.to.y = panel02Heart01.transform.localPosition.y;
					panel02TweenPositionHeart.from.z = panel02TweenPositionHeart.to.z = panel02Heart01.transform.localPosition.z;
				}
				panel02TweenPositionHeart.ResetToBeginning();
				panel02TweenPositionHeart.PlayForward();
			}
			gameData.HeartBK = gameData.Heart;
			DispPanel02Sub_Heart();
		}
		if(gameData.SlashPointBK != gameData.SlashPoint){
			gameData.SlashPointBK = gameData.SlashPoint;
			DispPanel02Sub_Point();
		}
		// The game-over panel itself appears one second later through a coroutine.
		if(gameData.Heart <= 0){
			gameData.gameStatus = gameInfoDatas._GAME_STATUS.GAMEOVER;
			DispPanel05();
			return;
		}

		//爆発中メイサン移動
		if (gameData.BomingTime > 0) {
			// During an explosion the update returns before meisanOutput.Move, so models do not
			// advance.
			gameData.BomingTime -= Time.deltaTime;
			// The explosion sound plays once, when the timer first falls to _BomAfterTime or
			// below.
			if (!isBombSound && gameData.BomingTime <= gameData._BomAfterTime) {
				isBombSound = true;
				gameData.snd.PlaySoundBomb();
			}
			if (gameData.BomingTime <= 0) {
				gameData.BomingTime = 0;
				// An explosion leaves at most one unit: Heart 3 becomes 1, and Heart 1 becomes 0,
				// which ends the game next frame.
				gameData.Heart = (gameData.Heart <= 1) ? 0 : 1;
				meisanOutput.resetInterval();
			}
			return;
		}
		
		// A true result from Move ends the stage as cleared.
		if (meisanOutput.Move()) {
			DispPanel04();
			gameData.gameStatus = gameInfoDatas._GAME_STATUS.CLEAR;
			return;
		}
	}

	//画面の座標３Dに変換
	private Vector3 get3DVec(Vector3 v, float zpoint) {
		// Touch points from Input.mousePosition have z 0; with an orthographic camera x and y do
		// not depend on z, which is then replaced by zpoint.
		g3dv = Cam.ScreenToWorldPoint(v);
		g3dv.z = zpoint;
		return g3dv;
	}

	//スライス処理
	private void MeisanSplit(GameObject o, Vector3 hitPoint, float d1, float d2, bool isParticleSlash) {
		// The hit collider is a child, and the Meisan component sits on its parent.
		Mei = o.transform.parent.gameObject.GetComponent<Meisan>();
		hitret = Mei.Split(d1, d2);
		
		// NOT_SPLIT and INIT give no score and no effect. Any other result scores at the hit point
		// with z flattened to 0.
		switch(hitret){
			case Meisan.RET_SPLITSTATUS_NOT_SPLIT:
			case Meisan.RET_SPLITSTATUS_INIT:	
				break;
			default:
				gameData.PointManage(hitret, new Vector3(hitPoint.x, hitPoint.y, 0), false);
				// Explode and kunai hits pass false and only score; sword and plain slashes also
				// get particles and sound.
				if (!isParticleSlash) break;
				if(hitret != Meisan.RET_SPLITSTATUS_SPLIT_AFTERWAITING){
					Instantiate(Particles[_Slash01], new Vector3(hitPoint.x, hitPoint.y, 8f), Quaternion.identity);
					Instantiate(Particles[_Slash02], new Vector3(hitPoint.x, hitPoint.y, 3f), Quaternion.identity);
				}else{
					Instantiate(Particles[_Slash01], new Vector3(hitPoint.x, hitPoint.y, 8f), Quaternion.identity);
				}
				go = (GameObject)Instantiate(Particles[_SlashEff], Vector3.zero, Quaternion.identity);
				psE = go.GetComponent<ParticleslashEffect>();
				psE.SlashStart(hitPoint, vecAdd);

//Check Item AllSlash 
				if (gameData.ItemAllslice) {
					go = (GameObject)Instantiate(Particles[_SlashEff], Vector3.zero, Quaternion.identity);
					psE = go.GetComponent<ParticleslashEffect>();
					// With the all-slice item, two more cut effects are drawn, turned 60 degrees
					// each way around z from the stroke direction.
					psE.SlashStart(hitPoint, Quaternion.Euler(0, 0, 60f) * vecAdd);
			
					go = (GameObject)Instantiate(Particles[_SlashEff], Vector3.zero, Quaternion.identity);
					psE = go.GetComponent<ParticleslashEffect>();
					psE.SlashStart(hitPoint, Quaternion.Euler(0, 0, -60f) * vecAdd);
				}

				if(hitret == Meisan.RET_SPLITSTATUS_SPLIT_AFTERWAITING){
					gameData.snd.PlaySoundOtedama();
				}else{
					gameData.snd.PlaySoundSlash();
				}
			break;
		}
	}

	//スロットのアイテム使用
	private void ItemUse(int ItemSlotNo, int ItemNo){
		// ItemNo -1 marks an empty slot; an empty slot or no stock gives the refusal sound and
		// uses nothing.
		if (ItemNo == -1 || MyPrefs.data.items[ItemNo] <= 0) {
			gameData.snd.PlaySoundUnOperation();
			return;
		}

		if (ItemNo == gameData._ItemHeart) {
			// Hearts count in units up to 6, with two units per heart sprite. An item adds 2,
			// capped at 6, e.g. 5 becomes 6, and the effect appears at the sprite covering the
			// current value.
			if (gameData.Heart >= 6) {
				gameData.snd.PlaySoundUnOperation();
				return;				//ハートが満タンの場合は何もしない
			}
			switch (gameData.Heart) {
			case 0:
			case 1:
				Instantiate(Particles[_Heart], panel02Heart01.transform.position, Quaternion.identity);
				gameData.Heart = gameData.Heart + 2;
				break;
			case 2:
			case 3:
				Instantiate(Particles[_Heart], panel02Heart02.transform.position, Quaternion.identity);
				gameData.Heart = gameData.Heart + 2;
				break;
			case 4:
			case 5:
				Instantiate(Particles[_Heart], panel02Heart03.transform.position, Quaternion.identity);
				gameData.Heart = Mathf.Min(gameData.Heart + 2, 6);
				break;
			}
			gameData.snd.PlaySoundHeartUse();
		}else if (ItemNo == gameData._ItemRemove){
			// Stamps the current real time in milliseconds, wrapped at 100,000,000 so it fits an
			// int; e.g. 123.4567 s gives 123456.
			gameData.ItemRemoveTime = (int)((Time.realtimeSinceStartup * 1000) % 100000000);
			gameData.snd.PlaySoundAllSlash();
		}else{
			if (ItemNo == gameData._ItemExplode) {
				ItemExplodeInit();
			} else if (ItemNo == gameData._ItemSword) {
				ItemSwordInit();
			} else if (ItemNo == gameData._ItemKunai) {
				ItemKunaiInit();
			}
			gameData.snd.PlaySoundItemUse();
		}
		// Every accepted use spends one item, refreshes the slot's HUD count, and starts that
		// slot's timer at the item's full duration with the gauge full.
		MyPrefs.data.items[ItemNo] --;
		DispPanel02Sub_Item(ItemSlotNo);
		gameData.ItemUsingNo[ItemSlotNo] = ItemNo;
		gameData.ItemZanTime[ItemSlotNo] = gameData._ItemMaxTime[ItemNo];
		gameData.setItemFlag(ItemNo, true);
		panel02ItemGage[ItemSlotNo].value = 1f;
	}

	//各アイテム制御
	private void ItemMove() {
		//爆発防止持ち時間制御
		if(gameData.BombSafeTime > 0f){
			gameData.BombSafeTime -= Time.deltaTime;
		}

		// Slots with ItemUsingNo -1 are idle. For active slots the gauge shows remaining over full
		// time, e.g. 3 s left of 10 gives 0.3; at zero the item flag is cleared and the slot
		// freed.
		for(imi=0; imi<gameData.ItemSelectSlots.Length ; imi++){
			if (gameData.ItemUsingNo[imi] == -1) continue;

			gameData.ItemZanTime[imi] -= Time.deltaTime;
			if(gameData.ItemZanTime[imi] <= 0f){
				gameData.setItemFlag(gameData.ItemUsingNo[imi], false);
				gameData.ItemZanTime[imi] = 0f;
				gameData.ItemUsingNo[imi] = -1;
				panel02ItemGage[imi].value = 0f;
			}else{
				panel02ItemGage[imi].value = gameData.ItemZanTime[imi] / gameData._ItemMaxTime[gameData.ItemUsingNo[imi]];
				panel02ItemGage[imi].ForceUpdate();
			}
		}
	}

	//アイテムの残り時間強制ゼロ
	private void ClearItem(int ItemNo){
		// Only the first slot holding the item is touched. Its time is zeroed, and ItemMove
		// expires it on its next run.
		for(cii=0; cii<gameData.ItemSelectSlots.Length ; cii++){
			if (gameData.ItemUsingNo[cii] == ItemNo) {
				gameData.ItemZanTime[cii] = 0f;
				break;
			}
		}
	}

	//アイテム「爆発」初期設定
	private void ItemExplodeInit() {
		// Starting at zero makes the first effect fire as soon as the player presses.
		ItemExplodeMoveTime = 0f;
	}

	//移動時間制御
	private void ItemExplodeMove() {
		ItemExplodeMoveTime -= Time.deltaTime;
	}

	//爆裂エフェクト発動
	private void ItemExplodeMove2(Vector3 v) {
		// Fires at most once per 0.1 s while held. The timer keeps falling while not held, so a
		// new press fires at once.
		if (ItemExplodeMoveTime <= 0f) {
			v = get3DVec(v, 0);
			Instantiate(Particles[_Explode], v, Quaternion.identity);

			gameData.snd.PlaySoundExplosion();

			ItemExplodeMoveTime = 0.1f;
		}
	}

	//アイテム「スライスソード」初期設定
	private void ItemSwordInit() {
		ItemSwordMoveTime = 0f;
	}

	//移動時間制御
	private void ItemSwordMove() {
		ItemSwordMoveTime -= Time.deltaTime;
	}

	//スライスエフェクト発動
	private void ItemSwordMove2(Vector3 vF, Vector3 vT) {
		// The sword effect spans the full screen line from vF to vT, converted to world space, at
		// most once per 0.1 s.
		if (ItemSwordMoveTime <= 0f) {
			go = (GameObject)Instantiate(Particles[_SlashEff], Vector3.zero, Quaternion.identity);
			psE = go.GetComponent<ParticleslashEffect>();
			psE.SlashStart2(Cam.ScreenToWorldPoint(vF), Cam.ScreenToWorldPoint(vT));

			ItemSwordMoveTime = 0.1f;
		}
	}

	//アイテム「スライスクナイ」初期設定
	private void ItemKunaiInit() {
		ItemKunaiMoveTime = 0f;
	}

	//移動時間制御
	private void ItemKunaiMove() {
		ItemKunaiMoveTime -= Time.deltaTime;
	}

	//一定間隔でクナイを8方向に投げる
	private void ItemKunaiMove2(Vector3 pos) {
		// Every 0.3 s eight kunai go out 45 degrees apart, each given this controller and a
		// direction code; the CallKunai methods below carry the same codes in their names.
		if (ItemKunaiMoveTime <= 0f) {
			go = (GameObject)Instantiate(Particles[_Kunai], pos, Quaternion.Euler(0, 0, 0));
			kuna = go.GetComponent<kunais>();
			kuna.ctrl = this;
			kuna.setMove(gameData, "U");
			go = (GameObject)Instantiate(Particles[_Kunai], pos, Quaternion.Euler(0, 0, 315));
			kuna = go.GetComponent<kunais>();
			kuna.ctrl = this;
			kuna.setMove(gameData, "UR");
			go = (GameObject)Instantiate(Particles[_Kunai], pos, Quaternion.Euler(0, 0, 270));
			kuna = go.GetComponent<kunais>();
			kuna.ctrl = this;
			kuna.setMove(gameData, "R");
			go = (GameObject)Instantiate(Particles[_Kunai], pos, Quaternion.Euler(0, 0, 225));
			kuna = go.GetComponent<kunais>();
			kuna.ctrl = this;
			kuna.setMove(gameData, "DR");
			go = (GameObject)Instantiate(Particles[_Kunai], pos, Quaternion.Euler(0, 0, 180));
			kuna = go.GetComponent<kunais>();
			kuna.ctrl = this;
			kuna.setMove(gameData, "D");
			go = (GameObject)Instantiate(Particles[_Kunai], pos, Quaternion.Euler(0, 0, 135));
			kuna = go.GetComponent<kunais>();
			kuna.ctrl = this;
			kuna.setMove(gameData, "DL");
			go = (GameObject)Instantiate(Particles[_Kunai], pos, Quaternion.Euler(0, 0, 90));
			kuna = go.GetComponent<kunais>();
			kuna.ctrl = this;
			kuna.setMove(gameData, "L");
			go = (GameObject)Instantiate(Particles[_Kunai], pos, Quaternion.Euler(0, 0, 45));
			kuna = go.GetComponent<kunais>();
			kuna.ctrl = this;
			kuna.setMove(gameData, "UL");
			ItemKunaiMoveTime = 0.3f;

			gameData.snd.PlaySoundKunaiShot();
		}
	}

	public void CallKunaiHitU(GameObject o) {
		// Kunai hits use fixed cut angles per direction, each pair 180 apart. The hit point is the
		// object's own position.
		MeisanSplit(o, o.transform.position, 180f, 0f, false);
	}

	public void CallKunaiHitUR(GameObject o) {
		MeisanSplit(o, o.transform.position, 135f, 315f, false);
	}

	public void CallKunaiHitR(GameObject o) {
		MeisanSplit(o, o.transform.position, 90f, 270f, false);
	}

	public void CallKunaiHitDR(GameObject o) {
		MeisanSplit(o, o.transform.position, 45f, 225f, false);
	}

	public void CallKunaiHitD(GameObject o) {
		MeisanSplit(o, o.transform.position, 0f, 180f, false);
	}

	public void CallKunaiHitDL(GameObject o) {
		MeisanSplit(o, o.transform.position, 315f, 135f, false);
	}

	public void CallKunaiHitL(GameObject o) {
		MeisanSplit(o, o.transform.position, 270f, 90f, false);
	}

	public void CallKunaiHitUL(GameObject o) {
		MeisanSplit(o, o.transform.position, 225f, 45f, false);
	}

	public void CallKunaiBombU(GameObject o) {
		// Kunai that reach a bomb push it along their fixed direction instead of exploding it.
		o.GetComponent<Bomb>().bombFlip(Vector3.up);
	}

	public void CallKunaiBombUR(GameObject o) {
		o.GetComponent<Bomb>().bombFlip(Vector3.up + Vector3.right);
	}

	public void CallKunaiBombR(GameObject o) {
		o.GetComponent<Bomb>().bombFlip(Vector3.right);
	}

	public void CallKunaiBombDR(GameObject o) {
		o.GetComponent<Bomb>().bombFlip(Vector3.down + Vector3.right);
	}

	public void CallKunaiBombD(GameObject o) {
		o.GetComponent<Bomb>().bombFlip(Vector3.down);
	}

	public void CallKunaiBombDL(GameObject o) {
		o.GetComponent<Bomb>().bombFlip(Vector3.down + Vector3.left);
	}

	public void CallKunaiBombL(GameObject o) {
		o.GetComponent<Bomb>().bombFlip(Vector3.left);
	}

	public void CallKunaiBombUL(GameObject o) {
		o.GetComponent<Bomb>().bombFlip(Vector3.up + Vector3.left);
	}

	private void ApplicationEnd() {
		// returnType 1 marks a return without a clear, and is saved before the scene change.
		MyPrefs.data.returnType = 1;
		MyPrefs.data.Save();
		Application.LoadLevel("Main");
	}

	private void ApplicationEnd_Clear() {
		// No save here: the clear path has already saved returnType 2 and the score in
		// DispPanel04Sub_SetClearInfo.
		Application.LoadLevel("Main");
	}

	//スタートボタン押された
	public void BtnPush_GameStart() {
		// Slots are compacted and data saved before the countdown, so the HUD slots 0 to 2 have no
		// gaps.
		gameData.snd.PlaySoundButton();
		DispPanel01Sub_ItemSort();
		gameData.SaveDatas();
		gameData.gameStatus = gameInfoDatas._GAME_STATUS.START;
		DispPanel06();
		GameStartCountInit();
	}
	//終了ボタン
	public void BtnPush_X_End() {
		gameData.snd.PlaySoundButton();
		ApplicationEnd();
	}
	//各スロット内容確認ボタン押下処理
	public void BtnPush_ItemSelect01() {
		// Buttons 01 to 11 map to item indices 0 to 10.
		DispPanel01Sub_ItemPush(0);
	}
	public void BtnPush_ItemSelect02() {
		DispPanel01Sub_ItemPush(1);
	}
	public void BtnPush_ItemSelect03() {
		DispPanel01Sub_ItemPush(2);
	}
	public void BtnPush_ItemSelect04() {
		DispPanel01Sub_ItemPush(3);
	}
	public void BtnPush_ItemSelect05() {
		DispPanel01Sub_ItemPush(4);
	}
	public void BtnPush_ItemSelect06() {
		DispPanel01Sub_ItemPush(5);
	}
	public void BtnPush_ItemSelect07() {
		DispPanel01Sub_ItemPush(6);
	}
	public void BtnPush_ItemSelect08() {
		DispPanel01Sub_ItemPush(7);
	}
	public void BtnPush_ItemSelect09() {
		DispPanel01Sub_ItemPush(8);
	}
	public void BtnPush_ItemSelect10() {
		DispPanel01Sub_ItemPush(9);
	}
	public void BtnPush_ItemSelect11() {
		DispPanel01Sub_ItemPush(10);
	}
	//アイテムスロットを外すボタン押下処理
	public void BtnPush_Item01() {
		// Empties one of the three selected slots, which can leave a gap until the game starts.
		DispPanel01Sub_ItemSlotPush(0);
	}
	public void BtnPush_Item02() {
		DispPanel01Sub_ItemSlotPush(1);
	}
	public void BtnPush_Item03() {
		DispPanel01Sub_ItemSlotPush(2);
	}
	//ポーズボタン押下処理
	public void BtnPush_Pause() {
		gameData.snd.PlaySoundButton();
		// Any status other than PLAYING stops the play logic in Update.
		gameData.gameStatus = gameInfoDatas._GAME_STATUS.PAUSE;
		DispPanel03();
	}
	//セロファンバー内アイテム使用ボタン押下処理
	public void BtnPush_ItemUse01() {
		ItemUse(0, gameData.ItemSelectSlots[0]);
	}
	public void BtnPush_ItemUse02() {
		ItemUse(1, gameData.ItemSelectSlots[1]);
	}
	public void BtnPush_ItemUse03() {
		ItemUse(2, gameData.ItemSelectSlots[2]);
	}
	//ポーズ解除ボタン押下処理
	public void BtnPush_X_BackGame() {
		gameData.snd.PlaySoundButton();
		DispPanel02();
		gameData.gameStatus = gameInfoDatas._GAME_STATUS.PLAYING;
	}
	//ポーズ画面SEボタン押下処理
	public void BtnPush_Se() {
		// SoundSwitching returns the new setting, which is stored in prefs and mirrored by the off
		// marker.
		MyPrefs.data.playSE = gameData.snd.SoundSwitching(MyPrefs.data.playSE);
		gameData.snd.PlaySoundButton();
		panel03aSoundOff.gameObject.SetActive(!MyPrefs.data.playSE);
	}
	//ポーズ画面BGMボタン押下処理
	public void BtnPush_Music() {
		MyPrefs.data.playBGM = gameData.snd.MusicSwitching(MyPrefs.data.playBGM);
		gameData.snd.PlaySoundButton();
		panel03aMusicOff.gameObject.SetActive(!MyPrefs.data.playBGM);
	}
	//ポーズ画面HOMEボタン押下処理
	public void BtnPush_BackHome() {
		gameData.snd.PlaySoundButton();
		DispPanel03b();
	}
	//ポーズ画面HOMEのいいえボタン押下処理
	public void BtnPush_BackHomeNo() {
		gameData.snd.PlaySoundButton_No();
		DispPanel03a();
	}
	//ポーズ画面HOMEのはいボタン押下処理
	public void BtnPush_BackHomeYes() {
		gameData.snd.PlaySoundButton_Yes();
		ApplicationEnd();
	}
	//クリア後gameclearボタン押下処理
	public void BtnPush_EndGames() {
		gameData.snd.PlaySoundButton();
		ApplicationEnd_Clear();
	}
	//ゲームオーバー後gameOverボタン押下処理
	public void BtnPush_GameOverEnd() {
		gameData.snd.PlaySoundButton_No();
		ApplicationEnd();
	}
	//ゲームオーバー後ContinueButton押下処理
	public void BtnPush_Continue() {
		// Without enough money the game waits for a purchase, and Update polls the balance. With
		// enough money the cost is deducted and saved, then play resets and returns to item
		// selection.
		if (MyPrefs.data.money < gameData._MoneyContinue) {
			gameData.gameStatus = gameInfoDatas._GAME_STATUS.KAKINWAIT_IN_GAMEOVER;
  			GoogleIAB.purchaseProduct("com.example.meisan.120bones");
  			return;
		} else {
			MyPrefs.data.money -= gameData._MoneyContinue;
			MyPrefs.data.Save();
			gameData.snd.PlaySoundButton_Continue();
			InitContinue();
			DispPanel01();
		}
	}

//Game Start前カウント
	void GameStartCountInit() {
		// Falling at twice real time from 3.99, the label shows 3, 2, 1 for about half a second
		// each, then "START!", and play begins after about 2 s.
		GameStartCountTime = 3.99f;
	}

	bool GameStartCounting()
	{
		GameStartCountTime -= Time.deltaTime * 2f;
		if (GameStartCountTime < 1f){
			panel06Label.text = "START!";
		} else {
			panel06Label.text = ((int)GameStartCountTime).ToString();
		}
		// True once the countdown reaches zero, which tells Update to start play.
		return GameStartCountTime <= 0 ? true : false;
	}

//Panelの表示切替処理
	private void HidePanels() {
		// Most panel changes call this first so only one top panel stays visible.
		panel00.gameObject.SetActive(false);
		panel01.gameObject.SetActive(false);
		panel02.gameObject.SetActive(false);
		panel03.gameObject.SetActive(false);
		panel03a.gameObject.SetActive(false);
		panel03b.gameObject.SetActive(false);
		panel04.gameObject.SetActive(false);
		panel05.gameObject.SetActive(false);
		panel06.gameObject.SetActive(false);
	}

	private void DispPanel00() {
		HidePanels();
		panel00.gameObject.SetActive(true);
	}

	private void DispPanel01() {
		HidePanels();
		// panel01ItemLabels needs at least as many entries as MyPrefs.data.items.
		for (int i = 0; i < MyPrefs.data.items.Count; i++) {
			panel01ItemLabels[i].text = "x" + string.Format("{0:00}",MyPrefs.data.items[i]);
		}

		DispPanel01Sub_Slot(gameData.ItemSelectSlots[0], 0);
		DispPanel01Sub_Slot(gameData.ItemSelectSlots[1], 1);
		DispPanel01Sub_Slot(gameData.ItemSelectSlots[2], 2);

		panel01.gameObject.SetActive(true);
	}

	//各アイテム選択ボタン押したとき
	private void DispPanel01Sub_ItemPush(int no) {
		// Refuses items with no stock or already selected. Otherwise fills the first empty slot,
		// and refuses when all are full.
		if(MyPrefs.data.items[no] <= 0) { 
			gameData.snd.PlaySoundUnOperation();
			return;
		}
		//既に選択済かチェック
		for(int i=0; i<gameData.ItemSelectSlots.Length; i++){
			if(gameData.ItemSelectSlots[i] == no) { 
				gameData.snd.PlaySoundUnOperation();
				return;
			}
		}
		//空スロットチェック
		for(int i=0; i<gameData.ItemSelectSlots.Length; i++){
			if(gameData.ItemSelectSlots[i] == -1) { 
				gameData.snd.PlaySoundItemSet();
				//アイテム移動
				gameData.ItemSelectSlots[i] = no;
				DispPanel01Sub_Slot(gameData.ItemSelectSlots[i], i);
				return;
			}
		}
		gameData.snd.PlaySoundUnOperation();
	}

	//選択済アイテムスロット押したとき
	private void DispPanel01Sub_ItemSlotPush(int slotNo) {
		gameData.snd.PlaySoundItemOut();

		//アイテムクリア
		gameData.ItemSelectSlots[slotNo] = -1;
		DispPanel01Sub_Slot(gameData.ItemSelectSlots[slotNo], slotNo);
	}

	private void DispPanel01Sub_Slot(int itemNo, int slotNo) {
		// Any index outside _ItemPics is shown as an empty slot.
		if (itemNo == -1 || itemNo < 0 || itemNo >= gameData._ItemPics.Length) {
			panel01ItemSlotNum[slotNo].text = string.Empty;
			panel01ItemSlotName[slotNo].text = string.Empty;
			panel01ItemSlotPic[slotNo].spriteName = gameData._ItemPicNothing;
		} else {
			panel01ItemSlotNum[slotNo].text = "x" + string.Format("{0:00}",MyPrefs.data.items[itemNo]);
			panel01ItemSlotName[slotNo].text = gameData._ItemInfos[itemNo];
			panel01ItemSlotPic[slotNo].spriteName = gameData._ItemPics[itemNo];
		}
	}

	//使うアイテムスロットエンプティーを詰める処理
	private void DispPanel01Sub_ItemSort() {
		// Pulls the next filled slot into each empty one while keeping order: [-1, 2, 5] becomes
		// [2, 5, -1], and [-1, -1, 7] becomes [7, -1, -1].
		for (int i = 0; i < gameData.ItemSelectSlots.Length - 1; i++) {
			if (gameData.ItemSelectSlots[i] != -1) continue;
			for (int j = i + 1; j < gameData.ItemSelectSlots.Length; j++) {
				if (gameData.ItemSelectSlots[j] != -1) {
					gameData.ItemSelectSlots[i] = gameData.ItemSelectSlots[j];
					gameData.ItemSelectSlots[j] = -1;	
					break;
				}
			}
		}
	}

	private void DispPanel02() {
		HidePanels();
		DispPanel02Sub_Heart();
		DispPanel02Sub_Point();
		DispPanel02Sub_Item(0);
		DispPanel02Sub_Item(1);
		DispPanel02Sub_Item(2);
		panel02.gameObject.SetActive(true);
	}

	private void DispPanel02Sub_Heart() {
		// Heart 0 to 6 maps onto three sprites, two units each; for Heart 3, the first sprite gets
		// heart2, the second heart1 and the third heart0.
		if (gameData.Heart >= 6) {
			panel02Heart03.spriteName = "heart2";
			panel02Heart02.spriteName = "heart2";
			panel02Heart01.spriteName = "heart2";
		} else if (gameData.Heart >= 5) {
			panel02Heart03.spriteName = "heart1";
			panel02Heart02.spriteName = "heart2";
			panel02Heart01.spriteName = "heart2";
		} else if (gameData.Heart >= 4) {
			panel02Heart03.spriteName = "heart0";
			panel02Heart02.spriteName = "heart2";
			panel02Heart01.spriteName = "heart2";
		} else if (gameData.Heart >= 3) {
			panel02Heart03.spriteName = "heart0";
			panel02Heart02.spriteName = "heart1";
			panel02Heart01.spriteName = "heart2";
		} else if (gameData.Heart >= 2) {
			panel02Heart03.spriteName = "heart0";
			panel02Heart02.spriteName = "heart0";
			panel02Heart01.spriteName = "heart2";
		} else if (gameData.Heart >= 1) {
			panel02Heart03.spriteName = "heart0";
			panel02Heart02.spriteName = "heart0";
			panel02Heart01.spriteName = "heart1";
		} else if (gameData.Heart <= 0) {
			panel02Heart03.spriteName = "heart0";
			panel02Heart02.spriteName = "heart0";
			panel02Heart01.spriteName = "heart0";
		}
	}

	private void DispPanel02Sub_Point() {
		// Zero-padded to ten digits, e.g. 1234 shows as 0000001234.
		panel02Point.text = string.Format("{0:0000000000}",gameData.SlashPoint);
	}

	private void DispPanel02Sub_Item(int slotNo) {
		// Empty slots are hidden. A slot still running an item shows its remaining fraction in the
		// gauge.
		if (gameData.ItemSelectSlots[slotNo] == -1) {
			panel02ItemSlot[slotNo].gameObject.SetActive(false);
			return;
		}
		panel02ItemSlot[slotNo].gameObject.SetActive(true);
		panel02ItemNum[slotNo].text = "x" + string.Format("{0:00}",MyPrefs.data.items[gameData.ItemSelectSlots[slotNo]]);
		panel02ItemPic[slotNo].spriteName = gameData._ItemPics[gameData.ItemSelectSlots[slotNo]];

		if (gameData.ItemUsingNo[slotNo] != -1) {
			panel02ItemGage[slotNo].value = gameData.ItemZanTime[slotNo] / gameData._ItemMaxTime[gameData.ItemUsingNo[slotNo]];
		} else {
			panel02ItemGage[slotNo].value = 0f;
		}
	}

	private void DispPanel03() {
		HidePanels();
		panel03.gameObject.SetActive(true);
		DispPanel03a();
	}

	private void DispPanel03a() {
		panel03b.gameObject.SetActive(false);
		panel03aSoundOff.gameObject.SetActive(!MyPrefs.data.playSE);
		panel03aMusicOff.gameObject.SetActive(!MyPrefs.data.playBGM);
		panel03a.gameObject.SetActive(true);
	}

	private void DispPanel03b() {
		panel03a.gameObject.SetActive(false);
		panel03b.gameObject.SetActive(true);
	}

	private void DispPanel04() {
		HidePanels();
		DispPanel04Sub_SetClearInfo();
		// The tween is reset before play so the clear panel slides in from its start each time.
		TweenPosition tp = panel04.GetComponent<TweenPosition>();
		tp.ResetToBeginning();
		tp.PlayForward();
		panel04.gameObject.SetActive(true);
		gameData.snd.PlaySoundClear();
	}

	private void DispPanel04Sub_SetClearInfo() {
		// The first star is always given on clear. The second needs no explosions (OutCount 0),
		// and the third needs the score to reach the stage estimate.
		panel04Stars[0].spriteName = gameData._StarOn;
		panel04checks[0].spriteName = gameData._CheckOn;
		if (gameData.OutCount == 0) {
			isStar2 = true;
			panel04Stars[1].spriteName = gameData._StarOn;
			panel04checks[1].spriteName = gameData._CheckOn;
		} else {
			isStar2 = false;
			panel04Stars[1].spriteName = gameData._StarOff;
			panel04checks[1].spriteName = gameData._CheckOff;
		}
		if (gameData.SlashPoint >= BattleStageDataManager.getScoreEstimation(gameData.difficulty, gameData.level)) {
			isStar3 = true;
			panel04Stars[2].spriteName = gameData._StarOn;
			panel04checks[2].spriteName = gameData._CheckOn;
		} else {
			isStar3 = false;
			panel04Stars[2].spriteName = gameData._StarOff;
			panel04checks[2].spriteName = gameData._CheckOff;
		}
		panel04score.text = string.Format(gameData._FormatScore,gameData.SlashPoint);

		//コインゲット
		MyPrefs.data.lastClearPref = MyPrefs.data.targetPrefID;
		// Before isGetStar1 is set, the money call gets true, so the first clear of this stage and
		// difficulty earns a different amount.
		if (MyPrefs.data.prefsInfo[MyPrefs.data.targetPrefID, MyPrefs.data.targetDifficulty].isGetStar1) {
			MyPrefs.data.money += (BattleStageDataManager.getClearMoney(MyPrefs.data.targetDifficulty, gameData.level, false));
		} else {
			MyPrefs.data.money += (BattleStageDataManager.getClearMoney(MyPrefs.data.targetDifficulty, gameData.level, true));
		}

		//クリアフラグセット
		MyPrefs.data.prefsInfo[MyPrefs.data.targetPrefID, MyPrefs.data.targetDifficulty].isClear = true;
		MyPrefs.data.prefsInfo[MyPrefs.data.targetPrefID, MyPrefs.data.targetDifficulty].isGetStar1 = true;
		// Saved stars are only ever raised; a weaker replay does not remove them.
		if (!MyPrefs.data.prefsInfo[MyPrefs.data.targetPrefID, MyPrefs.data.targetDifficulty].isGetStar2) {
			MyPrefs.data.prefsInfo[MyPrefs.data.targetPrefID, MyPrefs.data.targetDifficulty].isGetStar2 = isStar2;
		}
		if (!MyPrefs.data.prefsInfo[MyPrefs.data.targetPrefID, MyPrefs.data.targetDifficulty].isGetStar3) {
			MyPrefs.data.prefsInfo[MyPrefs.data.targetPrefID, MyPrefs.data.targetDifficulty].isGetStar3 = isStar3;
		}
		//難易度0のクリアフラグもセット
		MyPrefs.data.prefsInfo[MyPrefs.data.targetPrefID, 0].isClear = true;

		MyPrefs.data.returnType = 2;
		MyPrefs.data.returnScore = gameData.SlashPoint;
		MyPrefs.data.Save();

		// Looks up PostScore only at the root, and skips posting when it is absent.
		GameObject obj = GameObject.Find("/PostScore");
		if (obj != null) {
			PostScore postScore = obj.GetComponent<PostScore>();
			postScore.postScore(gameData.SlashPoint);
		}
	}

	private void DispPanel05() {
		// The game-over panel waits one second so the last frame of play stays visible.
		StartCoroutine ("DispPanel05Sub_WaitSec", 1f);
	}
  	private IEnumerator DispPanel05Sub_WaitSec(float tm) {
    	yield return new WaitForSeconds(tm);

		HidePanels();
		TweenPosition tp = panel05.GetComponent<TweenPosition>();
		tp.ResetToBeginning();
		tp.PlayForward();

		// The message depends on whether current money covers a continue.
		if (MyPrefs.data.money < gameData._MoneyContinue) {
			panel05message.text = string.Format(gameData._StrNoMoney, MyPrefs.data.money);
		} else {
			panel05message.text = string.Format(gameData._StrContinueOk, MyPrefs.data.money);
		}
		panel05.gameObject.SetActive(true);
		gameData.snd.PlaySoundGameOver();
	}

	private void DispPanel06() {
		HidePanels();
		panel06.gameObject.SetActive(true);
	}

	private void MyDebugInfo() {
 		// Logs the measured screen and view sizes from Start for checking the layout on a device.
 		MyDebug.Log("Screen("+Screen.width+","+Screen.height+")[Slant="+gameData.ScreenSlant+"], orth=["+gameData.Xmin+","+gameData.Ymax+"] - ["+gameData.Xmax+","+gameData.Ymin+"] [naname="+gameData.XYSlant+"]");
		MyDebug.Log("X max,min=("+gameData.Xmax+","+gameData.Xmin+",  Y max,min=("+gameData.Ymax+","+gameData.Ymin+")");
		MyDebug.Log("X len[1,2]=("+gameData.Xlen[1]+","+gameData.Xlen[2]+"),  Y len[1,2]=("+gameData.Ylen[1]+","+gameData.Ylen[2]+")");
		MyDebug.Log("X XYSlant="+gameData.XYSlant + ", Xcen="+gameData.Xcen);
	}
}
