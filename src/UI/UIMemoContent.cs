/*
 * Memo page type using the base class's text and targets; its Init is empty.
 */
using UnityEngine;

namespace UI
{
    public class UIMemoContent : MemoContentBase, IUIObject
    {
        public void Init(BaseGameManager _manager)
        {

        }
    }
}
