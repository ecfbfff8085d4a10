/*
 * Turns a signal's X/Y sample arrays into two parallel lists of display strings. Derived classes
 * may convert float arrays with GetDoubleData or reverse them with GetReverseDirectionData, then
 * call ResetXYData. ResetXYData formats X as relative seconds, an elapsed TimeSpan or an absolute
 * timestamp, and formats Y through the overridable GetYData. The setters for relative time, SFM
 * and row count store their value and raise m_IsForce.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    abstract class ListData : BaseModel
    {
        // 生データ件数
        protected int m_RowCount;

        // 相対時刻か
        private bool m_IsRelative;

        // SFM得
        private bool m_IsSFM;

        // X値
        private List<string> m_XData;

        // Y値
        private List<string> m_YData;

        protected ListData(Signal signal, string runSerial, int digitalCount, PreviewInfo previewInfo)
            : base(signal, runSerial, digitalCount, previewInfo)
        {
            m_XData = new List<string>();
            m_YData = new List<string>();
        }

        #region GetData

        // Float型配列→Double型配列に変換
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static double[] GetDoubleData(float[] fltData)
        {
            var dblData = new double[fltData.Length];

            for (var i = 0; i < fltData.Length; i++)
            {
                dblData[i] = fltData[i].ToDouble();
            }

            return dblData;
        }

        // 進行方向切り替え
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void GetReverseDirectionData(
            double[] lstXTemp, double[] lstYTemp, long dataCount, out double[] lstX, out double[] lstY)
        {
            // Outputs take lstXTemp's length, but only the first dataCount slots are filled, in
            // reverse; X {1,2,3,4} with dataCount 3 gives {3,2,1,0}. dataCount must not exceed
            // either input's length.
            lstX = new double[lstXTemp.Length];
            lstY = new double[lstXTemp.Length];

            for (var i = 0; i < dataCount; i++)
            {
                lstX[i] = lstXTemp[dataCount - 1 - i];
                lstY[i] = lstYTemp[dataCount - 1 - i];
            }
        }

        // 取得データを再設定
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ResetXYData(double[] xData, double[] yData, long readCount, List<long> lstPos = null)
        {
            // Clearing comes before validation, so rejected input leaves both lists empty instead
            // of keeping old rows.
            m_XData.Clear();
            m_YData.Clear();

            // A readCount below the array length formats only the leading entries: length 5 with
            // readCount 3 yields three X and three Y strings.
            if (xData == null || yData == null
                || xData.Length == 0 || xData.Length != yData.Length || xData.Length < readCount)
            {
                return;
            }

            // 相対時刻
            if (m_IsRelative)
            {
                // SFM
                if (m_IsSFM)
                {
                    // In SFM mode X is shown as elapsed time, so 90.5 seconds becomes
                    // 00:01:30.5000000.
                    for (var i = 0L; i < readCount; i++)
                    {
                        var ts = TimeSpan.FromSeconds(xData[i]);
                        m_XData.Add(ts.ToString());
                    }
                }
                else
                {
                    for (var i = 0L; i < readCount; i++)
                    {
                        var dd = xData[i].ToString(m_XDigitalCount, "f");
                        m_XData.Add(dd);
                    }
                }
            }
            // 絶対時刻
            else
            {
                // 開始時刻取得
                var myDateTimeStart = m_Signal.GetStartSampleTime(0);

                // The absolute branch loops over readCount, so X has as many entries as Y.
                for (var index = 0; index < readCount; index++)
                {
                    // The position is taken from lstPos when it has an entry at this index, else
                    // it is 0, so a null or short lstPos is accepted.
                    var tmppos = 0L;
                    if (lstPos != null && lstPos.Count > index)
                    {
                        tmppos = lstPos[index];
                    }

                    int frac;
                    // The time is derived from the first start sample time, the X value and the
                    // row position; frac is not used.
                    var time = m_Signal.GetValueTime(myDateTimeStart, xData[index], 0, out frac, tmppos);
                    // The '/' and ':' in this pattern take the current culture's date and time
                    // separators.
                    var timeStr = time.ToString("yyyy/MM/dd HH:mm:ss.fff");
                    m_XData.Add(timeStr);
                }
            }

            for (var i = 0L; i < readCount; i++)
            {
                m_YData.Add(GetYData(yData[i]));
            }
        }

        // Y値フォーマット
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual string GetYData(double val)
        {
            // Uses m_DigitalCount, which SetDigitalCount can change.
            return val.ToString(m_DigitalCount, "f");
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetXData()
        {
            // Returns the live list, not a copy; the next ResetXYData clears and refills it in
            // place.
            return m_XData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetYData()
        {
            return m_YData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetIsRelative(bool isRelative)
        {
            m_IsRelative = isRelative;

            m_IsForce = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetIsSFM(bool isSFM)
        {
            m_IsSFM = isSFM;

            m_IsForce = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRowCount(int count)
        {
            m_RowCount = count;

            m_IsForce = true;
        }
    }
}
