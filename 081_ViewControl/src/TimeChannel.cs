/*
 * A channel tied to a hardware channel that adds a balance state and alarm colouring. When the
 * stored balance text equals the localized no-balance marker, recorded entries and the live
 * reading show that marker instead of a number; otherwise the base behaviour applies. A value
 * whose magnitude exceeds the hardware alarm magnitude is drawn red.
 */
using System;
using Channel;
using Algorithm;
using ObdeVio;
using System.Drawing;

namespace ViewControl
{
    class TimeChannel : BaseChannel
    {
        Channel.HardChannel m_HardChannel;

        public TimeChannel(Channel.HardChannel hard, Algorithm.Signal signal, NameType nameType,
            int digitalCount,
            long totalDataCount)
            : base(signal, nameType,
            digitalCount,
            totalDataCount)
        {
            m_HardChannel = hard;
        }

        /// <summary>
        /// An unbalanced entry stores the marker in both strings and 0 as Y.
        /// </summary>
        protected override void GetCurrentValue(out string showString, out string backupShowString, out float newYValue)
        {
            if (IsBalance)
            {
                base.GetCurrentValue(out showString, out backupShowString, out newYValue);
            }
            else
            {
                showString = NoBalanceString;
                backupShowString = NoBalanceString;
                newYValue = 0;
            }
        }

        /// <summary>
        /// When unbalanced, only the text becomes the marker; Y is still the newest buffer sample.
        /// </summary>
        protected override void GetShowStringFromBuffer(out string showString,
            out string backUpShowString, out float yValue)
        {
            if (IsBalance)
            {
                base.GetShowStringFromBuffer(out showString, out backUpShowString, out yValue);
            }
            else
            {
                showString = NoBalanceString;
                backUpShowString = NoBalanceString;
                GetNewBufferData(out yValue);
            }
        }

        protected string m_BalanceValue;

        public string BalanceValue { get { return m_BalanceValue; } }

        /// <summary>
        /// True unless the text equals the marker, so a balance value that was never set, being
        /// null or empty, counts as balanced.
        /// </summary>
        protected bool IsBalance
        {
            get
            {
                if (!string.IsNullOrEmpty(m_BalanceValue)
                    && m_BalanceValue == NoBalanceString)
                {
                    return false;
                }

                return true;
            }
        }

        protected static readonly string NoBalanceString;

        static TimeChannel()
        {
            NoBalanceString = MultiLanguage.GetText(7336);
        }

        /// <summary>
        /// For a balanced hardware channel, returns the text of the signal's ZeroValue parameter,
        /// read with the hardware zero value passed in. Otherwise it returns the marker, which
        /// SetBalanceData can store to switch the channel to unbalanced display.
        /// </summary>
        public static string GetBalanceData(Channel.HardChannel m_HardChannel, Signal m_Signal)
        {
            string str;
            if (m_HardChannel.IsBalance())
            {
                object val;
                m_Signal.GetParamValue("ZeroValue", m_HardChannel.m_fltZeroValue, out val);

                str = val.ToString();
            }
            else
            {
                str = NoBalanceString;
            }

            return str;
        }

        /// <summary>
        /// Compares magnitudes, e.g. alarm -5 and value 6.2 give 6.2 &gt; 5 and red. Non-numeric
        /// text such as the marker, or a missing hardware channel, gives black.
        /// </summary>
        protected override Color GetFontBrush(string str)
        {
            float val;
            if (m_HardChannel != null && !string.IsNullOrEmpty(str) && float.TryParse(str, out val))
            {
                float m_AlarmValue1 = Math.Abs(m_HardChannel.m_fltAlarmValue);
                float numVal = Math.Abs(val);

                if (numVal > m_AlarmValue1)
                {
                    return Color.Red;
                }

                return Color.Black;
            }

            return Color.Black;
        }

        public void SetBalanceData(string balanceData)
        {
            m_BalanceValue = balanceData;
        }
    }
}
