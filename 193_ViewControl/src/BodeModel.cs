/*
 * Builds one Bode table row for a signal. RefreshTableData picks real-time or analysis statistics
 * from ZalneBex.BodeData, depending on the signal's mode, and stores the signal name followed by
 * each formatted value in m_RowData. GetRowData hands out that list. The order given to the
 * constructor or SetOrder is read at each refresh, so SetOrder takes effect only on the next
 * RefreshTableData call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    internal class BodeModel : BaseModel
    {
        private List<string> m_RowData = new List<string>();

        private int m_Order = 2;

        public static readonly List<string> ListHeader = ObdeVio.MultiLanguage.GetText(2653).Split(',').ToList();

        public BodeModel(Signal signal, string runSerial, int digitalCount, PreviewInfo previewInfo, int order)
            : base(signal, runSerial, digitalCount, previewInfo)
        {
            m_ModelType = ModelType.Bode;
            m_Order = order;
        }

        public override void RefreshTableData()
        {
            float[] fftData = null;
            float dataSum;
            // Cleared first so that a null or empty calculation leaves an empty row instead of the
            // previous one.
            m_RowData.Clear();
            if (m_Signal.IsRealTime())
            {
                fftData = ZalneBex.BodeData.CalRealTimeData_Stat(m_Signal, m_Order, out dataSum);
            }
            else
            {
                // Analysis mode uses the preview's YellowLinePos and InstantIndex, so the row
                // follows the preview cursor.
                fftData = ZalneBex.BodeData.CalAnalysisData_Stat(m_Signal,
                  m_PreviewInfo.YellowLinePos, m_PreviewInfo.InstantIndex, m_Order, out dataSum);
            }

            if (fftData == null || fftData.Length == 0)
            {
                return;
            }

            m_RowData.Add(m_Signal.GetName());
            for (int i = 0; i < fftData.Length; i++)
            {
                m_RowData.Add(fftData[i].ToStringEx(m_DigitalCount));
            }
        }

        /// <summary>
        /// 获取行数据
        /// </summary>
        public List<string> GetRowData()
        {
            // Returns the same list instance, so callers see it change on the next refresh.
            return m_RowData;
        }

        /// <summary>
        /// 阶数
        /// </summary>
        public void SetOrder(int order)
        {
            m_Order = order;
        }
    }
}
