/*
 * Flies a sliceable item under gravity and splits it in stages by moving its child pieces obj1 to
 * obj4 under a new Meisan. Split chooses the stage from which children remain. Update then turns
 * the item toward the cut angle, spawns the new half through makeGo, and pushes the halves apart.
 * Each half then waits WaitTime before it can be cut again. A change in the shared ItemRemoveTime
 * forces a cut. An item that leaves the play area while isOutFlag is set costs hearts.
 */
using UnityEngine;

public class Meisan : MonoBehaviour {

	private gameInfoDatas gameData;

	/// <summary>
	/// Stays INIT until Init or InitAndSplit runs, so Update skips a component that was added but
	/// not yet set up, as in makeGo.
	/// </summary>
	private int splitStatus = RET_SPLITSTATUS_INIT;
	public  const int RET_SPLITSTATUS_INIT = -1;
	public  const int RET_SPLITSTATUS_NOT_SPLIT = 0;
	public  const int RET_SPLITSTATUS_SPLIT_1 = 1;
	public  const int RET_SPLITSTATUS_SPLIT_2 = 2;
	public  const int RET_SPLITSTATUS_SPLIT_3 = 3;
	public  const int RET_SPLITSTATUS_SPLIT_AFTERWAITING = 9;
	public  const int RET_SPLITSTATUS_SPLIT_1_ALLSLICE = 11;

	/// <summary>
	/// Angle offsets added to the cut line. sDeg1 is used for the first cut of a four-piece item,
	/// and sDeg2 for later cuts.
	/// </summary>
	public  float split1DegZ;
	public  float split2DegZ;
	private float sDeg1;
	private float sDeg2;
	private float splitDeg;
	private float splitTime;
	private const float WaitTime = 0.15f;

		 public Vector3 velo;
	public  Vector3 angVelo;

	/// <summary>
	/// Set by Init and cleared by InitAndSplit, by a finished split or by a blast. While it is set,
	/// leaving the play area costs 2 Heart and spawns the out effect.
	/// </summary>
	public  bool isOutFlag;

	/// <summary>
	/// Local copy of the shared counter. When the shared value changes, Update forces a horizontal
	/// cut.
	/// </summary>
	private int	 ItemRemoveTime;

	public void Init( gameInfoDatas _gameData , Vector3 _velo ) {

		gameData = _gameData;

		sDeg1 = split1DegZ;
		sDeg2 = split2DegZ;
		velo = _velo;
		angVelo = new Vector3( Random.Range( -50f , 50f ) , Random.Range( -50f , 50f ) , Random.Range( -50f , 50f ) );
		isOutFlag = true;

		gameData.MeisanCount++;
		ItemRemoveTime	=  gameData.ItemRemoveTime;
		splitStatus = RET_SPLITSTATUS_NOT_SPLIT;
	}

	/// <summary>
	/// Sets up a half made by makeGo. It inherits motion and the parent's sDeg2 and starts in the
	/// after-split wait.
	/// </summary>
	private void InitAndSplit( gameInfoDatas _gameData , float _sDeg2 , Vector3 _velo , Vector3 _angVelo ) {
		
		gameData = _gameData;

		sDeg2 = _sDeg2;
		waitTime = WaitTime;
		velo = _velo;
		angVelo = _angVelo;
		isOutFlag = false;

		gameData.MeisanCount++;
		ItemRemoveTime	=  gameData.ItemRemoveTime;
		splitStatus = RET_SPLITSTATUS_SPLIT_AFTERWAITING;
	}

    /// <summary>
    /// Chooses a stage from the children present: all four give stage 1 (or ALLSLICE), obj1+obj2
    /// give stage 2, and obj3+obj4 give stage 3. Any other set only kicks the item perpendicular to
    /// degZ1 and starts the wait. Returns the new status, or 0 if the item is not idle.
    /// </summary>
    public int Split( float degZ1 , float degZ2 ) {

		if( splitStatus != RET_SPLITSTATUS_NOT_SPLIT ) { return 0; }

		// Saved so the ALLSLICE path can re-cut both halves along the same line.
		degZ1Bk = degZ1;
		degZ2Bk = degZ2;

		t1 = transform.FindChild( "obj1" );
		t2 = transform.FindChild( "obj2" );
		t3 = transform.FindChild( "obj3" );
		t4 = transform.FindChild( "obj4" );
		if( t1 != null && t2 != null  && t3 != null  && t4 != null ) {
			splitStatus  = gameData.ItemAllslice ? RET_SPLITSTATUS_SPLIT_1_ALLSLICE :  RET_SPLITSTATUS_SPLIT_1;
			splitDeg = makeDegree( degZ1 , degZ2 , sDeg1 , transform.rotation.eulerAngles.z );
			splitTime = 0;
		} else if( t1 != null && t2 != null  && t3 == null  && t4 == null ) {
			splitStatus = RET_SPLITSTATUS_SPLIT_2;
			splitDeg = makeDegree( degZ1 , degZ2 , sDeg2 , transform.rotation.eulerAngles.z );
			splitTime = 0;
		} else if( t1 == null && t2 == null  && t3 != null  && t4 != null ) {
			splitStatus = RET_SPLITSTATUS_SPLIT_3;
			splitDeg = makeDegree( degZ1 , degZ2 , sDeg2 , transform.rotation.eulerAngles.z );
			splitTime = 0;
		} else {
			splitStatus = RET_SPLITSTATUS_SPLIT_AFTERWAITING;
			waitTime = WaitTime;
			// Unit vector at degZ1+90. For example, degZ1=0 gives (0,1,0), so the item gets 10
			// units of upward velocity.
			uvec = new Vector3( Mathf.Cos( (degZ1 + 90f) * Mathf.Deg2Rad )  , Mathf.Sin( (degZ1 + 90f) * Mathf.Deg2Rad )  , 0f );
			velo+= uvec * 10f;
		}

		return splitStatus;
    }


