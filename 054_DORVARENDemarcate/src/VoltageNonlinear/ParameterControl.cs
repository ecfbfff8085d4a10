#if DEMARCATE_CONSOLE
#else
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DORVAREN.Demarcate.StrainNonlinear;
using DHLabEquipCtrLib;

namespace DORVAREN.Demarcate.VoltageNonlinear
{
    /// <summary>
    /// 波形参数控件
    /// </summary>
    internal partial class ParameterControl : ADemarcateParameterControl
    {
        private NonlinearParameter m_parameter;

        public ParameterControl()
        {
            InitializeComponent();
        }

        #region Method
        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            Enabled = DisplayMode;

            ReadParameterFromTemplate();

            //设置采样频率
            int sampleMode = DemarcateEnv.Instance.HardWare.GetSampleMode();
            float[] supportedFreqs = DemarcateEnv.Instance.HardWare.GetSampleFreqList(sampleMode);
            cbSampleFreq.Tag = supportedFreqs;      
            int index = -1;

            cbSampleFreq.Items.Clear();
            for( int i = 0; i < supportedFreqs.Length; i++)
            {
                float currentSampleFreq = supportedFreqs[i];

                if(currentSampleFreq < 1000)
                {
                    cbSampleFreq.Items.Add(currentSampleFreq.ToString());
                }
                else if (currentSampleFreq < 1000000)
                {
                    cbSampleFreq.Items.Add(currentSampleFreq / 1000.0f + "K");
                }
                else
                {
                    cbSampleFreq.Items.Add(currentSampleFreq / 1000000.0f + "M");
                }

                if (Math.Abs(currentSampleFreq - DemarcateEnv.Instance.HardWare.GetSampleFreq()) <= 0.00001)
                {
                    index = i;
                }
            }

            if (m_parameter != null && m_parameter.SampleFrequency > 0)
            {
                for (int i = 0; i < supportedFreqs.Length; i++)
                {
                    if (m_parameter.SampleFrequency == supportedFreqs[i])
                    {
                        index = i;
                        break;
                    }
                }
            }

            cbSampleFreq.SelectedIndex = index;

            //设置测量波形类型

            cbMeasureType.Items.Clear();
            cbMeasureType.Items.Add(ObdeVio.MultiLanguage.GetText(35467));
            cbMeasureType.SelectedIndex = 0;

            

            List<Channel.HardChannel> usefullHardChannels = DemarcateEnv.Instance.UsefullChannels(_mDemarcateItem.MeasureType);
            if (usefullHardChannels.Count < 1)
            {
                return;
            }

                                                
            BindCombobox(cbInputType, usefullHardChannels[0], EParameterID.PAM_HP_PGA);
            if (m_parameter != null && !string.IsNullOrEmpty(m_parameter.InputMode))
            {
                cbInputType.Text = m_parameter.InputMode;
            }

            BindCombobox(cbUpperFreqs, usefullHardChannels[0], EParameterID.PAM_UPPER_FREQ);
            if (m_parameter != null && !string.IsNullOrEmpty(m_parameter.UpperFreq))
            {
                cbUpperFreqs.Text = m_parameter.UpperFreq;
            }

            BindCombobox(cbScope, usefullHardChannels[0], EParameterID.PAM_VOLT_RANGE);
            if (m_parameter != null && !string.IsNullOrEmpty(m_parameter.Scope))
            {
                cbScope.Text = m_parameter.Scope;
            }

        }
        /// <summary>
        /// 下载
        /// </summary>
        public override void Download()
        {
            int machineId = 0;
            int channelId = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineId, out channelId);
            List<Channel.ShowParamInfo> paramInfo = DemarcateEnv.Instance.GetShowParamList(machineId, channelId, 2);
            
            DemarcateEnv.Instance.SysMainController.StopSample(false);
            float[] supportedFreqs = cbSampleFreq.Tag as float[];
            
            if (supportedFreqs.Length > 0 && cbSampleFreq.SelectedIndex >= 0)
            {
                float sampleFrequency = supportedFreqs[cbSampleFreq.SelectedIndex];
                DemarcateEnv.Instance.HardWare.ChangeSampleFreq(sampleFrequency);
            }

