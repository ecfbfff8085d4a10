/*
 * Runs nonlinearity calibration one selected channel at a time, driven by incoming data-change
 * signals. A signal from the current channel either switches to the next standard from
 * NonlinearDecmarcateStatus or adds to the averaged measurement. Switching highlights the row,
 * sets the strain source, and balances and zeroes the channel at standard 0. A finished average
 * goes to FillGrid, and the next signal switches again. A completed status moves the index to the
 * next channel; after the last one, OnDemarcated fires and Reset runs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Algorithm;
using Channel;
using ObdeVio;

namespace DORVAREN.Demarcate.StrainNonlinear
{
    internal class NonlinearEventSingleHandler : ANonlinearEventHandler
    {
        /// <summary>
        /// 当前处理的通道索引
        /// </summary>
        private int m_currentChnIndex = -1;
        /// <summary>
        /// 转换标准值
        /// </summary>
        private bool m_switchStandard = true;
        /// <summary>
        /// Set after every completed measurement but read only in manual mode, where the next
        /// matching signal pauses the run and clears the flag.
        /// </summary>
        private bool m_NeedPause;

        public override void Continus()
        {
            // Outside manual mode, continuing restarts the current channel from its first standard
            // and blanks its result cells. This needs a started run, because the index is -1
            // before the first signal.
            if (CurrentDemarcateItem.Mode != DemarcateMode.Manual)
            {
                this.m_decmarcateStatus = new NonlinearDecmarcateStatus(Standards);
                m_switchStandard = true;
                Channel_Key currentKey = SelectedChannel[m_currentChnIndex];
                int machineId = currentKey.m_nMachineID;
                int channelId = currentKey.m_nMacChnID;
                ClearGrid(machineId, channelId);
            }
            base.Continus();
        }

        /// <summary>
        /// 当应变发生改变时处理触发的事件
        /// </summary>
        /// <param name="sender">触发者</param>
        /// <param name="e">数据包变化信号</param>
        public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            // 能否处理该信号
            if (!IsLegalSignal(e.datachangesignal))
            {
                return;
            }
            ResetSignalBuffer(e.datachangesignal);

            // 所有通道都已经标定完成
            if (m_currentChnIndex >= m_selectedSignals.Count - 1 && this.m_decmarcateStatus != null && this.m_decmarcateStatus.Completed && this.m_switchStandard)
            {
                OnDemarcated(EventArgs.Empty);
                Reset();
                return;
            }

            // On the first signal of a run, start at channel 0 with a fresh status built from
            // Standards.
            if (this.m_decmarcateStatus == null)
            {
                this.m_decmarcateStatus = new NonlinearDecmarcateStatus(Standards);
                m_switchStandard = true;
                m_currentChnIndex = 0;
                m_NeedPause = false;
            }
            else if (this.m_decmarcateStatus.Completed && m_switchStandard)
            {
                m_switchStandard = true;
                m_currentChnIndex += 1;
                this.m_decmarcateStatus = new NonlinearDecmarcateStatus(Standards);
            }

            // Signals from other channels are ignored. The machine id and the channel id are
            // compared here; SaveMeasureValue also checks the machine id.
            if (SelectedChannel[m_currentChnIndex].m_nMachineID != e.datachangesignal.GetMachineID()
                || SelectedChannel[m_currentChnIndex].m_nMacChnID != e.datachangesignal.GetMacChnID())
            {
                return;
            }

            // The pause falls on the signal after a measurement and before the standard switch, so
            // Continus resumes at the next standard.
            if (m_NeedPause && CurrentDemarcateItem.Mode == DemarcateMode.Manual)
            {
                Pause();
                OnDemarcatePaused();
                m_NeedPause = false;
                return;
            }

            // A standard switch happens once per point; clearing the flag afterwards makes the
            // following signals only accumulate measurements.
            if (m_switchStandard)
            {
                int machineId = e.datachangesignal.GetMachineID();
                int channelId = e.datachangesignal.GetMacChnID();
                DemarcatingStandardValue = this.m_decmarcateStatus.ReadStandard();  // 切换到下一个标准值
                IsNegative = this.m_decmarcateStatus.IsNegative;
                MarkDecmarcating(machineId, channelId);

                // 修改加载数据源值
                SwitchStrainSourceValue(machineId, channelId, Math.Abs(DemarcatingStandardValue));

                // 移到标准器0点时清零
                if (DemarcatingStandardValue == 0 && m_currentChnIndex < SelectedChannel.Count && m_currentChnIndex >= 0)
                {
                    StopSample();
                    Thread.Sleep(1000);

                    DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35321), false);
                    try
                    {
                        if (m_currentChnIndex >= 0 && m_currentChnIndex < SelectedChannel.Count)
                        {
                            DemarcateEnv.Instance.HardWare.SingleBalanceOperate(SelectedChannel[m_currentChnIndex]);
                        }
                        if (m_currentChnIndex >= 0 && m_currentChnIndex < SelectedChannel.Count)
                        {
                            DemarcateEnv.Instance.HardWare.SingleClearZero(SelectedChannel[m_currentChnIndex]);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    DemarcateEnv.Instance.SysMainController.HideTip();

                    StartSample();
                }

                //清除数据缓冲区 
                e.datachangesignal.GetDataBuffer().Reset();
                // Buffered data from before the switch is discarded so the average covers only the
                // new standard.
                m_switchStandard = false;
            }

            // 保存测量值
            SaveMeasureValue(e);
        }

        /// <summary>
        /// Highlights columns index to index+4 of the current channel's row whose standard equals
        /// the value being applied (1–5 positive, 6–10 negative) and whitens every other row. A row
        /// not on screen is passed to SetGridRowIndex through Invoke.
        /// </summary>
        protected override void MarkDecmarcating(int machineId, int channelId)
        {
            if (!CurrentDemarcateItem.ShowZeroStandard && DemarcatingStandardValue == 0)
            {
                return;
            }

            for (int rowIndex = 0; rowIndex < DataGrid.Rows.Count; rowIndex++)
            {
                Channel_Key channelKey = DataGrid.Rows[rowIndex].Tag as Channel_Key;
                if (channelKey == null)
                {
                    MarkDecmarcated(rowIndex);
                    continue;
                }
                if (channelKey.m_nMachineID != machineId || channelKey.m_nMacChnID != channelId)
                {
                    MarkDecmarcated(rowIndex);
                    continue;
                }
                int index = this.m_decmarcateStatus.IsNegative ? 6 : 1;
                int cellValue = System.Convert.ToInt32(DataGrid.Rows[rowIndex].Cells[index].Value);
                if (cellValue == DemarcatingStandardValue)
                {
                    for (int i = index; i < index + 5; i++)
                    {
                        if (i >= DataGrid.Columns.Count)
                        {
                            break;
                        }
                        DataGrid.Rows[rowIndex].Cells[i].Style.BackColor = System.Drawing.Color.Yellow;
                    }
                    if (!DataGrid.Rows[rowIndex].Displayed)
                    {
                        DataGrid.Invoke(new SetRowIndexHandler(SetGridRowIndex), DataGrid.Rows[rowIndex].Index);
                    }
                }
                else
                {
                    MarkDecmarcated(rowIndex);
                }
            }
        }

        private void SaveMeasureValue(DataChangedEventArgs e)
        {
            // Ignores the signal when no channel is current (the index is -1 before a start) or
            // the index has run past the list.
            if (m_currentChnIndex >= SelectedChannel.Count || m_currentChnIndex < 0)
            {
                return;
            }
            Channel_Key key = SelectedChannel[m_currentChnIndex];
            if (key.m_nMachineID != e.datachangesignal.GetMachineID() || key.m_nMacChnID != e.datachangesignal.GetMacChnID())
            {
                return;
            }
            PrepairDataBuffer(e.datachangesignal);
            AnalyzeDataBuffer(e.datachangesignal);
            // 获取数据块序列号
            string serialNumber = e.datachangesignal.GetSerialNumber();
            if (!m_DataBuffer.ContainsKey(serialNumber))
            {
                return;
            }
            MeasureValueBuffer buffer = m_DataBuffer[serialNumber];

            // 数据分析完毕
            if (buffer.MeasureCount >= CurrentDemarcateItem.AverageBatch)
            {
                m_DataBuffer.Remove(serialNumber);
                float measureValue = buffer.AverageValue;
                if (this.StrainSourceBridgeType == DORVAREN.Demarcate.StrainSourceBridgeType.PositiveFull || this.StrainSourceBridgeType == DORVAREN.Demarcate.StrainSourceBridgeType.NegativeFull)
                {
                    // Full-bridge source types scale the average by 4, so 250 becomes 1000.
                    measureValue *= 4;
                }
                FillGrid(e, measureValue);
                m_switchStandard = true;
                m_NeedPause = true;
            }
        }

        /// <summary>
        /// Returns to the state before a run, with index -1 and no status, so the next legal signal
        /// starts again at channel 0; CalcAbstractValue clears both buffers itself.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            m_currentChnIndex = -1;
            m_decmarcateStatus = null;
            m_measureBuffer.Clear();
        }
    }
}
