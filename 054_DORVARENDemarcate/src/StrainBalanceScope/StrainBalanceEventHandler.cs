/*
 * Runs a strain balance calibration as a state machine driven by OnSignalDataChanged. For each
 * range in Template and each key in SelectedChannel, it switches the channel range (parameter 104)
 * and balances the channel. It then applies each standard value from a StrainBalanceStatus and
 * averages AverageBatch measurements. Each average is marked pass or fail in the grid.
 * m_scopeIndex, m_currentChnIndex, m_decmarcateStatus and m_switchStandard carry the progress
 * between callbacks. ClearDataBuffer puts them back to their starting values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Channel;
namespace DORVAREN.Demarcate.StrainBalanceScope
{
    class StrainBalanceEventHandler : AStrainDemarcateEventHandler
    {
        int _errorPrecision = 2;
        private int _resultPrecision;

        public int ResultPrecision
        {
            get { return _resultPrecision; }
            set { _resultPrecision = value; }
        }

        public int ErrorPrecision
        {
            get { return _errorPrecision; }
            set { _errorPrecision = value; }
        }

        /// <summary>
        /// Gate for the next standard value: true means a new standard may be read and applied. It
        /// becomes false once one is applied, and SaveMeasureValue sets it back to true after that
        /// value's average is recorded.
        /// </summary>
        bool m_switchStandard = true;

        /// <summary>
        /// Clears only column 3, the result column, and keeps the range and standard columns in
        /// each row.
        /// </summary>
        public override void ClearGrid()
        {
            for (int r = 0; r < this.DataGrid.Rows.Count; r++)
            {
                DataGrid.Rows[r].Cells[3].Value = string.Empty;
            }
        }

        Algorithm.ProcessData processdata = new Algorithm.ProcessData();
        /// <summary>
        /// 标定档位
        /// </summary>
        protected StrainBalanceStatus m_decmarcateStatus;
        /// <summary>
        /// -1 means no pass has started; the first accepted signal sets both indices to 0.
        /// </summary>
        int m_scopeIndex = -1;
        int m_currentChnIndex = -1;
        List<MeasureRange<StrainBalanceRangeValue, int>> m_Template;


        /// <summary>
        /// 设置量程
        /// </summary>
        /// <param name="measureScope"></param>
        protected void SwitchChannelMeasureScope(int measureScope)
        {

            // Stays false if parameter 104 is missing from the list for the default instrument.
            bool bNeedHardSet = false;
            int mtid, sid;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out mtid, out sid);

            List<ShowParamInfo> lst = DemarcateEnv.Instance.GetShowParamList(mtid, sid, 2);// 采集模块生成的应变通道
            foreach (ShowParamInfo info in lst)
            {
                if (info.ShowParamID == 104)
                {
                    bNeedHardSet = info.IsNeedHardSet;
                    break;
                }
            }
            // Stops sampling and clears the buffers before the range changes, so samples taken
            // under the old range never enter an average.
            StopSample();
            m_DataPos.Clear();
            m_DataBuffer.Clear();

            DemarcateEnv.Instance.HardWare.ModifyParam(this.SelectedChannel, 104, measureScope.ToString(), bNeedHardSet, true);

            StartSample();

        }

        protected override string ReadTestName()
        {
            // Each range has its own folder, and the new test gets the next number. If two
            // subfolders already exist, the result is the range folder followed by 3\3.dhproj.
            string measureFolder = this.DataStorageFolder + m_decmarcateStatus.Scope + @"\";
            if (!System.IO.Directory.Exists(measureFolder))
            {
                System.IO.Directory.CreateDirectory(measureFolder);
            }
            string[] measureFile = System.IO.Directory.GetDirectories(measureFolder);
            return measureFolder + (measureFile.Length + 1) + @"\" + (measureFile.Length + 1) + ".dhproj";
        }


        protected void FillGrid(Algorithm.DataChangedEventArgs e, float measureValue)
        {
            for (int i = 0; i < this.DataGrid.Rows.Count; i++)
            {
                Channel_Key chnKey = this.DataGrid.Rows[i].Tag as Channel_Key;
                if (chnKey != null && chnKey.m_nMachineID == e.datachangesignal.GetMachineID() && chnKey.m_nMacChnID == e.datachangesignal.GetMacChnID())
                {
                    // A row matches when its Tag is this signal's channel and columns 1 and 2
                    // equal the current range and standard.
                    int rowDecmarceScope = Convert.ToInt32(this.DataGrid.Rows[i].Cells[1].Value);
                    int rowDemacrateStandardValue = Convert.ToInt32(this.DataGrid.Rows[i].Cells[2].Value);

                    //判定范围
                    if (rowDecmarceScope == m_decmarcateStatus.Scope && rowDemacrateStandardValue == DemarcatingStandardValue)
                    {
                        // Relative error: a standard of 1000 and a measured 1003 give 0.003, which
                        // is then compared against Precision.
                        float yc = (measureValue - DemarcatingStandardValue) / DemarcatingStandardValue;
                        string strResult = Math.Abs(yc) <= this.Precision ? ObdeVio.MultiLanguage.GetText(35535) : ObdeVio.MultiLanguage.GetText(35536);
                        this.DataGrid.Rows[i].Cells[3].Value = strResult;
                        if (Math.Abs(yc) > this.Precision)
                        {
                            this.DataGrid.Rows[i].Cells[3].Style.ForeColor = System.Drawing.Color.Red;
                        }
                        else
                            this.DataGrid.Rows[i].Cells[3].Style.ForeColor = System.Drawing.Color.Black;
                    }
                }
            }
        }


        /// <summary>
        /// Holds one entry per range, and list order sets the order in which ranges are calibrated.
        /// </summary>
        public List<MeasureRange<StrainBalanceRangeValue, int>> Template
        {
            protected get { return m_Template; }
            set { m_Template = value; }
        }

        public override void OnSignalDataChanged(object sender, Algorithm.DataChangedEventArgs e)
        {
            if (!IsLegalSignal(e.datachangesignal)) return;

            ResetSignalBuffer(e.datachangesignal);

            // Finished when the last channel of the last range is complete: raise the completion
            // event, reset, and stop.
            if (m_currentChnIndex >= this.SelectedChannel.Count - 1 &&
                m_scopeIndex > this.Template.Count - 1 &&
                m_decmarcateStatus != null && m_decmarcateStatus.Completed)
            {
                OnDemarcated(EventArgs.Empty);
                Reset();
                return;
            }
            bool switchChn = false;

            //第一次
            if (m_decmarcateStatus == null)
            {
                m_currentChnIndex = 0;
                m_scopeIndex = 0;
                switchChn = true;
            }
            else if (m_currentChnIndex >= this.SelectedChannel.Count - 1 &&
                m_decmarcateStatus.Completed && m_switchStandard)
            {   //所有通道计算结束,切换标定量程
                switchChn = true;
                m_scopeIndex++;
            }
            //设置过每个平衡档位,已经无法切换
            if (m_scopeIndex >= this.Template.Count)
                return;
            // A new range begins at channel 0 with a fresh status, and the hardware range is
            // switched, which restarts sampling.
            if (switchChn && m_switchStandard)
            {
                MeasureRange<StrainBalanceRangeValue, int> measureRange = this.Template[m_scopeIndex];
                m_decmarcateStatus = new StrainBalanceStatus(measureRange);
                m_currentChnIndex = 0;

                SwitchChannelMeasureScope(m_decmarcateStatus.Scope);
            }
            if (m_decmarcateStatus == null)
                return;

            // The current channel is done, so move to the next channel with a fresh status for the
            // same range.
            if ( m_decmarcateStatus.Completed&&m_switchStandard)
            {   //当前通道计算结束,切换通道
                m_currentChnIndex++;

                MeasureRange<StrainBalanceRangeValue, int> measureRange = this.Template[m_scopeIndex];
                m_decmarcateStatus = new StrainBalanceStatus(measureRange);

                m_switchStandard = true;
            }
            // The next standard is applied only when the gate is open and this signal belongs to
            // the current channel, or when the channel index has run past the end.
            if (m_switchStandard && (m_currentChnIndex >= this.SelectedChannel.Count ||
                (this.SelectedChannel[m_currentChnIndex].m_nMachineID == e.datachangesignal.GetMachineID() &&
                 this.SelectedChannel[m_currentChnIndex].m_nMacChnID == e.datachangesignal.GetMacChnID())))
            {
                DemarcatingStandardValue = m_decmarcateStatus.ReadStandard();

                int machineid = e.datachangesignal.GetMachineID();
                int chlindex = e.datachangesignal.GetMacChnID();
                IsNegative = m_decmarcateStatus.IsNegative;

                // For a valid channel, it writes 0 first and balances, then writes the standard,
                // so the balance is done at zero.
                if (m_currentChnIndex < this.SelectedChannel.Count)
                {
                    SwitchStrainSourceValue(machineid, chlindex, 0);
                  
                    //设定自动平衡标定值
                    DemarcateEnv.Instance.HardWare.SingleBalanceOperate(this.SelectedChannel[m_currentChnIndex]);
                }
                SwitchStrainSourceValue(machineid, chlindex, DemarcatingStandardValue);

                // Discards samples taken before the standard value was written.
                e.datachangesignal.GetDataBuffer().Reset();
                // Blocks further switching until SaveMeasureValue has collected a full average.
                m_switchStandard = false;
            }


            SaveMeasureValue(e);
        }

        private void SaveMeasureValue(Algorithm.DataChangedEventArgs e)
        {

            // Covers the case above where the channel index has passed the last channel.
            if (m_currentChnIndex >= this.SelectedChannel.Count)
                return;
            //3.算法计算
            Channel_Key signalKey = this.SelectedChannel[m_currentChnIndex];
            if (signalKey.m_nMachineID != e.datachangesignal.GetMachineID() ||
                signalKey.m_nMacChnID != e.datachangesignal.GetMacChnID())
                return;

            PrepairDataBuffer(e.datachangesignal);

            AnalyzeDataBuffer(e.datachangesignal);

            string serialNumber = e.datachangesignal.GetSerialNumber();
            // No averaging entry exists yet for this signal, so it waits for a later callback.
            if (!m_DataBuffer.ContainsKey(serialNumber))
                return;


            MeasureValueBuffer buffer = m_DataBuffer[serialNumber];
            // With AverageBatch 10, the tenth measurement finishes this standard. Removing the
            // entry makes the next standard start a fresh average.
            if (buffer.MeasureCount >= this.CurrentDemarcateItem.AverageBatch)
            {
                m_DataBuffer.Remove(serialNumber);
                FillGrid(e, buffer.AverageValue);
                m_switchStandard = true;
            }
        }

        /// <summary>
        /// Returns the state machine to its start, so the next signal begins at the first range and
        /// first channel.
        /// </summary>
        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
            m_decmarcateStatus = null;
            m_scopeIndex = -1;
            m_currentChnIndex = -1;
            m_switchStandard = true;
        }
    }
}
