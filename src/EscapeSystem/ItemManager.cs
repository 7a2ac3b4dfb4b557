using System;
using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
    /// <summary>
    /// The item bar. Each item has its icon and the tag of its close-up. A tap selects an item,
    /// which the Session flag of its tag tells the stages; a tap on the selected one opens its
    /// close-up.
    /// </summary>
    public class ItemManager : MonoBehaviour
    {
        private class Item
        {
            public string icon;
            public string upobjtag;
        }

        private readonly List<Item> items = new List<Item>();
        private BaseGameManager manager;
        private Action<string> onitemup;
        private bool iscoll = true;

        /// <summary>
        /// The close-up tags of the items held, in bar order.
        /// </summary>
        public List<string> GetItems
        {
            get { return items.ConvertAll(item => item.upobjtag); }
        }

        /// <summary>
        /// The close-up tag of the selected item, empty when none is.
        /// </summary>
        public string Selected { get; private set; }

        public void Init(BaseGameManager m, Action<string> onitemup)
        {
            manager = m;
            this.onitemup = onitemup;
            Selected = string.Empty;
        }

        public void IsItemColl(bool b)
        {
            iscoll = b;
        }

        public void ItemGet(string itemname, string upobjtag, bool isnew = false)
        {
            if (items.Exists(item => item.upobjtag == upobjtag))
            {
                return;
            }
            items.Add(new Item { icon = itemname, upobjtag = upobjtag });
            if (isnew)
            {
                Debug.Log("item: " + upobjtag);
            }
        }

        public void ItemUsed(params string[] upobjtags)
        {
            foreach (var upobjtag in upobjtags)
            {
                items.RemoveAll(item => item.upobjtag == upobjtag);
                Session.SetBoolean(upobjtag, false);
                if (Selected == upobjtag)
                {
                    Select(string.Empty);
                }
            }
        }

        /// <summary>
        /// The selected item goes back to its frame: it is kept, no longer selected.
        /// </summary>
        public void ItemUsedToFrame(string upobjtag)
        {
            if (Selected == upobjtag)
            {
                Select(string.Empty);
            }
        }

        public void ItemTexChange(string itemname, string upobjtag)
        {
            var found = items.Find(item => item.upobjtag == upobjtag);
            if (found != null)
            {
                found.icon = itemname;
            }
        }

        /// <summary>
        /// Selects the item of that close-up tag (empty: none), as the Session flags tell.
        /// </summary>
        public void Select(string upobjtag)
        {
            foreach (var item in items)
            {
                Session.SetBoolean(item.upobjtag, item.upobjtag == upobjtag);
            }
            Selected = items.Exists(item => item.upobjtag == upobjtag) ? upobjtag : string.Empty;
        }

        /// <summary>
        /// A tap on the item at that place of the bar.
        /// </summary>
        public void OnItem(int index)
        {
            if (!iscoll || index < 0 || index >= items.Count)
            {
                return;
            }
            string upobjtag = items[index].upobjtag;
            if (Selected != upobjtag)
            {
                Select(upobjtag);
                return;
            }
            if (onitemup != null)
            {
                onitemup(upobjtag);
            }
            manager.GetUpScreen.Show(upobjtag);
        }
    }
}
