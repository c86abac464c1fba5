/*
 * Spawns thrown objects in scripted waves. A per-level list of string tokens is read one at a
 * time. Letter tokens create OutputBase subclass tasks that instantiate prefabs with launch
 * velocities, and numeric tokens set the wait before the next token. SetGameData must run before
 * init, and Move is meant to run once per frame because its countdowns use Time.deltaTime. Each
 * frame Move reads the next token once the wait is over, ticks every live task, drops finished
 * ones and returns true when throwing is over. All tasks share one meisanNo counter, passed by
 * ref, that numbers spawned object names.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Public GameObject fields here are serialized by Unity, so they can be assigned in the inspector;
/// the nested OutputBase subclasses are plain classes created per token in Move and are not
/// components.
/// </summary>
public class controller_MeisanOutput2 : MonoBehaviour
{
    /// <summary>
    /// Jagged table in which every row holds eight entries, each either 0 or 90.
    /// </summary>
    public int[][] MeisanSplitDegs =
    {
        new int[] { 0, 0, 0, 0, 0, 90, 90, 0 },
        new int[] { 90, 0, 0, 90, 90, 0, 0, 90 },
        new int[] { 90, 0, 0, 90, 0, 90, 90, 0 },
        new int[] { 90, 90, 0, 90, 0, 0, 0, 90 },
        new int[] { 0, 90, 90, 90, 90, 90, 0, 90 },
        new int[] { 0, 90, 90, 0, 0, 0, 90, 0 },
        new int[] { 0, 90, 0, 90, 0, 90, 0, 0 },
        new int[] { 90, 90, 90, 90, 0, 0, 0, 0 },
        new int[] { 0, 0, 90, 0, 90, 0, 90, 0 },
        new int[] { 90, 90, 0, 90, 0, 90, 0, 90 },
        new int[] { 0, 90, 90, 0, 0, 0, 0, 90 },
        new int[] { 0, 90, 90, 0, 0, 0, 0, 0 },
        new int[] { 90, 90, 90, 0, 0, 90, 0, 0 },
        new int[] { 0, 90, 0, 90, 90, 0, 0, 0 },
        new int[] { 0, 0, 0, 0, 90, 0, 90, 0 },
        new int[] { 0, 90, 90, 90, 0, 90, 0, 0 },
        new int[] { 90, 0, 0, 90, 90, 90, 0, 90 },
        new int[] { 0, 0, 0, 0, 0, 90, 0, 0 },
        new int[] { 90, 90, 0, 90, 0, 90, 0, 90 },
        new int[] { 0, 90, 0, 90, 0, 90, 0, 90 },
        new int[] { 0, 90, 90, 90, 0, 90, 0, 0 },
        new int[] { 0, 90, 90, 0, 0, 90, 90, 90 },
        new int[] { 90, 90, 0, 0, 90, 0, 0, 90 },
        new int[] { 0, 0, 0, 90, 90, 0, 90, 90 },
        new int[] { 0, 0, 0, 0, 90, 90, 0, 0 },
        new int[] { 90, 0, 0, 90, 90, 0, 90, 0 },
        new int[] { 0, 90, 0, 90, 90, 90, 90, 90 },
        new int[] { 90, 90, 0, 90, 0, 0, 0, 90 },
        new int[] { 90, 0, 90, 0, 0, 90, 90, 0 },
        new int[] { 90, 0, 90, 0, 0, 0, 0, 0 },
        new int[] { 0, 0, 90, 0, 0, 0, 90, 90 },
        new int[] { 90, 90, 90, 0, 90, 0, 90, 90 },
        new int[] { 0, 90, 0, 90, 90, 0, 90, 90 },
        new int[] { 0, 0, 90, 0, 90, 0, 0, 90 },
        new int[] { 0, 0, 90, 90, 0, 90, 0, 90 },
        new int[] { 0, 0, 0, 90, 90, 0, 90, 90 },
        new int[] { 0, 90, 0, 90, 90, 90, 90, 90 },
        new int[] { 90, 0, 0, 0, 0, 0, 90, 90 },
        new int[] { 0, 0, 0, 90, 90, 90, 0, 90 },
        new int[] { 0, 90, 0, 0, 90, 0, 0, 90 },
        new int[] { 90, 90, 0, 0, 0, 0, 0, 90 },
        new int[] { 0, 90, 0, 90, 0, 0, 0, 90 },
        new int[] { 0, 90, 0, 90, 0, 90, 0, 0 },
        new int[] { 90, 0, 90, 90, 0, 0, 0, 90 },
        new int[] { 90, 0, 0, 0, 90, 90, 0, 90 },
        new int[] { 90, 0, 0, 90, 0, 90, 90, 90 },
        new int[] { 90, 90, 90, 0, 0, 0, 90, 90 },
    };

    // 演出クラス定義
    public class OutputBase
    {
        /// <summary>
        /// Item flags read from this (ItemStop, ItemSlow, ItemNobom) and the layout values Xmin,
        /// Xmax, Xlen, Ylen, Xcen are read at each use, not cached at Init.
        /// </summary>
        public gameInfoDatas gameData;
        /// <summary>
        /// Prefabs and parent come from the controller's own fields at Init; makeMeisan chooses
        /// PrehabBom when isBomb is set, otherwise a random entry of PrehabModels.
        /// </summary>
        public GameObject PrehabBom;
        public GameObject[] PrehabModels;
        public GameObject MeisanParent;

        public int moi, moj, mok;
        /// <summary>
        /// Staggered patterns do their one-time setup on the first Move call while this is false;
        /// Init clears it, so the setup always runs again after Init.
        /// </summary>
        public bool moIsInit;
        /// <summary>
        /// moPos counts completed spawn steps from 0; the pattern ends once it reaches moPosMax,
        /// which comes from gameData.getMeisanNum().
        /// </summary>
        public int moPos, moPosMax;
        /// <summary>
        /// moInterval is the scaled time left before the next spawn step; moIntervalNextTime is the
        /// value it is reloaded with after each step (0.2 in most patterns, computed per step in Q
        /// and S).
        /// </summary>
        public float moInterval, moIntervalNextTime;
        /// <summary>
        /// moSX is the launch X, moEX the X the throw heads for and moEY the rise height passed to
        /// makeMeisan; moEY_Next is the next step's height, used only for Q and S timing.
        /// </summary>
        public float moSX, moEX, moEY, moEY_Next;
        /// <summary>
        /// Time the next, lower throw in Q and S needs to reach its height; subtracting it from the
        /// current throw's rise time gives the launch gap.
        /// </summary>
        public float moIntervalNextTime_TopTime;
        /// <summary>
        /// Set by Move when the pattern has spawned everything; the controller removes the task in
        /// the same frame it sees this.
        /// </summary>
        public bool isEndFlag;
        public bool isRight, isBomb;
        /// <summary>
        /// Holds only the most recently spawned object; each makeMeisan call overwrites it.
        /// </summary>
        public GameObject moGo;


        /// <summary>
        /// Must be called before the first Move, since Move dereferences gameData and the prefabs;
        /// the controller calls it right after constructing each task.
        /// </summary>
        public void Init(gameInfoDatas _gameData, GameObject _PrehabBom, GameObject[] _PrehabModels, GameObject _MeisanParent, bool _isRight, bool _isBomb)
        {
            gameData = _gameData;
            PrehabBom = _PrehabBom;
            PrehabModels = _PrehabModels;
            MeisanParent = _MeisanParent;
            // Resetting this makes the next Move of a staggered pattern rerun its setup, which
            // reloads counters, heights and positions.
            moIsInit = false;
            isRight = _isRight;


            // ボム出す
            isBomb = _isBomb;

            isEndFlag = false;      // 生き返らせる
        }

        /// <summary>
        /// Polled by the controller after every Move round; true means the task can be discarded.
        /// </summary>
        public bool isEnd()
        {
            return isEndFlag;
        }


        /// <summary>
        /// Base version does nothing; each subclass spawns one step per call, or its whole batch in
        /// one call, and advances the shared meisanNo through makeMeisan.
        /// </summary>
        public virtual void Move(ref int meisanNo)
        {
        }


        // 名参吹き出し作成

        public void makeMeisan(bool isBomb, float startX, float endX, float endY, ref int meisanNo)
        {

            // Under ItemNobom a bomb spawn is dropped before anything is created and meisanNo is
            // not advanced, so names stay consecutive; non-bomb spawns ignore this flag.
            if (isBomb && gameData.ItemNobom)
            {
                return;

            }


            if (isBomb)
            {
                // Every spawn starts at X=startX, two units below Ymin, at a random depth between
                // 4 and 6 and with a random tilt of up to ±20, ±30 and ±40 degrees about X, Y and
                // Z.
                moGo = Instantiate(PrehabBom, new Vector3(startX, gameData.Ymin - 2, Random.Range(4f, 6f)), Quaternion.Euler(Random.Range(-20f, 20f), Random.Range(-30f, 30f), Random.Range(-40f, 40f))) as GameObject;
                moGo.name = "Bomb" + meisanNo;
                moGo.transform.parent = MeisanParent.transform;
                // One extra unit is added to the requested height before the launch velocity is
                // computed, so the object rises to endY + 1 above its spawn height.
                moGo.GetComponent<Bomb>().Init(gameData, makeVelo(startX, endX, endY + 1));
                gameData.snd.PlaySoundBombDisp();
            }
            else
            {
                // The int overload of Random.Range excludes its upper bound, so any index of
                // PrehabModels can be chosen and Length is never used as an index.
                moGo = Instantiate(PrehabModels[Random.Range(0, PrehabModels.Length)], new Vector3(startX, gameData.Ymin - 2, Random.Range(4f, 6f)), Quaternion.Euler(Random.Range(-20f, 20f), Random.Range(-30f, 30f), Random.Range(-40f, 40f))) as GameObject;
                moGo.name = "Meisan" + meisanNo;
                // Parenting under MeisanParent matters beyond grouping: the controller's end check
                // waits until MeisanParent has no children left.
                moGo.transform.parent = MeisanParent.transform;
                moGo.GetComponent<Meisan>().Init(gameData, makeVelo(startX, endX, endY + 1));
                gameData.snd.PlaySoundMeisanDisp();
            }
            // meisanNo is the controller's field passed by ref through Move, so the count runs
            // across all tasks and rounds until init resets it to 0.
            meisanNo++;
        }

        /// <summary>
        /// Scratch field for the vertical launch speed, overwritten on every makeVelo call.
        /// </summary>
        float mvY;
        /// <summary>
        /// Returns the launch velocity for a throw that climbs eY and is above the midpoint of sX
        /// and eX when it peaks, so it comes back to launch height at eX; Z speed is 0.
        /// </summary>
        private Vector3 makeVelo(float sX, float eX, float eY)
        {
            // With g = -Physics.gravity.y, the vertical speed that just reaches height eY is
            // sqrt(2·g·eY); for g=10 and eY=5 that is 10.
            mvY = Mathf.Sqrt(2 * -Physics.gravity.y * eY);
            // The time to the peak is mvY/g, and the X speed covers half of (eX - sX) in that
            // time; with g=10, mvY=10 and eX - sX = 4, it gives 2 units per second, peaking 2
            // units along.
            return new Vector3((eX - sX) / 2 * -Physics.gravity.y / mvY, mvY, 0);
        }


        /// <summary>
        /// Splits the width Xlen[0] into pmax+1 equal gaps and returns the (p+1)th inner point from
        /// Xmin; e.g. Xmin=-5, Xlen[0]=10, pmax=4 gives -3, -1, 1, 3 for p=0..3, never an edge.
        /// </summary>
        public float getPositionFromTheLeftX(int p, int pmax)
        {
            return gameData.Xmin + (gameData.Xlen[0] / (pmax + 1) * (p + 1));
        }

        /// <summary>
        /// Mirror of the left version measured back from Xmax; with the same numbers p=0..3 gives
        /// 3, 1, -1, -3.
        /// </summary>
        public float getPositionFromTheRightX(int p, int pmax)
        {
            return gameData.Xmax - (gameData.Xlen[0] / (pmax + 1) * (p + 1));
        }

        /// <summary>
        /// Same stepping with half the gap, so the points stay in the left half; Xmin=-5,
        /// Xlen[0]=10, pmax=4 gives -4, -3, -2, -1.
        /// </summary>
        public float getPositionFromTheLeftX_Half(int p, int pmax)
        {
            return gameData.Xmin + (gameData.Xlen[0] / ((pmax + 1) * 2) * (p + 1));
        }

        /// <summary>
        /// Right-half mirror of the half version; the same example gives 4, 3, 2, 1.
        /// </summary>
        public float getPositionFromTheRightX_Half(int p, int pmax)
        {
            return gameData.Xmax - (gameData.Xlen[0] / ((pmax + 1) * 2) * (p + 1));
        }

        /// <summary>
        /// Divides [x1, x2] into pmax+1 gaps stepping up from x1; x1=0, x2=10, pmax=4 gives 2, 4,
        /// 6, 8, with both ends excluded.
        /// </summary>
        public float getPositionFromTheLeftX_Range(int p, int pmax, float x1, float x2)
        {
            return x1 + (((x2 - x1) / (pmax + 1)) * (p + 1));
        }

        /// <summary>
        /// Same gaps stepping down from x2; x1=0, x2=10, pmax=4 gives 8, 6, 4, 2.
        /// </summary>
        public float getPositionFromTheRightX_Range(int p, int pmax, float x1, float x2)
        {
            return x2 - (((x2 - x1) / (pmax + 1)) * (p + 1));
        }

        /// <summary>
        /// Offsets from Xmin + Xlen[2] by p steps of Xlen[0]/(2·pmax), and p may be negative; with
        /// Xlen[0]=8 and pmax=4 the step is 1, so p=±3 lands 3 units either side.
        /// </summary>
        public float getPositionFromTheCenterX(int p, int pmax)
        {
            return gameData.Xmin + gameData.Xlen[2] + (gameData.Xlen[0] / (pmax * 2) * p);
        }

        /// <summary>
        /// Steps down from y2 toward y1; y1=2, y2=12, pmax=4 gives heights 10, 8, 6, 4, so later
        /// steps peak lower and neither bound is reached.
        /// </summary>
        public float getPositionFromTheTopY_Range(int p, int pmax, float y1, float y2)
        {
            return y2 - (((y2 - y1) / (pmax + 1)) * (p + 1));
        }

    }

    // 右下から斜めにランダムで名参を投げる。
    // e.g. BAR, BAL
    public class MeisanOutputA : OutputBase
    {
        /// <summary>
        /// Spawns a single throw and finishes in the same call, so the task lives for one frame.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            // The start is kept at least Xlen[3] away from the side it throws toward, leaving room
            // for the drift chosen next.
            moSX = isRight ? Random.Range(gameData.Xmin2, gameData.Xmax2 - gameData.Xlen[3]) : Random.Range(gameData.Xmin2 + gameData.Xlen[3], gameData.Xmax2);
            // The target lies between the start and the outer bound on the isRight side, so the
            // throw drifts toward +X when isRight, toward -X otherwise, or goes straight up if the
            // random pick equals moSX.
            moEX = isRight ? Random.Range(moSX, gameData.Xmax2) : Random.Range(gameData.Xmin2, moSX);
            // Rise height drawn from [Ylen[2] + Ylen[4], Ylen[1]]; most patterns use this same
            // range.
            moEY = Random.Range(gameData.Ylen[2] + gameData.Ylen[4], gameData.Ylen[1]);
            makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);

            isEndFlag = true;
        }
    }

    // 右から名参を投げる。
    // e.g. BBR, BBL
    public class MeisanOutputB : OutputBase
    {
        /// <summary>
        /// Straight-up throws at evenly spaced X positions, one per 0.2 scaled seconds, walking
        /// across the width from the left edge when isRight and from the right edge otherwise; all
        /// share one height.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            // One-time setup; moInterval starts at 0 so the first throw happens on this same call.
            if (!moIsInit)
            {
                moIsInit = true;
                moInterval = 0;
                moIntervalNextTime = 0.2f;
                moPos = 0;
                moPosMax = gameData.getMeisanNum();
                moEY = Random.Range(gameData.Ylen[2] + gameData.Ylen[4], gameData.Ylen[1]);
            }
            if (moInterval > 0)
            {
                // The countdown freezes under ItemStop (ItemStop is tested first) and runs at a
                // tenth of the speed under ItemSlow; returning here means a spawn comes on the
                // first call after the countdown reaches zero.
                moInterval -= Time.deltaTime * (gameData.ItemStop ? 0 : gameData.ItemSlow ? 0.1f : 1);
                return;
            }

            // Equal start and target X gives a zero X velocity in makeVelo, so each object rises
            // and falls in place.
            moSX = moEX = isRight ? getPositionFromTheLeftX(moPos, moPosMax) : getPositionFromTheRightX(moPos, moPosMax);
            makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
            moInterval = moIntervalNextTime;
            moPos++;

            // The end test comes after the spawn, so at least one throw happens even when
            // getMeisanNum returns 0.
            if (moPos >= moPosMax)
            {
                isEndFlag = true;
            }
        }
    }

    // 上半分にまんなかから広がるように名参を投げる。
    // e.g. BC
    public class MeisanOutputC : OutputBase
    {
        /// <summary>
        /// Fans outward from one spot: the first step throws one object at the centre offset, each
        /// later step throws a mirrored pair one step further out, 0.2 scaled seconds apart.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            if (!moIsInit)
            {
                moIsInit = true;
                moInterval = 0;
                moIntervalNextTime = 0.2f;
                moPos = 0;
                moPosMax = gameData.getMeisanNum();
                moEY = Random.Range(gameData.Ylen[2] + gameData.Ylen[4], gameData.Ylen[1]);
            }
            if (moInterval > 0)
            {
                moInterval -= Time.deltaTime * (gameData.ItemStop ? 0 : gameData.ItemSlow ? 0.1f : 1);
                return;
            }

            // With moPosMax=4 the steps throw at offsets 0, then ±1, ±2, ±3, which makes seven
            // objects over four steps.
            if (moPos == 0)
            {
                moSX = moEX = getPositionFromTheCenterX(0, moPosMax);
                makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
                moInterval = moIntervalNextTime;
            }
            else
            {
                moSX = moEX = getPositionFromTheCenterX(moPos, moPosMax);
                makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
                // The same step count with a negative sign gives the mirror point on the other
                // side of the centre offset.
                moSX = moEX = getPositionFromTheCenterX(-moPos, moPosMax);
                makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
                moInterval = moIntervalNextTime;
            }
            moPos++;

            if (moPos >= moPosMax)
            {
                isEndFlag = true;
            }
        }
    }

    // 上半分にまんなか寄りから集まるように名参を投げる。
    // e.g. BD
    public class MeisanOutputD : OutputBase
    {
        /// <summary>
        /// Reverse of C: mirrored pairs start at the outermost offset and close inward, ending with
        /// a single throw at the centre offset.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            if (!moIsInit)
            {
                moIsInit = true;
                moInterval = 0;
                moIntervalNextTime = 0.2f;
                moPos = 0;
                moPosMax = gameData.getMeisanNum();
                moEY = Random.Range(gameData.Ylen[2] + gameData.Ylen[4], gameData.Ylen[1]);
            }
            if (moInterval > 0)
            {
                moInterval -= Time.deltaTime * (gameData.ItemStop ? 0 : gameData.ItemSlow ? 0.1f : 1);
                return;
            }

            // The last step throws the single centre object; this branch sets no new interval, but
            // the task ends on this step anyway.
            if (moPos + 1 == moPosMax)
            {
                moSX = moEX = getPositionFromTheCenterX(0, moPosMax);
                makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
            }
            else
            {
                // Offset moPosMax - moPos - 1 shrinks each step; with moPosMax=4 the pairs are ±3,
                // ±2, ±1 and then the centre comes last.
                moSX = moEX = getPositionFromTheCenterX(moPosMax - moPos - 1, moPosMax);
                makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
                moSX = moEX = getPositionFromTheCenterX(-(moPosMax - moPos - 1), moPosMax);
                makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
                moInterval = moIntervalNextTime;
            }

            moPos++;

            if (moPos >= moPosMax)
            {
                isEndFlag = true;
            }
        }
    }

    // 上半分同じX座標で少しづつ順番にずらしながら名参を投げる。
    // e.g. BE
    public class MeisanOutputE : OutputBase
    {
        /// <summary>
        /// Repeats straight-up throws from one random X chosen at setup, getMeisanNum times, 0.2
        /// scaled seconds apart, all at the same height.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            if (!moIsInit)
            {
                moIsInit = true;
                moInterval = 0;
                moIntervalNextTime = 0.2f;
                moPos = 0;
                moPosMax = gameData.getMeisanNum();
                // Start and target are fixed together here, so every throw of this task rises in
                // place at the same spot.
                moSX = moEX = Random.Range(gameData.Xmin2, gameData.Xmax2);
                moEY = Random.Range(gameData.Ylen[2] + gameData.Ylen[4], gameData.Ylen[1]);
            }
            if (moInterval > 0)
            {
                moInterval -= Time.deltaTime * (gameData.ItemStop ? 0 : gameData.ItemSlow ? 0.1f : 1);
                return;
            }
            makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
            moInterval = moIntervalNextTime;
            moPos++;

            if (moPos >= moPosMax)
            {
                isEndFlag = true;
            }
        }
    }

    // 一列に広がり、上から投げる
    // e.g. BF
    public class MeisanOutputF : OutputBase
    {
        /// <summary>
        /// Spawns the whole row in one call: getMeisanNum straight-up throws evenly spaced across
        /// the width, sharing one height, then it finishes.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            moEY = Random.Range(gameData.Ylen[2] + gameData.Ylen[4], gameData.Ylen[1]);
            moPosMax = gameData.getMeisanNum();
            moPos = 0;
            // A count of 0 skips the loop, so nothing is spawned but the task still ends.
            while (moPos < moPosMax)
            {
                moSX = moEX = getPositionFromTheLeftX(moPos, moPosMax);
                makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
                moPos++;
            }
            isEndFlag = true;
        }
    }

    // 右から名参を、目の前でVの字に投げる。
    // e.g. BGR, BGL
    public class MeisanOutputG : OutputBase
    {
        /// <summary>
        /// Staggered throws along one fixed path that crosses Xcen to the mirror point on the other
        /// side, 0.2 scaled seconds apart.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            if (!moIsInit)
            {
                moIsInit = true;
                moInterval = 0;
                moIntervalNextTime = 0.2f;
                moPos = 0;
                moPosMax = gameData.getMeisanNum();

                // The start is kept at least Xlen[10] from Xcen, so every path has a horizontal
                // span of at least 2·Xlen[10].
                moSX = isRight ? Random.Range(gameData.Xmin2, gameData.Xcen - gameData.Xlen[10]) : Random.Range(gameData.Xcen + gameData.Xlen[10], gameData.Xmax2);
                // Reflects the start across Xcen; e.g. Xcen=0 and moSX=-3 gives moEX=3.
                moEX = gameData.Xcen + (gameData.Xcen - moSX);
                moEY = Random.Range(gameData.Ylen[2] + gameData.Ylen[4], gameData.Ylen[1]);
            }
            if (moInterval > 0)
            {
                moInterval -= Time.deltaTime * (gameData.ItemStop ? 0 : gameData.ItemSlow ? 0.1f : 1);
                return;
            }

            makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
            moInterval = moIntervalNextTime;
            moPos++;

            if (moPos >= moPosMax)
            {
                isEndFlag = true;
            }
        }
    }

    // 右から名参を横一列に投げる。
    // e.g. BHR, BHL
    public class MeisanOutputH : OutputBase
    {
        /// <summary>
        /// Throws one per 0.2 scaled seconds from positions stepping inward from one edge across
        /// that edge's half, each drifting Xlen[2] in the isRight direction.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            if (!moIsInit)
            {
                moIsInit = true;
                moInterval = 0;
                moIntervalNextTime = 0.2f;
                moPos = 0;
                moPosMax = gameData.getMeisanNum();
                moEY = Random.Range(gameData.Ylen[2] + gameData.Ylen[4], gameData.Ylen[1]);
            }
            if (moInterval > 0)
            {
                moInterval -= Time.deltaTime * (gameData.ItemStop ? 0 : gameData.ItemSlow ? 0.1f : 1);
                return;
            }
            moSX = isRight ? getPositionFromTheLeftX_Half(moPos, moPosMax) : getPositionFromTheRightX_Half(moPos, moPosMax);
            // Drift is a fixed Xlen[2] toward +X when isRight and toward -X otherwise, independent
            // of the start position.
            moEX = isRight ? moSX + gameData.Xlen[2] : moSX - gameData.Xlen[2];
            makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
            moInterval = moIntervalNextTime;
            moPos++;

            if (moPos >= moPosMax)
            {
                isEndFlag = true;
            }
        }
    }

    // 一列に広がり、下から上方向で投げる
    // e.g. BI
    public class MeisanOutputI : OutputBase
    {
        /// <summary>
        /// The batch form of H: every throw of the half-width row is spawned in one call, then the
        /// task ends.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            moEY = Random.Range(gameData.Ylen[2] + gameData.Ylen[4], gameData.Ylen[1]);
            moPosMax = gameData.getMeisanNum();
            moPos = 0;
            while (moPos < moPosMax)
            {
                moSX = isRight ? getPositionFromTheLeftX_Half(moPos, moPosMax) : getPositionFromTheRightX_Half(moPos, moPosMax);
                moEX = isRight ? moSX + gameData.Xlen[2] : moSX - gameData.Xlen[2];
                makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
                moPos++;
            }
            isEndFlag = true;
        }
    }

    // 反対でV字に投げる。
    // e.g. BJR, BJL
    public class MeisanOutputJ : OutputBase
    {
        /// <summary>
        /// Starts step inward across one half as in H, but each throw targets its own mirror point
        /// across Xcen, so the paths cross in the middle; one per 0.2 scaled seconds.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            if (!moIsInit)
            {
                moIsInit = true;
                moInterval = 0;
                moIntervalNextTime = 0.2f;
                moPos = 0;
                moPosMax = gameData.getMeisanNum();
                moEY = Random.Range(gameData.Ylen[2] + gameData.Ylen[4], gameData.Ylen[1]);
            }
            if (moInterval > 0)
            {
                moInterval -= Time.deltaTime * (gameData.ItemStop ? 0 : gameData.ItemSlow ? 0.1f : 1);
                return;
            }
            moSX = isRight ? getPositionFromTheLeftX_Half(moPos, moPosMax) : getPositionFromTheRightX_Half(moPos, moPosMax);
            // Mirror across Xcen; starts near the edge travel furthest, e.g. Xcen=0: a start at -4
            // heads to 4 and a start at -1 heads to 1.
            moEX = gameData.Xcen + (gameData.Xcen - moSX);
            makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
            moInterval = moIntervalNextTime;
            moPos++;

            if (moPos >= moPosMax)
            {
                isEndFlag = true;
            }
        }
    }

    // 一列に広がり、反対でV字に投げる
    // e.g. BK
    public class MeisanOutputK : OutputBase
    {
        /// <summary>
        /// The batch form of J: all mirrored crossing throws of the half-width row are spawned in
        /// one call.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            moEY = Random.Range(gameData.Ylen[2] + gameData.Ylen[4], gameData.Ylen[1]);
            moPosMax = gameData.getMeisanNum();
            moPos = 0;
            while (moPos < moPosMax)
            {
                moSX = isRight ? getPositionFromTheLeftX_Half(moPos, moPosMax) : getPositionFromTheRightX_Half(moPos, moPosMax);
                moEX = gameData.Xcen + (gameData.Xcen - moSX);
                makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
                moPos++;
            }
            isEndFlag = true;
        }
    }

    // 下から一列に広がり、下から上方向で投げる
    // e.g. BL
    public class MeisanOutputL : OutputBase
    {
        /// <summary>
        /// Staggered throws from one fixed start, each aimed at a target further along, so the
        /// objects spread like a fan; one per 0.2 scaled seconds.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            if (!moIsInit)
            {
                moIsInit = true;
                moInterval = 0;
                moIntervalNextTime = 0.2f;
                moPos = 0;
                moPosMax = gameData.getMeisanNum();
                moEY = Random.Range(gameData.Ylen[2] + gameData.Ylen[4], gameData.Ylen[1]);
                // The start is a random X in the half on the side opposite the throw direction,
                // chosen once at setup.
                moSX = isRight ? Random.Range(gameData.Xmin2, gameData.Xcen) : Random.Range(gameData.Xcen, gameData.Xmax2);
            }
            if (moInterval > 0)
            {
                moInterval -= Time.deltaTime * (gameData.ItemStop ? 0 : gameData.ItemSlow ? 0.1f : 1);
                return;
            }

            // isRight: targets step up from moSX toward Xmax; otherwise they step down from moSX
            // toward Xmin. With moSX=0, Xmax=10 and moPosMax=4 the targets are 2, 4, 6, 8.
            moEX = isRight ? getPositionFromTheLeftX_Range(moPos, moPosMax, moSX, gameData.Xmax) : getPositionFromTheRightX_Range(moPos, moPosMax, gameData.Xmin, moSX);

            makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
            moInterval = moIntervalNextTime;
            moPos++;

            if (moPos >= moPosMax)
            {
                isEndFlag = true;
            }
        }
    }

    // M 上半分にまんなかから広がるように名参を投げる。
    public class MeisanOutputM : OutputBase
    {
        /// <summary>
        /// The batch form of L: one random start, and every fanned target is thrown in the same
        /// call.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            moEY = Random.Range(gameData.Ylen[2] + gameData.Ylen[4], gameData.Ylen[1]);
            moSX = isRight ? Random.Range(gameData.Xmin2, gameData.Xcen) : Random.Range(gameData.Xcen, gameData.Xmax2);
            moPosMax = gameData.getMeisanNum();
            moPos = 0;
            while (moPos < moPosMax)
            {
                moEX = isRight ? getPositionFromTheLeftX_Range(moPos, moPosMax, moSX, gameData.Xmax) : getPositionFromTheRightX_Range(moPos, moPosMax, gameData.Xmin, moSX);
                makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
                moPos++;
            }
            isEndFlag = true;
        }
    }

    // N 下半分にまんなか寄りから集まるように名参を投げる。
    public class MeisanOutputN : OutputBase
    {
        /// <summary>
        /// Staggered throws that converge: one fixed target in the isRight half, starts stepping
        /// outward from Xcen over the other half, one per 0.2 scaled seconds.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            if (!moIsInit)
            {
                moIsInit = true;
                moInterval = 0;
                moIntervalNextTime = 0.2f;
                moPos = 0;
                moPosMax = gameData.getMeisanNum();
                moEY = Random.Range(gameData.Ylen[2] + gameData.Ylen[4], gameData.Ylen[1]);
                // The target is picked once at setup and shared by every throw of the task.
                moEX = isRight ? Random.Range(gameData.Xcen, gameData.Xmax2) : Random.Range(gameData.Xmin2, gameData.Xcen);
            }
            if (moInterval > 0)
            {
                moInterval -= Time.deltaTime * (gameData.ItemStop ? 0 : gameData.ItemSlow ? 0.1f : 1);
                return;
            }

            // isRight: starts step from near Xcen toward Xmin; otherwise from near Xcen toward
            // Xmax. With Xmin=-10, Xcen=0 and moPosMax=4 the starts are -2, -4, -6, -8.
            moSX = isRight ? getPositionFromTheRightX_Range(moPos, moPosMax, gameData.Xmin, gameData.Xcen) : getPositionFromTheLeftX_Range(moPos, moPosMax, gameData.Xcen, gameData.Xmax);

            makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
            moInterval = moIntervalNextTime;
            moPos++;

            if (moPos >= moPosMax)
            {
                isEndFlag = true;
            }
        }
    }

    // O 一列に広がり、下から上方向で投げる
    public class MeisanOutputO : OutputBase
    {
        /// <summary>
        /// The batch form of N: all converging throws toward one random target are spawned in one
        /// call.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            moEY = Random.Range(gameData.Ylen[2] + gameData.Ylen[4], gameData.Ylen[1]);
            moEX = isRight ? Random.Range(gameData.Xcen, gameData.Xmax2) : Random.Range(gameData.Xmin2, gameData.Xcen);
            moPosMax = gameData.getMeisanNum();
            moPos = 0;
            while (moPos < moPosMax)
            {
                moSX = isRight ? getPositionFromTheRightX_Range(moPos, moPosMax, gameData.Xmin, gameData.Xcen) : getPositionFromTheLeftX_Range(moPos, moPosMax, gameData.Xcen, gameData.Xmax);
                makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
                moPos++;
            }
            isEndFlag = true;
        }
    }

    // P 外側からV字に投げる
    public class MeisanOutputP : OutputBase
    {
        /// <summary>
        /// Staggered throws along one mirrored path across Xcen, each peaking lower than the
        /// previous one, 0.2 scaled seconds apart.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            if (!moIsInit)
            {
                moIsInit = true;
                moInterval = 0;
                moIntervalNextTime = 0.2f;
                moPos = 0;
                moPosMax = gameData.getMeisanNum();
                moSX = isRight ? Random.Range(gameData.Xmin2, gameData.Xcen - gameData.Xlen[10]) : Random.Range(gameData.Xcen + gameData.Xlen[10], gameData.Xmax2);
                moEX = gameData.Xcen + (gameData.Xcen - moSX);
            }
            if (moInterval > 0)
            {
                moInterval -= Time.deltaTime * (gameData.ItemStop ? 0 : gameData.ItemSlow ? 0.1f : 1);
                return;
            }
            // Heights step down from Ylen[1] toward Ylen[2]; e.g. Ylen[2]=2, Ylen[1]=12,
            // moPosMax=4 gives 10, 8, 6, 4.
            moEY = getPositionFromTheTopY_Range(moPos, moPosMax, gameData.Ylen[2], gameData.Ylen[1]);
            makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
            moInterval = moIntervalNextTime;
            moPos++;

            if (moPos >= moPosMax)
            {
                isEndFlag = true;
            }
        }
    }

    // Q 外側から見えない間隔でV字に投げる
    public class MeisanOutputQ : OutputBase
    {
        /// <summary>
        /// Like P, but the gap between throws is computed so each throw reaches its peak at the
        /// same moment as the one after it.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            if (!moIsInit)
            {
                moIsInit = true;
                moInterval = 0;
                // No fixed interval is set here; the gap is computed in each step where a next
                // throw exists.
                moPos = 0;
                moPosMax = gameData.getMeisanNum();
                moSX = isRight ? Random.Range(gameData.Xmin2, gameData.Xcen - gameData.Xlen[10]) : Random.Range(gameData.Xcen + gameData.Xlen[10], gameData.Xmax2);
                moEX = gameData.Xcen + (gameData.Xcen - moSX);
            }
            if (moInterval > 0)
            {
                moInterval -= Time.deltaTime * (gameData.ItemStop ? 0 : gameData.ItemSlow ? 0.1f : 1);
                return;
            }
            // Heights step down toward Ylen[2] + Ylen[4]; the next step's height below uses
            // Ylen[2] as its lower bound.
            moEY = getPositionFromTheTopY_Range(moPos, moPosMax, gameData.Ylen[2] + gameData.Ylen[4], gameData.Ylen[1]);
            // The last throw has no successor, so the previous gap is reused; once moPos reaches
            // moPosMax the task ends anyway.
            if (moPos + 1 < moPosMax)
            {
                moEY_Next = getPositionFromTheTopY_Range(moPos + 1, moPosMax, gameData.Ylen[2], gameData.Ylen[1]);
                // Rise time to height h is sqrt(h / (0.5·g)); with g=10 and h=8 that is about
                // 1.265 seconds.
                moIntervalNextTime_TopTime = Mathf.Sqrt(moEY_Next / (0.5f * -Physics.gravity.y));
                moIntervalNextTime = Mathf.Sqrt(moEY / (0.5f * -Physics.gravity.y));
                // The gap is the difference in rise times; with g=10, heights 10 and 8 give about
                // 1.414 - 1.265 ≈ 0.149 seconds, so the lower throw starts later and peaks with
                // the higher one.
                moIntervalNextTime -= moIntervalNextTime_TopTime;
            }
            makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
            moInterval = moIntervalNextTime;
            moPos++;

            if (moPos >= moPosMax)
            {
                isEndFlag = true;
            }
        }
    }

    // R 外側から同位置で投げる
    public class MeisanOutputR : OutputBase
    {
        /// <summary>
        /// Each step pairs a start stepping outward from Xcen with its mirror target across Xcen,
        /// peaking lower each step; one per 0.2 scaled seconds.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            if (!moIsInit)
            {
                moIsInit = true;
                moInterval = 0;
                moIntervalNextTime = 0.2f;
                moPos = 0;
                moPosMax = gameData.getMeisanNum();
            }
            if (moInterval > 0)
            {
                moInterval -= Time.deltaTime * (gameData.ItemStop ? 0 : gameData.ItemSlow ? 0.1f : 1);
                return;
            }
            // With Xmin=-10, Xcen=0 and moPosMax=4, isRight starts are -2, -4, -6, -8, and the
            // next line mirrors them to targets 2, 4, 6, 8.
            moSX = isRight ? getPositionFromTheRightX_Range(moPos, moPosMax, gameData.Xmin, gameData.Xcen) : getPositionFromTheLeftX_Range(moPos, moPosMax, gameData.Xcen, gameData.Xmax);
            moEX = gameData.Xcen + (gameData.Xcen - moSX);
            // The span widens while the height falls step by step between Ylen[1] and Ylen[2] +
            // Ylen[4].
            moEY = getPositionFromTheTopY_Range(moPos, moPosMax, gameData.Ylen[2] + gameData.Ylen[4], gameData.Ylen[1]);
            makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
            moInterval = moIntervalNextTime;
            moPos++;

            if (moPos >= moPosMax)
            {
                isEndFlag = true;
            }
        }
    }
    // S 外側から見えない間隔で同位置で投げる
    public class MeisanOutputS : OutputBase
    {
        /// <summary>
        /// R's moving start and mirrored target combined with Q's peak-matching timing, so the gap
        /// between throws differs from step to step.
        /// </summary>
        public override void Move(ref int meisanNo)
        {
            if (!moIsInit)
            {
                moIsInit = true;
                moInterval = 0;
                moPos = 0;
                moPosMax = gameData.getMeisanNum();
            }
            if (moInterval > 0)
            {
                moInterval -= Time.deltaTime * (gameData.ItemStop ? 0 : gameData.ItemSlow ? 0.1f : 1);
                return;
            }
            moSX = isRight ? getPositionFromTheRightX_Range(moPos, moPosMax, gameData.Xmin, gameData.Xcen) : getPositionFromTheLeftX_Range(moPos, moPosMax, gameData.Xcen, gameData.Xmax);
            moEX = gameData.Xcen + (gameData.Xcen - moSX);
            moEY = getPositionFromTheTopY_Range(moPos, moPosMax, gameData.Ylen[2] + gameData.Ylen[4], gameData.Ylen[1]);
            // Same rise-time difference as Q; the last step keeps the previous gap, and the task
            // ends on that step.
            if (moPos + 1 < moPosMax)
            {
                moEY_Next = getPositionFromTheTopY_Range(moPos + 1, moPosMax, gameData.Ylen[2], gameData.Ylen[1]);
                moIntervalNextTime_TopTime = Mathf.Sqrt(moEY_Next / (0.5f * -Physics.gravity.y));
                moIntervalNextTime = Mathf.Sqrt(moEY / (0.5f * -Physics.gravity.y));
                moIntervalNextTime -= moIntervalNextTime_TopTime;
            }
            makeMeisan(isBomb, moSX, moEX, moEY, ref meisanNo);
            moInterval = moIntervalNextTime;
            moPos++;

            if (moPos >= moPosMax)
            {
                isEndFlag = true;
            }
        }
    }


    // 演出定義データ
    private string[] Patterns;


    private const float _OutPosY_Hosei = 2;
    private const float _OutPosY_Hosei2 = 1;

    private const int _TATE = 0;
    private const int _YOKO = 30 * 3;


    // Prefab渡し
    public GameObject PrehabBom;
    /// <summary>
    /// Non-bomb spawns pick one of these at random on every throw; the array is passed by reference
    /// to each task at Init.
    /// </summary>
    public GameObject[] PrehabModels;

    // タスク・有効名参クラス
    private List<OutputBase> taskList;
    /// <summary>
    /// Holds only the task being created during dispatch; tasks stay alive through taskList.
    /// </summary>
    private OutputBase subClass;

    // 名参出力位置
    private int posPattern;
    /// <summary>
    /// Running spawn number handed by ref to every task, so spawned names such as "Meisan12" or
    /// "Bomb13" follow one sequence.
    /// </summary>
    private int meisanNo;

    // 名参出力
    public GameObject MeisanParent;

    // 間隔
    private float meisanInterval = 0;

    // 状態
    private bool isMoving;

    // ゲームデータ参照用
    private gameInfoDatas gameData;
    /// <summary>
    /// Time spent after dispatching stopped and all tasks finished; it uses plain deltaTime, not
    /// the item-scaled one.
    /// </summary>
    private float MoveEndTime = 0;
    /// <summary>
    /// ri, mi and mTaskCount are loop counters and a live-task tally kept as fields; they carry no
    /// state between calls.
    /// </summary>
    private int ri;
    private int mi;
    private int mTaskCount;

    /// <summary>
    /// Must run before init, which reads difficulty, level and targetPrefID from gameData.
    /// </summary>
    public void SetGameData(gameInfoDatas _gameData)
    {
        gameData = _gameData;
    }


    /// <summary>
    /// The first-play branch creates taskList and loads Patterns, so it must run before any
    /// init(false) call, which clears taskList and dispatches from Patterns.
    /// </summary>
    public void init(bool is1stGamePlay)
    {
		// Names restart from 0 on every init, in both branches.
		meisanNo = 0;

        if (is1stGamePlay)
        {
            // 間隔
            meisanInterval = 0;

            // posPattern is reset only here, so later rounds resume from the token after the last
            // one dispatched.
            posPattern = -1;
            taskList = new List<OutputBase>();

            // Tokens are letter codes (optional "B" prefix for bombs, "R" or "L" suffix for side)
            // or numbers giving a wait in seconds.
            Patterns = BattleStageDataManager.getDatas(gameData.difficulty, gameData.level);
        }
        else
        {
            // Drops all running tasks first; the random delay chosen there is then replaced by the
            // fixed 1 below.
            resetInterval();

            // 間隔
            meisanInterval = 1;
        }

        // Dispatching restarts even if the list had ended before; Move turns it off again if no
        // token is left.
        isMoving = true;

        DebugLog2("Pref=" + gameData.targetPrefID + ", Diff=" + gameData.difficulty
                + ", Level=" + gameData.level);
    }


    /// <summary>
    /// Removes every task from the back of the list, then picks a random delay in [0, 1] before the
    /// next token.
    /// </summary>
    public void resetInterval()
    {
        ri = taskList.Count - 1;
        while (ri >= 0)
        {
            taskList.RemoveAt(ri);
            ri--;
        }
        meisanInterval = Random.Range(0f, 1f);
    }

    /// <summary>
    /// Returns true only when dispatching has stopped, no task is live and either MeisanCount is 0
    /// or the 30-second grace with an empty parent has passed.
    /// </summary>
    public bool Move()
    {
        if (meisanInterval > 0)
        {
            // Same scaling as the tasks: frozen under ItemStop, a tenth of the speed under
            // ItemSlow; the value can end slightly below 0, which still counts as elapsed.
            meisanInterval -= Time.deltaTime * (gameData.ItemStop ? 0 : gameData.ItemSlow ? 0.1f : 1);
        }

        if (isMoving)
        {
            // The end of the list, or a null entry, stops dispatching; this is checked before the
            // wait test, so it is noticed even during a delay.
            if (posPattern + 1 >= Patterns.Length || Patterns[(posPattern + 1)] == null)
            {
                isMoving = false;
                MoveEndTime = 0;
            }
        }

        // At most one token is read per call; after a letter token the wait is still at or below
        // 0, so consecutive letter tokens start on consecutive frames.
        if (meisanInterval <= 0 && isMoving)
        {
            // posPattern starts at -1, so the first token read is index 0.
            posPattern++;

            nowPattern = Patterns[posPattern];
            switch (nowPattern)
            {
                // Every letter case follows the same shape: build the pattern object, Init it with
                // the side flag and bomb flag, queue it; the task makes its first Move later in
                // this same call.
                case "AR":
                    subClass = new MeisanOutputA();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "AL":
                    subClass = new MeisanOutputA();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BR":
                    subClass = new MeisanOutputB();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BL":
                    subClass = new MeisanOutputB();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                // C, D, E and F ignore the side flag in their Move, so these cases pass true only
                // to satisfy Init.
                case "C":
                    subClass = new MeisanOutputC();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "D":
                    subClass = new MeisanOutputD();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "E":
                    subClass = new MeisanOutputE();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "F":
                    subClass = new MeisanOutputF();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "GR":
                    subClass = new MeisanOutputG();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "GL":
                    subClass = new MeisanOutputG();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "HR":
                    subClass = new MeisanOutputH();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "HL":
                    subClass = new MeisanOutputH();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "IR":
                    subClass = new MeisanOutputI();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "IL":
                    subClass = new MeisanOutputI();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "JR":
                    subClass = new MeisanOutputJ();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "JL":
                    subClass = new MeisanOutputJ();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "KR":
                    subClass = new MeisanOutputK();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "KL":
                    subClass = new MeisanOutputK();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "LR":
                    subClass = new MeisanOutputL();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "LL":
                    subClass = new MeisanOutputL();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "MR":
                    subClass = new MeisanOutputM();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "ML":
                    subClass = new MeisanOutputM();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "NR":
                    subClass = new MeisanOutputN();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "NL":
                    subClass = new MeisanOutputN();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "OR":
                    subClass = new MeisanOutputO();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "OL":
                    subClass = new MeisanOutputO();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "PR":
                    subClass = new MeisanOutputP();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "PL":
                    subClass = new MeisanOutputP();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "QR":
                    subClass = new MeisanOutputQ();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "QL":
                    subClass = new MeisanOutputQ();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "RR":
                    subClass = new MeisanOutputR();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "RL":
                    subClass = new MeisanOutputR();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "SR":
                    subClass = new MeisanOutputS();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "SL":
                    subClass = new MeisanOutputS();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, false);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                // The "B"-prefixed codes mirror the ones above with isBomb set, so every spawn of
                // those tasks is a bomb unless ItemNobom drops it.
                case "BAR":
                    subClass = new MeisanOutputA();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BAL":
                    subClass = new MeisanOutputA();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BBR":
                    subClass = new MeisanOutputB();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BBL":
                    subClass = new MeisanOutputB();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BC":
                    subClass = new MeisanOutputC();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BD":
                    subClass = new MeisanOutputD();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BE":
                    subClass = new MeisanOutputE();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BF":
                    subClass = new MeisanOutputF();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BGR":
                    subClass = new MeisanOutputG();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BGL":
                    subClass = new MeisanOutputG();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BHR":
                    subClass = new MeisanOutputH();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BHL":
                    subClass = new MeisanOutputH();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BIR":
                    subClass = new MeisanOutputI();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BIL":
                    subClass = new MeisanOutputI();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BJR":
                    subClass = new MeisanOutputJ();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BJL":
                    subClass = new MeisanOutputJ();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BKR":
                    subClass = new MeisanOutputK();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BKL":
                    subClass = new MeisanOutputK();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BLR":
                    subClass = new MeisanOutputL();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BLL":
                    subClass = new MeisanOutputL();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BMR":
                    subClass = new MeisanOutputM();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BML":
                    subClass = new MeisanOutputM();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BNR":
                    subClass = new MeisanOutputN();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BNL":
                    subClass = new MeisanOutputN();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BOR":
                    subClass = new MeisanOutputO();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BOL":
                    subClass = new MeisanOutputO();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BPR":
                    subClass = new MeisanOutputP();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BPL":
                    subClass = new MeisanOutputP();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BQR":
                    subClass = new MeisanOutputQ();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BQL":
                    subClass = new MeisanOutputQ();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BRR":
                    subClass = new MeisanOutputR();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BRL":
                    subClass = new MeisanOutputR();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BSR":
                    subClass = new MeisanOutputS();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, true, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;
                case "BSL":
                    subClass = new MeisanOutputS();
                    subClass.Init(gameData, PrehabBom, PrehabModels, MeisanParent, false, true);
                    taskList.Add(subClass);
                    DebugLog2(nowPattern);
                    break;

                // Any unmatched token is read as a number with invariant culture, so "1.5" always
                // means one and a half regardless of system locale; the value becomes the wait
                // before the next token.
                default:
                    // strをfloatに変換する
                    if (!float.TryParse(nowPattern, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out meisanInterval))
                    {
                        // An unreadable token is logged and treated as a zero wait, so the next
                        // token is read on the following frame.
                        DebugLog("Try Parse Error! value=" + nowPattern);
                        meisanInterval = 0;
                    }
                    // Returning here skips the task updates and pruning for this frame, so running
                    // tasks pause for one frame each time a number token is read.
                    return false;
            }
        }

        // All tasks, including one queued this call, spawn or count down now, in the order they
        // were added.
        mi = 0;
        while (mi < taskList.Count)
        {
            taskList[mi].Move(ref meisanNo);
            mi++;
        }

        mTaskCount = 0;
        // Walking from the back lets RemoveAt shift only entries already visited, so no task is
        // skipped; mTaskCount ends as the number of tasks still running.
        mi = taskList.Count - 1;
        while (mi >= 0)
        {
            if (taskList[mi].isEnd())
            {
                taskList.RemoveAt(mi);
            }
            else
            {
                mTaskCount++;
            }
            mi--;
        }

        // Completion needs dispatching stopped and no live task; until then MoveEndTime does not
        // grow.
        if (!isMoving && mTaskCount <= 0)
        {
            // If gameData.MeisanCount is 0 or below, throwing is over at once, without waiting for
            // spawned objects to leave.
            if (gameData.MeisanCount <= 0)
            {
                // 名参出す終わった
                return true;
            }
            // Otherwise a grace timer runs; it keeps growing across calls because it is reset only
            // where dispatching stops.
            MoveEndTime += Time.deltaTime;
            // Both conditions are needed: at least 30 seconds since dispatching stopped and no
            // objects left under MeisanParent.
            if (MoveEndTime >= 30 && MeisanParent.transform.childCount <= 0)
            {         // 30秒経過して名参がなくなったら
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Token being dispatched; a field so the default branch can parse it and the log calls can
    /// print it.
    /// </summary>
    private string nowPattern;


    /// <summary>
    /// Prefixes the message with elapsed real time as seconds modulo 100 plus milliseconds, e.g.
    /// 123.4567 seconds gives "[23.456] ".
    /// </summary>
    private void DebugLog(string s)
    {
        var timer = Time.realtimeSinceStartup;
        var sec = ((int)timer) % 100;
        // timer·1000 is truncated to an int before the modulo, so milliseconds are cut off, not
        // rounded; the format then pads them to three digits.
        var msec = ((int)(timer * 1000)) % 1000;
        MyDebug.Log("[" + sec + "." + string.Format("{0:000}", msec) + "] " + s);
    }

    /// <summary>
    /// The body is empty, so every DebugLog2 call produces no output; only DebugLog reaches
    /// MyDebug.
    /// </summary>
    private void DebugLog2(string s)
    {
    }
}
