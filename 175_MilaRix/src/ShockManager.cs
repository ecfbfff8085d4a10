/*
 * Holds the shock analysis state and links the project's time signals to an external calculation
 * program. The constructor collects time-domain signals from the active run, wraps each one for
 * export selection and as a sensor parameter, restores settings from LayOut.xml and reads
 * algorithm parameters. SaveFile writes position.txt, sensor.txt and parameter.txt for the checked
 * signals into the Shock folder, and CalResult checks that those files, the source data file and
 * main_DH.exe exist before it starts the program. ReadResultData loads results from the output
 * folder, GetSortedResultData groups them, SaveWordReport turns them into a Word report, and
 * Dispose writes the layout back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using FenbeVel;
using Common;
using Algorithm;
using MSOffice;
using System.Xml;
using ObdeVio;
using System.Linq;

namespace MilaRix
{
    public class ShockManager
    {
        #region 文本文件相关变量

        /// <summary>
        /// These three files are written by SaveFile into ShockSoftRootFolder. CalResult refuses to
        /// start the calculation program unless all three exist there.
        /// </summary>
        private const string PositionFileName = "position.txt";
        private const string SensorFileName = "sensor.txt";
        private const string ParameterFileName = "parameter.txt";

        #endregion

        #region 输出文件或读取配置文件表头

        private const string XML_SHOCKLAYOUT = "ShockLayOut";

        #endregion

        #region 常量变量
        private const string RootFolderName = "Shock";
        private const string AlgorithmParamFileName = "Param.ini";
        private const string ExeFileName = "main_DH.exe";
        private const string LayOutFileName = "LayOut.xml";

        /// <summary>
        /// ReadAlgorithmParam fills this list in the constructor. Its order is the line order of
        /// parameter.txt, because SaveParameterFile writes one value per id in this sequence.
        /// </summary>
        private List<int> m_lstSaveParamIdSequence;//用于保存参数时参数序号

        #endregion

        #region 路径相关变量
        /// <summary>
        /// All paths are computed once in the static constructor, under the Shock subfolder of
        /// ObdeVio.Utility.BaseDir.
        /// </summary>
        private static readonly string ShockSoftRootFolder;
        private static readonly string AlgorithmParamFilePath;
        private static readonly string ExeFilePath;
        private static readonly string SourceDataFileName;
        private static readonly string LayOutFilePath;

        #endregion

        private IMainController m_IMainController;
        private List<Signal> m_AllTimeSignals;
        private List<WpfSignal> m_ExportSignals;
        private List<WpfSensorParam> m_lstSensorParam;
        private List<AlgorithmParam> m_lstAlgorithmParam;
        private ShockParam m_ShockParam;
        /// <summary>
        /// Starts true and is set to true again by CheckSensorParams. SaveFile and CalResult stop
        /// with error text 34740 while it is false, and SaveLayOut writes the sensor section only
        /// while it is true.
        /// </summary>
        private bool m_IsSensorParamRight;//探头参数是否正确
        /// <summary>
        /// Filled by ReadResultData. SaveWordReport returns false unless both this list and
        /// m_lstLine hold at least one entry.
        /// </summary>
        private List<ResultData> m_lstResultData;
        private List<WpfLine> m_lstLine;

        #region 保存源数据文件相关

        private string GetPositionFilePath()
        {
            return Path.Combine(ShockSoftRootFolder, PositionFileName);
        }

        private string GetSensorFilePath()
        {
            return Path.Combine(ShockSoftRootFolder, SensorFileName);
        }

        private string GetParameterFilePath()
        {
            return Path.Combine(ShockSoftRootFolder, ParameterFileName);
        }

        /// <summary>
        /// Writes all three input files in a fixed order: positions, then sensors, then parameters.
        /// It returns false with a message only when the sensor flag is false; file errors are not
        /// caught here and propagate to the caller.
        /// </summary>
        public bool SaveFile(out string errorMessage)
        {
            errorMessage = "";
            if (!m_IsSensorParamRight)
            {
                errorMessage = MultiLanguage.GetText(34740);
                return false;
            }
            SavePositionFile( GetPositionFilePath());
            SaveSensorFile(GetSensorFilePath());
            SaveParameterFile(GetParameterFilePath());
            return true;
        }

        //根据通道获取位置信息
        private List<string> GetPostionList(List<WpfSensorParam> lstSensorParam)
        {
            // Builds one export position string per sensor, in the same order as the input list,
            // and returns an empty list for an empty input.
            List<string> lstPosition = new List<string>();
            if (lstSensorParam.Count == 0)
            {
                return lstPosition;
            }
            // The first element seeds the maximum, so the result stays correct even if every
            // PositionNum is negative or zero.
            int maxNum = 0;
            for (int i = 0; i < lstSensorParam.Count; i++)
            {
                WpfSensorParam sensorParam = lstSensorParam[i];
                int posNum = sensorParam.PositionNum;
                if (i == 0)
                {
                    maxNum = posNum;
                }
                else if (posNum > maxNum)
                {
                    maxNum = posNum;
                }
            }
            // The width is the digit count of the largest position number plus one. For example, a
            // maximum of 12 gives "12".Length = 2, so every sensor's GetExportPosition receives 3.
            int length = maxNum.ToString().Length + 1;
            foreach (WpfSensorParam sensorParam in lstSensorParam)
            {
                lstPosition.Add(sensorParam.GetExportPosition(length));
            }
            return lstPosition;
        }

        //获取被选中的信号
        private List<WpfSignal> GetCheckedSignal()
        {
            // Filters the live export list, so it reflects whatever IsChecked values the bound
            // view has set by the time it is called.
            return m_ExportSignals.Where(s => s.IsChecked).ToList();
        }

        /// <summary>
        /// Returns the sensor parameters of the checked signals, in export-list order. Both
        /// SavePositionFile and SaveSensorFile call it, so their per-sensor lines come out in the
        /// same sequence.
        /// </summary>
        public List<WpfSensorParam> GetCheckedSignalSensorParam()
        {
            List<WpfSignal> lstCheckedSignal = GetCheckedSignal();
            List<WpfSensorParam> lstSensorParam = new List<WpfSensorParam>();
            foreach (WpfSignal checkedSignal in lstCheckedSignal)
            {
                // Matching is by object identity between the sensor parameter's signal and the
                // wrapped signal, not by name. A checked signal with no matching sensor parameter
                // is skipped.
                WpfSensorParam selSensorParam = m_lstSensorParam.Where(s => object.ReferenceEquals(s.GetSignal(),checkedSignal.m_Signal)).FirstOrDefault();
                if (selSensorParam != null)
                {
                    lstSensorParam.Add(selSensorParam);
                }
            }
            return lstSensorParam;
        }

        /// <summary>
        /// Writes three header lines (output folder, source data path, experiment name) and then
        /// one quoted position per checked sensor. The file is overwritten, not appended.
        /// </summary>
        private void SavePositionFile(string positionFilePath)
        {
            StreamWriter writer = new StreamWriter(positionFilePath, false);
            writer.WriteLine(m_ShockParam.GetOutDataFolder());
            writer.WriteLine(m_ShockParam.GetSourceDataFilePath());
            writer.WriteLine(m_ShockParam.GetExperimentName());
            List<string> lstPosition = GetPostionList(GetCheckedSignalSensorParam());
            foreach (string position in lstPosition)
            {
                writer.WriteLine("'" + position + "'");
            }
            writer.Close();
            writer.Dispose();
        }

        /// <summary>
        /// Writes one line per checked sensor whose signal is not null, in the form
        /// "&lt;transFactor&gt; &lt;SensorId&gt;".
        /// </summary>
        private void SaveSensorFile(string sensorFile)
        {
            List<WpfSensorParam> lstSensorParam = GetCheckedSignalSensorParam();

            StreamWriter writer = new StreamWriter(sensorFile,false);
            foreach (WpfSensorParam sensorParam in lstSensorParam)
            {
                Signal signal = sensorParam.GetSignal();
                if (signal != null)
                {
                    // Stays 0 when the signal has no TransFactor parameter. For example, a signal
                    // without it and sensor id 3 produce the line "0 3".
                    double transFactor = 0;
                    object paramValue;
                    if (signal.GetParamValue("TransFactor", null, out paramValue))
                    {
                        transFactor = (double)paramValue;
                    }
                    writer.WriteLine(transFactor + " " + sensorParam.SensorId);
                }
            }
            writer.Close();
            writer.Dispose();
        }

        /// <summary>
        /// Linear search that returns the first parameter with the given id, or null if none
        /// matches.
        /// </summary>
        private AlgorithmParam FindAlgorithmParam(int paramId)
        {
            AlgorithmParam algorithmParam = null;
            foreach (AlgorithmParam param in m_lstAlgorithmParam)
            {
                if (param.m_ParamId == paramId)
                {
                    algorithmParam = param;
                    break;
                }
            }
            return algorithmParam;
        }

        /// <summary>
        /// Writes only the value of each parameter, one per line, in m_lstSaveParamIdSequence
        /// order. An id with no matching parameter produces no line, which shifts every later value
        /// up by one line.
        /// </summary>
        private void SaveParameterFile(string parameterFile)
        {
            StreamWriter writer = new StreamWriter(parameterFile,false);
            foreach (int paramId in m_lstSaveParamIdSequence)
            {
                AlgorithmParam algParam = FindAlgorithmParam(paramId);
                if (algParam != null)
                {
                    string algParamValue = algParam.m_Value;
                    // The DetectType value is overridden with "0" whenever the ResultFormat
                    // dropdown currently holds the value of its first item; otherwise the stored
                    // value is written unchanged.
                    if (paramId == (int)MainParamIndex.DetectType)
                    {
                        //如果比较类型选取的是总体RMS，则选择方式不能是单个探头
                        AlgorithmParam releventAlgParam = FindAlgorithmParam((int)MainParamIndex.ResultFormat);
                        if (releventAlgParam != null)
                        {
                            DropDownAlgorithmParam dropDownAlgParam = releventAlgParam as DropDownAlgorithmParam;
                            if (dropDownAlgParam.m_Value == dropDownAlgParam.m_lstDropDownItem[0].m_Value.ToString())
                            {
                                algParamValue = "0";
                            }
                        }
                    }
                    writer.WriteLine(algParamValue);
                }
            }
            writer.Close();
            writer.Dispose();
        }
        #endregion

        /// <summary>
        /// Builds a Word document with a title, a results table and one chart picture per line
        /// whose image file exists, then saves it to filePath. It returns true only if every step
        /// completes.
        /// </summary>
        public bool SaveWordReport(string filePath)
        {
            List<ResultData> lstResultData = m_lstResultData;
            List<WpfLine> lstLine = m_lstLine;
            if (lstResultData.Count == 0 || lstLine.Count == 0)
            {
                return false;
            }

            bool result = false;
            try
            {
                // Any existing file is removed first, so a failure later leaves no file at
                // filePath.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                m_IMainController.ShowTip( MultiLanguage.GetText(34745),false);

                MSWord.Create();

                MSWord.SetCaption(m_ShockParam.GetExperimentName() + MultiLanguage.GetText(34743), 12);
                MSWord.MoveDown();

                m_IMainController.ShowTip(MultiLanguage.GetText(34746),false);

                // One header row plus one row per result, with eight fixed columns. For example, 3
                // results give a 4 × 8 text array, with row 0 holding the localized headers.
                int rowCount = lstResultData.Count + 1;
                int colCount = 8;
                string[,] text = new string[rowCount, colCount];
                text[0, 0] = MultiLanguage.GetText(34727);
                text[0, 1] = MultiLanguage.GetText(34728);
                text[0, 2] = MultiLanguage.GetText(34729);
                text[0, 3] = MultiLanguage.GetText(34730);
                text[0, 4] = MultiLanguage.GetText(34731);
                text[0, 5] = MultiLanguage.GetText(34732);
                text[0, 6] = MultiLanguage.GetText(34733);
                text[0, 7] = MultiLanguage.GetText(34734);
                for (int i = 0; i < lstResultData.Count; i++)
                {
                    ResultData resultData = lstResultData[i];
                    text[i+1, 0] = resultData.m_PositionInfo.m_Position;
                    text[i + 1, 1] = resultData.m_TimeMax.m_MaxValue.ToString();
                    text[i + 1, 2] = resultData.m_EightKMax.m_MaxValue.ToString();
                    text[i + 1, 3] = resultData.m_EightKMax.m_Freq.ToString();
                    text[i + 1, 4] = resultData.m_FourKMax.m_MaxValue.ToString();
                    text[i + 1, 5] = resultData.m_FourKMax.m_Freq.ToString();
                    text[i + 1, 6] = resultData.m_SensorId.ToString();
                    text[i + 1, 7] = resultData.m_TransFactor.ToString();
                }
                MSWord.CreateAndFillTable(rowCount, colCount, text, true, true, 10.5f);

                MSWord.StartNewPage();
                
                string displayChannelStr = MultiLanguage.GetText(34744);//显示第{0}个测点波形

                string addChannelTip = MultiLanguage.GetText(34747);//正在添加第{0}个测点波形

                for (int i = 0; i < lstLine.Count; i++)
                {
                    WpfLine wpfLine = lstLine[i];
                    string chartFileName = wpfLine.GetChartFilePath();
                    if (File.Exists(chartFileName))
                    {
                        string displayString = string.Format(displayChannelStr, i + 1);
                        
                        MSWord.AddParagraph(displayString, 12);
                        MSWord.MoveDown();

                        // addChannelTip is formatted with the already-formatted caption text, not
                        // with the bare index.
                        m_IMainController.ShowTip( string.Format(addChannelTip, displayString), false);
                       
                        MSWord.AddPicture(chartFileName);
                        // A page break follows every picture except the one at the last list
                        // index.
                        if (i != lstLine.Count - 1)
                        {
                            MSWord.StartNewPage();
                        }
                    }
                }

                MSWord.Save(filePath);
                result = true;
            }
            catch
            {

            }
            finally
            {
                MSWord.Dispose();

                m_IMainController.HideTip();
            }
            return result;
        }

        #region 保存布局
        /// <summary>
        /// Rewrites LayOut.xml from scratch: ShockParam is always saved, and SensorParams only when
        /// the sensor flag is true and at least one sensor exists.
        /// </summary>
        private void SaveLayOut()
        {
            string filePath = LayOutFilePath;
            if(File.Exists(filePath))
            { 
                File.Delete(filePath); 
            }

            XmlElement elementRoot;
            XmlDocument docLayOut = ObdeVio.Utility.NewXmlDoc(XML_SHOCKLAYOUT, out elementRoot);

            XmlElement shockParamNode = docLayOut.CreateElement("ShockParam");
            m_ShockParam.SaveLayOut(shockParamNode);
            elementRoot.AppendChild(shockParamNode);

            if (m_IsSensorParamRight && m_lstSensorParam.Count > 0)
            {
                XmlElement lstSensorParamsNode = docLayOut.CreateElement("SensorParams");
                foreach (WpfSensorParam sensorParam in m_lstSensorParam)
                {
                    XmlElement sensorParamNode = docLayOut.CreateElement("SensorParam");
                    sensorParam.SaveLayOut(sensorParamNode);
                    lstSensorParamsNode.AppendChild(sensorParamNode);
                }
                elementRoot.AppendChild(lstSensorParamsNode);
            }

            docLayOut.Save(filePath);
        }

        /// <summary>
        /// Restores ShockParam and, when possible, each sensor's id and position from LayOut.xml.
        /// It returns silently if the file or root node is missing, which leaves the defaults from
        /// FillSensorParams in place.
        /// </summary>
        private void LoadLayOut()
        {
            string filePath = LayOutFilePath;
            if (!File.Exists(filePath))
            {
                return;
            }
            
            System.Xml.XmlNode rootNode = ObdeVio.Utility.GetXmlNode(filePath, XML_SHOCKLAYOUT);
            if (rootNode == null)
            {
                return;
            }
            XmlNode shockParamNode = rootNode.SelectSingleNode("ShockParam");
            if (shockParamNode != null)
            {
                m_ShockParam.LoadLayOut(shockParamNode);
            }
            
            XmlNode lstSensorParamsNode = rootNode.SelectSingleNode("SensorParams");
            if (lstSensorParamsNode != null)
            {
                XmlNodeList xmlLNodeList = lstSensorParamsNode.SelectNodes("SensorParam");
                if (xmlLNodeList != null)
                {
                    if (xmlLNodeList.Count > 0)
                    {
                        List<string> lstChannelName = new List<string>();
                        List<int> lstSensorId = new List<int>();
                        List<PositionInfo> lstPositionInfo = new List<PositionInfo>();
                        for (int i = 0; i < xmlLNodeList.Count; i++)
                        {
                            XmlNode sensorParamNode = xmlLNodeList[i];
                            string channelName;
                            int sensorId;
                            PositionInfo posInfo;
                            // Nodes that WpfSensorParam.LoadLayOut cannot parse are dropped, which
                            // lowers the count compared below.
                            if (WpfSensorParam.LoadLayOut(sensorParamNode, out channelName, out sensorId, out posInfo))
                            {
                                lstChannelName.Add(channelName);
                                lstSensorId.Add(sensorId);
                                lstPositionInfo.Add(posInfo);
                            }
                        }
                        // Saved sensor settings are applied only when the saved count equals the
                        // current sensor count and every current channel name appears among the
                        // saved ones. Because channel names are "1", "2", … by index, this means
                        // the same number of time signals; any mismatch keeps all defaults.
                        if (lstChannelName.Count == m_lstSensorParam.Count)
                        {
                            bool isAll = true;
                            foreach (WpfSensorParam sensorParam in m_lstSensorParam)
                            {
                                if (!lstChannelName.Contains(sensorParam.ChannelName))
                                {
                                    isAll = false;
                                    break;
                                }
                            }
                            if (isAll)
                            {
                                foreach (WpfSensorParam sensorParam in m_lstSensorParam)
                                {
                                    // IndexOf returns the first match, so if a channel name
                                    // appears twice in the file, the earlier entry wins.
                                    int index=lstChannelName.IndexOf(sensorParam.ChannelName);
                                    sensorParam.CopyParam(lstSensorId[index],lstPositionInfo[index]);
                                }
                            }
                        }
                    }
                }
            }
            
        }
        #endregion
        /// <summary>
        /// The order of calls matters. Signals must be collected before they are wrapped and turned
        /// into sensor parameters, and LoadLayOut must run after FillSensorParams because it
        /// overwrites those sensor objects.
        /// </summary>
        public ShockManager(IMainController mainController)
        {
            m_IsSensorParamRight = true;
            m_IMainController = mainController;
            m_AllTimeSignals = new List<Signal>();
            m_lstSensorParam = new List<WpfSensorParam>();
            m_lstAlgorithmParam = new List<AlgorithmParam>();
            m_lstSaveParamIdSequence = new List<int>();
            m_ShockParam = new ShockParam();
            m_ExportSignals = new List<WpfSignal>();

            m_lstResultData = new List<ResultData>();
            m_lstLine = new List<WpfLine>();

            FillSignals();
            FillExportSignals();
            FillSensorParams();
            LoadLayOut();
            // Fills the parameter list and the save sequence that SaveParameterFile later depends
            // on.
            AlgorithmParamHelper.ReadAlgorithmParam(ref m_lstAlgorithmParam,ref m_lstSaveParamIdSequence,AlgorithmParamFilePath);
        }

        /// <summary>
        /// Runs once before first use. SourceDataFileName is taken from localized text 34738.
        /// </summary>
        static ShockManager()
        {
            ShockSoftRootFolder = Path.Combine(ObdeVio.Utility.BaseDir, RootFolderName);
            AlgorithmParamFilePath = Path.Combine(ShockSoftRootFolder, AlgorithmParamFileName);
            ExeFilePath = Path.Combine(ShockSoftRootFolder, ExeFileName);
            LayOutFilePath = Path.Combine(ShockSoftRootFolder, LayOutFileName);
            SourceDataFileName = MultiLanguage.GetText(34738);
        }

        /// <summary>
        /// Collects only time-domain signals of the active run. When no run is active, the list
        /// stays empty, so the export and sensor lists are empty too.
        /// </summary>
        private void FillSignals()
        {
            m_AllTimeSignals.Clear();
            IRun run = m_IMainController.GetIProject().GetActiveIRun();
            if (run == null)
            {
                return;
            }
            List<int> lstDataType = new List<int>{ SIGNAL_TYPE.SIGNAL_TYPE_TIME };
            run.FindSignal(lstDataType, ref m_AllTimeSignals, true, false );
        }

        /// <summary>
        /// Wraps each time signal one to one, so m_ExportSignals keeps the same order as
        /// m_AllTimeSignals. Each wrapper starts unchecked.
        /// </summary>
        private void FillExportSignals()
        {
            for (int i = 0; i < m_AllTimeSignals.Count; i++)
            {
                Signal signal = m_AllTimeSignals[i];
                WpfSignal wpfSignal = new WpfSignal(signal);
                m_ExportSignals.Add(wpfSignal);
            }
        }

        /// <summary>
        /// Creates default sensor parameters by index. For example, the signal at index 0 gets
        /// channel name "1", sensor id 1 and the default position for index 0.
        /// </summary>
        private void FillSensorParams()
        {
            m_lstSensorParam.Clear();
            if (m_AllTimeSignals.Count == 0)
            {
                return;
            }

            for (int i = 0; i < m_AllTimeSignals.Count; i++)
            {
                string channelName = (i + 1).ToString();
                PositionInfo posInfo;
                WpfSensorParam.GetDefaultPosition(i, out posInfo);
                int sensorId = i+1;
                WpfSensorParam sensorParam = new WpfSensorParam(m_AllTimeSignals[i], channelName, posInfo, sensorId);
                m_lstSensorParam.Add(sensorParam);
            }
        }

        /// <summary>
        /// Returns a copy of the list. The signals inside are the same objects, so reference
        /// matching in GetCheckedSignalSensorParam still works.
        /// </summary>
        public List<Signal> GetAllTimeSignals()
        {
            return new List<Signal>(m_AllTimeSignals);
        }

        /// <summary>
        /// Returns the live list rather than a copy, so check changes made through the view reach
        /// GetCheckedSignal.
        /// </summary>
        public List<WpfSignal> GetExportSignals()
        {
            return m_ExportSignals;
        }

        /// <summary>
        /// Returns a new list that holds the same sensor parameter objects, so edits to those
        /// objects are seen by the save methods.
        /// </summary>
        public List<WpfSensorParam> GetSensorParams()
        {
            return new List<WpfSensorParam>(m_lstSensorParam);
        }

        public List<AlgorithmParam> GetAlgorithmParam()
        {
            return new List<AlgorithmParam>(m_lstAlgorithmParam);
        }

        public ShockParam GetShockParam()
        {
            return m_ShockParam;
        }

        /// <summary>
        /// Replaces the result and line lists from the folder that the position file names as
        /// output.
        /// </summary>
        public void ReadResultData()
        {
            ShockResultHelper.ReadResultData(m_ShockParam.GetOutDataFolder(), ref m_lstResultData, ref m_lstLine);
        }

        /// <summary>
        /// Like GetLineInfos, this returns the live list, which the next ReadResultData call may
        /// replace.
        /// </summary>
        public List<ResultData> GetResultData()
        {
            return m_lstResultData;
        }

        public List<WpfLine> GetLineInfos()
        {
            return m_lstLine;
        }

        /// <summary>
        /// Sorts a copy with ResultData.Sort and groups it by position number. Within each group,
        /// items keep the sorted order, and the field's own order is left untouched.
        /// </summary>
        public Dictionary<int, List<ResultData>> GetSortedResultData()
        {
            Dictionary<int, List<ResultData>> dicSortedResultData = new Dictionary<int, List<ResultData>>();
            List<ResultData> lstSortedResultData = new List<ResultData>(m_lstResultData);
            lstSortedResultData.Sort(ResultData.Sort);
            foreach (ResultData resultData in lstSortedResultData)
            {
                int posNum = resultData.m_PositionInfo.m_PositionNumber;
                if (dicSortedResultData.ContainsKey(posNum))
                {
                    dicSortedResultData[posNum].Add(resultData);
                }
                else
                {
                    dicSortedResultData.Add(posNum, new List<ResultData> { resultData });
                }
            }
            return dicSortedResultData;
        }

        /// <summary>
        /// Sets the flag to true, which unblocks SaveFile and CalResult, and always returns an
        /// empty error string.
        /// </summary>
        public string CheckSensorParams()
        {
            m_IsSensorParamRight = true;
            string errorInfo = "";

            return errorInfo;
        }
        
        /// <summary>
        /// Checks preconditions in order: source data file, sensor flag, the three text files, then
        /// the executable. It stops with the first matching localized message.
        /// </summary>
        public bool CalResult(out string errorMessage)
        {
            errorMessage = "";
            string sourceDataPath = m_ShockParam.GetSourceDataFilePath();
            if (!File.Exists(sourceDataPath))
            {
                errorMessage = MultiLanguage.GetText(34739);
                return false;
            }
            if (!m_IsSensorParamRight)
            {
                errorMessage = MultiLanguage.GetText(34740);
                return false;
            }
            string positionFilePath = GetPositionFilePath();
            if (!File.Exists(positionFilePath))
            {
                errorMessage = string.Format(MultiLanguage.GetText(34741), positionFilePath);
                return false;
            }
            string sensorFilePath = GetSensorFilePath();
            if (!File.Exists(sensorFilePath))
            {
                errorMessage = string.Format(MultiLanguage.GetText(34741), sensorFilePath);
                return false;
            }
            string parameterFilePath = GetParameterFilePath();
            if (!File.Exists(parameterFilePath))
            {
                errorMessage = string.Format(MultiLanguage.GetText(34741), parameterFilePath);
                return false;
            }
            if (!File.Exists(ExeFilePath))
            {
                errorMessage = string.Format(MultiLanguage.GetText(34742), ExeFilePath);
                return false;
            }

            bool result = true;
            try
            {
                // The program runs hidden, without the shell, with the Shock folder as its working
                // directory so it can find the three text files by relative name.
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = ExeFilePath;
                startInfo.WorkingDirectory = ShockSoftRootFolder;
                startInfo.CreateNoWindow = true;//设置进程是否应在新窗口中启动
                startInfo.UseShellExecute = false;//是否使用操作系统shell启动  
                // The method returns as soon as the process starts and does not wait for it to
                // exit. Only a failure to start is reported.
                Process.Start(startInfo);
            }
            catch (Exception e)
            {
                result = false;
                errorMessage = e.Message;
            }

            return result;
        }

        /// <summary>
        /// Writes the layout; ShockModule calls this when the module or menu session is closed.
        /// </summary>
        public void Dispose()
        {
            SaveLayOut();
        }
    }
}
