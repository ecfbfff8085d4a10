/*
 * Drives the strain-value calibration grid. Readings enter through the public FillGrid, which
 * keeps a reading at a 0.0 standard as the zero reference and finds the row with
 * ReadCurrentStandardRowIndex; the private FillGrid then writes the measured value, error, result
 * text and CalVir spread. Both ClearGrid versions reset result cells, and
 * SwitchChannelMeasureScope stops sampling, changes the scope, reloads coefficients and restarts.
 * BackupDecmarcateResult snapshots the visible grid into an XmlDocument once per loop, and
 * ExportBackupDemarcateResult writes those rows to Excel. m_decmarcateStatus and ExtendTemplate
 * are shared by these steps, so the status must be set before readings are written.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Channel;
using OfficeReport.Excel;
using DH.Xml;

namespace DORVAREN.Demarcate.StrainValue
{
    /// <summary>
    /// 事件定义
    /// <remarks>
    /// 包含ADasLabel接口设计中的对象定义
    /// </remarks>
    /// </summary>
    internal abstract class AStrainValueEventHandler : AStrainDemarcateEventHandler
    {
        /// <summary>
        /// Holds the current scope, standard index, standard count and direction; ReadTestName
        /// returns an empty string while it is null, and ReadCurrentStandardRowIndex and the
        /// private FillGrid dereference it, so it has to be set before samples reach the grid.
        /// </summary>
        protected StrainValueDecmarcateStatus m_decmarcateStatus;        
        /// <summary>
        /// Precision, error-rule and sampling settings read by FillGrid and
        /// ReadCurrentStandardRowIndex; the setter can replace the whole instance, so each read
        /// sees whichever one is current at that moment.
        /// </summary>
        private StrainValueExtendTemplate _extendTemplate=new StrainValueExtendTemplate();
        public StrainValueExtendTemplate ExtendTemplate
        {
            get { return _extendTemplate; }
            set { _extendTemplate = value; }
        }
        /// <summary>
        /// Last reading taken while the standard was exactly 0.0, stored by the public FillGrid and
        /// subtracted from later readings when ShowZeroStandard is off; it stays 0 until such a
        /// reading arrives.
        /// </summary>
        private float m_zeroResult;
        /// <summary>
        /// 计算virial值
        /// </summary>
        /// <param name="dataBuffer"></param>
        /// <returns></returns>
        protected double CalVir(MeasureValueBuffer dataBuffer)
        {
            // Returns the root of the mean squared deviation of the newest AverageBatch samples
            // from the buffer's AverageValue, rounded to three decimals. Example: AverageBatch 2,
            // last samples 10 and 12, AverageValue 11: (1 + 1) / 2 = 1, so the result is 1.0.
            var listMeasureValue = dataBuffer.MeasureValues;
            double vir = 0;
            // Only the last AverageBatch samples are summed, and the division below is by that
            // same count. If AverageBatch is larger than the count, start goes negative and the
            // index would go below zero.
            for (int start=listMeasureValue.Count-CurrentDemarcateItem.AverageBatch, i=listMeasureValue.Count-1; i >= start; i--)
            {
                vir += (listMeasureValue[i] - dataBuffer.AverageValue)*(listMeasureValue[i] - dataBuffer.AverageValue);
            }
            double y = Math.Sqrt(vir/CurrentDemarcateItem.AverageBatch);
            return Math.Round(y, 3);
        }

        /// <summary>
        /// 重置前台数据
        /// </summary>
        public override void ClearGrid()
        {
            //逐行逐个单元格清除
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                // Standard cells only get their background set to white, so the standard values
                // themselves survive; the target, error, result and difference cells of both
                // directions are emptied. ReadCell gives null for an enum value outside the grid,
                // which turns that step into a no-op.
                DataGridViewCell gridStandardPositiveCell = ReadCell(DataGrid.Rows[i], StrainValueHelper.StrainValueGridColumn.PositiveStandard);
                if (null != gridStandardPositiveCell)
                {
                    gridStandardPositiveCell.Style.BackColor = System.Drawing.Color.White;
                }

                DataGridViewCell gridStandardNegativeCell = ReadCell(DataGrid.Rows[i], StrainValueHelper.StrainValueGridColumn.NegativeStandard);
                if (null != gridStandardNegativeCell)
                {
                    gridStandardNegativeCell.Style.BackColor = System.Drawing.Color.White;
                }

                //重置前台表格数据
                ResetDataGridViewCell(DataGrid.Rows[i], StrainValueHelper.StrainValueGridColumn.PositiveTarget);
                ResetDataGridViewCell(DataGrid.Rows[i], StrainValueHelper.StrainValueGridColumn.PositiveError);
                ResetDataGridViewCell(DataGrid.Rows[i], StrainValueHelper.StrainValueGridColumn.PositiveResult);
                ResetDataGridViewCell(DataGrid.Rows[i], StrainValueHelper.StrainValueGridColumn.PositiveStandardDiff);

                ResetDataGridViewCell(DataGrid.Rows[i], StrainValueHelper.StrainValueGridColumn.NegativeTarget);
                ResetDataGridViewCell(DataGrid.Rows[i], StrainValueHelper.StrainValueGridColumn.NegativeError);
                ResetDataGridViewCell(DataGrid.Rows[i], StrainValueHelper.StrainValueGridColumn.NegativeResult);
                ResetDataGridViewCell(DataGrid.Rows[i], StrainValueHelper.StrainValueGridColumn.NegativeStandardDiff);
                
               
            }
        }

        private DataGridViewCell ReadCell(DataGridViewRow row, StrainValueHelper.StrainValueGridColumn gridColumn)
        {
            // The enum value is used directly as the cell index, so the grid's column order must
            // match the enum order; any value outside 0 to Columns.Count - 1 gives null instead of
            // a cell.
            int index = (int)gridColumn;
            if (index < 0 || index >= row.DataGridView.Columns.Count)
            {
                return null;
            }

            return row.Cells[index];
        }

        /// <summary>
        /// 重置DataGridViewRow指定属性单元格
        /// </summary>
        /// <param name="row"></param>
        /// <param name="gridColumn"></param>
        private  void ResetDataGridViewCell(DataGridViewRow row, StrainValueHelper.StrainValueGridColumn gridColumn)
        {
            DataGridViewCell gridCell = ReadCell(row, gridColumn);
            ResetDataGridViewCell(gridCell);
        }

        /// <summary>
        /// 重置DataGridViewCell那个属性值回到普通情况
        /// </summary>
        /// <param name="gridCell"></param>
        private static void ResetDataGridViewCell(DataGridViewCell gridCell)
        {
            // A null cell, as ReadCell returns for a column outside the grid, is ignored;
            // otherwise the value becomes an empty string and the colours go back to black on
            // white, undoing the red text FillGrid sets for a failed result.
            if (null == gridCell) return;
            gridCell.Value = string.Empty;
            gridCell.Style.BackColor = System.Drawing.Color.White;
            gridCell.Style.ForeColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// 重填grid
        /// </summary>
        public virtual void ClearGrid(int machineId, int channelId, int scope)
        {
            //逐行逐个单元格清除
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                // Only rows tagged with a Channel_Key for this machine and channel take part; rows
                // with a null tag or another tag type are skipped.
                var channelInfo = DataGrid.Rows[i].Tag as Channel_Key;
                if (null == channelInfo || channelInfo.m_nMachineID != machineId ||
                    channelInfo.m_nMacChnID != channelId) continue;
                var rowscope = Convert.ToInt32(DataGrid.Rows[i].Cells[1].Value);

                // Column 1 holds the row's scope, as in ReadCurrentStandardRowIndex and FillGrid.
                // Unlike the parameterless ClearGrid, this one uses fixed indexes 3 to 6 and 8 to
                // 11, the measured, error, result and vir cells of both sides, and leaves the
                // standard columns 2 and 7 and their backgrounds alone.
                if (rowscope == scope)
                {
                    //清除正向标准值实采值
                    ResetDataGridViewCell(DataGrid.Rows[i].Cells[3]);
                    //清除正向误差
                    ResetDataGridViewCell(DataGrid.Rows[i].Cells[4]);
                    //清除正向结果
                    ResetDataGridViewCell(DataGrid.Rows[i].Cells[5]);
                    //清除泊松比1
                    ResetDataGridViewCell(DataGrid.Rows[i].Cells[6]);

                    //清除反向标准值实采值
                    ResetDataGridViewCell(DataGrid.Rows[i].Cells[8]);                    
                    //清除反向误差
                    ResetDataGridViewCell(DataGrid.Rows[i].Cells[9]);
                    //清除反向结果
                    ResetDataGridViewCell(DataGrid.Rows[i].Cells[10]);
                    //清除泊松比2
                    ResetDataGridViewCell(DataGrid.Rows[i].Cells[11]);
                }
            }
        }

        protected override string ReadTestName()
        {
            if (null == m_decmarcateStatus)
            {
                return string.Empty;
            }
            // Tests are stored per scope and numbered from how many subfolders already exist.
            // Example: Scope 1000 with two subfolders gives DataStorageFolder + "1000\3\3.dhproj".
            // Only the scope folder is created here, not the numbered one.
            var dataStoragePath = DataStorageFolder + m_decmarcateStatus.Scope + @"\";
            if (!System.IO.Directory.Exists(dataStoragePath))
            {
                System.IO.Directory.CreateDirectory(dataStoragePath);
            }
            var testDirs = System.IO.Directory.GetDirectories(dataStoragePath);
            return dataStoragePath + string.Format(@"{0}\{0}.dhproj", testDirs.Length + 1);
        }

        /// <summary>
        /// 开始新的通道设置
        /// 新的流程调整为：
        /// DCON_CH_RESET,
        ///将机器参数对应修改成切量程值
        ///保存设置（是否需要强制下次硬件设置）
        ///保存通道修正系数
        ///DCON_CH_SETUP
        ///开始采样
        /// </summary>
        /// <param name="measureScope">测量量程</param>
        protected void SwitchChannelMeasureScope(int measureScope)
        {
            bool isNeedHardSet = false;
            //获取测量列表，用于判断机器参数9是否需要强制硬件设置
            int i_instIndex = 0;
            int i_chnIndex = 0;
            // The hardware-setup flag is copied from the show-parameter entry whose ShowParamID is
            // 5; if no entry has that ID it stays false.
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out i_instIndex, out i_chnIndex);
            //测量列表
            List<ShowParamInfo> showList = DemarcateEnv.Instance.GetShowParamList(i_instIndex, i_chnIndex, 2);
            foreach (ShowParamInfo info in showList)
            {
                if (info.ShowParamID == 5)
                {
                    isNeedHardSet = info.IsNeedHardSet;
                    break;
                }
            }
            // Sampling stops before the position and data buffers are cleared, so no reading taken
            // under the old scope lands in the emptied buffers; StartSample resumes only after the
            // new setup is in place.
            StopSample();//临时停止采样，防止刻度状态下数据丢失
            m_DataPos.Clear();
            m_DataBuffer.Clear();
            DemarcateEnv.Instance.HardWare.ModifyParam(SelectedChannel, 104, measureScope.ToString(), isNeedHardSet, true);
            // The coefficient list is cached under the scope as a string key, replacing any
            // earlier list for that scope; a null list leaves the cache as it was.
            List<Channel_Key_Value> list = this.ReadChannelReviseCoefficient();
            if (list != null)
            {
                if (ChannelReviseCoefficient.ContainsKey(measureScope.ToString()))
                {
                    ChannelReviseCoefficient[measureScope.ToString()] = list;
                }
                else
                {
                    ChannelReviseCoefficient.Add(measureScope.ToString(), list);
                }
            }
            DemarcateEnv.Instance.HardWare.SetupHardWare(SelectedChannel);
            StartSample();//重新开始采样
        }
        /// <summary>
        /// 读取当前标准值行
        /// </summary>
        /// <param name="machineId"></param>
        /// <param name="channelId"></param>
        /// <returns></returns>
        protected int ReadCurrentStandardRowIndex(int machineId,int channelId)
        {
            // The base row is the first row of this channel whose column-1 scope equals the
            // current scope; -1 is returned when no row matches.
            int currentScopeFirstRowIndex = -1;
            for (int rowIndex = 0; rowIndex < DataGrid.Rows.Count;rowIndex++)
            {
                var channelInfo = DataGrid.Rows[rowIndex].Tag as Channel_Key;
                if (null == channelInfo || channelInfo.m_nMachineID != machineId ||
                    channelInfo.m_nMacChnID != channelId) continue;
                var rowscope = Convert.ToInt32(DataGrid.Rows[rowIndex].Cells[1].Value);
                if (rowscope == m_decmarcateStatus.Scope)
                {
                    currentScopeFirstRowIndex = rowIndex;
                    break;
                }
            }
            if (currentScopeFirstRowIndex < 0)
                 return currentScopeFirstRowIndex;
            var standardIndex = m_decmarcateStatus.CurrentStandardIndex;
            // With AllowReverse the second half of the standard indexes maps onto the same rows as
            // the first half. Example: StandardCount 10 and CurrentStandardIndex 7 give 7 - 5 = 2,
            // the base row plus 2.
            if (ExtendTemplate.AllowReverse && standardIndex >= m_decmarcateStatus.StandardCount/2)
            {
                standardIndex -= m_decmarcateStatus.StandardCount/2;
            }
            return currentScopeFirstRowIndex + standardIndex;
        }

        private void FillGrid(Algorithm.DataChangedEventArgs e,float measureValue,int rowIndex,double vir)
        { 
            // Positive readings use columns 2 to 6 and negative ones 7 to 11, in the order
            // standard, measured, error, result, vir. A row index outside the grid writes nothing.
            if (rowIndex<0 || rowIndex >= DataGrid.Rows.Count)
            {
                return;
            }
            var scope = Convert.ToInt32(DataGrid.Rows[rowIndex].Cells[1].Value);
            int cellStandardNumIndex = m_decmarcateStatus.IsNegative ? 7 : 2;
            var standard = Convert.ToInt32(DataGrid.Rows[rowIndex].Cells[cellStandardNumIndex].Value);
            int cellStandardMeasureIndex = m_decmarcateStatus.IsNegative ? 8 : 3;
            //填充实采数据
            float fMeasureValue;
            // With ShowZeroStandard off, the stored zero reading is taken off first, so the
            // measured column shows the change from zero; with it on, the raw reading is shown.
            if (!CurrentDemarcateItem.ShowZeroStandard)
            {
                fMeasureValue = (float) Math.Round(
                    measureValue - m_zeroResult, _extendTemplate.ResultPrecision);
            }
            else
            {
                fMeasureValue = (float)Math.Round(
                    measureValue, _extendTemplate.ResultPrecision);
                //结果直接显示为标准值，而非测量与标准值的差值
            }
            DataGrid.Rows[rowIndex].Cells[cellStandardMeasureIndex].Value = fMeasureValue.ToString();

            // Builds a format such as "{0:F3}%" for ErrorPrecision 3, used for every percent error
            // written below.
            var errorPrecision = string.Format("{0}{1}{2}", "{0:F", _extendTemplate.ErrorPrecision, "}%");
            //填充误差值
            if (standard !=0)
            {
                int cellErrorIndex = m_decmarcateStatus.IsNegative ? 9 : 4;
                int cellResultIndex =  m_decmarcateStatus.IsNegative ? 10 : 5;
                // The error starts from the text just written to the cell, so it is already
                // rounded to ResultPrecision.
                var errorValue =
                    Convert.ToSingle(
                        DataGrid.Rows[rowIndex].Cells[cellStandardMeasureIndex].Value);
                // zero is the measured value of the nearest row above with a 0 standard. It is
                // taken off here when ShowZeroStandard is off and, in the non-LandaTro branch,
                // when it is on, so that branch removes it once either way.
                var zero = GetZeroMeasureVal(scope, rowIndex, cellStandardNumIndex);
                if (!CurrentDemarcateItem.ShowZeroStandard)
                {
                    errorValue -= zero;
                }
                
                int cellPoissonIndex = m_decmarcateStatus.IsNegative ? 11: 6;

                // Example with MaxStandardValError on, positive side, MinusZero off, Scope 2000,
                // standard 1000 and errorValue 1002: error = 2 / 2000 = 0.001, shown as 0.100%
                // with ErrorPrecision 3; with Critical 600 the ratio is compared with
                // MoreThanCriticalRule 0.005 and passes.
                if (DemarcateEnv.IsSpecial43018Demarcate)
                {
                    bool bResult = false;
                    var error = errorValue - standard;
                    if (ExtendTemplate.MinusZero)
                    {
                        error -= zero;
                    }
                    var absError = error;
                    //标准值手动调整范围 && 勾选了勾选该参数
                    if (ExtendTemplate.MaxStandardValError)
                    {
                        if (m_decmarcateStatus.IsNegative)
                            error /= m_decmarcateStatus.Scope*-1;
                        else
                            error /= m_decmarcateStatus.Scope;

                    }
                    else
                    {
                        error /= DemarcatingStandardValue;
                    }

                    // At or below Critical, the difference before it became a ratio is compared
                    // with the absolute rule.
                    if (Math.Abs(DemarcatingStandardValue) <= _extendTemplate.Critical)
                    {
                        bResult = Math.Abs(absError) <= _extendTemplate.LessThanCriticalRule;
                    }
                    else
                    {
                        bResult = Math.Abs(error) <= _extendTemplate.MoreThanCriticalRule;
                    }

                    DataGrid.Rows[rowIndex].Cells[cellErrorIndex].Value = string.Format(errorPrecision, error * 100);
                    // One of two localized texts is picked by bResult, and both the result and
                    // error cells turn black on a pass and red on a fail.
                    DataGrid.Rows[rowIndex].Cells[cellResultIndex].Value = bResult
                                                                               ? ObdeVio.MultiLanguage.GetText(35311)
                                                                               : ObdeVio.MultiLanguage.GetText(35312);
                    DataGrid.Rows[rowIndex].Cells[cellResultIndex].Style.ForeColor =
                         DataGrid.Rows[rowIndex].Cells[cellErrorIndex].Style.ForeColor =
                        bResult ? System.Drawing.Color.Black : System.Drawing.Color.Red;

                }
                else if (DemarcateEnv.DemarcateVersion != DemarcateVersion.LandaTro)
                {
                    bool bResult = false;
                    var error = 0f;
                    
                    // At or below Critical the error stays an absolute difference shown with a με
                    // suffix; above it, it becomes a ratio to the standard shown as a percent.
                    // Example: standard 300, Critical 600, difference 2, LessThanCriticalRule 3:
                    // shows 2.000με and passes.
                    if (Math.Abs(DemarcatingStandardValue) <= _extendTemplate.Critical)
                    {                        
                        error = errorValue - standard;
                        if (CurrentDemarcateItem.ShowZeroStandard)
                        {
                            error -= zero;
                        }
                        bResult = Math.Abs(error) <= _extendTemplate.LessThanCriticalRule;
                        DataGrid.Rows[rowIndex].Cells[cellErrorIndex].Value =
                            string.Format(string.Format("{0}{1}{2}", "{0:F", _extendTemplate.ErrorPrecision, "}με"),
                                          error);

                    }
                    else
                    {                       
                        error = errorValue - standard;
                        if (CurrentDemarcateItem.ShowZeroStandard)
                        {
                            error -= zero;//零点
                        }
                        error /= DemarcatingStandardValue;
                        bResult = Math.Abs(Math.Abs(error)) <= _extendTemplate.MoreThanCriticalRule;
                        //标准值1000微应变 LessThanCriticalRule=3.0 MoreThanCriticalRule=0.5; 1000*（3/1000+0.5/100）
                        DataGrid.Rows[rowIndex].Cells[cellErrorIndex].Value = string.Format(errorPrecision, error * 100);
                    }


                    DataGrid.Rows[rowIndex].Cells[cellResultIndex].Value = bResult
                                                                               ? ObdeVio.MultiLanguage.GetText(35311)
                                                                               : ObdeVio.MultiLanguage.GetText(35312);
                    DataGrid.Rows[rowIndex].Cells[cellResultIndex].Style.ForeColor =
                         DataGrid.Rows[rowIndex].Cells[cellErrorIndex].Style.ForeColor =
                        bResult ? System.Drawing.Color.Black : System.Drawing.Color.Red;

                }
                else
                {
                    // f is how far the absolute difference lies from AbsPrecision. Example:
                    // standard 3000, errorValue 3004, AbsPrecision 1: f = |4 - 1| = 3, errorRank =
                    // 3 / 3000 = 0.001, shown as 0.100%, passing when 0.001 - Precision is at most
                    // 0.00001.
                    float f = Math.Abs(Math.Abs(errorValue - standard) - AbsPrecision);
                    //0微应变精度 +- 1 ;标准值=3000微应变，精度=-1.5；
                    //3000+1.5=3001.5
                    var errorRank = 0f;
                    bool bResult = false;
                    // An f within 0.00001 of zero writes "0" and a pass without dividing by the
                    // standard.
                    if (Math.Abs(f - 0) <= 0.00001)
                    {
                        DataGrid.Rows[rowIndex].Cells[cellErrorIndex].Value = "0";
                        DataGrid.Rows[rowIndex].Cells[cellResultIndex].Value = ObdeVio.MultiLanguage.GetText(35311);
                        DataGrid.Rows[rowIndex].Cells[cellResultIndex].Style.ForeColor = DataGrid.Rows[rowIndex].Cells[cellErrorIndex].Style.ForeColor = System.Drawing.Color.Black;
                    }
                    else
                    {
                        errorRank = f/standard;
                        //这里别只取绝对量，需要区分大小
                        bResult = Math.Abs(errorRank) - Precision <= 0.00001;
                        DataGrid.Rows[rowIndex].Cells[cellErrorIndex].Value = string.Format(errorPrecision, errorRank * 100);
                        DataGrid.Rows[rowIndex].Cells[cellResultIndex].Value = bResult ? ObdeVio.MultiLanguage.GetText(35311) : ObdeVio.MultiLanguage.GetText(35312);
                        DataGrid.Rows[rowIndex].Cells[cellResultIndex].Style.ForeColor = DataGrid.Rows[rowIndex].Cells[cellErrorIndex].Style.ForeColor =
                            bResult ? System.Drawing.Color.Black : System.Drawing.Color.Red;
                    }

                }
                
                // The CalVir value fills column 6 or 11; the zero-standard path below never writes
                // it.
                DataGrid.Rows[rowIndex].Cells[cellPoissonIndex].Value = vir;
                return;
            }
            // For a 0 standard only the 43018 mode with MaxStandardValError computes an error;
            // otherwise only the measured value was written.
            if (!DemarcateEnv.IsSpecial43018Demarcate || !ExtendTemplate.MaxStandardValError)
            {
                return;
            }
            var errorValue1 =
                   Convert.ToSingle(
                       DataGrid.Rows[rowIndex].Cells[cellStandardMeasureIndex].Value);
            int cellErrorIndex1 = m_decmarcateStatus.IsNegative ? 9 : 4;
            int cellResultIndex1 = m_decmarcateStatus.IsNegative ? 10 : 5;

            bool bResult1 = false;
            // MinusZero sets the measured value to 0, so the error is 0 and the row passes
            // whenever MoreThanCriticalRule is not negative.
            if (ExtendTemplate.MinusZero)
            {
                errorValue1 = 0;
            }
            // The error is the measured value over Scope, sign flipped on the negative side.
            // Example: measured 1, Scope 2000: 0.0005, shown as 0.050%.
            var error1 = errorValue1 / m_decmarcateStatus.Scope;
            if (m_decmarcateStatus.IsNegative)
            {
                error1 *= -1;
            }
            
            bResult1  = Math.Abs(Math.Abs(error1)) <= _extendTemplate.MoreThanCriticalRule;                
            DataGrid.Rows[rowIndex].Cells[cellErrorIndex1].Value = string.Format(errorPrecision, error1*100);                
            DataGrid.Rows[rowIndex].Cells[cellResultIndex1].Value = bResult1 ? ObdeVio.MultiLanguage.GetText(35311) : ObdeVio.MultiLanguage.GetText(35312);
            DataGrid.Rows[rowIndex].Cells[cellResultIndex1].Style.ForeColor = DataGrid.Rows[rowIndex].Cells[cellErrorIndex1].Style.ForeColor =
                bResult1 ? System.Drawing.Color.Black : System.Drawing.Color.Red;

        }

        /// <summary>
        /// 填充表格
        /// </summary>
        /// <param name="e"></param>
        /// <param name="measureValue"></param>
        /// <param name="vir"></param>
        protected void FillGrid(Algorithm.DataChangedEventArgs e,float measureValue,double vir)
        {
            // A reading at a standard of exactly 0.0 becomes the zero reference for later points;
            // with ShowZeroStandard off that reading is kept off the grid.
            if (DemarcatingStandardValue == 0.0f)
            {
                m_zeroResult = measureValue;
            }
            if (!CurrentDemarcateItem.ShowZeroStandard && DemarcatingStandardValue == 0.0f )
            {
                return;
            }
            int machineIndex = e.datachangesignal.GetMachineID();
            int channelIndex = e.datachangesignal.GetMacChnID();
            int currentScopeFirstRowIndex = ReadCurrentStandardRowIndex(machineIndex, channelIndex);//当前量程第一行下标 正向+负向
            if (currentScopeFirstRowIndex < 0)
                return; //负数 无法查找
            //填充结果集

            FillGrid(e, measureValue, currentScopeFirstRowIndex, vir);
        }

        private float GetZeroMeasureVal(int Scope, int nIndex, int nStandardColIndex)
        {
            float dataVal = 0.0f;

            // From FillGrid, Scope was read from this same row's column 1, so the check holds
            // there. The scan walks upward from the row above and returns the cell right of the
            // first standard within 0.00001 of zero, which is the measured column; 0 if none is
            // found.
            if (Scope == Convert.ToInt32(DataGrid.Rows[nIndex].Cells[1].Value))
            {
                for (var i = nIndex - 1; i > -1; i--)
                {
                    var standardVal = Convert.ToSingle(DataGrid.Rows[i].Cells[nStandardColIndex].Value);
                    if (Math.Abs(standardVal - 0) <= 0.00001)
                    {
                        dataVal = Convert.ToSingle(DataGrid.Rows[i].Cells[nStandardColIndex + 1].Value);
                        break;
                    }
                }
            }
            return dataVal;
        }

        protected void MarkDecmarcated(int rowIndex)
        {
            // Sets every column of the row to a white background; values and text colours are left
            // as they are.
            for (int i = 0; i < DataGrid.Columns.Count; i++)
            {
                DataGrid.Rows[rowIndex].Cells[i].Style.BackColor = System.Drawing.Color.White;
            }
        }

        /// <summary>
        ///未实现方法 
        /// </summary>
        /// <param name="machineId"></param>
        /// <param name="channelId"></param>
        protected virtual void MarkDecmarcating(int machineId, int channelId)
        {
            //这里不再做colour的高亮，因为采用的是CellStyle进行实现，表示高亮后需要取消。
            //目前不会取消，故无法实现。
        }
        #region 支持数据生成Excel

        private XmlDocument _backupContainer;
        internal XmlDocument BackupResult
        {
            get { return _backupContainer; }
        }

        /// <summary>
        /// Dropping the document makes the next BackupDecmarcateResult start a new root, and
        /// ExportBackupDemarcateResult writes nothing until then.
        /// </summary>
        public void ClearBackupData()
        {
            _backupContainer = null;
        }

        /// <summary>
        /// 每次标定完毕, 保存结果集
        /// 备份每次标定的结果集
        /// 构造Dataset, 支持导出成Excel
        /// </summary>
        /// <param name="demarcateBatch"> </param>
        public virtual void BackupDecmarcateResult(int demarcateBatch)
        {
            // The document is created lazily with one DemarcateResult root; each call appends one
            // DemarcateLoop tagged with demarcateBatch, so loops accumulate until ClearBackupData.
            if (_backupContainer == null)
            {
                _backupContainer = new XmlDocument();
                var root = _backupContainer.CreateElement("DemarcateResult");
                _backupContainer.AppendChild(root);
            }

            var rootNode = _backupContainer.ChildNodes[0];
            var demarcateNode = _backupContainer.CreateElement("DemarcateLoop");
            demarcateNode.WriteValue("Code", demarcateBatch);

            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                var rowNode = _backupContainer.CreateElement("Row");
                int colIndex = -1;
                foreach (DataGridViewCell cell in DataGrid.Rows[i].Cells)
                {
                    colIndex++;
                    // colIndex counts every cell, hidden ones too, so the stored Column is the
                    // grid index even though hidden columns are left out.
                    if(!DataGrid.Columns[colIndex].Visible) continue;
                    
                    var cellNode = _backupContainer.CreateElement("Cell");
                    var cellValue = cell.Value == null ? string.Empty : cell.Value.ToString();
                    if (string.IsNullOrEmpty(cellValue)) cellValue = string.Empty;
                    // Text with parentheses keeps only what lies between the first "(" and the
                    // first ")". Example: "12(34)" is stored as "34".
                    if (cellValue.IndexOf("(", StringComparison.Ordinal) != -1)
                    {
                        int beginIndex = cellValue.IndexOf("(", System.StringComparison.Ordinal);
                        int amount = cellValue.IndexOf(")", System.StringComparison.Ordinal);
                        cellValue = cellValue.Substring(beginIndex + 1, amount - beginIndex - 1);
                    }
                    cellNode.WriteValue("Column", colIndex);
                    cellNode.WriteValue("Value", cellValue);
                    // The foreground colour is stored as ARGB so the export can reproduce the pass
                    // and fail colours.
                    cellNode.WriteValue("Color", cell.Style.ForeColor.ToArgb());
                    rowNode.AppendChild(cellNode);
                }
                demarcateNode.AppendChild(rowNode);
            }

            //添加结果
            rootNode.AppendChild(demarcateNode);
        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="excelFile"></param>
        /// <param name="sheetName"></param>
        /// <param name="nRowIndex"></param>
        /// <returns></returns>
        public virtual int ExportBackupDemarcateResult(DemarcateExport excelFile, string sheetName,int nRowIndex)
        {
            // Each stored row becomes one sheet row starting at nRowIndex, loop after loop, and
            // the next free row is returned. Example: nRowIndex 5 and two loops of 4 rows fill
            // rows 5 to 12 and return 13; with nothing backed up nRowIndex comes back unchanged.
            if (_backupContainer == null)
            {
                return nRowIndex;
            }
            var demarcateNodes = _backupContainer.SelectNodes(
                @"descendant::DemarcateLoop");

            if (demarcateNodes == null || demarcateNodes.Count < 1)
            {
                return nRowIndex;
            }
            //导出 
            int nCurrentExportIndex = nRowIndex;
            foreach (XmlNode loopNode in demarcateNodes)
            {
                foreach (XmlNode rowNode in loopNode.ChildNodes)
                {
                    ExportRow(rowNode, excelFile, sheetName, nCurrentExportIndex);
                    nCurrentExportIndex++;
                }
            }
            return nCurrentExportIndex;
        }

        /// <summary>
        /// 读取具体单元格数据
        /// </summary>
        /// <param name="dataRow"></param>
        /// <param name="cellIndex"></param>
        /// <returns></returns>
        private string ReadCellValue(DataGridViewRow dataRow, int cellIndex)
        {
            // A null cell value reads as an empty string.
            var obj = dataRow.Cells[cellIndex].Value;
            return obj != null ? obj.ToString() : string.Empty;
        }
        /// <summary>
        /// 结果数据写入Excel
        /// </summary>
        /// <param name="rowNode"></param>
        /// <param name="excelFile"></param>
        /// <param name="sheetName"></param>
        /// <param name="rowIndex"></param>
        private void ExportRow(XmlNode rowNode, DemarcateExport excelFile, string sheetName, int rowIndex)
        {
            // Cells go to sheet columns 1, 2, 3 and on in stored order; the saved Column index
            // isn't read, so visible cells are packed without gaps. A missing Color reads as 0,
            // giving Color.FromArgb(0).
            int cellIndex = 1;
            foreach (XmlNode cellNode in rowNode.ChildNodes)
            {
                var vl = DH.Xml.XmlNodeExtension.ReadString(cellNode, "Value", "");
                var clr = DH.Xml.XmlNodeExtension.ReadInt32(cellNode, "Color", 0);
                var color = System.Drawing.Color.FromArgb(clr);
                excelFile.SetValue(rowIndex,cellIndex,vl);
                excelFile.SetFontStyle(rowIndex,cellIndex,OfficeReport.Excel.HorizontalAlignment.Center,VerAlignment.Center,-1,-1,color.ToArgb());
                cellIndex++;
            } 
        }
        #endregion

        #region IStrainValueEventHandler 成员
        /// <summary>
        /// 强变值模块
        /// </summary>
        public List<MeasureRange<StrainRangeValue, int>> Template { protected get; set; }

        #endregion
    }
}
