#if DEMARCATE_CONSOLE
#else

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using DHLabEquipCtrLib;



namespace DORVAREN.Demarcate.LowerFilter
{
    /// <summary>
    /// 下限通标定方式事件处理器
    /// </summary>
    internal  abstract class ALowerFilterEventHandler : AIntVoltageDemarcateEventHandler
    {
        #region property
        /// <summary>
        /// 多用表测量值
        /// </summary>
        private float _multimeterMonitorValue;

        protected int m_completedChnCount;


        /// <summary>
        /// 标定状态
        /// </summary>
        protected LowerFilterStatus m_decmarcateStatus;


        /// <summary>
        /// 上限频率列表
        /// </summary>
        private List<MeasureRange<string, int>> m_templates;


        /// <summary>
        /// 模板参数
        /// </summary>
        private FilterTemplateExtendParameter m_extendParameter;

        #endregion property


        #region Method

        /// <summary>
        /// 清空标定结果
        /// </summary>
        public override void ClearGrid()
        {
            for (int row = 0; row < DataGrid.Rows.Count; row++)
            {
                DataGrid.Rows[row].Cells[5].Value = string.Empty;
                DataGrid.Rows[row].Cells[6].Value = string.Empty;
                DataGrid.Rows[row].Cells[7].Value = string.Empty;
            }
        }

        /// <summary>
        /// 切换信号源
        /// </summary>
        /// <param name="machineId"></param>
        /// <param name="channelId"></param>
        /// <param name="measureValue">标定频率（Hz）</param>
        protected void SwitchSource(int machineId, int channelId, float measureValue)
        {
            //根据输入频率设置采样频率以提高采样精度
            int precisionPairIndex = ExtendParameter.Precisions.FindIndex
                (x => ((x.InputFrequency == (int)measureValue) && (x.UpperFrequency.Equals(m_decmarcateStatus.UpperFrequence))));
            if (precisionPairIndex != -1)
            {
                float sampleFrequency = ExtendParameter.Precisions[precisionPairIndex].SampleFrequency;
                StopSample();
                //设置采样频率
                DemarcateEnv.Instance.HardWare.ChangeSampleFreq(sampleFrequency);
                DemarcateEnv.Instance.HardWare.SetupHardWare(SelectedChannel);

                StartSample();
            }

            if (SignalSourceHelper.GetSignalSourceType() != SignalSourceType.Agilent)
            {
                IsInnerVoltage = false;
                SwitchStrainSourceValue(machineId, channelId, m_extendParameter.InputVoltage);
            }

            float readValue = 0.0f;


            SwitchAglient(AgilentWaveType.AC, measureValue, m_extendParameter.InputVoltage / 1000.0f, out readValue);
            _multimeterMonitorValue = readValue;
            ResetSignalDataBuffer();
            System.Threading.Thread.Sleep(1000);
        }

        /// <summary>
        /// 多用表测量值
        /// </summary>
        public float MultimeterMonitorValue
        {
            get
            {
                return _multimeterMonitorValue;
            }
            set
            {
                _multimeterMonitorValue = value;
            }
        }

        /// <summary>
        /// 切换上限频率
        /// </summary>
        /// <param name="upperFrequency"></param>
        protected void SwitchUpperFrequency(string upperFrequency)
        {

            int machineId = 0;
            int channelId = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineId, out channelId);
            //从采集卡参数中读取上限频率参数ID
            List<Channel.ShowParamInfo> lists = DemarcateEnv.Instance.GetShowParamList(machineId, channelId, 2);

            StopSample();
            m_DataPos.Clear();
            m_DataBuffer.Clear();
            bool isUpperFrequencyNeedHardSet = false;
            foreach(Channel.ShowParamInfo paramInfo in lists)
            {
                if (paramInfo.ShowParamID == EParameterID.PAM_UPPER_FREQ)
                {
                    isUpperFrequencyNeedHardSet = paramInfo.IsNeedHardSet;
                    break;
                }
            }
            //设置上限频率
            DemarcateEnv.Instance.HardWare.ModifyParam(SelectedChannel, EParameterID.PAM_UPPER_FREQ, 
                upperFrequency, isUpperFrequencyNeedHardSet, true);
            StartSample();

