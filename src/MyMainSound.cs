/*
 * Plays looping background music and short sound effects through two AudioSources that Awake adds
 * to this GameObject, one for music and one for effects, so neither interrupts the other. The
 * on/off flags bgmPlay and sePlay are copied from MyPrefs.data. Every play method checks its flag
 * before starting a clip, and the stop methods ignore the flags.
 */
using UnityEngine;

public class MyMainSound : MonoBehaviour {
	private AudioSource audioSource;
	private AudioSource seSource;
	
	public bool bgmPlay;
	public bool sePlay;

	public AudioClip bgmMap;
	public AudioClip bgmEnding;

	public AudioClip se_ok;
	public AudioClip se_cancel;
	public AudioClip se_ng;
	public AudioClip se_btn_y;
	public AudioClip se_btn_n;
	public AudioClip se_btn_shop;
	public AudioClip se_btn;
	public AudioClip se_play;
	public AudioClip se_info;
	public AudioClip se_item;
	public AudioClip se_bone;
	public AudioClip se_walk;
	public AudioClip se_lose;
	public AudioClip se_win;
	public AudioClip se_success;
	public AudioClip se_fail;
	public AudioClip se_bu;

    void Awake () {
		// The music source holds one clip at a time and is stopped and reassigned on each music
		// change.
		audioSource = gameObject.AddComponent<AudioSource>();
		// The effects source uses PlayOneShot, so several effects can overlap on it without
		// replacing a clip.
		seSource = gameObject.AddComponent<AudioSource>();
		// This runs in Awake, so if MyPrefs.Load has not run yet, the lazy getter builds a default
		// instance and both flags start true.
		applyPlaySettings();
	}
	
	private void Start () {

	}

	/// <summary>
	/// The flags are copies, so call this again after changing MyPrefs.data; it does not stop music
	/// that is already playing.
	/// </summary>
	public void applyPlaySettings() {
		bgmPlay = MyPrefs.data.playBGM;
		sePlay = MyPrefs.data.playSE;
	}

	public void playBGMMap() {
		// Because the source is stopped first, a call with music turned off still silences
		// whatever was playing.
		if(audioSource.isPlaying) {
			audioSource.Stop();
		}
		
		if(bgmPlay) {
			audioSource.clip = bgmMap;
			audioSource.loop = true;
			audioSource.Play();
		}
	}
	
	public void playBGMEnding() {
		if(audioSource.isPlaying) {
			audioSource.Stop();
		}
		
		if(bgmPlay) {
			audioSource.clip = bgmEnding;
			audioSource.loop = true;
			audioSource.Play();
		}
	}
	
	public void stopBGM() {
		audioSource.Stop();
	}

	public void playSeOk() {
		if(sePlay) {
			seSource.PlayOneShot(se_ok);
		}
	}
	public void playSeCancel() {
		if(sePlay) {
			seSource.PlayOneShot(se_cancel);
		}
	}
	public void playSeNg() {
		if(sePlay) {
			seSource.PlayOneShot(se_ng);
		}
	}
	public void playSeBtn() {
		if(sePlay) {
			seSource.PlayOneShot(se_btn);
		}
	}
	public void playSeBtnY() {
		if(sePlay) {
			seSource.PlayOneShot(se_btn_y);
		}
	}
	public void playSeBtnN() {
		if(sePlay) {
			seSource.PlayOneShot(se_btn_n);
		}
	}
	public void playSeBtnShop() {
		if(sePlay) {
			seSource.PlayOneShot(se_btn_shop);
		}
	}
	public void playSePlay() {
		if(sePlay) {
			seSource.PlayOneShot(se_play);
		}
	}
	public void playSeInfo() {
		if(sePlay) {
			seSource.PlayOneShot(se_info);
		}
	}
	public void playSeItem() {
		if(sePlay) {
			seSource.PlayOneShot(se_item);
		}
	}
	public void playSeBone() {
		if(sePlay) {
			seSource.PlayOneShot(se_bone);
		}
	}
	public void playSeWalk() {
		if(sePlay) {
			seSource.PlayOneShot(se_walk);
		}
	}
	public void playSeLose() {
		if(sePlay) {
			seSource.PlayOneShot(se_lose);
		}
	}
	public void playSeWin() {
		if(sePlay) {
			seSource.PlayOneShot(se_win);
		}
	}
	public void playSeSuccess() {
		if(sePlay) {
			seSource.PlayOneShot(se_success);
		}
	}
	public void playSeFail() {
		if(sePlay) {
			seSource.PlayOneShot(se_fail);
		}
	}
	public void playSeBu() {
		if(sePlay) {
			seSource.PlayOneShot(se_bu);
		}
	}
	
	public void stopSE() {
		seSource.Stop();
	}
	
}
