using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
    /// <summary>
    /// Reuses copies of prefabs (the tap effects) instead of making new ones each time.
    /// </summary>
    public class ObjectPool : MonoBehaviour
    {
        private static ObjectPool instance;
        private readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

        public static ObjectPool Instance
        {
            get
            {
                PoolCheck();
                return instance;
            }
        }

        /// <summary>
        /// Makes sure there is a pool in the scene.
        /// </summary>
        public static void PoolCheck()
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ObjectPool>();
            }
            if (instance == null)
            {
                instance = new GameObject("ObjectPool").AddComponent<ObjectPool>();
            }
        }

        /// <summary>
        /// A shown copy of the prefab: one not in use, or a new one.
        /// </summary>
        public static GameObject GetGameObject(GameObject prefab)
        {
            var pool = Instance;
            List<GameObject> list;
            if (!pool.pools.TryGetValue(prefab, out list))
            {
                list = new List<GameObject>();
                pool.pools[prefab] = list;
            }
            list.RemoveAll(go => go == null);
            var free = list.Find(go => !go.activeSelf);
            if (free == null)
            {
                free = Instantiate(prefab, pool.transform);
                list.Add(free);
            }
            free.SetActive(true);
            return free;
        }

        public IEnumerator IAllRemove()
        {
            foreach (var list in pools.Values)
            {
                list.ForEach(go => Destroy(go));
            }
            pools.Clear();
            yield return null;
        }
    }
}