	/// <summary>
	/// Creates an empty sibling with the same position and rotation, and a Meisan that copies this
	/// item's velocity before the halves are pushed apart.
	/// </summary>
	private void makeGo() {
		go = new GameObject();
		go.name = gameObject.name + "(c)";
		go.transform.parent 	 = gameObject.transform.parent;
		go.transform.position 	 = gameObject.transform.position;
		go.transform.rotation 	 = gameObject.transform.rotation;
		go.AddComponent<Meisan>();
		go.GetComponent<Meisan>().InitAndSplit( gameData  , sDeg2  , velo , angVelo);
	}

	/// <summary>
	/// Returns the normalised target (cut direction plus degTar) for whichever of the two
	/// directions rotateSa reports as the smaller turn from degNow.
	/// </summary>
	private float makeDegree( float deg1 , float deg2 , float degTar , float degNow ) {
		d1 = gameData.rotateSa( degNow , deg1 + degTar );
		d2 = gameData.rotateSa( degNow , deg2 + degTar );
		return (Mathf.Abs( d1 ) < Mathf.Abs( d2 )) ? gameData.ChgDeg( deg1 + degTar ) : gameData.ChgDeg( deg2 + degTar ) ;
	}

	private float d1;
	private float d2;
	private float waitTime;
	private Vector3 uvec;
	private float pow;			
	private float moveVec;
	private Meisan cs_Meisan;
	private GameObject goOutFire;
	private int hitret;
	private float degZ1Bk;
	private float degZ2Bk;
	private Transform t1;
	private Transform t2;
	private Transform t3;
	private Transform t4;
	private GameObject go;

