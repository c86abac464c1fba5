/*
 * Runs the title scene. On first run it downloads 47 asset bundles in sequence to fill the
 * download cache. After that it shows the title panel, then a login bonus or the player's own
 * serial check. Button callbacks switch NGUI panels on and off, so each close method must
 * reactivate what its open method hid. Saved state lives in MyPrefs.data, which is loaded in Awake
 * and saved on pause, on quit and before Main loads. The Survivor component's prefsInfo JSON,
 * keyed "01" to "47", supplies names, nicknames and neighbor lists for the select1 and select2
 * setup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class TitleController : MonoBehaviour
{
    // Inspector
    public UISlider loadingSlider;
    public GameObject loadingGO;
    public GameObject loadFailGO;
    public GameObject titleGO;
    public GameObject bonusGO;
    public GameObject select1GO;
    public GameObject select2GO;
    public GameObject serialCodeGO;
    public GameObject serialCodeGO2;
    public GameObject helpGO;
    public GameObject Select1ScrollView;
    public GameObject Select1List;
    public GameObject defaltName;
    public UILabel inputNameLabel;
    public UILabel inputSerialLabel;
    public string inputName;
    public string inputSerial;
    public UILabel mySerialLabel;
    public GameObject musicBtn;
    public GameObject seBtn;
    public MyMainSound mySound;
    public bool resetForTest = false;

    // private
    private bool isLoaded;

    /// <summary>
    /// Each Before string pairs by position with its After string, so each pair must keep equal
    /// length. pushInputNameBtn replaces a last character found at index i with the After character
    /// at i, e.g. か (index 0) becomes が.
    /// </summary>
    public static string tentenBefore = "かきくけこさしすせそたちつてとはひふへほ";
    public static string tentenAfter  = "がぎぐげござじずぜぞだぢづでどばびぶべぼ";
    public static string maruBefore  = "はひふへほ";
    public static string maruAfter  = "ぱぴぷぺぽ";
    public static string komojiBefore  = "あいうえおつやゆよわ";
    public static string komojiAfter  = "ぁぃぅぇぉっゃゅょゎ";

	/// <summary>
	/// Runs before Start, so MyPrefs.data is loaded before Start reads isLoaded, userID and the
	/// other prefs.
	/// </summary>
	void Awake ()
    {
        MyDebug.Log("Awake");

        Application.targetFrameRate = 60;
        MyPrefs.data.Load();
    }

    void OnEnable ()
    {
        MyDebug.Log("OnEnable");
    }

    void OnDisable ()
    {
        MyDebug.Log("OnDisable");
    }

    void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            MyDebug.Log("applicationWillResignActive or onPause");

            // Prefs are written on every pause; resuming needs no work.
            MyPrefs.data.Save();
        } else {
            MyDebug.Log("applicationDidBecomeActive or onResume");
        }
    }

    void OnApplicationQuit ()
    {
        MyPrefs.data.Save();
    }

	void Start ()
    {
        MyDebug.Log("Start");

        mySound = GameObject.Find("MyMainSound").GetComponent<MyMainSound>();

        // Test switch: wipes the stored prefs and reloads them before any of the checks below read
        // them.
        if (resetForTest) {
            MyPrefs.data.DeleteAll();
            MyPrefs.data.Load();
        }

        // The userID is generated once and then kept; its first eight hex digits become the
        // player's serial in actionCode.
        if (MyPrefs.data.userID == string.Empty) {
            MyPrefs.data.userID = System.Guid.NewGuid().ToString();
        }

        inputName = string.Empty;
        inputSerial = string.Empty;

        // isLoaded is set only after bundle 47 finishes, so an interrupted download starts again
        // from bundle 1 on the next launch.
        if (MyPrefs.data.isLoaded == false) {
            load();
        } else {
            NGUITools.SetActive(loadingGO, false);
            NGUITools.SetActive(titleGO, true);
            actionTitle();
        }
    }

	void Update ()
    {
        // Labels are copied from the strings every frame, so the input methods only need to edit
        // the strings.
        inputNameLabel.text = inputName;
        inputSerialLabel.text = inputSerial;
	}

    /// <summary>
    /// Handles one key from the name keyboard. 消 deletes the last character, ゛ ゜ and 小文字 convert
    /// the last character through the paired tables, and any other key is appended. A key that does
    /// not apply, such as ゛ after あ, changes nothing and plays no sound.
    /// </summary>
    public void pushInputNameBtn (string str)
    {
        MyDebug.Log("str: " + str);
        if (str == "消") {
            if (inputName.Length > 0) {
                mySound.playSeBtnN();
                inputName = inputName.Remove(inputName.Length - 1, 1);
            }
        } else if (str == "゛") {
            if (inputName.Length > 0) {
                string tail = inputName.Substring(inputName.Length - 1, 1);
                int index = tentenBefore.IndexOf(tail);
                if (index >= 0) {
                    mySound.playSeBtn();
                    inputName = inputName.Remove(inputName.Length - 1, 1);
                    inputName += tentenAfter.Substring(index, 1);
                }
            }
        } else if (str == "゜") {
            if (inputName.Length > 0) {
                string tail = inputName.Substring(inputName.Length - 1, 1);
                int index = maruBefore.IndexOf(tail);
                if (index >= 0) {
                    mySound.playSeBtn();
                    inputName = inputName.Remove(inputName.Length - 1, 1);
                    inputName += maruAfter.Substring(index, 1);
                }
            }
        } else if (str == "小文字") {
            if (inputName.Length > 0) {
                string tail = inputName.Substring(inputName.Length - 1, 1);
                int index = komojiBefore.IndexOf(tail);
                if (index >= 0) {
                    mySound.playSeBtn();
                    inputName = inputName.Remove(inputName.Length - 1, 1);
                    inputName += komojiAfter.Substring(index, 1);
                }
            }
        } else {
            // Typed names stop at 8 characters; setName also truncates to 8.
            if (inputName.Length >= 8) return;

            mySound.playSeBtn();
            inputName += str;
        }
        // デフォルト名
        if (inputName.Length > 0) {
            NGUITools.SetActive(defaltName, false);
        } else {
            setDefaultName();
            NGUITools.SetActive(defaltName, true);
        }
    }

    private void load ()
    {
        // Starts the chain at bundle 1; each run of the coroutine starts the next one.
        StartCoroutine("LoadCoroutine", 1);
    }

    /// <summary>
    /// Loads bundle i through the cache with version 1. The index goes into the URL as two digits,
    /// e.g. i=5 gives pref05. The bundle is unloaded straight away, so the only lasting effect is a
    /// filled cache.
    /// </summary>
    private IEnumerator LoadCoroutine (int i)
    {
        string loadUrl = "http://assets.example/meisanFigure/pref";
		loadUrl += string.Format ("{0:D2}", i);

        loadUrl += ".Android.unity3d";

        using (WWW www = WWW.LoadFromCacheOrDownload(loadUrl, 1)) {
            Debug.Log("Loading " + loadUrl);
            yield return www;
            // On failure the chain stops and the fail panel is shown; retryLoad then begins again
            // from bundle 1, and bundles already fetched can come from the cache.
            if (www.error != null) {
                MyDebug.Log(www.error);

                NGUITools.SetActive(loadingGO, false);
                NGUITools.SetActive(loadFailGO, true);
            } else {
                Debug.Log("Loaded " + loadUrl);
                AssetBundle bundle = www.assetBundle;
                // true also unloads every object loaded from the bundle; nothing from it is kept.
                bundle.Unload(true);

                www.Dispose();

                // After bundle 47 setup is marked done and the title opens. Otherwise the slider
                // shows i/47, e.g. 24/47 ≈ 0.51, and the next index is requested.
                if (i >= 47) {
                    MyPrefs.data.isLoaded = true;

                    NGUITools.SetActive(loadingGO, false);
                    NGUITools.SetActive(titleGO, true);
                    actionTitle();
                } else {
                    loadingSlider.value = i / 47f;
                    StartCoroutine("LoadCoroutine", i + 1);
                }
            }
        }
    }
    
    /// <summary>
    /// Syncs the BGM and SE button sprites with prefs and shows the banner. It then opens the login
    /// bonus panel, or runs the own-serial check when no bonus is due. checkLoginBonus rewrites the
    /// stored date, so a second call on the same day returns false.
    /// </summary>
    public void actionTitle ()
    {
        // BGMボタン
        musicBtn.GetComponent<UISprite>().spriteName = MyPrefs.data.playBGM ? "bt_music_on" : "bt_music_off";
        musicBtn.GetComponent<UIButton>().normalSprite = MyPrefs.data.playBGM ? "bt_music_on" : "bt_music_off";

        // SEボタン
        seBtn.GetComponent<UISprite>().spriteName = MyPrefs.data.playSE ? "bt_se_on" : "bt_se_off";
        seBtn.GetComponent<UIButton>().normalSprite = MyPrefs.data.playSE ? "bt_se_on" : "bt_se_off";

        // 広告
        MyUtility.ShowBanner();

        // ログインボーナスチェック
        if (checkLoginBonus())
		{
            NGUITools.SetActive(GameObject.Find ("TitleController").GetComponent<TitleController>().bonusGO, true);
            GameObject.Find ("TitleController").GetComponent<TitleController>().bonusGO.GetComponent<BonusPanelScript>().showLoginBonus();
        }
        else
        {
            // 自分のシリアルナンバー確認
            GameObject.Find("TitleController").GetComponent<PostSerial>().checkMySerial();
        }
    }
    
    public void actionStart ()
    {
        mySound.playSeBtn();
        
        NGUITools.SetActive(titleGO, false);

        // setName sets isReady, so a player who finished setup goes straight to Main. Anyone else
        // gets the selection list, which is built only once.
        if (MyPrefs.data.isReady) {
            MyPrefs.data.Save();
            Application.LoadLevel("Main");
        } else {
            MyUtility.HideBanner();
            if (Select1List.transform.childCount == 0) setSelect1List();
            NGUITools.SetActive(select1GO, true);
        }
    }
    
    public void actionSelect1Close ()
    {
        mySound.playSeBtnN();
        
        NGUITools.SetActive(select1GO, false);
        NGUITools.SetActive(titleGO, true);
        MyUtility.ShowBanner();
    }
    
    public void actionSelect1Decide ()
    {
        mySound.playSeBtn();

        setPref();
        setDefaultName();
        
        NGUITools.SetActive(select1GO, false);
        NGUITools.SetActive(select2GO, true);
    }
    
    public void actionSelect2Close ()
    {
        mySound.playSeBtnN();

        NGUITools.SetActive(select2GO, false);
        NGUITools.SetActive(select1GO, true);
    }
    
    public void actionSelect2Decide ()
    {
        mySound.playSeBtn();
        
        setName();
        MyPrefs.data.Save();

        Application.LoadLevel("Main");
    }
    
    
    /// <summary>
    /// Adds one Select1ListBtn per entry 01 to 47, in order, labeled with the entry's name. Child
    /// order therefore matches the index that setPref computes from the scroll position.
    /// </summary>
    private void setSelect1List ()
    {
        string str = GameObject.Find("TitleController").GetComponent<Survivor>().prefsInfo;
        IDictionary dict = (IDictionary)Json.Deserialize(str);
        
        GameObject target = Resources.Load<GameObject>("Select1ListBtn");
        
        for (int i = 1; i <= 47; i++) {
            GameObject go = (GameObject)Instantiate(target);
            go.transform.parent = Select1List.transform;
            go.transform.localScale = Vector3.one;
            IDictionary district = (IDictionary)dict[string.Format("{0:D2}", i)];
            go.GetComponent<UILabel>().text = (string)district["name"];
        }
        
        Select1List.GetComponent<UIGrid>().Reposition();
    }
    
    private void setPref ()
    {
        // pref-info
        string str = GameObject.Find("TitleController").GetComponent<Survivor>().prefsInfo;
        IDictionary dict = (IDictionary)Json.Deserialize(str);
        
        // 中央に来ているボタンをpref番号とする
        int index = (int)(Select1ScrollView.transform.localPosition.y + 26f) / 80 + 1;
        if (index < 1) index = 1;
        if (index > 47) index = 47;
        
        IDictionary district = (IDictionary)dict[string.Format("{0:D2}", index)];
        
        MyDebug.Log((string)district["name"]);

        MyPrefs.data.ownPref = index;
    }
    
    /// <summary>
    /// Joins nickName[0] with one of nickName[1] to nickName[4], picked at random because Range's
    /// int upper bound is exclusive. Each entry therefore needs at least five nicknames. It reads
    /// ownPref, so it must run after setPref.
    /// </summary>
    private void setDefaultName ()
    {
        // pref-info
        string str = GameObject.Find("TitleController").GetComponent<Survivor>().prefsInfo;
        IDictionary dict = (IDictionary)Json.Deserialize(str);

        IDictionary district = (IDictionary)dict[string.Format("{0:D2}", MyPrefs.data.ownPref)];
        IList nickName = (IList)district["nickName"];

        defaltName.GetComponent<UILabel>().text = (string)nickName[0] + (string)nickName[UnityEngine.Random.Range(1, 5)];
    }
    
    private void setName ()
    {        
        string str;
        // A typed name is used, cut to 8 characters. An empty name falls back to the default label
        // text the player sees.
        if (inputName.Length > 8) {
            str = inputName.Substring(0, 8);
        } else if (inputName.Length > 0) {
            str = inputName;
        } else {
            str = defaltName.GetComponent<UILabel>().text;
        }
        
        MyPrefs.data.nickName = str;
        
        // 初回起動時入力県を設定
        MyPrefs.data.lastClearPref = MyPrefs.data.ownPref;
        MyPrefs.data.prefsInfo[MyPrefs.data.ownPref, 0].isClear = true;
        MyPrefs.data.prefsInfo[MyPrefs.data.ownPref, 0].isGetStar1 = true;
        MyPrefs.data.prefsInfo[MyPrefs.data.ownPref, 0].isGetStar2 = true;
        MyPrefs.data.prefsInfo[MyPrefs.data.ownPref, 0].isGetStar3 = true;
        MyPrefs.data.prefsInfo[MyPrefs.data.ownPref, 1].isGetStar1 = true;
        MyPrefs.data.prefsInfo[MyPrefs.data.ownPref, 1].isGetStar2 = true;
        MyPrefs.data.prefsInfo[MyPrefs.data.ownPref, 1].isGetStar3 = true;
        MyPrefs.data.prefsInfo[MyPrefs.data.ownPref, 2].isGetStar1 = true;
        MyPrefs.data.prefsInfo[MyPrefs.data.ownPref, 2].isGetStar2 = true;
        MyPrefs.data.prefsInfo[MyPrefs.data.ownPref, 2].isGetStar3 = true;
        
        // pref-info
        string prefsInfo = GameObject.Find("TitleController").GetComponent<Survivor>().prefsInfo;
        IDictionary dict = (IDictionary)Json.Deserialize(prefsInfo);
        
        IDictionary pref = (IDictionary)dict[string.Format("{0:D2}", MyPrefs.data.ownPref)];
        IList neighbor = (IList)pref["neighbor"];
        // Enables the row 0 quest for every index in the entry's neighbor array. MiniJSON returns
        // integers as long, hence the double cast.
        for (int i = 1; i <= 47; i++) {
            for (int j = 0; j < neighbor.Count; j++) {
                if (i == (int)(long)neighbor[j]) {
                    MyPrefs.data.prefsInfo[i, 0].isEnableQuest = true;
                }
            }
        }

        // Set last; once actionSelect2Decide saves it, actionStart skips setup from then on.
        MyPrefs.data.isReady = true;
    }

    // シリアル番号発行画面
    public void actionCode ()
    {
        MyUtility.HideBanner();

        mySound.playSeBtn();
        
        // The serial is the GUID's first 8 hex digits read as a uint and padded to 10 decimal
        // digits. E.g. 0000abcd gives 43981, shown as 0000043981; the largest value, 4294967295,
        // already has 10 digits.
        uint serial = System.Convert.ToUInt32(MyPrefs.data.userID.Substring(0, 8), 16);
        mySerialLabel.text = string.Format("{0:D10}", serial);

        NGUITools.SetActive(titleGO, false);
        NGUITools.SetActive(serialCodeGO, true);
        NGUITools.SetActive(serialCodeGO2, false);
    }
    
    public void actionCodeClose ()
    {        
        mySound.playSeBtnN();
        
        NGUITools.SetActive(titleGO, true);
        NGUITools.SetActive(serialCodeGO, false);
        NGUITools.SetActive(serialCodeGO2, false);

        MyUtility.ShowBanner();
    }
    
    public void actionCodeCopy ()
    {        
        mySound.playSeBtn();
        
        // Computed the same way as in actionCode, so the copied number matches the one on screen.
        uint serial = System.Convert.ToUInt32(MyPrefs.data.userID.Substring(0, 8), 16);

        MyUtility.CopyMySerial(serial);
    }

    // シリアル番号入力画面
    public void actionCode2 ()
    {        
        mySound.playSeBtn();
        
        NGUITools.SetActive(titleGO, false);
        NGUITools.SetActive(serialCodeGO, false);
        NGUITools.SetActive(serialCodeGO2, true);

        // The serial input starts empty each time this screen opens.
        inputSerial = string.Empty;
    }
    
    public void actionCode2Close ()
    {        
        mySound.playSeBtnN();
        
        // chgange GO
        NGUITools.SetActive(titleGO, true);
        NGUITools.SetActive(serialCodeGO, false);
        NGUITools.SetActive(serialCodeGO2, false);

        MyUtility.ShowBanner();
    }
    
    /// <summary>
    /// Serial keypad: 消 deletes the last character, and any other key is appended while the entry
    /// is under 10 characters.
    /// </summary>
    public void pushInputSerialBtn (string str)
    {
        MyDebug.Log("str: " + str);
        if (str == "消") {
            if (inputSerial.Length > 0) {
                mySound.playSeBtnN();
                inputSerial = inputSerial.Remove(inputSerial.Length - 1, 1);
            }
        } else {
            if (inputSerial.Length >= 10) return;

            mySound.playSeBtn();
            inputSerial += str;
        }
    }
    
    public void actionCode2Decide ()
    {
        mySound.playSeBtn();
        
        NGUITools.SetActive(titleGO, true);
        NGUITools.SetActive(serialCodeGO, false);
        NGUITools.SetActive(serialCodeGO2, false);

        MyUtility.ShowBanner();

        // A 10-character entry once isIntroCodeDone is set shows error2 without calling
        // PostSerial. An 8-character entry is checked against the colon-separated
        // usedCampaignCodes and shows error3 when found. Every other entry, including a
        // 10-character one before the intro code is used, goes to checkOtherSerial.
        if (inputSerial.Length == 10 && MyPrefs.data.isIntroCodeDone)
        {
            // シリアル反映済み
            NGUITools.SetActive(GameObject.Find ("TitleController").GetComponent<TitleController>().bonusGO, true);
            GameObject.Find ("TitleController").GetComponent<TitleController>().bonusGO.GetComponent<BonusPanelScript>().showError2();
        }
        else if (inputSerial.Length == 8)
        {
            // 使用済みのキャンペーンコード
            string[] usedCampaignCode = MyPrefs.data.usedCampaignCodes.Split(':');
            MyDebug.Log ("usedCampaignCodes:" + MyPrefs.data.usedCampaignCodes);
            bool isDouple = false;
            foreach (string usedCode in usedCampaignCode)
            {
                if (usedCode == inputSerial)
                {
                    isDouple = true;
                }
            }
            
            if (isDouple)
            {
                NGUITools.SetActive (GameObject.Find ("TitleController").GetComponent<TitleController> ().bonusGO, true);
                GameObject.Find ("TitleController").GetComponent<TitleController> ().bonusGO.GetComponent<BonusPanelScript> ().showError3 ();
            }
            else
            {
                GameObject.Find ("TitleController").GetComponent<PostSerial>().checkOtherSerial(inputSerial);
            }
        }
        else
        {
            GameObject.Find ("TitleController").GetComponent<PostSerial>().checkOtherSerial(inputSerial);
        }
    }
        
    
    // ヘルプ画面
    public void actionHelp ()
    {        
        mySound.playSeBtn();
        
        NGUITools.SetActive(helpGO, true);

        MyUtility.HideBanner();

        // The first-time flag is cleared once and saved at once.
        if (MyPrefs.data.showHelpFirst == true) {
            MyPrefs.data.showHelpFirst = false;
            MyPrefs.data.Save();
        }
    }
    
    public void actionHelpClose ()
    {        
        mySound.playSeBtnN();
        
        NGUITools.SetActive(helpGO, false);

        MyUtility.ShowBanner();
    }
    
    // システム
    public void actionBGM ()
    {
        // The flag is toggled first, so applyPlaySettings and the sprite update both see the new
        // value.
        MyPrefs.data.playBGM = !MyPrefs.data.playBGM;
        mySound.applyPlaySettings();

        mySound.playSeBtn();

        musicBtn.GetComponent<UISprite>().spriteName = MyPrefs.data.playBGM ? "bt_music_on" : "bt_music_off";
        musicBtn.GetComponent<UIButton>().normalSprite = MyPrefs.data.playBGM ? "bt_music_on" : "bt_music_off";
    }

    // システム
    public void actionSE ()
    {
        // Same order as actionBGM: the new SE setting is applied before the click sound plays.
        MyPrefs.data.playSE = !MyPrefs.data.playSE;
        mySound.applyPlaySettings();

        mySound.playSeBtn();

        seBtn.GetComponent<UISprite>().spriteName = MyPrefs.data.playSE ? "bt_se_on" : "bt_se_off";
        seBtn.GetComponent<UIButton>().normalSprite = MyPrefs.data.playSE ? "bt_se_on" : "bt_se_off";
    }

    // ログインボーナス
    private bool checkLoginBonus ()
    {
        if (MyPrefs.data.lastLoginDateTimeStr == string.Empty) {
            // 未設定であれば今日の日付けを入れて終わる
            MyPrefs.data.lastLoginDateTimeStr = System.DateTime.Today.ToString();
            return false;
        }

        // 経過した日数(2013/09/08 0:00:00 + 1.00:00:00 = 2013/09/09 0:00:00) // 1日
        System.TimeSpan ts = System.DateTime.Today - System.DateTime.Parse(MyPrefs.data.lastLoginDateTimeStr);
        // Both dates are midnight values, so Days is a whole count.
        int days = ts.Days;

        if (days == 1) // 1日経過
        {
            // 経過時間を今日にセットして回数を１プラス
            MyPrefs.data.lastLoginDateTimeStr = System.DateTime.Today.ToString();
            MyPrefs.data.howManyLoginDays++;
            return true;
        }
        else if (days > 1) // 1日より経過
        {
            // 経過時間を今日にセットして回数を０にする
            MyPrefs.data.lastLoginDateTimeStr = System.DateTime.Today.ToString();
            MyPrefs.data.howManyLoginDays = 0;
        }
        else
        {
            MyPrefs.data.lastLoginDateTimeStr = System.DateTime.Today.ToString();
        }

        return false;
    }

    // ローディングリトライ
    public void retryLoad ()
    {
        // Shows the loading panel again and restarts the download chain from bundle 1.
        NGUITools.SetActive(loadingGO, true);
        NGUITools.SetActive(loadFailGO, false);

        load();
    }
}
