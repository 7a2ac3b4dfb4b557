using UnityEngine;

namespace UI
{
    /// <summary>
    /// The status bar's battery. No device reports a level here: it stays full.
    /// </summary>
    public class UIBattery : MonoBehaviour
    {
        [SerializeField]
        private UILabel label;

        public int Level { get; set; } = 100;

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
