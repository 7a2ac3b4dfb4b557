/*
 * Stage-select key that shows its sprite and its cleared marker in Init, using saved stage flags
 * built from its tag, and then caches its collider. IsColl reads and writes that cached collider,
 * so it can only be used after Init.
 */
using UnityEngine;
using UI.StageSelect;
using EscapeSystem;

namespace UI.StageSelect
{
	public class UIStageSelectKey : MonoBehaviour
	{
		[SerializeField]
		private string		sttag;
		[SerializeField]
		private GameObject	cleared;

		public bool IsColl
		{
			get
			{
				return coll2d.enabled;
			}
			set
			{
				coll2d.enabled	= value;
			}
		}
		public string GetStTag
		{
			get
			{
				return sttag;
			}
		}

		private UIBasicSprite	key;
		private Collider2D		coll2d;

		public void Init()
		{
			key	= gameObject.GetComponent<UIBasicSprite>();

			key.SetActive(SaveDataUtility.GetBool("Stage", PublicMethod.StringBuild(sttag, "_解放"), false));

			cleared.SetActive(SaveDataUtility.GetBool("Stage", PublicMethod.StringBuild(sttag, "_クリア"), false));

			coll2d	= key.gameObject.GetComponent<Collider2D>();
		}
	}
}
