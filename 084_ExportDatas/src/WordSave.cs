/*
 * Exports a chart control to a Word document. Save loads the request into base fields and starts a
 * progress bar for large exports. SaveAsWord then prepares a white style and the chart's selected
 * lines and picks one of two paths. SavePictureWord writes one page per signal with a screenshot.
 * SaveActiveWord writes temporary per-signal documents through SaveBmp or SaveActiveX and merges
 * them via FilesSaveAsWord or FileSaveAsWord. Both paths change the chart's style, color flag and
 * selection, restore them in finally, and delete the target unless the result is success.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;
using Algorithm;
using Common;
using Display;
using ViewControl;
using ExtFun = ViewControl.ExtFun;
using ObdeVio;
using FenbeVel;
using ExportDataPlugin;
using ExportDatas.Source.DataExport;
using ExportDatas.Source.PickData;

namespace ExportDatas
{
    internal class WordSave : Save
    {
        #region 字段值

        /// <summary>
        /// Name passed to Utility.CreateFileFromConfig to create the target document before any
        /// Word content is written.
        /// </summary>
        protected const string TEMPLATE_FILE_PATH = "WordTemplate.docx";
        /// <summary>
        /// 当前图形显示对象
        /// </summary>
        private Chat chat;
        /// <summary>
        /// 是否是word2003
        /// </summary>
        private bool isWd03 = false;
        /// <summary>
        /// 是否为TXYS的W3D图
        /// </summary>
        private bool isTXYSW3D = false;
        /// <summary>
        /// 是否使用大数据接口
        /// </summary>
        private bool isBigData = false;
        /// <summary>
        /// 被选中的曲线
        /// </summary>
        private List<SignalInfo> sns;
        /// <summary>
        /// 导出数据对应的XML节点
        /// </summary>
        private XmlElement root;
        /// <summary>
        /// 导出数据对应的XMLDoc
        /// </summary>
        private XmlDocument doc;
        /// <summary>
        /// 用户当前选择的图形参数设置
        /// </summary>
        private StyleParamter spCurrent;
        /// <summary>
        /// 曲线图白色背景的图形参数设置
        /// </summary>
        private StyleParamter spWhite;
        /// <summary>
        /// 显示事件对象
        /// </summary>
        private BaseControl baseControl;
        /// <summary>
        /// 图形标题
        /// </summary>
        private string title;
        /// <summary>
        /// 文件扩展名
        /// </summary>
        private string ext;
        /// <summary>
        /// activeX控件类对应的唯一标识
        /// </summary>
        private string progID;
        /// <summary>
        /// 工程采样信息
        /// </summary>
        private string prjParam;
        /// <summary>
        /// 当前打开的TST文件的序列号
        /// </summary>
        private string runSN;
        /// <summary>
        /// 保存文件对应的临时文件名
        /// </summary>
        private string fn;
        /// <summary>
        /// 图形标题
        /// </summary>
        private string caption;
        /// <summary>
        /// Excel标题
        /// </summary>
        private string excaption;
        /// <summary>
        /// 临时文件目录
        /// </summary>
        private string temp = Path.GetTempPath();
        /// <summary>
        /// 是否第一次保存
        /// </summary>
        protected bool m_IsFirst = true;

        /// <summary>
        /// Fixed for the lifetime of the instance; it prefixes every temporary image and document
        /// name so Merge can find the per-signal files again.
        /// </summary>
        private string guid = Guid.NewGuid().ToString();

        /// <summary>
        /// Holds the DHWordData folder beside the target file, set only when big-data mode is
        /// chosen; it receives the .dhdat and .dhm3d files.
        /// </summary>
        private string bdPath = "";
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public WordSave() { }
        #endregion

        #region 导出过程

        /// <summary>
        /// 将记录导出到普通格式的Word文档中
        /// </summary>
        public int Save(DataExport dataExport, StrList fns = null)
        {
            m_FileName = dataExport.m_FileName;
            m_FileExt = dataExport.m_FileExt;
            m_FileDT = dataExport.m_FileDT;
            m_Project = dataExport.m_Project;
            // InitParams must run before the signal check, since it fills m_Signals, m_SignalCount
            // and the time range used below.
            InitParams(dataExport.m_ExportParam, dataExport.m_UseSelParam,
                dataExport.m_BaseControl, dataExport.m_Signals);
            m_PickData = new PickData(dataExport.m_ExportParam);

            // With no signals nothing is written and no Word instance is created.
            if (m_Signals.Count <= 0)
            {
                return (int)ExportMessage.SignalIsNull;
            }

            // Row estimate for the first signal only: block signals use their maximum screen size,
            // others the sample count over the chosen span, e.g. 1000 Hz over 0 to 10 s gives
            // ceil(10000) + 1 = 10001 rows.
            long frmSize = 0;
            if (m_Signals[0].IsBlcokSerial())
            {
                frmSize = m_Signals[0].GetMaxScreenSize();
            }
            else
            {
                frmSize = (long)Math.Ceiling(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;               
            }

            // The estimate is multiplied by the signal count, so 50 signals of 10001 rows (500050)
            // start the bar while 49 (490049) do not.
            if ((m_SignalCount * frmSize) > 500000)//总行数大于50万行，开始进度条
            {
                ProgressBarUtil.StartProcessBar();
            }

            // Reset here because the same instance may run several exports.
            m_IsFirst = true;
            return SaveData(dataExport.m_BaseControl);
        }
        /// <summary>
        /// Copies the request into the base-class fields. m_DataQuery is set only when the control
        /// implements ISignalInfoQuery, and m_ChatShortName only when a control is given; otherwise
        /// both keep their earlier values.
        /// </summary>
        protected void InitParams(ExportParam exportParam, ExportUserSelTmpParam exportUserSelTmpParam,
            CommonControl baseControl, List<Signal> signals)
        {
            m_ExportParam = exportParam;
            m_UseSelParam = exportUserSelTmpParam;
            m_Signals = signals;
            m_SignalCount = m_Signals.Count;
            m_StartTime = m_UseSelParam.m_dbBeginTime;
            m_EndTime = m_UseSelParam.m_dbEndTime;
            if (baseControl is ISignalInfoQuery)
            {
                m_DataQuery = baseControl as ISignalInfoQuery;
            }

            if (baseControl != null)
            {
                m_ChatShortName = baseControl.ChatShortName;
            }
        }
        /// <summary>
        /// 根据不同的控件保存为对应的Word文件
        /// </summary>
        /// <param name="baseControl">数据对象</param>
        protected virtual int SaveData(CommonControl baseControl)
        {
            return SaveAsWord(baseControl);
        }

        /// <summary>
        /// 另存为Word文件
        /// </summary>
        private int SaveAsWord(CommonControl comControl)
        {
            #region 初始化与验证

            // A null control ends the export with ExceptionError before any chart state is
            // touched.
            if (comControl == null)
            {
                return (int)ExportMessage.ExceptionError;
            }

            // The WHITE preset is built once per export, and the set object is dropped once its
            // style has been read.
            ChartStyleParamSet csps = new ChartStyleParamSet();
            csps.SetStyle(CHART_STYLE.WHITE, true);
            spWhite = csps.GetStyle();
            csps = null;

            baseControl = (comControl) as BaseControl;
            chat = baseControl.GetChat();
            progID = baseControl.GetProgID();
            
            title = chat.m_strTitle;
            spCurrent = chat.GetSytleParam();
            // Each font keeps the white preset's family but takes the size the user set on the
            // current chart, so exported text matches the on-screen sizes.
            spWhite.FontTitle = new Font(spWhite.FontTitle.FontFamily, spCurrent.FontTitle.Size);
            spWhite.FontXAxis = new Font(spWhite.FontXAxis.FontFamily, spCurrent.FontXAxis.Size);
            spWhite.FontYAxis = new Font(spWhite.FontYAxis.FontFamily, spCurrent.FontYAxis.Size);
            spWhite.FontChannel = new Font(spWhite.FontChannel.FontFamily, spCurrent.FontChannel.Size);
            spWhite.FontInfoTitle = new Font(spWhite.FontInfoTitle.FontFamily, spCurrent.FontInfoTitle.Size);
            spWhite.FontInfo = new Font(spWhite.FontInfo.FontFamily, spCurrent.FontInfo.Size);
            spWhite.FontNote = new Font(spWhite.FontNote.FontFamily, spCurrent.FontNote.Size);
            // Built before either path runs so SaveActiveX can embed it; see GetProjectChatParam
            // for its XML shape.
            prjParam = GetProjectChatParam();//工程采样对话框
            ext = Path.GetExtension(m_FileName);

            // The query returns the chart's selected lines in m_wParam; the as-cast leaves sns
            // null when that is not a List<SignalInfo>, which the embedded path checks for.
            QueryCommand cmd = new QueryCommand(0);
            ExtFun.QueryCmd(baseControl.GetChat(), cmd, 0); //获取当前图形选中曲线的序列号
            sns = cmd.m_wParam as List<SignalInfo>;
            // Run serial number of the active run, paired with each signal serial number to select
            // lines.
            runSN = m_Project.GetActiveRunInfo().RunSerialNumber;

            //是否使用当前RUN的名字
            if (m_ExportParam.IsUseRunnameAsExportName)
            {
                // Takes the text between the last backslash and the last dot of the target path,
                // e.g. C:\out\run1.docx gives run1; it becomes an extra caption above each
                // document's own caption.
                excaption = string.Format("{0}", m_FileName.Substring(m_FileName.LastIndexOf('\\') + 1, m_FileName.LastIndexOf('.') - m_FileName.LastIndexOf('\\') - 1));
            }

            #endregion

            int rst;
            if (m_UseSelParam.m_IsWordSaveAsPicture)  //导出为图片
            {
                rst = SavePictureWord(comControl);
            }
            else  //导出为活动控件或图片
            {
                rst = SaveActiveWord(comControl);
            }
            // Cleared after either path, so a later export without this option adds no run-name
            // caption.
            excaption = "";
            return rst;
        }
        /// <summary>
        /// 图片方式另存为
        /// </summary>
        private int SavePictureWord(CommonControl comControl)
        {
            #region 初始化
            // More than 16 signals are refused with message 4029 and -1 before the chart is
            // altered.
            if (m_SignalCount > 16)
            {
                WpfUtil.WinMsgBox(4029, DHMsgBoxIcon.Warning);
                return -1;
            }

            // The current color flag is kept so finally can restore it; ReSetStyleParam makes the
            // chart take the white style and the flag together.
            bool isWhite = MiddleData.m_bUseUserColor;
            chat.SetStyleParam(spWhite);
            MiddleData.m_bUseUserColor = true;  //使用白底黑线导出word图片
            chat.ReSetStyleParam();
            // Applied to every line in the chart's selection before capturing, and matched by the
            // same call in finally.
            sns.ForEach(F => ChangeSelectLine(F));
            int result = (int)ExportMessage.ExceptionError;
            #endregion


            #region 转换为图片 时间长
            try
            {
           
                // Drawing is held off while screenshots are taken; the finally block re-enables it.
                ExtFun.SendCmd(chat, (int)CHART_METHOD_CMD.IS_BIND_QUERY_COMPLETED, false); //统一开始绘图
                ExtFun.SendCmd(chat, (int)CHART_METHOD_CMD.SET_SCREEN_SHOT, SCALE_TYPE.SCALE_TYPE_AUTO);
                // One bitmap path is reused for every signal and deleted after each image is
                // inserted.
                string picFileName = Path.Combine(temp, guid + ".bmp");

                // The target is created from the template first, so a later failure leaves a file
                // that finally removes.
                Utility.CreateFileFromConfig(TEMPLATE_FILE_PATH, m_FileName);
                MSOffice.MSWord.Create();
                if (!string.IsNullOrEmpty(excaption))
                {
                    MSOffice.MSWord.SetCaption(excaption, 12);
                }
                foreach (Signal F in m_Signals)
                {
                    // The selection call is made once before and once after each capture with the
                    // same signal, leaving each signal as it was found.
                    ChangeSelectLine(F.GetSerialNumber(), runSN);
                    baseControl.ExportImage.Save(picFileName);//方法内部会判断是否数据融合
                    ChangeSelectLine(F.GetSerialNumber(), runSN);
                    MSOffice.MSWord.AddParagraph(F.GetName(), 12);
                    MSOffice.MSWord.MoveDown();
                    MSOffice.MSWord.AddPicture(picFileName);
                    File.Delete(picFileName);
                    // Page breaks go only between signals, so the last image is not followed by an
                    // empty page.
                    if (F != m_Signals[m_Signals.Count - 1])
                    {
                        MSOffice.MSWord.StartNewPage();
                    }
                }
                MSOffice.MSWord.Save(m_FileName);
                result = (int)ExportMessage.Success;
            }
            catch
            {
                // Any exception becomes ExceptionError without logging; cleanup still runs in
                // finally.
                result = (int)ExportMessage.ExceptionError;
            }

            #endregion


            #region 释放资源 恢复曲线
            finally
            {
                // Word is disposed on every outcome, before the chart's style, color flag, drawing
                // and selection are put back.
                MSOffice.MSWord.Dispose();
                chat.SetStyleParam(spCurrent);//恢复当前设置的参数
                chat.ReSetStyleParam();
                MiddleData.m_bUseUserColor = isWhite;
                ExtFun.SendCmd(chat, (int)CHART_METHOD_CMD.IS_BIND_QUERY_COMPLETED, true);
                sns.ForEach(F => ChangeSelectLine(F));
                if (result != (int)ExportMessage.Success)
                {
                    File.Delete(m_FileName);
                }
            }

            #endregion

            return result;
        }
        /// <summary>
        /// 保存为活动控件或图片
        /// </summary>
        private int SaveActiveWord(CommonControl comControl)
        {
            #region 初始化与验证

            // Only the chart kinds listed here can be embedded; any other short name shows message
            // 4120 and returns -1.
            bool bValid = false;
            if (m_ChatShortName == "Bar" || m_ChatShortName == "Digital"
                || m_ChatShortName == "Meter" || m_ChatShortName == "Recorder"
                || m_ChatShortName == "Table" || m_ChatShortName == "TimeDump"
                || m_ChatShortName == "TwoD" || m_ChatShortName == "XYRecorder"
                || m_ChatShortName == "Model")
            {
                bValid = true;
            }

            if (!bValid)//检验类型
            {
                WpfUtil.WinMsgBox(4120, DHMsgBoxIcon.Warning);
                return -1;
            }
            // These flags are fields, so each export resets them before deriving them from the
            // chart kind and m_FilterIndex.
            isBigData = false;
            isWd03 = false;
            isTXYSW3D = false;
            // Big-data mode is chosen for ThreeD and Model, or for TwoD and Recorder when
            // m_FilterIndex is 2, and it needs the DHWordData folder beside the target.
            // m_FilterIndex 3 selects the Word 2003 bitmap form only when big-data mode is off.
            if (m_ChatShortName == "ThreeD" ||   m_ChatShortName == "Model" || 
                (m_FilterIndex == 2 && (m_ChatShortName == "TwoD" || m_ChatShortName == "Recorder")))
            {
                isBigData = true;
                bdPath = Path.Combine(Path.GetDirectoryName(m_FileName), "DHWordData");
                if (!Directory.Exists(bdPath))
                {
                    Directory.CreateDirectory(bdPath);
                }
            }
            else if (m_FilterIndex == 3)
            {
                isWd03 = true;
            }
            // XY, 3D and Model charts produce a single document without switching lines per
            // signal, and they switch the color flag instead of toggling the selected lines.
            if (m_ChatShortName == "XYRecorder" || m_ChatShortName == "ThreeD" || m_ChatShortName == "Model")
            {
                isTXYSW3D = true;
            }

            int rst = (int)ExportMessage.ExceptionError;
            bool isWhite = MiddleData.m_bUseUserColor;
            #endregion


            #region 转换为MSOffice活动控件 耗时长
            try
            {
                #region 数据准备
                chat.SetStyleParam(spWhite);
                if (isTXYSW3D)
                {
                    MiddleData.m_bUseUserColor = true;  //使用白底黑线导出word图片
                    chat.ReSetStyleParam();
                }
                else if (sns != null)
                {
                    sns.ForEach(F => { ChangeSelectLine(F); });
                }
                #endregion


                Utility.CreateFileFromConfig(TEMPLATE_FILE_PATH, m_FileName);
                bool issignal = false;
                // Only the signal-based charts TwoD, Recorder and Table can be split into one
                // document per signal.
                if (m_ChatShortName == "TwoD" || m_ChatShortName == "Recorder" || m_ChatShortName == "Table")
                {
                    issignal = true;
                }
                //如果不使用大数据且为多曲线       是否将多曲线单独保存为文件
                if (!isBigData && issignal == true && m_SignalCount > 1 && WpfUtil.WinMsgBox(4027, DHMsgBoxIcon.Question))
                {
                    if (m_SignalCount > 16)
                    {
                        WpfUtil.WinMsgBox(4029, DHMsgBoxIcon.Warning);
                        rst = -1;
                    }
                    else
                    {
                        rst = FilesSaveAsWord();
                    }
                }
                else
                {
                    rst = FileSaveAsWord();
                }
            }
            catch (OutOfMemoryException omx)
            {
                // Both catches log the message and stack trace and return ExceptionError;
                // OutOfMemoryException is caught separately but handled the same way.
                Utility.WriteLog("Export Word Error\t" + omx.Message + "\r\n" + omx.StackTrace, Utility.LogLevel.Error);
                rst = (int)ExportMessage.ExceptionError;
            }
            catch (System.Exception e)
            {
                Utility.WriteLog("Export Word Error\t" + e.Message + "\r\n" + e.StackTrace, Utility.LogLevel.Error);
                rst = (int)ExportMessage.ExceptionError;
            }
            #endregion


            #region 释放资源 恢复曲线
            finally
            {
                // Disposing Word here also covers the helpers' early returns, such as
                // cancellation.
                MSOffice.MSWord.Dispose();
                chat.SetStyleParam(spCurrent);//恢复当前设置的参数
                // Restoration mirrors the setup: XY/3D/Model charts restore the color flag, others
                // toggle selected lines back when there are any.
                if (isTXYSW3D)
                {
                    chat.ReSetStyleParam();
                    MiddleData.m_bUseUserColor = isWhite;
                }
                else if (sns != null)
                {
                    sns.ForEach(F => { ChangeSelectLine(F); });
                    // sns is cleared only on this branch, after its lines have been toggled back.
                    sns = null;
                }

                // The XML built for the last signal is released; any non-success result, including
                // UserCancel from the helpers, deletes the target file.
                doc = null;
                root = null;
                if (rst != (int)ExportMessage.Success)//删除文件
                {
                    File.Delete(m_FileName);
                }

            }
            #endregion
            return rst;
        }


        #region 串行
        /// <summary>
        /// 一曲线一文件另存为
        /// </summary>
        private int FilesSaveAsWord()
        {
            // Every signal passes through ChangeSelectLine once before the loop, then once before
            // and once after its own document.
            m_Signals.ForEach(F => ChangeSelectLine(F.GetSerialNumber(), runSN));
            string dataFileName = "";
            string sgName = "";
            // Joins all signal names with commas, e.g. title T with signals A and B gives T (A,B);
            // the loop below replaces this caption for each signal.
            for (int i = 0; i < m_Signals.Count; i++)
            {
                sgName += m_Signals[i].GetName();
                if (i != m_Signals.Count - 1)
                {
                    sgName += ",";
                }
            }
            caption = string.Format("{0} ({1})", title, sgName);

            // Integer step per signal, e.g. 3 signals give 33, so the bar may not reach exactly
            // 100.
            int pval = 100 / m_SignalCount;//progreesbar步长
            ProgressBarUtil.StartProcessBar();
            // Drawing is enabled once here for the whole loop.
            ExtFun.SendCmd(chat, (int)CHART_METHOD_CMD.IS_BIND_QUERY_COMPLETED, true);//统一开始绘图

            foreach (Signal sn in m_Signals)
            {
                if (!isTXYSW3D)
                {
                    ChangeSelectLine(sn.GetSerialNumber(), runSN);
                }
                // Each signal gets a fresh document and root, because SaveLayOut writes into root
                // and SaveActiveX embeds root.InnerXml.
                doc = Utility.NewXmlDoc("Chat", out root); //换曲线时重新初始化XML数据
            #region 生成导出XML
            // The layout XML is written for every format except Word 2003, which embeds a bitmap
            // instead.
            if (!isWd03)
            {
                ReplaceOnlineSignalInfo ri = new ReplaceOnlineSignalInfo();
                chat.SaveLayOut(root, ri, !isBigData, true);
            }
            else if (isBigData)  //word2003不适用
            {
                dataFileName = Path.Combine(bdPath, Guid.NewGuid().ToString("N")+ ".dhdat");
                chat.SaveWordData(dataFileName);
            }

            if (m_ChatShortName == "XYRecorder")
            {
                if (isWd03)
                {
                    caption = title;
                }
                else
                {
                    // For XY charts the caption names the X and Y signals read from the layout
                    // just written, e.g. T (Speed, Torque).
                    caption = string.Format("{0} ({1}, {2})", title, root.SelectSingleNode("descendant::AxisDataCondition[@AxisType='X']/SignalName").InnerText, root.SelectSingleNode("descendant::AxisDataCondition[@AxisType='Y']/SignalName").InnerText);
                }
            }
            else if (m_ChatShortName == "Model")
            {
                caption = title;
                // The model file named in the layout is copied into DHWordData under a new name,
                // and the layout is pointed at the copy so the embedded data refers to a file
                // beside the document.
                string lsfn = Path.Combine(bdPath, Guid.NewGuid().ToString("N") + ".dhm3d");
                var en = root.SelectSingleNode("descendant::ModelFileName");
                File.Copy(en.InnerText, lsfn);
                en.InnerText = lsfn;
            }
            else
            {
                caption = string.Format("{0} ({1})", title, sn.GetName());
            }
            #endregion
            // The temporary name is the GUID plus the cleaned signal name; Merge later looks the
            // files up by the same GUID plus cleaned name.
            fn = Path.Combine(temp, guid + CheckFilePath(sn.GetName()) + ext);

            if (isWd03)//Word2003
                {
                    SaveBmp(caption, Path.Combine(temp, guid + CheckFilePath(sn.GetName()) + ".bmp"), fn);
                }
                else//Word2007
                {
                    // dataFileName stays empty unless a .dhdat file was written.
                    SaveActiveX(caption, fn, dataFileName);
                }
                if (!isTXYSW3D)
                {
                    ChangeSelectLine(sn.GetSerialNumber(), runSN);
                }
                // Progress advances by the fixed step and shows the current caption; a cancel
                // returns UserCancel before the merge runs.
                ProgressBarUtil.DisplayProcessBar(pval, caption);
                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    return (int)ExportMessage.UserCancel;
                }
            }
            // XY, 3D and Model charts merge only the first signal's document; other charts merge
            // one document per signal, in m_Signals order.
            if (isTXYSW3D)
            {
                MSOffice.MSWord.Merge(m_FileName, new string[] { guid + CheckFilePath(m_Signals[0].GetName()) });
            }
            else
            {
                MSOffice.MSWord.Merge(m_FileName, m_Signals.Select(F => guid + CheckFilePath(F.GetName())).ToArray());
            }
            return (int)ExportMessage.Success;
        }
        #endregion

        #region 并行
        private int FileSaveAsWord()
        {
            string dataFileName = "";
            // XY, 3D and Model exports accept a single signal; more than one shows the
            // WordWomMulti message.
            if (isTXYSW3D && m_SignalCount > 1)
            {
                WpfUtil.WinMsgBox(CollectDataUtil.GetValue("WordWomMulti"), DHMsgBoxIcon.Warning);
                return (int)ExportMessage.ExceptionError;
            }
            // Since && binds tighter than ||, this rejects a ThreeD chart whose first signal is
            // not the first selected line, or an XYRecorder whose first signal matches neither of
            // the first two selected lines.
            if (m_ChatShortName == "ThreeD" && 
                (m_Signals[0].GetSerialNumber() != sns[0].SerialNumber) ||
                m_ChatShortName == "XYRecorder" && (m_Signals[0].GetSerialNumber() != sns[0].SerialNumber && m_Signals[0].GetSerialNumber() != sns[1].SerialNumber))
            {
                WpfUtil.WinMsgBox(CollectDataUtil.GetValue("WordChangeChannelError"), DHMsgBoxIcon.Warning);
                return (int)ExportMessage.ExceptionError;
            }
            dataFileName = "";
            int pval = 100 / m_SignalCount;//progreesbar步长
            ProgressBarUtil.StartProcessBar();
            ExtFun.SendCmd(chat, (int)CHART_METHOD_CMD.IS_BIND_QUERY_COMPLETED, true);//统一开始绘图

            foreach (Signal sn in m_Signals)
            {
                if (!isTXYSW3D)
                {
                    ChangeSelectLine(sn.GetSerialNumber(), runSN);
                }
                doc = Utility.NewXmlDoc("Chat", out root); //换曲线时重新初始化XML数据
                #region 生成导出数据串
                if (!isWd03)//Word2007
                {
                    ReplaceOnlineSignalInfo ri = new ReplaceOnlineSignalInfo();
                    chat.SaveLayOut(root, ri, !isBigData, true);
                }
                // Whenever big-data mode is on, a .dhdat file is written alongside the layout XML,
                // and its path is handed to AddOLE.
                if (isBigData)  //使用大数据
                {
                    dataFileName = Path.Combine(bdPath, Guid.NewGuid().ToString("N") + ".dhdat");
                    chat.SaveWordData(dataFileName);
                }
                if (m_ChatShortName == "XYRecorder")
                {
                    if (isWd03)
                    {
                        caption = title;
                    }
                    else
                    {
                        caption = string.Format("{0} ({1}, {2})", title, root.SelectSingleNode("descendant::AxisDataCondition[@AxisType='X']/SignalName").InnerText, root.SelectSingleNode("descendant::AxisDataCondition[@AxisType='Y']/SignalName").InnerText);
                    }
                }
                else if (m_ChatShortName == "Model")
                {
                    caption = title;
                    string lsfn = Path.Combine(bdPath, Guid.NewGuid().ToString("N") + ".dhm3d");
                    var en = root.SelectSingleNode("descendant::ModelFileName");
                    File.Copy(en.InnerText, lsfn);
                    en.InnerText = lsfn;
                }
                else
                {
                    caption = string.Format("{0} ({1})", title, sn.GetName());
                }
                #endregion

                // Named as GUID plus the checked signal name plus the target's extension; Merge
                // looks each file up by the same name without the extension.
                fn = Path.Combine(temp, guid + CheckFilePath(sn.GetName()) + ext);
                if (isWd03)//Word2003
                {
                    SaveBmp(caption, Path.Combine(temp, guid + CheckFilePath(sn.GetName()) + ".bmp"), fn);
                }
                else//Word2007
                {
                    SaveActiveX(caption, fn, dataFileName);
                }
                if (!isTXYSW3D)
                {
                    ChangeSelectLine(sn.GetSerialNumber(), runSN);//恢复当前设置的通道
                }
                ProgressBarUtil.DisplayProcessBar(pval, caption);
                if (ProgressBarUtil.m_IsExportCanceled)
                {
                    return (int)ExportMessage.UserCancel;
                }
            }
            if (isTXYSW3D)
            {//合并到目标文件
                MSOffice.MSWord.Merge(m_FileName, new string[] { guid + CheckFilePath(m_Signals[0].GetName()) });
            }
            else
            {//合并到目标文件
                MSOffice.MSWord.Merge(m_FileName, m_Signals.Select(F => guid + CheckFilePath(F.GetName())).ToArray());
            }
            return (int)ExportMessage.Success;
        }
        #endregion
        /// <summary>
        /// 以图片的方式保存控件到BMP文件
        /// </summary>
        private void SaveBmp(string caption, string picFileName, string fileName)
        {
            // Drawing is held while the screenshot mode is set and the image saved, then resumed
            // before the Word document is built.
            ExtFun.SendCmd(chat, (int)CHART_METHOD_CMD.IS_BIND_QUERY_COMPLETED, false); //统一开始绘图
            ExtFun.SendCmd(chat, (int)CHART_METHOD_CMD.SET_SCREEN_SHOT, SCALE_TYPE.SCALE_TYPE_AUTO);
            baseControl.ExportImage.Save(picFileName);//方法内部会判断是否数据融合
            ExtFun.SendCmd(chat, (int)CHART_METHOD_CMD.IS_BIND_QUERY_COMPLETED, true);
            MSOffice.MSWord.Create();
            if (!string.IsNullOrEmpty(excaption))
            {
                MSOffice.MSWord.SetCaption(excaption, 12);
            }
            // When set, the run-name caption goes above this chart caption.
            MSOffice.MSWord.SetCaption(caption, 12);
            MSOffice.MSWord.AddPicture(picFileName);
            MSOffice.MSWord.Save(fileName);
            // The bitmap is deleted only after the document has been saved to its temporary name.
            File.Delete(picFileName);
        }

        /// <summary>
        /// 以控件的形式保存控件到DOCX文件
        /// </summary>
        private void SaveActiveX(string caption, string fileName, string dataFileName)
        {
            MSOffice.MSWord.Create();
            if (!string.IsNullOrEmpty(excaption))
            {
                MSOffice.MSWord.SetCaption(excaption, 12);
            }
            MSOffice.MSWord.SetCaption(caption, 12);
            // The embedded payload wraps the chart layout and the project parameters in one JALNETEC
            // root element.
            string dataStr = string.Format("<JALNETEC>{0}{1}</JALNETEC>", root.InnerXml, prjParam);
            // AddOLE receives the control's ProgID, the XML payload and, in big-data mode, the
            // .dhdat path with isBigData true.
            MSOffice.MSWord.AddOLE(progID, dataStr, dataFileName, isBigData);
            MSOffice.MSWord.Save(fileName);
        }

        /// <summary>
        /// 通过将当前通道设为某值已达到定位曲线的目的
        /// </summary>
        /// <param name="signalSN">曲线序列号</param>
        /// <param name="runSN">曲线RUN序列号</param>
        private void ChangeSelectLine(string signalSN, string runSN)
        {
            // XYRecorder charts keep their selection unchanged, so both ChangeSelectLine overloads
            // do nothing for them.
            if (m_ChatShortName == "XYRecorder") { return; }
            SignalInfo si = new SignalInfo(null);
            si.RunSerialNumber = runSN;
            si.SerialNumber = signalSN;
            // The signal type is always taken from the first signal in m_Signals, whichever signal
            // is named.
            si.SignalType = m_Signals[0].GetSignalType();
            baseControl.ChangeSelectLine(si);
            // GetSelectSignal is called after each change; its result is not used here.
            baseControl.GetSelectSignal();
        }
        /// <summary>
        /// 通过将当前通道设为某值已达到定位曲线的目的
        /// </summary>
        /// <param name="signalSN">曲线信息</param>
        private void ChangeSelectLine(SignalInfo signalSN)
        {
            if (m_ChatShortName == "XYRecorder") { return; }
            baseControl.ChangeSelectLine(signalSN);
            baseControl.GetSelectSignal();
        }

        /// <summary>
        /// Builds the project fragment that SaveActiveX embeds. sb collects the flag and one DLL
        /// element per child control, and builder collects each control's ToString text. builder is
        /// appended after all DLL elements. With no project chat the result is
        /// &lt;Project&gt;&lt;IsProjectChat&gt;False&lt;/IsProjectChat&gt;&lt;/Project&gt;.
        /// </summary>
        private string GetProjectChatParam()
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder builder = new StringBuilder();
            sb.AppendFormat("{0}{1}{2}",
                "<Project><IsProjectChat>", baseControl.IsProjectChat, "</IsProjectChat>");
            if (baseControl.IsProjectChat)
            {
                builder.Append("<Params><Param>");
                for (int i = 0; i < baseControl.Controls.Count; i++)
                {
                    string str = baseControl.Controls[i].GetType().Assembly.Location;
                    // Only the part after the last backslash of the assembly location is kept,
                    // e.g. C:\bin\Chart.dll gives Chart.dll.
                    sb.AppendFormat("{0}{1}{2}", "<DLL>", str.Substring(str.LastIndexOf("\\") + 1), "</DLL>");
                    builder.Append(baseControl.Controls[i].ToString());
                }
                builder.Append("</Param></Params>");
            }
            sb.AppendFormat("{0}{1}", builder.ToString(), "</Project>");
            builder = null;
            string result = sb.ToString();
            sb = null;
            return result;
        }
        #endregion
    }
}
