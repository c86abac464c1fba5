/*
 * Holds the saved game state in one shared instance reached through MyPrefs.data and maps each
 * saved field to a PlayerPrefs key starting with keyPrefix. Load swaps in a fresh instance and
 * fills it from PlayerPrefs, using a per-key default when a key is absent. Save writes the shared
 * instance back field by field and then flushes. Bools are stored as 1 or 0, items as one int per
 * slot, and prefsInfo as six keys per cell of a 47 by 3 grid. Load and Save must name identical
 * keys, so a key added to one must also be added to the other.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyPrefs {
	
	private static string keyPrefix = "pref_";
	/// <summary>
	/// This is the number of item slots: items uses keys 0 to itemCount-1, and Save and Load loop
	/// over the same range.
	/// </summary>
	private static int itemCount = 11;

	public bool isLoaded;
	public bool isReady;
	
	public string userID;
	public string nickName;
	
	public int ownPref;
	public int money;
	
	public int howManyLoginDays;
	public string lastLoginDateTimeStr;

	public int stamina;
	public string lastGainStaminaDateTimeStr;
	
	public int lastClearPref;
	
	public bool playBGM;
	public bool playSE;
	
	public bool isIntroCodeDone;
	
	public string usedCampaignCodes;
	
	public Dictionary<int,int> items;
	/// <summary>
	/// One cell of progress; its fields start as 0 or false until Load fills them.
	/// </summary>
	public class PrefInfo {
		public int prefNo;
		public bool isClear;
		public bool isEnableQuest;
		public bool isGetStar1;
		public bool isGetStar2;
		public bool isGetStar3;
	}
	/// <summary>
	/// The array is sized 48 by 3, but only rows 1 to 47 are filled, so row 0 holds nulls and any
	/// member access through it throws NullReferenceException.
	/// </summary>
	public PrefInfo[,] prefsInfo;
	
	public int targetPrefID;
	public int targetDifficulty;
	public bool targetAlreadyClear;

    public int returnType;

    public int returnScore;

	public bool showHelpFirst;
	
	public bool showEnding1;
	public bool showEnding2;
	
	public bool buyBorn;
	
	public float cameraZoom;

	/// <summary>
	/// The constructor is private, so instances come only from the data getter or Load. Only
	/// playBGM and playSE get non-default values here; fields that Load defaults otherwise, such as
	/// showHelpFirst or stamina, stay false or 0 until Load runs.
	/// </summary>
	private MyPrefs () {
		playBGM = true;
		playSE = true;
		
		items = new Dictionary<int, int>();
		for(int i=0; i<itemCount; i++) {
			items[i] = 0;
		}
		
		prefsInfo = new PrefInfo[48,3];
		for(int i=1; i <= 47; i++) {
			for(int j=0; j<3; j++) {
				prefsInfo[i, j] = new PrefInfo();
			}
		}
	}
	
	private static MyPrefs _data = null;

	/// <summary>
	/// The getter creates the instance on first read, so it never returns null; assigning null
	/// makes the next read build a fresh default instance.
	/// </summary>
	public static MyPrefs data {
		get {
			if (_data == null) {
				_data = new MyPrefs();
			}
			return _data;
		}
		set {
			_data = value;
		}
	}
	
	/// <summary>
	/// Clears every PlayerPrefs key of the app, not only those with keyPrefix. The in-memory data
	/// is left unchanged, so a later Save writes all of it back.
	/// </summary>
	public void DeleteAll () {
		MyDebug.Log("DeleteAll !!");
		PlayerPrefs.DeleteAll();
	}
	
	/// <summary>
	/// Reads from the static data rather than from this, so it saves the shared instance whichever
	/// instance it is called on.
	/// </summary>
	public void Save () {
		PlayerPrefs.SetInt(keyPrefix + "isLoaded", data.isLoaded?1:0);
		PlayerPrefs.SetInt(keyPrefix + "isReady", data.isReady?1:0);
		
		PlayerPrefs.SetString(keyPrefix + "userID", data.userID);
		PlayerPrefs.SetString(keyPrefix + "nickName", data.nickName);

		PlayerPrefs.SetInt(keyPrefix + "ownPref", data.ownPref);
		PlayerPrefs.SetInt(keyPrefix + "money", data.money);
		
		
		PlayerPrefs.SetInt(keyPrefix + "howManyLoginDays", data.howManyLoginDays);
		PlayerPrefs.SetString(keyPrefix + "lastLoginDateTimeStr", data.lastLoginDateTimeStr);
		
		PlayerPrefs.SetInt(keyPrefix + "stamina", data.stamina);
		PlayerPrefs.SetString(keyPrefix + "lastGainStaminaDateTimeStr", data.lastGainStaminaDateTimeStr);
		
		PlayerPrefs.SetInt(keyPrefix + "lastClearPref", data.lastClearPref);
		
		PlayerPrefs.SetInt(keyPrefix + "playBGM", data.playBGM?1:0);
		PlayerPrefs.SetInt(keyPrefix + "playSE", data.playSE?1:0);
		
		PlayerPrefs.SetInt(keyPrefix + "isIntroCodeDone", data.isIntroCodeDone?1:0);
		
		PlayerPrefs.SetString(keyPrefix + "usedCampaignCodes", data.usedCampaignCodes);
		
		for(int i=0; i<itemCount; i++) {
			// Indexes items directly, so each slot from 0 to itemCount-1 must still be in the
			// dictionary, or this throws KeyNotFoundException.
			PlayerPrefs.SetInt(keyPrefix + "items_"+i, data.items[i]);
		}
		for(int i=1; i <= 47; i++) {
			for(int j=0; j<3; j++) {
				// Key example: i = 13 and j = 2 give pref_pref_13_2_isClear, because the loop adds
				// its own pref_ after keyPrefix.
				PlayerPrefs.SetInt(keyPrefix + "pref_" + i + "_" + j + "_prefNo", data.prefsInfo[i, j].prefNo);
				PlayerPrefs.SetInt(keyPrefix + "pref_" + i + "_" + j + "_isClear", data.prefsInfo[i, j].isClear?1:0);
				PlayerPrefs.SetInt(keyPrefix + "pref_" + i + "_" + j + "_isEnableQuest", data.prefsInfo[i, j].isEnableQuest?1:0);
				PlayerPrefs.SetInt(keyPrefix + "pref_" + i + "_" + j + "_isGetStar1", data.prefsInfo[i, j].isGetStar1?1:0);
				PlayerPrefs.SetInt(keyPrefix + "pref_" + i + "_" + j + "_isGetStar2", data.prefsInfo[i, j].isGetStar2?1:0);
				PlayerPrefs.SetInt(keyPrefix + "pref_" + i + "_" + j + "_isGetStar3", data.prefsInfo[i, j].isGetStar3?1:0);
			}
		}
		
		PlayerPrefs.SetInt(keyPrefix + "targetPrefID", data.targetPrefID);
		PlayerPrefs.SetInt(keyPrefix + "targetDifficulty", data.targetDifficulty);
		PlayerPrefs.SetInt(keyPrefix + "targetAlreadyClear", data.targetAlreadyClear?1:0);

		PlayerPrefs.SetInt(keyPrefix + "returnType", data.returnType);

		PlayerPrefs.SetInt(keyPrefix + "returnScore", data.returnScore);

		PlayerPrefs.SetInt(keyPrefix + "showHelpFirst", data.showHelpFirst?1:0);
	
		PlayerPrefs.SetInt(keyPrefix + "showEnding1", data.showEnding1?1:0);
		PlayerPrefs.SetInt(keyPrefix + "showEnding2", data.showEnding2?1:0);
		
		PlayerPrefs.SetInt(keyPrefix + "buyBorn", data.buyBorn?1:0);
		
		PlayerPrefs.SetFloat(keyPrefix + "cameraZoom", data.cameraZoom);
		
		PlayerPrefs.Save();
	}
	
	
	
	public void Load () {
		// Replaces the shared instance, so code holding the previous MyPrefs object keeps reading
		// stale values.
		data = new MyPrefs();
		
        // Any stored value other than 1 reads as false.
        data.isLoaded = PlayerPrefs.GetInt(keyPrefix + "isLoaded", 0)==1?true:false;
        data.isReady = PlayerPrefs.GetInt(keyPrefix + "isReady", 0)==1?true:false;
		
		data.userID = PlayerPrefs.GetString(keyPrefix + "userID", string.Empty);
		data.nickName = PlayerPrefs.GetString(keyPrefix + "nickName", string.Empty);

        data.ownPref = PlayerPrefs.GetInt(keyPrefix + "ownPref", 0);
        data.money = PlayerPrefs.GetInt(keyPrefix + "money", 0);

		data.howManyLoginDays = PlayerPrefs.GetInt(keyPrefix + "howManyLoginDays", 0);
		data.lastLoginDateTimeStr = PlayerPrefs.GetString(keyPrefix + "lastLoginDateTimeStr", string.Empty);

        // Defaults differ by key: a missing stamina reads 100, playBGM, playSE, showHelpFirst and
        // both showEnding flags read true, and cameraZoom reads 400.
        data.stamina = PlayerPrefs.GetInt(keyPrefix + "stamina", 100);
		data.lastGainStaminaDateTimeStr = PlayerPrefs.GetString(keyPrefix + "lastGainStaminaDateTimeStr", string.Empty);

        data.lastClearPref = PlayerPrefs.GetInt(keyPrefix + "lastClearPref", 0);

        data.playBGM = PlayerPrefs.GetInt(keyPrefix + "playBGM", 1)==1?true:false;
        data.playSE = PlayerPrefs.GetInt(keyPrefix + "playSE", 1)==1?true:false;

        data.isIntroCodeDone = PlayerPrefs.GetInt(keyPrefix + "isIntroCodeDone", 0)==1?true:false;

		data.usedCampaignCodes = PlayerPrefs.GetString(keyPrefix + "usedCampaignCodes", string.Empty);

		for(int i=0; i<itemCount; i++) {
			data.items[i] = PlayerPrefs.GetInt(keyPrefix + "items_" + i, 0);
		}
		
		for(int i=1; i <= 47; i++) {
			for(int j=0; j<3; j++) {
				data.prefsInfo[i, j].prefNo = PlayerPrefs.GetInt(keyPrefix + "pref_" + i + "_" + j + "_prefNo", 0);
				data.prefsInfo[i, j].isClear = PlayerPrefs.GetInt(keyPrefix + "pref_" + i + "_" + j + "_isClear", 0)==1?true:false;
				data.prefsInfo[i, j].isEnableQuest = PlayerPrefs.GetInt(keyPrefix + "pref_" + i + "_" + j + "_isEnableQuest", 0)==1?true:false;
				data.prefsInfo[i, j].isGetStar1 = PlayerPrefs.GetInt(keyPrefix + "pref_" + i + "_" + j + "_isGetStar1", 0)==1?true:false;
				data.prefsInfo[i, j].isGetStar2 = PlayerPrefs.GetInt(keyPrefix + "pref_" + i + "_" + j + "_isGetStar2", 0)==1?true:false;
				data.prefsInfo[i, j].isGetStar3 = PlayerPrefs.GetInt(keyPrefix + "pref_" + i + "_" + j + "_isGetStar3", 0)==1?true:false;
			}
		}

		data.targetPrefID = PlayerPrefs.GetInt(keyPrefix + "targetPrefID", 0);
		data.targetDifficulty = PlayerPrefs.GetInt(keyPrefix + "targetDifficulty", 0);
		data.targetAlreadyClear = PlayerPrefs.GetInt(keyPrefix + "targetAlreadyClear", 0)==1?true:false;
		
		data.returnType = PlayerPrefs.GetInt(keyPrefix + "returnType", 0);
		data.returnScore = PlayerPrefs.GetInt(keyPrefix + "returnScore", 0);

		data.showHelpFirst = PlayerPrefs.GetInt(keyPrefix + "showHelpFirst", 1)==1?true:false;

		data.showEnding1 = PlayerPrefs.GetInt(keyPrefix + "showEnding1", 1)==1?true:false;
		data.showEnding2 = PlayerPrefs.GetInt(keyPrefix + "showEnding2", 1)==1?true:false;

		data.buyBorn = PlayerPrefs.GetInt(keyPrefix + "buyBorn", 0)==1?true:false;

		data.cameraZoom = PlayerPrefs.GetFloat(keyPrefix + "cameraZoom", 400f);
		
	}
}
