/*
 * Builds a table of per-channel values for display. Init reads the column count and channel names
 * from the signal's parameters. RefreshTableData reads one flat array of values at the preview's
 * yellow line position and splits it into one row per channel. GetRowData hands out the same list
 * that every refresh clears and refills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// 代表光开关的相关数据。
    /// </summary>
    class TunnelModel : BaseModel
    {
        /// <summary>
        /// 光开关的路数。
        /// </summary>
        private int m_ColumnCount;
        /// <summary>
        /// 光开关的通道名列表。
        /// </summary>
        private string[] m_SignalName;
        /// <summary>
        /// 二维表数据。
        /// </summary>
        private List<List<string>> m_RowData;
        public static readonly List<string> ListHeader;
        public TunnelModel(Signal signal, string runSerial, int digitalCount, PreviewInfo previewInfo)
            : base(signal, runSerial, digitalCount, previewInfo)
        {
            m_ModelType = ModelType.Tunnel;
            m_RowData = new List<List<string>>();
        }
        static TunnelModel()
        {
            // The header texts come from one language resource string, split on commas, and are
            // built once for the whole type.
            ListHeader = MultiLanguage.GetText(2652).Split(',').ToList();
        }
        protected override void Init()
        {
            object value;
            m_Signal.GetParamValue("ColoumCount", null, out value);
            // The cast throws if the parameter did not yield a boxed int.
            m_ColumnCount = (int)value;
            m_Signal.GetParamValue("SignalNameList", null, out value);
            m_SignalName = (string[])value;
        }
        public override void RefreshTableData()
        {
            float[] val, stat;
            List<float[]> data;
            // Clearing first means every early return below leaves an empty table rather than
            // stale rows.
            m_RowData.Clear();
            if (m_SignalName == null)
            {
                return;
            }
            if (m_SignalName.Length == 0)
            {
                return;
            }
            if (m_ColumnCount == 0)
            {
                return;
            }
            stat = null;
            val = null;
            data = null;
            // The position is multiplied by the sample frequency and truncated to long; for
            // example, 2.5 at 1000 gives 2500.
            m_Signal.ReadStatDataFromFile(0, (long)(m_PreviewInfo.YellowLinePos * m_Signal.GetSampleFreq()), 1, out val, out stat, out data);
            stat = null;
            data = null;
            if (val == null)
            {
                return;
            }
            // The flat array must hold exactly names times columns values, or the table stays
            // empty.
            if (val.Length != m_SignalName.Length * m_ColumnCount)
            {
                return;
            }
            for (int i = 0; i < m_SignalName.Length; i++)
            {
                string signalName = m_SignalName[i];
                List<string> currBlock = new List<string>();
                currBlock.Add(signalName);
                // Row i takes values i*columns through i*columns+columns-1, placed after the name
                // cell; with 4 columns, row 2 takes val[8] to val[11].
                int src = i * m_ColumnCount;
                for (int j = src; j < src + m_ColumnCount; j++)
                {
                    currBlock.Add(val[j].ToStringEx(m_DigitalCount, "f"));
                }
                m_RowData.Add(currBlock);
            }
        }
        public List<List<string>> GetRowData()
        {
            return m_RowData;
        }
    }
}