	void Update () {

		if( splitStatus == RET_SPLITSTATUS_INIT ) { return; }
		if( gameData.gameStatus == gameInfoDatas._GAME_STATUS.GAMEOVER ) { Destroy( gameObject ); return;  }
		if( gameData.gameStatus != gameInfoDatas._GAME_STATUS.PLAYING ) { return; }

		moveVec = gameData.MoveVecSpeed;
		if( gameData.ItemSlow ) { moveVec = 0.1f; }
		if( gameData.ItemStop ) { moveVec = 0f; }

		// moveVec scales both movement and gravity, so ItemStop freezes the item in place.
		transform.position = transform.position + velo * Time.deltaTime * moveVec;

		velo.y += moveVec * Physics.gravity.y * Time.deltaTime;

		// The item spins freely only while idle. During a split, its z angle is driven toward
		// splitDeg instead.
		if( splitStatus == RET_SPLITSTATUS_NOT_SPLIT ) { transform.eulerAngles += moveVec * angVelo * Time.deltaTime; }

		// The margins are 3 units below, 10 above and 5 to each side of the play area.
		if( transform.position.y < gameData.Ymin - 3 
		 || transform.position.y > gameData.Ymax + 10 
		 || transform.position.x < gameData.Xmin - 5 
		 || transform.position.x > gameData.Xmax + 5 ) { 
			gameData.MeisanCount--;
			if( isOutFlag ) {
				gameData.Heart -= 2;
				gameData.OutCount++;
				goOutFire = (GameObject)Instantiate( gameData.goOutFire , new Vector3( transform.position.x , gameData.Ymin , 9f ) , Quaternion.identity );
				goOutFire.SendMessage( "Init" , gameData.Ymin  );
				gameData.snd.PlaySoundHeartBreak();
			}
			Destroy( gameObject );

		} else if( ItemRemoveTime != gameData.ItemRemoveTime ) { 
			// Treated as a cut along 0/180 degrees. Any status other than 0 or INIT is passed to
			// PointManage.
			ItemRemoveTime	=  gameData.ItemRemoveTime;

			hitret = this.Split( 0 , 180f ); 
			switch( hitret ) {
			case RET_SPLITSTATUS_INIT :
			case RET_SPLITSTATUS_NOT_SPLIT : break;
			default : gameData.PointManage( hitret ,  new Vector3( transform.position.x , transform.position.y , 0 ) ,true ); break;
			}

		} else {

			if( gameData.BomingTime > 0f && gameData.BomingTime <= gameData._BomAfterTime ) {
				isOutFlag = false;
				velo += (transform.position - gameData.BomPos).normalized * 10f ;
			}

			// After a split the item waits WaitTime (0.15 s) before Split will accept it again.
			if( RET_SPLITSTATUS_SPLIT_AFTERWAITING == splitStatus ) {
				waitTime -= Time.deltaTime;
				if( waitTime <= 0 ) { splitStatus = RET_SPLITSTATUS_NOT_SPLIT; }
			} else {

				if( RET_SPLITSTATUS_NOT_SPLIT != splitStatus ) {
	
					// Turns z toward splitDeg at up to 1200 degrees per second. The split fires
					// when z is within 1 degree of splitDeg or after 0.1 s.
					transform.eulerAngles = new Vector3(
						transform.eulerAngles.x , 
						transform.eulerAngles.y , 
						Mathf.MoveTowardsAngle( transform.eulerAngles.z , splitDeg  , 1200f * Time.deltaTime )
					);

					splitTime += Time.deltaTime;

					if( Mathf.Abs( transform.rotation.eulerAngles.z  - splitDeg ) < 1f || 0.1f <= splitTime ) {

						// Moves the other half's pieces under the new object: obj3 and obj4 for
						// stage 1, obj2 for stage 2, obj4 for stage 3. pow sets how hard the
						// halves separate.
						switch( splitStatus ) {
						case RET_SPLITSTATUS_SPLIT_1 : this.makeGo();
								  t3 = transform.FindChild( "obj3" );
								  t4 = transform.FindChild( "obj4" );
									  t3.parent = null;
								      t3.parent = go.transform;
								      t4.parent = null;
   									  t4.parent = go.transform;
									  pow = 5f;
									  break;
						case RET_SPLITSTATUS_SPLIT_1_ALLSLICE : this.makeGo();
								  t3 = transform.FindChild( "obj3" );
								  t4 = transform.FindChild( "obj4" );
								      t3.parent = null;
								      t3.parent = go.transform;
								      t4.parent = null;
								      t4.parent = go.transform;
									  pow = 5f;
									  break;
						case RET_SPLITSTATUS_SPLIT_2 : this.makeGo();
								  t2 = transform.FindChild( "obj2" );
						 			  t2.parent = null;
						 			  t2.parent = go.transform;
						 			  pow = 6f;
						 			  break;
						case RET_SPLITSTATUS_SPLIT_3 : this.makeGo();
								  t4 = transform.FindChild( "obj4" );
						 			  t4.parent = null;
						 			  t4.parent = go.transform;
						 			  pow = 7f;
						 			  break;
						}

						isOutFlag = false;

						cs_Meisan = go.GetComponent<Meisan>();
						// Both halves re-cut at once along the saved line. The statuses are reset
						// to NOT_SPLIT first, because Split acts only on idle items and the child
						// starts waiting. Holding obj1+obj2 and obj3+obj4, the halves go to stages
						// 2 and 3. Setting splitDeg to the current angle makes them split on the
						// next frame without turning.
						if( splitStatus == RET_SPLITSTATUS_SPLIT_1_ALLSLICE ) {
							cs_Meisan.splitStatus = RET_SPLITSTATUS_NOT_SPLIT;
							cs_Meisan.Split( degZ1Bk , degZ2Bk );
							cs_Meisan.splitDeg = go.transform.rotation.eulerAngles.z ;
							splitStatus = RET_SPLITSTATUS_NOT_SPLIT;
							this.Split( degZ1Bk , degZ2Bk );
							splitDeg = transform.rotation.eulerAngles.z ;
						} else {
							// Pushes the halves apart perpendicular to the cut. For example,
							// splitDeg 0 with pow 5 adds (0,5,0) here and (0,-5,0) to the new
							// half.
							uvec = new Vector3( Mathf.Cos( (splitDeg + 90f) * Mathf.Deg2Rad )  , Mathf.Sin( (splitDeg + 90f) * Mathf.Deg2Rad ), 0f );
							velo += uvec * pow;
							cs_Meisan.velo += -uvec * pow;
							splitStatus = RET_SPLITSTATUS_SPLIT_AFTERWAITING;
							waitTime = WaitTime;
						}
					} 


				}
			}
		}
    }
}
