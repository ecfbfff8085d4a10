/*
 * Lets the user pick a reference and a calibrated channel, a sensor for each, a sample rate and,
 * when channel signal sources are in use, a signal-source channel, and writes those picks into the
 * inherited _mDemarcateItem. Initialize fills the lists first and then InitComboBox restores the
 * saved picks, falling back to defaults; the SelectedIndexChanged handlers copy each later change
 * into the item and raise OnParameterChanged. Each combo's Tag holds a list kept in step with its
 * items, so handlers turn a selected index back into a channel key, sensor or rate. Download
 * rejects equal channel picks, applies the rate, pushes sensor type, unit, output type,
 * sensitivity and range to the hardware channels, restarts sampling and saves the item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DORVAREN.Demarcate.Sensor.Model;
using ParamCommonControl;
using System.Xml;
using Common;
using Channel;
using Algorithm;
using ObdeVio;

namespace DORVAREN.Demarcate.SensorValueLinear
{
    public partial class MagLinearControl: ADemarcateParameterControl
    {
        /// <summary>
        /// Channel keys in the same order as the items of both channel combos;
        /// UpdateDemarcateChannel clears and refills it, and the same list instance is the Tag of
        /// both combos.
        /// </summary>
        List<Channel_Key> m_SelectedSignal = new List<Channel_Key>();
        /// <summary>
        /// Exposes the live list, so callers see it change whenever the channel lists are rebuilt.
        /// </summary>
        public List<Channel_Key> SelectedSignal
        {
            get { return m_SelectedSignal; }
        }

        /// <summary>
        /// Rereads the sensor XML on every get, so each call returns a new list, in file order.
        /// </summary>
        public List<MainSensorParam> SelectedSensor
        {
            get {
                List<MainSensorParam> lstmainSensors = GetSensorsFromXml();
                return lstmainSensors;
            }
        }
     
        /// <summary>
        /// Only builds the designer controls; the lists stay empty until Initialize runs.
        /// </summary>
        public MagLinearControl()
        {
            this.InitializeComponent();

        }

        /// <summary>
        /// 计算传感器量程电压
        /// </summary>
        public override void Download()
        {

            // Both channel combos hold the same names in the same order, so equal indexes mean the
            // same physical channel; the download stops here before sampling is touched.
            if (cbDecmarcateStandard.SelectedIndex == cbDecmarcateCalibrate.SelectedIndex)
            {
                DemarcateEnv.Instance.SysMainController.HideTip();
                MessageBox.Show(MultiLanguage.GetText(35738));
                return;
            }
            
            // Sampling is stopped before the rate and channel settings are changed below.
            DemarcateEnv.Instance.SysMainController.StopSample(false);

            // The Tag is the float array UpdateFreqList stored, indexed in step with the combo
            // items, so the selected index gives the numeric rate behind text such as "500K".
            float[] rates = cbSampleFreq.Tag as float[];
            float rate;
            // With an empty rate list or no selection, the hardware sample rate is left unchanged.
            if (rates.Length > 0 && cbSampleFreq.SelectedIndex >= 0)
            {
                rate = rates[cbSampleFreq.SelectedIndex];
                ChangeSampleFreq(rate);
            }


            // Configures the hardware channels from the current picks; it returns early, and
            // leaves the channels as they were, when no template is found or a pick is missing.
            this.UpdateChannelStatus();
            this.OnParameterDownloaded(this, EventArgs.Empty);

            // A false result only shows a message; the item is still saved below.
            bool bResult = DemarcateEnv.Instance.SysMainController.ForceScopeSample();

             if (!bResult)
             {
                 MessageBox.Show(MultiLanguage.GetText(35555), MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Asterisk); 
             }
        
             // Persists the item with every value the handlers and InitComboBox wrote into it.
             DemarcateItemFactory.Save(this._mDemarcateItem); 
        }

        /// <summary>
        /// The order matters: all four list builders must run before InitComboBox, which selects by
        /// index into those lists and their Tags.
        /// </summary>
        public override void Initialize()
        {
            // Setting Enabled from DisplayMode leaves every child control read-only when it is
            // false.
            this.Enabled = DisplayMode;
            this.UpdateFreqList();
            this.UpdateDemarcateChannel();
            this.UpdateDemarcateSensor();
            this.InitComboBox(); 
        }

        /// <summary>
        /// 更新采样频率列表
        /// </summary>
        private void UpdateFreqList()
        {
            // The array is kept whole as the Tag, so the displayed strings never need parsing back
            // into numbers.
            float[] rates = DemarcateEnv.Instance.HardWare.GetSampleFreqList(2);
    
            cbSampleFreq.Tag = rates;
            cbSampleFreq.Items.Clear();

            // Rates below 1000 show as-is, below 1,000,000 as thousands with "K", above that as
            // millions with "M": 800 gives "800", 500000 gives "500K", 1500 gives "1.5K", 2000000
            // gives "2M". InitComboBox and the saved SampleFreq match on this exact text, so
            // changing the format breaks restoring a saved rate.
            for (int i = 0; i < rates.Length; i++)
            {
                float rate = rates[i];
                if (rate < 1000)
                {
                    cbSampleFreq.Items.Add(rate.ToString());
                }
                else if (rate < 1000000)
                {
                    cbSampleFreq.Items.Add(string.Format("{0}K", rate / 1000));
                }
                else
                {
                    cbSampleFreq.Items.Add(string.Format("{0}M", rate / 1000000));
                }
            }
         }
 
        /// <summary>
        /// 
        /// 更新被校通道
        /// </summary>
        private void UpdateDemarcateChannel()
        {
            // 按照规格化需要，筛选通道
            List<HardChannel> signalList = DemarcateEnv.Instance
                .UsefullChannels(this._mDemarcateItem.MeasureType);

            // With no usable channel the method returns before clearing anything, so the combos
            // and m_SelectedSignal keep whatever they held before.
            if (signalList.Count < 1)
            {
                return;
            }
            // 填充下拉框
            this.cbDecmarcateStandard.SelectedIndexChanged -= OnSelectedStandardChannelChanged;
            // Removing the handler before adding it keeps exactly one subscription however often
            // Initialize is called.
            this.cbDecmarcateStandard.SelectedIndexChanged += OnSelectedStandardChannelChanged;

            this.cbDecmarcateCalibrate.SelectedIndexChanged -= OnSelectedCalibrateChannelChanged;
            this.cbDecmarcateCalibrate.SelectedIndexChanged += OnSelectedCalibrateChannelChanged;


            // Each entry is marked selected and holds a channel key and name; here they only feed
            // the combo item names.
            List<ChannelCheckedItem> lstSelectedItem = new List<ChannelCheckedItem>();
            m_SelectedSignal.Clear();


            this.cbDecmarcateStandard.Items.Clear();
            this.cbDecmarcateCalibrate.Items.Clear();

            for (int i = 0; i < signalList.Count; i++)
            {
                // Channels without a signal are skipped for both m_SelectedSignal and the combo
                // items, which keeps the two in step; Id keeps the position in signalList, so Ids
                // can have gaps.
                Signal signal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(signalList[i]);

                if (signal == null)
                {
                    continue;
                }

                Channel_Key channel_Key = new Channel_Key(signalList[i]);
                ChannelCheckedItem item = new ChannelCheckedItem();
                item.Id = i;
                item.Channel = channel_Key;
                item.ChannelName = signal.GetName();
                item.IsSelect = true;
                lstSelectedItem.Add(item);
                m_SelectedSignal.Add(channel_Key);
            }

            // Both combos get identical names in identical order, which Download's index
            // comparison and UpdateChannelStatus's shared Tag lookup rely on.
            for (int i = 0; i < lstSelectedItem.Count; i++)
            {
                ChannelCheckedItem item = lstSelectedItem[i];
                this.cbDecmarcateStandard.Items.Add(item.ChannelName);
                this.cbDecmarcateCalibrate.Items.Add(item.ChannelName);
            }
            // Both Tags point to m_SelectedSignal itself, not to a copy.
            cbDecmarcateStandard.Tag = SelectedSignal;
            cbDecmarcateCalibrate.Tag = SelectedSignal;
        }

        /// <summary>
        /// 更新传感器
        /// </summary>
        private void UpdateDemarcateSensor()
        {
            // Same remove-then-add pattern as the channel handlers, preventing duplicate handlers.
            this.cbStandardSensor.SelectedIndexChanged -= OnSelectedStandardSensorChanged;
            this.cbStandardSensor.SelectedIndexChanged += OnSelectedStandardSensorChanged;

            this.cbCalibrateSensor.SelectedIndexChanged -= OnSelectedCalibrateSensorChanged;
            this.cbCalibrateSensor.SelectedIndexChanged += OnSelectedCalibrateSensorChanged;

            //清空列表
            this.cbStandardSensor.Items.Clear();
            this.cbCalibrateSensor.Items.Clear();

            // The file is read here for the items and again for each Tag below; the Tags line up
            // with the items only while the file stays the same.
            List<MainSensorParam> lstmainSensors = GetSensorsFromXml();
            //添加到下拉列表中
            for (int index = 0; index < lstmainSensors.Count; index++)
            {
                // The same item object is added to both combos; the designer's DisplayMember
                // "SensorName" shows Factory followed by Model.
                SensorCheckedItem sensoritem = new SensorCheckedItem();
                sensoritem.SensorName = lstmainSensors[index].SensorParam.Factory + lstmainSensors[index].SensorParam.Model;
                sensoritem.SensorId = lstmainSensors[index].SensorId;
                sensoritem.Sensor = lstmainSensors[index];
                this.cbStandardSensor.Items.Add(sensoritem);
                this.cbCalibrateSensor.Items.Add(sensoritem);
            }
            // Each get of SelectedSensor rereads the file, so the two combos get separate but
            // equal lists.
            this.cbStandardSensor.Tag = this.SelectedSensor;
            this.cbCalibrateSensor.Tag = this.SelectedSensor;
 
        }

        /// <summary>
        /// Restores saved picks in a fixed order: channels, sensors, signal source, sample rate. An
        /// empty channel or reference sensor list makes it return early, leaving every later
        /// control unselected.
        /// </summary>
        private  void InitComboBox()
        {
            // The loop counts positions in SelectedSignal, which equal combo item positions; a
            // saved channel id that is not found leaves item.Channel null and falls back to index
            // 0.
            if (cbDecmarcateStandard.Items.Count > 0)
            {
                ChannelCheckedItem item = new ChannelCheckedItem();
                int index = 0;
                foreach (Channel_Key key in SelectedSignal)
                {
                    if (key.m_nChannelID == _mDemarcateItem.StandardChannel)
                    {
                        item.Channel = key;
                        break;
                    }
                    index++;
                }
                if (item.Channel == null)
                {
                    this.cbDecmarcateStandard.SelectedIndex = 0;
                }
                else
                {
                    this.cbDecmarcateStandard.SelectedIndex = index;
                }
            }
            else
            {
            	return;
            }

            // Same lookup for the calibrated channel; when it is not found, index 0 may select the
            // same channel as the reference, which Download then rejects.
            if (cbDecmarcateCalibrate.Items.Count > 0)
            {
                ChannelCheckedItem item = new ChannelCheckedItem();
                int index = 0;
                foreach (Channel_Key key in SelectedSignal)
                {
                    if (key.m_nChannelID == _mDemarcateItem.CalibrateChannel)
                    {
                        item.Channel = key;
                        break;
                    }
                    index++;
                }
                if (item.Channel == null)
                {
                    this.cbDecmarcateCalibrate.SelectedIndex = 0;
                }
                else
                {
                    this.cbDecmarcateCalibrate.SelectedIndex = index;
                }
            }
            else
            {
                return;
            }
            // A fresh read whose order matches the sensor combo items, so a position here is a
            // combo index.
            List<MainSensorParam> lstmainSensors = GetSensorsFromXml();

           
            //初始化标准传感器
            if (cbStandardSensor.Items.Count > 0)
            {
                // An empty saved id picks the first sensor; a saved id not present in the file
                // also falls back to index 0.
                if (string.IsNullOrEmpty(_mDemarcateItem.StandardSensor))
                {
                    this.cbStandardSensor.SelectedIndex = 0;
                }
                else
                {
                    int index = 0;
                    SensorCheckedItem item = new SensorCheckedItem();
                    foreach (MainSensorParam param in lstmainSensors)
                    {
                        if (param.SensorId == _mDemarcateItem.StandardSensor)
                        {
                            item.SensorName = param.SensorParam.Factory + param.SensorParam.Model;
                            item.SensorId = param.SensorId;
                            break;
                        }
                        index++;
                    }
                    if (string.IsNullOrEmpty(item.SensorId))
                    {
                        this.cbStandardSensor.SelectedIndex = 0;
                    }
                    else
                    {
                        this.cbStandardSensor.SelectedIndex = index;
                    }
                }
            }
            else
            {
            	return;
            }
            
            //初始化被检传感器
            if (cbCalibrateSensor.Items.Count > 0 )
            {
                // With no saved calibrated sensor, the second sensor is picked when one exists, so
                // by default the reference and calibrated sensors differ; with a single sensor
                // both get index 0.
                if (string.IsNullOrEmpty(_mDemarcateItem.CalibrateSensor))
                {
                    this.cbCalibrateSensor.SelectedIndex = 0;
                    if (cbCalibrateSensor.Items.Count > 1)
                    {
                        this.cbCalibrateSensor.SelectedIndex = 1;
                    }
                }
                else
                {
                    int index = 0;
                    SensorCheckedItem item = new SensorCheckedItem();
                    foreach (MainSensorParam param in lstmainSensors)
                    {
                        if (param.SensorId == _mDemarcateItem.CalibrateSensor)
                        {
                            item.SensorName = param.SensorParam.Factory + param.SensorParam.Model;
                            item.SensorId = param.SensorId;
                            break;
                        }
                        index++;
                    }
                    if (string.IsNullOrEmpty(item.SensorId))
                    {
                        this.cbCalibrateSensor.SelectedIndex = 0;
                    }
                    else
                    {
                        this.cbCalibrateSensor.SelectedIndex = index;
                    }
                }
            }
            // Writes the selected sensor ids into the item straight from the Tag lists, whether or
            // not setting SelectedIndex above raised a change event.
            List<MainSensorParam> stansensors = cbStandardSensor.Tag as List<MainSensorParam>;
            if (cbStandardSensor.SelectedIndex < stansensors.Count)
            {
                MainSensorParam item = stansensors[cbStandardSensor.SelectedIndex];
                _mDemarcateItem.StandardSensor = item.SensorId;
            }
            
            List<MainSensorParam> callsensors = cbCalibrateSensor.Tag as List<MainSensorParam>;
            if (cbCalibrateSensor.SelectedIndex < callsensors.Count)
            {
                MainSensorParam item = callsensors[cbCalibrateSensor.SelectedIndex];
                _mDemarcateItem.CalibrateSensor = item.SensorId;
            }

            // The signal-source row is hidden first and shown only for the ChnSignal source type,
            // so other types never fill or use cmbChnSignal.
            SignalSourceType signalSourceType = SignalSourceHelper.GetSignalSourceType();
            this.label6.Hide();
            this.cmbChnSignal.Hide();
            if (signalSourceType == SignalSourceType.ChnSignal)
            {
                this.label6.Show();
                this.cmbChnSignal.Show();

                this.cmbChnSignal.Items.Clear();
                // nameof keeps the display member tied to the ChannelName property of the
                // SignalSourceParam items.
                cmbChnSignal.DisplayMember = nameof(SignalSourceParam.ChannelName);

                this.cmbChnSignal.SelectedIndexChanged -= OnSelectedChnSignalChanged;
                this.cmbChnSignal.SelectedIndexChanged += OnSelectedChnSignalChanged;
                // The helper is given the hardware and controller, and told whether a new signal
                // source exists, before it builds any parameter below.
                SignalSourceHelper.m_ChnSignalHelper.SetParam(DemarcateEnv.Instance.HardWare, DemarcateEnv.Instance.SysMainController);
                SignalSourceHelper.m_ChnSignalHelper.SetIsExistNewSignalSource(DemarcateEnv.Instance.HardWare.IsExistNewSignalSource());

                SignalSourceHelper.m_ChnSignalHelper.Dispose();

                // Every group is scanned; a hard channel is listed only when it reports itself as
                // a signal source and has an online signal, and each becomes a SignalSourceParam
                // item.
                List<ChannelGroup> channelGroups = DemarcateEnv.Instance.SysMainController.GetOnLineGroupChannelManage().GetAllChannelGroup();

                foreach (ChannelGroup channelGroup in channelGroups)
                {
                    if (channelGroup != null)
                    {
                        List<HardChannel> hardChannels = channelGroup.GetChannelBaseChannelStyle(CHANNEL_STYLE.CS_UNKNOW);
                        if (hardChannels != null && hardChannels.Count != 0)
                        {
                            foreach (HardChannel cur_hardChannel in hardChannels)
                            {
                                if (cur_hardChannel.IsSignalSource())
                                {
                                    Channel.Channel_Key key = new Channel.Channel_Key(cur_hardChannel);
                                    Algorithm.Signal wavesignal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(cur_hardChannel);
                                    if (wavesignal != null)
                                    {
                                        SignalSourceParam signalSourceParam = SignalSourceHelper.m_ChnSignalHelper.CreateSignalSourceParam(wavesignal, cur_hardChannel, channelGroup);
                                        this.cmbChnSignal.Items.Add(signalSourceParam);
                                    }
                                }
                            }
                        }
                    }

                }

                // The saved ChnSignalIndex is used as a position in this rebuilt list, so it
                // points to a different channel if the scan order or count changes.
                if (cmbChnSignal.Items.Count > 0)
                {
                    cmbChnSignal.SelectedIndex = _mDemarcateItem.ChnSignalIndex;
                }


            }

            // A saved rate string is matched by its text, such as "500K"; with none saved, "500K"
            // is chosen if listed, otherwise the last entry of the list.
            if (cbSampleFreq.Items.Count > 0)
            {
                if (!string.IsNullOrEmpty(_mDemarcateItem.SampleFreq))
                {
                    this.cbSampleFreq.SelectedItem = _mDemarcateItem.SampleFreq;
                }
                else
                {
                    if (cbSampleFreq.Items.Contains("500K"))
                    {
                        this.cbSampleFreq.SelectedItem = "500K";
                    }
                    else
                    {
                        this.cbSampleFreq.SelectedIndex = cbSampleFreq.Items.Count - 1;
                    }
                }
            }
        }
        /// <summary>
        /// Stores both the chosen parameter object and its index; the index is what InitComboBox
        /// uses to restore the pick.
        /// </summary>
        private void OnSelectedChnSignalChanged(object sender, EventArgs e)
        {
            if (cmbChnSignal.Items.Count < 1)
            {
                return;
            }
            DemarcateItem param = this._mDemarcateItem;
            if (param == null)
            {
                return;
            }
            SignalSourceParam item = cmbChnSignal.SelectedItem as SignalSourceParam;
            param.ChnSignal = item;
            param.ChnSignalIndex = cmbChnSignal.SelectedIndex;

            OnParameterChanged(this, e);
        }
        /// <summary>
        /// Turns the selected index into a channel key through the Tag list and stores only its
        /// channel id, which InitComboBox later matches against m_nChannelID.
        /// </summary>
        private void OnSelectedStandardChannelChanged(object sender, EventArgs e)
        {
            if (cbDecmarcateStandard.Items.Count < 1)
            {
                return;
            }
            DemarcateItem param = this._mDemarcateItem;
            if (param == null)
            {
                return;
            }
            List<Channel_Key> lstChannel = cbDecmarcateStandard.Tag as List<Channel_Key>;
            Channel_Key item = lstChannel[cbDecmarcateStandard.SelectedIndex];
            param.StandardChannel = item.m_nChannelID;

            OnParameterChanged(this, e);
        }

        /// <summary>
        /// Stores the calibrated channel's id by the same index-to-key lookup as the reference
        /// handler, using this combo's own Tag.
        /// </summary>
        private void OnSelectedCalibrateChannelChanged(object sender, EventArgs e)
        {
            if (cbDecmarcateStandard.Items.Count < 1)
            {
                return;
            }
            DemarcateItem param = this._mDemarcateItem;
            if (param == null)
            {
                return;
            }
            List<Channel_Key> lstChannel = cbDecmarcateCalibrate.Tag as List<Channel_Key>;
            Channel_Key item = lstChannel[cbDecmarcateCalibrate.SelectedIndex];
            param.CalibrateChannel = item.m_nChannelID;

            OnParameterChanged(this, e);
        }

        /// <summary>
        /// The Tag list is in the same order as the combo items, so the index yields the matching
        /// MainSensorParam, and only its id is kept.
        /// </summary>
        private void OnSelectedStandardSensorChanged(object sender, EventArgs e)
        {
            if (cbStandardSensor.Items.Count < 1)
            {
                return;
            }
            DemarcateItem param = this._mDemarcateItem;
            if (param == null)
            {
                return;
            }
            List<MainSensorParam> lstSensor = cbStandardSensor.Tag as List<MainSensorParam>;
            MainSensorParam item = lstSensor[cbStandardSensor.SelectedIndex];
            param.StandardSensor = item.SensorId;

            OnParameterChanged(this, e);
        }

        /// <summary>
        /// Same lookup for the calibrated sensor, storing its SensorId in CalibrateSensor.
        /// </summary>
        private void OnSelectedCalibrateSensorChanged(object sender, EventArgs e)
        {
            if (cbCalibrateSensor.Items.Count < 1)
            {
                return;
            }
            DemarcateItem param = this._mDemarcateItem;
            if (param == null)
            {
                return;
            }
            List<MainSensorParam> lstSensor = cbCalibrateSensor.Tag as List<MainSensorParam>;
            MainSensorParam item = lstSensor[cbCalibrateSensor.SelectedIndex];
            param.CalibrateSensor = item.SensorId;
            
            OnParameterChanged(this, e);
        }

        /// <summary>
        /// Needs a MagLinearTemplateExtendParameter template for the default main instrument and
        /// complete channel and sensor picks; it then stops sampling, writes channel settings,
        /// picks ranges and restarts scope sampling.
        /// </summary>
        private void UpdateChannelStatus()
        {
            DemarcateItem param = this._mDemarcateItem;
            if (param == null)
            {
                return;
            }

            int mainInstrumentIndex = 0, subInstrumentIndex = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out mainInstrumentIndex, out subInstrumentIndex);
            DecmarcateTemplateHelper<int, float> tempHelper = new DecmarcateTemplateHelper<int, float>();
            tempHelper.ScopeConverter = new Converter<string, int>(Convert.ToInt32);
            tempHelper.StandardConverter = new Converter<string, float>(Convert.ToSingle);
            bool isSelect = false;
            string selectName = string.Empty;
            ExtendTemplateParameter etp = null;
            // Reads the SensorMagLinear template for the default main instrument index; the
            // template object comes back through etp and must be the mag-linear type to continue.
            tempHelper.ReadTemplate(mainInstrumentIndex, DemarcateType.SensorMagLinear.ToString(), ref selectName, ref isSelect, out etp);

            MagLinearTemplateExtendParameter selectTemplate = etp as MagLinearTemplateExtendParameter;
            if (selectTemplate == null)
            {
                DemarcateEnv.Instance.SysMainController.HideTip();
                MessageBox.Show(MultiLanguage.GetText(35716));
                return;
            }

            IHardWareCtrl hardWareCtrl = DemarcateEnv.Instance.HardWare;

            // Any missing pick ends the method quietly, before sampling is stopped.
            if (cbDecmarcateStandard.SelectedIndex == -1
                || cbDecmarcateCalibrate.SelectedIndex == -1
                || cbStandardSensor.SelectedItem == null
                || cbCalibrateSensor.SelectedItem == null)
            {
                return;
            }
            // Both keys come from the reference combo's Tag; this works because both channel Tags
            // are the same m_SelectedSignal list.
            List<Channel_Key> list = cbDecmarcateStandard.Tag as List<Channel_Key>;
            Channel_Key standardchannel = list[cbDecmarcateStandard.SelectedIndex];
            Channel_Key calibratechannel = list[cbDecmarcateCalibrate.SelectedIndex];

            MainSensorParam standsensor = (cbStandardSensor.SelectedItem as SensorCheckedItem).Sensor;
            MainSensorParam callsensor = (cbCalibrateSensor.SelectedItem as SensorCheckedItem).Sensor;

            // 停止采样
            DemarcateEnv.Instance.SysMainController.StopSample(false);

            // The localized text is stripped from the sensor type before it is written as the
            // channel's sensor type; the same is done for the calibrated sensor.
            string sensorType = standsensor.SensorParam.SensorType;
            sensorType = sensorType.Replace(MultiLanguage.GetText(7236),"");
            
            hardWareCtrl.ModifyParam(standardchannel, (int)HardChannel.HARD_CH_TYPE.ENUM_CH_SENSOR_TYPE,sensorType, true, true);

            sensorType = callsensor.SensorParam.SensorType;
            sensorType = sensorType.Replace(MultiLanguage.GetText(7236),"");
            hardWareCtrl.ModifyParam(calibratechannel, (int)HardChannel.HARD_CH_TYPE.ENUM_CH_SENSOR_TYPE,sensorType, true, true);

            hardWareCtrl.ModifyParam(standardchannel, (int)HardChannel.HARD_CH_TYPE.ENUM_CH_RANGE_UNIT, standsensor.SensorParam.RangeUnit, false, true);
            hardWareCtrl.ModifyParam(calibratechannel, (int)HardChannel.HARD_CH_TYPE.ENUM_CH_RANGE_UNIT, callsensor.SensorParam.RangeUnit, false, true);

            hardWareCtrl.ModifyParam(standardchannel, (int)HardChannel.HARD_CH_TYPE.ENUM_CH_OUT_TYPE, GetOutputType(standsensor.SensorParam.OutputType), false, true);
            hardWareCtrl.ModifyParam(calibratechannel, (int)HardChannel.HARD_CH_TYPE.ENUM_CH_OUT_TYPE, GetOutputType(callsensor.SensorParam.OutputType), false, true);

            // Sensitivity is written only for the reference channel in this method.
            hardWareCtrl.ModifyParam(standardchannel, (int)HardChannel.HARD_CH_TYPE.ENUM_CH_SENSIBILITY, standsensor.SensorParam.Sensibility.ToString(), true, true);
            
            //获取标传和被传所有通道量程
            List<HardChannel> hardCHS = DemarcateEnv.Instance.UsefullChannels();
            // Matches keys back to HardChannel objects with IsSame, because range options are
            // queried per HardChannel.
            HardChannel standardHardChannel = hardCHS.Find((e) => { return standardchannel.IsSame(new Channel.Channel_Key(e)); });
            HardChannel calibHardChannel = hardCHS.Find((e) => { return calibratechannel.IsSame(new Channel.Channel_Key(e)); });
            List<string> standardRangeList = hardWareCtrl.GetParamSelectValue(standardHardChannel, ((int)HardChannel.HARD_CH_TYPE.ENUM_CH_RANGE));
            List<string> calibRangeList = hardWareCtrl.GetParamSelectValue(calibHardChannel, ((int)HardChannel.HARD_CH_TYPE.ENUM_CH_RANGE));
            DealRangeList(ref standardRangeList);
            DealRangeList(ref calibRangeList);
            hardWareCtrl.GetSampleFreqList();
            float calibMaxrangeValue = 0f;
            float standMaxrangeValue = 0f;
            // Both limits use the last amplitude entry of the calibrated sensor's list. For
            // example, sensitivity 10 and G 2 give 10 × 2 × 1.414 = 28.28.
            var amplist = callsensor.LinearAmplitudeParam.LinearAmplitudeList;
            //标传选择量程
            calibMaxrangeValue = callsensor.SensorParam.Sensibility * amplist.LastOrDefault().G * 1.414f;
            standMaxrangeValue = standsensor.SensorParam.Sensibility * amplist.LastOrDefault().G * 1.414f;
            // Walks from the end and sets the first range found above the limit: with [1, 10, 100]
            // and a limit of 5 that is 100; with a limit of 200 nothing is set and the range stays
            // unchanged. Each entry must parse as a float.
            for (int index = standardRangeList.Count - 1; index >= 0; index--)
            {
                if (float.Parse(standardRangeList[index]) > standMaxrangeValue)
                {
                    hardWareCtrl.ModifyParam(standardchannel, (int)HardChannel.HARD_CH_TYPE.ENUM_CH_RANGE, standardRangeList[index], true, true);
                    break;
                }
            }
            //被传选择量程
            for (int index = calibRangeList.Count - 1; index >= 0; index--)
            {
                // Walks the list from the end and, at the first entry above the limit, takes the
                // entry just before it when that one is also above the limit, otherwise the entry
                // itself. For example, with [1, 10, 100] and a limit of 5, 100 is hit first, so 10
                // is set; with a limit of 50, 100 is set. If no entry exceeds the limit, the range
                // is left as it was.
                if (float.Parse(calibRangeList[index]) > calibMaxrangeValue)
                {
                    if (index > 0 && float.Parse(calibRangeList[index - 1]) > calibMaxrangeValue)
                    {
                        hardWareCtrl.ModifyParam(calibratechannel, (int)HardChannel.HARD_CH_TYPE.ENUM_CH_RANGE, calibRangeList[index - 1], true, true);
                        break;
                    }
                    else
                    {
                        hardWareCtrl.ModifyParam(calibratechannel, (int)HardChannel.HARD_CH_TYPE.ENUM_CH_RANGE, calibRangeList[index], true, true);
                        break;
                    }
                }
            }
      
            // Sampling, stopped above before the channel changes, is started again only on this
            // path; the early returns do not restart it.
            DemarcateEnv.Instance.SysMainController.ScopSample();
        }
  
        /// <summary>
        /// Checks run in order, so the first match wins: "SIN_AC" becomes "SIN_DC" because SIN is
        /// tested before AC, "DIF" becomes "DIF_DC", and text matching none comes back unchanged.
        /// </summary>
        private string GetOutputType(string outputType)
        {
	        if(outputType.Contains("SIN"))
            {
                outputType = "SIN_DC"; 
            }
	        else if(outputType.Contains("DIF"))
            {
                outputType = "DIF_DC"; 
            }
	        else if(outputType.Contains("AC"))
            {
                outputType = "AC"; 
            }
	        return outputType;
        }

        /// <summary>
        /// 获取传感器参数
        /// </summary>
        /// <returns></returns>
        private List<MainSensorParam> GetSensorsFromXml()
        {
            List<MainSensorParam> maiSensors = new List<MainSensorParam>();

            // Each call loads the sensor file again, so every caller gets a new list in file
            // order.
            XmlDocument xmlDoc = Utility.NewXmlDoc(DemarcateCfgFile.DemarcateSensor);

            XmlNode sensorsNodes = xmlDoc.SelectSingleNode("Sensors");

            XmlNodeList subSensorsNodelist = sensorsNodes.SelectNodes("Sensor");

            // 获取默认传感器模型
            int index = 1;
            // Each Sensor node must carry a SensorId attribute; Index is 1-based in file order,
            // and Load fills the remaining parameters from the node.
            foreach (XmlNode subsensorNode in subSensorsNodelist)
            {
                string sensorId = subsensorNode.Attributes["SensorId"].Value;
                MainSensorParam mainsensor = new MainSensorParam();
                mainsensor.SensorId = sensorId;
                mainsensor.Index = index;
                mainsensor.Load(subsensorNode);
                index = index + 1;
                maiSensors.Add(mainsensor);
            }

            return maiSensors;
        }

        /// <summary>
        /// Stores the displayed text, such as "500K", not the number; InitComboBox restores by
        /// matching this text.
        /// </summary>
        private void cbSampleFreq_SelectedIndexChanged(object sender, EventArgs e)
        {
            this._mDemarcateItem.SampleFreq = cbSampleFreq.SelectedItem.ToString();
            OnParameterChanged(this, e);
        }
   
    }
}
