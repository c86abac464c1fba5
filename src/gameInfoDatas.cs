/*
 * Keeps the shared state of one battle: score, hearts, active items and their timers, display
 * tables and the scoring rules. Awake must run before any scoring, because it fetches and
 * initialises the PointChain and PointSeries components that PointManage2 drives. LoadDatas reads
 * the saved item slots and the chosen target and difficulty, which then set MoveVecSpeed and
 * getMeisanNum; initGameStatus clears per-round state. During play, PointManageTouch tracks
 * whether a touch is in progress, and PointManage turns each split result into base, chain and
 * combo amounts, passing each to PointManage2, which adds it to SlashPoint and displays it.
 */
using UnityEngine;

public class gameInfoDatas : MonoBehaviour {
	public GameObject PrehabPoint;
	public GameObject goPointChain;
	public GameObject goPointSeries;
	public GameObject goOutFire;

	public _GAME_STATUS gameStatus;

	public int MeisanCount;

	public int OutCount;

	public int Heart;
	public int HeartBK;
	public int SlashPoint = 0;
	public int SlashPointBK;
	public float MoveVecSpeed;
	public int difficulty;
	public int targetPrefID;
	public int level;
	public float _DEF_DragMinLength = 5.0f;

	public float _DEF_SearchPoint = 5.0f;
		
	public AudioSounder snd;
		
	/// <summary>
	/// Touch and combo tracking shared by PointManageTouch and PointManage; SeriesSlashTime is
	/// measured in Time.realtimeSinceStartup seconds.
	/// </summary>
	public bool Point_IsTouch;
	public bool Point_IsTouch1st;
	public int Point_Count = 0;
	public float SeriesSlashTime = 0.0f;
	public int SeriesCount = 0;
	
	PointChain cs_PointChain;
	PointSeries cs_PointSeries;
	public void Awake(){
		cs_PointSeries = goPointSeries.GetComponent(typeof(PointSeries)) as PointSeries;
		cs_PointChain = goPointChain.GetComponent(typeof(PointChain)) as PointChain;
		
		cs_PointSeries.init();
		cs_PointChain.init();
	}

	public float Xmax;
	public float Xmin;
	public float Ymax;
	public float Ymin;
	public float XYSlant;
	public float ScreenSlant;
		
	public float[] Xlen;
	public float[] Ylen;
	public float Xcen;
	public float Xmax2;
	public float Xmin2;
	
	public float BomingTime = 0;
	
	public float[] ItemZanTime = new float[11]; // アイテムの残り時間
	public int _ItemStop;

	/// <summary>
	/// -1 marks an empty entry; initGameStatus resets all eleven entries to -1.
	/// </summary>
	public int[] ItemUsingNo = new int[]{ -1,  -1,  -1,  -1,  -1,  -1,  -1,  -1,  -1,  -1,  -1};
	/// <summary>
	/// Three saved item choices, with -1 meaning none; LoadDatas and SaveDatas keep them in
	/// PlayerPrefs.
	/// </summary>
	public int[] ItemSelectSlots = new int[3]{-1,-1,-1};
	public Vector3 BomPos = new Vector3();
	public bool ItemStop;
	public bool ItemSlow;
	public bool ItemHeart;
	public bool ItemSlicebom;
	public bool ItemNobom;
	public bool ItemAllslice;
	public bool ItemExpup;
	public bool ItemRemove;
	public bool ItemExplode;
	public bool ItemSword;
	public bool ItemKunai;
	public int ItemRemoveTime;
	public float BombSafeTime;
	
	/// <summary>
	/// Indexed by item number, in the same order as the cases of setItemFlag and the _Item
	/// constants below.
	/// </summary>
	public string[] _ItemPics = new string[]{
		"item_stop",                                              
		"item_slow",                                              
		"item_heart",                                             
		"item_slicebom",                                          
		"item_nobom",                                             
		"item_allslice",                                          
		"item_expup",                                             
		"item_remove",                                   
		"item_explode",                                  
		"item_sword",                                   
		"item_kunai"
	};
		
	public string _ItemPicNothing = "spacer";
		
	public string[] _ItemInfos = new string[]{
		"止まれ",
		"遅くなれ",
		"命回復",
		"ボムセーフ",
		"ボム少なめ",
		"細切",
		"得点倍",
		"全部切れ",
		"連続爆発",
		"切り裂き延長",
		"苦無飛ばし"
	};
	
	/// <summary>
	/// Durations by item number; items with 0 have no timed duration. For example, entry 3 is
	/// 24*60*60 = 86400 and entry 4 is 60.
	/// </summary>
	public float[] _ItemMaxTime = new float[]{
		10.0f, // "止まれ",
		10.0f, // "遅くなれ",
		0.0f, // "命回復",
		24 * 60 * 60 * 1.0f, // "ボムセーフ",
		1 * 60.0f, // "ボム少なめ",
		10.0f, // "細切",
		30.0f, // "得点倍",
		0.0f, // "全部切れ",
		10.0f, // "連続爆発",
		10.0f, // "切り裂き延長",
		10.0f // "苦無飛ばし"
	};
		
