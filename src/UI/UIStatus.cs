/*
 * Status-bar hub that refreshes its clock and battery children every frame and answers time and
 * battery queries for other code. It returns an empty string or false when a child is not
 * assigned.
 */
using UnityEngine;

namespace UI
{
    /// <summary>
    /// ステータスバークラス
    /// </summary>
    public class UIStatus : MonoBehaviour
    {
        [SerializeField]
        private UITime uitime = null;

        [SerializeField]
        private UIBattery uibattery = null;

        /// <summary>
        /// 時間表記を返却。
        /// </summary>
        public string GetTime()
        {
            if (uitime != null)
            {
                return uitime.TimeLabel;
            }
            return string.Empty;
        }

        /// <summary>
        /// 今の時刻から指定した分だけ加算した時刻の表記を返却。
        /// </summary>
        public string GetAddTime(double minutes)
        {
            if (uitime != null)
            {
                return uitime.GetAddMinutes(minutes);
            }
            return string.Empty;
        }

        /// <summary>
        /// バッテリー電量が指定範囲内ならtrueを返却。
        /// </summary>
        public bool GetBatteryLevel(int min, int max)
        {
            // The range check itself is done by UIBattery.GetBatteryLevel with the same min and
            // max.
            if (uibattery != null)
            {
                return uibattery.GetBatteryLevel(min, max);
            }
            return false;
        }

        /// <summary>
        /// 今の時刻から指定した分だけ加算した時刻の表記を返却。
        /// </summary>
        public string GetAddTimeToMinutes(double addminutes)
        {
            if (uitime != null)
            {
                return uitime.GetAddMinutes(addminutes);
            }
            return string.Empty;
        }

        public void StatusUpdate()
        {
            if (uitime != null)
            {
                uitime.TimeUpdate();
            }
            if (uibattery != null)
            {
                uibattery.BatteryUpDate();
            }
        }

        /// <summary>
        /// Runs every frame, but UITime only rewrites its label when the displayed text would
        /// change.
        /// </summary>
        void Update()
        {
            StatusUpdate();
        }
    }
}
