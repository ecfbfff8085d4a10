#if DEMARCATE_CONSOLE
#else

using System;
using System.IO;

namespace DORVAREN.Demarcate.LowerFilter
{
    /// <summary>
    /// 下限通批量标定事件处理器
    /// </summary>
    internal class LowerFilteBatchEventHandler : ALowerFilterEventHandler
    {

        #region method

        /// <summary>
        /// 数据变化事件处理器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnSignalDataChanged(object sender, Algorithm.DataChangedEventArgs e)
        {
            if (!IsLegalSignal(e.datachangesignal))
            {
                return;
            }




            ResetSignalBuffer(e.datachangesignal);
            int machineId = e.datachangesignal.GetMachineID();
            int channelId = e.datachangesignal.GetMacChnID();

            if (m_decmarcateStatus == null || (m_decmarcateStatus.Completed &&
                m_completedChnCount == m_selectedSignals.Count))
            {

                //到达末尾
                if (m_upperFreqIndex >= Template.Count - 1)
                {
                    //标定完成
                    OnDemarcated(EventArgs.Empty);
                    Reset();
                    return;
                }
                else
                {
                    if (m_decmarcateStatus == null)
                    {
                        ClearDataBuffer();
                    }
                    m_upperFreqIndex++;

                    m_decmarcateStatus = new LowerFilterStatus(Template[m_upperFreqIndex]);
                    m_completedChnCount = 0;
                    SwitchUpperFrequency(m_decmarcateStatus.UpperFrequence);
                    DemarcatingStandardValue = m_decmarcateStatus.ReadInputFrequence();
                    MarkDemarcating(machineId, channelId, true);

                    SwitchSource(machineId, channelId, DemarcatingStandardValue);

                    e.datachangesignal.GetDataBuffer().Reset();
                }

            }

            //完成当前输入频率
            if (!m_decmarcateStatus.Completed && m_completedChnCount >= SelectedChannel.Count)
            {
                DemarcatingStandardValue = m_decmarcateStatus.ReadInputFrequence();
                MarkDemarcating(machineId, channelId, true);
                SwitchSource(machineId, channelId, DemarcatingStandardValue);
                e.datachangesignal.GetDataBuffer().Reset();
                m_completedChnCount = 0;
            }

            SaveMeasureValue(e.datachangesignal);


        }

        /// <summary>
        /// 读取文件名
        /// </summary>
        /// <returns></returns>
        protected override string ReadTestName()
        {
            string path = DataStorageFolder + m_decmarcateStatus.UpperFrequence + @"\";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            string condition = string.Format("{0}(*.dhproj", DemarcatingStandardValue);
            string[] files = Directory.GetFiles(path, condition);
            return path + string.Format("{0}({1}).dhproj", DemarcatingStandardValue, files.Length + 1);
        }

        /// <summary>
        /// 填充网格
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="measureValue"></param>
        protected override void FillGrid(Algorithm.Signal signal, float measureValue)
        {
            base.FillGrid(signal, measureValue);
            m_completedChnCount++;
        }


        #endregion
    }

}
#endif
