/*
 * Free-text memo page. Init fills the input from the saved memo string (empty when none is saved),
 * and only an explicit Save call writes the input back under that same key.
 */
using Seven.EscapeSystem;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class UIMemoContentNew : MonoBehaviour
    {
        [SerializeField]
        private UIInput input;
        [SerializeField]
        private GameObject body;

        public bool IsActive
        {
            get { return body != null && body.activeSelf; }
            set { if (body != null) { body.SetActive(value); } }
        }

        public void Init()
        {
            input.value = SaveDataUtility.GetString("メモ", string.Empty);
        }

        public void Save()
        {
            SaveDataUtility.SetString("メモ", input.value);
        }
    }
}
