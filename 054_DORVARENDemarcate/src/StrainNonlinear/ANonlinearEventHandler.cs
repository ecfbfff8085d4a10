/*
 * Shared base for strain nonlinearity calibration handlers. It records measured values per
 * standard value; when the largest standard is reached, it derives the ideal indication line from
 * zero to full scale and writes indications, nonlinearity errors and pass/fail text into the
 * DataGrid. Rows are matched to channels through the Channel_Key in each row's Tag. Positive and
 * negative runs write to mirrored columns: standard 1 or 6, indication 2 or 7, measured 3 or 8,
 * error 4 or 9, verdict 5 or 10.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Algorithm;
using Channel;
using ObdeVio;

namespace DORVAREN.Demarcate.StrainNonlinear
{
    internal abstract class ANonlinearEventHandler : AStrainDemarcateEventHandler
    {
        /// <summary>
        /// Full-scale range that CalcAbstractValue uses to place its five evenly spaced points.
        /// </summary>
        private int m_selectedScope;
        /// <summary>
        /// 零点时的测量值
        /// </summary>
        private float m_zeroResult;
        /// <summary>
        /// 选择的最大标准值
        /// </summary>
        public int m_maxStandard;

        public int SelectedScope
        {
            get { return m_selectedScope; }
            set { m_selectedScope = value; }
        }

        private int _ResultPrecision;
        /// <summary>
        ///  结果保留的小数位数
        /// </summary>
        public int ResultPrecision
        {
            get { return _ResultPrecision; }
            set { _ResultPrecision = value; }
        }
        /// <summary>
        /// Decimal places for the error percentage shown in the grid; the default is 3.
        /// </summary>
        private int _errorPrecision = 3;

        public int ErrorPrecision
        {
            get { return _errorPrecision; }
            set { _errorPrecision = value; }
        }
        /// <summary>
        /// Both dictionaries are keyed by standard value: m_abstractBuffer holds derived
        /// indications and m_measureBuffer holds averaged measured values. Both are cleared at the
        /// end of CalcAbstractValue.
        /// </summary>
        protected Dictionary<int, float> m_abstractBuffer = new Dictionary<int, float>();
        protected Dictionary<int, float> m_measureBuffer = new Dictionary<int, float>();
        private List<int> m_Standards = new List<int>();
        /// <summary>
        /// Supplies IsNegative, which selects the column set for every write; derived classes
        /// create and replace it.
        /// </summary>
        protected NonlinearDecmarcateStatus m_decmarcateStatus;

        /// <summary>
        /// 标定结束后，标记已经标定部分
        /// </summary>
        /// <param name="rowIndex"></param>
        protected void MarkDecmarcated(int rowIndex)
        {
            // Sets every cell of the row back to a white background, undoing the yellow highlight
            // that a derived MarkDecmarcating applies.
            for (int j = 0; j < DataGrid.Columns.Count; j++)
            {
                DataGrid.Rows[rowIndex].Cells[j].Style.BackColor = System.Drawing.Color.White;
            }
        }

        /// <summary>
        /// 标记标定点
        /// </summary>
        /// <param name="machineId">硬件机箱编号</param>
        /// <param name="channelId">通道编号</param>
        protected virtual void MarkDecmarcating(int machineId, int channelId)
        {
        }

        /// <summary>
        /// 清除显示数据
        /// </summary>
        public override void ClearGrid()
        {
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                for (int j = 0; j < DataGrid.Columns.Count; j++)
                {
                    // Columns 0, 1 and 6 are kept; 1 and 6 hold the positive and negative standard
                    // values that later writes match against.
                    if (j != 0 && j != 1 && j != 6)
                    {
                        DataGrid.Rows[i].Cells[j].Value = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// 清除显示数据
        /// </summary>
        /// <param name="machineId">硬件机箱编号</param>
        /// <param name="channelId">通道编号</param>
        public virtual void ClearGrid(int machineId, int channelId)
        {
            for (int rowIndex = 0; rowIndex < DataGrid.Rows.Count; rowIndex++)
            {
                Channel_Key channelKey = DataGrid.Rows[rowIndex].Tag as Channel_Key;
                if (channelKey == null || channelKey.m_nMachineID != machineId || channelKey.m_nMacChnID != channelId)
                {
                    continue;
                }
                // Blanks only the result columns 2–5 and 7–10 of the given channel's rows, leaving
                // columns 0, 1 and 6 for matching.
                DataGrid.Rows[rowIndex].Cells[2].Value = string.Empty;
                DataGrid.Rows[rowIndex].Cells[3].Value = string.Empty;
                DataGrid.Rows[rowIndex].Cells[4].Value = string.Empty;
                DataGrid.Rows[rowIndex].Cells[5].Value = string.Empty;
                DataGrid.Rows[rowIndex].Cells[7].Value = string.Empty;
                DataGrid.Rows[rowIndex].Cells[8].Value = string.Empty;
                DataGrid.Rows[rowIndex].Cells[9].Value = string.Empty;
                DataGrid.Rows[rowIndex].Cells[10].Value = string.Empty;
            }
        }

        /// <summary>
        /// 将结果填充到显示表格中
        /// </summary>
        /// <param name="e">信号发生改变</param>
        /// <param name="measureValue">采集到的值</param>
        protected void FillGrid(DataChangedEventArgs e, float measureValue)
        {
            // A reading at standard 0 becomes the zero reference that CalcAbstractValue subtracts,
            // so this run's zero must be measured before the full-scale point.
            if (DemarcatingStandardValue == 0)
            {
                m_zeroResult = measureValue;
            }

            // 保存由标准器读出的值
            if (m_measureBuffer.ContainsKey(DemarcatingStandardValue))
            {
                m_measureBuffer[DemarcatingStandardValue] = measureValue;
            }
            else
            {
                m_measureBuffer.Add(DemarcatingStandardValue, measureValue);
            }

            // The zero reading is buffered above even when the item hides the zero row.
            if (!CurrentDemarcateItem.ShowZeroStandard && DemarcatingStandardValue == 0)
            {
                return;
            }

            for (int rowIndex = 0; rowIndex < DataGrid.Rows.Count; rowIndex++)
            {
                Channel_Key channelKey = DataGrid.Rows[rowIndex].Tag as Channel_Key;
                if (channelKey == null || channelKey.m_nMachineID != e.datachangesignal.GetMachineID() || channelKey.m_nMacChnID != e.datachangesignal.GetMacChnID())
                {
                    continue;
                }
                // Negative runs match the standard in column 6 and write the reading to column 8;
                // positive runs use columns 1 and 3.
                int index = this.m_decmarcateStatus.IsNegative ? 6 : 1;
                int cellValue = System.Convert.ToInt32(DataGrid.Rows[rowIndex].Cells[index].Value);
                if (cellValue == DemarcatingStandardValue)
                {
                    int metadataIndex = this.m_decmarcateStatus.IsNegative ? 8 : 3;
                    DataGrid.Rows[rowIndex].Cells[metadataIndex].Value = string.Format("{0:F" + ResultPrecision + "}", measureValue);
                }
            }
            // The line is calculated only at the standard with the largest magnitude; for example,
            // with Standards {0, 200, 400} it runs when ±400 is measured.
            if (System.Math.Abs(DemarcatingStandardValue) == m_maxStandard)
            {
                // 计算出示值
                CalcAbstractValue(e, measureValue);
            }
        }

        /// <summary>
        /// 计算示值
        /// </summary>
        /// <param name="e">数据变化的事件据</param>
        /// <param name="measureValue">当前实际实测值</param>
        private void CalcAbstractValue(DataChangedEventArgs e, float measureValue)
        {
            // The full-scale indication is the rounded reading minus the rounded zero reading; for
            // example, readings 1000.4 and 0.3 at ResultPrecision 0 give 1000 − 0 = 1000.
            double resultValue = System.Math.Round(measureValue, _ResultPrecision) - System.Math.Round(m_zeroResult, _ResultPrecision);
            if (m_abstractBuffer.ContainsKey(DemarcatingStandardValue))
            {
                m_abstractBuffer[DemarcatingStandardValue] = (float)resultValue;
            }
            else
            {
                m_abstractBuffer.Add(DemarcatingStandardValue, (float)resultValue);
            }
            // Fills the line below full scale at k/5 of the range. With SelectedScope 500 and a
            // full-scale indication of 1000, keys 0, 100, 200, 300, 400 get 0, 200, 400, 600, 800,
            // and negative runs negate the keys. Integer division truncates the keys, so a scope
            // not divisible by 5 gives keys that may match no grid row.
            for (int k = 0; k < 5; k++)
            {
                int calcStandardValue = k * m_selectedScope / 5;
                double calcResultValue = k * resultValue / 5d;
                if (m_decmarcateStatus.IsNegative)
                {
                    calcStandardValue *= -1;
                }
                if (m_abstractBuffer.ContainsKey(calcStandardValue))
                {
                    m_abstractBuffer[calcStandardValue] = (float)calcResultValue;
                }
                else
                {
                    m_abstractBuffer.Add(calcStandardValue, (float)calcResultValue);
                }
            }
            // Every buffered standard that reaches a matching row must already have a measured
            // value in m_measureBuffer.
            foreach (int attriValue in m_abstractBuffer.Keys)
            {
                if (!CurrentDemarcateItem.ShowZeroStandard && attriValue == 0)
                {
                    continue;
                }
                // 填充示值
                for (int rowIndex = 0; rowIndex < DataGrid.Rows.Count; rowIndex++)
                {
                    Channel_Key key = DataGrid.Rows[rowIndex].Tag as Channel_Key;
                    if (key == null || key.m_nMachineID != e.datachangesignal.GetMachineID() || key.m_nMacChnID != e.datachangesignal.GetMacChnID())
                    {
                        continue;
                    }

                    int index = this.m_decmarcateStatus.IsNegative ? 6 : 1;
                    int cellValue = System.Convert.ToInt32(DataGrid.Rows[rowIndex].Cells[index].Value);
                    if (cellValue == attriValue)
                    {
                        int metadataIndex = this.m_decmarcateStatus.IsNegative ? 7 : 2;
                        DataGrid.Rows[rowIndex].Cells[metadataIndex].Value = string.Format("{0}", System.Convert.ToInt32(m_abstractBuffer[attriValue]));
                        // 计算非线性误差
                        int errorResult = System.Convert.ToInt32(m_measureBuffer[attriValue] - m_abstractBuffer[attriValue] - m_zeroResult);
                        float nonError = (float)errorResult / System.Convert.ToInt32(measureValue);
                        int errorDataIndex = this.m_decmarcateStatus.IsNegative ? 9 : 4;
                        DataGrid.Rows[rowIndex].Cells[errorDataIndex].Value = string.Format("{0:F" + ErrorPrecision + "}", nonError * 100);

                        int checkDataIndex = this.m_decmarcateStatus.IsNegative ? 10 : 5;
                        // The magnitude of the ratio is compared with Precision; the
                        // shown value is this ratio times 100.
                        if (System.Math.Abs(nonError) <= Precision)
                        {
                            DataGrid.Rows[rowIndex].Cells[checkDataIndex].Value = MultiLanguage.GetText(35311);   //标定通过
                            DataGrid.Rows[rowIndex].Cells[checkDataIndex].Style.ForeColor = System.Drawing.Color.Black;
                        }
                        else
                        {
                            DataGrid.Rows[rowIndex].Cells[checkDataIndex].Value = MultiLanguage.GetText(35312);      //标定不通过
                            DataGrid.Rows[rowIndex].Cells[checkDataIndex].Style.ForeColor = System.Drawing.Color.Red;
                        }
                    }
                }
            }
            // Both buffers are emptied so the next run starts with none of this run's standards.
            m_abstractBuffer.Clear();
            m_measureBuffer.Clear();
        }

        /// <summary>
        /// 标准器的取值集合，按检定点倍数排列
        /// </summary>
        public List<int> Standards
        {
            // Only derived classes can read the list, while any caller can assign it.
            protected get
            {
                return m_Standards;
            }

            set
            {
                m_Standards = value;
                // Assigning the list also records its largest value as m_maxStandard; for example,
                // {0, 100, 500, 250} gives 500. An empty list leaves the previous maximum in
                // place.
                if (value.Count > 0)
                {
                    m_maxStandard = value[0];
                    for (int i = 1; i < value.Count; i++)
                    {
                        if (value[i] > m_maxStandard)
                        {
                            m_maxStandard = value[i];
                        }
                    }
                }
            }
        }
    }
}