            foreach (Algorithm.Signal signal in m_selectedSignals.Values)
            {
                signal.GetDataBuffer().Reset();
            }
            //切换频率需要时间
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>
        /// 第一次标定值标记map
        /// </summary>
        protected Dictionary<string, float> m_firstValue = new Dictionary<string, float>();

        /// <summary>
        /// 上限频率
        /// </summary>
        protected int m_upperFreqIndex = -1;

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="signal"></param>
        protected void SaveMeasureValue(Algorithm.Signal signal)
        {
            PrepairDataBuffer(signal);
            string key = signal.GetSerialNumber();
            if (!m_DataBuffer.ContainsKey(key))
            {
                return;
            }

            MeasureValueBuffer valueBuffer = m_DataBuffer[key];
            //采集均值数量与1个sample的点数量一致
            int valueNumber = (int)(SampleFrequence / DemarcatingStandardValue) * CurrentDemarcateItem.AverageBatch;

            if (valueBuffer.MeasureCount >= valueNumber)
            {
                float[] data = new float[valueNumber];
                int len = valueBuffer.MeasureValues.Count - valueNumber;
                Array.Copy(valueBuffer.MeasureValues.ToArray(), len, data, 0, valueNumber);

                //求采样值是否符合预期
                float average = 0.0f;
                Trace.WriteLine(signal.GetSerialNumber());
                for (int index = 0; index < valueNumber; index++)
                {
                    average += data[index];
                    Trace.Write(string.Format("{0:F2}\t", data[index]));
                }
                Trace.WriteLine("");

                average /= valueNumber;

                //求均方根
                float deviation = 0.0f;
                for (int index = 0; index < valueNumber; index++)
                {
                    float tempDeviation = data[index] - average;
                    deviation += tempDeviation * tempDeviation;
                }
                deviation /= valueNumber;

                deviation = (float)Math.Sqrt((double)deviation);
                FillGrid(signal, deviation);
                m_DataBuffer.Remove(key);
            }
        }

