/*
 * Hosts the data export panel. SetParam binds a project and an MDExportParam, and InitUI copies
 * the parameter values into the controls. The click, key and focus handlers then write each change
 * straight back into that same parameter object, which the selection and properties dialogs also
 * receive. ExportData_Click picks the runs with GetExportRunFile and passes each one through
 * SaveTestData and SaveData, which filter by file type and channel and split fast data by sample
 * rate. OutPutData then writes Excel, ASCII or CSV files under a folder per run and node. Each
 * source file yields a ResultInfo, and their joined text becomes OutputResult, which
 * ShowLog_Clicked writes to a log file and opens. SetParam must run before any handler, because
 * every handler reads the fields it sets.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ObdeVio;
using FenbeVel;
using Algorithm;

namespace MilaRix
{
    /// <summary>
    /// 数据输出界面
    /// </summary>
    public partial class DataExportWindow : UserControl, IValrolorView
    {
        #region 固定值

        private const string m_ascFileExt = ".asc";  // 输出文本的扩展名 
        private const string m_excelFileExt = ".xlsx";// 输出Excel的扩展名 
        /// <summary>
        /// SaveCSVData swaps this extension for the ASCII one so the text exporter can write the
        /// file, then renames the result back to this extension.
        /// </summary>
        private const string m_csvFileExt = ".csv";  // 输出csv的扩展名 

        #endregion

        #region 增量值
        /// <summary>
        /// This same object is handed to the test, channel and properties dialogs, so whatever they
        /// store in it is what the export reads; nothing is copied back separately.
        /// </summary>
        private MDExportParam m_ExportParam;   // 输出参数

        private ValrolorProject m_Project;
        /// <summary>
        /// Taken from the project in SetParam. Its signals are released after every export attempt
        /// and again in Dispose.
        /// </summary>
        private CValrolorSignalManage m_CValrolorSignalManage;
        /// <summary>
        /// Shows the per-file progress tip while exporting and hides it in ExportData_Click's
        /// finally block.
        /// </summary>
        private Common.IMainController m_MainController;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public DataExportWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Must be called before the panel is used. It stores the collaborators, fetches the
        /// project's signal manager, and only then fills the controls, because InitUI reads
        /// m_ExportParam.
        /// </summary>
        public void SetParam(ValrolorProject project
                        , MDExportParam mdExportParam
                        , Common.IMainController mainController)
        {
            m_MainController = mainController;

            m_Project = project;
            m_ExportParam = mdExportParam;

            m_CValrolorSignalManage = m_Project.GetValrolorSignal();

            InitUI();
        }

        #endregion

        private void InitUI()
        {
            // Unsubscribing first keeps a repeated SetParam from attaching each handler twice.
            // Handlers are attached again only after the controls show the parameter values.
            RemoveEvent();

            // 通道输出参数
            tbStartIndex.Text = m_ExportParam.StartIndex.ToString();
            // Values are shown as stored; they are parsed back only by the LostFocus and Enter
            // handlers.
            tbValuesCount.Text = m_ExportParam.ValuesCount.ToString();

            // 输成文件夹
            tbExportDir.Text = m_ExportParam.CreateExportDir;

            // Sets both radio groups and shows or hides their select buttons to match the stored
            // modes.
            SetRadioButton();
          
            // 要输出类型
            SetCheckBox();

            AddEvent();
        }

        private void SetCheckBox()
        {
            cbStoredData.IsChecked = m_ExportParam.IsSaveValrolorStoredData;
            cbSnapshotData.IsChecked = m_ExportParam.IsSaveValrolorSnapshotData;
            cbStrainSurveyData.IsChecked = m_ExportParam.IsSaveValrolorStrainSurveyData;
            cbHandStoredData.IsChecked = m_ExportParam.IsSaveHandStoredData;
            cbHandSnapshotData.IsChecked = m_ExportParam.IsSaveHandSnapshotData;
            cbHandStrainSurveyData.IsChecked = m_ExportParam.IsSaveHandStrainSurveyData;
            cbFastData.IsChecked = m_ExportParam.IsSaveFastData;
            cbRange.IsChecked = m_ExportParam.IsExportSelectedRange;
        }

        /// <summary>
        /// OutputModel and OutputChannel are read as 0 or 1; any other value leaves that radio
        /// group and its select button untouched.
        /// </summary>
        private void SetRadioButton()
        {
            // 当前项目 或者 指定测试
            if (m_ExportParam.OutputModel == 0)
            {
                rbProject.IsChecked = true;
                btSelect.Visibility = Visibility.Collapsed;
            }
            else if (m_ExportParam.OutputModel == 1)
            {
                rbTest.IsChecked = true;
                btSelect.Visibility = Visibility.Visible;
            }


            // 所有通道 或者 指定通道
            if (m_ExportParam.OutputChannel == 0)
            {
                rbtnAllChannels.IsChecked = true;
                btChannelSelected.Visibility = Visibility.Collapsed;
            }
            else if (m_ExportParam.OutputChannel == 1)
            {
                rbtnChannelList.IsChecked = true;
                btChannelSelected.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Every handler writes into m_ExportParam at once, so no separate apply step exists; the
        /// export reads the object as it stands.
        /// </summary>
        private void AddEvent()
        {
            this.rbProject.Click += new RoutedEventHandler(rbProject_Test_Click);
            this.rbTest.Click += new RoutedEventHandler(rbProject_Test_Click);

            this.cbStoredData.Click += new RoutedEventHandler(cbStoredData_Click);
            this.cbSnapshotData.Click += new RoutedEventHandler(cbSnapshotData_Click);
            this.cbStrainSurveyData.Click += new RoutedEventHandler(cbStrainSurveyData_Click);

            this.cbHandStoredData.Click += new RoutedEventHandler(cbHandStoredData_Click);
            this.cbHandSnapshotData.Click += new RoutedEventHandler(cbHandSnapshotData_Click);
            this.cbHandStrainSurveyData.Click += new RoutedEventHandler(cbHandStrainSurveyData_Click);

            this.cbFastData.Click += new RoutedEventHandler(cbFastData_Click);
            this.cbRange.Click += new RoutedEventHandler(cbRange_Click);

            this.rbtnAllChannels.Click += new RoutedEventHandler(AllChannels_ChannelList_Click);
            this.rbtnChannelList.Click += new RoutedEventHandler(AllChannels_ChannelList_Click);

            this.tbStartIndex.LostFocus += new RoutedEventHandler(tbStartIndex_LostFocus);
            this.tbStartIndex.KeyDown += new System.Windows.Input.KeyEventHandler(tbStartIndex_KeyDown);

            this.tbValuesCount.LostFocus += new RoutedEventHandler(tbValuesCount_LostFocus);
            this.tbValuesCount.KeyDown += new System.Windows.Input.KeyEventHandler(tbValuesCount_KeyDown);

            this.btSelect.Click += new RoutedEventHandler(btSelect_Click);
            this.btChannelSelected.Click += new RoutedEventHandler(btChannelSelected_Click);
        }

        /// <summary>
        /// A freshly built delegate removes the attached one because delegates compare by target
        /// and method. Removing a handler that was never added does nothing, so the first call from
        /// InitUI is harmless.
        /// </summary>
        private void RemoveEvent()
        {
            this.rbProject.Click -= new RoutedEventHandler(rbProject_Test_Click);
            this.rbTest.Click -= new RoutedEventHandler(rbProject_Test_Click);

            this.cbStoredData.Click -= new RoutedEventHandler(cbStoredData_Click);
            this.cbSnapshotData.Click -= new RoutedEventHandler(cbSnapshotData_Click);
            this.cbStrainSurveyData.Click -= new RoutedEventHandler(cbStrainSurveyData_Click);

            this.cbHandStoredData.Click -= new RoutedEventHandler(cbHandStoredData_Click);
            this.cbHandSnapshotData.Click -= new RoutedEventHandler(cbHandSnapshotData_Click);
            this.cbHandStrainSurveyData.Click -= new RoutedEventHandler(cbHandStrainSurveyData_Click);

            this.cbFastData.Click -= new RoutedEventHandler(cbFastData_Click);
            this.cbRange.Click -= new RoutedEventHandler(cbRange_Click);

            this.rbtnAllChannels.Click -= new RoutedEventHandler(AllChannels_ChannelList_Click);
            this.rbtnChannelList.Click -= new RoutedEventHandler(AllChannels_ChannelList_Click);

            this.tbStartIndex.LostFocus -= new RoutedEventHandler(tbStartIndex_LostFocus);
            this.tbStartIndex.KeyDown -= new System.Windows.Input.KeyEventHandler(tbStartIndex_KeyDown);
            
            this.tbValuesCount.LostFocus -= new RoutedEventHandler(tbValuesCount_LostFocus);
            this.tbValuesCount.KeyDown -= new System.Windows.Input.KeyEventHandler(tbValuesCount_KeyDown);

            this.btSelect.Click -= new RoutedEventHandler(btSelect_Click);
            this.btChannelSelected.Click -= new RoutedEventHandler(btChannelSelected_Click);
        }

        /// <summary>
        /// Shared by both radio buttons. Anything other than rbProject being checked is stored as
        /// mode 1, which also reveals the test selection button.
        /// </summary>
        private void rbProject_Test_Click(object sender, RoutedEventArgs e)
        {
            if (rbProject.IsChecked == true)
            {
                m_ExportParam.OutputModel = 0;

                btSelect.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_ExportParam.OutputModel = 1;

                btSelect.Visibility = Visibility.Visible;
            }
        }

        private void cbStoredData_Click(object sender, RoutedEventArgs e)
        {
            // The cast needs IsChecked to be true or false, so these check boxes are used as
            // two-state; the same holds for the handlers below.
            m_ExportParam.IsSaveValrolorStoredData = (bool)cbStoredData.IsChecked;
        }

        private void cbSnapshotData_Click(object sender, RoutedEventArgs e)
        {
            m_ExportParam.IsSaveValrolorSnapshotData = (bool)cbSnapshotData.IsChecked;
        }

        private void cbStrainSurveyData_Click(object sender, RoutedEventArgs e)
        {
            m_ExportParam.IsSaveValrolorStrainSurveyData = (bool)cbStrainSurveyData.IsChecked;
        }

        private void cbHandStoredData_Click(object sender, RoutedEventArgs e)
        {
            m_ExportParam.IsSaveHandStoredData = (bool)cbHandStoredData.IsChecked;
        }

        private void cbHandSnapshotData_Click(object sender, RoutedEventArgs e)
        {
            m_ExportParam.IsSaveHandSnapshotData = (bool)cbHandSnapshotData.IsChecked;
        }

        private void cbHandStrainSurveyData_Click(object sender, RoutedEventArgs e)
        {
            m_ExportParam.IsSaveHandStrainSurveyData = (bool)cbHandStrainSurveyData.IsChecked;
        }

        private void cbFastData_Click(object sender, RoutedEventArgs e)
        {
            m_ExportParam.IsSaveFastData = (bool)cbFastData.IsChecked;
        }

        private void cbRange_Click(object sender, RoutedEventArgs e)
        {
            m_ExportParam.IsExportSelectedRange = (bool)cbRange.IsChecked;
        }

        /// <summary>
        /// Mirrors rbProject_Test_Click for the channel group. Mode 1 reveals the channel selection
        /// button, and GetSignal later honours only the selected names.
        /// </summary>
        private void AllChannels_ChannelList_Click(object sender, RoutedEventArgs e)
        {
            if (rbtnAllChannels.IsChecked == true)
            {
                m_ExportParam.OutputChannel = 0;

                btChannelSelected.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_ExportParam.OutputChannel = 1;

                btChannelSelected.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Empty or non-integer text shows the localized message 37914 and leaves StartIndex as it
        /// was. Text that passes TryParse is stored through ExtFun.ToInt.
        /// </summary>
        private void tbStartIndex_LostFocus(object sender, RoutedEventArgs e)
        {
            string strStartIndex = tbStartIndex.Text;
            int itemp;

            if (string.IsNullOrEmpty(strStartIndex) || !int.TryParse(strStartIndex, out itemp))
            {
                MessageBox.Show(MultiLanguage.GetText(37914));
            }
            else
            {
                m_ExportParam.StartIndex = ExtFun.ToInt(strStartIndex);
            }
        }

        /// <summary>
        /// 按下 Enter
        /// </summary>
        private void tbStartIndex_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter applies the value without leaving the box. The null event args are not read by
            // the focus handler.
            if (e.Key == Key.Enter)
            {
                tbStartIndex_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// Same validation as the start index, applied to ValuesCount.
        /// </summary>
        private void tbValuesCount_LostFocus(object sender, RoutedEventArgs e)
        {
            string currDataValue = tbValuesCount.Text;
            int itemp;

            if (string.IsNullOrEmpty(currDataValue) || !int.TryParse(currDataValue, out itemp))
            {
                MessageBox.Show(MultiLanguage.GetText(37914));
            }
            else
            {
                m_ExportParam.ValuesCount = ExtFun.ToInt(currDataValue);
            }
        }

        private void tbValuesCount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                tbValuesCount_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// 弹出选择导出的测试
        /// </summary>
        private void btSelect_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is modal and returns nothing here; any choice it makes has to land in
            // m_ExportParam, which it receives.
            SelectTestView selectTest = new SelectTestView();

            selectTest.Unit(m_ExportParam, m_Project);
            selectTest.ShowDialog();
        }

        private void btChannelSelected_Click(object sender, RoutedEventArgs e)
        {
            // Modal, like the test dialog. Channel choices reach GetSignal only through the
            // m_ExportParam instance passed in.
            ChannelSelectView selectChannel = new ChannelSelectView();

            selectChannel.Init(m_ExportParam, m_Project);
            selectChannel.ShowDialog();
        }

        #region IValrolorView 成员

        /// <summary>
        /// Lets the host place this control by way of IValrolorView.
        /// </summary>
        public UserControl GetUserControl()
        {
            return this;
        }
        #endregion

        #region IJalbeZa 成员

        // 释放资源
        public void Dispose()
        {
            // Detaches the handlers before releasing the signal manager's signals.
            RemoveEvent();

            m_CValrolorSignalManage.ReleaseSignal();
        }

        #endregion

        private void Properties_Clicked(object sender, RoutedEventArgs e)
        {
            // The dialog may change the export directory in m_ExportParam, so the text box is
            // refreshed after the modal call returns.
            ExportPropertiesView propView = new ExportPropertiesView();

            propView.InitUI(this.m_Project, this.m_ExportParam);
            propView.ShowDialog();

            // 导出目录可能变化了
            this.tbExportDir.Text = this.m_ExportParam.CreateExportDir;
        }

        #region 获取导出的测试

        /// <summary>
        /// 获取存储的测试
        /// </summary>
        private List<CRunFileManage> GetExportRunFile()
        {
            // Instance shortcut that runs the static selector on this panel's fields.
            return GetExportRunFile(m_CValrolorSignalManage, m_ExportParam);
        }

        /// <summary>
        /// 获取导出的Run文件
        /// </summary>
        /// <param name="_CValrolorSignalManage"></param>
        /// <param name="_ExportParam"></param>
        public static List<CRunFileManage> GetExportRunFile(CValrolorSignalManage _CValrolorSignalManage, MDExportParam _ExportParam)
        {
            // Builds a new list, so callers can hold it without changing the manager's
            // m_RunManage.
            List<CRunFileManage> lstExportRunFile = new List<CRunFileManage>();

            List<CRunFileManage> lstRunManage = _CValrolorSignalManage.m_RunManage;

            // 当前项目
            if (_ExportParam.OutputModel == 0)
            {
                // Mode 0 takes every run the signal manager holds, in its own order.
                lstExportRunFile.AddRange(lstRunManage);
            }
            // 指定的测试
            else
            {
                // Any mode other than 0 matches runs by serial in the order of the selection list.
                // A serial with no matching run is skipped, and a serial listed twice adds that
                // run twice. Example: serials [B, A] against runs [A, B, C] give [B, A].
                foreach (string runSerial in _ExportParam.m_RightTestSerial)
                {
                    foreach (CRunFileManage cRunFileManage in lstRunManage)
                    {
                        if (cRunFileManage.m_RunSerial == runSerial)
                        {
                            lstExportRunFile.Add(cRunFileManage);
                            break;
                        }
                    }
                }
            }

            return lstExportRunFile;
        }

        #endregion
        /// <summary>
        /// 导出Excel, Ascii, Csv
        /// </summary>
        private void ExportData_Click(object sender, RoutedEventArgs e)
        {
            // With no runs chosen, the panel shows message 38152 and exports nothing.
            List<CRunFileManage> lstExportRunFile = GetExportRunFile();
            if (lstExportRunFile.Count == 0)
            {
                WpfUtil.WinMsgBox(38152, DHMsgBoxIcon.Info);
                return;
            }

	        // The sum of each run's file counts is the denominator of the progress tip.
	        int totalFileCount = 0;
	        foreach (CRunFileManage cRunFileManage in lstExportRunFile)
	        {
		        totalFileCount += cRunFileManage.GetFileCount();
	        }

            // Starts at 1 and is passed by ref through SaveTestData and SaveData, so every written
            // file, across all runs, advances one shared counter.
            int currentFileIndex = 1;

            List<ResultInfo> lstResult = new List<ResultInfo>();

            try
            {
                foreach (CRunFileManage cRunFileManage in lstExportRunFile)
                {
                    // The first exception stops the whole export. Results gathered before it are
                    // dropped, and OutputResult holds only the exception message.
                    lstResult.AddRange(SaveTestData(cRunFileManage, totalFileCount, ref currentFileIndex));
                }
            }
            catch (System.Exception ex)
            {
                m_ExportParam.OutputResult = ex.Message;
                MessageBox.Show(ex.Message);
                return;
            }
            finally
            {
                // A finally block also runs after the catch's return, so signals are released and
                // the tip hidden on success and on failure alike.
                m_CValrolorSignalManage.ReleaseSignal();

                m_MainController.HideTip();
            }

            string strResult = "";

            // No results at all means no run had a file list to process.
            if (lstResult.Count == 0)
            {
                strResult = MultiLanguage.GetText(38171);
                WpfUtil.WinMsgBox(38150, DHMsgBoxIcon.Info);
            }
            else
            {
                // One line per source file, joined by CRLF with no trailing newline.
                for (int i = 0; i < lstResult.Count; i++)
                {
                    ResultInfo resultInfo = lstResult[i];

                    strResult += resultInfo.GetTipInfo();

                    if (i != lstResult.Count - 1)
                    {
                        strResult += "\r\n";
                    }
                }

                bool isOK = true;

                // Only DataEmpty and DataTooMuch lower the summary to message 38156. Failed, which
                // SaveData returns for file types that are not selected, leaves isOK true.
                foreach (ResultInfo resultInfo in lstResult)
                {
                    if (resultInfo.m_ResultType == ResultType.DataEmpty || resultInfo.m_ResultType == ResultType.DataTooMuch)
                    {
                        isOK = false;
                        break;
                    }
                }

                if (isOK)
                {
                    WpfUtil.WinMsgBox(38151, DHMsgBoxIcon.Info);
                }
                else
                {
                    WpfUtil.WinMsgBox(38156, DHMsgBoxIcon.Info);
                }
            }

            // Stored for ShowLog_Clicked, which writes this text to the log file.
            m_ExportParam.OutputResult = strResult;
        }


        private List<ResultInfo> SaveTestData(CRunFileManage cRunFileManage
			, int totalFileCount
            , ref int currentFileIndex)
        {
            // Returns one ResultInfo per file manager of the run, whether or not anything was
            // written for it.
            List<ResultInfo> lstResult = new List<ResultInfo>();

            int iValue = 0;

            // Every run gets a folder named after m_RunName under the export directory. Node and
            // file-type subfolders are added later in SaveData.
            string testDataFolder = Path.Combine(m_ExportParam.CreateExportDir, cRunFileManage.m_RunName);
            if (!Directory.Exists(testDataFolder))
            {
                Directory.CreateDirectory(testDataFolder);
            }

            // 获取moog_hand文件
            List<CValrolorFileManage> lstValrolorFileManage = cRunFileManage.m_lstValrolorFileManage;
            // A run with no file list adds no results.
            if (lstValrolorFileManage != null)
            {
                foreach (CValrolorFileManage fileManage in lstValrolorFileManage)
                {
                    iValue = SaveData(fileManage, testDataFolder, totalFileCount, ref currentFileIndex);

                    ResultInfo resultInfo = new ResultInfo();
                    // SaveData returns ResultType values as ints, so the cast restores the enum.
                    resultInfo.m_ResultType = (ResultType)iValue;
                    // The detail is node type and file name joined by an underscore; GetTipInfo
                    // prefixes it to the status text.
                    resultInfo.m_ResultDetail = fileManage.m_ValrolorParam.m_NodeType + "_" + fileManage.m_ValrolorParam.m_FileName;
                    lstResult.Add(resultInfo);
                }
            }
            return lstResult;
        }

        #region 获取导出的信号

        /// <summary>
        /// Builds the signals for one file in two steps: first it picks which header names to
        /// export, then it asks the project for each signal by those names.
        /// </summary>
        private List<Signal> GetSignal(List<ValrolorSignalHeader> lstHeader, CValrolorFindParam findParam)
        {
            List<Signal> lstExportSignal = new List<Signal>();

            // 获取信号名
            List<string> lstNames = (from s in lstHeader select s.GetSignalName()).ToList();

            if (lstNames.Count == 0)
            {
                return lstExportSignal;
            }

            // 获取导出的通道名
            List<string> lstExportChannelNames = new List<string>();

            // Selected names are kept only if the file's header has them, and they keep the
            // selection order. Example: selection [c3, c1, x] against header [c1, c2, c3] gives
            // [c3, c1].
            if (m_ExportParam.OutputChannel == 1)   // 指定的通道
            {
                foreach (string strName in m_ExportParam.m_RightChannellstName)
                {
                    if (lstNames.Contains(strName))
                    {
                        lstExportChannelNames.Add(strName);
                    }
                }
            }
            else if (m_ExportParam.OutputChannel == 0)
            {
                foreach (string name in lstNames)
                {
                    lstExportChannelNames.Add(name);
                }
            }

            // Also reached when OutputChannel is neither 0 nor 1, since no name is then added.
            if (lstExportChannelNames.Count == 0)
            {
                return lstExportSignal;
            }

            // 添加信号
            foreach (string name in lstExportChannelNames)
            {
                // A name the project cannot resolve is skipped, so the result may be shorter than
                // the name list.
                Signal signal = m_Project.GetSignal(findParam, name);
                if (signal != null)
                {
                    lstExportSignal.Add(signal);
                }
            }

            return lstExportSignal;
        }

        #endregion

        private int SaveData(CValrolorFileManage fileManage
            , string testDataFolder
            , int totalFileCount
            , ref int currentFileIndex)
        {
            // The checks run in order: header, then signals, then file type. An empty header or an
            // empty signal list gives DataEmpty; a file type that is not selected gives Failed.
            List<ValrolorSignalHeader> _lstValrolorSignalHeader = fileManage.GetHeader();
            if (_lstValrolorSignalHeader.Count == 0) // 头段不对
            {
                return (int)ResultType.DataEmpty;
            }


            // 获取信号
            CValrolorFindParam findParam = fileManage.m_ValrolorParam;

            List<Signal> lstExportSignal = GetSignal(_lstValrolorSignalHeader, findParam);
            if (lstExportSignal.Count == 0)
            {
                return (int)ResultType.DataEmpty;
            }


            // 到底要输出哪些文件

            ValrolorFileType fileType = fileManage.m_ValrolorFileType;

            // The type list is rebuilt from the check-box flags on every call, so it always
            // matches the current selection.
            List<ValrolorFileType> saveFileTypes = GetSaveFileTypes();
            if (!saveFileTypes.Contains(fileType))     // 不需要输出
            {
                return (int)ResultType.Failed;
            }

            int iResult = 0;
			string strTip = MultiLanguage.GetText(38149);

	        // Node names other than the three below leave iResult at 0 and write nothing.
	        switch (findParam.m_NodeType)
	        {
	        case NodeDefine.ValrolorNodeName:
				m_MainController.ShowTip(string.Format(strTip, currentFileIndex, totalFileCount), false);

				// Gives the path run folder, then node name, then the folder for the file type;
				// OutPutData creates it if it is missing.
				string folderValrolorPath = Path.Combine(testDataFolder, NodeDefine.ValrolorNodeName, NodeDefine.GetFolderName(fileType));
		        iResult = OutPutData(fileType, folderValrolorPath, lstExportSignal, totalFileCount, currentFileIndex, fileManage.m_ValrolorParam.m_FileName);
                // Advanced after each written file so the next progress tip shows the next number.
                currentFileIndex++;

		        break;

	        case NodeDefine.HandNodeName:
				m_MainController.ShowTip(string.Format(strTip, currentFileIndex, totalFileCount), false);

				string folderHandPath = Path.Combine(testDataFolder, NodeDefine.HandNodeName, NodeDefine.GetFolderName(fileType));
		        iResult = OutPutData(fileType, folderHandPath, lstExportSignal, totalFileCount, currentFileIndex, fileManage.m_ValrolorParam.m_FileName);
                currentFileIndex++;

		        break;

	        // Fast data with mixed sample rates is written as one file per rate, each in its own
	        // folder.
	        case NodeDefine.FastNodeName:	
		        // 快数据按不同采用频率分离
		        Dictionary<float, List<Signal>> lstHightData = new Dictionary<float,List<Signal>>();

		        foreach (Signal signal in lstExportSignal)
		        {
			        float fSample = signal.GetSampleFreq();

			        // Groups signals by GetSampleFreq. Example: signals at 1000, 1000 and 500 Hz
			        // give two groups, one of two signals and one of one.
			        if (lstHightData.ContainsKey(fSample))
			        {
				        lstHightData[fSample].Add(signal);
			        }
			        else
			        {
				        List<Signal> _ls = new List<Signal>();
				        _ls.Add(signal);
				        lstHightData.Add(fSample, _ls);
			        }
		        }

		        if (lstHightData.Count > 0)
		        {
			        // Fast data skips the node-name level and sits directly under the run folder.
			        string folderFastPath = Path.Combine(testDataFolder, NodeDefine.FastDataNodeName);

			        foreach (float fSample in lstHightData.Keys)
			        {
				        m_MainController.ShowTip(string.Format(strTip, currentFileIndex, totalFileCount), false);

			            // The folder name carries the rate in the form produced by float.ToString,
			            // giving one folder per group, such as the 1000Hz folder and the 500Hz
			            // folder.
			            string folderFastHZPath = Path.Combine(folderFastPath, NodeDefine.FastDataNodeName + "(" + fSample.ToString() + "Hz)");
			            iResult = OutPutData(fileType, folderFastHZPath, lstHightData[fSample], totalFileCount, currentFileIndex, fileManage.m_ValrolorParam.m_FileName);
                        currentFileIndex++;
			        }
		        }
		        break;
	        }

            // For fast data, only the last group's result comes back here, so it alone decides the
            // ResultInfo.
            return iResult;
        }

         /// <summary>
        /// 输出Data
        /// </summary>
        /// <param name="fileType"></param>
        /// <param name="dataFolder"></param>
        /// <param name="lstSignal"></param>
        /// <returns></returns>
        private int OutPutData(ValrolorFileType fileType,string dataFolder, List<Signal> lstSignal
            , int totalFileCount, int currentFileIndex, string FileName = "")
        {
            // OutputType picks the writer: 0 is Excel, 1 is ASCII and 2 is CSV. Any other value
            // writes nothing and returns 0.
            int iResult = 0;

            if (!Directory.Exists(dataFolder))
            {
                Directory.CreateDirectory(dataFolder);
            }

            // Resolved before writing, so the chosen name never collides with an existing file in
            // the folder.
            string filePath = GetExportDataPath(fileType, dataFolder, FileName);   // 带路径
               
	        if (m_ExportParam.OutputType == 1)                  // asc
	        {
                StrList fns = new StrList();
		        iResult = SaveASCIIData(fns, filePath, lstSignal);
	        }

	        if (m_ExportParam.OutputType == 0)
	        {
		        iResult = SaveExcelData(filePath, lstSignal, totalFileCount, currentFileIndex);
            }

	        if (m_ExportParam.OutputType == 2)
	        {
		        iResult = SaveCSVData(filePath, lstSignal);
	        }

            return iResult;
        }


        /// <summary>
        /// 获取导出数据类型
        /// </summary>
        private List<ValrolorFileType> GetSaveFileTypes()
        {
            List<ValrolorFileType> lstSaveFileTypes = new List<ValrolorFileType>();

            if (m_ExportParam.IsSaveValrolorStoredData)
            {
                lstSaveFileTypes.Add(ValrolorFileType.ValrolorStore);
            }

            if (m_ExportParam.IsSaveValrolorStrainSurveyData)
            {
                lstSaveFileTypes.Add(ValrolorFileType.ValrolorStrainSurvey);
            }

            if (m_ExportParam.IsSaveValrolorSnapshotData)
            {
                lstSaveFileTypes.Add(ValrolorFileType.ValrolorSnap);
            }

            if (m_ExportParam.IsSaveHandStoredData)
            {
                lstSaveFileTypes.Add(ValrolorFileType.HandStore);
            }

            if (m_ExportParam.IsSaveHandStrainSurveyData)
            {
                lstSaveFileTypes.Add(ValrolorFileType.HandStrainSurvey);
            }

            if (m_ExportParam.IsSaveHandSnapshotData)
            {
                lstSaveFileTypes.Add(ValrolorFileType.HandSnap);
            }

            if (m_ExportParam.IsSaveFastData)
            {
                lstSaveFileTypes.Add(ValrolorFileType.FastData);
            }

            return lstSaveFileTypes;
        }

        /// <summary>
        /// 获取导出数据的根据名
        /// </summary>
        private string GetExportDataPath(ValrolorFileType type, string dataFolder, string FileName)
        {
            // The base name comes either from the fixed or localized names (IsUseMDFileNames) or
            // from the user-set names in m_ExportParam. The source file's suffix and an extension
            // for the output type are added, and a counter is appended until the path is free.
            string fileName = "";

            if (m_ExportParam.IsUseMDFileNames)
            {
                switch (type)
                {
                    case ValrolorFileType.ValrolorStore:
                        fileName = NodeDefine.STOREFILENAME;
                        break;
                    case ValrolorFileType.HandStore:
                        fileName = MultiLanguage.GetText(38160);
                        break;
                    case ValrolorFileType.ValrolorSnap:
                        fileName = NodeDefine.SNAPFILENAME;
                        break;
                    case ValrolorFileType.HandSnap:
                        fileName = MultiLanguage.GetText(38161);
                        break;
                    case ValrolorFileType.ValrolorStrainSurvey:
                        fileName = NodeDefine.STRAINSURVEYFILENAME;
                        break;
                    case ValrolorFileType.HandStrainSurvey:
                        fileName = MultiLanguage.GetText(38162);
                        break;
                    case ValrolorFileType.FastData:
                        fileName = MultiLanguage.GetText(38147);
                        break;
                }
            }
            else
            {
                switch (type)
                {
                    case ValrolorFileType.ValrolorStore:
                        fileName = m_ExportParam.ValrolorStoredDataFileName;
                        break;
                    case ValrolorFileType.ValrolorSnap:
                        fileName = m_ExportParam.ValrolorSnapshotDataFileName;
                        break;
                    case ValrolorFileType.ValrolorStrainSurvey:
                        fileName = m_ExportParam.ValrolorStrainSurveyDataFileName;
                        break;
                    case ValrolorFileType.HandStore:
                        fileName = m_ExportParam.HandStoredDataFileName;
                        break;
                    case ValrolorFileType.HandSnap:
                        fileName = m_ExportParam.HandSnapshotDataFileName;
                        break;
                    case ValrolorFileType.HandStrainSurvey:
                        fileName = m_ExportParam.HandStrainSurveyDataFileName;
                        break;
                    case ValrolorFileType.FastData:
                        fileName = m_ExportParam.FastDataFileName;
                        break;
                }
            }

            // 加提示信息
            if (FileName.Contains("_"))
            {
                // Keeps the source name from its first underscore up to its extension. Example:
                // "run_01.dat" gives "_01", so a base name "Store" becomes "Store_01".
                string tmpFileName = FileName.Substring(FileName.IndexOf("_"));
             
                string strExt = tmpFileName.Substring(tmpFileName.IndexOf("."));
                tmpFileName = tmpFileName.Replace(strExt, string.Empty);

                fileName += tmpFileName;
            }
            
            
            // 加扩展名
            string fileExt = null;
            // Must match the writer OutPutData picks for the same OutputType.
            if (m_ExportParam.OutputType == 1)
            {
                fileExt = m_ascFileExt;
            }
            if (m_ExportParam.OutputType == 2)
            {
                fileExt = m_csvFileExt;
            }
            if (m_ExportParam.OutputType == 0)
            {
                fileExt = m_excelFileExt;
            }

            // A counter is added while the file exists. Example: if "Store_01.csv" exists, the
            // name becomes "Store_01(1).csv", then "Store_01(2).csv" if that exists too.
            int iIndex = 1;
            string filePath = Path.Combine(dataFolder, fileName + fileExt);
            while (File.Exists(filePath))
            {
                filePath = Path.Combine(dataFolder, fileName + "(" + iIndex.ToString() + ")" + fileExt);
                iIndex++;
            }

            return filePath;
        }

        /// <summary>
        /// 输出Excel
        /// </summary>
        private int SaveExcelData(string filePath, List<Signal> lstSignal
            , int totalFileCount, int currentFileIndex)
        {
            // The controller and both file counts let the Excel exporter report its own progress;
            // its int result becomes this file's ResultType.
            ExcelExport excelExport = new ExcelExport();
            excelExport.SetParam(m_ExportParam, lstSignal, filePath, m_MainController, totalFileCount, currentFileIndex);

            int iValue = excelExport.Output();

            return iValue;
        }

        private int SaveASCIIData(StrList fns,string filePath, List<Signal> lstSignal, bool IsCsvExport = false)
        {
            // IsCsvExport is passed through so the text exporter can tell a CSV pass from a plain
            // ASCII one.
            ValrolorExportText exportASCII = new ValrolorExportText();
            exportASCII.SetParam(filePath, lstSignal, m_ExportParam, IsCsvExport);
            int iValue = exportASCII.SaveData(fns);

            return iValue;
        }

        private int SaveCSVData(string filePath, List<Signal> lstExportSignal)
        {
            // 通过消息输出ASC, 将ASC重命名为CSV
            string ascFilePath = filePath.Replace(m_csvFileExt, m_ascFileExt);

            // The text exporter writes to the .asc path with the CSV flag set, and its result is
            // returned even if no file appears.
            StrList fns = new StrList();
            int iResult = SaveASCIIData(fns, ascFilePath, lstExportSignal, true);

            // Only a file that was actually written is renamed. An existing target is deleted
            // first, because FileInfo.MoveTo will not overwrite.
            FileInfo fi = new FileInfo(ascFilePath);
            if (fi.Exists)
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                fi.MoveTo(filePath);
            }

            return iResult;
        }

        #region 显示日志

        private void ShowLog_Clicked(object sender, RoutedEventArgs e)
        {
            // Creates the log folder on first use so the writer below can open the file.
            string logDir = ObdeVio.Utility.LogDir;
            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir);
            }

            string filePath = Path.Combine(logDir, "ValrolorExport.txt");
            // Overwrites the previous log with the last export's result text on every click.
            StreamWriter streamWriter = new StreamWriter(filePath);

            streamWriter.Write(this.m_ExportParam.OutputResult);
            streamWriter.Flush();
            streamWriter.Close();
            streamWriter = null;

            // Opens the log file through Process.Start once the writer has closed it.
            Process.Start(filePath);
        }
        #endregion

    }


    /// <summary>
    /// Result of exporting one source file: a status plus the node and file name that
    /// ExportData_Click joins into the summary.
    /// </summary>
    internal class ResultInfo
    {
        public ResultType m_ResultType;
        public string m_ResultDetail;

        public string GetTipInfo()
        {
            // Starts with the detail and a space, then adds the localized text for the status. An
            // unlisted status leaves only the detail and that space.
            string tip = m_ResultDetail + " ";

            switch (m_ResultType)
            {
                case ResultType.Success:
                    tip += MultiLanguage.GetText(38151);
                    break;
                case ResultType.Failed:
                    tip += MultiLanguage.GetText(38156);
                    break;
                case ResultType.DataEmpty:
                    tip += MultiLanguage.GetText(38157);
                    break;
                case ResultType.DataTooMuch:
                    tip += MultiLanguage.GetText(38159);
                    break;
                default:
                    break;
            }

            return tip;
        }
    }
}
