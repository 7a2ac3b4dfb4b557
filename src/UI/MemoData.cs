/*
 * Serialized asset of memo page data: per entry a title, a multi-line body and target lines, read
 * by index through a copied array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class MemoData : ScriptableObject
    {
        [SerializeField]
        private List<Content> contents;

        public Content[] GetDatas { get { return contents.ToArray(); } }

        [Serializable]
        public class Content
        {
            public string title;
            [TextArea]
            public string content;
            public List<string> text;
        }
    }
}
