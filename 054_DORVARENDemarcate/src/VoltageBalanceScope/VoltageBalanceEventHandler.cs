/*
 * Runs the voltage balance calibration channel by channel, driven by signal data events.
 * OnSignalDataChanged works as a small state machine. When there is no status yet, or the current
 * one is complete and its last measurement has been graded, it moves to the next selected channel.
 * It then switches the measurement scope to the full value and restarts the standard sequence from
 * Template. For each new standard it zeroes the strain source, balances the channel, then sets the
 * source to that standard. Every event passes samples to SaveMeasureValue, which collects them per
 * serial number until enough exist, computes their standard deviation and grades it in the grid.
 * ClearDataBuffer returns the handler to its starting state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using System.IO;
using System.Drawing;
using DH;


namespace DORVAREN.Demarcate.VoltageBalanceScope
{
    class VoltageBalanceEventHandler : ASingleVoltageDemarcateEventHandler
    {
        /// <summary>
        /// Also used as a folder name by ReadTestName and as the scope value written when a channel
        /// starts.
        /// </summary>
        private int m_fullValue = 10000;
        private float m_fltSampleFrequence = 128000f;
        private List<float> m_templates;
        /// <summary>
        /// Null before the first channel starts; ClearDataBuffer sets it back to null.
        /// </summary>
        protected VoltageBalanceStatus m_decmarcateStatus;
        /// <summary>
        /// True means the next event should move to the next standard, or to the next channel once
        /// the status is complete. SaveMeasureValue sets it after grading.
        /// </summary>
        private bool m_switchStandard = true;
        private Algorithm.ProcessData processdata = new Algorithm.ProcessData();
        /// <summary>
        /// -1 means no channel started yet; the first advance makes it 0.
        /// </summary>
        private int m_currentChnIndex = -1;

        #region Override
        public override void ClearGrid()
        {
            for (int i = 0; i < this.DataGrid.Rows.Count; ++i)
            {
                this.DataGrid.Rows[i].Cells[3].Value = string.Empty;
            }
        }

        /// <summary>
        /// 给出满值，单位是uV
        /// </summary>
        public int FullValue
        {
            protected get { return m_fullValue; }
            set { m_fullValue = value; }
        }

        /// <summary>
        /// 设置采样频率
        /// </summary>
        public float SampleFrequence { set { m_fltSampleFrequence = value; } }

        /// <summary>
        /// 标定模板
        /// </summary>
        public List<float> Template
        {
            protected get { return m_templates; }
            set { m_templates = value; }
        }

        /// <summary>
        /// Looks up whether show parameter 5 needs a hardware set, and assumes false when it is not
        /// listed. Sampling is stopped while positions and buffers are cleared, so samples from the
        /// old scope are not mixed with the new one.
        /// </summary>
        protected void SwitchChannelMeasureScope(int measureScope)
        {
            bool isNeedHardSet = false;
            int machineID, instrumentID;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineID, out instrumentID);
            List<Channel.ShowParamInfo> lstShowParam = DemarcateEnv.Instance.GetShowParamList(machineID, instrumentID, 2);
            foreach (Channel.ShowParamInfo param in lstShowParam)
            {
                if (param.ShowParamID == 5)
                {
                    isNeedHardSet = param.IsNeedHardSet;
                    break;
                }
            }

            StopSample();
            m_DataPos.Clear();
            m_DataBuffer.Clear();
            DemarcateEnv.Instance.HardWare.ModifyParam(SelectedChannel, 5, measureScope.ToString(), isNeedHardSet, true);

            StartSample();
        }

        protected override string ReadTestName()
        {
            // DataStorageFolder is joined directly to the full value, so it must end with its own
            // separator.
            string folder = this.DataStorageFolder + m_fullValue + @"\";
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            string[] dirs = Directory.GetDirectories(folder);

            // Numbers the project after the existing subfolders. For example, with full value
            // 10000 and two subfolders, the result is folder\10000\3\3.dhproj.
            return folder + string.Format(@"{0}\{0}.dhproj", dirs.Length + 1);
        }

        public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            if (!IsLegalSignal(e.datachangesignal))
            {
                return;
            }

            // The buffer is reset on every accepted event, before the state checks.
            this.ResetSignalBuffer(e.datachangesignal);

            //---如果是第最后一次通道，并且状态结束，才表示完成
            // The last standard counts only once its measurement has been graded.
            if (m_currentChnIndex >= SelectedChannel.Count - 1 && m_decmarcateStatus != null && m_decmarcateStatus.Completed && m_switchStandard)
            {
                this.OnDemarcated(EventArgs.Empty);
                Reset();
                return;
            }

            // && binds tighter than ||, so this reads: no status yet, or (status complete and last
            // measurement graded).
            if (m_decmarcateStatus == null || m_decmarcateStatus.Completed && m_switchStandard)
            {
                m_currentChnIndex++;
                //---设置为满值
                this.SwitchChannelMeasureScope(m_fullValue);
                this.m_decmarcateStatus = new VoltageBalanceStatus(this.Template);
                this.m_switchStandard = true;//标定变化
            }

            if (m_switchStandard)
            {
                // ReadStandard removes the value it returns, so each standard is used once per
                // channel.
                this.DemarcatingStandardValue = m_decmarcateStatus.ReadStandard();
                int machineID = e.datachangesignal.GetMachineID();
                int macChnID = e.datachangesignal.GetMacChnID();
                this.IsNegative = m_decmarcateStatus.IsNegative;
                // Balancing uses the selected channel at the current index, while the strain
                // source is set on the channel that raised the event. The source is zeroed before
                // balancing and set to the standard after it.
                if (m_currentChnIndex < SelectedChannel.Count)
                {
                    this.SwitchStrainSourceValue(machineID, macChnID, 0);
                    DemarcateEnv.Instance.HardWare.SingleBalanceOperate(SelectedChannel[m_currentChnIndex]);
                }
                this.SwitchStrainSourceValue(machineID, macChnID, this.DemarcatingStandardValue);

                // Clears buffered data so that samples taken before the source change are not
                // averaged with the new standard.
                this.ResetSignalDataBuffer();
                m_switchStandard = false;
            }

            SaveMeasureValue(e.datachangesignal);
        }

        /// <summary>
        /// Collects the samples that arrived since the last read for this serial number. Once
        /// enough are buffered, it grades their spread and marks the standard as done.
        /// </summary>
        private void SaveMeasureValue(Signal signal)
        {
            string key = signal.GetSerialNumber(); //该话单下的序号
            DataBuffer dataBuffer = signal.GetDataBuffer();
            int chnInstantDataLen = dataBuffer.GetInstantIndex();
            long chnDataEndPos = dataBuffer.GetSerialEndPos(); //当前点
            long chnDataStartPos = dataBuffer.GetSerialStartDataPos(); //该话单有数据的第一个点（绝对位置）
            long lastDataPos = 0;
            if (m_DataPos.ContainsKey(key))
            {
                lastDataPos = m_DataPos[key];
            }
            // Reading starts at the position stored for this serial number, or at 0 the first time
            // it is seen.
            processdata.SetPosCount(chnInstantDataLen, lastDataPos);
            float[] valueF = null;
            List<DATAPOS> lstDataPos;
            bool bLoop;
            if (processdata.GetProcessData(signal, ref valueF, 0, out chnInstantDataLen, out lstDataPos, out bLoop, false))
            {
                // The next start position is the absolute position of the last block returned plus
                // its sample count.
                lastDataPos = lstDataPos[lstDataPos.Count - 1].nTotalDataPos + lstDataPos[lstDataPos.Count - 1].nPerDataCount;
                m_DataPos[key] = lastDataPos;
            }

            if (valueF == null || valueF.Length < 1)
            {//---读取的长度为0
                return;
            }

            if (m_DataBuffer.ContainsKey(key) == false)
            {
                m_DataBuffer.Add(key, new MeasureValueBuffer() { MeasureCount = 0, AverageValue = 0, MeasureValues = new List<float>() });
            }

            MeasureValueBuffer valueBuffer = m_DataBuffer[key];
            valueBuffer.MeasureValues.AddRange(valueF);
            valueBuffer.MeasureCount += valueF.Length;
            // Required samples = (int)(sample frequency / standard) * AverageBatch. For example,
            // 128000 / 1000 = 128, and with AverageBatch 10 that needs 1280 samples before
            // grading.
            if ((int)(m_fltSampleFrequence / (float)DemarcatingStandardValue) * CurrentDemarcateItem.AverageBatch > valueBuffer.MeasureCount)
            {//---没有达到够次数
                return;
            }
            else
            {//---达到次数，判断精度
                // Only the first required number of samples are used; any extra in the buffer are
                // dropped when the entry is removed.
                int average = (int)(m_fltSampleFrequence / (float)DemarcatingStandardValue) * CurrentDemarcateItem.AverageBatch;
                float measureValue = 0;//---平均值
                for (int i = 0; i < average; i++)
                {
                    measureValue += valueBuffer.MeasureValues[i];
                }
                measureValue /= average;

                // Population standard deviation: the mean of the squared deviations, divided by
                // the count, then its square root.
                float sum = 0;//---方差
                for (int i = 0; i < average; i++)
                {
                    float temp = valueBuffer.MeasureValues[i] - measureValue;
                    sum += temp * temp;
                }
                sum /= average;
                sum = (float)Math.Sqrt(sum);

                // The spread, not the mean, is passed to FillGrid as the measured value.
                this.FillGrid(signal, sum);
                // Removing the entry means the next standard starts with an empty buffer for this
                // serial number.
                m_DataBuffer.Remove(key);
                // A graded measurement marks that the next event should move on.
                m_switchStandard = true;//---变化
            }
        }

        /// <summary>
        /// Updates only the rows whose Tag key matches the signal's machine and machine channel and
        /// whose column-2 standard equals the standard being measured.
        /// </summary>
        protected void FillGrid(Signal signal, float measureValue)
        {
            for (int i = 0; i < DataGrid.Rows.Count; ++i)
            {
                Channel.Channel_Key key = DataGrid.Rows[i].Tag as Channel.Channel_Key;
                if (key != null && key.m_nMachineID == signal.GetMachineID() && key.m_nMacChnID == signal.GetMacChnID())
                {
                    float standard = Convert.ToSingle(DataGrid.Rows[i].Cells[2].Value);
                    if (standard == DemarcatingStandardValue)
                    {
                        // Relative deviation from the standard. For example, a value of 1010
                        // against 1000 gives 0.01, which passes when Precision is at least 0.01.
                        float percent = (measureValue - DemarcatingStandardValue) / (float)DemarcatingStandardValue;

                        // Picks one of two localized texts depending on whether the deviation is
                        // within Precision, and colours failures red.
                        string result = Math.Abs(percent) <= this.Precision ? ObdeVio.MultiLanguage.GetText(35535) : ObdeVio.MultiLanguage.GetText(35536);
                        DataGrid.Rows[i].Cells[3].Value = result;
                        if (Math.Abs(percent) > this.Precision)
                        {
                            this.DataGrid.Rows[i].Cells[3].Style.ForeColor = Color.Red;
                        }
                        else
                        {
                            this.DataGrid.Rows[i].Cells[3].Style.ForeColor = Color.Black;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets channel progress and state as well as the base buffers, so the next data event
        /// starts again from the first channel.
        /// </summary>
        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
            this.m_decmarcateStatus = null;
            m_currentChnIndex = -1;
            m_switchStandard = true;
        }
        #endregion
    }
}
