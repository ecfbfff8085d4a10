/*
 * Shared steps for frequency-response demarcation: switching the signal source to a test
 * frequency, collecting samples per signal until enough whole periods have arrived, reducing them
 * to one deviation value and passing it to a grid displayer. Subclasses drive the sequence from
 * data events, calling SwitchUpperFrequence when a range starts, SwitchSource before each test
 * frequency and SaveMeasureValue on every event, which calls FillGrid once a batch is complete.
 * SwitchSource and ReadTestName need the template's extend parameter to be a
 * FreqResponseExtendParameter. m_demarcateStatus is shared with subclasses and is dropped together
 * with the data buffers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Algorithm;
using Channel;

namespace DORVAREN.Demarcate.FreqResponse
{

    /// <summary>
    /// 频率响应标定算法基类
    /// </summary>
    abstract class AFrequencyResponseEventHandler : AIntVoltageDemarcateEventHandler
    {
        private DecmarcateTemplate<string, int> m_template = new DecmarcateTemplate<string, int>();
        /// <summary>
        /// Must be assigned before data arrive, because SwitchSource, FillGrid and ClearDataBuffer
        /// use it without a null check.
        /// </summary>
        private GridDisplayer m_gridDisplayer;

        /// <summary>
        /// 当前标定状态
        /// </summary>
        protected FreqResponseStatus m_demarcateStatus;

        /// <summary>
        /// 切换信号源
        /// </summary>
        /// <param name="machineId">测试仪器ID</param>
        /// <param name="channelId">测试通道号</param>
        /// <param name="measureValue">测量值</param>
        protected void SwitchSource(int machineId, int channelId, float measureValue)
        {
            // Without a frequency-response extend parameter the source is left untouched and the
            // buffers are not reset.
            FreqResponseExtendParameter extendParameter = DemarcateTemplate.ExtendParameter as FreqResponseExtendParameter;
            if (extendParameter == null)
            {
                return;
            }

            // Non-Agilent sources get a strain-source value from InputVoltage. The Agilent path
            // emits an AC wave at measureValue with amplitude InputVoltage / 1000, so 5000 becomes
            // 5.0, and the value the instrument reports back is stored on the grid as
            // RevisoryVoltage.
            if (SignalSourceHelper.GetSignalSourceType() != SignalSourceType.Agilent)
            {
                IsInnerVoltage = false;
                SwitchStrainSourceValue(machineId, channelId, extendParameter.InputVoltage);
            }
            else
            {
                float realValue = 0f;
                SwitchAglient(AgilentWaveType.AC, measureValue, extendParameter.InputVoltage / 1000f, out realValue);
                if (DemarcateEnv.ShowPromptMessage)
                {
                    MessageBox.Show(ObdeVio.MultiLanguage.GetText(35486) + realValue.ToString());
                }
                m_gridDisplayer.RevisoryVoltage = realValue;
            }

            // Clearing the buffers after the switch drops samples recorded under the old source
            // setting; the caller then blocks for one second.
            ResetSignalDataBuffer();
            Thread.Sleep(1000);
        }
        
        /// <summary>
        /// 读取当前标定过程的名称
        /// 它用于保存标定数据到文件
        /// </summary>
        /// <returns>名称</returns>
        protected override string ReadTestName()
        {
            FreqResponseExtendParameter extendParameter = DemarcateTemplate.ExtendParameter as FreqResponseExtendParameter;
            if (extendParameter == null)
            {
                return string.Empty;
            }
            // Names are numbered per input voltage: with InputVoltage 5000 and two existing
            // subfolders the result is DataStorageFolder + "5000\3\3.dhproj". Only the voltage
            // folder is created here, not the numbered subfolder.
            string folderName = DataStorageFolder + extendParameter.InputVoltage + "\\";
            if (!Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
            }
            string [] fileCollection= Directory.GetDirectories(folderName);

            return  folderName + string.Format("{0}\\{0}.dhproj", fileCollection.Length + 1);
        }

        /// <summary>
        /// 保存测量值
        /// </summary>
        /// <param name="signal">测量值信号</param>
        protected void SaveMeasureValue(Signal signal)
        {
            // Samples are buffered per serial number; a signal with no buffer entry is ignored.
            PrepairDataBuffer(signal);
            string serialNumber = signal.GetSerialNumber();
            if (!m_DataBuffer.ContainsKey(serialNumber))
            {
                return;
            }

            //一批数据计算均方根
            float sampleFrequency = DemarcateEnv.Instance.HardWare.GetSampleFreq();
            // Batch length is whole periods of the test frequency times the averaging count: 1000
            // Hz sampling, a 50 Hz standard and AverageBatch 4 give 20 * 4 = 80 samples. The cast
            // truncates, so 1000 / 300 counts as 3 samples per period.
            int batchCount = (int)(sampleFrequency / DemarcatingStandardValue) * CurrentDemarcateItem.AverageBatch;
            MeasureValueBuffer buffer = m_DataBuffer[serialNumber];
            if (buffer.MeasureCount >= batchCount)
            {
                float[] batchValues = new float[batchCount];

                // Only the newest batchCount samples are used; older samples in the buffer are
                // skipped.
                int startIndex = buffer.MeasureValues.Count - batchCount;
                Array.Copy(buffer.MeasureValues.ToArray(), startIndex, batchValues, 0, batchCount);

                // With prompts enabled the batch is also written, one value per line, to a fixed
                // file that is replaced each time.
                if (DemarcateEnv.ShowPromptMessage)
                {
                    if (File.Exists("c:\\data.txt"))
                    {
                        File.Delete("c:\\data.txt");
                    }
                    using (StreamWriter writer = new StreamWriter("c:\\data.txt", true))
                    {
                        for (int i = 0; i < batchCount; i++)
                        {
                            writer.WriteLine(batchValues[i].ToString());
                        }
                        writer.Close();
                    }
                }

                //计算均方根
                //1. 计算平均值
                float measureValue = 0f;
                for (int i = 0; i < batchCount; i++)
                {
                    measureValue += batchValues[i];
                }
                measureValue =  measureValue / batchCount;
                //2. 计算 均方差
                float meanSquare = 0f;
                for (int i = 0; i < batchCount; i++)
                {
                    float value = batchValues[i] - measureValue;
                    meanSquare += value * value;
                }
                meanSquare = meanSquare / batchCount;
                meanSquare =(float)Math.Sqrt( meanSquare);

                FillGrid(signal, meanSquare);
                // Removing the entry makes the next batch start from fresh samples.
                m_DataBuffer.Remove(serialNumber);
            }
        }

        /// <summary>
        /// 设置标定信号及显示方式
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="measureValue"></param>
        protected virtual void FillGrid(Signal signal, float measureValue)
        {
            if (m_demarcateStatus == null)
            {
                return;
            }
            m_gridDisplayer.DemarcatingScope = m_demarcateStatus.UpperFrequence;
            m_gridDisplayer.DemarcatingStandard = DemarcatingStandardValue;
            m_gridDisplayer.FillGrid(signal, measureValue);
        }
        
        /// <summary>
        /// 频响对象
        /// </summary>
        public GridDisplayer GridDisplayer
        {
            get
            {
                return m_gridDisplayer;
            }
            set
            {
                m_gridDisplayer = value;
            }
        }

        /// <summary>
        /// 清理网格
        /// </summary>
        /// <param name="machineId"></param>
        /// <param name="channelId"></param>
        /// <param name="upperFreq"></param>
        public void ClearGrid(int machineId, int channelId, string upperFreq)
        {
            // Only the two known displayer kinds are cleared; any other displayer, or none, is
            // left as it is.
            if (this.GridDisplayer is HorizontalGridDisplayer)
            {
                HorizontalGridDisplayer grid = this.GridDisplayer as HorizontalGridDisplayer;
                grid.ClearGrid(machineId, channelId, upperFreq);
            }
            else
            {
                VerticalGridDisplayer grid = this.GridDisplayer as VerticalGridDisplayer;
                if (grid != null)
                {
                    grid.ClearGrid(machineId, channelId, upperFreq);
                }
            }
        }

        /// <summary>
        /// 清空数据缓存
        /// </summary>
        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();

            this.GridDisplayer.ClearBuffer();
            // A null status makes the single-channel subclass restart its sequence on the next
            // data event.
            m_demarcateStatus = null;
        }

        /// <summary>
        /// 切换当前的上限
        /// </summary>
        /// <param name="upperFrequence"></param>
        protected void SwitchUpperFrequence(string upperFrequence)
        {
            // Sampling stops and the position and sample buffers are cleared, parameter 10 is
            // written to the selected channels, and the mode hook runs. Sampling then restarts and
            // each selected signal's buffer is reset, so only data taken after the change are
            // kept.
            int machineId = 0;
            int channelId = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineId, out channelId);
            List<ShowParamInfo> showParamList = DemarcateEnv.Instance.GetShowParamList(machineId, channelId, 2);
            DemarcateEnv.Instance.SysMainController.StopSample(false);

            m_DataPos.Clear();
            m_DataBuffer.Clear();
            
            bool isNeedHardSet = false;

            // IsNeedHardSet comes from the first show parameter with ID 10 and stays false if none
            // is listed.
            foreach (ShowParamInfo param in showParamList)
            {
                if (param.ShowParamID == 10)
                {
                    isNeedHardSet = param.IsNeedHardSet;
                    break;
                }
            }
            DemarcateEnv.Instance.HardWare.ModifyParam(SelectedChannel, 10, upperFrequence
                , isNeedHardSet, true);
            SwitchDemarcateMode();
            StartSample();

            foreach (string key in m_selectedSignals.Keys)
            {
                m_selectedSignals[key].GetDataBuffer().Reset();
            }
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Hook that runs while sampling is stopped, before StartSample; empty by default.
        /// </summary>
        protected virtual void SwitchDemarcateMode()
        { }

        /// <summary>
        /// 标定模板
        /// </summary>
        public DecmarcateTemplate<string, int> DemarcateTemplate
        {
            get
            {
                return m_template;
            }
            set
            {
                m_template = value;
            }
        }
    }
}
