/*
 * Hosts a two-dimensional chart whose curves are added, removed and exported through commands and
 * queries sent to m_Chat. Selecting a signal toggles its curve: a shown curve is deleted,
 * otherwise a LineAgent builds the add request, after clashing order curves are removed. The
 * context menu adds cursor, statistics and export items. Export tags 0 and 2 are written here one
 * file per curve, to .xls or .txt. Other tags go to the ExportData plugin. Most queries reuse
 * m_QueyCmd, so each result must be read from m_wParam before the next query overwrites it. The
 * chart title is saved and restored under its own key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using ObdeVio;
using Display;
using Algorithm;
using System.Xml.Serialization;
using MSOffice;
using FenbeVel;

namespace ViewControl
{
    /// <summary>
    /// 二维分析界面所对应的ViewControl
    /// </summary>
    partial class TwoDControl : BaseControl
    {
        /// <summary>
        /// Key for the chart title; Save and SetValue catch it before the base class sees it,
        /// storing the title from GetChat().m_strTitle.
        /// </summary>
        protected const string TITLE = "Title";

        public TwoDControl()
        {
            InitializeComponent();

            // Enables Word export for this view and registers TITLE in m_NodesName alongside any
            // keys the base class already lists.
            m_CanExportToWord = true;
            m_NodesName.Add(TITLE);
        }

        /// <summary>
        /// 选中信号变化的通知函数
        /// </summary>
        /// <param name="signainfo"></param>
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            // Without a signal query the SignalInfo cannot be resolved to a Signal, so the
            // selection is ignored.
            if (m_SignalQuery == null)
            {
                return;
            }

            // The signal is looked up by run serial, signal type and serial number; an unknown
            // combination leaves the chart unchanged.
            Signal tmpSignal = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
            if (tmpSignal == null)
            {
                return;
            }

            int nCmd = OPERATE_ID.OPERATE_ADD_LINE;
            object pParam = null;

            bool bIsTrackingSignal = false;
            // Selection works as a toggle. The match uses SerialNumber alone. If the number is
            // already in m_SelSignalSerial, the curve is shown and the command becomes a delete
            // that carries the SignalInfo. Otherwise it is an add that carries an AddLineInfo.
            bIsTrackingSignal = Array.Exists<string>(m_SelSignalSerial, delegate(string F) { return F == signainfo.SerialNumber; });
            if (bIsTrackingSignal)
            {
                ///已经显示的曲线，删除
                nCmd = OPERATE_ID.OPERATE_DELETE_LINE_EX;
                pParam = signainfo;
            }
            else
            {
                // Before an add, order curves and SORO/CTC curves are kept apart: adding one kind
                // deletes every curve of the other kind.
                RemoveOrderSignal(signainfo);

                LineAgent pLineAgent = new LineAgent();

                if (m_Query != null)
                {
                    // The new line takes its file read limit and freeze state from m_Query, so it
                    // follows the current view settings.
                    pLineAgent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                    pLineAgent.m_bFreeze = m_Query.IsFreeze();
                }

                pLineAgent.InitTimeSerialInfo(m_DataPreView, tmpSignal, m_IsAnalysis);
                pLineAgent.m_strYRunSerialNumber = signainfo.RunSerialNumber;
                pLineAgent.m_strYRunName = signainfo.RunName;
                pLineAgent.m_YSignal = tmpSignal;

                AddLineInfo info;
                // If the agent cannot build a line condition, the method returns before any
                // command is sent, so neither the chart nor the axis settings change.
                if (false == pLineAgent.GetLineCondition(out info))
                {
                    return;
                }

                pParam = info;
            }

            ExtFun.SendCmd(m_Chat, nCmd, pParam, null);

            // After any add or delete, the current X and Y calculation types are queried and sent
            // again, so the new set of lines uses them.
            InitSignalLine();

            // An order signal switches the X axis to linear, whether its curve was just added or
            // just removed.
            if (signainfo.SignalType == (int)SignalInfo.E_SIGNAL_CLASS_TYPE.ORDER)
            {
                ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_XTYPE_CHANGE, (int)AXIS_X_TYPE.AXIS_XTYPE_LIN, null);
            }
        }

        /// <summary>
        /// 处理键盘事件，处理好左右键的功能，以响应游标移动的功能。
        /// </summary>
        /// <param name="keyData"></param>
        protected override void OnUpDownKeyClick(Keys keyData)
        {
            // ContainsFocus is passed so the shared handler knows whether this control currently
            // holds keyboard focus when moving the cursor.
            UpDownKeyClick(keyData, ContainsFocus, true);
        }

        /// <summary>
        /// 初始化浮动菜单
        /// </summary>
        protected override void InitPopMenu()
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            // The menu and its Opening handler are stored in m_ViewPopMenu before base.InitPopMenu
            // and the SetMenu calls run, so every item below goes into this menu.
            menu.Opening += new CancelEventHandler(this.Menu_Opening);

            m_ViewPopMenu = menu;

            ///光标菜单
            base.InitPopMenu();

            SetMenuForCursorType(10003, "10300,10301,10302,10303,10304,10305,10306,10307");

            ///数据统计的菜单
            SetMenuForStatInfo(10004, "10400,10401,10402,10413,10499,10404");

            //////////////////////////////////////////////////////////////////////////
            ///导出EXCEL菜单的标签
            if (GetIsSupportExport())
            {
                // Hosted in Word, export offers one image item handled by ToBmpInWord. In analysis
                // mode, three export items go to MenuItemClick_Save, plus an image copy item. In
                // any other mode no export items are added.
                if (m_IsRunInWord)
                {
                    SetMenuForExport(10005, "10505", ToBmpInWord);
                }
                else if (m_IsAnalysis)
                {
                    SetMenuForExport(10005, "10505,10502,10500", MenuItemClick_Save);

                    AddMenuOfCopyImage();
                }
            }
        }

        /// <summary>
        /// 处理菜单项的单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemClick_Save(object sender, EventArgs e)
        {
            // The Tag set when the item was created picks the export path: 0 and 2 are written
            // directly below, and any other value goes to ExportData.
            ToolStripMenuItem item = sender as ToolStripMenuItem;

            ///菜单项添加时的标签
            int tag = (int)item.Tag;

            //小数位数
            int nDigitalCount = 3;
            // Values are rounded to 3 decimals unless the chart reports its Y digit count.
            if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_Y_DIGITS, null, null))
            {
                nDigitalCount = (int)m_QueyCmd.m_wParam;
            }

            int nInstantIndex = 0;
            ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_POSITION, null, null);
            // A non-null cursor position is the only condition for taking the instant index from
            // the preview time area; otherwise the index stays 0.
            Position pos = (Position)m_QueyCmd.m_wParam;
            if (pos != null)
            {
                PreviewInfo previewInfo = m_DataPreView.GetTimeArea();
                nInstantIndex = previewInfo.InstantIndex;
            }

            //光标的位置
            int nOldCusor = 0;
            int nNewCusor = 0;
            bool bUseCursor = false;

            //双光标时只导出两光标之间的数据
            ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_CURSORTYPE, null, null);
            // With a double cursor only points whose X lies between the two cursors, bounds
            // included, are exported. Cursor X values are cut to int and swapped when needed.
            // Example: cursors at 50.7 and 12.3 become 50 and 12, then 12..50; x = 12.0 is kept
            // and x = 50.5 is dropped.
            if ((CURSOR_TYPE)m_QueyCmd.m_wParam == CURSOR_TYPE.CURSOR_TYPE_DOUBLE)
            {
                ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_GET_CURSORVALUE, null, null);
                CURSOR pCur = (CURSOR)m_QueyCmd.m_wParam;

                nOldCusor = (int)pCur.GetCoordValue(0).x;
                nNewCusor = (int)pCur.GetCoordValue(1).x;
                bUseCursor = true;

                if (nOldCusor > nNewCusor)
                {
                    int nTemp = nOldCusor;
                    nOldCusor = nNewCusor;
                    nNewCusor = nTemp;
                }
            }

            if (tag == 0 || tag == 2)
            {
                // The direct export reads every line controller from the chart; with none there is
                // nothing to write and no message is shown.
                CommonChat pChat = m_Chat as CommonChat;

                List<BaseLineController> lstController = pChat.GetAllLineController();

                if (lstController == null || lstController.Count <= 0)
                {
                    return;
                }

                //判断选择的目录，如果数量大于1个，选择目录,否则选择保存的文件名
                string[] strFileNames = GetFileNames(lstController, tag);

                // A cancelled dialog gives an empty array. The names must line up by index with
                // the controllers, so any length mismatch ends the export silently.
                if (strFileNames == null || strFileNames.Length != lstController.Count)
                {
                    return;
                }

                // bFailed records any curve whose file could not be written, so an earlier
                // failed file is reported even if a later one succeeds, and if every curve is
                // skipped bRes stays false and the error box is shown.
                bool bRes = false;
                bool bFailed = false;

                for (int i = 0; i < lstController.Count; i++)
                {
                    BaseLineController pController = lstController[i];

                    float[] xData = pController.GetLineCoordData().m_aXLineCoordData;
                    float[] yData = pController.GetLineCoordData().m_aYLineCoordData;

                    // The curve's signal supplies the column header name and, for octave signals,
                    // the WeightType used to format marker X values.
                    Signal signal = pController.GetOriginDataCondition().m_YAxisDataCondition.ChatSignal;

                    if (xData == null || yData == null)
                    {
                        continue;
                    }

                    //缺失值问题，如果X轴是有效值，Y轴无效，认为无效
                    if (xData.Length == 0 || yData.Length == 0 || xData.Length != yData.Length)
                    {
                        // A curve with no points, or with X and Y counts that differ, is skipped
                        // and gets no file.
                        continue;
                    }

                    List<float> templst = new List<float>();
                    List<float> tempYlst = new List<float>();

                    for (int j = 0; j < xData.Length; j++)
                    {
                        float temxx = xData[j];

                        // Points outside the cursor range are dropped. Both coordinates of kept
                        // points are rounded to nDigitalCount.
                        if (bUseCursor && (temxx < nOldCusor || temxx > nNewCusor))
                        {
                            continue;
                        }

                        templst.Add(ObdeVio.ExtFun.Round(temxx, nDigitalCount));
                        tempYlst.Add(ObdeVio.ExtFun.Round(yData[j], nDigitalCount));
                    }

                    // A curve with no point inside the cursor range is skipped, and no file is
                    // written for it.
                    if (templst.Count == 0)
                    {
                        continue;
                    }

                    string xUnit = pController.GetInformation().m_strXUnit;
                    string yUnit = pController.GetInformation().m_strYUnit;

                    // Tag 2 writes a text file and tag 0 writes an Excel file.
                    if (tag == 2)
                    {
                        bRes = SaveText(signal, xUnit, yUnit, templst.ToArray(), tempYlst.ToArray(), strFileNames[i]);
                    }
                    else
                    {
                        #region 查询是否导出图片
                        string strPicPath = "";
                        // A chart picture is taken only when the "IsExportPicture" setting parses
                        // to 1. It is made once per curve, each with its own temporary file.
                        bool bIsExportPic = IsTrue((string)m_Query.GetDataValue("IsExportPicture"));
                        if (bIsExportPic)
                        {
                            strPicPath = CreatePicture();
                        }
                        #endregion

                        bRes = SaveExcel(signal, xUnit, yUnit, templst.ToArray(), tempYlst.ToArray(), strFileNames[i], strPicPath);
                    }

                    if (!bRes)
                    {
                        bFailed = true;
                    }
                }

                if (!bRes || bFailed)
                {
                    DHMsgBox.Show(4025, DHMsgBoxIcon.Error, null, false, 9);
                    return;
                }

                // Once every file is written, the user is asked whether to open the result. A
                // single export opens the file itself, several open the folder of the first file.
                if (!DHMsgBox.Show(3711, DHMsgBoxIcon.Question, null, false, 9))
                {
                    return;
                }

                String strTemDir = "";
                if (strFileNames.Length == 1)
                {
                    strTemDir = strFileNames[0];
                }
                else
                {
                    strTemDir = Path.GetDirectoryName(strFileNames[0]);
                }

                //打开文件或目录
                Process.Start(strTemDir);
                return;
            }

            // All other tags go to the ExportData plugin with the current digit count and instant
            // index. It also receives every displayed signal that the signal query can still
            // resolve; unresolved ones are skipped.
            Algorithm.ExportParam exportParam = new Algorithm.ExportParam();
            ExportDataPlugin.ExportUserSelTmpParam tmpParam = new ExportDataPlugin.ExportUserSelTmpParam();
            exportParam.IsForPopMenu = true;
            exportParam.OutputType = tag;
            exportParam.DigitalCount = nDigitalCount;

            tmpParam.m_nInstantIndex = nInstantIndex;

            if (ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_SIGNAL, null, null))
            {
                List<SignalInfo> tmp = m_QueyCmd.m_wParam as List<SignalInfo>;
                foreach (SignalInfo itemInfo in tmp)
                {
                    Signal tmpSign = m_SignalQuery.FindSignal(itemInfo.RunSerialNumber, itemInfo.SignalType, itemInfo.SerialNumber);

                    if (tmpSign == null)
                    {
                        continue;
                    }

                    tmpParam.m_SaveSignal.Add(tmpSign);
                }
            }

            ExportData.Export export = new ExportData.Export();

            export.OutPut(exportParam, tmpParam, this, null);
        }

        /// <summary>
        /// Returns true only when the string parses as the integer 1. Example: "1" and "01" give
        /// true; "true", "2", empty and null give false.
        /// </summary>
        private bool IsTrue(string str)
        {
            bool bIsTrue = false;

            int nIsTrue = 0;

            if (String.IsNullOrEmpty(str) == false)
            {
                if (int.TryParse(str, out nIsTrue) == true && nIsTrue == 1)
                {
                    bIsTrue = true;
                }
            }

            return bIsTrue;
        }


        /// <summary>
        /// Renders the chart into a new temporary bitmap and returns its path. The file is not
        /// deleted here; it is only handed to SaveExcel.
        /// </summary>
        private string CreatePicture()
        {
            string strPath = GetTemPicturePath();
            CreateCommonChartImg(strPath);

            return strPath;
        }


        private string GetTemPicturePath()
        {
            string strPath = Path.GetTempPath();
            string strPicPath = "";
            string strExt = ".bmp";


            // A fresh GUID per call gives each picture a distinct name in the temp folder, so
            // pictures made for several curves do not overwrite each other.
            strPicPath = Path.Combine(strPath, Guid.NewGuid().ToString() + strExt);

            return strPicPath;
        }


        /// <summary>
        /// 把图表的图片保存到指定文件中
        /// </summary>
        /// <param name="TwoDImg"></param>
        void CreateCommonChartImg(string TwoDImg)
        {
            // Any existing file is removed first. ForcePaintBitmap is called before
            // ExportImage.Save writes the chart image to the path.
            if (File.Exists(TwoDImg))
            {
                File.Delete(TwoDImg);
            }

            ForcePaintBitmap();
            ExportImage.Save(TwoDImg);
        }



        /// <summary>
        /// 判断选择的目录需要选择的目录和选择的文件类型
        /// </summary>
        /// <param name="lstController"></param>
        /// <returns></returns>
        string[] GetFileNames(List<BaseLineController> lstController, int outPutType)
        {
            // An empty array stands for "cancelled" or "no curves"; the caller rejects any result
            // whose length differs from the controller count.
            string[] validFileNames = new string[0];

            if (lstController == null || lstController.Count == 0)
            {
                return validFileNames;
            }

            // For one curve, resID selects the dialog's filter text by output type.
            // OverwritePrompt is off because both save methods delete an existing file themselves.
            if (lstController.Count == 1)
            {
                int resID = 0;
                if (outPutType == 0)
                {
                    resID = 4050;
                }
                else if (outPutType == 2)
                {
                    resID = 2419;
                }

                SaveFileDialog sfd = new SaveFileDialog();
                sfd.OverwritePrompt = false;
                sfd.Filter = MultiLanguage.GetText(resID);
                sfd.Title = MultiLanguage.GetText(4030);
                sfd.InitialDirectory = ValteRio.DesktopDirectory;

                ///出来选择窗口，让用户选择文件目录
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    validFileNames = new string[1];
                    validFileNames[0] = Utility.CheckFilePath(sfd.FilterIndex, sfd.Filter, sfd.FileName);
                }

                return validFileNames;
            }

            // For several curves every file goes into the chosen folder as signal name plus .xls
            // or .txt. Two curves with the same signal name get the same path, and the later write
            // replaces the earlier file.
            string strDir = WpfUtil.FolderBrowser(4048, ValteRio.DesktopDirectory, true);

            if (!string.IsNullOrEmpty(strDir))
            {
                // A folder path that does not exist yields the empty array, which the caller
                // treats as a cancel.
                if (Directory.Exists(strDir))
                {
                    validFileNames = new string[lstController.Count];
                    for (int i = 0; i < lstController.Count; i++)
                    {
                        BaseLineController pController = lstController[i];
                        string temp = pController.GetOriginDataCondition().m_YAxisDataCondition.ChatSignal.GetName();

                        string strTemPath = "";
                        if (outPutType == 0)
                        {
                            strTemPath = Path.Combine(strDir, temp + ".xls");
                        }
                        else if (outPutType == 2)
                        {
                            strTemPath = Path.Combine(strDir, temp + ".txt");
                        }

                        validFileNames[i] = strTemPath;
                    }
                }
            }

            return validFileNames;
        }

        /// <summary>
        /// 将曲线中的数据保存到文本文件中
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="xUnit"></param>
        /// <param name="yUnit"></param>
        /// <param name="xArrayData"></param>
        /// <param name="yArrayData"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        bool SaveText(Signal signal, String xUnit, String yUnit, float[] xArrayData, float[] yArrayData, String fileName)
        {
            // Writes a UTF-8, tab-separated file. Row one holds the "[xUnit]" header and the "Name
            // [yUnit]" header. Each following line holds one x and y pair, and every line ends
            // with a tab.
            bool bRes = false;
            /// 如果文件已经存在，先删除
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            String Name = signal.GetName();

            //修改文件操作方式
            try
            {
                StreamWriter stream = new StreamWriter(fileName, false, System.Text.Encoding.UTF8);

                ///写入表头
                stream.Write("{0}\t", "[" + xUnit + "]");
                stream.Write("{0}\t", string.Format("{0} [{1}]", Name, yUnit));
                stream.WriteLine("");

                ///倍频程信号中的特殊X值需转换为字符串输出
                string tem = "{0}\t";
                // For octave signals, an X within 0.1 of either marker constant is written as text
                // from FormatOctaveString using the signal's WeightType. If that parameter is
                // missing the cell is left empty. All other X values are written as numbers.
                if (SIGNAL_TYPE.IsOctaveSignal(signal.GetSignalType()))
                {
                    const float NOISE_XDATA = -10000.0f;
                    const float INVALID_XDATA = -20000.0f;

                    for (int i = 0; i < xArrayData.Length; i++)
                    {
                        if (Math.Abs(xArrayData[i] - NOISE_XDATA) < 0.1  ||
                            Math.Abs(xArrayData[i] - INVALID_XDATA) < 0.1)
                        {
                            const string WEIGHTTYPE_FIELD = "WeightType";
                            object value;
                            string sValue = "";
                            if (signal.GetParamValue(WEIGHTTYPE_FIELD, null, out value))
                            {
                                sValue = Display.ViewDefine.FormatOctaveString(xArrayData[i], (int)value);
                            }

                            stream.Write(tem, sValue);
                            stream.Write(tem, yArrayData[i]);
                            stream.WriteLine();
                        }
                        else
                        {
                            stream.Write(tem, xArrayData[i]);
                            stream.Write(tem, yArrayData[i]);
                            stream.WriteLine();
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < xArrayData.Length; i++)
                    {
                        stream.Write(tem, xArrayData[i]);
                        stream.Write(tem, yArrayData[i]);
                        stream.WriteLine();
                    }
                }

                stream.Flush();
                stream.Close();

                // True is returned only after every row is written and the writer is flushed and
                // closed; any exception leaves bRes false.
                bRes = true;
            }
            catch
            {
            }

            return bRes;
        }

        /// <summary>
        /// 将指定的数据保存到excel中
        /// </summary>
        bool SaveExcel(Signal signal, String xUnit, String yUnit, float[] xData, float[] yData, String fileName, string picPath = "")
        {
            // Builds the sheet through MSExcel with headers in row 1 and data from row 2. tRow
            // ends as the first row after the data, where a picture, if any, is anchored.
            bool bRes = false;

            /// 如果文件已经存在，先删除
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            String Name = signal.GetName();

            //修改文件操作方式
            try
            {
                MSExcel.Create(false);

                MSExcel.SetCellValue(1, 1, "[" + xUnit + "]");
                MSExcel.SetCellValue(1, 2, Name + " [" + yUnit + "]");

                int tRow = 0;

                // Octave marker X values are converted to text exactly as in SaveText, so both
                // export formats show the same labels.
                if (SIGNAL_TYPE.IsOctaveSignal(signal.GetSignalType()))
                {
                    const float NOISE_XDATA = -10000.0f;
                    const float INVALID_XDATA = -20000.0f;

                    int nRow = 2;
                    for (int i = 0; i < xData.Length; i++)
                    {
                        if (Math.Abs(xData[i] - NOISE_XDATA) < 0.1 ||
                            Math.Abs(xData[i] - INVALID_XDATA) < 0.1)
                        {
                            const string WEIGHTTYPE_FIELD = "WeightType";
                            object value;
                            string sValue = "";
                            if (signal.GetParamValue(WEIGHTTYPE_FIELD, null, out value))
                            {
                                sValue = Display.ViewDefine.FormatOctaveString(xData[i], (int)value);
                            }

                            MSExcel.SetCellValue(nRow, 1, sValue);
                            MSExcel.SetCellValue(nRow, 2, yData[i]);
                            nRow++;
                        }
                        else
                        {
                            MSExcel.SetCellValue(nRow, 1, xData[i]);
                            MSExcel.SetCellValue(nRow, 2, yData[i]);
                            nRow++;
                        }
                    }

                    tRow = nRow;
                }
                else
                {
                    int nRow = 2;
                    for (int i = 0; i < xData.Length; i++)
                    {
                        MSExcel.SetCellValue(nRow, 1, xData[i]);
                        MSExcel.SetCellValue(nRow, 2, yData[i]);
                        nRow++;
                    }

                    tRow = nRow;
                }

                #region 保存图片
                if (string.IsNullOrEmpty(picPath) == false)
                {
                    // The picture's cell span follows the control size: Height/17 rows and
                    // Width/75 columns, by integer division. A 750 by 340 control gives 20 rows
                    // and 10 columns, so the picture spans rows tRow to tRow+20 and columns 1 to
                    // 11.
                    int nRowsNum = this.Height / 17;
                    int nColumnsNum = this.Width / 75;


                    MSExcel.InsertPicture(picPath, tRow, 1, tRow + nRowsNum, 1 + nColumnsNum);
                }
                #endregion

                MSExcel.Save(fileName, false);

                bRes = true;
            }
            catch
            {

            }
            finally
            {
                // Close runs in finally, so the Excel instance opened by Create is released on
                // success and on failure alike.
                MSExcel.Close();
            }

            return bRes;
        }

        /// <summary>
        /// 刷新坐标的显示设置
        /// </summary>
        void InitSignalLine()
        {
            // Uses its own QueryCommand rather than m_QueyCmd. Each calculation type is sent back
            // only when the query returns an int, so a missing answer leaves that axis unchanged.
            QueryCommand queryCmd = new QueryCommand(QUERY_ID.OPERATE_QUERY_XCALTYPE);

            ExtFun.QueryCmd(m_Chat, queryCmd, QUERY_ID.OPERATE_QUERY_XCALTYPE, null, null);
            if (queryCmd.m_wParam != null && queryCmd.m_wParam is int)
            {
                ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_XCALTYPE_CHANGE, (int)queryCmd.m_wParam, null);
            }

            ExtFun.QueryCmd(m_Chat, queryCmd, QUERY_ID.OPERATE_QUERY_YCALTYPE, null, null);
            if (queryCmd.m_wParam != null && queryCmd.m_wParam is int)
            {
                ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_YCALTYPE_CHANGE, (int)queryCmd.m_wParam, null);
            }
        }

        /// <summary>
        /// 移除阶次曲线，转速曲线
        /// </summary>
        /// <param name="signalInfo"></param>
        private void RemoveOrderSignal(SignalInfo signalInfo)
        {
            List<SignalInfo> lstAllSignal, lstFind;

            // Only SORO, CTC and ORDER selections trigger removal. An ORDER selection deletes
            // every SORO and CTC curve, while a SORO or CTC selection deletes every ORDER curve.
            if (signalInfo.SignalType != (int)SignalInfo.E_SIGNAL_CLASS_TYPE.SORO &&
                signalInfo.SignalType != (int)SignalInfo.E_SIGNAL_CLASS_TYPE.CTC &&
                signalInfo.SignalType != (int)SignalInfo.E_SIGNAL_CLASS_TYPE.ORDER)
            {
                return;
            }

            //移除相关的阶次谱线
            ExtFun.QueryCmd(m_Chat, m_QueyCmd, QUERY_ID.OPERATE_QUERY_SIGNAL, null, null);
            lstAllSignal = m_QueyCmd.m_wParam as List<SignalInfo>;
            if (signalInfo.SignalType == (int)SignalInfo.E_SIGNAL_CLASS_TYPE.ORDER)
            {
                lstFind = lstAllSignal.FindAll(delegate(SignalInfo item) { return item.SignalType == (int)SignalInfo.E_SIGNAL_CLASS_TYPE.SORO || item.SignalType == (int)SignalInfo.E_SIGNAL_CLASS_TYPE.CTC; });
            }
            else if (signalInfo.SignalType == (int)SignalInfo.E_SIGNAL_CLASS_TYPE.SORO || signalInfo.SignalType == (int)SignalInfo.E_SIGNAL_CLASS_TYPE.CTC)
            {
                lstFind = lstAllSignal.FindAll(delegate(SignalInfo item) { return item.SignalType == (int)SignalInfo.E_SIGNAL_CLASS_TYPE.ORDER; });
            }
            else
            {
                lstFind = null;
            }

            if (lstFind != null)
            {
                foreach (SignalInfo item in lstFind)
                {
                    // Each matching curve is removed with the same extended delete command that
                    // ChangeSelectLine uses, identified by its SignalInfo.
                    ExtFun.SendCmd(m_Chat, OPERATE_ID.OPERATE_DELETE_LINE_EX, item, null);
                }
            }
        }
        #region  refresh		

        /// <summary>
        /// 存储需要的信息
        /// </summary>
        /// <param name="node"></param>
        protected override void Save(System.Xml.XmlElement node, string key, ReplaceOnlineSignalInfo replaceInfo, bool bWordSave = false)
        {
            // The title key writes the chart's title as the node text and returns without calling
            // the base class; every other key goes to base.Save.
            switch (key)
            {
                case TITLE:
                    {
                        node.InnerText = this.GetChat().m_strTitle;
                        return;
                    }
            }

            base.Save(node, key, replaceInfo, bWordSave);
        }

        /// <summary>
        /// 得到自控件控制保存的key值的值。
        /// </summary>
        /// <param name="findsignal"></param>
        protected override void SetValue(System.Xml.XmlNode node, string key, string value, IFindSignal findsignal, ISignalInfoQuery query)
        {
            // Mirror of Save: the title key restores the chart title from the node text, and every
            // other key is handled by the base class.
            switch (key)
            {
                case TITLE:
                    {
                        this.GetChat().m_strTitle = node.InnerText;
                        return;
                    }
            }

            base.SetValue(node, key, value, findsignal, query);
        }

        #endregion
    }



}
