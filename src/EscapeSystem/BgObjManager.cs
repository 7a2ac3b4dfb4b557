/*
 * Holds the background views in the order the hierarchy gives them and tracks one current location
 * by name. Init fills the list and must run before the rest. ActiveStage or SetLocation changes
 * the location, and the id methods index that list, so a location's views count as neighbours only
 * while they sit next to each other in it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
    /// <summary>
    /// The backgrounds: locations (children) each with views (BgObjGroup, one shown at a time). The
    /// views of a location have neighbouring ids, which the arrows move between.
    /// </summary>
    public class BgObjManager : MonoBehaviour
    {
        /// <summary>
        /// Includes inactive views; an id anywhere in this class is an index into this list.
        /// </summary>
        private readonly List<BgObjGroup> groups = new List<BgObjGroup>();
        private string location = string.Empty;

        public IList<BgObjGroup> GroupList
        {
            get { return groups; }
        }

        /// <summary>
        /// Background touches are blocked.
        /// </summary>
        public bool IsColl { get; set; }

        public bool IsCollLock
        {
            set { IsColl = value; }
        }

        public string GetLocationName
        {
            get { return location; }
        }

        /// <summary>
        /// The tag of the view shown.
        /// </summary>
        public string GetBgName
        {
            get { return GetStageTag(NowStageID()); }
        }

        public IEnumerator Init()
        {
            groups.Clear();
            groups.AddRange(GetComponentsInChildren<BgObjGroup>(true));
            foreach (var save in GetComponentsInChildren<SaveDataToObj>(true))
            {
                save.Load();
            }
            // The location starts as that of the first view already shown, else of the first view,
            // else empty.
            var shown = groups.Find(g => g.CacheGameObject.activeSelf);
            location = shown != null ? shown.Location : groups.Count > 0 ? groups[0].Location : string.Empty;
            yield return null;
        }

        /// <summary>
        /// Shows the location's view and hides every other view.
        /// </summary>
        public void ActiveStage(string location, string stagetag)
        {
            this.location = location;
            foreach (var group in groups)
            {
                group.CacheGameObject.SetActive(group.Location == location && group.name == stagetag);
                // A view directly under this manager has the manager as its parent, so the
                // manager's own object is kept on.
                group.transform.parent.gameObject.SetActive(group.Location == location || group.transform.parent == transform);
            }
        }

        public void SetLocation(string location)
        {
            this.location = location;
        }

        public int GetLocationMinID()
        {
            // Both ends are -1 when no view has the current location.
            return groups.FindIndex(g => g.Location == location);
        }

        public int GetLocationMaxID()
        {
            return groups.FindLastIndex(g => g.Location == location);
        }

        public int NowStageID()
        {
            int id = groups.FindIndex(g => g.Location == location && g.CacheGameObject.activeSelf);
            // With no view of the location shown, its first view counts, which is -1 if the
            // location has none.
            return id >= 0 ? id : GetLocationMinID();
        }

        public string GetStageTag(int id)
        {
            return id >= 0 && id < groups.Count ? groups[id].name : string.Empty;
        }

        /// <summary>
        /// Shows view id of the location after an arrow move.
        /// </summary>
        public void EventGroupActive(int id)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].Location == location)
                {
                    // An id outside the location hides every view of it; views of other locations
                    // stay as they are.
                    groups[i].CacheGameObject.SetActive(i == id);
                }
            }
        }

        public BgObjEvent GetBgObjEvent(string stagetag, string objtag)
        {
            // Matches on the view's name alone, whatever its location; the search below also finds
            // inactive objects.
            var group = groups.Find(g => g.name == stagetag);
            if (group == null)
            {
                Debug.LogWarning("no background view " + stagetag);
                return null;
            }
            foreach (var obj in group.GetComponentsInChildren<BgObjEvent>(true))
            {
                if (obj.name == objtag)
                {
                    return obj;
                }
            }
            Debug.LogWarning("no " + objtag + " in background view " + stagetag);
            return null;
        }
    }
}
