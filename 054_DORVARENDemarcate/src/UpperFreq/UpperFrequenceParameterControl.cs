/*
 * Parameter panel for the upper-frequency demarcation item. Initialize fills the sample-frequency,
 * measure-type, input-type and scope drop-downs from the hardware and preselects values from the
 * instrument's saved parameter record. Download pushes the selection to the hardware and saves it
 * back. The float array of offered frequencies is kept in cbSampleFreq.Tag, so Initialize must run
 * before Download or the selection handler, which both map the selected index back to a frequency
 * through it. m_parameter carries the saved values between these steps and is what Parameter
 * exposes. Every drop-down change raises the base parameter-changed notification, and frequency
 * changes also raise SampleFrequenceChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObdeVio;
using System.Xml;
using Channel;

namespace DORVAREN.Demarcate.UpperFreq
{
    /// <summary>
    /// 高频上限的测试参数
    /// </summary>
    partial class UpperFrequenceParameterControl : ADemarcateParameterControl
    {
        #region Constructor
        public UpperFrequenceParameterControl()
        {
            InitializeComponent();
        }

        public override void Initialize()
        {
            this.Enabled = this.DisplayMode;
            // Loads m_parameter first because the frequency, input-type and scope preselection
            // below all fall back to its saved values.
            ReadParameterFromTemplate();
            // 初始化采样频率
            int curSamMode = DemarcateEnv.Instance.HardWare.GetSampleMode();
            float[] sampleFreqs = DemarcateEnv.Instance.HardWare.GetSampleFreqList(curSamMode);
            // Stored so Download and OnSelectedIndexChanged can turn SelectedIndex back into the
            // exact float instead of parsing the formatted label.
            cbSampleFreq.Tag = sampleFreqs;
            int freqIndex = -1;
            cbSampleFreq.Items.Clear();
            float curFreq = 0.0f;
            for (int i = 0; i < sampleFreqs.Length; i++)
            {
                curFreq = sampleFreqs[i];
                // Labels are scaled for display: 500 shows as "500", 2000 as "2K" and 2000000 as
                // "2M". The item order and indexes stay identical to sampleFreqs.
                if (curFreq < 1000.0f)
                {
                    this.cbSampleFreq.Items.Add(curFreq.ToString()); // 只有保留位相同时才可以比较
                }
                else if (curFreq < 1000000.0f)
                {
                    this.cbSampleFreq.Items.Add(string.Format("{0}K", curFreq / 1000));
                }
                else
                {
                    this.cbSampleFreq.Items.Add(string.Format("{0}M", curFreq / 1000000));
                }
                // Preselects the frequency the hardware is currently using; a saved frequency
                // below can override this choice.
                if (curFreq == DemarcateEnv.Instance.HardWare.GetSampleFreq())
                {
                    freqIndex = i; // 当前频率
                }
            }
            // A saved frequency wins when it is positive and exactly equals one of the offered
            // values. Otherwise the hardware's current frequency stays selected, or freqIndex
            // stays -1 when neither matches.
            if (m_parameter != null && m_parameter.SampleFrequency > 0)
            {
                for (int i = 0; i < sampleFreqs.Length; i++)
                {
                    if (m_parameter.SampleFrequency == sampleFreqs[i])
                    {
                        freqIndex = i;
                        break;
                    }
                }
            }
            // When freqIndex is not -1, this selection fires OnSelectedIndexChanged, so
            // SampleFrequenceChanged listeners also hear about the initial choice.
            cbSampleFreq.SelectedIndex = freqIndex;
            // 按高频上限只有一项采集类型
            cbMeasureType.Items.Clear();
            cbMeasureType.Items.Add(MultiLanguage.GetText(35467)); 
            cbMeasureType.SelectedIndex = 0;

            List<HardChannel> hardChannels = DemarcateEnv.Instance.UsefullChannels(0);
            // With no usable channel the method stops here, and the input-type and scope
            // drop-downs stay empty.
            if (hardChannels.Count < 1)
            {
                return;
            }
            // Both lists are bound from the first usable channel only; a saved text, if present,
            // is then assigned over the bound default.
            BindCombobox(cbInputType, hardChannels[0], 12);
            if (m_parameter != null && !string.IsNullOrEmpty(m_parameter.InputMode))
            {
                cbInputType.Text = m_parameter.InputMode;
            }

            BindCombobox(cbScope, hardChannels[0], 90);
            if (m_parameter != null && !string.IsNullOrEmpty(m_parameter.Scope))
            {
                cbScope.Text = m_parameter.Scope;
            }
        }

        #endregion

        #region Fields
        private UpperFrequenceParameter m_parameter;
        #endregion

        #region Method of ADemarcateParameterControl
        /// <summary>
        /// 下载测试参数到硬件
        /// </summary>
        public override void Download()
        {
            int instrumentID;
            int interfaceID;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out instrumentID,out  interfaceID);
            // The show-parameter list is fetched once and passed to both ModifyParameter calls
            // below.
            List<ShowParamInfo> showParams = DemarcateEnv.Instance.GetShowParamList(instrumentID, interfaceID, 2);
            //停止采样
            DemarcateEnv.Instance.SysMainController.StopSample(false);
            // 修改采样频率
            float[] sampleFreqs = cbSampleFreq.Tag as float[];
            // The frequency is changed only when a selection exists; sampling was already stopped
            // just above, before any hardware change.
            if (sampleFreqs.Length > 0 && cbSampleFreq.SelectedIndex >= 0)
            {
                float curFreq = sampleFreqs[cbSampleFreq.SelectedIndex];
                DemarcateEnv.Instance.HardWare.ChangeSampleFreq(curFreq);
            }
            // 参数修改
            ModifyParameter(cbInputType, 12, showParams);
            ModifyParameter(cbScope, 90, showParams);
            //apply changed param
            DemarcateEnv.Instance.HardWare.SetupHardWare(SelectedChannel);
            // Listeners are notified after the hardware setup and before a scope sample is forced.
            OnParameterDownloaded(this, EventArgs.Empty);
            DemarcateEnv.Instance.SysMainController.ForceScopeSample();

            // 更新测试参数对象
            if (m_parameter == null)
            {
                m_parameter = new UpperFrequenceParameter();
            }
            // The frequency is read back from the hardware rather than taken from the drop-down,
            // so the saved value is whatever the hardware reports after ChangeSampleFreq.
            m_parameter.SampleFrequency = DemarcateEnv.Instance.HardWare.GetSampleFreq();
            // Mode 2 is the same value passed to GetShowParamList above, and measure type 0 is the
            // index of the single measure-type entry.
            m_parameter.SampleMode = 2;
            m_parameter.MeasureType = 0; // 原始
            m_parameter.InputMode = this.cbInputType.Text;
            m_parameter.Scope = cbScope.Text;

            // 保存测试参数
            DecmarcateParameterHelper.ReadParameter(instrumentID, DecmarcateItemName);
            // Saved under the same instrument and item name that ReadParameterFromTemplate reads,
            // so the next Initialize preselects these values.
            DecmarcateParameterHelper.SaveParameter(instrumentID, DecmarcateItemName, m_parameter);
        }

        /// <summary>
        /// 高频上限的测试参数
        /// </summary>
        public override ADemarcateDeviceParameter Parameter
        {
            // Null until Initialize found a saved record or Download has run.
            get { return m_parameter; }
        }

        #endregion

        #region Member method
        /// <summary>
        /// 初始化控件参数
        /// </summary>
        void ReadParameterFromTemplate()
        {
            int instrumentID;
            int interfaceID;
            DemarcateEnv.Instance.SysMainController.GetDefaultInstrumentInfo(out instrumentID,out interfaceID);
            // When no record exists, m_parameter is left as it was, so an earlier value survives a
            // re-initialize.
            XmlNode paramNode = DecmarcateParameterHelper.ReadParameter(instrumentID, DecmarcateItemName);
            if (paramNode != null)
            {
                m_parameter = new UpperFrequenceParameter();
                m_parameter.FromXmlNode(paramNode);
            }
        }
        #endregion

        #region Control event handler
        /// <summary>
        /// 选择改变
        /// </summary>
        void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            OnParameterChanged(sender, e);
            // All four drop-downs share this handler. Only the frequency list raises the extra
            // event, which carries the float taken from the array in Tag.
            if (sender.Equals(cbSampleFreq)) 
            {
                if (SampleFrequenceChanged != null)
                {
                    StrainNonlinear.SelectedSampleFrequenceChangedEventArgs se = new StrainNonlinear.SelectedSampleFrequenceChangedEventArgs();
                    float[] sampleFreqs = cbSampleFreq.Tag as float[];
                    se.SampleFrequence = sampleFreqs[cbSampleFreq.SelectedIndex];
                    SampleFrequenceChanged(this, se);
                }
            }
        }

        /// <summary>
        /// Raised with the chosen frequency whenever the frequency selection changes and a listener
        /// is attached.
        /// </summary>
        public event EventHandler<StrainNonlinear.SelectedSampleFrequenceChangedEventArgs> SampleFrequenceChanged;
        #endregion

    }
}
