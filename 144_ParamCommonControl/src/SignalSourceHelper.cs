/*
 * Builds SignalSourceParam view models for signal-source hardware channels and keeps them in step
 * with the hardware. CreateSignalSourceParam fills each model from the hardware controller and the
 * project, then subscribes to its PropertyChanged. A user edit then goes through
 * ModifyParamByPropertyName, which writes a hardware parameter, normally stopping sampling first
 * and restarting scope sampling afterwards. After such a write, every tracked model is refilled,
 * with the handler unhooked during the refill so that the assigned values are not written straight
 * back. SetParam must be called before almost any other member, because most work goes through the
 * two controllers it stores. Dispose unhooks and forgets all models.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using Channel;
using Algorithm;
using System.ComponentModel;
using System.Linq;
using ObdeVio;
using FenbeVel;
using System.Data;
using Common;

namespace ParamCommonControl
{
    /// <summary>
    /// A single instance owns the models it creates; the refresh, write and image lookups all run
    /// against its own tracked list and image table.
    /// </summary>
    public class SignalSourceHelper
    {
        /// <summary>
        /// ModifyParamEx 的参数编号：频率 45（与 ModifyParamByPropertyName 相同）；
        /// 磁盘波形的信号、记录编号为选定值（树中无记载）
        /// </summary>
        public static class ModifyType
        {
            public const int ChannelFrequency = 45;
            public const int Signal = 505;
            public const int Run = 506;
        }

        /// <summary>
        /// Set only through SetParam and null until then; most methods use both controllers without
        /// checking for null.
        /// </summary>
        private IHardWareCtrl m_HardWareCtrl = null;

        private IMainController m_MainController = null;

        /// <summary>
        /// While true, StopSample and ScopeSample return at once, so parameter writes reach
        /// hardware with no sampling stop or restart.
        /// </summary>
        private bool m_IsExistNewSignalSource = false;

        /// <summary>
        /// Maps a waveform type code to its preview image; for swept type 3 the key is 300 plus the
        /// sweep-way index, as GetImage builds it.
        /// </summary>
        private Dictionary<int, BitmapSource> dict = new Dictionary<int, BitmapSource>();

        /// <summary>
        /// Every model created by CreateSignalSourceParam; ChangeMeasureType() refreshes all of
        /// them and Dispose unhooks them.
        /// </summary>
        private List<SignalSourceParam> lstSignalSourceParam = new List<SignalSourceParam>();

        public static readonly bool m_bSupportFeadBack = false;

        public static readonly bool m_IsAnalogSignalChnVersion = false;

        public static readonly bool m_IsSignalSourceNeedStartStopSample = false;
        public List<string> UpDownTimeList;

        /// <summary>
        /// Runs once per process and reads three switches from the hardware config file, passing 0,
        /// 0 and 1 as their defaults. IsSupportFeadBack counts as on for any nonzero value, but the
        /// other two count only when they are exactly 1.
        /// </summary>
        static SignalSourceHelper()
        {
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);

            m_bSupportFeadBack = ini.ReadInt("SystemParameter", "IsSupportFeadBack", 0) != 0;

            m_IsAnalogSignalChnVersion = ini.ReadInt("SystemParameter", "AnalogSignalChnVersion", 0) == 1;

            m_IsSignalSourceNeedStartStopSample = ini.ReadInt("SystemParameter", "IsSignalSourceNeedStartStopSample", 1) == 1;

            ini = null;
        }

        public SignalSourceHelper()
        {
            // Text 7655 is split on commas into the up/down time choices; this one list instance
            // is handed to every model built here.
            UpDownTimeList = MultiLanguage.GetText(7655).Split(',').ToList(); ;
            InitImage();
        }

        /// <summary>
        /// 构造参数
        /// </summary>
        /// <param name="_IMainController"></param>
        public void SetParam(IHardWareCtrl _IHardWareCtrl, IMainController _IMainController)
        {
            m_HardWareCtrl = _IHardWareCtrl;
            m_MainController = _IMainController;
        }

        /// <summary>
        /// 获取各运行下的全部信号
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, List<Signal>> GetAllTimeSignal()
        {
            // Builds a map from each run's serial number to that run's signals of type 1. A run
            // with no such signals gets no entry, and if two runs share a serial number, the later
            // list wins.
            Dictionary<string, List<Signal>> signalDict = new Dictionary<string, List<Signal>>();

            IProject project = m_MainController.GetIProject();

            List<RunInfo> runInfos = project.GetRunInfo();
            if (runInfos == null || runInfos.Count == 0)
            {
                return signalDict;
            }
            List<int> types = new List<int>() { 1 };
            List<Signal> signals = null;

            string key;
            foreach (RunInfo runInfo in runInfos)
            {
                signals = new List<Signal>();
                key = runInfo.RunSerialNumber;

                // The lookup gets the list by ref and may replace it, so the result is checked for
                // null rather than trusting the fresh list.
                project.FindRunSignal(key, types, ref signals, true, false);
                if (signals != null && signals.Count != 0)
                {
                    if (signalDict.ContainsKey(key))
                    {
                        signalDict[key] = signals;
                    }
                    else
                    {
                        signalDict.Add(key, signals);
                    }
                }
            }

            return signalDict;
        }


        public void SetIsExistNewSignalSource(bool _IsExistNewSignalSource)
        {
            m_IsExistNewSignalSource = _IsExistNewSignalSource;
        }

        /// <summary>
        /// 构造
        /// </summary>
        public SignalSourceParam CreateSignalSourceParam(Signal siganl, HardChannel hard,ChannelGroup channelGroup)
        {
            Channel_Key key = new Channel_Key(hard);
            Channel.WaveChanParam waveParam = hard.m_MeasureInfo as Channel.WaveChanParam;

            bool bCanModifyParam = m_MainController.IsCSCanModifyParam();
            // ID joins the one-based machine and channel numbers and pads the channel to two
            // digits: machine 0 with channel 4 gives 1-05, and channel 11 gives 1-12.
            SignalSourceParam ch = new SignalSourceParam()
            {
                CurrentInfo = key,
                m_HardWareUser = m_HardWareCtrl,
                Signal = siganl,
                m_HardChannel = hard,
                ID =string.Format(((hard.m_nMacChnID + 1) > 9 ? "{0}-{1}" : "{0}-0{1}"), hard.m_nMachineID + 1 , hard.m_nMacChnID + 1),
                m_ChannelGroup = channelGroup,
                Setup = MultiLanguage.GetText(410),
                m_nAnalogSignalChnVersion = waveParam != null ? waveParam.m_nAnalogSignalChnVersion : 0,
                IsCanModifyParam = bCanModifyParam
            };

            // IsInit is true only while the first fill runs. That fill ends by hooking the change
            // handler, so the returned model is already wired for edits.
            ch.IsInit = true;
            ChangeMeasureType(ch);
            ch.IsInit = false;
           

            // Tracked so that later refreshes and Dispose reach it; calling this twice for the
            // same channel tracks two separate models.
            lstSignalSourceParam.Add(ch);
          
            return ch;
        }

        /// <summary>
        /// 根据硬件测量类型，设置对象的绑定信息
        /// </summary>
        /// <param name="ch"></param>
        public void ChangeMeasureType(SignalSourceParam ch)
        {
            if (ch == null)
            {
                return;
            }

            // The handler is removed first so that assigning the properties below does not fire
            // ModifyParamByPropertyName and write the same values back to hardware; it is re-added
            // at the end.
            UnRegisterPropertyChanged(ch);

            HardChannel hard = ch.m_HardChannel;
            Signal signal = ch.Signal;
            // The custom-signal choices are rebuilt before FillWaveChanParamValue, because for
            // waveform type 24 that method picks CustomSignal out of this list.
            SetBindingSignal(ch);
          
            // Status is 1 when the hardware reports the channel as used and 0 otherwise; the
            // SignalStatus edit path writes it back as a used flag.
            ch.SignalStatus = hard.IsChannelUsed() ? 1 : 0;
            ch.SignalDetail = signal.GetSignalDetail();

            FillWaveChanParamValue(ch);

            ch.UpDownTimeList = UpDownTimeList;

            // Parameters 43 and 56 are the same numbers that ChangeChannelType and the
            // StrSweptType edit write, so each option list matches the value it drives.
            ch.ChannelTypeList =  m_HardWareCtrl.GetParamSelectValue(hard, 43);
            ch.ChannelType = m_HardWareCtrl.GetParamValue(hard, 43);
            ch.SweptWayList = m_HardWareCtrl.GetParamSelectValue(hard, 56);

            ch.ChannelName = signal.GetName();

            ch.IsSave = signal.IsStoreData();
            // The signal stores its colour as a 32-bit ARGB int, which is converted into a WPF
            // colour through System.Drawing.
            System.Drawing.Color color = System.Drawing.Color.FromArgb(signal.GetColor());
            ch.Color = Color.FromArgb(color.A, color.R, color.G, color.B);
            ch.MeasureType = Channel.IniCfgQuery.GetMeasureTypeName(hard.MeasureType);

            // Parameters 53 and 52 give the signal and run serial numbers, which are resolved to
            // display names; either name is empty text when no match exists.
            ch.SignalSerialNum = m_HardWareCtrl.GetParamValue(hard, 53);

            ch.RunSerialNum = m_HardWareCtrl.GetParamValue(hard, 52);
            ch.RunName = GetRunName(ch.RunSerialNum);

            Signal sig = GetSignal(ch.RunSerialNum, ch.SignalSerialNum);
            ch.SignalName = (sig == null)?"": sig.GetName();

            // Feedback fields are read only when the config enables them, and otherwise keep
            // whatever values they had. An empty reference value or range string leaves that
            // property unchanged.
            if (m_bSupportFeadBack)
            {
                ch.FeedBack = m_HardWareCtrl.GetParamValue(hard, 129) == "1";
                ch.RefChannel = m_HardWareCtrl.GetParamValue(hard, 15);
                ch.RefChannels = m_HardWareCtrl.GetParamSelectValue(hard, 15);
                string strRefValue = m_HardWareCtrl.GetParamValue(hard, 130);
                if (!string.IsNullOrEmpty(strRefValue))
                {
                    ch.RefValue = strRefValue.ToFloat();
                }
                string strRefRange = m_HardWareCtrl.GetParamValue(hard, 131);
                if (!string.IsNullOrEmpty(strRefRange))
                {
                    ch.RefRange = strRefRange.ToFloat();
                }
            }

            RegisterPropertyChangeed(ch);

        }

        private void SetBindingSignal(SignalSourceParam ch)
        {
            // Only with a main controller are any channels offered; otherwise the list stays empty
            // and CustomSignal is not touched.
            List<HardChannel> lstHard = new List<HardChannel>();
            if (m_MainController != null)
            {
                lstHard = m_MainController.GetOnLineGroupChannelManage().GetShowAnalogChannels();
            }
            List<WPFCustomChannel> lstWPFChannels = new List<WPFCustomChannel>();

            WPFCustomChannel wpfSignal;
            foreach (HardChannel hard in lstHard)
            {
                // Only shown analog channels with MeasureType 0 become custom-signal choices, each
                // created for this model's machine ID.
                if (hard.MeasureType == 0)
                {
                    wpfSignal = WPFCustomChannel.CreateWpfChannel(m_MainController, m_HardWareCtrl, hard,ch.m_HardChannel.m_nMachineID);
                    if (wpfSignal != null)
                    {
                        lstWPFChannels.Add(wpfSignal);
                    }
                }
            }
            ch.WPFChannelList = lstWPFChannels; 

            if (lstWPFChannels.Count > 0)
            {
                // The first choice becomes the default; FillWaveChanParamValue may replace it for
                // waveform type 24.
                ch.CustomSignal = lstWPFChannels[0];
            }
        }

        /// <summary>
        /// 重新返回当前测量类别
        /// </summary>
        public void ChangeMeasureType()
        {
            if (lstSignalSourceParam == null || lstSignalSourceParam.Count == 0)
            {
                return;
            }

            // Refills every tracked model from hardware. Each write path calls this after writing,
            // so all models show what the hardware now reports, not only the one that was edited.
            foreach (SignalSourceParam spa in lstSignalSourceParam)
            {
                if (spa != null)
                {
                    ChangeMeasureType(spa);
                }
            }
        }

        private string GetRunName(string runSerialNum)
        {
            string runName = "";
            if (!string.IsNullOrEmpty(runSerialNum))
            {
                List<RunInfo> lstRunInfos = m_MainController.GetIProject().GetRunInfo();
        
                if (lstRunInfos != null && lstRunInfos.Count > 0)
                {
                    // Takes the first run whose serial number matches; the result is empty text if
                    // none matches or if no serial number is given.
                    List<RunInfo> selectRunInfoLs = lstRunInfos.Where(s => s.RunSerialNumber == runSerialNum).ToList();
                    if (selectRunInfoLs != null && selectRunInfoLs.Count > 0)
                    {
                        runName = selectRunInfoLs[0].Name;
                    }
                }
            }
            return runName;
        }

        /// <summary>
        /// 根据运行序列号和信号序列号
        /// 获取信号
        /// </summary>
        /// <param name="runSerialNum"></param>
        /// <param name="signalSerialNum"></param>
        /// <returns></returns>
        public Signal GetSignal(string runSerialNum, string signalSerialNum)
        {
            Signal signal = null;

            // The run-to-signal map is rebuilt from the project on every call. Only the entry for
            // runSerialNum is searched, and the first signal with a matching serial number is
            // returned; the result is null when nothing matches.
            Dictionary<string, List<Signal>> allSignalDict = GetAllTimeSignal();

            if (allSignalDict != null && allSignalDict.Count > 0)
            {
                foreach (string key in allSignalDict.Keys)
                {
                    if (key != runSerialNum)
                    {
                        continue;
                    }
                    List<Signal> lstSignal = allSignalDict[key];
                    if (lstSignal == null || lstSignal.Count == 0)
                    {
                        continue;
                    }

                    Signal sig = lstSignal.Where(s => s.GetSerialNumber() == signalSerialNum).FirstOrDefault();
                    if (sig != null)
                    {
                        signal = sig;
                        break;
                    }
                }
                allSignalDict.Clear();
                allSignalDict = null;
            }
           
            return signal;
        }

        public void ChangeChannelType(SignalSourceParam chn)
        {
            // Writes the chosen channel type only when it differs from the hardware value.
            // ModifyParam's refresh already re-hooks this model, but RegisterPropertyChangeed
            // removes before adding, so the handler still ends up attached once.
            UnRegisterPropertyChanged(chn);
            string strChannelType = m_HardWareCtrl.GetParamValue(chn.m_HardChannel, 43);
            if (strChannelType != chn.ChannelType)
            {
                ModifyParam(chn, 43, chn.ChannelType, true);
            }
            FillWaveChanParamValue(chn);
            RegisterPropertyChangeed(chn);
        }

        private void FillWaveChanParamValue( SignalSourceParam chn)
        {
            chn.StrSweptType = m_HardWareCtrl.GetParamValue(chn.m_HardChannel, 56); 
            chn.SweptDirection = m_HardWareCtrl.GetParamValue(chn.m_HardChannel, 141);
            chn.ListSweptDirection = m_HardWareCtrl.GetParamSelectValue(chn.m_HardChannel, 141);
            // The waveform fields below come only from a WaveChanParam measure info; for any other
            // channel, just the sweep fields above are set.
            Channel.WaveChanParam wave = chn.m_HardChannel.m_MeasureInfo as Channel.WaveChanParam;
            if (wave == null)
            {
                return;
            }
          
            chn.WareType = wave.m_nWaveFormType;
            chn.Breadth = wave.m_fltLevel;
            // Types 0, 11 and 7 use one frequency, while every other type reads freq1 and freq2 as
            // start and end frequency. This matches Frequency and StartFrequency both writing
            // parameter 45.
            if (chn.WareType == 0 || chn.WareType == 11 || chn.WareType == 7)
            {
                chn.Frequency = wave.m_fltFreq1;
            }
            else
            {
                chn.StartFrequency = wave.m_fltFreq1;
                chn.EndFrequency = wave.m_fltFreq2;
            }

            // Type 3 takes its sweep rate from a SaoWaveForm; if the waveform object is some other
            // type, SweptRate keeps its previous value.
            if (chn.WareType == 3)
            {
                Channel.SaoWaveForm wareForm = wave.m_WaveForm as Channel.SaoWaveForm;
                if (wareForm != null)
                {
                    chn.SweptRate = wareForm.m_fltValue;
                }
            }

            // For type 24 the choice whose channel ID equals the stored one becomes CustomSignal.
            // If several match, the last one wins, and if none does, the default from
            // SetBindingSignal stays.
            if (chn.WareType == 24)
            {
                Channel.CustomWaveForm wareForm = wave.m_WaveForm as Channel.CustomWaveForm;
                if (wareForm != null)
                {
                    foreach (WPFCustomChannel w in chn.WPFChannelList)
                    {
                        if (w.Signal.GetChannelID() == wareForm.m_nChnId)
                        {
                            chn.CustomSignal = w;
                        }
                    }

                    chn.A = wareForm.m_fltAValue;
                    chn.B = wareForm.m_fltBValue;
                }
            }

            chn.Phasic = wave.m_fltPhase;
            chn.Period = wave.m_fltCycle;
            chn.HoldSpace = wave.m_fltScale;

            chn.UpTime = wave.m_fltUpTime;
            chn.DownTime = wave.m_fltDownTime;
            // The swept-direction control shows only when the analog-version switch is on and the
            // waveform is type 3.
            chn.IsSweptDirectionVisible = m_IsAnalogSignalChnVersion && (chn.WareType == 3);
        }

        /// <summary>
        /// Changes amplitude through ChangeWaveFormVlt without stopping sampling, then refreshes
        /// all models. An empty or unchanged value sends nothing.
        /// </summary>
        private void ModifyBreathParam(SignalSourceParam param, int nParamID, string strParamValue)
        {
            if (string.IsNullOrEmpty(strParamValue))
            {
                return;
            }
            HardChannel hardChannel = param.m_HardChannel;
            if (IsSame(strParamValue, hardChannel, nParamID))
            {
                return;
            }

            Channel_Key_Value channel_key_value = new Channel_Key_Value(hardChannel);
            channel_key_value.m_fltValue = strParamValue.ToFloat();
            m_HardWareCtrl.ChangeWaveFormVlt(new List<Channel_Key_Value>() { channel_key_value });
            ChangeMeasureType();
        }

        private void ModifyParam(SignalSourceParam param, int nParamID, string strParamValue, bool bHardWare)
        {
            Channel_Key channel_key = param.CurrentInfo;
            HardChannel hardChannel = param.m_HardChannel;
            if (IsSame(strParamValue, hardChannel, nParamID))
            {
                return;
            }

            int nResult = 0;

            // IsSignalSourceHandle reports through nResult, and a value of 1 makes StopSample stop
            // the signal source as well. The order is: stop sampling, write, refresh every model,
            // then restart scope sampling.
            m_HardWareCtrl.IsSignalSourceHandle(out nResult);
            StopSample((nResult == 1));

            m_HardWareCtrl.ModifyParam(channel_key, nParamID, strParamValue, bHardWare, true);

            ChangeMeasureType();
            ScopeSample();
        }

        public void ModifyParamEx(SignalSourceParam param, int nParamID, string strParamValue, bool bHardWare)
        {
            Channel_Key channel_key = param.CurrentInfo;
            HardChannel hardChannel = param.m_HardChannel;
            if (IsSame(strParamValue, hardChannel, nParamID))
            {
                return;
            }
            // Writes one parameter with no sampling stop or restart and no model refresh; an
            // unchanged value sends nothing.
            m_HardWareCtrl.ModifyParam(channel_key, nParamID, strParamValue, bHardWare, true);           
        }

        public void ModifyParamByPropertyName(SignalSourceParam chn, string propertyName)
        {
            // Maps each edited property to its hardware parameter number; a property name not
            // listed below changes nothing.
            switch (propertyName)
            {
                case "SignalStatus":
                    // When IsAll is set, the used flag is not written here at all. Otherwise
                    // sampling stops without stopping the signal source, the flag is written, and
                    // scope sampling restarts, with no model refresh.
                    if (!chn.IsAll)
                    {
                        StopSample(false);
                        m_HardWareCtrl.ChangeChannelUsedFlag(new List<Channel_Key> { new Channel_Key(chn.m_HardChannel) }, chn.SignalStatus == 1);
                        ScopeSample();
                    }
                    break;
                case "Phasic":
                    this.ModifyParam(chn, 46, chn.Phasic.ToString(), true);
                    break;
                case "Breadth":
                    // Amplitude takes the online path only while sampling, outside scope sampling,
                    // and when the hardware supports online changes. Otherwise it goes through the
                    // normal stop-write-restart path.
                    if (m_MainController.IsSampling() && !m_MainController.IsScopeSample() && m_HardWareCtrl.IsSupportWaveFormVltOnlineChange())
                    {
                        ModifyBreathParam(chn, 44, chn.Breadth.ToString());
                    }
                    else
                    {
                        this.ModifyParam(chn, 44, chn.Breadth.ToString(), true);
                    }
                    break;
                case "HoldSpace":
                    this.ModifyParam(chn, 50, chn.HoldSpace.ToString(), true);
                    break;
                case "Frequency":
                    this.ModifyParam(chn, 45, chn.Frequency.ToString(), true);
                    break;
                case "StartFrequency":
                    this.ModifyParam(chn, 45, chn.StartFrequency.ToString(), true);
                    break;
                case "EndFrequency":
                    this.ModifyParam(chn, 47, chn.EndFrequency.ToString(), true);
                    break;
                case "LowFreq":
                    this.ModifyParam(chn, 58, chn.LowFreq.ToString(), true);
                    break;
                case "HighFreq":
                    this.ModifyParam(chn, 59, chn.HighFreq.ToString(), true);
                    break;
                case "IsAllowChangeFreq":
                    this.ModifyParam(chn, 57, chn.IsAllowChangeFreq.ToString(), true);
                    break;
                case "StrSweptType":
                    if (chn.StrSweptType == null)
                    {
                        return;
                    }
                    this.ModifyParam(chn, 56, chn.StrSweptType, true);
                    break;
                case "SweptRate":
                    this.ModifyParam(chn, 55, chn.SweptRate.ToString(), true);
                    break;
                case "SweptTime":
                    this.ModifyParam(chn, 54, chn.SweptTime.ToString(), true);
                    break;
                case "Period":
                    this.ModifyParam(chn, 51, chn.Period.ToString(), true);
                    break;
                case "DownTime":
                    this.ModifyParam(chn, 49, chn.DownTime.ToString(), true);
                    break;
                case "UpTime":
                    this.ModifyParam(chn, 48, chn.UpTime.ToString(), true);
                    break;
                // Name and colour are written to the signal object rather than to a hardware
                // parameter, so sampling is not stopped and the models are not refreshed.
                case "ChannelName":
                    chn.Signal.ChangeSignalName(chn.ChannelName);
                    break;
                case "Color":
                    chn.Signal.SetColor(chn.Color.ToArgb());
                    break;

                case "FeedBack":
                    this.ModifyParam(chn, 129, chn.FeedBack ? "1" : "0",true);
                    break;
                case "RefChannel":
                    this.ModifyParam(chn, 15, chn.RefChannel, true);
                    break;
                case "RefValue":
                    this.ModifyParam(chn, 130, chn.RefValue.ToString(), true);
                    break;
                case "RefRange":
                    this.ModifyParam(chn, 131, chn.RefRange.ToString(), true);
                    break;
                case "SweptDirection":
                    this.ModifyParam(chn, 141, chn.SweptDirection, true);
                    break;
                case "CustomSignal":
                    // The chosen custom signal is sent as its channel ID in text form; A and B go
                    // to parameters 503 and 504 the same way.
                    this.ModifyParam(chn, 502, chn.CustomSignal.Signal.GetChannelID() + "", true);
                    break;
                case "A":
                    this.ModifyParam(chn, 503, chn.A + "", true);
                    break;
                case "B":
                    this.ModifyParam(chn, 504, chn.B + "", true);
                    break;
            }
        }

        /// <summary>
        /// Compares the text exactly, so a value formatted differently from the hardware's text,
        /// such as 5 against 5.0, counts as a change and is written.
        /// </summary>
        private bool IsSame(string strParamValue,HardChannel hardChannel,int nParamID)
        {
            bool bSame = false;

            string strSourceValue = m_HardWareCtrl.GetParamValue(hardChannel, nParamID);
            if (strSourceValue == strParamValue)
            {
                bSame = true;
            }

            return bSame;
        }
        public void StopSample(bool isStopSignalSource)
        {
            // Returns at once when the config turns off start/stop sampling or when a new signal
            // source is flagged. Otherwise it stops the main controller's sampling and, on
            // request, the signal source itself.
            if (!m_IsSignalSourceNeedStartStopSample)
            {
                return;
            }

            if (!this.m_IsExistNewSignalSource)
            {
               
                this.m_MainController.StopSample(false);

                if (isStopSignalSource)
                {
                    this.m_HardWareCtrl.StopSignalSource();
                }
            }
        }

        public void ScopeSample()
        {
            // Uses the same two guards as StopSample, so the stop and the restart are always
            // skipped or run together.
            if (!m_IsSignalSourceNeedStartStopSample)
            {
                return;
            }

            if (!this.m_IsExistNewSignalSource)
            {   
                this.m_MainController.ScopSample();
               
            }
        }

        #region 数据显示相关的函数

        /// <summary>
        /// 初始化界面资源
        /// </summary>
        private void InitImage()
        {
            if (dict == null)
            {
                return;
            }

            dict.Clear();

            // Images load from pack resources in the theming assembly; each one is created once
            // per helper instance.
            BitmapSource SineWave = new BitmapImage(new Uri(@"/LORDELIX.Theming;Component/Source/Images/SignalSource/正弦定频.png", UriKind.RelativeOrAbsolute));
            BitmapSource SineWaveLin = new BitmapImage(new Uri(@"/LORDELIX.Theming;Component/Source/Images/SignalSource/正弦扫频(线性).png", UriKind.RelativeOrAbsolute));
            BitmapSource SineWaveLog = new BitmapImage(new Uri(@"/LORDELIX.Theming;Component/Source/Images/SignalSource/正弦扫频(对数).png", UriKind.RelativeOrAbsolute));
            BitmapSource RandomNoise = new BitmapImage(new Uri(@"/LORDELIX.Theming;Component/Source/Images/SignalSource/随机.png", UriKind.RelativeOrAbsolute));
            BitmapSource TransientNoise = new BitmapImage(new Uri(@"/LORDELIX.Theming;Component/Source/Images/SignalSource/猝发随机.png", UriKind.RelativeOrAbsolute));
            BitmapSource SquareWave = new BitmapImage(new Uri(@"/LORDELIX.Theming;Component/Source/Images/SignalSource/方波.png", UriKind.RelativeOrAbsolute));
            BitmapSource HalfSineWave = new BitmapImage(new Uri(@"/LORDELIX.Theming;Component/Source/Images/SignalSource/半正弦.png", UriKind.RelativeOrAbsolute));
            BitmapSource TriangleWave = new BitmapImage(new Uri(@"/LORDELIX.Theming;Component/Source/Images/SignalSource/三角波.png", UriKind.RelativeOrAbsolute));
            BitmapSource DC = new BitmapImage(new Uri(@"/LORDELIX.Theming;Component/Source/Images/SignalSource/直流信号.png", UriKind.RelativeOrAbsolute));
            BitmapSource SpecificWave = new BitmapImage(new Uri(@"/LORDELIX.Theming;Component/Source/Images/SignalSource/伪随机.png", UriKind.RelativeOrAbsolute));
            BitmapSource PulseWave = new BitmapImage(new Uri(@"/LORDELIX.Theming;Component/Source/Images/SignalSource/脉冲.png", UriKind.RelativeOrAbsolute));
            BitmapSource SquarePulseWave = new BitmapImage(new Uri(@"/LORDELIX.Theming;Component/Source/Images/SignalSource/方波脉冲.png", UriKind.RelativeOrAbsolute));
            BitmapSource BandRandom = new BitmapImage(new Uri(@"/LORDELIX.Theming;Component/Source/Images/SignalSource/窄带随机.png", UriKind.RelativeOrAbsolute));

            // Keys are waveform type codes. 300 and 301 are type 3 with sweep-way index 0 and 1,
            // and types 22 and 23 reuse the image of type 1.
            dict[0] = SineWave;
            dict[300] = SineWaveLin;
            dict[301] = SineWaveLog;
            dict[1] = RandomNoise;
            dict[4] = TransientNoise;
            dict[8] = SquareWave;
            dict[7] = HalfSineWave;
            dict[11] = TriangleWave;
            dict[10] = DC;
            dict[2] = SpecificWave;
            dict[9] = PulseWave;
            dict[21] = SquarePulseWave;
            dict[19] = BandRandom;
            dict[22] = RandomNoise;
            dict[23] = RandomNoise;
        }

        /// <summary>
        /// 显示图片
        /// </summary>
        public ImageSource GetImage(SignalSourceParam chn)
        {
            ImageSource iSource = null;
            if (chn == null)
            {
                return iSource;
            }
            if (chn.WareType == 3)
            {
                if (chn.SweptWayList != null)
                {
                    // For type 3 the key is 300 plus the position of StrSweptType in SweptWayList:
                    // the first sweep way gives 300 and the second 301. A sweep type missing from
                    // the list gives index -1, key 299, and no image.
                    int type = chn.WareType * 100 + chn.SweptWayList.IndexOf(chn.StrSweptType);
                    if (dict.ContainsKey(type))
                    {
                        iSource = dict[type];
                    }
                }
            }
            else if (dict.ContainsKey(chn.WareType))
            {
                iSource = dict[chn.WareType];
            }
            return iSource;
        }
        #endregion

        #region 属性监控
        private void RegisterPropertyChangeed(SignalSourceParam chn)
        {
            if (chn == null)
            {
                return;
            }
            // Removing before adding means that repeated registration never attaches the handler
            // twice.
            UnRegisterPropertyChanged(chn);

            chn.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ch_PropertyChanged);
        }

        private void UnRegisterPropertyChanged(SignalSourceParam chn)
        {
            if (chn == null)
            {
                return;
            }
            // A new delegate instance still removes the existing subscription, because delegates
            // compare equal by target and method.
            chn.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ch_PropertyChanged);
        }

        void ch_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Every property change on a tracked model lands here and is turned into a hardware
            // write by property name.
            SignalSourceParam chn = sender as SignalSourceParam;
            string propertyName = e.PropertyName;
            ModifyParamByPropertyName(chn, propertyName);
        }
        #endregion

        public void Dispose()
        {
            if (lstSignalSourceParam == null || lstSignalSourceParam.Count == 0)
            {
                return;
            }

            // Unhooks every model before clearing the list, so later edits on those models no
            // longer reach the hardware.
            foreach (SignalSourceParam spa in lstSignalSourceParam)
            {
                UnRegisterPropertyChanged(spa);
            }
            lstSignalSourceParam.Clear();
        }
    }
}
