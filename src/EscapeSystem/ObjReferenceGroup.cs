/*
 * Keeps the game manager passed to Init and, through GetInstance, returns the component of the
 * requested type found on this same GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using EscapeSystem.ObjReferenceInterface;

namespace EscapeSystem
{
    public class ObjReferenceGroup : MonoBehaviour
    {
        private BaseGameManager manager;
        private List<IReference> objs = new List<IReference>();

        public void Init(BaseGameManager _manager)
        {
            manager = _manager;
        }

        public T GetInstance<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }
}
