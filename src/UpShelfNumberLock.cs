/*
 * Cycling-symbol lock: each child button steps through labelsprites on every tap, and after each
 * tap the per-button indices in pushkeys go to the check callback. Setting IsAnswer stops further
 * input.
 */
using System.Collections.Generic;
using Seven.EscapeSystem;
using UI;
using UnityEngine;

public class UpShelfNumberLock : MonoBehaviour
{
    private StageExtension.PushedKeyCheck check;
    private List<ButtonLabel> buttons = new List<ButtonLabel>();
    [SerializeField]
    private List<Sprite> labelsprites = new List<Sprite>();
    private List<int> pushkeys = new List<int>();
    public bool IsAnswer { get; set; }

    public void Init(StageExtension.PushedKeyCheck callback)
    {
        check = callback;
        buttons = transform.GetAllChildren<ButtonLabel>(true);
        for (int i = 0; i < buttons.Count; i++)
        {
            // pushkeys gets one entry per button, so OnButtonTap's index has to stay below the
            // button count.
            pushkeys.Add(0);
        }
    }

    public void OnButtonTap(int index)
    {
        if (IsAnswer)
        {
            return;
        }

        if (AudioController.Instance != null)
        {
            AudioController.Play("btn");
        }
        // The index wraps to 0 after the last sprite; with 10 sprites, 9 becomes 0.
        pushkeys[index] = pushkeys[index] < labelsprites.Count - 1 ? pushkeys[index] + 1 : 0;
        buttons[index].LabelSprite = labelsprites[pushkeys[index]];
        if (check != null)
        {
            check(pushkeys);
        }
    }

    /// <summary>
    /// Only the stored indices are reset. The button labels keep their current sprites until their
    /// next tap.
    /// </summary>
    public void PushkeyInit()
    {
        for (int i = 0; i < pushkeys.Count; i++)
        {
            pushkeys[i] = 0;
        }
    }
}