        /// <summary>
        /// 填充网格
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="measureValue"></param>
        protected virtual void FillGrid(Algorithm.Signal signal, float measureValue)
        {
            if (m_decmarcateStatus == null)
            {
                return;
            }
            //设置第一次标定值
            string channelKey = signal.GetSerialNumber();
            bool written = (!m_firstValue.ContainsKey(channelKey));

            if (!m_firstValue.ContainsKey(channelKey))
            {
                double theroyValue = System.Math.Round((double)measureValue, ExtendParameter.ResultPrecision);
                double multimeterValue = System.Math.Round((double)MultimeterMonitorValue, ExtendParameter.ResultPrecision);
                double valueDb = -20.0 * System.Math.Log10(theroyValue / multimeterValue);
                m_firstValue.Add(channelKey, (float)valueDb);
            }

            for (int index = 0; index < DataGrid.Rows.Count; index++)
            {
                Channel.Channel_Key key = DataGrid.Rows[index].Tag as Channel.Channel_Key;
                if (key == null)
                {
                    continue;
                }

                //如果通道匹配，
                if (key.m_nMachineID == signal.GetMachineID() && key.m_nMacChnID == signal.GetMacChnID())
                {
                    DataGridViewRow row = DataGrid.Rows[index];

                    //上限频率列
                    string currentUpperFrequency = (string)row.Cells[1].Value;

                    //输入频率列
                    string inputFrequency = (string)row.Cells[2].Value;

                    inputFrequency = inputFrequency.ToUpper();
                    int value = (int)DemarcateEnv.Instance.FromFreqString(inputFrequency);
                    if (value == DemarcatingStandardValue &&
                        currentUpperFrequency.Equals(m_decmarcateStatus.UpperFrequence))
                    {
                        string precisionFormat = "{0:F" + ExtendParameter.ResultPrecision + "}";
                        string errorPrecisionFormat = "{0:F" + ExtendParameter.ErrorPrecision + "}";
                        row.Cells[5].Value = string.Format(precisionFormat, measureValue);

                        //需要两个值只有的差值
                        if (!written && m_firstValue.ContainsKey(channelKey))
                        {
                            float totalErrorValueDb = m_firstValue[channelKey];
                            double theroyValue = System.Math.Round((double)measureValue, ExtendParameter.ResultPrecision);
                            double multimeterValue = System.Math.Round((double)MultimeterMonitorValue, ExtendParameter.ResultPrecision);
                            float valueDb = -20.0f * (float)System.Math.Log10(theroyValue / multimeterValue) - totalErrorValueDb;
                            row.Cells[6].Value = string.Format(errorPrecisionFormat, valueDb);

                            PrecisionPair pair = ExtendParameter.ReadPrecision(value, currentUpperFrequency);
                            if (pair == null || pair.Check(valueDb))
                            {
                                row.Cells[7].Value = ObdeVio.MultiLanguage.GetText(35311);
                                row.Cells[7].Style.ForeColor = System.Drawing.Color.Black;
                                row.Cells[6].Style.ForeColor = System.Drawing.Color.Black;
                            }
                            else
                            {
                                row.Cells[7].Value = ObdeVio.MultiLanguage.GetText(35312);
                                row.Cells[7].Style.ForeColor = System.Drawing.Color.Red;
                                row.Cells[6].Style.ForeColor = System.Drawing.Color.Red;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 标记已经标定
        /// </summary>
        /// <param name="rowIndex"></param>
        protected void MarkDemarcated(int rowIndex)
        {
            for (int colIndex = 0; colIndex < DataGrid.Columns.Count; colIndex++)
            {
                DataGrid.Rows[rowIndex].Cells[colIndex].Style.BackColor = System.Drawing.Color.White;
            }
        }

        /// <summary>
        /// 模式标定
        /// </summary>
        /// <param name="machineId"></param>
        /// <param name="channelId"></param>
        /// <param name="isBatch"></param>
        protected virtual void MarkDemarcating(int machineId, int channelId, bool isBatch)
        {
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                Channel.Channel_Key key = DataGrid.Rows[i].Tag as Channel.Channel_Key;
                if (key == null)
                {
                    MarkDemarcated(i);
                    continue;
                }

                if (key.m_nMachineID != machineId || key.m_nMacChnID != channelId)
                {
                    if (!isBatch)
                    {
                        MarkDemarcated(i);
                        continue;
                    }
                }

                DataGridViewRow row = DataGrid.Rows[i];

                //上限频率列
                string currentUpperFrequency = (string)row.Cells[1].Value;

                //输入频率列
                string inputFrequency = (string)row.Cells[2].Value;

                inputFrequency = inputFrequency.ToUpper();
                int value = (int)DemarcateEnv.Instance.FromFreqString(inputFrequency);
                if (value != DemarcatingStandardValue ||
                    !currentUpperFrequency.Equals(m_decmarcateStatus.UpperFrequence))
                {
                    MarkDemarcated(i);
                }
                else
                {
                    row.Cells[2].Style.BackColor = row.Cells[5].Style.BackColor =
                    row.Cells[7].Style.BackColor = row.Cells[6].Style.BackColor =
                        System.Drawing.Color.Yellow;
                    if (!isBatch)
                    {
                        if (!row.Displayed)
                        {
                           DataGrid.Invoke(new SetRowIndexHandler(SetGridRowIndex), new object[] { row.Index });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 清空数据缓存
        /// </summary>
        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
            
            //清空
            m_upperFreqIndex = -1;
            m_firstValue.Clear();
            m_decmarcateStatus = null;
            m_completedChnCount = 0;
        }

       /// <summary>
        /// 模板
       /// </summary>
        public List<MeasureRange<string, int>> Template
        {
            protected get
            {
                return m_templates;
            }
            set
            {
                m_templates = value;
            }
        }

        /// <summary>
        /// 扩展参数
        /// </summary>
        public FilterTemplateExtendParameter ExtendParameter
        {
            protected get
            {
                return m_extendParameter;
            }
            set
            {
                m_extendParameter = value;
            }
        }

        /// <summary>
        /// 采样频率
        /// </summary>
        public float SampleFrequence
        {
            protected get
            {
                return m_SampleFreq;
            }
            set
            {
                m_SampleFreq = value;
            }
        }

        /// <summary>
        /// 处理数据
        /// </summary>
        private Algorithm.ProcessData processdata = new Algorithm.ProcessData();

        /// <summary>
        /// 采样频率
        /// </summary>
        private float m_SampleFreq = 1000.0f;

        #endregion Method
    }
}
#endif
