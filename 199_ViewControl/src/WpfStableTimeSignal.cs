/*
 * WpfSignal variant whose value is a number of seconds, shown as mm:ss in both tables and kept out
 * of the top table. GetDisplayString turns 125.7 seconds into 2 minutes and 5 seconds, which gives
 * "02:05".
 */
using System;

namespace ViewControl
{
    internal class WpfStableTimeSignal:WpfSignal
    {
        public WpfStableTimeSignal(Channel.HardChannel hardChannel, Algorithm.Signal signal)
            : base(hardChannel, signal)
        {
            
        }

        public override bool IsDisplayInTopTable
        {
            get { return false; }
        }

        protected override string GetTopTableData()
        {
            string str = GetDisplayString(m_SignalVal);
            return str;
        }

        public override string GetBottomTableData()
        {
            return GetDisplayString(m_SignalVal);
        }
        
        /// <summary>
        /// 根据秒数计算表格显示值
        /// </summary>
        /// <param name="tickCount"></param>
        /// <returns></returns>
        public static string GetDisplayString(float tickCount)
        {
            // Only the minutes and seconds parts of the TimeSpan are used. Hours drop out and
            // fractions are cut off, so 3725 seconds also shows "02:05", and 59.9 seconds shows
            // "00:59".
            TimeSpan profectTime = TimeSpan.FromSeconds((double)tickCount);

            int minute = profectTime.Minutes;
            int second = profectTime.Seconds;

            string str = "";
            // Values below 10 get a leading zero, so 7 minutes and 3 seconds gives "07:03".
            if (minute >= 10)
                str = str + minute;
            else
                str = str + "0" + minute;

            str = str + ":";

            if (second >= 10)
                str = str + second;
            else
                str = str + "0" + second;

            return str;
        }
    }
}