	/// <summary>
	/// Index 0 is an empty placeholder, so the forty-seven names sit at indices 1 to 47.
	/// </summary>
	public string[] _PrefNames = {"",
		"北海道",
		"青森県",                                         
		"岩手県",                                         
		"宮城県",                                         
		"秋田県",                                         
		"山形県",                                         
		"福島県",                                         
		"茨城県",                                         
		"栃木県",                                         
		"群馬県",                                         
		"埼玉県",                                         
		"千葉県",                                         
		"東京都",                                         
		"神奈川県",                                       
		"新潟県",                                         
		"富山県",                                         
		"石川県",                                         
		"福井県",                                         
		"山梨県",                                         
		"長野県",                                         
		"岐阜県",                                         
		"静岡県",                                         
		"愛知県",                                         
		"三重県",                                         
		"滋賀県",                                         
		"京都府",                                         
		"大阪府",                                         
		"兵庫県",                                         
		"奈良県",                                         
		"和歌山県",                                       
		"鳥取県",                                         
		"島根県",                                         
		"岡山県",                                         
		"広島県",                                         
		"山口県",                                         
		"徳島県",                                         
		"香川県",                                         
		"愛媛県",                                         
		"高知県",                                         
		"福岡県",                                         
		"佐賀県",                                         
		"長崎県",                                         
		"熊本県",                                         
		"大分県",                                         
		"宮崎県",                                         
		"鹿児島県",                                       
		"沖縄県"
	};
		
	public int _GageWidth = 80;
	public int _GageHeight = 4;
	public string _GagePic = "item_gauge";
	public string _StarOn = "star_on";
	public string _StarOff = "star_off";
	public string _CheckOn = "clear_chk";
	public string _CheckOff = "clear_bg";
	/// <summary>
	/// Pads the score to nine digits, so 1234 prints as 000001234 after the prefix.
	/// </summary>
	public string _FormatScore = "スコア{0:000000000}";
	
	public float _BombSafeTime = 0.5f;
	
	public float _BomingTime = 3.0f;
	public float _BomAfterTime = 1.35f;

	/// <summary>
	/// Item numbers as used by setItemFlag and the tables; numbering here starts at 1, because 0 is
	/// the ItemStop case.
	/// </summary>
	public int _ItemSlow = 1;
	public int _ItemHeart = 2;
	public int _ItemSlicebom = 3;
	public int _ItemNobom = 4;
	public int _ItemAllslice = 5;
	public int _ItemExpup = 6;
	public int _ItemRemove = 7;
	public int _ItemExplode = 8;
	public int _ItemSword = 9;
	public int _ItemKunai = 10;

	public int _MoneyContinue = 100;
	public string _StrNoMoney = "現在のボーンの数 {0:0}\nボーンが無いのでコンティニューできません。\nボーンを購入しますか？";
	public string _StrContinueOk = "現在のボーンの数 {0:0}\nボーンを100使用して\nコンティニューしますか？";
	
	public enum _GAME_STATUS {
		INIT, 
		START, 
		PLAYING,
		PAUSE,
		GAMEOVER,
		KAKINWAIT_IN_GAMEOVER,
		CLEAR
	}
	
	
	/// <summary>
	/// Resets item flags, timers and slots, the bomb timers, the hearts (to 6) and the touch and
	/// combo tracking. SlashPoint and OutCount are cleared only when is1stGamePlay is true, so a
	/// call with false keeps the running score.
	/// </summary>
	public void initGameStatus(bool is1stGamePlay){
		
		
		// ItemZanTime.Length (11) is also used to index ItemUsingNo, so both arrays must stay the
		// same length.
		for(int i = 0; i < ItemZanTime.Length; i++){
			setItemFlag(i, false);	
			ItemZanTime[i] = 0.0f;
			ItemUsingNo[i] = -1;
		}
		ItemRemoveTime = 0;
		
		BombSafeTime = 0.0f;
		
		BomingTime = 0.0f;
		
		MeisanCount = 0;
		Heart = HeartBK = 6;
		if(is1stGamePlay){
			OutCount = 0;
			SlashPoint = SlashPointBK = 0;
		}
		
		Point_IsTouch = false;
		Point_IsTouch1st = false;
		Point_Count = 0;
		
		SeriesSlashTime = 0.0f;
		SeriesCount = 0;

		
	}
	
