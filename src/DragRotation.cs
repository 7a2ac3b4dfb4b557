/*
 * Turns a drag into rotation of a disc about its z axis and counts full turns. On press, a dummy
 * pointer is aimed at the tap point, and each drag frame rotates the disc by how far that
 * pointer's angle has changed since the press. A turn counts once the tap has passed through every
 * collider in colls, in any order. All colls are then disabled until the tap leaves the exit
 * collider paired with the last one hit, so one pass is not counted twice, and the running count
 * goes to OnRotationCheck every drag frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using UnityEngine;

/// <summary>
/// ドラッグで回転する
/// </summary>
public class DragRotation : MonoBehaviour
{
    /// <summary>
    /// 回転を確認する対象
    /// </summary>
    private enum ObjType
    {
        /// <summary>
        /// 背景
        /// </summary>
        Bg,
        /// <summary>
        /// 上画面
        /// </summary>
        Up
    }

    /// <summary>
    /// Chooses which input coordinate is used, the upper-screen tap point or the background tap
    /// point.
    /// </summary>
    [SerializeField]
    private ObjType objetype = ObjType.Up;

    /// <summary>
    /// 回転方向
    /// </summary>
    [Flags]
    public enum Direction
    {
        /// <summary>
        /// 右のみ
        /// </summary>
        Right = 1 << 0,
        /// <summary>
        /// 左のみ
        /// </summary>
        Left = 1 << 1,
        /// <summary>
        /// 指定なし
        /// </summary>
        ALL = Direction.Right | Direction.Left,
    }

    /// <summary>
    /// 回転方向
    /// </summary>
    private Direction _direction = Direction.Left;
    public Direction direction
    {
        get
        {
            return _direction;
        }
        set
        {
            _direction = value;
        }
    }

    /// <summary>
    /// 回転用のダミーポインター
    /// </summary>
    [SerializeField]
    private Transform dummypointer;
    /// <summary>
    /// 回転させる対象物
    /// </summary>
    [SerializeField]
    private Transform disc;
    /// <summary>
    /// 判定
    /// </summary>
    [SerializeField]
    private List<CollObj> colls;

    /// <summary>
    /// 判定の構造体
    /// </summary>
    [Serializable]
    private class CollObj
    {
        /// <summary>
        /// 判定のギミック
        /// </summary>
        [SerializeField]
        private Collider2D coll;

        /// <summary>
        /// 判定のオンオフ
        /// </summary>
        public bool IsColl
        {
            get
            {
                return coll.enabled;
            }
            set
            {
                coll.enabled = value;
            }
        }

        /// <summary>
        /// 当たっているかどうか
        /// </summary>
        public bool IsHit
        {
            // Set when the tap enters this collider's bounds during a drag; cleared on press, on
            // release and after each counted turn.
            get;
            set;
        }

        /// <summary>
        /// 当たり判定Exit時にちゃんと通過しているか
        /// 中途半端に通過した場合は正常とする
        /// </summary>
        public bool IsExit
        {
            get;
            set;
        }

        /// <summary>
        /// Boundsの取得
        /// </summary>
        public Bounds GetBounds
        {
            get
            {
                return coll.bounds;
            }
        }
    }

    /// <summary>
    /// 回転当たり判定が当たっているかどうか
    /// </summary>
    private bool collcheck;

    /// <summary>
    /// 最後に当たっていた判定ID
    /// </summary>
    private int lastcoll;

    /// <summary>
    /// 判定から抜けたかチェック用判定
    /// 認識されていない場合もあるので必ず使う関数が決まっている
    /// </summary>
    [SerializeField]
    private List<Collider2D> exitcolls;

    /// <summary>
    /// 初期状態で押したときのダミーポインターの回転角度
    /// </summary>
    private float dummyoffset;
    /// <summary>
    /// 初期状態で押したときの
    /// </summary>
    private float discoffset;

    /// <summary>
    /// 押し込みフラグ
    /// </summary>
    private bool isdown;

    /// <summary>
    /// タッチインスタンス
    /// 初回のみ
    /// </summary>
    public void OnDown()
    {
        // Only the first press counts until OnRelease clears isdown.
        if (isdown) return;
        
        isdown = true;
        // ダミーポインターをターゲットに向けます
        LockAtDummy();

        // Both angles are captured at press so the disc turns relative to where the drag began
        // instead of snapping to the finger.
        dummyoffset = dummypointer.eulerAngles.z;
        discoffset = disc.eulerAngles.z;
        // The count restarts on each press, so turns are counted per drag.
        count = 0;

        // Colliderリセット
        for (int i = 0; i < colls.Count; i++)
        {
            colls[i].IsHit = false;
        }
    }

    /// <summary>
    /// ダミーポインターをターゲットに向ける
    /// </summary>
    private void LockAtDummy()
    {
        Vector3 tap_coord = objetype == ObjType.Up ? InputEventTrigger.UpTapPoint : InputEventTrigger.BgTapPoint;
        // ダミーポインターをターゲットに向けます
        dummypointer.LookAt(tap_coord, Vector3.forward);
    }

    /// <summary>
    /// 押し込み中
    /// </summary>
    public void OnDrag()
    {
        if (!isdown) return;

        // ダミーポインターをターゲットに向けます
        LockAtDummy();

        // プレイヤーが回る量を取得
        float obj_rotation = discoffset + (dummyoffset - dummypointer.eulerAngles.z);// -180f < x <180 //  0 < x < 360

        // Example: pressed with the pointer at 30 and the disc at 0, then dragged until the
        // pointer reads 90, giving 0 + (30 - 90) = -60. The disc moves opposite to the pointer's z
        // change.
        Vector3 euler = disc.eulerAngles;
        euler.z = obj_rotation;
        disc.eulerAngles = euler;

        Vector3 tap_coord = objetype == ObjType.Up ? InputEventTrigger.UpTapPoint : InputEventTrigger.BgTapPoint;

        // While no exit is awaited, at most one collider is marked per frame: the first unmarked
        // one whose bounds contain the tap.
        if (!collcheck)
        {
            for (int i = 0; i < colls.Count; i++)
            {
                CollObj element = colls[i];
                Bounds bounds = element.GetBounds;
                if (bounds.Point2DContains(tap_coord)
                    && element.IsHit == false)
                {
                    element.IsHit = true;
                    lastcoll = i;
                    break;
                }
            }
        }
        else
        {
            // チェック判定にオブジェクトが抜けたかどうか
            Bounds bounds = exitcolls[lastcoll].bounds;
            // When the tap leaves the exit collider at the same index as the last hit, every
            // collider is re-enabled and searching resumes. exitcolls needs at least as many
            // entries as colls.
            if (!bounds.Point2DContains(tap_coord))
            {
                collcheck = false;
                for (int i = 0; i < colls.Count; i++)
                {
                    colls[i].IsColl = true;
                }
            }
        }

        int hitcoll = colls.Count(element => element.IsHit);
        // With three colliders, all three must be marked for the count to rise. With an empty
        // colls list this test is true on every drag frame.
        if (hitcoll == colls.Count)
        {
            collcheck = true;
            count++;
            // 初期化
            for (int i = 0; i < colls.Count; i++)
            {
                colls[i].IsHit = false;
                colls[i].IsColl = false;
            }
        }

        // Sent every drag frame with the running total, not only when it changes.
        if (OnRotationCheck != null) OnRotationCheck(count);
    }

    /// <summary>
    /// 回数の判定
    /// </summary>
    private int count;

    public delegate void onRotationCheck(int count);
    public onRotationCheck OnRotationCheck;

    /// <summary>
    /// 非タッチ中
    /// </summary>
    public void OnRelease()
    {
        // Releasing unmarks and re-enables every collider so the next press starts fresh.
        isdown = false;

        // Colliderリセット
        for (int i = 0; i < colls.Count; i++)
        {
            colls[i].IsHit = false;
            colls[i].IsColl = true;
        }
    }
}
