/*
 * Lays out and fills a WinForms grid for voltage value error calibration. Each row is one standard
 * point of one measuring range for one channel, and the positive-direction columns sit beside the
 * negative-direction ones. InitializeGrid builds the columns and rows from the selected channels
 * and the range Template. FillGrid then takes each measured value, finds its row through
 * FindRowIndex from the current scope and standard index, and writes the measured value, error and
 * pass/fail result. The zero reading, taken at standard index 0, is kept in shared state
 * (m_zeroResult, isContainZeroStandart) that changes how later points of the same range are
 * written. FillStatResult, ClearGrid, MarkDecmarcating and the cell-click handler read and rewrite
 * the same rows, and they rely on the column constants matching the order in which InitializeGrid
 * adds the columns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;

using Algorithm;
using ObdeVio;
using DH;

namespace DORVAREN.Demarcate.VoltageValueError
{
    /// <summary>
    /// The column constants are positions, not names. They hold only because InitializeGrid adds
    /// exactly twelve columns in this order, with each measure column one to the right of its
    /// standard column, which GetZeroMeasureVal and GetMulitiZeroMeasureVal depend on when they
    /// read "standard column + 1".
    /// </summary>
    internal sealed class VoltageValueHorizontalGridDisplayHelper : VoltageValueGridDisplayHelper
    {
        //电压值误差(水平)，表格列头定义

        /// <summary>
        /// 测量通道列头
        /// </summary>
        public const int COL_CHN_NAME = 0;

        /// <summary>
        /// 量程档位列头
        /// </summary>
        public const int COL_SCOPE = 1;

        /// <summary>
        /// 正向标准值列头
        /// </summary>
        public const int COL_POSITIVE_STANDARD = 2;

        /// <summary>
        /// 正向测量值列头
        /// </summary>
        public const int COL_POSITIVE_MEASURE = 3;

        /// <summary>
        /// 正向示值误差列头
        /// </summary>
        public const int COL_POSITIVE_ERROR = 4;

        /// <summary>
        /// 正向结果列头
        /// </summary>
        public const int COL_POSITIVE_RESULT = 5;

        /// <summary>
        /// 正向标准偏差列头
        /// </summary>
        private const int COL_POSITIVE_STANDARDDIFF = 6;

        /// <summary>
        /// 负向标准值列头
        /// </summary>
        public const int COL_NEGATIVE_STANDARD = 7;

        /// <summary>
        /// 负向测量值列头
        /// </summary>
        public const int COL_NEGATIVE_MEASURE = 8;

        /// <summary>
        /// 负向示值误差列头
        /// </summary>
        public const int COL_NEGATIVE_ERROR = 9;

        /// <summary>
        /// 负向结果
        /// </summary>
        public const int COL_NEGATIVE_RESULT = 10;

        /// <summary>
        /// 负向标准偏差列头
        /// </summary>
        private const int COL_NEGATIVE_STANDARDDIFF = 11;
        /// <summary>
        /// 是否包含了零点
        /// </summary>
        bool isContainZeroStandart = false;

        /// <summary>
        /// Measured value last written to the zero row in the negative columns, read back from the
        /// cell text in the zero branch of the private FillGrid.
        /// </summary>
        float negative_zero_measure = 0.0f;
        /// <summary>
        /// Measured value last written to the zero row in the positive columns, read back from the
        /// cell text in the same zero branch.
        /// </summary>
        float positive_zero_measure = 0.0f;
        /// <summary>
        /// 上一次的档位
        /// </summary>
        int prevScope;

        /// <summary>
        /// 查找满足机号和通道号的行
        /// </summary>
        /// <param name="machineId">机号</param>
        /// <param name="channelIdl">通道号</param>
        /// <returns>第一次满足条件的行，如果没有返回-1</returns>
        private int FindRowIndex(int machineId, int channelIdl)
        {
            // -1 is returned unchanged when no row of the channel has the current range, so
            // callers can test for it before any offset is added.
            int rtnRowIndex = -1;

            // Takes the first row whose Tag key matches both ids and whose scope cell equals
            // DemarcatingScope; that row is the first point of the range, and the current standard
            // is reached by adding an offset below.
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                Channel.Channel_Key key = DataGrid.Rows[i].Tag as Channel.Channel_Key;
                if (key != null && key.m_nMachineID == machineId && key.m_nMacChnID == channelIdl)
                {
                    //判断量程
                    int rowScope = 0;
                    try
                    {
                        object rowScopeObj = DataGrid.Rows[i].Cells[COL_SCOPE].Value;
                        // Statistics rows hold a text label in the scope column while data rows
                        // hold the boxed int range.Scope, so a string cell marks a row that is
                        // never a data row; cells that fail to convert are skipped as well.
                        if (rowScopeObj is string)
                        {
                            continue;
                        }
                        else
                        {
                            rowScope = Convert.ToInt32(rowScopeObj);
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    if (rowScope == DemarcatingScope)
                    {
                        rtnRowIndex = i;
                        break;
                    }
                }
            }

            if (rtnRowIndex < 0)
            {
                return rtnRowIndex;
            }

            // With reversed calibration a positive point and its negative share one row, so
            // standard indexes at or past half of StandardCount are folded back onto the first
            // half: with StandardCount 6, StandardIndex 4 becomes 4 - 3 = 1, the row of the second
            // point.
            int fineStandardIndex = StandardIndex;
            if (AllowReversedDemarcating && fineStandardIndex >= StandardCount / 2)
            {
                fineStandardIndex -= StandardCount / 2;
            }

            // Zero standards are not given rows when the zero point is hidden, so the ones that
            // come before the current position are taken off the offset.
            if (!ShowZero && Template != null)
            {
                fineStandardIndex -= CountSkippedZeroStandards(fineStandardIndex);
            }

            // The sum is not checked against the grid size here; the public FillGrid checks the
            // upper bound before writing.
            return rtnRowIndex + fineStandardIndex;
        }

        /// <summary>
        /// Counts the zero standards of the current range that come before the given position in
        /// the row sequence (standards up, then back down when reversed calibration is off).
        /// </summary>
        private int CountSkippedZeroStandards(int position)
        {
            // Only the first Template range with the current scope is examined, after which the
            // loop breaks; if no range matches, nothing is counted.
            int skipped = 0;
            for (int i = 0; i < Template.Count; i++)
            {
                if (Template[i].Scope != DemarcatingScope)
                {
                    continue;
                }
                int n = Template[i].Standards.Count;
                for (int k = 0; k < position; k++)
                {
                    // Maps a row position to its standard index in the up-then-down order
                    // InitializeGrid uses when reversed calibration is off: with n = 3, positions
                    // 0 to 4 map to standards 0, 1, 2, 1, 0.
                    int s = k < n ? k : 2 * n - 2 - k;
                    // The 0.00001 zero tolerance matches InitializeGrid, so the count agrees with
                    // the rows actually left out. For example, standards 0, 5, 10 with zero hidden
                    // give rows 5, 10, 5; position 3 (the returning 5) has one zero before it, so
                    // its offset drops from 3 to 2.
                    if (s >= 0 && s < n && Math.Abs(Template[i].Standards[s]) <= 0.00001)
                    {
                        skipped++;
                    }
                }
                break;
            }
            return skipped;
        }


        public override void FillGrid(Signal signal, float measureValue)
        {

            // prevScope starts at 0. A change of range clears the zero flag, so a zero point from
            // the previous range does not count as part of the new one.
            if (prevScope != DemarcatingScope)
            {
                prevScope = DemarcatingScope;
                isContainZeroStandart = false;
            }

            //编辑测量零点
            if (DemarcatingStandard == 0.0f && StandardIndex == 0)
            {
                // Only a zero standard at standard index 0 records m_zeroResult, which the private
                // FillGrid later subtracts from nonzero points. This happens even when ShowZero is
                // off, because it runs before the early return below.
                m_zeroResult = measureValue;
                isContainZeroStandart = true;
            }

            //在不显示零点的情况下，不填写零点相关的表格和统计
            if (!ShowZero && DemarcatingStandard == 0)
            {
                // Hidden zero points have no row, since InitializeGrid skips them, so nothing else
                // is filled for them.
                return;
            }

            //查找满足机号和通道的表格行
            int rowIndex = FindRowIndex(signal.GetMachineID(), signal.GetMacChnID());
            // The offset added by FindRowIndex can point past the last row, so both ends are
            // checked before any cell is touched.
            if (rowIndex < 0 || rowIndex > DataGrid.Rows.Count - 1)
            {
                return;
            }

            FillGrid(rowIndex, measureValue, signal);

            //填写统计结果
            if (ShowStat)
            {
                // Statistics rows are refreshed after every point, so they always reflect the
                // buffers as they stand after the latest reading.
                FillStatResult();
            }
        }

        /// <summary>
        /// IsNegative picks one column set for standard, measure, result and deviation. A
        /// negative-direction reading therefore goes into columns 7 to 11 of the same row that
        /// holds its positive counterpart.
        /// </summary>
        private void FillGrid(int rowIndex, float measureValue, Signal signal)
        {
            //求相应列的列头下标
            int colStandardIndex = IsNegative ? COL_NEGATIVE_STANDARD : COL_POSITIVE_STANDARD;
            int colResultIndex = IsNegative ? COL_NEGATIVE_RESULT : COL_POSITIVE_RESULT;
            int colStandardDiffIndex = IsNegative ? COL_NEGATIVE_STANDARDDIFF : COL_POSITIVE_STANDARDDIFF;
            int colMeasureIndex = IsNegative ? COL_NEGATIVE_MEASURE : COL_POSITIVE_MEASURE;

            float standardValue = 0.0f;

            //此标准值不一定是我们需要的标准值
            string saveFileterStandard;

            try
            {
                // The standard is read back from the row, not taken from DemarcatingStandard, and
                // any bracketed multimeter suffix is cut off: "5.0(4.998)" yields 5.0. A null,
                // non-string or unparsable cell throws, and the method then writes nothing.
                saveFileterStandard = (string)DataGrid.Rows[rowIndex].Cells[colStandardIndex].Value;

                if (saveFileterStandard.IndexOf("(") != -1)
                {
                    saveFileterStandard = saveFileterStandard.Substring(0, saveFileterStandard.IndexOf("("));
                }
                standardValue = Convert.ToSingle(saveFileterStandard);
            }
            catch (System.Exception)
            {
                //无法转换，则忽略
                return;
            }

            int type = 0;
            int num = 0;
            // The measure cell format depends on the default instrument type: type 70 writes whole
            // numbers with F0, and any other type uses ResultCellValueFormat.
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out type, out num);
            //填充测量值
            if (type == 70)
            {
                // In both branches m_zeroResult is subtracted only when the standard is nonzero
                // and no zero standard has been seen in the current range; otherwise the raw
                // reading is shown. For example, a reading of 12.4 with m_zeroResult 0.4 at
                // standard 12 is written as "12" under type 70.
                if (DemarcatingStandard != 0.0f && !isContainZeroStandart)
                {
                    DataGrid.Rows[rowIndex].Cells[colMeasureIndex].Value = string.Format("{0:F0}", measureValue - m_zeroResult);
                }
                else
                {
                    DataGrid.Rows[rowIndex].Cells[colMeasureIndex].Value = string.Format("{0:F0}", measureValue);
                }
            }
            else
            {
                if (DemarcatingStandard == 0.0f || isContainZeroStandart == true)
                {
                    DataGrid.Rows[rowIndex].Cells[colMeasureIndex].Value = string.Format(ResultCellValueFormat, measureValue);
                }
                else
                {
                    DataGrid.Rows[rowIndex].Cells[colMeasureIndex].Value = string.Format(ResultCellValueFormat, measureValue - m_zeroResult);//有源，减去零点，源直接输出 标准 12.0
                }
            }

            // Standards within 0.00001 of zero take the else branch, which records the zero
            // reading instead of computing an error.
            if (Math.Abs(DemarcatingStandard) > 0.00001)
            {
                //不存在零点，填写结果和统计
                float error = 0.0f;
                bool result = false;
                float standard = 0.0f;
                string decmarcateResult = string.Empty;

                SignalSourceType sourceType = SignalSourceHelper.GetSignalSourceType();
                // The error works from the text just written to the cell, so it uses the formatted
                // and possibly zero-corrected value rather than measureValue itself.
                float fMeasureValue = Convert.ToSingle(DataGrid.Rows[rowIndex].Cells[colMeasureIndex].Value);

                try
                {
                    // For the two listed signal source types, standards up to 10 in magnitude get
                    // an absolute error: reading minus standard minus the zero row's reading from
                    // the grid. These always pass and leave the result text empty; for example,
                    // reading 5.003, standard 5.0 and zero reading 0.001 give 0.002.
                    if ((sourceType == SignalSourceType.DH43019 || sourceType == SignalSourceType.DH816) && Math.Abs(standardValue) <= 10)
                    {
                        error = fMeasureValue - standardValue - GetZeroMeasureVal(DemarcatingScope, rowIndex, colStandardIndex);
                        result = (true);
                    }
                    else if ((sourceType == SignalSourceType.DH43019 || sourceType == SignalSourceType.DH816) && isContainZeroStandart)
                    {
                        // Larger standards get a relative error, and when the range has a zero
                        // point its grid reading is subtracted first. Reading 20.1, standard 20
                        // and zero reading 0.02 give (0.1 - 0.02) / 20 = 0.004, which passes if
                        // Precision is at least 0.004.
                        error = ((fMeasureValue - standardValue) - GetZeroMeasureVal(DemarcatingScope, rowIndex, colStandardIndex)) / standardValue;
                        result = (Math.Abs(error) <= Precision);
                        decmarcateResult = result ? MultiLanguage.GetText(35311) : MultiLanguage.GetText(35312);
                    }
                    else if ((sourceType == SignalSourceType.DH43019 || sourceType == SignalSourceType.DH816) && isContainZeroStandart == false)
                    {
                        // Without a zero point the relative error uses the reading alone; in this
                        // case the reading already had m_zeroResult subtracted when the measure
                        // cell was written above.
                        error = (fMeasureValue - standardValue) / standardValue;
                        result = (Math.Abs(error) <= Precision);
                        decmarcateResult = result ? MultiLanguage.GetText(35311) : MultiLanguage.GetText(35312);
                    }
                    else
                    {
                        // Any other source type goes through CalcDecmarcateError, which fills
                        // error, result and standard through its ref arguments. m_zeroResult is
                        // first replaced by the zero value found through GetZeroMeasureVal.
                        Trace.WriteLine("通道：" + signal.GetName() + "；标准值：" + standardValue + " 下万用表计算误差");
                        m_zeroResult = GetZeroMeasureVal(DemarcatingScope, rowIndex, colStandardIndex);
                        CalcDecmarcateError(measureValue, ref error, ref result, ref standard);
                        decmarcateResult = result ? MultiLanguage.GetText(35311) : MultiLanguage.GetText(35312);
                    }
                }
                catch (System.Exception)
                {
                    // A failure here leaves the row with only its measure cell written, and the
                    // deviation cell is not filled.
                    return;
                }

                // With a multimeter the standard cell becomes "standard(value)". ClearGrid, the
                // click handler and GetMulitiZeroMeasureVal all split this form at the '('
                // position.
                if (DemarcateEnv.Instance.HardWare.IsUseMultimeter())
                {
                    //更改标准值列
                    DataGrid.Rows[rowIndex].Cells[colStandardIndex].Value = string.Format("{0}({1})", DemarcatingStandard, standard);
                }

                //填充误差
                int colErrorIndex = IsNegative ? COL_NEGATIVE_ERROR : COL_POSITIVE_ERROR;
                // The same condition as the first error branch chooses the display. It is either
                // an absolute value with a " mV" suffix, or the fraction times 100 through
                // ErrorCellValueFormat, so 0.004 is shown as 0.4.
                if ((sourceType == SignalSourceType.DH43019 || sourceType == SignalSourceType.DH816) && Math.Abs(standardValue) <= 10)
                {
                    DataGrid.Rows[rowIndex].Cells[colErrorIndex].Value = string.Format(ResultCellValueFormat + " mV", error);
                }
                else
                {
                    DataGrid.Rows[rowIndex].Cells[colErrorIndex].Value = string.Format(ErrorCellValueFormat, error * 100f);
                }

                //填充结果
                DataGrid.Rows[rowIndex].Cells[colResultIndex].Value = decmarcateResult;
                // Result and error cells are coloured together. The absolute-error branch always
                // sets result true, so those cells are always black.
                if (!result)
                {
                    DataGrid.Rows[rowIndex].Cells[colResultIndex].Style.ForeColor = Color.Red;
                    DataGrid.Rows[rowIndex].Cells[colErrorIndex].Style.ForeColor = Color.Red;
                }
                else
                {
                    DataGrid.Rows[rowIndex].Cells[colResultIndex].Style.ForeColor = Color.Black;
                    DataGrid.Rows[rowIndex].Cells[colErrorIndex].Style.ForeColor = Color.Black;
                }
                //统计
                if (ShowStat)
                {
                    // The error goes to DecmarcateStat, which fills the per-direction buffers that
                    // FillStatResult later reads by channel.
                    DecmarcateStat(signal.GetMachineID(), signal.GetMacChnID(), signal.GetSerialNumber(), error);
                }
            }
            else
            {
                // Marks the range as containing a zero point, which changes both how later points
                // of the range are written and which error formula they get.
                isContainZeroStandart = true;
                if (IsNegative)
                {
                    // Read back from the cell text, so the stored zero is the formatted value
                    // shown in the grid.
                    negative_zero_measure = Convert.ToSingle(DataGrid.Rows[rowIndex].Cells[colMeasureIndex].Value);
                }
                else
                {
                    positive_zero_measure = Convert.ToSingle(DataGrid.Rows[rowIndex].Cells[colMeasureIndex].Value);
                }

                #region 判断是否为判断为用万用表
                float zeroStandard = 0f;
                // With a multimeter the zero row's standard cell also gets a bracketed value from
                // RevisoryStandards. Its index is the position of |DemarcatingStandard| in
                // Standards, shifted by Standards.Count for the negative direction, so with 4
                // standards a negative match at 0 uses entry 4. With no match, or an index out of
                // range, the value falls back to DemarcatingStandard.
                if (DemarcateEnv.Instance.HardWare.IsUseMultimeter())
                {
                    float rangeZeroStard = Template[0].RevisoryStandards[0];
                    zeroStandard = DemarcatingStandard;

                    // Every Template range with the current scope is checked without breaking, so
                    // when several share a scope the last matching one decides.
                    for (int i = 0; i < Template.Count; i++)
                    {
                        if (Template[i].Scope == DemarcatingScope)
                        {
                            int index = -1;
                            index = Template[i].Standards.IndexOf(Math.Abs(DemarcatingStandard));

                            if (IsNegative)
                            {
                                index = index + Template[i].Standards.Count;
                            }
                            if (index >= 0 && index < Template[i].RevisoryStandards.Count)
                            {
                                zeroStandard = Template[i].RevisoryStandards[index];
                            }
                        }
                    }
                    Trace.WriteLine("标准值：" + DemarcatingStandard + "，万用表：" + zeroStandard);

                    // Rounded to ResultPrecision digits before it is shown in brackets after the
                    // standard.
                    zeroStandard = (float)Math.Round(zeroStandard, ResultPrecision);

                    DataGrid.Rows[rowIndex].Cells[colStandardIndex].Value = string.Format("{0}({1})", DemarcatingStandard, zeroStandard);
                }
                #endregion
            }

            //填充偏差
            DataGrid.Rows[rowIndex].Cells[colStandardDiffIndex].Value = Vir;
        }

        /// <summary>
        /// Returns the measured value of the nearest zero-standard row above nIndex, read from the
        /// column right of the given standard column, or 0 when none is found.
        /// </summary>
        private float GetZeroMeasureVal(int Scope, int nIndex, int nStandardColIndex)
        {
            float retVal = 0f;
            if (!DemarcateEnv.Instance.HardWare.IsUseMultimeter())
            {
                // The cast unboxes the int range.Scope stored by InitializeGrid. A text cell
                // throws here, and the caller's catch turns that into an early return.
                if (Scope == (int)DataGrid.Rows[nIndex].Cells[COL_SCOPE].Value)
                {
                    // The walk goes upward from the row just above nIndex and stops at the first
                    // standard text that converts to 0.
                    for (int i = nIndex - 1; i > -1; i--)
                    {
                        string standard = (string)DataGrid.Rows[i].Cells[nStandardColIndex].Value;
                        if (Convert.ToSingle(standard) == 0)
                        {
                            object _mearval = DataGrid.Rows[i].Cells[nStandardColIndex + 1].Value;
                            // An empty measure cell on the zero row counts as a zero reading.
                            if (_mearval == null)
                            {
                                retVal = 0;
                            }
                            else
                            {
                                retVal = Convert.ToSingle(_mearval);
                            }
                            break;
                        }
                    }
                }
            }
            else
            {
                // With a multimeter the value arrives through the ref argument: the measured value
                // of the nearest zero row above whose standard cell carries a bracketed multimeter
                // value.
                GetMulitiZeroMeasureVal(nIndex, nStandardColIndex, ref retVal);
            }

            return retVal;
        }

        private float GetMulitiZeroMeasureVal(int nIndex, int nStandardColIndex, ref float measStandardVal, bool isIn = false)
        {
            float mulZeroVal = 0f;
            // Searches only when the starting row's scope is the range being calibrated; otherwise
            // 0 is returned.
            if (DemarcatingScope == (int)DataGrid.Rows[nIndex].Cells[COL_SCOPE].Value)
            {
                for (int i = nIndex - 1; i > -1; i--)
                {
                    string mulString = (string)DataGrid.Rows[i].Cells[nStandardColIndex].Value;
                    if (mulString == null)
                    {
                        // A null standard cell ends the search; rows whose standard has no '('
                        // suffix are passed over, and the walk continues upward.
                        break;
                    }
                    int leftIndex = mulString.IndexOf("(");
                    //有万用表存在
                    if (leftIndex >= 0)
                    {
                        // A cell such as "0(0.012)" splits into standard text "0" and bracket text
                        // "0.012"; the first row whose standard is zero ends the search.
                        string mulFormString = mulString.Substring(leftIndex);
                        string standardString = mulString.Substring(0, leftIndex);
                        string mulToString = mulFormString.Substring(1, mulFormString.IndexOf(")") - 1);

                        if (Convert.ToSingle(standardString) == 0)
                        {
                            // isIn selects the return value: the bracketed multimeter reading, or
                            // the standard itself. When a zero row is found, that row's measured
                            // value is handed back through measStandardVal in both cases.
                            if (isIn)
                            {
                                mulZeroVal = Convert.ToSingle(mulToString);
                            }
                            else
                            {
                                mulZeroVal = Convert.ToSingle(standardString);
                            }

                            measStandardVal = Convert.ToSingle(DataGrid.Rows[i].Cells[nStandardColIndex + 1].Value);
                            break;
                        }
                    }
                }
            }

            // When no zero row is found, 0 is returned and measStandardVal is left as the caller
            // passed it.
            return mulZeroVal;
        }
        public override void FillStatResult()
        {
            // Only keys present in both direction buffers whose pairs name the same machine and
            // channel are shown. The channel's rows are scanned, and only the statistics rows,
            // recognised by the label text in their scope column, are rewritten.
            foreach (string decmarcatingKey in m_positiveBuffer.Keys)
            {
                if (m_negativeBuffer.ContainsKey(decmarcatingKey))
                {
                    DecmarcateStatPair positivePair = m_positiveBuffer[decmarcatingKey];
                    DecmarcateStatPair negativePair = m_negativeBuffer[decmarcatingKey];
                    //判断是否属于一个通道
                    if (positivePair.MachineId == negativePair.MachineId && positivePair.ChannelId == negativePair.ChannelId)
                    {
                        for (int i = 0; i < DataGrid.Rows.Count; i++)
                        {
                            Channel.Channel_Key key = DataGrid.Rows[i].Tag as Channel.Channel_Key;
                            if (key != null && key.m_nMachineID == positivePair.MachineId && key.m_nMacChnID == positivePair.ChannelId)
                            {
                                //最后比较结果
                                string calcResult = string.Empty;
                                // Any exception inside this block leaves the row partly written,
                                // and processing moves on to the next row without a report.
                                try
                                {
                                    calcResult = Convert.ToString(DataGrid.Rows[i].Cells[COL_SCOPE].Value);
                                    float positiveErr = 0;
                                    float negativeErr = 0;
                                    // The first statistics label takes the maximum error of each
                                    // direction and the second the minimum; data rows hold a
                                    // number here and fall to the continue.
                                    if (calcResult.Equals(MultiLanguage.GetText(35392)))
                                    {
                                        positiveErr = positivePair.Max;
                                        negativeErr = negativePair.Max;
                                    }
                                    else if (calcResult.Equals(MultiLanguage.GetText(35651)))
                                    {
                                        positiveErr = positivePair.Min;
                                        negativeErr = negativePair.Min;
                                    }
                                    else
                                    {
                                        continue;
                                    }

                                    //填写误差
                                    DataGrid.Rows[i].Cells[COL_POSITIVE_ERROR].Value = string.Format(ErrorCellValueFormat, positiveErr * 100f);

                                    //填写结果
                                    if (Math.Abs(positiveErr) <= Precision)
                                    {
                                        // Pass and fail use the same Precision threshold as single
                                        // points, compared with the stored error before it is
                                        // scaled by 100 for display.
                                        DataGrid.Rows[i].Cells[COL_POSITIVE_RESULT].Value = MultiLanguage.GetText(35311);
                                        DataGrid.Rows[i].Cells[COL_POSITIVE_ERROR].Style.ForeColor = Color.Black;
                                        DataGrid.Rows[i].Cells[COL_POSITIVE_RESULT].Style.ForeColor = Color.Black;
                                    }
                                    else
                                    {
                                        DataGrid.Rows[i].Cells[COL_POSITIVE_RESULT].Value = MultiLanguage.GetText(35312);
                                        DataGrid.Rows[i].Cells[COL_POSITIVE_ERROR].Style.ForeColor = Color.Red;
                                        DataGrid.Rows[i].Cells[COL_POSITIVE_RESULT].Style.ForeColor = Color.Red;
                                    }
                                    //填写误差
                                    DataGrid.Rows[i].Cells[COL_NEGATIVE_ERROR].Value = string.Format(ErrorCellValueFormat, negativeErr * 100f);

                                    //填写结果
                                    if (Math.Abs(negativeErr) <= Precision)
                                    {
                                        DataGrid.Rows[i].Cells[COL_NEGATIVE_RESULT].Value = MultiLanguage.GetText(35311);
                                        DataGrid.Rows[i].Cells[COL_NEGATIVE_ERROR].Style.ForeColor = Color.Black;
                                        DataGrid.Rows[i].Cells[COL_NEGATIVE_RESULT].Style.ForeColor = Color.Black;
                                    }
                                    else
                                    {
                                        DataGrid.Rows[i].Cells[COL_NEGATIVE_RESULT].Value = MultiLanguage.GetText(35312);
                                        DataGrid.Rows[i].Cells[COL_NEGATIVE_ERROR].Style.ForeColor = Color.Red;
                                        DataGrid.Rows[i].Cells[COL_NEGATIVE_RESULT].Style.ForeColor = Color.Red;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }



                    }
                }
            }
        }
        public override void ClearGrid()
        {
            //如果手动采集着暂时先不清除
            if (IsUserSelected)
            {
                // Nothing is cleared while IsUserSelected is set by the cell-click handler.
                return;
            }

            //不清除行首 和 第一列
            //因为正反向相应的标准值会变化

            foreach (DataGridViewRow row in this.DataGrid.Rows)
            {
                // Every cell gets a white background and black text, and the channel and scope
                // columns keep their values. Standard columns go back to the text before any '(',
                // so "5.0(4.998)" becomes "5.0"; every other cell becomes empty.
                for (int col = 0; col < DataGrid.Columns.Count; col++)
                {
                    //清楚背景色，字体色
                    row.Cells[col].Style.BackColor = Color.White;
                    row.Cells[col].Style.ForeColor = Color.Black;

                    if (col != COL_CHN_NAME && col != COL_SCOPE)
                    {
                        //清除除了 通道名称、量程 的列
                        if (col == COL_POSITIVE_STANDARD
                            || col == COL_NEGATIVE_STANDARD)
                        {
                            //如果是标准列，去除万用表列表(仅在万用表作采集机时改变表格)
                            object standardObject = row.Cells[col].Value;
                            if (standardObject != null)
                            {
                                string standardString = standardObject.ToString();
                                if (standardString.IndexOf("(") != -1)
                                {
                                    row.Cells[col].Value = standardString.Substring(0, standardString.IndexOf("("));
                                }
                            }
                        }
                        else
                        {
                            row.Cells[col].Value = string.Empty;
                        }

                    }
                }
            }
        }

        protected override void OnDataGridCellClicked(object sender, DataGridViewCellEventArgs e)
        {
            base.OnDataGridCellClicked(sender, e);

            //列数超过范围
            if (e.ColumnIndex != COL_POSITIVE_STANDARD && e.ColumnIndex != COL_NEGATIVE_STANDARD)
            {
                // Only clicks on a positive or negative standard cell select a point.
                return;
            }
            int filterRowCount = DataGrid.Rows.Count;
            if (ShowStat)
            {
                // With statistics shown, the final two rows of the grid are excluded from
                // selection.
                filterRowCount -= 2;
            }
            //行数错误
            if (e.RowIndex < 0 || e.RowIndex >= filterRowCount)
            {
                return;
            }

            //量程
            string machineString = DataGrid.Rows[e.RowIndex].Cells[COL_SCOPE].Value.ToString();
            int scope = machineString.ToInt32(0);

            //当前布置的标准值
            if (this.DataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value == null)
            {
                return;
            }
            string standardString = this.DataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
            int mevleftIndex = standardString.IndexOf("(");
            if (mevleftIndex != -1)
            {
                // The bracketed multimeter value is dropped so the selected standard is compared
                // as the plain template value.
                standardString = standardString.Substring(0, mevleftIndex);
            }
            float standard = standardString.ToSingle(0f);

            //获取通道对象
            Channel.Channel_Key key = this.DataGrid.Rows[e.RowIndex].Tag as Channel.Channel_Key;
            if (key == null)
            {
                return;
            }

            //部署
            SelectedChannelIndex = key.m_nMacChnID;
            SelectedMachineCode = key.m_nMachineID;

            // Clicking a different range or standard starts a new manual selection, and clicking
            // the same one again toggles IsUserSelected. The channel is not part of the
            // comparison, so the same point on another channel also toggles, while
            // SelectedChannelIndex and SelectedMachineCode are updated either way.
            if (scope != SelectedScope || SelectedStandard != standard)
            {
                //重置量程和当前的标准
                SelectedScope = scope;
                SelectedStandard = standard;
                IsUserSelected = true;
            }
            else
            {
                //取反上一次用户的选择结果
                IsUserSelected = !IsUserSelected;
            }

            // The clicked column decides the direction of the selection.
            IsSelectedPositive = e.ColumnIndex == COL_POSITIVE_STANDARD;
        }

        /// <summary>
        /// 初始化表格
        /// </summary>
        public override void InitializeGrid()
        {
            // Rebuilds the grid from scratch: rows, span data and columns are cleared before
            // twelve columns are added in the order the column constants assume.
            base.InitializeGrid();

            //清空原行
            DataGrid.Rows.Clear();
            DataGrid.DictorySpanRows.Clear();

            //格式化表格
            DataGrid.Columns.Clear();
            DataGrid.Columns.Add(CreateTextBoxColumn("ColChnName", MultiLanguage.GetText(35450)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColScope", MultiLanguage.GetText(35542) + UnitName));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColStardard1", MultiLanguage.GetText(35570) + UnitName));

            // DemarcateItem.UseAC changes only the header text of the measure column, never its
            // position.
            if (DemarcateItem.UseAC == true)
            {
                DataGrid.Columns.Add(CreateTextBoxColumn("ColTarget1", MultiLanguage.GetText(1566) + UnitName));
            }
            else
            {
                DataGrid.Columns.Add(CreateTextBoxColumn("ColTarget1", MultiLanguage.GetText(35652) + UnitName));
            }
            DataGrid.Columns.Add(CreateTextBoxColumn("ColError1", MultiLanguage.GetText(35653)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColResult1", MultiLanguage.GetText(35457)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColSd1", MultiLanguage.GetText(35574) + UnitName));
            DataGrid.Columns[DataGrid.Columns.Count - 1].Visible = StandardDiffVisible;

            DataGrid.Columns.Add(CreateTextBoxColumn("ColStardard2", MultiLanguage.GetText(35654) + UnitName));
            // The negative-direction columns are always created and only hidden, so column indexes
            // stay fixed whether or not reversed calibration is allowed.
            DataGrid.Columns[DataGrid.Columns.Count - 1].Visible = AllowReversedDemarcating;

            if (DemarcateItem.UseAC == true)
            {
                DataGrid.Columns.Add(CreateTextBoxColumn("ColTarget2", MultiLanguage.GetText(1566) + UnitName));
            }
            else
            {
                DataGrid.Columns.Add(CreateTextBoxColumn("ColTarget2", MultiLanguage.GetText(35652) + UnitName));
            }
            DataGrid.Columns[DataGrid.Columns.Count - 1].Visible = AllowReversedDemarcating;

            DataGrid.Columns.Add(CreateTextBoxColumn("ColError2", MultiLanguage.GetText(35653)));
            DataGrid.Columns[DataGrid.Columns.Count - 1].Visible = AllowReversedDemarcating;
            DataGrid.Columns.Add(CreateTextBoxColumn("ColResult2", MultiLanguage.GetText(35457)));
            DataGrid.Columns[DataGrid.Columns.Count - 1].Visible = AllowReversedDemarcating;
            DataGrid.Columns.Add(CreateTextBoxColumn("ColSd2", MultiLanguage.GetText(35574) + UnitName));
            DataGrid.Columns[DataGrid.Columns.Count - 1].Visible = StandardDiffVisible && AllowReversedDemarcating;

            if (AllowReversedDemarcating)
            {
                // The span header covers standard, measure, error and result, plus the deviation
                // column when visible, the same width MarkDecmarcating highlights.
                int verticalOffset = StandardDiffVisible ? 5 : 4;
                DataGrid.AddSpanHeader(COL_POSITIVE_STANDARD, verticalOffset, "+");
                DataGrid.AddSpanHeader(COL_NEGATIVE_STANDARD, verticalOffset, "-");

            }




            DataGrid.AddMergeColumnName("ColChnName");
            DataGrid.AddMergeColumnName("ColScope");

            //自动列宽
            for (int i = 2; i < DataGrid.Columns.Count; i++)
            {
                DataGrid.AddAutoWidthColumn(i);
            }

            List<Channel.HardChannel> hardChannels = DemarcateEnv.Instance.UsefullChannels();
            //添加行头
            foreach (Channel.Channel_Key key in SelectedChannel)
            {

                // A row is labelled CH plus the channel id unless an available hardware channel
                // with the same machine and machine-channel ids supplies a signal name; when
                // several match, the last one wins.
                string displayLabel = string.Format("CH{0}", key.m_nChannelID);

                foreach (Channel.HardChannel hardChannel in hardChannels)
                {
                    if (key.m_nMachineID == hardChannel.m_nMachineID && key.m_nMacChnID == hardChannel.m_nMacChnID)
                    {
                        Signal signal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(hardChannel);
                        displayLabel = signal.GetName();
                    }
                }


                //添加对应的量程范围
                if (Template != null)
                {
                    int firstRow = DataGrid.Rows.Count;
                    foreach (MeasureRange<int, float> range in Template)
                    {
                        int partFirstRow = DataGrid.Rows.Count;

                        //添加正向标准值，允许正反向标定时同时填写负向标准值
                        foreach (float standard in range.Standards)
                        {
                            float floatStandard = (float)standard;

                            // Zero standards are left out when ShowZero is off, using the same
                            // tolerance that CountSkippedZeroStandards applies to keep row offsets
                            // aligned.
                            if (!ShowZero && Math.Abs(floatStandard) <= 0.00001)
                            {
                                continue;
                            }

                            // Scope is stored as the boxed int range.Scope, which FindRowIndex and
                            // GetZeroMeasureVal read back as a number. Standards are written as
                            // one-decimal text, with the negative column holding the negated value
                            // on the same row.
                            DataGrid.Rows.Add(displayLabel, range.Scope);
                            DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[COL_POSITIVE_STANDARD].Value = string.Format("{0:F1}", floatStandard);
                            if (AllowReversedDemarcating)
                            {
                                DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[COL_NEGATIVE_STANDARD].Value = string.Format("{0:F1}", -floatStandard);
                            }
                            // The Channel_Key in Tag is how every other method ties a row to its
                            // channel.
                            DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = key;
                        }


                        //当不允许正反向标定时，倒序回添标准值
                        if (AllowReversedDemarcating == false)
                        {
                            // Without reversed calibration the points are listed again in
                            // descending order, starting one below the top so the top point is not
                            // repeated: standards 0, 5, 10 give rows 0, 5, 10, 5, 0.
                            for (int i = range.Standards.Count - 2; i >= 0; i--)
                            {
                                float floatStandard = (float)range.Standards[i];

                                if (!ShowZero && Math.Abs(floatStandard) <= 0.00001)
                                {
                                    continue;
                                }

                                DataGrid.Rows.Add(displayLabel, range.Scope);
                                DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[COL_POSITIVE_STANDARD].Value = string.Format("{0:F1}", range.Standards[i]);
                                DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = key;
                            }
                        }

                        // Scope cells of this range are merged, and after all ranges so are the
                        // channel name cells. Both merges end before the statistics rows are
                        // added, so those rows stay separate.
                        DataGrid.AddMergeColumn(1, partFirstRow, DataGrid.Rows.Count - 1);
                    }
                    DataGrid.AddMergeColumn(0, firstRow, DataGrid.Rows.Count - 1);
                }

                //添加统计
                if (ShowStat)
                {
                    // Two statistics rows per channel, with label text in the scope column, which
                    // FindRowIndex skips and FillStatResult matches.
                    DataGrid.Rows.Add(displayLabel, MultiLanguage.GetText(35392));
                    DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = key;
                    DataGrid.Rows.Add(displayLabel, MultiLanguage.GetText(35651));
                    DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = key;
                }
            }
            DataGrid.ResizeColumn();
        }

        /// <summary>
        /// 把改行的背景设置为空色
        /// </summary>
        /// <param name="rowIndex"></param>
        private void SetBackgroundEmpty(int rowIndex)
        {
            // Resets only the background; text colours set by FillGrid are kept.
            for (int i = 0; i < DataGrid.Columns.Count; i++)
            {
                DataGrid.Rows[rowIndex].Cells[i].Style.BackColor = Color.White;
            }
        }

        /// <summary>
        /// Highlights the current point of the given channel in yellow and clears the background of
        /// every other row. The row comes from FindRowIndex, so it follows DemarcatingScope and
        /// StandardIndex just as FillGrid does, and a result of -1 highlights nothing.
        /// </summary>
        public override void MarkDecmarcating(int machineId, int channelId)
        {
            //查找对应的行
            int rowofCurMarkChn = FindRowIndex(machineId, channelId);
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                Channel.Channel_Key key = DataGrid.Rows[i].Tag as Channel.Channel_Key;
                // Rows without a key and rows of other machines are always cleared.
                if (key == null || machineId != key.m_nMachineID)
                {
                    //判断行的关联项
                    SetBackgroundEmpty(i);
                    continue;
                }

                // Without batch collection, other channels of the same machine are cleared too;
                // with it, their backgrounds are left as they were.
                if (!DemarcateItem.CanBatch)//如果不批量采集，则不能采集其它通道
                {
                    if (channelId != key.m_nMacChnID)
                    {
                        SetBackgroundEmpty(i);
                        continue;
                    }
                }
                int partIndex = IsNegative ? COL_NEGATIVE_STANDARD : COL_POSITIVE_STANDARD;
                //判断列
                if (rowofCurMarkChn == i)
                {
                    // Four cells cover standard, measure, error and result of the current
                    // direction, five with the deviation column; the bound check keeps the loop
                    // inside the grid.
                    int partMergeCells = 4;
                    if (StandardDiffVisible)
                    {
                        partMergeCells++;
                    }

                    for (int j = partIndex; j < partIndex + partMergeCells; j++)
                    {
                        if (j >= DataGrid.Columns.Count)
                        {
                            continue;
                        }
                        DataGrid.Rows[i].Cells[j].Style.BackColor = Color.Yellow;
                    }

                }
                else
                {
                    SetBackgroundEmpty(i);
                }
            }
        }

    }
}
