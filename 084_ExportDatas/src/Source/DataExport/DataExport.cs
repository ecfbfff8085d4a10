/*
 * Base exporter for the MAT, UFF and report exporters. Save copies the user's choices into public
 * fields, asks for the target file or folder, calls the subclass's SaveData and then reports the
 * returned code. Subclasses override SaveData and may also override InitParam and SelectFileName.
 * The signals, time range, file name and extension and options filled in here are what the writers
 * read. The constants are the result codes SaveData returns, and DataCountEachTime is the slice
 * size the MAT writers use.
 */
using Algorithm;
using ObdeVio;
using FenbeVel;
using ExportDataPlugin;
using ExportDatas.Source.DataExport;
using System;
using System.Collections.Generic;
using System.Linq;
using ViewControl;

namespace ExportDatas.Source.DataExport
{
    class DataExport
    {
        #region 导出结果
        /// <summary>
        /// 导出成功
        /// </summary>
        public const int DATA_EXPORT_SUCCESS = 0;
        /// <summary>
        /// 导出失败
        /// </summary>
        public const int DATA_EXPORT_FAILED = 1;
        /// <summary>
        /// 没有导出数据
        /// </summary>
        public const int DATA_EXPORT_NULL = 2;
        /// <summary>
        /// 导出数据超过内存
        /// </summary>
        public const int DATA_EXPORT_MEMORY_OUT = 3;
        /// <summary>
        /// 导出操作取消
        /// </summary>
        public const int DATA_EXPORT_CANCELED = 4;
        /// <summary>
        /// 导出数据量超出软件限制
        /// </summary>
        public const int DATA_EXPORT_TOO_BIG = 10;
        #endregion

        /// <summary>
        /// Slice size of 1,048,576 values per write.
        /// </summary>
        protected const int DataCountEachTime = 1024 * 1024;

        protected const string TEMPLATEFILEPATH = "WordTemplate.docx";

        #region 保存数据公共变量
        public string m_ChatShortName = "";
        public ViewControl.CommonControl m_BaseControl = null;
        public ISignalInfoQuery m_DataQuery = null;
        public Algorithm.IProject m_Project = null;
        public string m_FileName = "";
        public string m_FileExt = "";
        public string m_FileDT = "";
        public List<Signal> m_Signals = new List<Signal>();
        public int m_SignalCount;
        public int m_InstantIndex;
        public double m_YellowLinePos;
        public double m_StartTime;
        public double m_EndTime;
        public ExportParam m_ExportParam = null;
        public ExportUserSelTmpParam m_UseSelParam = null;
        #endregion
        #region 单位转换及格式设置
        /// <summary>
        /// 根据Format导出数据格式
        /// </summary>
        public string m_Fmt = "{0}\t";
        public string m_Fmt2 = "{0}";
        public string m_Separator = "\t";
        #endregion
        #region 保存数据私有变量
        protected FindPeakVally m_fpv = new FindPeakVally();
        /// <summary>
        /// Filter index of the save dialog. It is set from WpfUtil.SaveFile, or set to 0 when the
        /// file name is supplied from outside.
        /// </summary>
        protected int m_FilterIndex = 1;
        #endregion

