/*
 * Plays the game's background music and sound effects through an array of AudioSource slots, each
 * gated by a flag. Slot 0 carries the music, slot 1 layers most effects, and slot 2 is kept for
 * the slash effect so it can be cut off before replaying. Init sets both flags; until it or a
 * switching method runs, nothing plays. The switching methods take the current state, invert it
 * and return the new one.
 */
using UnityEngine;


public class AudioSounder : MonoBehaviour
{

	/// <summary>
	/// Must hold at least three sources: index 0 for music, 1 for general effects and 2 for the
	/// slash; fewer throws IndexOutOfRangeException when the matching method runs.
	/// </summary>
	public AudioSource[] audios;
	public AudioClip bgmMain;
	public AudioClip seSlash;
	public AudioClip seButton;
	public AudioClip seItemSet;
	public AudioClip seItemOut;
	public AudioClip seUnOperation;
	public AudioClip seHeartUse;
	public AudioClip seBomb;
	public AudioClip seBombSafe;
	public AudioClip seExplosion;
	public AudioClip seKunaiShot;
	public AudioClip seMeisanDisp;
	public AudioClip seBombDisp;
	public AudioClip seBombSlash;
	public AudioClip seOtedama;
	public AudioClip seItemUse;
	public AudioClip seAllSlash;
	public AudioClip seClear;
	public AudioClip seGameOver;
	public AudioClip seButton_Yes;
	public AudioClip seButton_No;
	public AudioClip seButton_Continue;
	public AudioClip seHeartBreak;
	public AudioClip seKakin;

	/// <summary>
	/// Both flags start false, so sound and music stay silent until Init or a switching call sets
	/// them.
	/// </summary>
	bool isPlaySound;
	bool isPlayMusic;


	public void Init (bool _isPlaySound, bool _isPlayMusic)
	{
		isPlaySound = _isPlaySound;
		isPlayMusic = _isPlayMusic;
	}

	public bool SoundSwitching (bool isPlay)
	{
		// Passing true (currently on) stores and returns false; effects already playing are not
		// stopped.
		isPlaySound = !isPlay;
		return isPlaySound;
	}
	
	
	public bool MusicSwitching (bool isPlay)
	{
		isPlayMusic = !isPlay;
		// Turning on reassigns bgmMain and calls Play rather than UnPause, while turning off only
		// pauses slot 0.
		if (isPlayMusic) {
			audios [0].clip = bgmMain;
			audios [0].Play ();
		} else {
			audios [0].Pause ();
		}
		
		return isPlayMusic;
	}


	//スラッシュ
	public void PlaySoundSlash ()
	{
		// Stop runs before the flag check, so each call cuts off the previous slash on slot 2 even
		// when sound is disabled.
		audios [2].Stop ();
		if (isPlaySound) {
			audios [2].PlayOneShot (seSlash);
		}
	}

	//ボタン
	public void PlaySoundButton ()
	{
		// PlayOneShot on the shared slot 1 lets overlapping effects layer instead of interrupting
		// each other.
		if (isPlaySound) {
			audios [1].PlayOneShot (seButton);
		}
	}

	//アイテムセット
	public void PlaySoundItemSet ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seItemSet);
		}
	}

	//アイテムアウト
	public void PlaySoundItemOut ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seItemOut);
		}
	}

	//操作不可能
	public void PlaySoundUnOperation ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seUnOperation);
		}
	}

	//ハートを使った音
	public void PlaySoundHeartUse ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seHeartUse);
		}
	}

	//爆弾設置音
	public void PlaySoundBomb ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seBomb);
		}
	}

	//爆弾設置（安全）音
	public void PlaySoundBombSafe ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seBombSafe);
		}
	}

	//爆発音
	public void PlaySoundExplosion ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seExplosion);
		}
	}
	
	//クナイ発射の音
	public void PlaySoundKunaiShot ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seKunaiShot);
		}
	}
	
	//名刺表示の音
	public void PlaySoundMeisanDisp ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seMeisanDisp);
		}
	}
	
	//爆弾表示の音
	public void PlaySoundBombDisp ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seBombDisp);
		}
	}

	//切りかかる爆弾の音
	public void PlaySoundBombSlash ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seBombSlash);
		}
	}

	//オテダマ使用の音
	public void PlaySoundOtedama ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seOtedama);
		}
	}

	//アイテム使用の音
	public void PlaySoundItemUse ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seItemUse);
		}
	}

	//全体攻撃の音
	public void PlaySoundAllSlash ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seAllSlash);
		}
	}

	//クリアの音
	public void PlaySoundClear ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seClear);
		}
	}

	//ゲームオーバーの音
	public void PlaySoundGameOver ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seGameOver);
		}
	}

	//ボタン音（はい）
	public void PlaySoundButton_Yes ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seButton_Yes);
		}
	}
	
	//ボタン音（いいえ）
	public void PlaySoundButton_No ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seButton_No);
		}
	}

	//ボタン音（続ける）
	public void PlaySoundButton_Continue ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seButton_Continue);
		}
	}

	//ハート喪失
	public void PlaySoundHeartBreak ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seHeartBreak);
		}
	}

	// 課金の音
	public void PlaySoundKakin ()
	{
		if (isPlaySound) {
			audios [1].PlayOneShot (seKakin);
		}
	}



	//音楽を停止
	public void StopMusic ()
	{
		// Stops regardless of isPlayMusic; PlayMusic is the way back.
		audios [0].Stop ();
	}

	//音楽を開始
	public void PlayMusic ()
	{
		// The clip is assigned even when music is disabled, so the source is ready while staying
		// silent.
		audios [0].clip = bgmMain;
		if (isPlayMusic) {
			audios [0].Play ();
		}
	}

	



}
