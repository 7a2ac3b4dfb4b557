/*
 * Cycles each child button's label through a list of sprites on tap. It keeps one sprite index per
 * button and passes the whole index list to the callback after every change.
 */
using EscapeSystem;
using System.Collections.Generic;
using StageExtension;
using UnityEngine;

public class Labellock : MonoBehaviour
{
    [SerializeField]
    private List<Sprite> labelsprites = new List<Sprite>();

    public bool IsAnswer { get; set; }
    private List<ButtonLabel> buttons = new List<ButtonLabel>();
    private PushedKeyCheck OnPushedKeyCheck;
    private List<int> pushkeys = new List<int>();

    public void Init(PushedKeyCheck callback)
    {
        OnPushedKeyCheck = callback;

        // One counter is kept per ButtonLabel found, each starting at sprite 0.
        buttons = transform.GetAllChildren<ButtonLabel>(true); 

        for (int i = 0; i < buttons.Count; i++)
        {
            pushkeys.Add(0);
        }
    }
    /// <summary>
    /// ボタンタップした時
    /// </summary>
    /// <param name="objname"></param>
    public void OnButtonTap(string objname)
    {
        if (IsAnswer)
        {
            return;
        }
        if (AudioController.Instance != null)
        {
            AudioController.Play("btn");
        }

        int index = -1;
        // The tapped object's name is its button index, and names that are not numbers are ignored
        // after the tap sound has played.
        if(!int.TryParse(objname, out index) || index == -1)
        {
            return;
        }

        // With three sprites the index runs 0, 1, 2, then back to 0.
        pushkeys[index] = pushkeys[index] < labelsprites.Count - 1 ? pushkeys[index] + 1 : 0;

        buttons[index].LabelSprite = labelsprites[pushkeys[index]];
        
        
        if(OnPushedKeyCheck != null)
        {
            OnPushedKeyCheck(pushkeys);
        }
    }

    /// <summary>
    /// プッシュキーのリセット
    /// </summary>
    public void PushkeyInit()
    {
        // Only the counters return to zero, and the sprites shown stay as they are.
        for (int i = 0; i < pushkeys.Count; i++)
        {
            pushkeys[i] = 0;
        }
    }
}