        //导出数据
        //exportparam 导出参数
        //useselparam 用户选择参数
        //baseControl 图形显示控件
        public bool Save(ExportParam exportparam, ExportUserSelTmpParam useselparam, ViewControl.CommonControl baseControl, Algorithm.IProject project)
        {
            // The order matters. InitParam fills m_Signals before ResetSaveFileType inspects them,
            // and ResetSaveFileType can flip IsSaveInOneFile, which SelectFileName and SaveData
            // then follow.
            m_Project = project;
            m_BaseControl = baseControl;
            // m_DataQuery stays null when the control does not implement ISignalInfoQuery. Without
            // a control, m_ChatShortName stays empty, so ResetSaveFileType leaves the save mode
            // unchanged.
            if (baseControl is ISignalInfoQuery)
            {
                m_DataQuery = baseControl as ISignalInfoQuery;
            }

            if (m_BaseControl != null)
            {
                m_ChatShortName = m_BaseControl.ChatShortName;
            }
            m_ExportParam = exportparam;
            m_UseSelParam = useselparam;

            //初始化参数
            if (InitParam() == false)
            {
                return false;
            }
            //重新设置文件格式
            ResetSaveFileType();

            //导出文件名
            SelectFileName();
            // An empty name means no file or folder was chosen. OutputType 5 skips selection
            // entirely, so an empty name is accepted for it.
            if ((m_FileName == "") && (m_ExportParam.OutputType != 5))
            {
                return false;
            }

            //导出数据
            int result = SaveData();

            //关闭进度条
            ProgressBarUtil.CloseProcessBar();

            //显示数据导出结果
            ShowTip(result, exportparam, useselparam);

            // Only DATA_EXPORT_SUCCESS (0) counts as success. Cancel, NULL, memory-out and the
            // base class's -1 all make Save return false.
            if (result != 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        protected virtual bool InitParam()
        {
            // With no selected signals, InitParam shows a warning box and fails. Otherwise
            // m_Signals refers to the same list object as m_SaveSignal, and the instant index,
            // yellow-line position and time range are copied.
            if (m_UseSelParam.m_SaveSignal == null || m_UseSelParam.m_SaveSignal.Count == 0)
            {
                FenbeVel.WpfUtil.WinMsgBox(4020, FenbeVel.DHMsgBoxIcon.Warning);
                return false;
            }
            m_Signals = m_UseSelParam.m_SaveSignal;
            m_SignalCount = m_Signals.Count;
            m_InstantIndex = m_UseSelParam.m_nInstantIndex;
            m_YellowLinePos = m_UseSelParam.m_dbYellowLine;
            m_StartTime = m_UseSelParam.m_dbBeginTime;
            m_EndTime = m_UseSelParam.m_dbEndTime;
            return true;
        }

        /// <summary>
        /// 根据界面重新设置文件格式
        /// </summary>
        private void ResetSaveFileType()
        {
            // Acts only when signals are present and IsForPopMenu is set.
            if (m_Signals == null || m_Signals.Count == 0)
            {
                return;
            }
            if (m_ExportParam.IsForPopMenu == false)
            {
                return;
            }

            //有时间序列的信号
            bool bHasTimeSerialSignal = m_Signals.Exists(delegate(Signal F)
            {
                return F.IsTimeSerial();
            });
            //有统计序列的信号
            bool bHasStatSerialSignal = m_Signals.Exists(delegate(Signal F)
            {
                return F.IsStatSerial();
            });
            //时间序列的信号采样率一致
            bool bSameSampleFreq = !m_Signals.Exists(delegate(Signal F)
            {
                return F.GetSampleFreq() != m_Signals[0].GetSampleFreq();
            });
            //时间序列信号最大点数一致
            bool bSameMaxScreenSize = !m_Signals.Exists(delegate(Signal F)
            {
                return F.GetMaxScreenSize() != m_Signals[0].GetMaxScreenSize();
            });
            //信号类型一致
            bool bSameSigType = !m_Signals.Exists(delegate(Signal F)
            {
                return F.GetSignalType() != m_Signals[0].GetSignalType();
            });
            //所有信号都是块信号
            bool bAllBlockSignal = m_Signals.Count(F => F.IsBlcokSerial()) == m_Signals.Count();

            //按显示通道区分保存格式
            switch (m_ChatShortName)
            {
                case "Recorder":    //信号中有统计序列时强制多文件保存，只有时间序列时按采样率是否一致决定
                    {
                        if (bHasStatSerialSignal)
                        {
                            m_ExportParam.IsSaveInOneFile = false;
                            return;
                        }
                        if (bHasTimeSerialSignal && !bHasStatSerialSignal)
                        {
                            // For example, time-series signals at 1000 Hz and 500 Hz give
                            // bSameSampleFreq false, so they are saved to separate files.
                            m_ExportParam.IsSaveInOneFile = bSameSampleFreq;
                        }
                        break;
                    }
                case "TwoD":
                    {
                        // TwoD can only switch to separate files. One file is kept only when every
                        // signal is a block series with the same type, rate and maximum screen
                        // size.
                        if (!bSameMaxScreenSize || !bAllBlockSignal || !bSameSigType || !bSameSampleFreq)
                        {
                            m_ExportParam.IsSaveInOneFile = false;
                        }
                        break;
                    }
                // Any other chart name leaves IsSaveInOneFile as given.
                default: break;
            }
        }
        /// <summary>
        /// 选择文件名，
        /// </summary>
        protected virtual void SelectFileName()
        {
            // OutputType 5 skips file selection and leaves m_FileName empty, which Save accepts
            // for that type.
            if (m_ExportParam.OutputType == 5)
            {
                return;
            }
            m_FileDT = DateTime.Now.ToString("yyyyMMddHHmmss");

            //保存在一个文件里，选择文件路径和文件名
            if (m_ExportParam.IsSaveInOneFile)
            {
                if (m_UseSelParam.m_IsExteriorSetFileName == false)
                {
                    int filter;
                    if (m_UseSelParam.m_IsExteriorSetFilter == true)
                    {
                        filter = m_UseSelParam.m_ExteriorSetFileFilter;
                    }
                    else
                    {
                        // Without an outside filter, the dialog uses text id 4050 plus OutputType,
                        // the same id later read for the extension.
                        filter = 4050 + m_ExportParam.OutputType;
                    }
                    SetFileName(filter);
                }
                else
                {//特点是对话框里已有数据文件名
                    m_FileName = m_UseSelParam.m_ExteriorSetFileName;
                    m_FilterIndex = 0;
                }
                // The extension includes the dot, for example ".mat". It is empty when no file was
                // chosen.
                m_FileExt = System.IO.Path.GetExtension(m_FileName);
            }
            else  //保存在多个文件中，首先选择文件夹路径，然后在新建文件夹里自动保存多个文件。文件名也要自动生成
            {

                // A folder chosen once is stored in CreateExportDir and reused by later exports
                // without asking again.
                if (String.IsNullOrEmpty(m_ExportParam.CreateExportDir))
                {
                    m_FileName = WpfUtil.FolderBrowser(4048, "", false);
                    m_ExportParam.CreateExportDir = m_FileName;
                }
                else
                {
                    m_FileName = m_ExportParam.CreateExportDir;
                }

                int filter = 0;
                if ((m_ExportParam.OutputType == (int)FileSaveType.TYPE_UFF) || (m_ExportParam.OutputType == (int)FileSaveType.TYPE_MAT))
                {
                    filter = 4050 + m_ExportParam.OutputType;
                }
                // The filter is 0 for every type except UFF and MAT.
                DHFileName dlg = new DHFileName(filter);
                dlg.Owner = System.Windows.Application.Current.MainWindow;
                dlg.Title = ObdeVio.MultiLanguage.GetText(4076);
                dlg.LabelName = ObdeVio.MultiLanguage.GetText(4071);
                dlg.ShowDialog();
                // The files go into a subfolder, named by the user, under the chosen folder; it is
                // created when missing. If the name dialog is cancelled or no folder was chosen,
                // m_FileName is left empty and Save stops.
                if (dlg.ReturnResult && !string.IsNullOrEmpty(m_FileName))
                {
                    m_FileName = System.IO.Path.Combine(m_FileName, dlg.ContentName);
                    if (!System.IO.Directory.Exists(m_FileName))
                    {
                        System.IO.Directory.CreateDirectory(m_FileName);
                    }
                }
                else
                {
                    m_FileName = "";
                }
                if (filter == 0)
                {
                    m_FileExt = ObdeVio.MultiLanguage.GetText(4050 + m_ExportParam.OutputType);
                }
                else
                {
                    m_FileExt = dlg.SaveType;
                    dlg = null;
                }
                //修改文件扩展名
                m_FileExt = m_FileExt.Substring(m_FileExt.LastIndexOf("."));
                m_FileExt = m_FileExt.Replace(")", "");
            }
        }
        /// <summary>
        /// ThreeD and Model charts always use filter 4094 instead of the given one. The callback
        /// stores the chosen path. When a path was chosen, DefaultExportDir becomes the path up to
        /// its last backslash, so "D:\exp\a.mat" gives "D:\exp".
        /// </summary>
        protected void SetFileName(int filter)
        {
            m_FileName = "";

            //检查三维波浪图
            if (m_ChatShortName == "ThreeD" || m_ChatShortName == "Model")
            {
                m_FilterIndex = WpfUtil.SaveFile(4094, m_ExportParam.CreateExportDir, A =>
                {
                    m_FileName = A;
                }, 4066, false);
            }
            else
            {
                m_FilterIndex = WpfUtil.SaveFile(filter, m_ExportParam.CreateExportDir, A =>
                {
                    m_FileName = A;
                }, 4066, false);
            }

            if (!string.IsNullOrEmpty(m_FileName))
            {
                m_ExportParam.DefaultExportDir = m_FileName.Substring(0, m_FileName.LastIndexOf('\\'));
            }
        }
        /// <summary>
        /// Same as the overload above, but defaultFileName is offered to the dialog.
        /// </summary>
        protected void SetFileName(int filter, string defaultFileName)
        {
            m_FileName = "";

            //检查三维波浪图
            if (m_ChatShortName == "ThreeD" || m_ChatShortName == "Model")
            {
                m_FilterIndex = WpfUtil.SaveFile(4094, m_ExportParam.CreateExportDir, A =>
                {
                    m_FileName = A;
                }, defaultFileName, 4066, false);
            }
            else
            {
                m_FilterIndex = WpfUtil.SaveFile(filter, m_ExportParam.CreateExportDir, A =>
                {
                    m_FileName = A;
                }, defaultFileName, 4066, false);

            }
            if (!string.IsNullOrEmpty(m_FileName))
            {
                m_ExportParam.DefaultExportDir = m_FileName.Substring(0, m_FileName.LastIndexOf('\\'));
            }
        }

        /// <summary>
        /// -1 matches no result code. Unless a subclass overrides this, ShowTip shows nothing and
        /// Save returns false.
        /// </summary>
        protected virtual int SaveData()
        {
            return -1;
        }

        /// <summary>
        /// 显示警示信息
        /// </summary>
        /// <param name="result"></param>
        /// <param name="exportparam"></param>
        /// <param name="useselparam"></param>
        private void ShowTip(int result, ExportParam exportparam, ExportUserSelTmpParam useselparam)
        {
            // Nothing is shown when m_IsShowTip is off, nor for DATA_EXPORT_CANCELED or an unknown
            // code such as -1.
            if (useselparam.m_IsShowTip == false)
            {
                return;
            }

            if (result == DATA_EXPORT_SUCCESS)
            {
                // A successful automatic export shows no message.
                if (false == m_UseSelParam.m_IsAutoExport)
                {
                    if ((exportparam.OutputType == ((int)FileSaveType.TYPE_WORD)) ||
                        (exportparam.OutputType == ((int)FileSaveType.TYPE_EXCEL)) ||
                        (exportparam.OutputType == ((int)FileSaveType.TYPE_DOT)))
                    {
                        WpfUtil.WinMsgBox(string.Format(ObdeVio.MultiLanguage.GetText(4024), m_FileName), DHMsgBoxIcon.Information);
                    }
                    else
                    {
                        // Word report output and one-file MAT exports of CAN signals end silently;
                        // for CAN statistic signals the MAT writer uses derived file names instead
                        // of m_FileName. Every other type asks whether to open m_FileName and
                        // passes it to Process.Start on a yes.
                        if (exportparam.OutputType == ((int)FileSaveType.TYPE_REPORT_WORD))
                        {
                        }
                        else if ((exportparam.OutputType == ((int)FileSaveType.TYPE_MAT)) &&
                            (exportparam.IsSaveInOneFile == true) &&
                            (useselparam.m_SaveSignal[0].GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_CAN))
                        {

                        }
                        else
                        {
                            if (true == WpfUtil.WinMsgBox(string.Format(ObdeVio.MultiLanguage.GetText(4064), m_FileName), DHMsgBoxIcon.Question))
                            {
                                System.Diagnostics.Process.Start(m_FileName);
                            }
                        }
                    }
                }
            }
            else if (result == DATA_EXPORT_FAILED)
            {
                FenbeVel.WpfUtil.WinMsgBox(4025, FenbeVel.DHMsgBoxIcon.Error);
            }
            else if (result == DATA_EXPORT_NULL)
            {
                FenbeVel.WpfUtil.WinMsgBox(4023, FenbeVel.DHMsgBoxIcon.Warning);
            }
            else if (result == DATA_EXPORT_MEMORY_OUT)
            {
                FenbeVel.WpfUtil.WinMsgBox(4028, FenbeVel.DHMsgBoxIcon.Warning);
            }
            else if (result == DATA_EXPORT_TOO_BIG)
            {
                FenbeVel.WpfUtil.WinMsgBox(4110, FenbeVel.DHMsgBoxIcon.Warning);
            }
        }
    }
}
