/*
 * Holds the calibration environment. A static constructor loads read-only feature flags and limits
 * once, from the hardware configuration and the calibration run file. A lazily created singleton
 * carries the hardware and main-controller interfaces, which other code assigns. Channel queries
 * go through the main controller's online group manager and filter analog or first-level amplifier
 * channels by use, measure type, channel group and calibration scope. The singleton also keeps a
 * list of matched channel pairs built from signal-source port data, exports results to numbered
 * workbook files, appends to a log, and converts frequencies to and from short K/M strings.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Channel;
using Algorithm;
using Common;
using ObdeVio;
using DH;
using DH.IO;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 标定环境 要求单间模式,只负责存储数据,但不向外提供设置方法
    /// 要求必须在DemarcateShell出现后得到初始化
    /// </summary>
    public sealed class DemarcateEnv
    {
        public const int TemplateColMinWidth = 100;

        /// <summary>
        /// Runs once before the type is first used, and after all static field initializers, so the
        /// initializer values further down are what remain if the early return below is taken.
        /// </summary>
        static DemarcateEnv()
        {

            ObdeVio.CommonIniFile ini1 = new ObdeVio.CommonIniFile(ValteRio.HardWareCfgPath);
            // Comes from the hardware configuration rather than the run file, so it is set even
            // when the run file is absent; it is true only when the stored integer is exactly 1.
            IsMultimeterLAN = ini1.ReadInt("SystemParameter", "MultimeterIsLAN", 0) == 1;

            // Without the run file every flag, limit and list keeps its field initializer value.
            if (!File.Exists(DemarcateCfgFile.DemarcateRunFile))
            {
                return;
            }

            DH.IO.IniFile iniFile = IniFile.CreateInstance(DemarcateCfgFile.DemarcateRunFile);
            // Each key falls back to the argument given to ToBoolean or ToInt32, which can differ
            // from the field initializer. A missing key and a missing file can therefore give
            // different values: IsSupportBridgeType7 becomes true for a missing key but stays
            // false for a missing file.
            ShowSignalController = iniFile.GetIniKeyValue("Common", "SignalSender").ToBoolean(false);
            ShowBalanceController = iniFile.GetIniKeyValue("Common", "BalanceController").ToBoolean(false);
            UsingDh43019VoltageRule = iniFile.GetIniKeyValue("Common", "IsVoltageLimited").ToBoolean(false);

            ShowPromptMessage = iniFile.GetIniKeyValue("Common", "ShowMessage").ToBoolean(false);
            ForceRestoreParameter = iniFile.GetIniKeyValue("Common", "ForceRestore").ToBoolean(true);
            ZeroDecmarcateMinute = iniFile.GetIniKeyValue("Common", "ZeroMinuteUnit").ToBoolean(true);
            AllowWriteLog = iniFile.GetIniKeyValue("Common", "WriteLog").ToBoolean(false);

            IsStandardDeviationEnabled = iniFile.GetIniKeyValue("Common", "StandardDeviationEnabled").ToBoolean(false);

            ShowSensorCfg = iniFile.GetIniKeyValue("Common", "ShowSensorCfg").ToBoolean(false);
            ShowSensorCalibration = iniFile.GetIniKeyValue("Common", "ShowSensorCalibration").ToBoolean(false);


            //标定版本
            DemarcateVersion dVersion;
            string demarcateVersion = iniFile.GetIniKeyValue("Common", "Version");
            // A Version value that does not parse falls back to Common.
            if (!demarcateVersion.TryParseEnum(true, out dVersion))
            {
                dVersion = DemarcateVersion.Common;
            }
            DemarcateVersion = dVersion;

            IsInnerVersion = iniFile.GetIniKeyValue("Common", "InnerVersion").ToBoolean(false);
            IsShowWave = iniFile.GetIniKeyValue("Common", "ShowWave").ToBoolean(false);
            IsBase29Channel288Version = iniFile.GetIniKeyValue("Common", "B29CH288").ToBoolean(false);
            IsSpecial43018Demarcate = iniFile.GetIniKeyValue("Common", "IsSpecial43018Demarcate").ToBoolean(false);


            //电压标准
            ShowVoltageMeasureValue = iniFile.GetIniKeyValue("Voltage", "ShowMeasureValue").ToBoolean(true);
            UsingAbsoluteValueStat = iniFile.GetIniKeyValue("Voltage", "AbsStat").ToBoolean(true);
            StrainSourceMaxScope = iniFile.GetIniKeyValue("Strain", "MaxScope").ToInt32(99990);
            VoltageSourceMaxScope = iniFile.GetIniKeyValue("Voltage", "MaxScope").ToInt32(99990);
            VoltageStandard10Multiple = iniFile.GetIniKeyValue("Voltage", "Multiple").ToBoolean(false);

            //响应项限制
            DemarcateItemLimited = iniFile.GetIniKeyValue("ItemDefines", "IsLimited").ToBoolean(false);
            // The allowed items are read only when IsLimited is set.
            if (DemarcateItemLimited)
            {
                DemarcateLimitedItems.Clear();
                // Item keys are one-based, so ItemCount=2 reads Item1 and Item2, each stored
                // upper-cased; a count of zero or less reads nothing.
                int count = iniFile.GetIniKeyValue("ItemDefines", "ItemCount").ToInt32(0);
                for (int i = 1; i <= count; i++)
                {
                    string item = iniFile.GetIniKeyValue("ItemDefines", "Item" + i.ToString());
                    DemarcateLimitedItems.Add(item.ToUpper());
                }
            }

            //43018的3线制半桥和1/4桥的标定文字替换
            IsSupportBridgeQuarter = iniFile.GetIniKeyValue("Common", "IsSupportBridgeQuarter").ToBoolean(false);
            IsSupportBridgeType7 = iniFile.GetIniKeyValue("Common", "IsSupportBridgeType7").ToBoolean(true);
            IsSupportBridgeType8 = iniFile.GetIniKeyValue("Common", "IsSupportBridgeType8").ToBoolean(true);


            NotNeedGndItems.Clear();
            // Ground-exemption keys are zero-based, Info0 to Info(Count-1), each holding a
            // comma-separated triple. For example, Count=1 with Info0 of "2,5,3" adds one entry
            // with InterfaceType 2, InstrumentType 5, AmpChannelType 3. A malformed entry makes
            // int.Parse throw inside the static constructor, which surfaces as a
            // TypeInitializationException on first use of the class.
            int c = iniFile.GetIniKeyValue("NotNeedGnd", "Count").ToInt32(0);
            for (int j = 0; j < c; j++)
            {
                string info = iniFile.GetIniKeyValue("NotNeedGnd", "Info" + j).ToString();
                string[] arr = info.Split(',');
                NotNeedGndInfo inf = new NotNeedGndInfo();
                inf.InterfaceType = int.Parse(arr[0]);
                inf.InstrumentType = int.Parse(arr[1]);
                inf.AmpChannelType = int.Parse(arr[2]);
                NotNeedGndItems.Add(inf);
            }
        }

        /// <summary>
        /// Only Instance calls this, so every consumer shares one object whose interface fields
        /// start null until assigned.
        /// </summary>
        private DemarcateEnv()
        {
            IsParameterDownloaded = false;
        }

        /// <summary>
        /// 在整个应用程序周期内可读写的实例
        /// </summary>
        public static DemarcateEnv Instance
        {
            // Double-checked locking: the outer null test avoids the lock once the instance
            // exists. The inner test stops two threads that both passed the outer test from each
            // creating an instance.
            get
            {

                if (m_instance == null)
                {
                    lock (m_locker)
                    {
                        if (m_instance == null)
                        {
                            m_instance = new DemarcateEnv();
                        }
                    }
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Assigned by outside code after the instance exists. HardWare is needed by the parameter,
        /// bridge and matching methods, and SysMainController by every channel, group, export and
        /// instrument query; calling those before assignment throws NullReferenceException.
        /// </summary>
        public IHardWareCtrl HardWare;
        public IMainController SysMainController;
        public IProcessChatEvent ProcessChatEvent;
        public IAnalysisTime OnlineAnalysisTime;
        /// <summary>
        /// Read by the parameterless UsefullChannels for its measure-type filter, so it must be set
        /// before that call.
        /// </summary>
        public DemarcateItem CurrentDemarcateItem;

        /// <summary>
        /// Returns used analog channels whose measure type is in the current item's MeasureType
        /// list; an empty list disables the type filter.
        /// </summary>
        public List<Channel.HardChannel> UsefullChannels()
        {

            GroupChannelManage groupChannelManage = Instance.SysMainController.GetOnLineGroupChannelManage();
            return groupChannelManage.GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE).Where(e => e.IsChannelUsed() && (CurrentDemarcateItem.MeasureType.Count < 1 || CurrentDemarcateItem.MeasureType.Contains((MEASURE_TYPE)e.MeasureType))).ToList();
        }
        /// <summary>
        /// 是否已经下载过参数
        /// </summary>
        public bool IsParameterDownloaded { get; set; }





        /// <summary>
        /// Port, 43018 machine id and calibration channel id pairs, rebuilt wholesale by
        /// SetlstWpfMatchChn and searched by the ReadMatchChn overloads and CurrentDemarcateChn.
        /// </summary>
        private List<MatchChn> m_lstMatchChn = new List<MatchChn>();

        /// <summary>
        /// 写日志到指定的文件夹中
        /// </summary>
        public void WriteLog(string log)
        {
            // Does nothing unless WriteLog was enabled in the run file, so logging calls can stay
            // in place.
            if (!AllowWriteLog)
            {
                return;
            }
            // Forward slashes become backslashes and a trailing backslash is ensured, so a base of
            // X/Y gives X\Y\Logs\demarcate.log.
            string dir = ObdeVio.Utility.BaseDir.Replace("/", "\\");
            if (!dir.EndsWith("\\"))
            {
                dir += "\\";
            }
            string path = dir + "Logs\\";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            string filename = path + "demarcate.log";
            // The file is opened in append mode and closed on each call, adding one line per
            // entry.
            using (StreamWriter sw = new StreamWriter(filename, true))
            {
                sw.WriteLine(log);
                sw.Close();
            }
        }

        internal Dictionary<string, DemarcateBridgeType> ReadBridgeTypes(HardChannel channel)
        {
            // Parameter 28 supplies the names and parameter 88 the ids. The two lists are paired
            // by index, so the names list needs at least as many entries as the ids list.
            List<string> itemNames = HardWare.GetParamSelectValue(channel, 28);
            List<string> itemIds = HardWare.GetParamSelectValue(channel, 88);
            Dictionary<string, DemarcateBridgeType> dic = new Dictionary<string, DemarcateBridgeType>();
            for (int i = 0; i < itemIds.Count; i++)
            {
                int id = Convert.ToInt32(itemIds[i]);
                DemarcateBridgeType info = new DemarcateBridgeType();
                info.InnerName = itemNames[i];
                info.Id = id;
                info.DisplayName = "";
                // With quarter-bridge support, ids 0, 1 and 5 always get a display text, and ids 6
                // and 7 only when their type flag is on; without it, only ids 1 and 5 do. Any
                // other id hits continue and never reaches the dictionary.
                if (IsSupportBridgeQuarter)
                {
                    if (id == 0)
                    {
                        info.DisplayName = ObdeVio.MultiLanguage.GetText(35310);
                    }
                    else if (id == 1)
                    {
                        info.DisplayName = ObdeVio.MultiLanguage.GetText(35309);
                    }
                    else if (id == 5)
                    {
                        info.DisplayName = ObdeVio.MultiLanguage.GetText(35308);
                    }
                    else if (id == 6 && IsSupportBridgeType7)
                    {
                        info.DisplayName = ObdeVio.MultiLanguage.GetText(35360);
                    }
                    else if (id == 7 && IsSupportBridgeType8)
                    {
                        info.DisplayName = ObdeVio.MultiLanguage.GetText(35361);
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    if (id == 1)
                    {
                        info.DisplayName = ObdeVio.MultiLanguage.GetText(35309);
                    }
                    else if (id == 5)
                    {
                        info.DisplayName = ObdeVio.MultiLanguage.GetText(35308);
                    }
                    else
                    {
                        continue;
                    }
                }
                // Keyed by display text; Add throws ArgumentException if two ids resolve to the
                // same text.
                dic.Add(info.DisplayName, info);
            }
            return dic;
        }
        public List<ShowParamInfo> GetShowParamList(int instrumentType, int interfaceType, int measureType)
        {
            return Instance.HardWare.GetShowParamList(instrumentType, interfaceType, measureType);
        }
        public ProjectRunParam GetDataFileOption()
        {
            return Instance.SysMainController.GetProjectRunParam();
        }
        public void ExportDemarcateResult(ProjectRunParam fileOption, TemplateControl templateControl, ReportHeaderControl reportHeaderControl)
        {
            // The project folder is built by plain concatenation, so CreateProjectDir must carry
            // its own trailing separator.
            string dir = fileOption.CreateProjectDir + fileOption.ProjectName;
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            int demarcateInstrumentType, demarcateInterfaceType;
            GetDefaultInstrumentInfo(out demarcateInstrumentType, out demarcateInterfaceType);
            string prefix = Channel.IniCfgQuery.GetInstrumentName(demarcateInstrumentType, demarcateInterfaceType);
            // The name is the instrument name, then the template name, then an optional date
            // suffix. After that comes a time suffix or, only when time is off, a number suffix
            // from StartNum, which is incremented on the caller's object.
            string name = prefix + templateControl.TemplateName;
            if (fileOption.IsDateStoring)
            {
                name += "_" + DateTime.Now.ToString(fileOption.DateStrFormat);
            }
            if (fileOption.IsTimeStoring)
            {
                name += "_" + DateTime.Now.ToString(fileOption.TimeStrFormat);
            }
            else if (fileOption.IsNumStoring)
            {
                name += "_" + fileOption.StartNum++;
            }
            dir += "\\" + name + ".xlsx";
            // On a name clash the last underscore suffix of the file name is replaced by the next
            // StartNum, or a number is appended when the name has none. With StartNum 4, both
            // A_B.xlsx and A.xlsx become A_4.xlsx. This repeats until an unused name is found.
            while (File.Exists(dir))
            {
                int cut = dir.LastIndexOf('_');
                // An underscore before the last backslash lies in the folder path, so the cut
                // falls just before the extension instead.
                if (cut <= dir.LastIndexOf('\\'))
                {
                    cut = dir.Length - ".xlsx".Length;
                }
                dir = dir.Substring(0, cut);
                dir = dir + "_" + fileOption.StartNum++ + ".xlsx";
            }

            // The tip is hidden in finally so it closes whether Save succeeds or fails; a failure
            // is shown in a message box and not rethrown.
            SysMainController.ShowTip(ObdeVio.MultiLanguage.GetText(35362), false);
            try
            {
                templateControl.Save(reportHeaderControl.Comment, dir);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, ObdeVio.MultiLanguage.GetText(35363), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                SysMainController.HideTip();
            }
        }
        /// <summary>
        /// Used analog channels of the whole system; a negative measureType disables the type
        /// filter.
        /// </summary>
        public List<HardChannel> UsefullChannels(int measureType)
        {

            GroupChannelManage groupChannelManage = Instance.SysMainController.GetOnLineGroupChannelManage();
            return groupChannelManage.GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE).Where(e => e.IsChannelUsed() && (measureType < 0 || e.MeasureType == measureType)).ToList();
        }
        /// <summary>
        /// Matches any of several types; an empty list means all types.
        /// </summary>
        public List<HardChannel> UsefullChannels(List<MEASURE_TYPE> measureTypes)
        {
            GroupChannelManage groupChannelManage = Instance.SysMainController.GetOnLineGroupChannelManage();
            return groupChannelManage.GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE).Where(e => e.IsChannelUsed() && (measureTypes.Count < 1 || measureTypes.Contains((MEASURE_TYPE)e.MeasureType))).ToList();
        }
        public List<HardChannel> UsefullChannels(int measureType, int chnGroupId)
        {
            // -1 means the whole system; any other id that matches no group yields an empty list
            // rather than null.
            if (chnGroupId == -1)
            {
                return UsefullChannels(measureType);
            }
            ChannelGroup group = ReadChannelGroup(chnGroupId);
            if (group == null)
            {
                return new List<HardChannel>();
            }
            return group.GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE).Where(e => e.IsChannelUsed() && (measureType < 0 || e.MeasureType == measureType)).ToList();
        }
        public List<HardChannel> UsefullChannels(List<MEASURE_TYPE> measureTypes, int chnGroupId)
        {
            if (chnGroupId == -1)
            {
                return UsefullChannels(measureTypes);
            }
            ChannelGroup group = ReadChannelGroup(chnGroupId);
            if (group == null)
            {
                return new List<HardChannel>();
            }
            return group.GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE).Where(e => e.IsChannelUsed() && (measureTypes.Count < 1 || measureTypes.Contains((MEASURE_TYPE)e.MeasureType))).ToList();
        }
        /// <summary>
        /// Wraps the single type in a list. Unlike UsefullChannels(int), a negative value is not
        /// treated as any type here: the list is non-empty, so only channels with exactly that
        /// MeasureType pass.
        /// </summary>
        public List<HardChannel> UsefullChannels(int measureType, int chnGroupId, DemarcateScope eScope)
        {
            List<MEASURE_TYPE> lstMeasure = new List<MEASURE_TYPE>();
            lstMeasure.Add((MEASURE_TYPE)measureType);
            return UsefullChannels(lstMeasure, chnGroupId, eScope);
        }
        public List<HardChannel> UsefullChannels(List<MEASURE_TYPE> measureTypes, int chnGroupId, DemarcateScope eScope)
        {
            // System scope filters analog channels. Every other scope filters first-level
            // amplifier channels, of the whole system when chnGroupId is -1 or of the matching
            // group otherwise.
            if (eScope == DemarcateScope.System)
            {
                return UsefullChannels(measureTypes, chnGroupId);
            }
            if (chnGroupId == -1)
            {
                GroupChannelManage groupChannelManage = Instance.SysMainController.GetOnLineGroupChannelManage();
                return groupChannelManage.GetFirstLevelAmpChannel().Where(e => e.IsChannelUsed() && (measureTypes.Count < 1 || measureTypes.Contains((MEASURE_TYPE)e.MeasureType))).ToList();
            }
            ChannelGroup group = ReadChannelGroup(chnGroupId);
            if (group == null)
            {
                return new List<HardChannel>();
            }
            List<HardChannel> lstAmpChn = group.GetFirstLevelAmpChannel();
            return lstAmpChn.Where(e => e.IsChannelUsed() && (measureTypes.Count < 1 || measureTypes.Contains((MEASURE_TYPE)e.MeasureType))).ToList();
        }
        /// <summary>
        /// 获取所有通道组
        /// </summary>
        public List<ChannelGroup> ReadChannelGroups()
        {
            GroupChannelManage groupChannelManage = SysMainController.GetOnLineGroupChannelManage();
            return groupChannelManage.GetAllChannelGroup();
        }
        /// <summary>
        /// 根据ID获取指定的通道组
        /// </summary>
        public ChannelGroup ReadChannelGroup(int groupId)
        {
            // Linear search returning the first group with the id, or null when none matches; the
            // group list is fetched fresh on each call.
            List<ChannelGroup> lstGroup = ReadChannelGroups();
            ChannelGroup retrunGroup = null;
            foreach (ChannelGroup g in lstGroup)
            {
                if (g.GetChannelGroupID() == groupId)
                {
                    retrunGroup = g;
                    break;
                }
            }
            return retrunGroup;
        }
        public List<HardChannel> ReadChannels(DemarcateScope demarcateScope)
        {
            GroupChannelManage groupChannelManage = Instance.SysMainController.GetOnLineGroupChannelManage();
            // Both lists are fetched before the scope is checked. System returns analog channels,
            // ShuCai the calibrate acquisition channels, and any other scope the first-level
            // amplifier channels.
            List<HardChannel> lstCal = groupChannelManage.GetAllCalibrateAcqChannel();
            List<HardChannel> lstAmp = groupChannelManage.GetFirstLevelAmpChannel();
            if (demarcateScope == DemarcateScope.System)
            {
                return groupChannelManage.GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            }
            else if (demarcateScope == DemarcateScope.ShuCai)
            {
                return lstCal;
            }
            return lstAmp;
        }
        public List<HardChannel> ReadChannels(DemarcateScope demarcateScope, int chnGroupId)
        {
            // Here -1 is looked up like any other id, and an unmatched id gives an empty list.
            ChannelGroup group = ReadChannelGroup(chnGroupId);
            if (group == null)
            {
                return new List<HardChannel>();
            }
            if (demarcateScope == DemarcateScope.System)
            {
                return group.GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            }
            else if (demarcateScope == DemarcateScope.ShuCai)
            {
                return group.GetAllCalibrateAcqChannel();
            }
            else
            {
                return group.GetFirstLevelAmpChannel();
            }
        }
        public void GetDefaultInstrumentInfo(out int nDefaultInstrumentType, out int nInterfaceType)
        {
            SysMainController.GetDefaultInstrumentInfo(out nDefaultInstrumentType, out nInterfaceType);
        }
        public List<string> GetParamSelectValue(HardChannel channel, int parameterId)
        {
            return HardWare.GetParamSelectValue(channel, parameterId);
        }
        public string GetParamValue(HardChannel channel, int parameterId)
        {
            return HardWare.GetParamValue(channel, parameterId);
        }
        public string ToFrequenceString(float frequence)
        {
            // Values under 1000 print as they are; larger ones are scaled with a K or M suffix, so
            // 500 gives "500", 2500 gives "2.5K" and 2000000 gives "2M". FromFreqString reads
            // these forms back.
            if (frequence < 1000f)
            {
                return frequence.ToString();
            }
            float kilo = frequence / 1000f;
            if (kilo < 1000f)
            {
                return kilo + "K";
            }
            return string.Format("{0}M", kilo / 1000f);
        }
        public float FromFreqString(string frequence)
        {
            // Case is ignored and a Hz suffix is dropped before the K or M multiplier is applied,
            // so "2.5kHz" becomes "2.5K" and returns 2500. Text that is not a number after
            // stripping makes Convert.ToSingle throw.
            string text = frequence.ToUpper();
            if (text.EndsWith("HZ"))
            {
                text = text.Replace("HZ", string.Empty);
            }
            if (text.EndsWith("K"))
            {
                return Convert.ToSingle(text.Replace("K", string.Empty)) * 1000f;
            }
            if (text.EndsWith("M"))
            {
                return Convert.ToSingle(text.Replace("M", string.Empty)) * 1000f * 1000f;
            }
            return Convert.ToSingle(text);
        }
        public bool GetIsUseMatchChn()
        {
            // Read from the run file on every call rather than in the static constructor, so a
            // value written by SetIsUseMatchChn is seen at once.
            DH.IO.IniFile iniFile = IniFile.CreateInstance(DemarcateCfgFile.DemarcateRunFile);
            return iniFile.GetIniKeyValue("Common", "IsUseMatchChn").ToBoolean(false);
        }
        public void InitMatchChn()
        {
            List<int> lstPort;
            int boundRate;
            // If the port and baud-rate query for the current signal source fails, the existing
            // match list is left unchanged.
            if (!Instance.HardWare.GetSignalPortAndBoundRate((int)SignalSourceHelper.GetSignalSourceType(), out lstPort, out boundRate))
            {
                return;
            }
            List<WpfMatchChn> lstWpfMatchChn = new List<WpfMatchChn>();
            int machineId = 0;
            for (int i = 0; i < lstPort.Count; i++)
            {
                // Ports go from zero-based to one-based, and the returned machine id is also
                // raised by one before that port's pairs are read; ports whose machine id cannot
                // be read are skipped. Port 0 with machine id 2 reads port 1, machine 3.
                int portId = lstPort[i] + 1;
                if (Instance.HardWare.GetStrainSignalMachineID(portId, out machineId))
                {
                    machineId++;
                    lstWpfMatchChn.AddRange(WpfMatchChn.ReadParameter(portId, machineId));
                }
            }
            // Replaces the whole match list, so a successful query that yields no readable ports
            // empties it.
            Instance.SetlstWpfMatchChn(lstWpfMatchChn);
        }
        public void SetIsUseMatchChn(bool isUse)
        {
            DH.IO.IniFile iniFile = IniFile.CreateInstance(DemarcateCfgFile.DemarcateRunFile);
            // Stored as bool.ToString(), that is True or False.
            iniFile.WriteIniKey("Common", "IsUseMatchChn", isUse.ToString());
        }
        public void SetlstWpfMatchChn(List<WpfMatchChn> lstWpfMatchChn)
        {
            // Each WpfMatchChn yields two entries, one per 43018 machine, and the EX1629 values
            // become zero-based: an EX1629_1 of 3 is stored as ChnID_Demarcate 2.
            m_lstMatchChn.Clear();
            foreach (WpfMatchChn wpfMatch in lstWpfMatchChn)
            {
                MatchChn first = new MatchChn();
                first.PortID = wpfMatch.PortID;
                first.MachineID_43018 = wpfMatch.MachineID_43018_1;
                first.ChnID_Demarcate = wpfMatch.EX1629_1 - 1;
                m_lstMatchChn.Add(first);
                MatchChn second = new MatchChn();
                second.PortID = wpfMatch.PortID;
                second.MachineID_43018 = wpfMatch.MachineID_43018_2;
                second.ChnID_Demarcate = wpfMatch.EX1629_2 - 1;
                m_lstMatchChn.Add(second);
            }
        }
        public List<MatchChn> GetAllMatchChn()
        {
            // Returns the live list itself, so later rebuilds and caller changes show through it.
            return m_lstMatchChn;
        }
        public bool ReadMatchChn(int machineId, int chnId, ref int returnPortID, ref int returnChnID)
        {
            // Matches on the zero-based calibration channel id and stops at the first hit. On a
            // hit the 43018 machine id goes to returnChnID and the port to returnPortID; otherwise
            // both ref values keep what the caller passed and false is returned.
            bool found = false;
            foreach (MatchChn match in m_lstMatchChn)
            {
                if (match.ChnID_Demarcate == chnId)
                {
                    returnChnID = match.MachineID_43018;
                    returnPortID = match.PortID;
                    found = true;
                    break;
                }
            }
            return found;
        }
        public List<MatchChn> ReadMatchChn(int machine43018Id)
        {
            // Collects every pair on the given 43018 machine into a new list; CurrentDemarcateChn
            // gives the same result through FindAll.
            List<MatchChn> lstResult = new List<MatchChn>();
            foreach (MatchChn match in m_lstMatchChn)
            {
                if (match.MachineID_43018 == machine43018Id)
                {
                    lstResult.Add(match);
                }
            }
            return lstResult;
        }
        public List<MatchChn> CurrentDemarcateChn(int dh43018index)
        {
            return m_lstMatchChn.FindAll(match => match.MachineID_43018 == dh43018index);
        }

        /// <summary>
        /// These static readonly values are kept as written only when the run file is missing.
        /// Otherwise the static constructor, which runs after these initializers, replaces each one
        /// it reads.
        /// </summary>
        public static readonly bool IsBase29Channel288Version = false;

        private static object m_locker = new object();
        private static DemarcateEnv m_instance = null;

        public static readonly bool IsSpecial43018Demarcate = false;
        public static readonly bool AllowWriteLog = false;
        //是否标准偏差
        public static readonly bool IsStandardDeviationEnabled = false;
        public static readonly DemarcateVersion DemarcateVersion = DemarcateVersion.Common;
        public static readonly bool IsInnerVersion = false;
        public static readonly bool IsShowWave = false;
        public static readonly bool ForceRestoreParameter = true;
        public static readonly bool ZeroDecmarcateMinute = true;
        /// <summary>
        /// Unlike the flags around it, this is writable shared state and is not loaded from the run
        /// file.
        /// </summary>
        public static DemarcateScope CurrentDemarcateScope = DemarcateScope.System;
        public static readonly bool ShowSignalController = false;
        public static readonly bool ShowBalanceController = false;
        public static readonly bool ShowSensorCfg = false;
        public static readonly bool ShowSensorCalibration = false;
        public static readonly bool UsingDh43019VoltageRule = true;
        public static readonly bool ShowVoltageMeasureValue = true;

        /// <summary>
        /// 是否对绝对值进行统计（相对于最大值和最小值来说）
        /// </summary>
        public static readonly bool UsingAbsoluteValueStat = true;
        /// <summary>
        /// 应变源1/4桥标定范围
        /// </summary>
        public static readonly int StrainSourceMaxScope = 99990;
        /// <summary>
        /// 电压源0-2v量程范围
        /// </summary>
        public static readonly int VoltageSourceMaxScope = 99990;
        /// <summary>
        /// 电压量程是否是1-10V
        /// </summary>
        public static readonly bool VoltageStandard10Multiple = false;
        /// <summary>
        /// 标定项限制，用以某个客户版本可能只标定电流
        /// </summary>
        public static readonly bool DemarcateItemLimited = false;
        /// <summary>
        /// 被允许标定的通道类型列表
        /// </summary>
        public static readonly List<string> DemarcateLimitedItems = new List<string>();
        /// <summary>
        /// 是否显示提示信息，如目前可用于显示目标采样频率
        /// </summary>
        public static readonly bool ShowPromptMessage = false;
        /// <summary>
        /// Evaluated once at type initialization from the text resources; the three String values
        /// use the same text ids that ReadBridgeTypes uses for bridge ids 0, 1 and 5.
        /// </summary>
        public static string BridgeQuarter = ObdeVio.MultiLanguage.GetText(35357);
        public static string BridgeHalf = ObdeVio.MultiLanguage.GetText(35358);
        public static string BridgeFull = ObdeVio.MultiLanguage.GetText(35359);
        public static string StringBridgeQuarter = ObdeVio.MultiLanguage.GetText(35310);
        public static string StringBridgeHalf = ObdeVio.MultiLanguage.GetText(35309);
        public static string StringBridgeFull = ObdeVio.MultiLanguage.GetText(35308);

        /// <summary>
        /// 是否支持1/4桥，只对43018模块有效
        /// </summary>
        public static readonly bool IsSupportBridgeQuarter = false;
        public static readonly bool IsSupportBridgeType7 = false;
        public static readonly bool IsSupportBridgeType8 = false;
        /// <summary>
        /// Loaded from the hardware configuration even when the run file is absent.
        /// </summary>
        public static readonly bool IsMultimeterLAN = false;

        /// <summary>
        /// Filled by the static constructor from the NotNeedGnd section; it stays empty when the
        /// run file is missing or Count is zero.
        /// </summary>
        public static readonly List<NotNeedGndInfo> NotNeedGndItems = new List<NotNeedGndInfo>();
    }

    /// <summary>
    /// One bridge choice built by ReadBridgeTypes: Id from parameter 88, InnerName the paired entry
    /// from parameter 28, and DisplayName the localized text that also serves as the dictionary
    /// key.
    /// </summary>
    class DemarcateBridgeType
    {
        public int Id;
        public string DisplayName;
        public string InnerName;
    }

    /// <summary>
    /// One NotNeedGnd entry; the fields take positions 0, 1 and 2 of the comma-separated Info
    /// value, in InterfaceType, InstrumentType, AmpChannelType order.
    /// </summary>
    public class NotNeedGndInfo
    {
        public int InterfaceType;
        public int InstrumentType;
        public int AmpChannelType;
    }

    /// <summary>
    /// Carries a Commander to event handlers; the value is fixed at construction and exposed
    /// read-only.
    /// </summary>
    public sealed class CommanderFiredEventArgs : EventArgs
    {
        private Commander m_eCommander;
        public CommanderFiredEventArgs(Commander commander)
        {
            m_eCommander = commander;
        }


        public Commander Commander
        {
            get
            {
                return m_eCommander;
            }
        }

    }
}