            ModifyParameter(cbInputType, EParameterID.PAM_HP_PGA, paramInfo);
            ModifyParameter(cbUpperFreqs, EParameterID.PAM_UPPER_FREQ, paramInfo);
            ModifyParameter(cbScope, EParameterID.PAM_VOLT_RANGE, paramInfo);


            DemarcateEnv.Instance.HardWare.SetupHardWare(SelectedChannel);
            OnParameterDownloaded(this, EventArgs.Empty);
            DemarcateEnv.Instance.SysMainController.ForceScopeSample();

            //读取并保存参数
            if (m_parameter == null)
            {
                m_parameter = new NonlinearParameter();
            }
            m_parameter.SampleFrequency = DemarcateEnv.Instance.HardWare.GetSampleFreq();
            m_parameter.SampleMode = (int)EHPSampleMode.HPSampleModeE;
            m_parameter.MeasureType = 0;
            m_parameter.InputMode = cbInputType.Text;
            m_parameter.UpperFreq = cbUpperFreqs.Text;
            m_parameter.Scope = cbScope.Text;

            DecmarcateParameterHelper.ReadParameter(machineId, DecmarcateItemName);
            DecmarcateParameterHelper.SaveParameter(machineId, DecmarcateItemName, m_parameter);

        }

        /// <summary>
        /// 从模板中读取参数
        /// </summary>
        private void ReadParameterFromTemplate()
        {
            int machineId = 0;
            int channelId = 0;
            DemarcateEnv.Instance.SysMainController.GetDefaultInstrumentInfo(out machineId,out channelId);

            System.Xml.XmlNode parameterNode
                = DecmarcateParameterHelper.ReadParameter(machineId, DecmarcateItemName);
            if (parameterNode != null)
            {
                m_parameter = new NonlinearParameter();
                m_parameter.FromXmlNode(parameterNode);
            }

        }

        private EventHandler<SelectedScopeChangedEventArgs> m_selectedScopeChangedHandler;

        private event EventHandler<SelectedScopeChangedEventArgs> m_SelectedScopeChanged
        {
            add
            {
                EventHandler<SelectedScopeChangedEventArgs> expected;
                EventHandler<SelectedScopeChangedEventArgs> current = m_selectedScopeChangedHandler;
                do
                {
                    expected = current;
                    EventHandler<SelectedScopeChangedEventArgs> combined = (EventHandler<SelectedScopeChangedEventArgs>)
                        Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref m_selectedScopeChangedHandler, combined, expected);
                } while (current != expected);
            }
            remove
            {
                EventHandler<SelectedScopeChangedEventArgs> expected;
                EventHandler<SelectedScopeChangedEventArgs> current = m_selectedScopeChangedHandler;
                do
                {
                    expected = current;
                    EventHandler<SelectedScopeChangedEventArgs> removed = (EventHandler<SelectedScopeChangedEventArgs>)Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref m_selectedScopeChangedHandler, removed, expected);
                }
                while (current != expected);
            }
        }

        /// <summary>
        /// 选择档位变化时触发
        /// </summary>
        public event EventHandler<SelectedScopeChangedEventArgs> SelectedScopeChanged
        {
            add
            {
                m_SelectedScopeChanged += value;
            }
            remove
            {
                m_SelectedScopeChanged -= value;
            }
        }

        /// <summary>
        /// 选择档位变化时处理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectedScopeChanged(object sender, EventArgs e)
        {
            if (m_selectedScopeChangedHandler == null)
            {
                return;
            }

            if (cbScope.SelectedIndex < 0)
            {
                return;
            }
            int value = Convert.ToInt32(cbScope.Text);
            SelectedScopeChangedEventArgs ex = new SelectedScopeChangedEventArgs();
            ex.Scope = value;
            m_selectedScopeChangedHandler(this, ex);
        }

        /// <summary>
        /// 参数设置值变化时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            OnParameterChanged(this, e);

            if (sender.Equals(cbScope))
            {
                OnSelectedScopeChanged(this, EventArgs.Empty);
            }
        }

        #endregion Method

        #region Properties
        /// <summary>
        /// 硬件参数
        /// </summary>
        public override ADemarcateDeviceParameter Parameter
        {
            get
            {
                return m_parameter;
            }
        }

        #endregion Properties




    }
}
#endif
