/*
 * Lets the player reorder a row of portraits by swapping their images. A first tap raises the
 * tapped portrait, and tapping it again lowers it. Tapping another one instead snaps the raised
 * one back and swaps the two sprites and their entries in the index list, which then goes to the
 * callback. All colliders are off while a portrait moves and come back on when the move ends or a
 * swap is done, so one tap is handled at a time.
 */
using EscapeSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StageExtension;

/// <summary>
/// 肖像画(上側)
/// </summary>
public class UpPortaiture : MonoBehaviour
{
    [SerializeField]
    private List<UpObjEvent> portaitures;
    public bool IsAnswer { get; set; }
    private List<SpriteRenderer> sprites = new List<SpriteRenderer>();
    private List<Collider2D> coll2ds = new List<Collider2D>();
    /// <summary>
    /// Records which original portrait each slot now shows; it starts as 0, 1, 2 and so on, and
    /// only swaps change it.
    /// </summary>
    private List<int> indexs = new List<int>();
    private bool istap;
    private int previndex;

    /// <summary>
    /// 正解かチェック用のデリゲート
    /// </summary>
    private PushedKeyCheck check;
    private int tapindex;
    public void Init(PushedKeyCheck callback)
    {
        check = callback;

        for (int i = 0; i < portaitures.Count; i++)
        {
            sprites.Add(portaitures[i].GetComponent<SpriteRenderer>());
            coll2ds.Add(portaitures[i].GetComponent<Collider2D>());
            indexs.Add(i);
        }

        // IsAnswer must be set before Init for this to run. It needs at least four portraits and
        // puts sprite 1 in slot 0, sprite 3 in slot 1 and sprite 0 in slot 3, leaving slot 2
        // alone.
        if (IsAnswer)
        {
            List<Sprite> changeSprites = new List<Sprite>();
            for (int i = 0; i < sprites.Count; i++)
            {
                changeSprites.Add(sprites[i].sprite);
            }

            sprites[0].sprite = changeSprites[1];
            sprites[1].sprite = changeSprites[3];
            sprites[3].sprite = changeSprites[0];
        }

    }

    /// <summary>
    /// タップされた際に呼び出す関数
    /// </summary>
    /// <param name="index"></param>
    public void OnPortaiture(int index)
    {
        if (index >= portaitures.Count || IsAnswer)
        {
            return;
        }

        // The move and return animations act on tapindex, so it is set before either starts.
        tapindex = index;

        //まずはコライダーの処理を止める
        coll2ds.ForEach(element => element.enabled = false);

        if (!istap)
        {
            // まだ画像が動いていなかった時（動かす処理を行う）
            if(AudioController.Instance != null)
            {
                AudioController.Play("btn");
            }
            previndex = index;
            CoroutineCommon.Stop(IReturn());
            CoroutineCommon.Start(IMove());
            istap = true;
        }
        else
        {
            // 動いてる時(前に動かしていた,動いていないのか)を判別
            // 動いていたらそのまま戻す
            // 動いてなかったら入れ替える
            if (previndex == index)
            {
                CoroutineCommon.Stop(IMove());
                CoroutineCommon.Start(IReturn());
            }
            else
            {
                Vector3 pos = portaitures[previndex].LocalPosition;
                pos.y = 0;

                // The raised portrait drops without animation, and the objects stay put while only
                // their sprites and index entries trade places. Raising slot 1 and then tapping
                // slot 3 turns [0, 1, 2, 3] into [0, 3, 2, 1].
                portaitures[previndex].LocalPosition = pos;
                int tempindex = indexs[previndex];
                indexs[previndex] = indexs[index];
                indexs[index] = tempindex;


                Sprite tempsp = sprites[previndex].sprite;
                sprites[previndex].sprite = sprites[index].sprite;
                sprites[index].sprite = tempsp;

                // A swap starts no animation, so the colliders turned off above are turned back on
                // here.
                CollInit();

                if(check != null)
                {
                    check(indexs);
                }
            }
            // Either branch ends the raised state, so the next tap raises a portrait again.
            previndex = 0;
            istap = false;
        }
    }

    /// <summary>
    /// ColliderをOnにする関数
    /// </summary>
    public void CollInit()
    {
        coll2ds.ForEach(element => element.enabled = true);
    }

    /// <summary>
    /// 上に動かすアニメーション
    /// </summary>
    /// <returns></returns>
    private IEnumerator IMove()
    {
        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;

        float interval = 0.2f;

        Vector3 target = Vector3.zero;
        target.x = portaitures[tapindex].LocalPosition.x;
        // Only the height changes: the portrait rises to a local y of 0.3 and keeps its x and z.
        target.y = 0.3f;
        target.z = portaitures[tapindex].LocalPosition.z;

        while(diff <= interval)
        {
            // Lerp runs from the current position toward the target; the forced assignment after
            // the loop guarantees the end value.
            portaitures[tapindex].LocalPosition = Vector3.Lerp(portaitures[tapindex].LocalPosition, target, diff / interval);
            yield return null;

            diff = Time.realtimeSinceStartup - starttime;
        }

        portaitures[tapindex].LocalPosition = target;
        // One extra frame passes before taps are allowed again.
        yield return null;

        // アニメーションが終わったらタップ制限を解除する
        CollInit();
    }

    /// <summary>
    /// 戻るアニメーション
    /// </summary>
    /// <returns></returns>
    private IEnumerator IReturn()
    {
        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;

        float interval = 0.2f;

        Vector3 target = Vector3.zero;
        target.x = portaitures[tapindex].LocalPosition.x;
        target.y = 0;
        target.z = portaitures[tapindex].LocalPosition.z;

        while (diff <= interval)
        {
            portaitures[tapindex].LocalPosition = Vector3.Lerp(portaitures[tapindex].LocalPosition, target, diff / interval);
            yield return null;

            diff = Time.realtimeSinceStartup - starttime;
        }

        portaitures[tapindex].LocalPosition = target;
        yield return null;

        // アニメーションが終わったらタップ制限を解除する
        CollInit();
    }

    /// <summary>
    /// Drops every portrait back to height 0 and clears the raised state without touching the
    /// colliders, the sprites or the index list.
    /// </summary>
    public void TweenReset()
    {
        for (int i = 0; i < portaitures.Count; i++)
        {
            Vector3 target = portaitures[i].LocalPosition;
            target.y = 0;
            portaitures[i].LocalPosition = target;
        }
        previndex = 0;
        istap = false;
    }

}
