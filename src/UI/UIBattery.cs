using UnityEngine;

namespace UI
{
    /// <summary>
    /// The status bar's battery: the level the device reports, in percent.
    /// </summary>
    public class UIBattery : MonoBehaviour
    {
        [SerializeField]
        private UILabel label;

        public int Level
        {
            get { return Mathf.RoundToInt(SystemInfo.batteryLevel * 100f); }
        }

        public bool GetBatteryLevel(int min, int max)
        {
            return Level >= min && Level <= max;
        }

        public void BatteryUpDate()
        {
            if (label != null)
            {
                label.text = PublicMethod.StringBuild(Level, "%");
            }
        }
    }
}