	/// <summary>
	/// Maps item numbers 0 to 10 to their bool fields; any other number is ignored.
	/// </summary>
	public void setItemFlag(int itemNo, bool onoff){
		
		switch(itemNo){
		case 0:
			ItemStop = onoff;
				break;
		case 1:
			ItemSlow = onoff;
				break;
		case 2:
			ItemHeart = onoff;
				break;
		case 3:
			ItemSlicebom = onoff;
				break;
		case 4:
			ItemNobom = onoff;
				break;
		case 5:
			ItemAllslice = onoff;
				break;
		case 6:
			ItemExpup = onoff;
				break;
		case 7:
			ItemRemove = onoff;
				break;
		
		case 8:
			ItemExplode = onoff;
				break;
		case 9:
			ItemSword = onoff;
				break;
		case 10:
			ItemKunai = onoff;
				break;
		}
	}
	
	public void LoadDatas(){
		// -1 comes back for a key that was never saved, which means an empty slot.
		ItemSelectSlots[0] = PlayerPrefs.GetInt("Battle_ItemSelectSlot01", -1);
		ItemSelectSlots[1] = PlayerPrefs.GetInt("Battle_ItemSelectSlot02", -1);
		ItemSelectSlots[2] = PlayerPrefs.GetInt("Battle_ItemSelectSlot03", -1);
		
		targetPrefID = MyPrefs.data.targetPrefID;
		difficulty = MyPrefs.data.targetDifficulty;
		 
		// targetPrefID and difficulty index prefsInfo directly, so both must be within its range.
		level = MyPrefs.data.prefsInfo[targetPrefID, difficulty].prefNo;

		MoveVecSpeed = 1.2f;
		// Difficulty 0, 1 and 2 give speeds of 1.2, 1.6 and 2.0; any other value keeps 1.2.
		switch(difficulty){
		case 0:
			MoveVecSpeed = 1.2f;
			break;
		case 1:
			MoveVecSpeed = 1.6f;
			break;
		case 2:
			MoveVecSpeed = 2.0f;
			break;
		}
		
		

		
	}
	public void SaveDatas(){
		PlayerPrefs.SetInt("Battle_ItemSelectSlot01", ItemSelectSlots[0]);
		PlayerPrefs.SetInt("Battle_ItemSelectSlot02", ItemSelectSlots[1]);
		PlayerPrefs.SetInt("Battle_ItemSelectSlot03", ItemSelectSlots[2]);
		
		// Save writes the three keys out now instead of waiting for the application to quit.
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Difficulty 0, 1 and 2 give 4, 6 and 8; any other value gives 1.
	/// </summary>
	public int getMeisanNum(){
		int num = 1;
		
		switch(difficulty){
		case 0:
			num = 4;
			break;
		case 1:
			num = 6;
			break;
		case 2:
			num = 8;
			break;
		}
		
		return num;
	}

	/// <summary>
	/// true marks a touch in progress. On release, Point_Count grows only if PointManage scored
	/// during that touch (which sets Point_IsTouch1st); otherwise the chain resets to 0. For
	/// example, three scoring touches in a row leave Point_Count at 3.
	/// </summary>
	public void PointManageTouch(bool _isTouch){
		Point_IsTouch = _isTouch;
		if(Point_IsTouch){
				Point_IsTouch1st = false;
		}else{
			if(Point_IsTouch1st){
				Point_Count++;
			}else{
				Point_Count = 0;
			}
		}
		
	}
	/// <summary>
	/// Awards the points for one split. Unless the status is SPLIT_AFTERWAITING or isNoComboChain
	/// is set, it first counts combo slashes. Unless isNoComboChain is set, the first scoring split
	/// of a touch earns the chain bonus. The status then picks the base points, and ItemExpup
	/// doubles every amount.
	/// </summary>
	public void PointManage(int splitStatus, Vector3 pos, bool isNoComboChain){
		
		if(splitStatus != Meisan.RET_SPLITSTATUS_SPLIT_AFTERWAITING && !isNoComboChain){
			// A split counts toward the series only if it comes within 0.2 seconds of the series'
			// first split. SeriesSlashTime is not moved here, so the whole series must fit inside
			// that window.
			if(Time.realtimeSinceStartup <= SeriesSlashTime + 0.2f){
				SeriesCount++;
				if(SeriesCount > 1){
					MyDebug.Log("Combo Point=" +Mathf.Min(6400 ,200 * (int)Mathf.Pow(2 , (SeriesCount - 2))) * (ItemExpup ? 2 : 1));
					// Combo points are 200 * 2^(SeriesCount-2), capped at 6400. Counts of 2, 3 and
					// 4 give 200, 400 and 800; a count of 7 or more gives 6400, or 12800 with
					// ItemExpup.
					PointManage2(2, Mathf.Min(6400 ,200 * (int)Mathf.Pow(2 , (SeriesCount - 2))) *(ItemExpup ? 2 : 1), pos);
				}
			}else{
				SeriesSlashTime = Time.realtimeSinceStartup;
				SeriesCount = 1;
			}
		}
		
		if(!Point_IsTouch1st && !isNoComboChain){
			Point_IsTouch1st = true;
			MyDebug.Log("Chain Point=" +Mathf.Min(20 * Point_Count, 200) * (ItemExpup ? 2 : 1));
			// Chain points are 20 per prior scoring touch, capped at 200. A Point_Count of 3 gives
			// 60, and 10 or more gives 200. With Point_Count 0 the amount is 0, and PointManage2
			// skips it.
			PointManage2(1, Mathf.Min(20 * Point_Count, 200) * (ItemExpup ? 2 : 1), pos);
		}
		// Base points are 100 for SPLIT_1, 200 for SPLIT_1_ALLSLICE, 50 for SPLIT_2 and SPLIT_3,
		// and 1 for SPLIT_AFTERWAITING; any other status earns nothing.
		switch(splitStatus){
		case Meisan.RET_SPLITSTATUS_SPLIT_1:
			MyDebug.Log("Split 1 Point=" + 100 * (ItemExpup  ? 2 : 1));
			PointManage2(0, 100 * (ItemExpup  ? 2 : 1), pos);
				break;
		case Meisan.RET_SPLITSTATUS_SPLIT_1_ALLSLICE:
			MyDebug.Log("Split AllSlice( Point=" + 2 * 100 * (ItemExpup  ? 2 : 1));
			PointManage2(0, 2 * 100 * (ItemExpup  ? 2 : 1), pos);
				break;
		case Meisan.RET_SPLITSTATUS_SPLIT_2:
			MyDebug.Log("Split 2 Point=" + 50 * (ItemExpup  ? 2 : 1));
			PointManage2(0, 50 * (ItemExpup  ? 2 : 1), pos);
				break;
		case Meisan.RET_SPLITSTATUS_SPLIT_3:
			MyDebug.Log("Split 3 Point=" + 50 * (ItemExpup  ? 2 : 1));
			PointManage2(0, 50 * (ItemExpup  ? 2 : 1), pos);
				break;
		case Meisan.RET_SPLITSTATUS_SPLIT_AFTERWAITING:
			MyDebug.Log("Split 9 Point=" + 1 * (ItemExpup  ? 2 : 1));
			PointManage2(0, 1 * (ItemExpup  ? 2 : 1), pos);
				break;
		}
		
		
		
	}
	
	/// <summary>
	/// Amounts of zero or less are dropped. Each positive amount is added to SlashPoint. Type 0
	/// spawns a PrehabPoint instance and sends it Init with the amount; type 1 shows Point_Count +
	/// 1 on PointChain; type 2 shows SeriesCount at pos on PointSeries.
	/// </summary>
	private void PointManage2(int type, int p, Vector3 pos){
		if(p>0){
			SlashPoint += p;
				
				switch(type){
				case 0:
					pmGo = Instantiate(PrehabPoint, pos , Quaternion.identity) as GameObject;
					// DontRequireReceiver means no error is logged if the spawned object has no
					// Init method.
					pmGo.SendMessage("Init", p, SendMessageOptions.DontRequireReceiver);
						break;
				case 1:
					cs_PointChain.disp(Point_Count + 1);
						break;
				case 2:
					cs_PointSeries.disp(SeriesCount, pos);
						break;
				}
		}
		
	}
	
	/// <summary>
	/// Shifts the angle back by 90 degrees before wrapping it. For example, 45 becomes -45, then
	/// 315.
	/// </summary>
	public float ChgUnityDeg(float d){
		return ChgDeg(d - 90);
	}
	/// <summary>
	/// Wraps an angle into [0, 360) by adding or removing whole turns; 725 becomes 5.
	/// </summary>
	public float ChgDeg(float d){
		while(d < 0){
			d+= 360.0f;
		}
		while(d >= 360.0f){
			d-=(360.0f);
		}
		return d;	
	}
	
	private float sub;	
	/// <summary>
	/// Returns the signed shortest turn from rot1 to rot2, in the range (-180, 180]. For example,
	/// 350 to 10 gives -340, which is wrapped to 20; 10 to 350 gives 340, which becomes -20.
	/// </summary>
	public float rotateSa(float rot1, float rot2){
		sub = rot2 - rot1;
		// Subtracting floor(sub/360)*360 brings sub into [0, 360) even when sub is negative, which
		// the % operator would not do.
		sub -= Mathf.Floor(sub / 360.0f) * 360.0f;
		if(sub > 180){
			sub -= 360;
		}
		return sub;
	}
	
	/// <summary>
	/// Holds the most recently spawned point popup; only PointManage2 uses it.
	/// </summary>
	private GameObject pmGo;
}
