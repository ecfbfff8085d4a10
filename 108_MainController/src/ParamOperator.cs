/*
 * Reads startup settings from the ini file and global options, saves every parameter to XML or
 * Excel, and loads channel parameters from XML or an Excel workbook. An Excel load turns sheet
 * names into measure type IDs and column names into parameter IDs, then sends the values to
 * hardware through one of two paths chosen by m_bUseNewLoadParam: batched ParamCore phases, or a
 * per-row ModifyParam loop that reads each value back. Loads are bracketed by FireParamPreChange
 * and FireParamChanged. Saving stops sampling first and can restart it afterwards. The hardware,
 * controller, channel manager and option fields must be assigned before these methods run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Xml;
using Channel;
using Common;
using ObdeVio;
using FenbeVel;
using Algorithm;
using ParamSetup;
using ViewControl;
using MSOffice;
using Project;

namespace MainController
{
    public partial class ParamOperator : IParamOperator
    {
        #region vars
        /// <summary>
        /// Hardware controller that receives parameter writes and readbacks, the final download,
        /// and the pre-change, changed and link-change notifications.
        /// </summary>
        public IHardWareCtrl m_HardwareUser = null;
        public IMainController m_MainConroller = null;

        /// <summary>
        /// Online channel manager; DownChannelParam looks up analog channels in it by two
        /// zero-based indexes and passes all its channel keys to SetupHardWare.
        /// </summary>
        public GroupChannelManage m_OnlineGroupChannelManage = null;
        public IAnalysisManage m_OnlineAnalysisManage = null;

        /// <summary>
        /// ReadCfg writes into m_SystemOption right after ReadGlobalOption returns, so this has to
        /// be non-null by then.
        /// </summary>
        public SystemGlobalOption m_GlobalOption = null;

        /// <summary>
        /// Both flags are true when their ini key is 1 or absent, since the default passed to
        /// ReadInt is 1.
        /// </summary>
        public bool m_bSaveSelectValue = false;
        public bool m_bUseNewLoadParam = false;

        public string m_AppPath = null;
        public string m_FilePath = null;

        Dictionary<Channel_Key, List<Channel_Key>> m_DicChannekStatus = null;

        bool m_IsChannelParamChange = false;

        /// <summary>
        /// Backing delegates for the explicit event accessors below; LoadAllParamXML invokes
        /// paramLoadHandler directly after a null check.
        /// </summary>
        private EventHandler<ParamEvent> paramLoadHandler;
        private EventHandler<ParamSaveEvent> paramSaveHandler;
        private EventHandler<EventArgs> paramChanged;
        #endregion

        #region Event

        public event EventHandler<ParamEvent> EventParamLoad
        {
            add { paramLoadHandler += value; }
            remove { paramLoadHandler -= value; }
        }

        public event EventHandler<ParamSaveEvent> EventParamSave
        {
            add { paramSaveHandler += value; }
            remove { paramSaveHandler -= value; }
        }

        /// <summary>
        /// Handlers added to EventParamNew are stored in paramChanged.
        /// </summary>
        public event EventHandler<EventArgs> EventParamNew
        {
            add { paramChanged += value; }
            remove { paramChanged -= value; }
        }

        #endregion
        #region Load and Save

        /// <summary>
        /// The order matters: the global options are read first, and AllowScopeSample takes
        /// DefScopeSampleStatus only when that read returns false. AllowScope = 0 then forces it
        /// off whatever the earlier steps set. MaxCountFromFile is clamped to at least 32768, so an
        /// ini value of 16384 becomes 32768. The buffer count defaults to 204800 when the key is
        /// absent.
        /// </summary>
        public void ReadCfg(CommonIniFile iniFile)
        {
            m_AppPath = AppDomain.CurrentDomain.BaseDirectory;
            m_bSaveSelectValue = iniFile.ReadInt("SystemParameter", "SaveSelectValue", 1) == 1;
            m_bUseNewLoadParam = iniFile.ReadInt("SystemParameter", "NewLoadParam", 1) == 1;            
            m_FilePath = m_AppPath + "config\\Param.dhp";
            int nDefScopeSample = iniFile.ReadInt("SystemParameter", "DefScopeSampleStatus", 1);
            if (!ReadGlobalOption(m_FilePath))
            {
                m_GlobalOption.m_SystemOption.AllowScopeSample = (nDefScopeSample == 1);
            }
            int nBufferCount = iniFile.ReadInt("SystemParameter", "DefaultBufferCount", 200 * 1024);
            m_GlobalOption.m_SystemOption.SetMemoryBufferCount(nBufferCount);
            m_GlobalOption.m_SystemOption.MaxCountReadFromFile = iniFile.ReadInt("SystemParameter", "MaxCountFromFile", 512 * 1024);
            if (m_GlobalOption.m_SystemOption.MaxCountReadFromFile < (32 * 1024))
            {
                m_GlobalOption.m_SystemOption.MaxCountReadFromFile = 32 * 1024;
            }
            int nAllowScopeSample = iniFile.ReadInt("SystemParameter", "AllowScope", 1);
            if (nAllowScopeSample == 0)
            {
                m_GlobalOption.m_SystemOption.AllowScopeSample = false;
            }                        
        }

        /// <summary>
        /// Builds a new document with a JalneTec root element, lets SaveParam fill that root, and
        /// writes the file. It returns true whenever it completes; a failure in doc.Save throws
        /// instead of returning false.
        /// </summary>
        public bool SaveAllParamXML(string path)
        {
            XmlElement ele = null;
            XmlDocument doc = Utility.NewXmlDoc("JalneTec", out ele);
            SaveParam(ele);
            doc.Save(path);
            return true;
        }

        /// <summary>
        /// Sampling is stopped before anything is written, so the saved state is not changing while
        /// it is saved. Paths that end in localized text 1061 or 1075 are written as XML; every
        /// other path goes to Excel. A failed Excel save shows a warning. A successful one asks
        /// whether to open the file, and Process.Start opens it with its associated application.
        /// Exceptions are logged and the tip is hidden. The scope sample restart sits outside the
        /// try, so it also runs after a failure.
        /// </summary>
        public void SaveAllParam(string path, bool bScopeSample = true)
        {
            m_MainConroller.StopSample(false);
            try
            {
                m_MainConroller.ShowTip(MultiLanguage.GetText(353), false);
                if (path.EndsWith(MultiLanguage.GetText(1061), StringComparison.CurrentCultureIgnoreCase))
                {
                    SaveAllParamXML(path);
                }
                else if (path.EndsWith(MultiLanguage.GetText(1075), StringComparison.CurrentCultureIgnoreCase))
                {
                    SaveAllParamXML(path);
                }
                else if (!SaveParamToExcel(path))
                {
                    DHMsgBox.Show(MultiLanguage.GetText(19411) + "\r\n" + MultiLanguage.GetText(247), DHMsgBoxIcon.Warning, null, false, 9);
                }
                else if (DHMsgBox.Show(string.Format(MultiLanguage.GetText(4064), path), DHMsgBoxIcon.Question, null, false, 9))
                {
                    Process.Start(path);
                }
                m_MainConroller.HideTip();
            }
            catch (Exception ex) 
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                m_MainConroller.HideTip();
            }

            if (bScopeSample)
            {
                m_MainConroller.ScopSample();
            }
        }

        /// <summary>
        /// LoadAllParamXML loads parameters under the file's JalneTec node. After LoadParam
        /// returns, the load event and FireMacLinkChange run whatever bRet is, so listeners also
        /// see partially failed loads.
        /// </summary>
        public bool LoadAllParamXML(string path, out string errorInfo)
        {
            bool bRet;
            XmlNode docNode;
            errorInfo = "";
            // A missing file or a file without a JalneTec root returns false with an empty
            // errorInfo. The load event and the link-change notification are not raised.
            if (!File.Exists(path))
            {
                return false;
            }
            docNode = Utility.GetXmlNode(path, "JalneTec");
            if (docNode == null)
            {
                return false;
            }
            bRet = LoadParam(docNode, out errorInfo);
            if (paramLoadHandler != null)
            {
                paramLoadHandler(this, new ParamEvent(docNode));
            }
            // Notifies hardware listeners that machine links may have changed after the load.
            m_HardwareUser.FireMacLinkChange();
            docNode = null;
            return bRet;
        }

        /// <summary>
        /// Excel loading is only permitted when the main controller reports a nonzero control mode.
        /// </summary>
        protected bool IsParamCanDeal()
        {
            if (m_MainConroller.GetCSControlMode() != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The early exits (wrong control mode, null or empty workbook result) return false before
        /// any hardware notification. After the download the method returns the negation of bRet.
        /// If an exception is thrown, bRet stays false, so the method returns true.
        /// </summary>
        public bool LoadParamFromExcel(string path)
        {
            Stopwatch watch;
            Dictionary<string, MSOffice.MeasureParam> mps;
            bool bRet = false;
            if (!IsParamCanDeal())
            {
                return false;
            }
            watch = new Stopwatch();
            watch.Start();
            mps = MSOffice.MSExcel.LoadParamFromExcel(path);
            if (mps == null)
            {
                return false;
            }
            if (mps.Count == 0)
            {
                return false;
            }
            watch.Stop();
            Console.WriteLine("MSExcel.LoadParamFromExcel " + watch.ElapsedMilliseconds.ToString());
            try
            {
                // Start resumes the stopped Stopwatch rather than resetting it, so the second time
                // printed includes the Excel read time.
                watch.Start();
                // Pre-change and changed notifications bracket the download; FireParamChanged is
                // repeated in the catch so listeners still get the closing notification after an
                // exception.
                m_HardwareUser.FireParamPreChange();
                if (m_bUseNewLoadParam)
                {
                    bRet = DownChannelParamEx(mps);
                }
                else
                {
                    bRet = DownChannelParam(mps);
                }
                m_HardwareUser.FireParamChanged();
                watch.Stop();
                Console.WriteLine("LoadParamFromExcel " + watch.ElapsedMilliseconds.ToString());
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                m_HardwareUser.FireParamChanged();
            }
            return !bRet;
        }

        /// <summary>
        /// Batched loader. It builds the same sheet and column ID tables as DownChannelParam, then
        /// lets ParamCore apply measure types, parameter 90, the parameter IDs from
        /// GetNeedChangeParamID, and buffer settings across all channels. Only after that does it
        /// download and read back every channel once, check the result and show a summary box.
        /// </summary>
        private bool DownChannelParamEx(Dictionary<string, MSOffice.MeasureParam> mps)
        {
            int nMeasType = 0;
            Dictionary<int, MSOffice.MeasureParam> nMeasts = new Dictionary<int, MSOffice.MeasureParam>();
            foreach (KeyValuePair<string, MSOffice.MeasureParam> kv in mps)
            {
                // If two sheets resolve to the same measure type ID, the later one in enumeration
                // order overwrites the earlier entry.
                kv.Value.IsValid = IniCfgQuery.GetMeasureTypeID(kv.Key, out nMeasType);
                nMeasts[nMeasType] = kv.Value;
            }
            // Clears the caller's dictionary as well, since the same instance is passed in.
            mps.Clear();
            mps = null;
            int i;
            Dictionary<int, int> iVoltIndx = new Dictionary<int,int>();
            foreach (KeyValuePair<int,MSOffice.MeasureParam> kv in nMeasts)
            {
                nMeasType = kv.Key;
                MSOffice.MeasureParam mp = kv.Value;
                for (i = 0; i < mp.ChnNames.Count; i++)
                {
                    // Writes the resolved parameter ID into each column entry. When several
                    // columns resolve to 106, the last index wins in iVoltIndx.
                    mp.ChnNames[i].IsValid = IniCfgQuery.GetParamIDByName(nMeasType, mp.ChnNames[i].Name, out mp.ChnNames[i].ID);
                    if (mp.ChnNames[i].ID == 106)
                    {
                        iVoltIndx[nMeasType] = i;
                    }
                }
            }
            IHardWareCtrl hardwareCtrl = m_HardwareUser;
            ParamCore core = new ParamCore
            {
                m_HardWare = hardwareCtrl,
                m_GroupChannelManage = m_OnlineGroupChannelManage
            };
            Dictionary<Mac_Key, HardChannel> hardAll;
            Stopwatch watch = new Stopwatch();
            watch.Start();
            // hardAll, filled here, is the channel map the later ParamCore phases work on, so this
            // call must come first.
            core.ChangeAllChnMeasureType(nMeasts, iVoltIndx, out hardAll);
            watch.Stop();
            string msInfo = "ChangeAllChnMeasureType ";
            long mss = watch.ElapsedMilliseconds;
            Console.WriteLine(msInfo + mss.ToString());
            watch.Restart();
            // Parameter 90 is applied before the list from GetNeedChangeParamID is computed and
            // applied.
            core.ChangeAllChnParam(nMeasts, iVoltIndx, hardAll, 90);
            List<int> paramIds = core.GetNeedChangeParamID(nMeasts, iVoltIndx, hardAll);
            for (i = 0; i < paramIds.Count; i++)
            {
                core.ChangeAllChnParam(nMeasts, iVoltIndx, hardAll, paramIds[i]);
            }
            watch.Stop();
            Console.WriteLine("ChangeAllChnParam paramIDSize: " + paramIds.Count + " time: " + watch.ElapsedMilliseconds.ToString());
            watch.Restart();
            core.ChangeAllChnBufferParam(nMeasts, iVoltIndx, hardAll);
            watch.Stop();
            Console.WriteLine("ChangeAllChnBufferParam " + watch.ElapsedMilliseconds.ToString());
            watch.Restart();
            // Channel values are sent to the hardware and read back only once here, after all
            // ParamCore phases, and before CheckLoadParamCorrect compares them with the requested
            // values.
            hardwareCtrl.DownAndGetAllChannel();
            watch.Stop();
            Console.WriteLine("DownAndGetAllChannel " + watch.ElapsedMilliseconds.ToString());
            watch.Restart();
            core.CheckLoadParamCorrect(nMeasts, iVoltIndx);
            string errText;
            bool bNoError = ParamCore.GetShowText(nMeasts, out errText);
            watch.Stop();
            Console.WriteLine("CheckLoadParamCorrect " + watch.ElapsedMilliseconds.ToString());
            WpfUtil.WinMsgBox(errText, bNoError ? DHMsgBoxIcon.Information : DHMsgBoxIcon.Error);
            return bNoError;
        }

        /// <summary>
        /// Per-row loader. Each valid sheet needs a column with parameter ID 106. That column holds
        /// "a-b" with one-based indexes naming the target analog channel. Every other valid column
        /// is written with ModifyParam and read back, and IsUsed is cleared when the readback
        /// differs, which is what GetShowText reports from.
        /// </summary>
        private bool DownChannelParam(Dictionary<string, MSOffice.MeasureParam> mps)
        {
            int nMeasType = 0;
            
            Dictionary<int, MSOffice.MeasureParam> nMeasts = new Dictionary<int, MSOffice.MeasureParam>();
            foreach (KeyValuePair<string, MSOffice.MeasureParam> kv in mps)
            {
                kv.Value.IsValid = IniCfgQuery.GetMeasureTypeID(kv.Key, out nMeasType);
                nMeasts[nMeasType] = kv.Value;
            }
            mps.Clear();
            mps = null;
            int i;
            Dictionary<int,int> iVoltIndx = new Dictionary<int,int>();
            foreach (KeyValuePair<int,MSOffice.MeasureParam> kv in nMeasts)
            {
                nMeasType = kv.Key;
                MSOffice.MeasureParam mp = kv.Value;
                for (i = 0; i < mp.ChnNames.Count; i++)
                {
                    mp.ChnNames[i].IsValid = IniCfgQuery.GetParamIDByName(nMeasType, mp.ChnNames[i].Name, out mp.ChnNames[i].ID);
                    if (mp.ChnNames[i].ID == 106)
                    {
                        iVoltIndx[nMeasType] = i;
                    }
                }
            }
            IHardWareCtrl hardwareCtrl = m_HardwareUser;
            string errText;
            string[] indxs;
            int mm, iCha, imCha, ichCount, iTmpParam;
            int optionVolt;
            Channel_Key_Value key;
            HardChannel hardCha;
            List<Channel_Key_Value> offKeys = new List<Channel_Key_Value>();
            MSOffice.MeasureParam mp1;
            Stopwatch watch;
            Stopwatch watchAll = new Stopwatch();
            watchAll.Start();
            foreach (KeyValuePair<int,MSOffice.MeasureParam> kv in nMeasts)
            {
                nMeasType = kv.Key;
                mp1 = kv.Value;
                // Sheets whose name did not resolve, or that have no column with ID 106, are
                // skipped entirely.
                if (!mp1.IsValid || !iVoltIndx.ContainsKey(nMeasType))
                {
                    continue;
                }
                watch = new Stopwatch();
                optionVolt = iVoltIndx[nMeasType];
                for (mm = 0; mm < mp1.ChnValues.Count; mm++)
                {
                    watch.Restart();
                    // Rows whose cell count differs from the header column count are skipped, so
                    // column indexes always line up with ChnNames.
                    if (mp1.ChnValues[mm].Count != mp1.ChnNames.Count)
                    {
                        continue;
                    }
                    List<MSOffice.ChnValue> lvs = mp1.ChnValues[mm];
                    if (lvs.Count < optionVolt)
                    {
                        continue;
                    }
                    // For example "3-5" gives iCha 2 and ichCount 4 after the decrements. Zero,
                    // negative or non-numeric parts skip the row, and parts after the second dash
                    // are ignored.
                    indxs = lvs[optionVolt].Value.Split('-');
                    if (indxs == null || indxs.Length < 2)
                    {
                        continue;
                    }
                    if (!int.TryParse(indxs[0], out iCha))
                    {
                        continue;
                    }
                    if (!int.TryParse(indxs[1], out ichCount))
                    {
                        continue;
                    }
                    indxs = null;
                    iCha--;
                    ichCount--;
                    if (iCha < 0 || ichCount < 0)
                    {
                        continue;
                    }
                    hardCha = m_OnlineGroupChannelManage.GetAnalogChannel(iCha, ichCount);
                    if (hardCha == null)
                    {
                        continue;
                    }
                    // When the channel has a different measure type, parameter 4 is set to the
                    // sheet name first. The row is dropped if the readback does not match, since
                    // the other columns belong to that measure type.
                    if (hardCha.MeasureType != nMeasType)
                    {
                        hardwareCtrl.ModifyParam(hardCha, 4, mp1.Name, false, true);
                        if (hardwareCtrl.GetParamValue(hardCha, 4) != mp1.Name)
                        {
                            continue;
                        }
                    }
                    for (imCha = 0; imCha < mp1.ChnNames.Count; imCha++)
                    {
                        if (!mp1.ChnNames[imCha].IsValid)
                        {
                            continue;
                        }
                        // Marked used up front, then cleared below whenever a readback does not
                        // match the requested value.
                        lvs[imCha].IsUsed = true;
                        iTmpParam = mp1.ChnNames[imCha].ID;
                        switch (iTmpParam)
                        {
                            // ID 106 is the address column already consumed above and is not
                            // written to hardware.
                            case 106:
                                continue;
                            // ID 3 compares "ON"/"OFF" with the channel's current used state and
                            // queues the channel only when they differ. For example, a used
                            // channel with "OFF" is queued, and a used channel with "ON" is not.
                            // Queued channels are toggled together later by ChangeChannelUseFlag.
                            case 3:
                                if (hardCha.IsChannelUsed())
                                {
                                    if (lvs[imCha].Value == "ON")
                                    {
                                        continue;
                                    }
                                    key = new Channel_Key_Value(hardCha);
                                    offKeys.Add(key);
                                }
                                else
                                {
                                    if (lvs[imCha].Value == "OFF")
                                    {
                                        continue;
                                    }
                                    Channel_Key_Value key1 = new Channel_Key_Value(hardCha);
                                    offKeys.Add(key1);
                                }
                                continue;
                            // For IDs 7 and 9, both the requested and the read-back value go
                            // through CovertUnit before comparison, so a difference only in unit
                            // formatting is not counted as a failure.
                            case 7:
                            case 9:
                                hardwareCtrl.ModifyParam(hardCha, mp1.ChnNames[imCha].ID, lvs[imCha].Value, false, true);
                                string texOption = HardChannel.CovertUnit(lvs[imCha].Value);
                                string curValue = hardwareCtrl.GetParamValue(hardCha, mp1.ChnNames[imCha].ID);
                                curValue = HardChannel.CovertUnit(curValue);
                                if (curValue != texOption)
                                {
                                    lvs[imCha].IsUsed = false;
                                }
                                continue;
                                
                            // ID 8 breaks out of the switch to the write-and-verify step after it,
                            // which does the same as the default case.
                            case 8:
                                break;
                            default:
                                hardwareCtrl.ModifyParam(hardCha, mp1.ChnNames[imCha].ID, lvs[imCha].Value, false, true);
                                if (hardwareCtrl.GetParamValue(hardCha, mp1.ChnNames[imCha].ID) != lvs[imCha].Value)
                                {
                                    lvs[imCha].IsUsed = false;
                                }
                                continue;
                        }
                        hardwareCtrl.ModifyParam(hardCha, mp1.ChnNames[imCha].ID, lvs[imCha].Value, false, true);
                        if (hardwareCtrl.GetParamValue(hardCha, mp1.ChnNames[imCha].ID) != lvs[imCha].Value)
                        {
                            lvs[imCha].IsUsed = false;
                        }
                    }
                    watch.Stop();
                    Console.WriteLine("down " + hardCha.m_cMeaName + " time " + watch.ElapsedMilliseconds.ToString());
                }
            }
            watchAll.Stop();
            Console.WriteLine("DownAll " + watchAll.ElapsedMilliseconds.ToString());
            // Use-flag changes are applied in one batch after all rows, then the hardware is set
            // up with every channel key and link listeners are notified before the summary is
            // shown.
            if (offKeys.Count > 0)
            {
                hardwareCtrl.ChangeChannelUseFlag(offKeys);
            }
            hardwareCtrl.SetupHardWare(m_OnlineGroupChannelManage.GetAllChannelKey());
            m_HardwareUser.FireMacLinkChange();
            bool bNoError = ParamCore.GetShowText(nMeasts, out errText);
            WpfUtil.WinMsgBox(errText, bNoError ? DHMsgBoxIcon.Information : DHMsgBoxIcon.Error);
            return bNoError;
        }

        #endregion
    }
}
