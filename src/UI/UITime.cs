/*
 * Keeps a label showing the current local time in the culture's short time format, and formats
 * times shifted by a given number of minutes.
 */
using UnityEngine;
using System;

namespace UI
{
    /// <summary>
    /// ステータスバー内の時刻表記クラス。
    /// </summary>
    public class UITime : MonoBehaviour
    {
        [SerializeField]
        private UILabel timelabel = null;

        public string GetNowTimeToString
        {
            get
            {
                return GetNowTime.ToShortTimeString();
            }
        }

        public DateTime GetNowTime
        {
            get
            {
                return DateTime.Now;
            }
        }

        public string TimeLabel
        {
            get
            {
                if (timelabel != null)
                {
                    return timelabel.text;
                }
                return string.Empty;
            }
            set
            {
                if (timelabel != null)
                {
                    timelabel.text = value;
                }
            }
        }

        public void TimeUpdate()
        {
            // Because of this comparison, the label is only assigned when the short-time text
            // changes, not on every per-frame call from UIStatus.
            if (TimeLabel != GetNowTimeToString)
            {
                TimeLabel = GetNowTimeToString;
            }
        }

        /// <summary>
        /// For example, at 23:50 adding 20 gives the short form of 0:10 on the next day; negative
        /// values go back in time.
        /// </summary>
        public string GetAddMinutes(double addminutes)
        {
            DateTime nowtime = GetNowTime;
            return nowtime.AddMinutes(addminutes).ToShortTimeString();
        }
    }
}
