/*
 * A color-cycling lock: each child ButtonLabel steps through labelcolors on tap, and the whole
 * list of color indices goes to the callback after every tap.
 */
using System.Collections.Generic;
using EscapeSystem;
using GameExtention;
using StageExtension;
using UnityEngine;

/// <summary>
/// 色がローテーションして、決められた順番で合わせる。
/// </summary>
public class UpShelfColorLock : MonoBehaviour
{
    List<ButtonLabel> buttons = new List<ButtonLabel>();
    List<int> pushkeys = new List<int>();
    PushedKeyCheck check;

    [SerializeField]
    private List<Color> labelcolors = new List<Color>();
    public bool IsAnswer { get; set; }

    public void Init(PushedKeyCheck callback)
    {
        check = callback;
        buttons = transform.GetAllChildren<ButtonLabel>(true);
        // Adds one zero index per button found among the children, so pushkeys lines up with
        // buttons; this must run before any tap.
        for (int i = 0; i < buttons.Count; ++i)
        {
            pushkeys.Add(0);
        }
    }

    public void OnButtonTap(int index)
    {
        if (IsAnswer) return;
        if (AudioController.Instance != null) AudioController.Play("btn");
        // Steps to the next color and wraps around: with five colors, index 4 goes back to 0. Taps
        // do nothing once IsAnswer is set.
        pushkeys[index] = pushkeys[index] < (labelcolors.Count - 1) ? pushkeys[index] + 1 : 0;
        buttons[index].SpriteColor = labelcolors[pushkeys[index]];
        if (check != null) check(pushkeys);
    }
}
