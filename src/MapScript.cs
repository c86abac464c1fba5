/*
 * Runs the world map scene. It loads saved progress, colours the 47 map entries by clear state,
 * pans the camera on drag and opens a detail panel when an unlocked entry is tapped. Starting a
 * run spends stamina, walks the character to the target and then loads the game scene. All
 * progress lives in the shared MyPrefs.data object, which is read every frame and saved after most
 * changes. When the map comes back after a run, a non-zero returnType makes Start and
 * myBecameVisible replay a win or loss, and returnGame then resets it to 0. The shop, list and
 * ranking panels open and close through paired methods that also switch the banner, the icon ads
 * and the backKeyMap flag used by the Android back key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using MiniJSON;

public class MapScript : MonoBehaviour
{
    /// <summary>
    /// Map sprites indexed from 0: entry i of the 1-based prefsInfo table is map[i - 1], so
    /// setColor needs at least 47 entries here.
    /// </summary>
    public List<GameObject> map;
    /// <summary>
    /// Figure objects indexed like map; setColor shows one only when its entry is cleared.
    /// </summary>
    public List<GameObject> fig;

    /// <summary>
    /// Shared colours assigned in Start. setColor uses deep purple for locked entries, light purple
    /// for quest-enabled ones and green for cleared ones.
    /// </summary>
    public static Color mc_deepPurple;
    public static Color mc_lightPurple;
    public static Color mc_red;
    public static Color mc_green;
    
    /// <summary>
    /// Drag state recorded by OnPress. Update combines it with the current pointer to pan the
    /// camera.
    /// </summary>
    private Vector2 mouseStartPos;
    private Vector3 cameraStartPos;
    private float startGap;
    private Vector3 startScale;
    private bool isMapDrag;
    private bool isMapPinch;

    public GameObject ItemShop;
    public GameObject BornShop;
    public GameObject StarList;
    public GameObject CollectionList;
    public GameObject RankingList;
    public GameObject help;

    public UILabel dispMoney;
    public UILabel dispStamina;
    public UISlider staminaSlider;
    
    public GameObject detailPanelGO;
    public GameObject musicBtn;
    public GameObject seBtn;
    public MyMainSound mySound;

    /// <summary>
    /// Set by goGame2 and cleared by goGame3 just before the scene load, so goGame ignores further
    /// start taps while the walk plays.
    /// </summary>
    private bool startFlag = false;
    public Character chara;
    /// <summary>
    /// Makes myBecameVisible run its body at most once per scene instance.
    /// </summary>
    private bool loadFlag = false;

    /// <summary>
    /// True while an overlay panel is open. The Android back key then closes panels before it looks
    /// at the detail panel.
    /// </summary>
    public bool backKeyMap;

    // Nend Ad
    public GameObject nendAdGO;
    
    private bool imobileflag = true;
    private int iconId1 = 100000;
    private int iconId2 = 100001;
    private int iconId3 = 100002;
    
    private iMobileIconParams_Android params_Android;
    private iMobileIconParams_iOS params_iOS;

    void Awake()
    {
        MyDebug.Log("Awake");
        // Loading in Awake puts saved data in place before Start reads it for button sprites,
        // colours, camera position and zoom.
        MyPrefs.data.Load();
    }
    
    void OnEnable()
    {
        MyDebug.Log("OnEnable");
        // Touches no widget handles fall through to this object, which is how OnPress gets presses
        // on the map background. OnDisable clears this again.
        UICamera.fallThrough = this.gameObject;
    }

    void OnDisable()
    {
        MyDebug.Log("OnDisable");
        UICamera.fallThrough = null;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            MyDebug.Log("applicationWillResignActive or onPause");
            // Progress is written out whenever the app goes to the background.
            MyPrefs.data.Save();
        }
        else
        {
            MyDebug.Log("applicationDidBecomeActive or onResume");
            // On resume, checkResume may load the title scene when the stored login date is
            // missing or at least a day old.
            checkResume();
        }
    }
    
    void OnApplicationQuit()
    {
        MyPrefs.data.Save();
    }
    
    /// <summary>
    /// Because of loadFlag, only the first call does anything. A pending returnType replays the run
    /// result through returnGame; otherwise map music starts.
    /// </summary>
    public void myBecameVisible()
    {
        if (loadFlag)
            return;
        
        MyDebug.Log("myBecameVisible");
        
        if (MyPrefs.data.returnType > 0)
        {
            mySound.stopBGM();
            returnGame();
        }
        else
        {
            mySound.playBGMMap();
        }
        
        loadFlag = true;
        
        // The coroutine waits 2.5 s and clears the flag itself, so help opens only while
        // showHelpFirst is still set.
        if (MyPrefs.data.showHelpFirst)
            StartCoroutine("showHelpFirst");
    }

    void Start()
    {
        MyDebug.Log("Start");
        
        // Tablets and phones get different icon ad prefabs. nendAdGO must exist before any show or
        // hide method calls ShowIconAd or HideIconAd.
        if (MyUtility.IsTablet())
        {
            nendAdGO = (GameObject)Instantiate (Resources.Load("NendAdIconPad", typeof(GameObject)));
        }
        else
        {
            nendAdGO = (GameObject)Instantiate (Resources.Load("NendAdIcon", typeof(GameObject)));
        }

        // The sound component is fetched from the MyMainSound object, replacing whatever was
        // assigned in the inspector.
        mySound = GameObject.Find("MyMainSound").GetComponent<MyMainSound>();

        // Hex channel values divided by 255 give Unity's 0–1 range; for example 0x52 / 255 ≈ 0.32.
        // These must be set before setColor runs below.
        mc_deepPurple = new Color(0x52/255.0f, 0x06/255.0f, 0x73/255.0f);
        mc_lightPurple = new Color(0xb0/255.0f, 0x13/255.0f, 0xef/255.0f);
        mc_red = new Color(0xf2/255.0f, 0x03/255.0f, 0x02/255.0f);
        mc_green = new Color(0x37/255.0f, 0xb8/255.0f, 0x04/255.0f);
        
        // Both the current sprite and the button's normal sprite are set, so the on/off look holds
        // after the button changes state.
        musicBtn.GetComponent<UISprite>().spriteName = MyPrefs.data.playBGM ? "bt_music_on" : "bt_music_off";
        musicBtn.GetComponent<UIButton>().normalSprite = MyPrefs.data.playBGM ? "bt_music_on" : "bt_music_off";
        
        seBtn.GetComponent<UISprite>().spriteName = MyPrefs.data.playSE ? "bt_se_on" : "bt_se_off";
        seBtn.GetComponent<UIButton>().normalSprite = MyPrefs.data.playSE ? "bt_se_on" : "bt_se_off";

        // Paints every entry from the saved clear state. After a win this already shows the target
        // as cleared, which the block below undoes for now.
        setColor();
        
        if (MyPrefs.data.returnType > 0)
        {
            // After a win on a target that was not cleared before, the target is drawn back in its
            // quest-enabled look. returnGameSuccess then repaints it green after its delay, so the
            // change happens on screen.
            if (MyPrefs.data.returnType == 2 && !MyPrefs.data.targetAlreadyClear)
            {
                // Entry i owns three marker objects named pr{i:D2}i1..3. For i = 5 these are
                // pr05i1, pr05i2 and pr05i3, and only the second stays visible here.
                int i = MyPrefs.data.lastClearPref;
                string nameStrNoNum = String.Format("pr{0:D2}i", i);
                
                ((SpriteRenderer)map[i - 1].renderer).color = mc_lightPurple;
                NGUITools.SetActive(fig[i - 1], false);
                
                GameObject.Find(nameStrNoNum + "1").renderer.enabled = false;
                GameObject.Find(nameStrNoNum + "2").renderer.enabled = true;
                GameObject.Find(nameStrNoNum + "3").renderer.enabled = false;
            }
            
            // After a run, the camera centres and the character stands on the target entry, where
            // the walk ended.
            setMapStartPositionToLastTarget();
            
            string nameStr = String.Format("pr{0:D2}i1", MyPrefs.data.targetPrefID);
            setCharaPos(GameObject.Find(nameStr).transform.position);
        }
        else
        {
            // With no pending return, the camera and character start at the last cleared entry
            // instead.
            setMapStartPositionToLastClear();
            
            string nameStr = String.Format("pr{0:D2}i1", MyPrefs.data.lastClearPref);
            setCharaPos(GameObject.Find(nameStr).transform.position);
        }

        // Restores the zoom step last chosen with ZoomIn or ZoomOut.
        Camera.main.orthographicSize = MyPrefs.data.cameraZoom;
        
        MyUtility.ShowBanner();
    }

    void Update()
    {
        // Every frame: handle the back key, regenerate stamina and refresh the HUD, then apply any
        // drag.
        checkBackKey();
        
        updateStamina();
        
        dispMoney.text = "ボーン " + MyPrefs.data.money.ToString();
        dispStamina.text = "スタミナ" + String.Format("{0:D3}", MyPrefs.data.stamina) + "/100";

        // Stamina runs from 0 to 100, so dividing by 100 gives the slider's 0–1 value; 37 becomes
        // 0.37.
        staminaSlider.value = MyPrefs.data.stamina / 100.0f;
        
        if (isMapDrag)
        {
            // Moving more than 10 pixels from the press point counts as a drag and closes the
            // detail panel.
            if (Vector2.Distance(Input.mousePosition, mouseStartPos) > 10.0f)
            {
                NGUITools.GetActive(detailPanelGO);
                detailPanelGO.GetComponent<DetailPanelScript>().hideDetailPanel();
            }
            
            // cameraStartPos holds the negated camera position, and the world-space pointer
            // movement on the z = 0 plane is added to it before negating back. Example: camera x
            // 100 gives a stored x of -100; dragging 30 world units right gives v.x = -70, so the
            // camera moves to x 70 and the map follows the finger.
            Vector3 v = cameraStartPos + GetWorldPos(Input.mousePosition) - GetWorldPos(mouseStartPos);
            Vector3 vv = new Vector3(-v.x, -v.y, -100.0f);

            // Fixed world bounds clamp the camera on both axes, whatever the zoom.
            if (vv.x < -3160.0f)
                vv.x = -3160.0f;
            if (vv.x > 1362.0f)
                vv.x = 1362.0f;
            if (vv.y < -1684.0f)
                vv.y = -1684.0f;
            if (vv.y > 2600.0f)
                vv.y = 2600.0f;

            Camera.main.transform.position = vv;
        }
        
        // A raised buyBorn flag plays the bone sound once and is cleared, so the sound does not
        // repeat on the next frame.
        if (MyPrefs.data.buyBorn)
        {
            mySound.playSeBone();
            MyPrefs.data.buyBorn = false;
        }
    }
    
    /// <summary>
    /// A press starts a drag. A release within 50 pixels of the press point counts as a tap. A move
    /// of 10 to 50 pixels therefore both closes the panel in Update and can still select an entry.
    /// </summary>
    void OnPress(bool isDown)
    {
        if (isDown)
        {
            mouseStartPos = Input.mousePosition;
            // Stored negated so Update can add pointer movement and negate once to get the new
            // camera position.
            cameraStartPos = new Vector3(-Camera.main.transform.position.x, -Camera.main.transform.position.y, -100.0f);
            isMapDrag = true;
        }
        else
        {
            if (isMapDrag)
            {
                isMapDrag = false;
            }
            
            if (Vector2.Distance(Input.mousePosition, mouseStartPos) < 50.0f)
            {
                Vector3 v = Input.mousePosition;
                Vector2 vv = Camera.main.ScreenToWorldPoint(v);
                // Only 2D colliders at the tapped world point are tested. Colliders tagged Pref
                // are the selectable entries.
                Collider2D hit = Physics2D.OverlapPoint(vv);
                
                if (hit)
                {
                    if (hit.tag == "Pref")
                    {
                        MyDebug.Log("Hit Pref!");

                        MyDebug.Log(hit.name);
                        
                        // Characters 2–3 of the collider name must hold a two-digit number: a name
                        // such as pr07a gives "07" and entry 7. Int32.Parse throws if the name has
                        // no such digits.
                        string prefNoStr = hit.name.Substring(2, 2);
                        int prefNoInt = Int32.Parse(prefNoStr);

                        // An entry that is neither cleared nor quest-enabled is locked: a buzz
                        // plays and nothing opens.
                        if (!MyPrefs.data.prefsInfo[prefNoInt,0].isClear && !MyPrefs.data.prefsInfo[prefNoInt,0].isEnableQuest)
                        {
                            mySound.playSeBu();
                            return;
                        }
                        
                        mySound.playSeInfo();
                        
                        // The two screen points differ by half the screen height in x, so
                        // panelOffset is that distance in world units, pointing left. Subtracting
                        // 0.9 of it moves the camera right of the entry. On a 1920×1080 screen the
                        // points are x 420 and x 960, and the entry ends up 486 screen pixels left
                        // of centre.
                        Vector3 panelOffset = Camera.main.ScreenToWorldPoint(new Vector2((Screen.width - Screen.height ) * 0.5f, Screen.height * 0.5f)) - Camera.main.ScreenToWorldPoint(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
                        Vector3 targetPos = hit.transform.position - panelOffset * 0.9f;
                        Vector3 cameraPos = new Vector3(targetPos.x, targetPos.y, -100.0f);
                    
                        // The camera tweens there over 0.2 s. The drag clamp in Update does not
                        // limit this move.
                        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", cameraPos, "time", 0.2f, "easeType", "easeOutQuad"));
                        
                        NGUITools.GetActive(detailPanelGO);
                        detailPanelGO.GetComponent<DetailPanelScript>().showDetailPanel();
                    
                        // Saved at once because goGame, Start and the return logic later read
                        // targetPrefID to pick the run and the return position.
                        MyPrefs.data.targetPrefID = prefNoInt;
                        MyPrefs.data.Save();

                        detailPanelGO.GetComponent<DetailPanelScript>().setDetailPanel(prefNoInt, prefNoStr);
                    }
                    else
                    {
                        MyDebug.Log("Hit Other!");
                        MyDebug.Log(hit.tag);
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each entry i, only prefsInfo[i,0] decides its look. A cleared entry turns green, shows
    /// its figure and enables marker 3. A quest-enabled entry turns light purple and enables marker
    /// 2. Any other entry is deep purple with marker 1. Exactly one of the three markers is enabled
    /// per entry.
    /// </summary>
    public void setColor()
    {
        for (int i = 1; i <= 47; i++)
        {
            string nameStrNoNum = String.Format("pr{0:D2}i", i);
            
            if (MyPrefs.data.prefsInfo[i,0].isClear)
            {
                ((SpriteRenderer)map[i - 1].renderer).color = mc_green;
                NGUITools.SetActive(fig[i - 1], true);
                
                GameObject.Find(nameStrNoNum + "1").renderer.enabled = false;
                GameObject.Find(nameStrNoNum + "2").renderer.enabled = false;
                GameObject.Find(nameStrNoNum + "3").renderer.enabled = true;
            }
            else if (MyPrefs.data.prefsInfo[i,0].isEnableQuest)
            {
                ((SpriteRenderer)map[i - 1].renderer).color = mc_lightPurple;
                NGUITools.SetActive(fig[i - 1], false);
                
                GameObject.Find(nameStrNoNum + "1").renderer.enabled = false;
                GameObject.Find(nameStrNoNum + "2").renderer.enabled = true;
                GameObject.Find(nameStrNoNum + "3").renderer.enabled = false;
            }
            else
            {
                ((SpriteRenderer)map[i - 1].renderer).color = mc_deepPurple;
                NGUITools.SetActive(fig[i - 1], false);
                
                GameObject.Find(nameStrNoNum + "1").renderer.enabled = true;
                GameObject.Find(nameStrNoNum + "2").renderer.enabled = false;
                GameObject.Find(nameStrNoNum + "3").renderer.enabled = false;
            }
        }
    }
    
    /// <summary>
    /// Zooms in by steps of orthographic size: 2600 → 1000 → 400 → 200, and stays at 200. Sizes
    /// between steps snap to the next smaller step, so 1500 becomes 400.
    /// </summary>
    public void ZoomIn()
    {
        mySound.playSeBtn();
        
        float orthographicSize = Camera.main.orthographicSize;
        
        if (orthographicSize >= 2600.0f)
        {
            orthographicSize = 1000.0f;
        }
        else if (orthographicSize >= 1000.0f)
        {
            orthographicSize = 400.0f;
        }
        else if (orthographicSize >= 400.0f)
        {
            orthographicSize = 200.0f;
        }        
        else
        {
            orthographicSize = 200.0f;
        }
        
        Camera.main.orthographicSize = orthographicSize;
        // Stored in prefs so Start can restore it. No Save is called here, so it is written with
        // the next save.
        MyPrefs.data.cameraZoom = orthographicSize;
    }
    
    /// <summary>
    /// The reverse of ZoomIn: 200 → 400 → 1000 → 2600, capped at 2600. A size between steps snaps
    /// upward, so 300 becomes 1000.
    /// </summary>
    public void ZoomOut()
    {
        mySound.playSeBtn();
        
        float orthographicSize = Camera.main.orthographicSize;
        
        if (orthographicSize <= 200.0f)
        {
            orthographicSize = 400.0f;
        }        
        else if (orthographicSize <= 400.0f)
        {
            orthographicSize = 1000.0f;
        }
        else if (orthographicSize <= 1000.0f)
        {
            orthographicSize = 2600.0f;
        }
        else
        {
            orthographicSize = 2600.0f;
        }
        
        Camera.main.orthographicSize = orthographicSize;
        MyPrefs.data.cameraZoom = orthographicSize;
    }
    
    /// <summary>
    /// Intersects the camera ray through screenPos with the z = 0 plane, where mul is the distance
    /// along the ray at which z reaches 0. A camera at z -100 looking along +z gives mul = 100. The
    /// ray must not be parallel to that plane, because of the division by direction.z.
    /// </summary>
    public static Vector3 GetWorldPos(Vector2 screenPos) {
        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        float mul = -ray.origin.z / ray.direction.z;
 
        return ray.GetPoint(mul);
    }
    
    /// <summary>
    /// Returns the world point at the middle of the leftmost 43.75% of the screen width, with y and
    /// z forced to 0.
    /// </summary>
    private Vector3 mapCenterWithDetailPanel()
    {
        Vector2 v = new Vector2(Screen.width * 0.4375f * 0.5f, Screen.height * 0.5f);
        Vector3 vv = Camera.main.ScreenToWorldPoint(v);
        vv.z = 0.0f;
        vv.y = 0.0f;
        return vv;
    }

    /// <summary>
    /// Returns the world point at the screen centre, with z forced to 0.
    /// </summary>
    private Vector3 mapCenterWithoutDetailPanel()
    {
        Vector2 v = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        Vector3 vv = Camera.main.ScreenToWorldPoint(v);
        vv.z = 0.0f;
        return vv;
    }
    
    /// <summary>
    /// Centres the camera on the pr{NN}a object of the last cleared entry; entry 3 uses pr03a. It
    /// keeps the camera z of -100 used by every camera move here.
    /// </summary>
    private void setMapStartPositionToLastClear()
    {
        string nameStr = String.Format("pr{0:D2}a", MyPrefs.data.lastClearPref);
        Vector3 posLastClearPref = GameObject.Find(nameStr).transform.position;
        Camera.main.transform.position = new Vector3(posLastClearPref.x, posLastClearPref.y, -100.0f);
    }

    private void setMapStartPositionToLastTarget()
    {
        string nameStr = String.Format("pr{0:D2}a", MyPrefs.data.targetPrefID);
        Vector3 posTargetPref = GameObject.Find(nameStr).transform.position;
        Camera.main.transform.position = new Vector3(posTargetPref.x, posTargetPref.y, -100.0f);
    }

    /// <summary>
    /// Each show method closes all panels through hideALL, opens its own panel, sets backKeyMap and
    /// shows both icon ad layers. The matching hide method plays the close sound, shows the banner,
    /// clears the flag and hides the icon ads.
    /// </summary>
    public void showItemShop()
    {
        hideALL();
        mySound.playSeBtnShop();
        NGUITools.SetActive(ItemShop, true);

        MyUtility.HideBanner();
        
        backKeyMap = true;

        MyUtility.ShowIconAd();
        ShowIconAd();
    }
    
    public void hideItemShop()
    {
        mySound.playSeBtnN();
        NGUITools.SetActive(ItemShop, false);
        
        MyUtility.ShowBanner();
        
        backKeyMap = false;

        MyUtility.HideIconAd();
        HideIconAd();
    }

    public void showBornShop()
    {
        hideALL();
        mySound.playSeBtnShop();
        NGUITools.SetActive(BornShop, true);
        
        MyUtility.HideBanner();
        
        backKeyMap = true;

        MyUtility.ShowIconAd();
        ShowIconAd();
    }
    
    public void hideBornShop()
    {
        mySound.playSeBtnN();
        NGUITools.SetActive(BornShop, false);
        
        MyUtility.ShowBanner();
        
        backKeyMap = false;

        MyUtility.HideIconAd();
        HideIconAd();
    }

    public void showStarList()
    {
        hideALL();
        mySound.playSeBtnShop();
        NGUITools.SetActive(StarList, true);

        // Filled after activation because setStarList finds the grid with GameObject.Find, which
        // only sees active objects.
        setStarList();
        
        MyUtility.ShowBanner();
        
        backKeyMap = true;

        MyUtility.ShowIconAd();
        ShowIconAd();
    }
    
    public void hideStarList()
    {
        mySound.playSeBtnN();
        NGUITools.SetActive(StarList, false);
        
        MyUtility.ShowBanner();
        
        backKeyMap = false;

        MyUtility.HideIconAd();
        HideIconAd();
    }
    
    public void showCollectionList()
    {
        hideALL();
        mySound.playSeBtnShop();
        NGUITools.SetActive(CollectionList, true);
        
        MyUtility.HideBanner();
        
        backKeyMap = true;
        
        MyUtility.ShowIconAd();
        ShowIconAd();

        

        // Opening the collection also shows a splash and an interstitial on top of the icon ads.
        MyUtility.ShowSplash2();
        AdLantis.AdSdk.AdlantisInterstitialNative.Instance.Show();
    }
    
    public void hideCollectionList()
    {
        mySound.playSeBtnN();
        NGUITools.SetActive(CollectionList, false);
        
        MyUtility.ShowBanner();
        
        backKeyMap = false;

        MyUtility.HideIconAd();
        HideIconAd();
    }

    /// <summary>
    /// The three ranking methods differ only in targetDifficulty (0, 1 or 2), which is saved before
    /// the ranking panel is activated.
    /// </summary>
    public void showRankingListBeginner()
    {
        hideALL();
        mySound.playSeBtn();
        
        MyPrefs.data.targetDifficulty = 0;
        MyPrefs.data.Save();
        
        NGUITools.SetActive(RankingList, true);
        
        MyUtility.ShowBanner();
        
        backKeyMap = true;


        MyUtility.ShowSplash2();
        AdLantis.AdSdk.AdlantisInterstitialNative.Instance.Show();


        MyUtility.ShowIconAd();
        ShowIconAd();
    }
    
    public void showRankingListNormal()
    {
        hideALL();
        mySound.playSeBtn();
        
        MyPrefs.data.targetDifficulty = 1;
        MyPrefs.data.Save();

        NGUITools.SetActive(RankingList, true);
        
        MyUtility.ShowBanner();
        
        backKeyMap = true;


        MyUtility.ShowSplash2();
        AdLantis.AdSdk.AdlantisInterstitialNative.Instance.Show();


        MyUtility.ShowIconAd();
        ShowIconAd();
    }

    public void showRankingListExpert()
    {
        hideALL();
        mySound.playSeBtn();
        
        MyPrefs.data.targetDifficulty = 2;
        MyPrefs.data.Save();

        NGUITools.SetActive(RankingList, true);
        
        MyUtility.ShowBanner();
        
        backKeyMap = true;


        MyUtility.ShowSplash2();
        AdLantis.AdSdk.AdlantisInterstitialNative.Instance.Show();


        MyUtility.ShowIconAd();
        ShowIconAd();
    }

    public void hideRankingList()
    {
        mySound.playSeBtnN();
        NGUITools.SetActive(RankingList, false);
        
        MyUtility.ShowBanner();
        
        backKeyMap = false;

        MyUtility.HideIconAd();
        HideIconAd();
    }

    /// <summary>
    /// Deactivates every overlay panel and clears backKeyMap. Ads and the banner are left alone, so
    /// callers switch those themselves.
    /// </summary>
    public void hideALL()
    {
        NGUITools.SetActive(ItemShop, false);
        NGUITools.SetActive(BornShop, false);
        NGUITools.SetActive(StarList, false);
        NGUITools.SetActive(CollectionList, false);
        NGUITools.SetActive(RankingList, false);
        
        backKeyMap = false;
    }
    
    public void goGameBeginner()
    {
        goGame(0);
    }

    public void goGameNormal()
    {
        goGame(1);
    }

    public void goGameExpert()
    {
        goGame(2);
    }

    /// <summary>
    /// Does nothing while a start is in progress. If stamina covers the cost of the target at this
    /// difficulty, goGame2 starts the run. Otherwise the detail panel shows showType3 when money is
    /// at least 100, or showType2 when it is not.
    /// </summary>
    private void goGame(int difficulty)
    {
        if (startFlag)
            return;
        
        MyPrefs.data.targetDifficulty = difficulty;
        // Recorded before the run so that, after a win, Start can tell a newly cleared entry from
        // one cleared earlier.
        MyPrefs.data.targetAlreadyClear = MyPrefs.data.prefsInfo[MyPrefs.data.targetPrefID, 0].isClear;

        // A prefNo of 0 is replaced by the number of entries cleared so far, written to all three
        // difficulty columns. This value indexes the stamina cost table: with 4 entries cleared,
        // the target gets prefNo 4 and costs needStamina[4].
        int prefNo = MyPrefs.data.prefsInfo[MyPrefs.data.targetPrefID, 0].prefNo;
        if (prefNo == 0)
        {
            int numClear = 0;
            for (int i = 1; i <= 47; i++)
            {
                if (MyPrefs.data.prefsInfo[i, 0].isClear)
                {
                    ++numClear;
                }
            }
            MyPrefs.data.prefsInfo[MyPrefs.data.targetPrefID, 0].prefNo = numClear;
            MyPrefs.data.prefsInfo[MyPrefs.data.targetPrefID, 1].prefNo = numClear;
            MyPrefs.data.prefsInfo[MyPrefs.data.targetPrefID, 2].prefNo = numClear;
        }
        
        MyPrefs.data.Save();
        
        if (MyPrefs.data.stamina >= StaminaList.needStamina[MyPrefs.data.prefsInfo[MyPrefs.data.targetPrefID, difficulty].prefNo])
        {
            goGame2();
        }
        else
        {
            if (MyPrefs.data.money >= 100)
            {
                GameObject.Find("DetailPanel").GetComponent<DetailPanelScript>().showType3();
            }
            else
            {
                GameObject.Find("DetailPanel").GetComponent<DetailPanelScript>().showType2();
            }
        }
    }

    /// <summary>
    /// Commits the run. It blocks further starts, deducts the cost, turns the character toward the
    /// target and tweens it there over 1 s, then goGame3 loads the game scene.
    /// </summary>
    public void goGame2()
    {
        startFlag = true;

        mySound.stopBGM();
        mySound.playSePlay();

        // Uses the targetDifficulty that goGame has just set, so the amount deducted matches the
        // amount checked.
        MyPrefs.data.stamina -= StaminaList.needStamina[MyPrefs.data.prefsInfo[MyPrefs.data.targetPrefID, MyPrefs.data.targetDifficulty].prefNo];
        MyPrefs.data.Save();
        
        Vector3 posLastPref = GameObject.Find(String.Format("pr{0:D2}i1", MyPrefs.data.lastClearPref)).transform.position;
        Vector3 posTargetPref = GameObject.Find(String.Format("pr{0:D2}i1", MyPrefs.data.targetPrefID)).transform.position;
        
        // When the target lies to the right of the last cleared entry, the parent's x scale
        // becomes -1 and the character is mirrored; otherwise the scale is reset to 1.
        if (posTargetPref.x - posLastPref.x > 0.0f)
        {
            chara.transform.parent.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
        }
        else
        {
            chara.transform.parent.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        
        chara.animationWalk();
        iTween.MoveTo(chara.transform.parent.gameObject, iTween.Hash("position", posTargetPref, "time", 1.0f, "easeType", "easeOutQuad"));

        StartCoroutine("goGame3");
    }

    /// <summary>
    /// Waits 1.2 s, a little longer than the 1 s walk, so the walk finishes before the scene loads.
    /// startFlag is cleared just before loading.
    /// </summary>
    private IEnumerator goGame3()
    {
        MyUtility.HideBanner();
        yield return new WaitForSeconds(1.2f);
        startFlag = false;
        Application.LoadLevel("game");
    }
    
    /// <summary>
    /// returnType 2 plays the win sequence and 1 the loss sequence; any other value only resets.
    /// returnType is zeroed and saved at once so a later Start or visibility call cannot replay it,
    /// while the started coroutine keeps running.
    /// </summary>
    public void returnGame()
    {
        MyDebug.Log("returnGame:" + MyPrefs.data.returnType);
        
        if (MyPrefs.data.returnType == 2)
        {
            mySound.playSeWin();
            mySound.playSeSuccess();
            // Passes the entry number as an int and as a two-digit string, the same pair OnPress
            // passes.
            detailPanelGO.GetComponent<DetailPanelScript>().setDetailPanel(MyPrefs.data.lastClearPref, String.Format("{0:D2}", MyPrefs.data.lastClearPref));
            chara.animationWin();
            StartCoroutine("returnGameSuccess");
        }
        else if (MyPrefs.data.returnType == 1)
        {
            mySound.playSeLose();
            chara.animationLose();
            StartCoroutine("returnGameFail");
        }

        MyPrefs.data.returnType = 0;
        MyPrefs.data.Save();
    }

    /// <summary>
    /// The win sequence runs on a timer. After 2.5 s the target is repainted green. After 1.5 s
    /// more, the neighbours of cleared entries become quest-enabled and are repainted. After
    /// another 1 s, checkClear decides whether an ending scene plays. A saved flag limits each
    /// ending to one showing; otherwise map music resumes.
    /// </summary>
    private IEnumerator returnGameSuccess()
    {
        yield return new WaitForSeconds(2.5f);

        setColor();

        yield return new WaitForSeconds(1.5f);

        setEnableQuest();
        
        setColor();
        
        yield return new WaitForSeconds(1.0f);
        
        // checkClear returns 0 when some entry is not cleared, 1 when all are cleared but a star1
        // is missing, and 2 when every column has star1.
        int retVal = checkClear();
        
        if (retVal == 2)
        {
            if (MyPrefs.data.showEnding2)
            {
                MyPrefs.data.showEnding2 = false;
                MyPrefs.data.Save();
                
                MyUtility.HideBanner();
                Application.LoadLevel("Ending2");
            }
            else
            {
                mySound.playBGMMap();
            }
        }
        else if (retVal == 1)
        {
            if (MyPrefs.data.showEnding1)
            {
                MyPrefs.data.showEnding1 = false;
                MyPrefs.data.Save();
                
                MyUtility.HideBanner();
                Application.LoadLevel("Ending1");
            }
            else
            {
                mySound.playBGMMap();
            }
        }
        else
        {
            mySound.playBGMMap();
        }
    }
    
    /// <summary>
    /// The loss sequence refreshes quest state and colours at once and waits 5 s. It then blinks
    /// the body renderer off and on six times, 0.04 s apart. Finally it moves the character back to
    /// the last cleared entry, stops its animation and restarts map music after 0.5 s.
    /// </summary>
    private IEnumerator returnGameFail()
    {
        setEnableQuest();
        setColor();

        yield return new WaitForSeconds(5.0f);

        chara.transform.Find("body").renderer.enabled = false;
        yield return new WaitForSeconds(0.04f);
        chara.transform.Find("body").renderer.enabled = true;
        yield return new WaitForSeconds(0.04f);
        chara.transform.Find("body").renderer.enabled = false;
        yield return new WaitForSeconds(0.04f);
        chara.transform.Find("body").renderer.enabled = true;
        yield return new WaitForSeconds(0.04f);
        chara.transform.Find("body").renderer.enabled = false;
        yield return new WaitForSeconds(0.04f);
        chara.transform.Find("body").renderer.enabled = true;
        yield return new WaitForSeconds(0.04f);
        chara.transform.Find("body").renderer.enabled = false;
        yield return new WaitForSeconds(0.04f);
        chara.transform.Find("body").renderer.enabled = true;
        yield return new WaitForSeconds(0.04f);
        chara.transform.Find("body").renderer.enabled = false;
        yield return new WaitForSeconds(0.04f);
        chara.transform.Find("body").renderer.enabled = true;
        yield return new WaitForSeconds(0.04f);
        chara.transform.Find("body").renderer.enabled = false;
        yield return new WaitForSeconds(0.04f);
        chara.transform.Find("body").renderer.enabled = true;
        
        // The walk in goGame2 ended on the target; this puts the character back where it started.
        setCharaPos(GameObject.Find(String.Format("pr{0:D2}i1", MyPrefs.data.lastClearPref)).transform.position);
        
        chara.animationStop();

        yield return new WaitForSeconds(0.5f);
        
        mySound.playBGMMap();
    }
    
    /// <summary>
    /// Moves chara's parent, the same transform that goGame2 flips and tweens.
    /// </summary>
    public void setCharaPos(Vector3 pos)
    {
        MyDebug.Log("setCharaPos");
        chara.transform.parent.position = pos;
    }

    /// <summary>
    /// Reads the entry JSON held by the Survivor component on MainController. For each cleared
    /// entry, every entry listed in its neighbor array is marked quest-enabled. This method only
    /// ever enables entries; it never disables one.
    /// </summary>
    private void setEnableQuest()
    {
        string prefsInfo = GameObject.Find("MainController").GetComponent<Survivor>().prefsInfo;
        var prefsInfoJson = Json.Deserialize(prefsInfo) as IDictionary;

        for (int i = 1; i <= 47; i++)
        {
            if (MyPrefs.data.prefsInfo[i, 0].isClear)
            {
                // JSON keys are two-digit strings, such as "09" for entry 9.
                IDictionary prefInfoJson = (IDictionary)prefsInfoJson[String.Format("{0:D2}", i)];
                IList neighbor = (IList)prefInfoJson["neighbor"];
                for (int a = 1; a <= 47; a++)
                {
                    for (int j = 0; j < neighbor.Count; j++)
                    {
                        // MiniJSON parses whole numbers as long, so each neighbour is unboxed as
                        // long before it is narrowed. A direct (int) unbox of a boxed long would
                        // throw.
                        if (a == (int)(long)neighbor[j])
                        {
                            MyPrefs.data.prefsInfo[a, 0].isEnableQuest = true;
                        }
                    }
                }
            }
        }

        MyPrefs.data.Save();
    }

    /// <summary>
    /// Fills the star list from the JSON names and saved star flags. Row i-1 of the grid shows
    /// entry i, and sprite Star{d}{k} shows star k+1 of difficulty column d.
    /// </summary>
    public void setStarList()
    {
        string prefsInfo = GameObject.Find("MainController").GetComponent<Survivor>().prefsInfo;
        var prefsInfoJson = Json.Deserialize(prefsInfo) as IDictionary;

        GameObject starDespGO = Resources.Load<GameObject>("Star_Desp");
        
        GameObject starListGridGO = GameObject.Find("StarListGrid");
        // Rows are created only while the grid is empty, so later openings reuse the same 47 rows
        // in order. UIGrid.Reposition lays them out once.
        if (starListGridGO.transform.childCount == 0)
        {
            for (int i = 1; i <= 47; i++)
            {
                GameObject newGO = (GameObject)Instantiate(starDespGO);
            
                newGO.transform.parent = starListGridGO.transform;
                newGO.transform.localScale = Vector3.one;
            }
        
            starListGridGO.GetComponent<UIGrid>().Reposition();
        }

        for (int i = 1; i <= 47; i++)
        {
            GameObject goChild = starListGridGO.transform.GetChild(i - 1).gameObject;
            
            IDictionary prefInfoJson = (IDictionary)prefsInfoJson[String.Format("{0:D2}", i)];

            goChild.transform.Find("Bg/Pref").GetComponent<UILabel>().text = (string)prefInfoJson["name"];

            goChild.transform.Find("Bg/Star00").GetComponent<UISprite>().spriteName = MyPrefs.data.prefsInfo[i, 0].isGetStar1 ? "star_on" : "star_off";
            goChild.transform.Find("Bg/Star01").GetComponent<UISprite>().spriteName = MyPrefs.data.prefsInfo[i, 0].isGetStar2 ? "star_on" : "star_off";
            goChild.transform.Find("Bg/Star02").GetComponent<UISprite>().spriteName = MyPrefs.data.prefsInfo[i, 0].isGetStar3 ? "star_on" : "star_off";
            goChild.transform.Find("Bg/Star10").GetComponent<UISprite>().spriteName = MyPrefs.data.prefsInfo[i, 1].isGetStar1 ? "star_on" : "star_off";
            goChild.transform.Find("Bg/Star11").GetComponent<UISprite>().spriteName = MyPrefs.data.prefsInfo[i, 1].isGetStar2 ? "star_on" : "star_off";
            goChild.transform.Find("Bg/Star12").GetComponent<UISprite>().spriteName = MyPrefs.data.prefsInfo[i, 1].isGetStar3 ? "star_on" : "star_off";
            goChild.transform.Find("Bg/Star20").GetComponent<UISprite>().spriteName = MyPrefs.data.prefsInfo[i, 2].isGetStar1 ? "star_on" : "star_off";
            goChild.transform.Find("Bg/Star21").GetComponent<UISprite>().spriteName = MyPrefs.data.prefsInfo[i, 2].isGetStar2 ? "star_on" : "star_off";
            goChild.transform.Find("Bg/Star22").GetComponent<UISprite>().spriteName = MyPrefs.data.prefsInfo[i, 2].isGetStar3 ? "star_on" : "star_off";
        }
    }
    
    /// <summary>
    /// Adds one stamina point per whole 108 seconds since the stored timestamp, capped at 100.
    /// After 500 s that is 500 / 108 = 4 points. The timestamp then resets to now, so the 68 s
    /// remainder is not carried over.
    /// </summary>
    private void updateStamina()
    {
        // An empty timestamp only starts the clock; nothing is gained on that frame.
        if (MyPrefs.data.lastGainStaminaDateTimeStr == String.Empty)
        {
            MyPrefs.data.lastGainStaminaDateTimeStr = DateTime.Now.ToString();
            return;
        }

        // The timestamp is written and parsed in the current culture's default DateTime format.
        int diffSecond = (int)(DateTime.Now - DateTime.Parse(MyPrefs.data.lastGainStaminaDateTimeStr)).TotalSeconds;
        
        int gainStamina = diffSecond / 108;

        if (gainStamina > 0)
        {
            MyPrefs.data.stamina += gainStamina;
            MyPrefs.data.stamina = Mathf.Min(100, MyPrefs.data.stamina);

            MyPrefs.data.lastGainStaminaDateTimeStr = DateTime.Now.ToString();

            MyPrefs.data.Save();

            MyDebug.Log("Gain Stamina!");

            dispStamina.text = "スタミナ" + String.Format("{0:D3}", MyPrefs.data.stamina) + "/100";
            staminaSlider.value = MyPrefs.data.stamina / 100.0f;
        }
    }
    
    /// <summary>
    /// Toggles music and saves the setting, applies it through the sound component, plays the
    /// button sound and calls playBGMMap. The button sprites then show the new state.
    /// </summary>
    public void actionBGM()
    {
        MyPrefs.data.playBGM = !MyPrefs.data.playBGM;
        MyPrefs.data.Save();
        
        mySound.applyPlaySettings();
        mySound.playSeBtn();
        mySound.playBGMMap();
        
        musicBtn.GetComponent<UISprite>().spriteName = MyPrefs.data.playBGM ? "bt_music_on" : "bt_music_off";
        musicBtn.GetComponent<UIButton>().normalSprite = MyPrefs.data.playBGM ? "bt_music_on" : "bt_music_off";
    }
    
    /// <summary>
    /// Same as actionBGM for sound effects, but no music call is made.
    /// </summary>
    public void actionSE()
    {
        MyPrefs.data.playSE = !MyPrefs.data.playSE;
        MyPrefs.data.Save();
        
        mySound.applyPlaySettings();
        mySound.playSeBtn();
        
        seBtn.GetComponent<UISprite>().spriteName = MyPrefs.data.playSE ? "bt_se_on" : "bt_se_off";
        seBtn.GetComponent<UIButton>().normalSprite = MyPrefs.data.playSE ? "bt_se_on" : "bt_se_off";
    }

    /// <summary>
    /// Loads the Title scene when no login date is stored or the stored date is at least one whole
    /// day before today. A stored value of midnight yesterday gives Days = 1 and loads the scene.
    /// </summary>
    private void checkResume()
    {
        if (MyPrefs.data.lastLoginDateTimeStr == String.Empty)
        {
            Application.LoadLevel("Title");
        }
        else
        {
            TimeSpan diff = DateTime.Today - DateTime.Parse(MyPrefs.data.lastLoginDateTimeStr);
            
            if (diff.Days >= 1)
            {
                Application.LoadLevel("Title");
            }
        }
    }

    /// <summary>
    /// On the Android back key, any open overlay panel closes first and the icon ads and banner
    /// return to the map state. If no panel is open, an open detail panel closes; otherwise a
    /// splash is shown.
    /// </summary>
    private void checkBackKey()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            if (backKeyMap)
            {
                hideALL();
                
                MyUtility.HideIconAd();
                HideIconAd();
                
                MyUtility.ShowBanner();
            }
            else if (detailPanelGO.GetComponent<DetailPanelScript>().isShowDetailPanel)
            {
                detailPanelGO.GetComponent<DetailPanelScript>().hideDetailPanel();
            }
            else
            {
                MyUtility.ShowSplash();
            }
        }
    }
    
    /// <summary>
    /// Waits 2.5 s, closes any detail panel, shows the help overlay and clears and saves
    /// showHelpFirst.
    /// </summary>
    IEnumerator showHelpFirst()
    {
        yield return new WaitForSeconds(2.5f);
        
        detailPanelGO.GetComponent<DetailPanelScript>().hideDetailPanel();
        NGUITools.SetActive(help, true);
        
        MyPrefs.data.showHelpFirst = false;
        MyPrefs.data.Save();
    }
    
    public void hideHelp()
    {
        NGUITools.SetActive(help, false);
    }
    
    /// <summary>
    /// Clear state is checked on column 0 only; star1 is then checked on all three columns, and
    /// stars 2 and 3 are ignored. All 47 entries cleared but entry 10 missing star1 on column 2
    /// gives 1.
    /// </summary>
    public int checkClear()
    {
        for (int i = 1; i <= 47; ++i)
        {
            if (!MyPrefs.data.prefsInfo[i, 0].isClear)
            {
                return 0;
            }
        }

        for (int i = 1; i <= 47; ++i)
        {
            for (int j = 0; j < 3; ++j)
            {
                if (!MyPrefs.data.prefsInfo[i,j].isGetStar1)
                {
                    return 1;
                }
            }
        }
        
        return 2;
    }
    
    /// <summary>
    /// Shows the icon ad component on the object created in Start, alongside MyUtility.ShowIconAd
    /// in each show method.
    /// </summary>
    private void ShowIconAd(){
        nendAdGO.GetComponent<NendAdIcon>().Show();
    }
    
    /// <summary>
    /// The counterpart of ShowIconAd, called by the hide methods and the back key.
    /// </summary>
    private void HideIconAd(){
        nendAdGO.GetComponent<NendAdIcon>().Hide();
    }
}
