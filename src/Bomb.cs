/*
 * Moves a thrown bomb under gravity scaled by the shared game speed and the slow and stop items,
 * and handles hits. A hit through bomb() either deflects the bomb during a safe window or starts a
 * 0.6-second shake, after which the bomb is destroyed. Init adds one to the shared MeisanCount,
 * and the count drops by one when the bomb shakes out or leaves the play area.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {

	private gameInfoDatas gameData;

	private Vector3 velo;
	private Vector3 angVelo;

	private bool isBomb;
	private float BombEndTime;
	private bool isBombSafe;

	private Vector3 nowPos;
	private bool isRight;

	private float moveVec;

	// Use this for initialization
	public void Init( gameInfoDatas _gameData , Vector3 _velo ) {

		gameData = _gameData;
		gameData.MeisanCount++;

		BombEndTime = 0f;
		velo = _velo;
		angVelo = Vector3.zero;
		isBombSafe = false;
		isBomb = false;
	}

	/// <summary>
	/// Returns 0 if the bomb was already deflected, 1 if it is deflected because BombSafeTime is
	/// running, and 2 if the shake starts.
	/// </summary>
	public int bomb( Vector3 vec ) {
		if( isBombSafe ) { return 0; }
		if( gameData.BombSafeTime > 0f ) {
			isBombSafe = true;
			velo += vec * 10f;
			return 1;
		}
		nowPos = transform.position;
		isRight = true;
		BombEndTime = 0.6f;
		isBomb = true;
		return 2;
	}

	public void bombFlip( Vector3 vec ) {
		isBombSafe = true;
		velo += vec * 5f;
	}

	public void bombFlip2( Vector3 vec ) {
		isBombSafe = true;
		velo += vec * 0.5f;
	}

	// Update is called once per frame
	void Update () {

		if( gameData.gameStatus == gameInfoDatas._GAME_STATUS.GAMEOVER ) { Destroy( gameObject ); return;  }
		if( gameData.gameStatus != gameInfoDatas._GAME_STATUS.PLAYING ) { return; }

		if( isBomb ) {
			// Alternates 5*deltaTime right and left of the frozen position each frame.
			transform.position = nowPos + (isRight ?  Vector3.right : Vector3.left ) * 5f * Time.deltaTime;
			isRight = !isRight;

			BombEndTime -= Time.deltaTime;
			if( BombEndTime <= 0f ) {
				gameData.MeisanCount--;
				Destroy( gameObject ); 
			}

			return;
		}

		// While BomingTime is in (0, _BomAfterTime], each frame adds 10 units of velocity pointing
		// away from BomPos.
		if( gameData.BomingTime > 0f && gameData.BomingTime <= gameData._BomAfterTime ) {
			velo += (transform.position - gameData.BomPos ).normalized * 10f ;
		}

		moveVec = gameData.MoveVecSpeed;
		if( gameData.ItemSlow ) { moveVec = 0.1f; }
		if( gameData.ItemStop ) { moveVec = 0f; }

		transform.position = transform.position + velo * Time.deltaTime * moveVec;
		velo.y += moveVec * Physics.gravity.y * Time.deltaTime;
		transform.eulerAngles += moveVec * angVelo * Time.deltaTime; 

		if( transform.position.y < gameData.Ymin - 3 
		 || transform.position.y > gameData.Ymax + 10 
		 || transform.position.x < gameData.Xmin - 5 
		 || transform.position.x > gameData.Xmax + 5 ) { 
			gameData.MeisanCount--;
			Destroy( gameObject );
		}

	}
}
