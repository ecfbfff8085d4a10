/*
 * Turns a signal's row-by-column grid into table rows. Init reads the grid size from the
 * SoundMapRowCount and SoundMapColumnCount parameters. RefreshTableData then reads that many
 * values from the start of the signal file and emits one three-cell row per cell, holding the row
 * index, column index and formatted value, in row-major order. GetRowData returns the live list,
 * which each refresh clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    internal class StrengthMapModel : BaseModel
    {
        private int m_RowCount;//行数
        private int m_ColumnCount;//列数

        private List<List<string>> m_RowData = new List<List<string>>();//行数据

        public static readonly List<string> ListHeader = ObdeVio.MultiLanguage.GetText(2658).Split(',').ToList();

        public StrengthMapModel(Signal signal, string runSerial, int digitalCount, PreviewInfo previewInfo)
            : base(signal, runSerial, digitalCount, previewInfo)
        {
            m_ModelType = ModelType.StrengthMap;
        }

        protected override void Init()
        {
            m_RowCount = GetParamValue(m_Signal, "SoundMapRowCount");
            m_ColumnCount = GetParamValue(m_Signal, "SoundMapColumnCount");
        }

        /// <summary>
        /// A missing parameter gives 0, and then RefreshTableData produces no rows. The cast
        /// unboxes, so a stored value that is not a boxed int throws InvalidCastException.
        /// </summary>
        private int GetParamValue(Signal s, string key)
        {
            object val = null;
            if (!s.GetParamValue(key, null, out val))
            {
                return 0;
            }

            return (int)val;
        }

        public override void RefreshTableData()
        {
            m_RowData.Clear();
            if (m_RowCount == 0 || m_ColumnCount == 0)
            {
                return;
            }

            // One value per cell. For example, 3 rows by 4 columns reads 12 values, and cell (1,2)
            // sits at index 1*4+2 = 6.
            int iXDataStep = m_RowCount * m_ColumnCount;
            float[] xDoubleData = null;
            float[] yDoubleData = null;
            int readCount = m_Signal.ReadBlockDataFromFile(0, 0, iXDataStep, ref xDoubleData, ref yDoubleData);
            // If nothing is read, the list stays empty.
            if (readCount == 0)
            {
                return;
            }

            for (int iRowIndex = 0; iRowIndex < m_RowCount; iRowIndex++)
            {
                int start = iRowIndex * m_ColumnCount;
                for (int iColIndex = 0; iColIndex < m_ColumnCount; iColIndex++)
                {
                    List<string> rowData = new List<string>(3);
                    rowData.Add(iRowIndex.ToString());
                    rowData.Add(iColIndex.ToString());
                    // Values come from the array passed first to the read; the second array is not
                    // used here.
                    rowData.Add(xDoubleData[start + iColIndex].ToStringEx(this.m_DigitalCount));
                    m_RowData.Add(rowData);
                }
            }
        }

        /// <summary>
        /// 获取行数据
        /// </summary>
        public List<List<string>> GetRowData()
        {
            return m_RowData;
        }
    }
}
