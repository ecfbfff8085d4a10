/*
 * Turns the current export selection into report files: Word documents, Excel workbooks, text
 * files and MAT files. InitParam stores the control, the project, the export and selection
 * parameters and the progress callbacks, and returns whether the selection holds what the chosen
 * ReportType's writer reads. SelectFileName asks for a file or a folder and keeps the answer in
 * m_FileName. SaveData then dispatches on ReportType to one writer, which reads m_FileName and
 * m_UseSelParam directly, so the three calls must run in that order. Writers return 0 on success,
 * 1 on a caught failure and 4 when cancelled; a few use other codes noted where they appear.
 */
using Algorithm;
using CommonReport.Lorravio;
using CommonReport.TorreVia;
using CommonReport.DifferentSamplefreq;
using ZalneBex;
using Display;
using ObdeVio;
using ExportDataPlugin;
using MatOperator.IO.Mat5;
using MatOperator.IO.Types;
using MSOffice;
using OfficeReport.Excel;
using OfficeReport.Excel.Writers;
using PreviewControl;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using ViewControl;
using CommonReport.Pcb;

using FenbeVel;
using System.Windows.Forms;


namespace CommonReport
{
    /// <summary>
    /// Every member other than InitParam reads the fields InitParam sets, so an instance is used as
    /// InitParam, then SelectFileName, then SaveData.
    /// </summary>
    public class Report
    {
        /// <summary>
        /// Target chosen by SelectFileName: a file path for single-file reports, or a folder path
        /// for the reports that call SelectPath; stays empty when the dialog is dismissed.
        /// </summary>
        private string m_FileName = "";

        /// <summary>
        /// The PCB template has room for exactly ten groups; FillReportInfo pads the group list to
        /// this size and SaveExcel writes all ten before deleting the rows of groups that do not
        /// exist.
        /// </summary>
        private const int m_PcbGroupCount = 10;                  //Pcb存在组数

        /// <summary>
        /// Each PCB group block holds three source-channel rows ahead of its three strain rows;
        /// FillStrainDifferInfos pads every group to this count so SaveExcel can index rows 0 to 2
        /// without checks.
        /// </summary>
        private const int SourceSignalCount = 3;                 //源通道存在数量

        private const int YBHSignalCount = 3;

        /// <summary>
        /// Chunk size in points for series reads, 1048576 = 2^20; the multi-signal exports divide
        /// it by the signal count, so one pass over all signals holds about this many values.
        /// </summary>
        private const int DataCountEachTime = 1048576;           //每次读取数据大小，默认1048576

        /// <summary>
        /// 第二版：用于pcb，冲击，阿拉伯的导出数据小数位数
        /// </summary>
        private const int PcbDigitalCount = 0;                   //数据格式化

        /// <summary>
        /// 第二版：阿拉伯的图片行数
        /// </summary>
        private const int LorravioPictureRowCount = 7;             //阿拉伯的图片行数

        /// <summary>
        /// 第二版：柱状图或折线号图片的行数
        /// </summary>
        private const int HistogramOrGraphRowCount = 20;         //柱状图或折线号图片的行数

        /// <summary>
        /// 第二版：柱状图或折线图图片的列数
        /// </summary>
        private const int HistogramOrGraphColumnCount = 10;      //柱状图或折线图图片的列数

        /// <summary>
        /// 冲击X坐标小数位数
        /// </summary>
        private const int FenleNiaXDigitalCount = 3;

        /// <summary>
        /// 冲击Y坐标小数位数
        /// </summary>
        private const int FenleNiaYDigitalCount = 3;

        /// <summary>
        /// 阿拉伯表格中间数据的列数
        /// </summary>
        private int[] TableMiddleIndex = new int[] { 4, 5 };

        /// <summary>
        /// Kept from InitParam; SaveLANLAFENStatData sends its query through this control's chat to
        /// get the stat positions.
        /// </summary>
        private CommonControl m_BaseControl;
        /// <summary>
        /// Source of runs and the project name: GetIRunFromPath, OpenRunWithoutAddToProject and
        /// GetActiveIRun are all called on it.
        /// </summary>
        private IProject m_Project;
        private ExportParam m_ExportParam;                   //算法中存储的导出参数,BeginTime和endTime是以secondSpan计数的
        private ExportUserSelTmpParam m_UseSelParam;          //功能代码中临时存储的参数

        /// <summary>
        /// Progress callbacks from the caller, called without null checks: StartProcessBar before
        /// work, DisplayProcessBar(percent, text) during it, CloseProcessBar at the end, and
        /// ResetProcessBar per signal in the trigger export.
        /// </summary>
        private Action StartProcessBar;
        private Action CloseProcessBar;
        private Action ResetProcessBar;
        private Action<int, string> DisplayProcessBar;
        /// <summary>
        /// Polled between runs, signals, chunks and rows; most writers stop their loops at the next
        /// check and then return 4.
        /// </summary>
        private Func<bool> IsExportCanceled;                 //是否导出被取消

        /// <summary>
        /// Stores the context and returns true only when the selection contains what the writer for
        /// ReportType reads: non-empty collections for most types, non-null lists for the Word
        /// reports, and nothing for Loc and SensorCheck. An unrecognised ReportType returns false.
        /// Example: TimeSerialReport with columns and values but m_BeforeSecond = -1 returns false,
        /// because CalTrigBeforeAfterData uses that value to size the window before each trigger.
        /// </summary>
        public bool InitParam(CommonControl commonControl, IProject iProject, ExportParam exportParam, ExportUserSelTmpParam selTemParam,
            Action startProcessBar, Action closeProcessBar, Action resetProcessBar, Action<int, string> displayProcessBar, Func<bool> isExportCanceled)
        {
            m_BaseControl = commonControl;
            m_Project = iProject;
            m_ExportParam = exportParam;
            m_UseSelParam = selTemParam;

            this.StartProcessBar = startProcessBar;
            this.CloseProcessBar = closeProcessBar;
            this.ResetProcessBar = resetProcessBar;
            this.DisplayProcessBar = displayProcessBar;
            this.IsExportCanceled = isExportCanceled;

            bool result = false;

            if (m_ExportParam.ReportType == (int)EnumExportReport.Pcb)//pcb
            {
                // PCB needs at least one group in dicSourceDesSignal; SavePCBData iterates these
                // groups and returns 2 when the dictionary is empty.
                if (m_UseSelParam.dicSourceDesSignal != null && m_UseSelParam.dicSourceDesSignal.Count > 0)
                {
                    result = true;
                }
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.Loc)
            {
                // Loc is always accepted; SaveStressCompsition writes its headers even when
                // lstForceCom is empty.
                result = true;
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.YBH518 || m_ExportParam.ReportType == (int)EnumExportReport.R518 || m_ExportParam.ReportType == (int)EnumExportReport.GSTZ518)
            {
                // The three 518 variants share Save518CommonStatValue, which needs the column
                // titles for row 1 and the per-signal value rows from dicValue.
                if (m_UseSelParam.lstColumnName != null && m_UseSelParam.lstColumnName.Count > 0 &&
                    m_UseSelParam.dicValue != null && m_UseSelParam.dicValue.Count > 0)
                {
                    result = true;
                }
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.TimeSerialReport)
            {
                // The time-serial report adds a before-seconds and an after-seconds value, both of
                // which must be non-negative; 0 skips that side of the trigger window.
                if (m_UseSelParam.lstColumnName != null && m_UseSelParam.lstColumnName.Count > 0 &&
                     m_UseSelParam.dicValue != null && m_UseSelParam.dicValue.Count > 0 &&
                      m_UseSelParam.m_BeforeSecond >= 0 && m_UseSelParam.m_AfterSecond >= 0)
                {
                    result = true;
                }
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.Results)
            {
                // Only checks that the six lists exist. SaveSignleRecord indexes the unit list and
                // both result lists by channel position, so they are expected to be as long as
                // m_lstChannelName.
                if (m_UseSelParam.m_lstChannelName != null && m_UseSelParam.m_lstUnit != null &&
                    m_UseSelParam.m_lstFullCycleResult != null && m_UseSelParam.m_lstBodeResult != null &&
                    m_UseSelParam.m_lstFullCycleImage != null && m_UseSelParam.m_lstOrderImage != null)
                {
                    result = true;
                }
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.Serial)
            {
                // The Serial report needs its image list and feature rows; SaveSerialRecord writes
                // a table only when the feature list has entries.
                if (m_UseSelParam.m_lstSerialImage != null && m_UseSelParam.m_lstSerialFeatureResult != null)
                {
                    result = true;
                }
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.Cycle)
            {
                // The Cycle report needs the images and the table records; each inner table is
                // written to its own page.
                if (m_UseSelParam.m_lstCycleImage != null && m_UseSelParam.m_TableRecords != null)
                {
                    result = true;
                }
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.SensorCheck)
            {
                // SensorCheck is always accepted; its writer fills the template from fixed values
                // and does not read the selection.
                result = true;
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.LaiLiuJi)
            {
                // Rain-flow needs at least one signal; each one becomes its own workbook in the
                // chosen folder.
                if (m_UseSelParam.m_lstRainFlowSignal != null && m_UseSelParam.m_lstRainFlowSignal.Count > 0)
                {
                    result = true;
                }
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.RawOutput)
            {
                // OutPutType must not be -1; SaveAllRunData switches on it to choose Excel, text,
                // Word or MAT output for each run path.
                if (m_UseSelParam.m_lstRunPath != null && m_UseSelParam.m_lstRunPath.Count > 0 && m_UseSelParam.OutPutType != -1)
                {
                    result = true;
                }
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.Lorravio)
            {
                // The parameter is stored as a base type and cast here; at least one WpfSignal is
                // required because the table and chart writers read WpfSignals[0].
                if (m_UseSelParam.m_LorravioParam != null && (m_UseSelParam.m_LorravioParam as LorravioParam).WpfSignals.Count > 0)
                {
                    result = true;
                }
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.FenleNia)
            {
                // FenleNia needs at least one sound source; the writer also reads the weighted,
                // unweighted and FFT lists at the same positions.
                if (m_UseSelParam.m_lstFenleNiaSource.Count > 0)
                {
                    result = true;
                }
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.DifferSanmple)
            {
                // The different-sample-rate export needs at least one signal in its list, which is
                // passed unchanged to DifferentSamplefreqOutputText.
                if (m_UseSelParam.m_DifferentSamplefreqSignallst.Count > 0)
                {
                    result = true;
                }
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.StatBatch)
            {
                // The batch statistics export needs at least one per-run signal list;
                // SaveAllRunStatData pairs these lists with m_lstRunStatName by index.
                if (m_UseSelParam.m_ProjctStatSignals != null && m_UseSelParam.m_ProjctStatSignals.Count > 0)
                {
                    result = true;
                }
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.LANLAFEN)
            {
                // Same requirement as RawOutput; SaveLANLAFENStatData matches these run paths
                // against the serial numbers returned by its query.
                if (m_UseSelParam.m_lstRunPath != null && m_UseSelParam.m_lstRunPath.Count > 0 && m_UseSelParam.OutPutType != -1)
                {
                    result = true;
                }
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.VelreTiaInjectParams)
            {
                // The injector export needs at least one signal-to-kind entry; SetScrDatasToSheet
                // takes the block size from the first key.
                if (m_UseSelParam.m_DicSaveType != null && m_UseSelParam.m_DicSaveType.Count > 0) result = true;
            }
            return result;
        }

        /// <summary>
        /// Resets m_FileName and fills it either through WpfUtil.SaveFile, whose callback stores
        /// the picked name, or through SelectPath for reports that write several files into a
        /// folder. Returns the chosen path, or an empty string when the dialog is dismissed;
        /// SaveData then reads the same field.
        /// </summary>
        public string SelectFileName()
        {
            // Cleared first so a dismissed dialog returns an empty string instead of the path from
            // an earlier export by the same instance.
            m_FileName = "";

            if (m_ExportParam.ReportType == (int)EnumExportReport.TimeSerialReport)
            {
                // Time-serial alarm, rain-flow, raw, Lorravio and octave exports write several
                // files, so they ask for a folder rather than a single file name.
                SelectPath();
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.Results || m_ExportParam.ReportType == (int)EnumExportReport.Serial ||
                      m_ExportParam.ReportType == (int)EnumExportReport.Cycle)
            {

                // The three Word-document reports (Results, Serial, Cycle) share this dialog
                // setup; the numeric arguments and the export directory are passed through to
                // WpfUtil.SaveFile.
                FenbeVel.WpfUtil.SaveFile(3286, m_ExportParam.CreateExportDir, (name) => { m_FileName = name; }, 4066, false);
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.SensorCheck)
            {
                // SensorCheck uses its own dialog id; the chosen extension later selects the .xlsx
                // or .xls sensor template.
                FenbeVel.WpfUtil.SaveFile(4059, m_ExportParam.CreateExportDir, (name) => { m_FileName = name; }, 4066, false);
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.LaiLiuJi ||
                m_ExportParam.ReportType == (int)EnumExportReport.RawOutput)
            {
                // Rain-flow and raw output write one file per signal or per run, so they take a
                // folder as well.
                SelectPath();
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.StatBatch)
            {
                // Batch statistics writes one OpenXML workbook at the chosen path.
                FenbeVel.WpfUtil.SaveFile(4050, m_ExportParam.CreateExportDir, (name) => { m_FileName = name; }, 4066, false);
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.Lorravio)
            {
                // Lorravio writes up to three workbooks (table, histogram, graph) into the folder,
                // each named with GetFilePath.
                SelectPath();
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.FenleNia)
            {
                // FenleNia writes one workbook per sound source into the folder.
                SelectPath();
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.DifferSanmple)
            {
                FenbeVel.WpfUtil.SaveFile(40688, m_ExportParam.CreateExportDir, (name) => { m_FileName = name; }, 4066, false);

            }
            else
            {
                // Every other type, including PCB, Loc, the 518 variants, LANLAFEN and the
                // injector export, uses this default dialog.
                FenbeVel.WpfUtil.SaveFile(4050, m_ExportParam.CreateExportDir, (name) => { m_FileName = name; }, 4066, false);
            }

            return m_FileName;
        }

        //pcb，损伤，Loc，518
        public int SaveData(CommonControl baseControl)
        {
            if (m_ExportParam.ReportType == (int)EnumExportReport.Pcb)
            {
                return SavePCBData(baseControl);
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.Loc)
            {
                // Loc writes the stress combination table built from lstForceCom.
                return SaveStressCompsition();
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.YBH518 ||
                 m_ExportParam.ReportType == (int)EnumExportReport.R518 || m_ExportParam.ReportType == (int)EnumExportReport.GSTZ518)
            {
                // Only this branch passes the file name as an argument, because the time-serial
                // writer reuses the same method with a path inside the chosen folder.
                return Save518CommonStatValue(m_FileName);
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.TimeSerialReport)
            {
                // Time-serial returns 0 only when both the common table and the per-trigger files
                // were written.
                return Save518TimeSerialAlarmValue();
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.Results)
            {
                return SaveSignleRecord();
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.Serial)
            {
                return SaveSerialRecord();
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.Cycle)
            {
                return SaveCycleRecord();
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.SensorCheck)
            {
                return SaveSensorCheckReport();
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.LaiLiuJi)
            {
                return SaveRainFlowRecords();
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.RawOutput)
            {
                // Raw output opens each selected run, exports its shaft-power signals and closes
                // runs it opened itself.
                return SaveAllRunData();
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.Lorravio)
            {
                return SaveLorravioSoft();
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.FenleNia)
            {
                return SaveFenleNiaReport();
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.DifferSanmple)
            {
                return SaveDifferentSamplefreqReport();
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.StatBatch)
            {
                return SaveAllRunStatData();
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.LANLAFEN)
            {
                return SaveLANLAFENStatData();
            }
            else if (m_ExportParam.ReportType == (int)EnumExportReport.VelreTiaInjectParams)
            {
                return SaveVelreTiaInjectDatas();
            }
            return 2;
        }


        /// <summary>
        /// Queries the chart for a map from run serial number to stored positions, keeps the
        /// selected runs whose serial number appears in it, and writes three sheets. Sheet 1 holds
        /// per-signal point values and stress, sheet 2 holds material, yield formula and safety
        /// factors with a condition rule, and sheet 3 holds a short stress list. Each run occupies
        /// its own column band: 7 columns wide in sheet 1, 9 in sheet 2 and 3 in sheet 3.
        /// </summary>
        private int SaveLANLAFENStatData()
        {
            // The reply to this command comes back in m_wParam; anything other than the expected
            // dictionary returns 0 before any file is touched.
            QueryCommand com = new QueryCommand(129);
            m_BaseControl.GetChat().Query(com);
            Dictionary<string, List<long>> dicStatPos = com.m_wParam as Dictionary<string, List<long>>;
            if (dicStatPos == null) return 0;

            //存在run
            try
            {
                // For each selected path and each serial key, the run is resolved and added on a
                // match; dictionary keys are unique, so each selected path adds its run at most
                // once.
                List<IRun> lstExistRun = new List<IRun>();
                foreach (var item in m_UseSelParam.m_lstRunPath)
                {
                    foreach (var item1 in dicStatPos.Keys)
                    {
                        IRun iRun = m_Project.GetIRunFromPath(item);
                        if (iRun.GetRunSerialNumber() == item1)
                        {
                            lstExistRun.Add(iRun);
                        }
                    }
                }
                // Number of matched runs; it is also the divisor for the progress percentage.
                int needLen = lstExistRun.Count;

                this.StartProcessBar();
                // An existing file at the target is removed so Save writes a fresh workbook.
                if (File.Exists(m_FileName)) File.Delete(m_FileName);

                // Renaming sheet 1 and adding two more gives the three sheets that
                // SwitchSheet(1..3) selects below.
                MSExcel.Create();
                MSExcel.ChangeSheetName(MultiLanguage.GetText(52785));
                MSExcel.AddSheet(MultiLanguage.GetText(52786));
                MSExcel.AddSheet(MultiLanguage.GetText(52787));

                //开始遍历
                for (int j = 0; j < needLen; j++)
                {
                    //结果路径可以直接通过dicstat[serialnumber]=results[]
                    if (IsExportCanceled())
                        break;

                    // j is the run's position in lstExistRun and fixes its column band, so a run
                    // skipped below leaves its band empty.
                    IRun run = lstExistRun[j];

                    List<long> results;
                    // The positions stored for this run; GetPosData reads one point at each of
                    // them.
                    dicStatPos.TryGetValue(run.GetRunSerialNumber(), out results);
                    if (results != null)
                    {
                        List<Signal> lstRelativeSignal = new List<Signal>();
                        List<int> powerInfo = new List<int>() { SIGNAL_TYPE.SIGNAL_TYPE_SHAFTPOWER };
                        // Only shaft-power signals are exported; a run with none is skipped
                        // without a progress update.
                        run.FindSignal(powerInfo, ref lstRelativeSignal, true);
                        if (lstRelativeSignal.Count == 0) continue;

                        string runName = run.GetShowName();

                        if (IsExportCanceled())
                            break;

                        MSExcel.SwitchSheet(1);
                        // Band for run j in sheet 1 is columns 7j+1 to 7j+6, so j = 1 uses 8 to 13
                        // and column 14 stays empty as a spacer.
                        MSExcel.SetMergeCellValue(1, j * 7 + 1, j * 7 + 6, MultiLanguage.GetText(52768) + ":" + m_Project.GetProjectName());
                        MSExcel.SetMergeRowValue(2, 3, j * 7 + 1, MultiLanguage.GetText(52769));
                        MSExcel.SetMergeCellValue(2, j * 7 + 2, j * 7 + 6, runName);
                        // The three position headers are the same text with 1, 2 or 3 appended.
                        MSExcel.SetCellValue(3, j * 7 + 2, MultiLanguage.GetText(52770) + 1);
                        MSExcel.SetCellValue(3, j * 7 + 3, MultiLanguage.GetText(52770) + 2);
                        MSExcel.SetCellValue(3, j * 7 + 4, MultiLanguage.GetText(52770) + 3);
                        MSExcel.SetCellValue(3, j * 7 + 5, MultiLanguage.GetText(52771));
                        MSExcel.SetCellValue(3, j * 7 + 6, MultiLanguage.GetText(52772));

                        MSExcel.SwitchSheet(2);
                        // Sheet 2 uses 9-column bands starting at 9j+1; the eight headers fill
                        // 9j+1 to 9j+8, with columns 7 and 8 sharing a merged header above their
                        // own labels.
                        MSExcel.SetMergeCellValue(1, j * 9 + 1, j * 9 + 8, MultiLanguage.GetText(52768) + ":" + runName);
                        MSExcel.SetMergeRowValue(2, 3, j * 9 + 1, MultiLanguage.GetText(52773)); //机器_通道
                        MSExcel.SetMergeRowValue(2, 3, j * 9 + 2, MultiLanguage.GetText(52774)); //点的详细信息
                        MSExcel.SetMergeRowValue(2, 3, j * 9 + 3, MultiLanguage.GetText(52775)); //材料
                        MSExcel.SetMergeRowValue(2, 3, j * 9 + 4, MultiLanguage.GetText(52776)); //屈服极限
                        MSExcel.SetMergeRowValue(2, 3, j * 9 + 5, MultiLanguage.GetText(52777)); //振动应变
                        MSExcel.SetMergeRowValue(2, 3, j * 9 + 6, MultiLanguage.GetText(52778)); //设计寿命

                        MSExcel.SetMergeCellValue(2, j * 9 + 7, j * 9 + 8, MultiLanguage.GetText(52779)); //设计安全系数
                        MSExcel.SetCellValue(3, j * 9 + 7, MultiLanguage.GetText(52780));                 //容器自身重量(吨)
                        MSExcel.SetCellValue(3, j * 9 + 8, MultiLanguage.GetText(52781));                 //实际安全系数


                        MSExcel.SwitchSheet(3);
                        // Sheet 3 uses 3-column bands; only the first two columns are filled, and
                        // its data starts one row higher, at row 3.
                        MSExcel.SetMergeCellValue(1, j * 3 + 1, j * 3 + 2, MultiLanguage.GetText(52783));
                        MSExcel.SetCellValue(2, j * 3 + 1, MultiLanguage.GetText(52782) + "/" + MultiLanguage.GetText(52769));
                        MSExcel.SetCellValue(2, j * 3 + 2, runName);


                        // One data row per signal from row 4 (row 3 on sheet 3); i is the signal's
                        // index within the run.
                        for (int i = 0; i < lstRelativeSignal.Count; i++)
                        {
                            MSExcel.SwitchSheet(1);

                            Signal signal = lstRelativeSignal[i];

                            object elasticity;
                            // The elasticity parameter is cast to double below without a check, so
                            // a signal without it throws and the catch returns 1.
                            signal.GetParamValue("Elasticity", 0, out elasticity); //钢的弹性模量

                            // The id is built left to right, so GetMachineID() + 1 is added as a
                            // number before the text joins: machine 0, channel 2 gives "1_3".
                            MSExcel.SetCellValue(4 + i, j * 7 + 1, signal.GetMachineID() + 1 + "_" + (signal.GetChannelID() + 1));
                            // GetPosData returns one value per stored position followed by their
                            // mean. The indexes 0 to 3 read here expect three positions, so index
                            // 3 is the mean; a shorter list throws and the export returns 1.
                            var posval = GetPosData(signal, results);
                            // Vibration stress is the mean times elasticity over 1000, rounded to
                            // 2 places: a mean of 0.5 with elasticity 200000 gives 0.5 × 200000 /
                            // 1000 = 100.
                            double stressval = Math.Round(posval[3] * (double)elasticity / 1000, 2);

                            // NaN values are written as the text NaN; all other values go into the
                            // cells as numbers.
                            if (double.IsNaN(posval[0]))
                            {
                                MSExcel.SetCellValue(4 + i, j * 7 + 2, "NaN");
                            }
                            else
                            {
                                MSExcel.SetCellValue(4 + i, j * 7 + 2, posval[0]); //静态响应值
                            }
                            if (double.IsNaN(posval[1]))
                            {
                                MSExcel.SetCellValue(4 + i, j * 7 + 3, "NaN");
                            }
                            else
                            {
                                MSExcel.SetCellValue(4 + i, j * 7 + 3, posval[1]); //动态标准差
                            }
                            if (double.IsNaN(posval[2]))
                            {
                                MSExcel.SetCellValue(4 + i, j * 7 + 4, "NaN");
                            }
                            else
                            {
                                MSExcel.SetCellValue(4 + i, j * 7 + 4, posval[2]);
                            }
                            if (double.IsNaN(stressval))
                            {
                                MSExcel.SetCellValue(4 + i, j * 7 + 5, "NaN");
                            }
                            else
                            {
                                MSExcel.SetCellValue(4 + i, j * 7 + 5, stressval); //振动应力值
                            }


                            // The elasticity itself is shown in the last column of the band.
                            MSExcel.SetCellValue(4 + i, j * 7 + 6, (double)elasticity);

                            //结果工作表的临时使用计算列
                            MSExcel.SwitchSheet(2);
                            // Sheet 2 repeats the channel id and adds the signal detail in the
                            // next column.
                            MSExcel.SetCellValue(4 + i, j * 9 + 1, signal.GetMachineID() + 1 + "_" + (signal.GetChannelID() + 1)); //机器通道

                            MSExcel.SetCellValue(4 + i, j * 9 + 2, signal.GetSignalDetail()); //详细信息



                            // The material defaults to the first dropdown entry, and the yield
                            // column is set to 245, the same value the formula below gives for
                            // that material.
                            MSExcel.SetCellValue(4 + i, j * 9 + 3, "20#钢");
                            MSExcel.SetCellValidation(4 + i, j * 9 + 3, "20#钢,35#钢,Q345B,Q460C,HG785,HSM770,HSM890,WQ890D", true);

                            MSExcel.SetCellValue(4 + i, j * 9 + 4, 245); //屈服极限

                            string strDM = ""; //列名，行数
                            // GetExcleNum gives the column's letter name; appending the row number
                            // makes the cell reference used in the formulas.
                            MSExcel.GetExcleNum(j * 9 + 3, out strDM);
                            strDM += (4 + i).ToString();

                            // Nested IF that maps the material cell to a yield value; any text
                            // that does not match an earlier test, including the last material in
                            // the list, gives 890.
                            string strFunApply1 = "=IF(" + strDM + "=\"20#钢\",245,IF(" + strDM + "=\"35#钢\",315,IF(" + strDM + "=\"Q345B\",345,IF(" + strDM + "=\"Q460C\",460,IF(" + strDM + "=\"HG785\",685,IF(" + strDM + "=\"HSM770\",770,IF(" + strDM + "=\"HSM890\",890,890)))))))";
                            MSExcel.SetFunction(4 + i, j * 9 + 4, strFunApply1);

                            if (double.IsNaN(stressval))
                            {
                                MSExcel.SetCellValue(4 + i, j * 9 + 5, "NaN"); //振动应力值
                            }
                            else
                            {
                                MSExcel.SetCellValue(4 + i, j * 9 + 5, stressval); //振动应力值
                            }
                            // Design life starts at 2 and can be picked from 1 to 5; the design
                            // safety factor starts at 1.05 and can be picked from 1.05 or 1.2.
                            MSExcel.SetCellValue(4 + i, j * 9 + 6, 2);                          //设计寿命
                            MSExcel.SetCellValidation(4 + i, j * 9 + 6, "1,2,3,4,5", true);
                            MSExcel.SetCellValue(4 + i, j * 9 + 7, 1.05);               //设计安全系数
                            MSExcel.SetCellValidation(4 + i, j * 9 + 7, "1.05,1.2");

                            string strAC = "";
                            MSExcel.GetExcleNum(j * 9 + 4, out strAC);
                            strAC += (4 + i).ToString();
                            string strL = "";
                            MSExcel.GetExcleNum(j * 9 + 5, out strL);
                            strL += (4 + i).ToString();
                            // Actual safety factor = |yield / vibration stress| rounded to 2, so
                            // 245 / 100 gives 2.45.
                            string strFunApply2 = "= ABS(ROUND(" + strAC + "/" + strL + ",2))";
                            MSExcel.SetFunction(4 + i, j * 9 + 8, strFunApply2);     //实际安全系数

                            string name1 = "", name2 = "", strAND;
                            MSExcel.GetExcleNum(j * 9 + 7, out name1);
                            name1 += (4 + i).ToString();
                            MSExcel.GetExcleNum(j * 9 + 8, out name2);
                            name2 += (4 + i).ToString();
                            // The rule is true when the design factor is greater than the actual
                            // factor; SetConditionFunction attaches it to the actual-factor cell.
                            strAND = "=" + name1 + ">" + name2;
                            MSExcel.SetConditionFunction(4 + i, j * 9 + 8, strAND);    //设置条件格式（设置颜色依次只有最后一次起作用、但如果不是在Format中设置，不会自动重新计算，且设置条件格式只有16×Row条, 这里有10×10）

                            MSExcel.SwitchSheet(3);
                            // Sheet 3 lists each channel next to its stress for quick reading, one
                            // row per signal.
                            MSExcel.SetCellValue(3 + i, j * 3 + 1, signal.GetMachineID() + 1 + "_" + (signal.GetChannelID() + 1));

                            if (double.IsNaN(stressval))
                            {
                                MSExcel.SetCellValue(3 + i, j * 3 + 2, "NaN"); //振动应力值
                            }
                            else
                            {
                                MSExcel.SetCellValue(3 + i, j * 3 + 2, stressval); //振动应力值
                            }
                        }



                        // Progress after each run: with 4 runs, index 1 reports (2 × 100) / 4 =
                        // 50.
                        var per1 = j + 1;
                        int percent = (int)((per1 * 100f) / needLen);
                        DisplayProcessBar(percent, runName);
                    }
                }
                // The workbook is saved even after a cancel, so the rows written so far are kept;
                // the method then returns 4.
                MSExcel.Save(m_FileName, true);
                return IsExportCanceled() ? 4 : 0;
            }
            catch (System.Exception)
            {
                // Failure returns 1, so callers can tell a failure from success here.
                return 1;
            }
            finally
            {
                // Runs after success, cancel or exception, so the progress bar closes and the
                // workbook is released; the early return for a missing dictionary happens before
                // this block.
                this.CloseProcessBar();
                MSExcel.Close();
            }
        }


        /// <summary>
        /// Reads one point at each position with a count of 1, keeps the last element of the
        /// returned value array (or 0 when it is empty), rounds it to 2 places, and finally appends
        /// the mean of those values. Example: reads of 1.234, 2.0 and 3.456 give [1.23, 2, 3.46,
        /// 2.23]. Only time-serial signals are read; for any other signal the list is empty and
        /// Enumerable.Average throws.
        /// </summary>
        public List<double> GetPosData(Signal signal, List<long> poslst)
        {
            var lstData = new List<double>();

            #region 获取静态响应值 开始
            if (signal.IsTimeSerial())
            {
                //时间序列信号
                int nInstantIndex = signal.GetBufferIntantIndex();
                float[] retXdata = null;
                float[] retYdata = null;

                foreach (var item in poslst)
                {
                    // The value array comes back in retXdata and the times in retYdata; the Excel
                    // and text writers below read the arrays the same way.
                    signal.ReadSerialDataFromFile(nInstantIndex, item, 1, ref retXdata, ref retYdata);

                    double ret = 0;
                    if (retXdata.Length != 0)
                    {
                        ret = retXdata[retXdata.Length - 1];
                    }
                    else
                    {
                        ret = 0;
                    }
                    ret = Math.Round(ret, 2);
                    lstData.Add(ret);
                }
            }
            #endregion

            lstData.Add(lstData.Average());
            return lstData;
        }

        /// <summary>
        /// 导出所有的属性值
        /// </summary>
        private int SaveAllRunStatData()
        {
            // Writes sheet 1 of a three-sheet OpenXML workbook. Each selected run gets a row with
            // its name in column 1, followed by one row per signal holding max, min, mean,
            // standard deviation and RMS in columns 3 to 7. Returns 0, or 1 on any exception; the
            // progress bar is closed only on the success path.
            OpenXmlExcel helper = new OpenXmlExcel();

            try
            {
                var sheet = 3;
                helper.CreateExcel(m_FileName, sheet);
                helper.SetSheetIndex(1);

                // Row 1 holds the header, so run data starts at row 2; rowIndex is advanced by
                // reference so every run continues below the previous one.
                int rowIndex = 2;
                int count = m_UseSelParam.m_lstRunStatName.Count;

                this.StartProcessBar();

                // Create Header
                var excelRow = new ExcelRow();
                var excelRowsSet = new ExcelRowsSet();
                // Header labels go in columns 3 to 7; columns 1 and 2 are left for the run name
                // and the signal name.
                AddExcelCell(1, 3, MultiLanguage.GetText(626), ref excelRow);
                AddExcelCell(1, 4, MultiLanguage.GetText(625), ref excelRow);
                AddExcelCell(1, 5, MultiLanguage.GetText(4081), ref excelRow);
                AddExcelCell(1, 6, MultiLanguage.GetText(4082), ref excelRow);
                AddExcelCell(1, 7, MultiLanguage.GetText(10404), ref excelRow);

                excelRowsSet.Add(excelRow);
                helper.AddRow(excelRowsSet);

                // The loop length comes from the run-name list and the signal lists are read at
                // the same index, so m_ProjctStatSignals must have at least as many entries.
                for (int i = 0; i < count; i++)
                {
                    var lstSignal = m_UseSelParam.m_ProjctStatSignals[i];
                    var runName = m_UseSelParam.m_lstRunStatName[i];

                    var rowsSet = FillHeaderRowsSet(lstSignal, m_UseSelParam.m_nInstantIndex, runName, ref rowIndex);
                    helper.AddRow(rowsSet);
                }

                helper.Close();

                this.CloseProcessBar();

                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        /// <summary>
        /// Builds the rows for one run: a row with only the run name in column 1, followed by the
        /// signal rows from FillStatRowsSet. rowIndex is advanced only by FillStatRowsSet, so the
        /// run name and the first signal share a row number and land in the same sheet row. A null
        /// or empty list returns an empty set and leaves rowIndex unchanged.
        /// </summary>
        private ExcelRowsSet FillHeaderRowsSet(List<Signal> lstSignal, int nInstantIndex, string m_runName, ref int rowIndex)
        {
            ExcelRowsSet excelRowsSet = new ExcelRowsSet();
            if (lstSignal == null || lstSignal.Count == 0) return excelRowsSet;

            // 添加行
            int colIndex = 1;
            var firstSignal = lstSignal[0];


            //run
            ExcelRow excelRow = new ExcelRow();
            AddExcelCell(rowIndex, colIndex, m_runName, ref excelRow);
            excelRowsSet.Add(excelRow);

            //signal
            FillStatRowsSet(ref excelRowsSet, lstSignal, ref rowIndex);

            return excelRowsSet;
        }

        /// <summary>
        /// Adds one cell at a 1-based (row, column); X carries the row and Y the column, matching
        /// every caller in this class.
        /// </summary>
        private void AddExcelCell(int rowIndex, int columnIndex, object val, ref ExcelRow excelRow)
        {
            ExcelCell cell = new ExcelCell();
            cell.X = rowIndex;
            cell.Y = columnIndex;
            cell.Value = val;
            excelRow.Cells.Add(cell);
        }

        /// <summary>
        /// First pass per signal: reads it in chunks over the first signal's point count, tracks
        /// max and min with their times, and records each chunk's requested size and mean.
        /// GetStatValue then turns these into the overall mean, standard deviation and RMS with a
        /// second pass. Finally one row per signal is written. Every signal is read with the first
        /// signal's point count and sample rate.
        /// </summary>
        private void FillStatRowsSet(ref ExcelRowsSet lstRow, List<Signal> lstSignal, ref int rowIndex)
        {
            Signal s0 = lstSignal[0];
            long dataCount = s0.GetTotalDataCount();
            int readTimes = 1, perEachTime = 1024; //各个信号的数据点数要相同
            // With one signal the chunk is the full DataCountEachTime. Example: 3,000,000 points
            // give perEachTime 1048576 and readTimes 3000000 / 1048576 + 1 = 3.
            GetInfo(s0, 1, dataCount, out readTimes, out perEachTime);

            List<ExportDataPlugin.StatPosition> dVals = new List<StatPosition>();
            for (int i = 0; i < lstSignal.Count; i++)
            {
                var signal = lstSignal[i];
                //计算平均值
                KeyValueList kvs = new KeyValueList();
                var statPos = new StatPosition();
                int curRead = 0;
                for (int j = 1; j <= readTimes; j++)
                {
                    // Progress restarts for each signal: with 3 reads the bar shows 0, 33 and 66
                    // as reads 1 to 3 begin.
                    DisplayProcessBar((int)(((j - 1) / (float)readTimes) * 100), string.Format(MultiLanguage.GetText(4111), signal.GetName())); // {0}_任务正在执行中...

                    int curPerRead;
                    // The last read takes the remainder: 3000000 % 1048576 = 902848. When the
                    // count is an exact multiple of the chunk, the remainder is 0 and the last
                    // read asks for nothing.
                    if (j == readTimes)
                    {
                        curPerRead = (int)(dataCount % perEachTime);
                    }
                    else
                    {
                        curPerRead = perEachTime;
                    }

                    // Begin and end times come from the running point offset and the first
                    // signal's rate; at 1024 Hz an offset of 1048576 is 1024 s.
                    var curEndTime = (curRead + curPerRead) / s0.GetSampleFreq();
                    var curBeginTime = curRead / s0.GetSampleFreq();

                    double[] xData = null;
                    double[] yData = null;
                    // The values come back in xData and their times in yData; the max and min
                    // tracking below reads them that way.
                    long dataLength = ExportDataProvider.GetDataEx(signal, m_UseSelParam.m_nInstantIndex, m_UseSelParam.m_dbYellowLine, curBeginTime, curEndTime, curRead, curPerRead, out xData, out yData);
                    if (dataLength > 0 && xData.Length > 0)
                    {
                        for (int k = 0; k < xData.Length; k++)
                        {
                            // Despite its name, yVal is a value from xData. The first point of the
                            // first chunk seeds max and min; later points replace them only when
                            // strictly larger or smaller, so ties keep the earlier time.
                            double yVal = xData[k];
                            if (j == 1 && k == 0)
                            {
                                // A time is stored only when the time array is long enough;
                                // otherwise the value changes and the previous time is kept.
                                if (yData.Length > k) statPos.MaxValue.X = yData[k];
                                statPos.MaxValue.Y = yVal;
                            }
                            else
                            {
                                if (yVal > statPos.MaxValue.Y)
                                {
                                    if (yData.Length > k) statPos.MaxValue.X = yData[k];
                                    statPos.MaxValue.Y = yVal;
                                }
                            }
                        }

                        for (int k = 0; k < xData.Length; k++)
                        {
                            double yVal = xData[k];
                            if (j == 1 && k == 0)
                            {
                                if (yData.Length > k) statPos.MinValue.X = yData[k];
                                statPos.MinValue.Y = yVal;
                            }
                            else
                            {
                                if (yVal < statPos.MinValue.Y)
                                {
                                    if (yData.Length > k) statPos.MinValue.X = yData[k];
                                    statPos.MinValue.Y = yVal;
                                }
                            }
                        }

                        // Each chunk is recorded as (requested count as text, chunk mean as text)
                        // so GetStatValue can weight every mean by its count.
                        KeyValue keyValue = new KeyValue();
                        keyValue.Key = curPerRead.ToString();
                        double sum = xData.Average();
                        keyValue.Value = sum.ToString();
                        kvs.Add(keyValue);

                        xData = null; yData = null;
                        // The offset advances only when data came back, so an empty chunk leaves
                        // the next read at the same offset.
                        curRead += curPerRead;
                    }
                }
                GetStatValue(ref statPos, signal, kvs, readTimes, dataCount, perEachTime);
                dVals.Add(statPos);
            }
            ExcelRow row = null;
            // The mean, standard deviation and RMS cells use the export's digit count, which falls
            // back to 3 when DigitalCount is negative.
            var digital = GetDigitalCount();
            for (int i = 0; i < dVals.Count; i++)
            {
                int colIndex = 3;
                row = new ExcelRow();
                var statPos = dVals[i];
                var signal = lstSignal[i];

                AddExcelCell(rowIndex, 2, signal.GetName(), ref row);

                // The max and min cells show the value only, rounded to the output digits; the
                // time is passed along but GetMaxMinOutPutString formats the value alone.
                AddExcelCell(rowIndex, colIndex, GetMaxMinOutPutString(signal, statPos.MaxValue.X, statPos.MaxValue.Y), ref row); colIndex++;
                AddExcelCell(rowIndex, colIndex, GetMaxMinOutPutString(signal, statPos.MinValue.X, statPos.MinValue.Y), ref row); colIndex++;
                AddExcelCell(rowIndex, colIndex, statPos.PingJunValue.Round(digital).ToString(), ref row); colIndex++;
                AddExcelCell(rowIndex, colIndex, statPos.BiaoZhunValue.Round(digital).ToString(), ref row); colIndex++;
                AddExcelCell(rowIndex, colIndex, statPos.JunFangValue.Round(digital).ToString(), ref row);

                lstRow.Add(row);
                // One sheet row per signal, so the next run starts right after this run's last
                // signal.
                rowIndex += 1;
            }
        }

        /// <summary>
        /// Returns val rounded to GetDigitalCount places as text, for example 12.34567 with 3
        /// digits gives "12.346".
        /// </summary>
        private string GetMaxMinOutPutString(Signal signal, double time, double val)
        {
            string strFormat = "{0}";

            int yDigits = GetDigitalCount();
            int xDigits = Signal.GetXDigitalCount(signal);

            var timeFormat = GetTimeFormatString(xDigits);

            return string.Format(strFormat, val.Round(yDigits));
        }

        /// <summary>
        /// Sets the chunk size and the number of reads. Time-serial signals use DataCountEachTime /
        /// signalCount with a floor of 1024 and count / chunk + 1 reads; stat and block series read
        /// once with the default size 1024; any other kind keeps the defaults of 1 read and 1024.
        /// Example: 4 signals give 262144 per read, and 2000 signals would give 524, raised to
        /// 1024.
        /// </summary>
        private void GetInfo(Signal s0, int signalCount, long dataCount, out int readTimes, out int perEachTime)
        {
            //各个信号的数据点数要相同
            readTimes = 1;
            perEachTime = 1024;

            //单个读取数量为 DataCountEachTime / signalCount，要保证>1024
            if (s0.IsTimeSerial())
            {
                perEachTime = DataCountEachTime / signalCount;
                if (perEachTime < 1024) perEachTime = 1024;
                // The + 1 always adds a final read for the remainder, even when that remainder is
                // 0.
                readTimes = (int)(dataCount / perEachTime + 1);
            }
            else if (s0.IsStatSerial() || s0.IsBlcokSerial())
            {
                readTimes = 1;
            }
        }

        /// <summary>
        /// Combines the chunk means into the overall mean as Σ(count·mean)/Σcount, then rereads
        /// every chunk to sum squared deviations and squares. Standard deviation divides by n−1
        /// when n &gt; 1, and RMS divides by n. Example: chunks {0,2} and {2,4} give mean (2·1 +
        /// 2·3)/4 = 2, deviation √(8/3) ≈ 1.633 and RMS √(24/4) ≈ 2.449. Non-time-serial signals or
        /// a null position return at once and keep their default fields.
        /// </summary>
        private void GetStatValue(ref ExportDataPlugin.StatPosition statPosition, Signal signal, KeyValueList kvs, int readTimes, long dataCount, int perEachTime)
        {
            if (!signal.IsTimeSerial() || statPosition == null)
            {
                return;
            }

            double average = 0, delta = 0, jf = 0;
            //计算平均值
            if (kvs != null && kvs.Count > 0 && dataCount != 0)
            {
                double all = 0;
                long alldataCount = 0;
                foreach (var item in kvs)
                {
                    all += item.Key.ToDouble() * item.Value.ToDouble();
                    alldataCount += item.Key.ToInt();
                }

                // Keeps the division finite; with entries present the sum is 0 only if every chunk
                // was recorded with size 0.
                if (alldataCount <= 0) alldataCount = 1;
                average = all / alldataCount;

                //计算标准差
                alldataCount = 0;
                {
                    double all1 = 0;
                    double all2 = 0;
                    int curRead = 0;

                    // The second pass repeats the first pass's chunk sizes and offsets so it reads
                    // the same points again.
                    for (int j = 1; j <= readTimes; j++)
                    {
                        DisplayProcessBar((int)(((j - 1) / (float)readTimes) * 100), string.Format(MultiLanguage.GetText(4112), signal.GetName())); // {0}_任务正在执行中...

                        int curPerRead;
                        if (j == readTimes)
                        {
                            curPerRead = (int)(dataCount % perEachTime);
                        }
                        else
                        {
                            curPerRead = perEachTime;
                        }

                        var curEndTime = (curRead + curPerRead) / signal.GetSampleFreq();
                        var curBeginTime = curRead / signal.GetSampleFreq();


                        double[] dvalx = null;
                        double[] dvaly = null;
                        long dataLen = ExportDataProvider.GetDataEx(signal, m_UseSelParam.m_nInstantIndex, m_UseSelParam.m_dbYellowLine, curBeginTime, curEndTime, curRead, curPerRead, out dvalx, out dvaly);
                        if (dataLen > 0 && dvalx.Length > 0)
                        {
                            alldataCount += dataLen;
                            for (long k = 0; k < dvalx.Length; k++)
                            {
                                all1 += (dvalx[k] - average) * (dvalx[k] - average);
                            }

                            for (long k = 0; k < dvalx.Length; k++)
                            {
                                all2 += dvalx[k] * dvalx[k];
                            }

                            dvalx = null; dvaly = null;
                            curRead += curPerRead;
                        }
                    }

                    if (alldataCount <= 0) alldataCount = 1;

                    if (alldataCount > 1)
                    {
                        // The result is cast to float before it is stored, so it keeps single
                        // precision.
                        delta = (float)Math.Sqrt(((double)all1 / (alldataCount - 1)));
                    }
                    else
                    {
                        delta = (float)Math.Sqrt(((double)all1 / alldataCount));
                    }
                    jf = (float)Math.Sqrt(((double)all2 / alldataCount));
                }
            }

            statPosition.PingJunValue = average;
            statPosition.BiaoZhunValue = delta;
            statPosition.JunFangValue = jf;
        }


        /// <summary>
        /// Builds a ReportInfo from the selection. For each group it finds the E1, E2 and diagonal
        /// channels among the destination signals by their boolean parameters, computes value and
        /// time extremes for them, their paired differ signals and every source channel, then fills
        /// the PCB template with SaveExcel. The image files in lstFileName are deleted afterwards.
        /// Returns 2 when there are no groups and 0 otherwise; exceptions are not caught here.
        /// </summary>
        private int SavePCBData(CommonControl baseControl)
        {
            var lstDic = m_UseSelParam.dicSourceDesSignal;

            var lstDicDiffer = m_UseSelParam.lstDicDifferSourceDesSignal;

            if (lstDic == null || lstDic.Count == 0)
                return 2;

            var reportInfo = new ReportInfo();
            reportInfo.m_InstrumentName = m_UseSelParam.m_InstrumentName;
            reportInfo.SampleRate = m_UseSelParam.m_SampleFreq.ToString();
            reportInfo.m_PcbThickness = m_UseSelParam.m_PcbThickness;
            reportInfo.m_StrainValue = m_UseSelParam.m_StrainValue;

            reportInfo.TotalDataCount = m_UseSelParam.TotalCount.ToString();
            reportInfo.TotalTime = m_UseSelParam.TotalTime.ToString();
            reportInfo.m_ExistGroupCount = lstDic.Count;

            // DataLength is |end − begin| seconds times the sample rate: 2.5 s at 1000 Hz gives
            // "2500".
            var dataLength = Math.Abs(m_UseSelParam.m_dbEndTime - m_UseSelParam.m_dbBeginTime);
            reportInfo.DataLength = (dataLength * m_UseSelParam.m_SampleFreq).ToString();

            reportInfo.PassOrFail = m_UseSelParam.PassOrFail;
            reportInfo.lstPCBHouDu = m_UseSelParam.lstPCBHouDu;
            // TestDate is overwritten by each group that has signals, so the report shows the
            // start time of the last such group.
            DateTime dateTime = DateTime.Now;

            foreach (var item0 in lstDic.Keys)
            {
                // Each group maps source-signal lists to destination-signal lists; only the first
                // key and its first value are used.
                var lstSource = lstDic[item0].Keys.ToList();
                var lstDes = lstDic[item0].Values.ToList();
                if (lstSource != null && lstSource.Count != 0 && lstDes != null && lstDes.Count != 0)
                {
                    var sourceSignals = lstSource[0];
                    var desSignals = lstDes[0];
                    if (sourceSignals != null && sourceSignals.Count != 0 && desSignals != null && desSignals.Count != 0)
                    {
                        // The first sample's start time is stored as a binary DateTime value and
                        // decoded with FromBinary.
                        dateTime = DateTime.FromBinary(sourceSignals[0].GetStartSampleTime(0));

                        var item = new StrainDifferInfos();
                        reportInfo.TestDate = dateTime.ToString();

                        Signal sigE1 = null,
                        sigE2 = null;
                        Signal sigD = null;
                        object temp;
                        // Every destination signal is tested for all three flags, so if several
                        // signals carry the same flag the last one wins; a missing or false flag
                        // leaves that slot null and its section at default values.
                        foreach (var sourceChn in desSignals)
                        {
                            if (sourceChn.GetParamValue("IsE1", null, out temp) && (bool)temp == true)
                            {
                                sigE1 = sourceChn;
                            }
                            if (sourceChn.GetParamValue("IsE2", null, out temp) && (bool)temp == true)
                            {
                                sigE2 = sourceChn;
                            }
                            if (sourceChn.GetParamValue("IsDiagonal", null, out temp) && (bool)temp == true)
                            {
                                sigD = sourceChn;
                            }
                        }
                        YBHChnInfo ybhChnInfo = new YBHChnInfo();
                        if (sigE1 != null)
                        {
                            // E1 fills MaxStrain: its own signed extremes plus those of its paired
                            // differ signal.
                            FillMaxMinValueAndTime(lstDicDiffer , sigE1, m_UseSelParam.m_nInstantIndex, m_UseSelParam.m_dbYellowLine, m_UseSelParam.m_dbBeginTime, m_UseSelParam.m_dbEndTime, ref ybhChnInfo.m_MaxStrain);


                            //当InitForcePcbReport中修改最大值时，会将差对应值清空，详见InitForcePcbReport中 压力类型为最大值则清空差值 代码部分
                            //此处是为了保证最大值和最小值等相关计算的完全性
                            if (String.IsNullOrEmpty(ybhChnInfo.m_MaxStrain.m_Self.m_Max.Time))
                            {
                                // A null or empty time is normalised to an empty string before the
                                // lookup below converts it to a number.
                                ybhChnInfo.m_MaxStrain.m_Self.m_Max.Time = "";
                            }
                            // The absolute pass stores E1's largest magnitude in m_SelfAbsolute,
                            // separate from the signed extremes stored above.
                            FillMaxMinValueAndTimeCommon(sigE1, m_UseSelParam.m_nInstantIndex, m_UseSelParam.m_dbYellowLine, m_UseSelParam.m_dbBeginTime, m_UseSelParam.m_dbEndTime, ref ybhChnInfo.m_MaxStrain.m_SelfAbsolute,true);
                            // Reads the differ signal's value at the time of E1's maximum, so the
                            // reported difference belongs to that same instant.
                            FillValueAndTimeByTime(sigE1, lstDicDiffer, m_UseSelParam.m_nInstantIndex, m_UseSelParam.m_dbYellowLine, m_UseSelParam.m_dbBeginTime, m_UseSelParam.m_dbEndTime, ybhChnInfo.m_MaxStrain.m_Self.m_Max.Time.ToDouble(), ref ybhChnInfo.m_MaxStrain.m_DifferWhenSelfMax);
                        }
                        if (sigE2 != null)
                        {
                            // E2 fills MinStrain the same way, with its own absolute pass but no
                            // value-at-time lookup.
                            FillMaxMinValueAndTime(lstDicDiffer, sigE2, m_UseSelParam.m_nInstantIndex, m_UseSelParam.m_dbYellowLine, m_UseSelParam.m_dbBeginTime, m_UseSelParam.m_dbEndTime, ref ybhChnInfo.m_MinStrain);
                            FillMaxMinValueAndTimeCommon(sigE2, m_UseSelParam.m_nInstantIndex, m_UseSelParam.m_dbYellowLine, m_UseSelParam.m_dbBeginTime, m_UseSelParam.m_dbEndTime, ref ybhChnInfo.m_MinStrain.m_SelfAbsolute, true);
                        }
                        if (sigD != null)
                        {
                            FillMaxMinValueAndTime(lstDicDiffer, sigD, m_UseSelParam.m_nInstantIndex, m_UseSelParam.m_dbYellowLine, m_UseSelParam.m_dbBeginTime, m_UseSelParam.m_dbEndTime, ref ybhChnInfo.m_DiagonalStrain);
                        }
                        item.m_YBHChnInfo = ybhChnInfo;



                        // Every source channel gets an entry. Groups with fewer than three are
                        // padded by FillStrainDifferInfos; extra channels stay in the list, but
                        // SaveExcel writes only the first three.
                        foreach (var sourceChn in sourceSignals)
                        {
                            var strainChnInfo = new StrainChnInfo()
                            {
                                m_IsCalData = true
                            };
                            strainChnInfo.ChnName = sourceChn.GetName();

                            FillMaxMinValueAndTime(lstDicDiffer, sourceChn, m_UseSelParam.m_nInstantIndex, m_UseSelParam.m_dbYellowLine, m_UseSelParam.m_dbBeginTime, m_UseSelParam.m_dbEndTime, ref strainChnInfo.m_Strain);
                            item.lstSourceChnInfo.Add(strainChnInfo);
                        }

                        FillStrainDifferInfos(item);
                        reportInfo.lstStrainDifferInfos.Add(item);
                    }
                }
            }

            {
                // Signals in lstLiSignal and lstWeiYiSignal get plain signed extremes;
                // GetLiWeiYiValue later picks the values that go into row 46.
                var lstSignal = m_UseSelParam.lstLiSignal;
                foreach (var signal in lstSignal)
                {
                    MaxAndMin maxAndMin = new MaxAndMin();

                    FillMaxMinValueAndTimeCommon(signal, m_UseSelParam.m_nInstantIndex, m_UseSelParam.m_dbYellowLine, m_UseSelParam.m_dbBeginTime, m_UseSelParam.m_dbEndTime, ref maxAndMin, false);
                    reportInfo.lstLiInfo.Add(maxAndMin);
                }
            }

            {
                var lstSignal = m_UseSelParam.lstWeiYiSignal;
                foreach (var signal in lstSignal)
                {
                    MaxAndMin maxAndMin = new MaxAndMin();

                    FillMaxMinValueAndTimeCommon(signal, m_UseSelParam.m_nInstantIndex, m_UseSelParam.m_dbYellowLine, m_UseSelParam.m_dbBeginTime, m_UseSelParam.m_dbEndTime, ref maxAndMin, false);
                    reportInfo.lstWeiYiInfo.Add(maxAndMin);
                }
            }

            // Padding to ten groups lets SaveExcel index all ten slots without bounds checks.
            FillReportInfo(reportInfo);
            var lstFile = m_UseSelParam.lstFileName;
            SaveExcel(m_FileName, reportInfo, lstFile);
            // The image files are deleted only after SaveExcel has inserted them.
            if (lstFile != null && lstFile.Count > 0)
            {
                foreach (var item in lstFile)
                {
                    File.Delete(item);
                }
            }

            return 0;
        }

        /// <summary>
        /// Appends empty groups until there are m_PcbGroupCount, each padded to three source
        /// entries; m_ExistGroupCount still holds the real count, which SaveExcel uses to delete
        /// unused rows.
        /// </summary>
        private void FillReportInfo(ReportInfo reportInfo)
        {
            if (reportInfo == null) return;
            while (reportInfo.lstStrainDifferInfos.Count < m_PcbGroupCount)
            {
                var strainDifferInfos = new StrainDifferInfos();
                FillStrainDifferInfos(strainDifferInfos);
                reportInfo.lstStrainDifferInfos.Add(strainDifferInfos);
            }
        }

        /// <summary>
        /// Appends empty channel entries until the group has SourceSignalCount, so a group with one
        /// channel gains two blank rows.
        /// </summary>
        private void FillStrainDifferInfos(StrainDifferInfos info)
        {
            if (info == null) return;
            while (info.lstSourceChnInfo.Count < SourceSignalCount)
            {
                info.lstSourceChnInfo.Add(new StrainChnInfo());
            }
        }

        /// <summary>
        /// Fills m_Self from the signal and, when a pair exists in lstDic, m_Differ from that pair,
        /// both over the same window and both signed; without a pair m_Differ keeps its defaults.
        /// </summary>
        private void FillMaxMinValueAndTime(List<Dictionary<Signal, Signal>> lstDic, Signal sourceSignal, int instantIndex, double yellowLine, double startTime, double endTime, ref ChnInfo chnInfo)
        {
            FillMaxMinValueAndTimeCommon(sourceSignal, instantIndex, yellowLine, startTime, endTime, ref chnInfo.m_Self, false);
            Signal differSignal;
            if (GetDifferSignal(sourceSignal, lstDic, out differSignal))
            {
                FillMaxMinValueAndTimeCommon(differSignal, instantIndex, yellowLine, startTime, endTime, ref chnInfo.m_Differ, false);
            }
        }

        /// <summary>
        /// Searches the dictionaries in order and returns the first mapping found for sourceSignal.
        /// Returns false with a null out value when the list is null or empty, the signal is null,
        /// or no dictionary contains it.
        /// </summary>
        private bool GetDifferSignal(Signal sourceSignal, List<Dictionary<Signal, Signal>> lstDic, out Signal differSignal)
        {
            bool result = false;
            differSignal = null;
            //求出differSignal，以便得到其最大值对应的时间等信息
            if (lstDic != null && lstDic.Count > 0 && sourceSignal != null)
            {
                foreach (var dic in lstDic)
                {
                    if (dic.ContainsKey(sourceSignal))
                    {
                        result = true;
                        differSignal = dic[sourceSignal];
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the window with GetData, optionally replaces values by their absolute values, and
        /// stores max and min rounded to 0 decimals as text, with their times rounded to the
        /// signal's X digits. IndexOf finds the first occurrence, so ties report the earliest
        /// point. Example with isCalByAbsolute: −5.6, 3.2, −1.0 become 5.6, 3.2, 1.0, giving max
        /// "6" and min "1". A null signal or empty data leaves maxMin unchanged.
        /// </summary>
        private void FillMaxMinValueAndTimeCommon(Signal signal, int m_nInstantIndex, double m_dbYellowLine,
            double m_dbStartTime, double m_dbEndTime, ref MaxAndMin maxMin, bool isCalByAbsolute)
        {
            if (signal == null)
                return;

            double[] retXdata = null;
            double[] retYdata = null;
            ExportDataProvider.GetData(signal, m_nInstantIndex, m_dbYellowLine, m_dbStartTime, m_dbEndTime, out retXdata, out retYdata);

            if (retXdata == null || retYdata == null || retXdata.Length == 0 || retYdata.Length == 0)
                return;
            //若只考虑绝对值大小，则把负的转为正的
            if (isCalByAbsolute)
            {
                for (int i = 0; i < retXdata.Length; i++)
                {
                    // The returned array is changed in place; only local use follows.
                    retXdata[i] = Math.Abs(retXdata[i]);
                }
            }
            var digits = Signal.GetXDigitalCount(signal);

            var maxVal = retXdata.Max();
            var maxValIndex = Array.IndexOf(retXdata, maxVal);
            maxMin.m_Max.Value = maxVal.Round(0).ToString();
            maxMin.m_Max.Time = retYdata[maxValIndex].Round(digits).ToString();

            var minVal = retXdata.Min();
            var minValIndex = Array.IndexOf(retXdata, minVal);
            maxMin.m_Min.Value = minVal.Round(0).ToString();
            maxMin.m_Min.Time = retYdata[minValIndex].Round(digits).ToString();

            return;
        }

        /// <summary>
        /// Finds the paired signal, stores time rounded to its X digits, then takes the value of
        /// the first sample whose time equals time within 1e−6, rounded to 0 decimals. If no sample
        /// matches, the last sample's value is used. Without a pair, valueAndTime is left
        /// unchanged.
        /// </summary>
        private void FillValueAndTimeByTime(Signal signal, List<Dictionary<Signal, Signal>> lstDic, int m_nInstantIndex, double m_dbYellowLine,
    double m_dbStartTime, double m_dbEndTime, double time, ref ValueAndTime valueAndTime)
        {
            Signal differSignal = null;
            if (!GetDifferSignal(signal, lstDic, out differSignal)) return;

            //使用时间时，尽可能落到差值的时间周期里
            var digits = Signal.GetXDigitalCount(differSignal);
            valueAndTime.Time = time.Round(digits).ToString();

            double[] retXdata = null;
            double[] retYdata = null;
            ExportDataProvider.GetData(differSignal, m_nInstantIndex, m_dbYellowLine, m_dbStartTime, m_dbEndTime, out retXdata, out retYdata);

            if (retXdata == null || retYdata == null || retXdata.Length == 0 || retYdata.Length == 0)
                return;

            int ptY = retYdata.Length - 1;
            for (int i = 0; i < retYdata.Length; i++)
            {
                var val = retYdata[i];
                if (val == time || Math.Abs(val - time) < 0.000001)
                {
                    ptY = i;
                    break;
                }
            }
            valueAndTime.Value = retXdata[ptY].Round(0).ToString();
        }

        /// <summary>
        /// Recreates the file from the embedded template, opens it and writes fixed cells: header
        /// info, ten six-row group blocks from row 49, summary tables at rows 137, 153 and 169, the
        /// percentage section from row 184, and six pictures. Rows of missing groups are then
        /// deleted, and the file is saved and closed. The cell positions match the template layout,
        /// so they change together with it.
        /// </summary>
        private void SaveExcel(string filePath, ReportInfo info, List<string> lstImgPath)
        {
            // The template is copied over the target, so any older file there is removed first.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            ObdeVio.Utility.CreateFileFromResource(GetType(), GetPcbTemplateFileName(filePath), filePath);
            MSExcel.Open(filePath);
            #region 信息
            if (info != null)
            {
                MSExcel.SetCellValue(5, 9, info.TestDate);
                MSExcel.SetCellValue(12, 9, info.m_PcbThickness.ToString());
                MSExcel.SetCellValue(20, 4, info.m_InstrumentName);
                MSExcel.SetCellValue(22, 4, info.SampleRate);
                MSExcel.SetCellValue(22, 9, info.SampleRate);

                MaxAndMin maxAndMinLi, maxAndMinWeiYi;
                // Row 46 takes the extremes picked from the lstLiInfo and lstWeiYiInfo lists by
                // GetLiWeiYiValue, plus the total time.
                info.GetLiWeiYiValue(out maxAndMinLi, out maxAndMinWeiYi);
                MSExcel.SetCellValue(46, 2, maxAndMinLi.m_Max.Value);
                MSExcel.SetCellValue(46, 3, maxAndMinWeiYi.m_Max.Value);
                MSExcel.SetCellValue(46, 4, maxAndMinLi.m_Max.Time);
                MSExcel.SetCellValue(46, 5, info.TotalTime);

                // Group i uses rows 49+6i to 54+6i: three source rows, then MaxStrain, MinStrain
                // and Diagonal. Group 2, for example, uses rows 61 to 66.
                for (int i = 0; i < m_PcbGroupCount; i++)
                {
                    var item = info.lstStrainDifferInfos[i];
                    for (int j = 0; j < SourceSignalCount; j++)
                    {
                        // Columns 4 and 5 are the self and differ maxima, column 7 the max time,
                        // columns 8 and 9 the self and differ minima, and column 11 the min time.
                        MSExcel.SetCellValue(49 + j + 6 * i, 4, item.lstSourceChnInfo[j].m_Strain.m_Self.m_Max.Value);
                        MSExcel.SetCellValue(49 + j + 6 * i, 5, item.lstSourceChnInfo[j].m_Strain.m_Differ.m_Max.Value);
                        MSExcel.SetCellValue(49 + j + 6 * i, 7, item.lstSourceChnInfo[j].m_Strain.m_Self.m_Max.Time);
                        MSExcel.SetCellValue(49 + j + 6 * i, 8, item.lstSourceChnInfo[j].m_Strain.m_Self.m_Min.Value);
                        MSExcel.SetCellValue(49 + j + 6 * i, 9, item.lstSourceChnInfo[j].m_Strain.m_Differ.m_Min.Value);
                        MSExcel.SetCellValue(49 + j + 6 * i, 11, item.lstSourceChnInfo[j].m_Strain.m_Self.m_Min.Time);
                    }

                    MSExcel.SetCellValue(52 + 6 * i, 4, item.m_YBHChnInfo.m_MaxStrain.m_Self.m_Max.Value);
                    MSExcel.SetCellValue(52 + 6 * i, 5, item.m_YBHChnInfo.m_MaxStrain.m_Differ.m_Max.Value);
                    MSExcel.SetCellValue(52 + 6 * i, 7, item.m_YBHChnInfo.m_MaxStrain.m_Self.m_Max.Time);
                    MSExcel.SetCellValue(52 + 6 * i, 8, item.m_YBHChnInfo.m_MaxStrain.m_Self.m_Min.Value);
                    MSExcel.SetCellValue(52 + 6 * i, 9, item.m_YBHChnInfo.m_MaxStrain.m_Differ.m_Min.Value);
                    MSExcel.SetCellValue(52 + 6 * i, 11, item.m_YBHChnInfo.m_MaxStrain.m_Self.m_Min.Time);

                    MSExcel.SetCellValue(53 + 6 * i, 4, item.m_YBHChnInfo.m_MinStrain.m_Self.m_Max.Value);
                    MSExcel.SetCellValue(53 + 6 * i, 5, item.m_YBHChnInfo.m_MinStrain.m_Differ.m_Max.Value);
                    MSExcel.SetCellValue(53 + 6 * i, 7, item.m_YBHChnInfo.m_MinStrain.m_Self.m_Max.Time);
                    MSExcel.SetCellValue(53 + 6 * i, 8, item.m_YBHChnInfo.m_MinStrain.m_Self.m_Min.Value);
                    MSExcel.SetCellValue(53 + 6 * i, 9, item.m_YBHChnInfo.m_MinStrain.m_Differ.m_Min.Value);
                    MSExcel.SetCellValue(53 + 6 * i, 11, item.m_YBHChnInfo.m_MinStrain.m_Self.m_Min.Time);

                    MSExcel.SetCellValue(54 + 6 * i, 4, item.m_YBHChnInfo.m_DiagonalStrain.m_Self.m_Max.Value);
                    MSExcel.SetCellValue(54 + 6 * i, 5, item.m_YBHChnInfo.m_DiagonalStrain.m_Differ.m_Max.Value);
                    MSExcel.SetCellValue(54 + 6 * i, 7, item.m_YBHChnInfo.m_DiagonalStrain.m_Self.m_Max.Time);
                    MSExcel.SetCellValue(54 + 6 * i, 8, item.m_YBHChnInfo.m_DiagonalStrain.m_Self.m_Min.Value);
                    MSExcel.SetCellValue(54 + 6 * i, 9, item.m_YBHChnInfo.m_DiagonalStrain.m_Differ.m_Min.Value);
                    MSExcel.SetCellValue(54 + 6 * i, 11, item.m_YBHChnInfo.m_DiagonalStrain.m_Self.m_Min.Time);
                }

                for (int i = 0; i < m_PcbGroupCount; i++)
                {
                    var item = info.lstStrainDifferInfos[i];
                    for (int j = 0; j < SourceSignalCount; j++)
                    {
                        // Rows 137 to 146, one per group; source channel j fills columns 3+2j and
                        // 4+2j with max and min, so channel 2 uses 7 and 8.
                        MSExcel.SetCellValue(137 + i, 3 + 2 * j, item.lstSourceChnInfo[j].m_Strain.m_Self.m_Max.Value);
                        MSExcel.SetCellValue(137 + i, 4 + 2 * j, item.lstSourceChnInfo[j].m_Strain.m_Self.m_Min.Value);
                    }
                }

                for (int i = 0; i < m_PcbGroupCount; i++)
                {
                    var item = info.lstStrainDifferInfos[i];
                    var item1 = item.m_YBHChnInfo;

                    // Rows 153 to 162 list each group's diagonal max and min.
                    MSExcel.SetCellValue(153 + i, 3, item1.m_DiagonalStrain.m_Self.m_Max.Value);
                    MSExcel.SetCellValue(153 + i, 4, item1.m_DiagonalStrain.m_Self.m_Min.Value);
                }

                for (int i = 0; i < m_PcbGroupCount; i++)
                {
                    var item = info.lstStrainDifferInfos[i];
                    var item1 = item.m_YBHChnInfo;

                    // Rows 169 to 178 list the differ extremes of MaxStrain (columns 3 and 4) and
                    // MinStrain (columns 5 and 6).
                    MSExcel.SetCellValue(169 + i, 3, item1.m_MaxStrain.m_Differ.m_Max.Value);
                    MSExcel.SetCellValue(169 + i, 4, item1.m_MaxStrain.m_Differ.m_Min.Value);
                    MSExcel.SetCellValue(169 + i, 5, item1.m_MinStrain.m_Differ.m_Max.Value);
                    MSExcel.SetCellValue(169 + i, 6, item1.m_MinStrain.m_Differ.m_Min.Value);
                }

                MSExcel.SetCellValue(185, 5, info.m_PcbThickness.ToString());

                // With multiple standards, row 186 shows the strain setting and each group adds
                // four merged rows from 187; otherwise two fixed summary rows, 186 and 187, are
                // written.
                if (PcbHelper.m_IsSupportMultiStandard)
                {
                    //增加每组数据对应的百分比栏
                    MSExcel.SetMergeCellValue(186, 1, 4, MultiLanguage.GetText(20045));
                    MSExcel.SetMergeBorder(186, 1, 186, 4);
                    MSExcel.SetMergeCellValue(186, 5, 6, info.m_StrainValue);
                    MSExcel.SetMergeBorder(186, 5, 186, 6);

                    List<double> allMaxStrainMaxList, allMaxStrainMinList, allMinStrainMaxList, allMinStrainMinList;

                    info.GetAllMaxStrainMaxAndMinStrainMax(out allMaxStrainMaxList, out allMaxStrainMinList, out allMinStrainMaxList, out allMinStrainMinList);

                    for (int i = 0; i < allMaxStrainMaxList.Count; i++)
                    {
                        // Group i starts at row 187 + 4i, so i = 2 covers rows 195 to 198.
                        var lineStart = 187 + (i * 4);

                        MSExcel.SetMergeCellValue(lineStart, 1, 4, MultiLanguage.GetText(20040) + (i + 1) + "_" + MultiLanguage.GetText(20041) + "_" + MultiLanguage.GetText(20043));
                        MSExcel.SetMergeBorder(lineStart, 1, lineStart, 4);
                        MSExcel.SetMergeCellValue(lineStart, 5, 6, allMaxStrainMaxList[i]);
                        MSExcel.SetMergeBorder(lineStart, 5, lineStart, 6);

                        MSExcel.SetMergeCellValue(lineStart + 1, 1, 4, MultiLanguage.GetText(20040) + (i + 1) + "_" + MultiLanguage.GetText(20041) + "_" + MultiLanguage.GetText(20044));
                        MSExcel.SetMergeBorder(lineStart + 1, 1, lineStart + 1, 4);
                        MSExcel.SetMergeCellValue(lineStart + 1, 5, 6, allMaxStrainMinList[i]);
                        MSExcel.SetMergeBorder(lineStart + 1, 5, lineStart + 1, 6);

                        MSExcel.SetMergeCellValue(lineStart + 2, 1, 4, MultiLanguage.GetText(20040) + (i + 1) + "_" + MultiLanguage.GetText(20042) + "_" + MultiLanguage.GetText(20043));
                        MSExcel.SetMergeBorder(lineStart + 2, 1, lineStart + 2, 4);
                        MSExcel.SetMergeCellValue(lineStart + 2, 5, 6, allMinStrainMaxList[i]);
                        MSExcel.SetMergeBorder(lineStart + 2, 5, lineStart + 2, 6);

                        MSExcel.SetMergeCellValue(lineStart + 3, 1, 4, MultiLanguage.GetText(20040) + (i + 1) + "_" + MultiLanguage.GetText(20042) + "_" + MultiLanguage.GetText(20044));
                        MSExcel.SetMergeBorder(lineStart + 3, 1, lineStart + 3, 4);
                        MSExcel.SetMergeCellValue(lineStart + 3, 5, 6, allMinStrainMinList[i]);
                        MSExcel.SetMergeBorder(lineStart + 3, 5, lineStart + 3, 6);
                    }

                    // lineEnd is the height of the merged side blocks counted from row 184: 3 +
                    // 4·groups, so 2 groups give 11 rows, 184 to 194, ending with the last group
                    // row.
                    var lineEnd = 3 + allMaxStrainMaxList.Count * 4;
                    // Filled as lineEnd rows by three columns from column 7, matching the border
                    // drawn over columns 7 to 9.
                    MSExcel.SetRangeValue(184, 7, lineEnd, 3, MultiLanguage.GetText(20039));
                    MSExcel.SetMergeBorder(184, 7, 184 + lineEnd - 1, 9);

                    MSExcel.SetRangeValue(184, 10, lineEnd, 2, info.PassOrFail);
                    MSExcel.SetMergeBorder(184, 10, 184 + lineEnd - 1, 11);
                }
                else
                {
                    string maxVal, minVal;
                    info.GetMaxStrainMaxMinValue(out maxVal, out minVal);

                    //增加每组数据对应的百分比栏
                    MSExcel.SetMergeCellValue(186, 1, 4, MultiLanguage.GetText(20037));
                    MSExcel.SetMergeBorder(186, 1, 186, 4);
                    MSExcel.SetCellValue(186, 5, maxVal);
                    MSExcel.SetMergeBorder(186, 5, 186, 6);

                    MSExcel.SetMergeCellValue(187, 1, 4, MultiLanguage.GetText(20038));
                    MSExcel.SetMergeBorder(187, 1, 187, 4);
                    MSExcel.SetCellValue(187, 5, minVal);
                    MSExcel.SetMergeBorder(187, 5, 187, 6);

                    // The single-standard layout is a fixed four-row block, 184 to 187.
                    MSExcel.SetRangeValue(184, 7, 4, 3, MultiLanguage.GetText(20039));
                    MSExcel.SetMergeBorder(184, 7, 187, 9);

                    MSExcel.SetRangeValue(184, 10, 4, 2, info.PassOrFail);
                    MSExcel.SetMergeBorder(184, 10, 187, 11);
                }
            }
            #endregion
            #region 图片
            // Pictures are inserted only when exactly six paths are given; each path has a fixed
            // place in the template.
            if (lstImgPath != null && lstImgPath.Count == 6)
            {
                var tempPath = lstImgPath[0];
                MSExcel.InsertPicture(tempPath, 43, 3, 43, 8);

                tempPath = lstImgPath[1];
                var tempPath1 = lstImgPath[2];
                MSExcel.InsertPicture(tempPath, 111, 1, 133, 5);
                MSExcel.InsertPicture(tempPath1, 111, 6, 133, 11);

                tempPath = lstImgPath[3];
                MSExcel.InsertPicture(tempPath, 149, 3, 149, 8);

                tempPath = lstImgPath[4];
                MSExcel.InsertPicture(tempPath, 165, 3, 165, 8);

                tempPath = lstImgPath[5];
                MSExcel.InsertPicture(tempPath, 181, 3, 181, 8);
            }
            #endregion

            // Deletion runs from the lowest table upward, so the row numbers of the tables above
            // stay valid. With 3 groups, 7 rows go at 172, 156 and 140, then 42 rows from row 67.
            int groupCount = info.m_ExistGroupCount;
            int deleteCount = m_PcbGroupCount - groupCount;

            //删除空的行
            if (groupCount < m_PcbGroupCount)
            {
                MSExcel.DeleteRows(169 + groupCount, deleteCount);
                MSExcel.DeleteRows(153 + groupCount, deleteCount);
                MSExcel.DeleteRows(137 + groupCount, deleteCount);
                MSExcel.DeleteRows(49 + 6 * groupCount, deleteCount * 6);
            }

            MSExcel.Save(filePath, true);
            MSExcel.Close();
        }

        /// <summary>
        /// Returns a manifest resource name, not a file path: the .xlsx template when the target
        /// ends with the text for id 1062 (ignoring case), otherwise the .xls template.
        /// </summary>
        private string GetPcbTemplateFileName(string filePath)
        {
            var path = "Report.Source.Report.PcbReport.";

            if (filePath.EndsWith(MultiLanguage.GetText(1062), StringComparison.CurrentCultureIgnoreCase))
            {
                path += "ReportTemplate.xlsx";
            }
            else
            {
                path += "ReportTemplate.xls";
            }
            return path;
        }

        /// <summary>
        /// 保存应变组合
        /// </summary>
        private int SaveStressCompsition()
        {
            // Row 1 holds the combination number and date, row 2 the headers and the first field
            // of the first entry. Each entry is a comma-separated string that fills two rows from
            // row 3: the 1-based index merged in column 1, fields 1 to 4 in columns 2 and 3, and
            // field 6 merged in column 4. An entry with fewer than seven fields throws and the
            // method returns 1.
            try
            {
                var head1 = MultiLanguage.GetText(20017);
                var head2 = MultiLanguage.GetText(20018);
                var head3 = MultiLanguage.GetText(20019);
                var head4 = MultiLanguage.GetText(20020);

                MSOffice.MSExcel.Create();
                MSOffice.MSExcel.SetCellValue(1, 1, head1);
                MSOffice.MSExcel.SetCellValue(1, 2, m_UseSelParam.m_FroceComNo);
                MSOffice.MSExcel.SetCellValue(1, 3, head2);
                MSOffice.MSExcel.SetCellValue(1, 4, m_UseSelParam.m_ForceComDate);

                MSOffice.MSExcel.SetCellValue(2, 1, head3);
                MSOffice.MSExcel.SetCellValue(2, 2, head4);
                MSOffice.MSExcel.SetCellValue(2, 4, MultiLanguage.GetText(20021));

                var lstIDff = m_UseSelParam.lstForceCom;
                if (lstIDff != null && lstIDff.Count > 0)
                {
                    var strTemp = lstIDff[0].Split(',');
                    MSOffice.MSExcel.SetCellValue(2, 3, strTemp[0]);

                    int startLine = 3;
                    for (int i = 0; i < lstIDff.Count; i++)
                    {
                        var strTemp1 = lstIDff[i].Split(',');

                        // Entry i covers rows 3+2i and 4+2i, so entry 1 uses rows 5 and 6.
                        var mergeRow1 = startLine + i * 2;
                        var mergeRow2 = mergeRow1 + 1;
                        MSOffice.MSExcel.SetMergeRowValue(mergeRow1, mergeRow2, 1, i + 1);

                        MSOffice.MSExcel.SetCellValue(mergeRow1, 2, strTemp1[1]);
                        MSOffice.MSExcel.SetCellValue(mergeRow1, 3, strTemp1[2]);
                        MSOffice.MSExcel.SetCellValue(mergeRow2, 2, strTemp1[3]);
                        MSOffice.MSExcel.SetCellValue(mergeRow2, 3, strTemp1[4]);

                        MSOffice.MSExcel.SetMergeRowValue(mergeRow1, mergeRow2, 4, strTemp1[6]);
                    }
                }

                MSOffice.MSExcel.Format();
                MSOffice.MSExcel.Save(m_FileName, false);
            }
            catch
            {

                // Any failure returns 1; the finally block still closes the workbook.
                return 1;
            }
            finally
            {
                MSOffice.MSExcel.Close();
            }
            return 0;
        }

        /// <summary>
        /// Row 1 holds the titles. Each signal with a non-empty list gets one row per entry, with
        /// its name in column 1 (merged downward when it has several rows) and the entry's values
        /// from column 2. Signals with null or empty lists are skipped without a row. Example: a
        /// first signal with 3 entries fills rows 2 to 4, and the next one starts at row 5.
        /// </summary>
        private int Save518CommonStatValue(string fileName)
        {
            try
            {
                // Any old file at this path is removed before the new workbook is created.
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                var lstTitle = m_UseSelParam.lstColumnName;
                var dicStatValue = m_UseSelParam.dicValue;
                int currentLine = 1;

                MSExcel.Create();
                for (int j = 0; j < lstTitle.Count; j++)
                {
                    var title = lstTitle[j];

                    MSExcel.SetCellValue(currentLine, j + 1, title);
                }
                currentLine++;
                foreach (var sig in dicStatValue.Keys)
                {
                    var lstStatValue = dicStatValue[sig];
                    if (lstStatValue != null && lstStatValue.Count != 0)
                    {
                        var lineCount = lstStatValue.Count;
                        var sigTitle = sig.GetName();
                        if (lineCount == 1)
                        {
                            MSExcel.SetCellValue(currentLine, 1, sigTitle);
                        }
                        else
                        {
                            MSExcel.SetMergeRowValue(currentLine, currentLine + lineCount - 1, 1, sigTitle);
                        }

                        for (int i = 0; i < lstStatValue.Count; i++)
                        {
                            var lstStat = lstStatValue[i];
                            for (int j = 0; j < lstStat.Count; j++)
                            {
                                MSExcel.SetCellValue(currentLine + i, j + 2, lstStat[j]);
                            }
                        }

                        currentLine += lineCount;
                    }
                }

                MSExcel.Format();
                MSExcel.Save(fileName, false);

                return 0;
            }
            catch
            {
                return 1;
            }
            finally
            {
                MSExcel.Close();
            }

        }

        private int Save518TimeSerialAlarmValue()
        {
            // Needs an existing folder. It writes the common table as a file named by text id
            // 26420 inside it, then the per-trigger files. Returns 0 only when both steps return
            // 0, otherwise 1, so a cancel in the second step is reported as 1.
            if (!Directory.Exists(m_FileName))
            {
                return 1;
            }

            var comFilePath = Path.Combine(m_FileName, MultiLanguage.GetText(26420));
            var retComm = Save518CommonStatValue(comFilePath);

            var retTimeSerial = Save518TimeSerialAlarmValueBeforeAfterData(m_FileName);

            var retCode = 1;
            if (retComm == 0 && retTimeSerial == 0)
            {
                retCode = 0;
            }

            return retCode;
        }

        private int Save518TimeSerialAlarmValueBeforeAfterData(string folderPath)
        {
            try
            {
                // For each signal, creates a subfolder named after it. Each row's values are
                // treated as trigger times, and the first one whose before or after window is not
                // empty is written to "<trigger>.txt". Returns 4 on cancel and 1 on an exception.
                StartProcessBar();
                foreach (var sig in m_UseSelParam.dicValue.Keys)
                {
                    // The bar is reset for every signal, including ones that are skipped for
                    // having no rows.
                    ResetProcessBar();
                    var lstStatValue = m_UseSelParam.dicValue[sig];
                    if (lstStatValue == null || lstStatValue.Count == 0)
                    {
                        continue;
                    }

                    var sigName = sig.GetName();
                    var bigFolderPath = Path.Combine(folderPath, sigName);
                    if (!Directory.Exists(bigFolderPath))
                    {
                        Directory.CreateDirectory(bigFolderPath);
                    }
                    var rowCount = lstStatValue.Count;
                    int percent = 1;
                    for (int j = 0; j < rowCount; j++)
                    {
                        // Calls DisplayProcessBar with 10 at most once per row, when
                        // (j+1)/rowCount reaches the next multiple of 10%; with 5 rows every row
                        // crosses a step, and with 100 rows every tenth row does.
                        if ((j + 1) / (float)rowCount * 100 >= (percent * 10))
                        {
                            percent++;
                            DisplayProcessBar(10, sigName);
                        }

                        if (IsExportCanceled())
                        {
                            return 4;
                        }

                        var lstValue = lstStatValue[j];

                        foreach (var triggerTime in lstValue)
                        {
                            var time = triggerTime.ToFloat();
                            float[] preYData;
                            float[] preXData;
                            float[] lagYData;
                            float[] lagXData;
                            // The before and after windows are read around this trigger; both
                            // arrays come back empty when the signal has no data.
                            CalTrigBeforeAfterData(time, sig, out preYData, out preXData, out lagYData, out lagXData);
                            if (preYData.Length != 0 || lagYData.Length != 0)
                            {
                                // The file is named from the trigger text, so a repeated trigger
                                // in a later row replaces the earlier file.
                                var bigFilePath = Path.Combine(bigFolderPath, triggerTime + ".txt");
                                SaveTrigBeforeOrAfterData(preXData, preYData, bigFilePath, true);
                                SaveTrigBeforeOrAfterData(lagXData, lagYData, bigFilePath, false);

                                // Only the first trigger time in a row that produces data is
                                // written, so each row gives at most one file.
                                break;
                            }//有时同一行，同一个触发时间会存在多个，这时只取所有统计点共有的那个触发点文件
                        }
                    }
                    DisplayProcessBar(10, sigName);
                }
            }
            catch
            {
                return 1;
            }
            finally
            {
                MSExcel.Close();
            }
            return 0;
        }

        /// <summary>
        /// 触发时间之前为y轴前推时间内的数据，触发时间之后为y轴后的数据
        /// </summary>
        private void CalTrigBeforeAfterData(float xData, Signal m_Signal,
            out float[] lstYBeforeData, out float[] lstXBeforeData, out float[] lstYAfterData, out float[] lstXAfterData)
        {
            // Reads the whole series, then copies up to m_BeforeSecond seconds ending at the
            // trigger and up to m_AfterSecond seconds starting one sample after it. Sample indexes
            // are time × rate, truncated. Values from retXData go into the "Y" outputs and times
            // from retYData into the "X" outputs, so callers receive (times, values) in the X and
            // Y outputs. Both windows stay empty when the signal has no data.
            lstYBeforeData = new float[0];
            lstXBeforeData = new float[0];
            lstYAfterData = new float[0];
            lstXAfterData = new float[0];

            var nInstantIndex = m_UseSelParam.m_nInstantIndex;
            long dataCount = m_Signal.GetTotalDataCount();
            if (dataCount <= 0)
            {
                return;
            }

            float[] retXData = null;
            float[] retYData = null;

            var readCount = m_Signal.ReadSerialDataFromFile(nInstantIndex, 0, dataCount, ref retXData, ref retYData, true);
            if (readCount <= 0)
            {
                return;
            }

            var readLength = (long)retXData.Length;
            var sampleFreq = (float)m_Signal.GetSampleFreq();

            var tmpBeforeSeconds = m_UseSelParam.m_BeforeSecond;
            var tmpAfterSeconds = m_UseSelParam.m_AfterSecond;

            if (tmpBeforeSeconds > 0)
            {
                float startTime = 0;
                // The before window is clipped at 0: a trigger at 3 s with 5 s requested starts at
                // 0 and takes 3 s, which at 1000 Hz is points 0 to 2999.
                if (xData - tmpBeforeSeconds > 0)
                {
                    startTime = xData - tmpBeforeSeconds;
                }
                // Without clipping, a trigger at 10 s with 2 s requested at 1000 Hz copies points
                // 8000 to 9999.
                long startPoint = (long)(sampleFreq * startTime);

                float reqSeconds = 0;
                if (xData - tmpBeforeSeconds > 0)
                {
                    reqSeconds = tmpBeforeSeconds;
                }
                else
                {
                    reqSeconds = xData;
                }

                var requestCount = (long)(sampleFreq * reqSeconds);

                // The window is shortened when it would run past the end of the data that was
                // read.
                if (startPoint + requestCount > readLength)
                {
                    requestCount = readLength - startPoint;
                }

                lstYBeforeData = new float[requestCount];
                lstXBeforeData = new float[requestCount];

                Array.Copy(retXData, startPoint, lstYBeforeData, 0, requestCount);
                Array.Copy(retYData, startPoint, lstXBeforeData, 0, requestCount);
            }

            if (tmpAfterSeconds > 0)
            {
                // The after window starts one sample past the trigger index: a trigger at 10 s at
                // 1000 Hz starts at 10001, and 2 s requests 2000 points, 10001 to 12000.
                long startPoint = (long)(sampleFreq * xData) + 1;
                long requestCount = (long)(tmpAfterSeconds * sampleFreq);


                // Together the two checks leave min(request, readLength − start) points.
                long finalRequest = 0;
                if (startPoint + requestCount + 1 > readLength)
                {
                    finalRequest = readLength - startPoint + 1;
                }
                else
                {
                    finalRequest = requestCount;
                }
                if (startPoint + finalRequest > readLength)
                {
                    finalRequest = readLength - startPoint;
                }

                lstYAfterData = new float[finalRequest];
                lstXAfterData = new float[finalRequest];

                Array.Copy(retXData, startPoint, lstYAfterData, 0, finalRequest);
                Array.Copy(retYData, startPoint, lstXAfterData, 0, finalRequest);
            }
        }

        private void SaveTrigBeforeOrAfterData(float[] xData, float[] yData, string fileName, bool isBeforeData)
        {
            // Called twice per file: the before call deletes any old file and writes the header,
            // and the after call appends. Because the delete runs before the length check, an
            // empty before window still removes the old file, and the after call then appends to a
            // new file without a header.
            if (isBeforeData)
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }

            if (xData == null || yData == null || xData.Length != yData.Length || xData.Length == 0)
            {
                return;
            }

            var head0 = MultiLanguage.GetText(26421);                //时刻
            var head1 = MultiLanguage.GetText(26422);                //值
            // Each line is time, two tabs, value; the after call adds its lines to the same file
            // without a header.
            var format = "{0}\t\t{1}";
            StreamWriter file = null;
            try
            {
                file = new StreamWriter(fileName, true);

                if (isBeforeData)
                {
                    file.WriteLine(format, head0, head1);
                }

                for (int i = 0; i < xData.Length; i++)
                {
                    var xVal = xData[i];
                    var yVal = yData[i];
                    file.WriteLine(format, xVal, yVal);
                }
            }
            catch
            {
            }
            finally
            {
                if (file != null)
                {
                    file.Close();
                    file.Dispose();
                }
            }
        }

        private int SaveSignleRecord()
        {
            try
            {
                // Builds a Word document: a caption, a 3×4 info table with empty value cells, a
                // 4×4 table whose value cells hold the literal text "0.00", a channel table, then
                // the full-cycle and order pictures on separate pages. Returns 0, or 1 on any
                // exception; MSWord is disposed either way.
                MSWord.Create();
                MSWord.SetCaption(MultiLanguage.GetText(30801), 12);
                MSWord.MoveDown();

                string[,] strValue1 = new string[3, 4];
                strValue1[0, 0] = MultiLanguage.GetText(30819);
                strValue1[0, 1] = "";
                strValue1[0, 2] = MultiLanguage.GetText(30820);
                strValue1[0, 3] = "";
                strValue1[1, 0] = MultiLanguage.GetText(30821);
                strValue1[1, 1] = "";
                strValue1[1, 2] = MultiLanguage.GetText(30822);
                strValue1[1, 3] = "";
                strValue1[2, 0] = MultiLanguage.GetText(30823);
                strValue1[2, 1] = "";
                strValue1[2, 2] = MultiLanguage.GetText(30824);
                strValue1[2, 3] = "";

                MSWord.CreateAndFillTable(3, 4, strValue1, false);
                MSWord.MoveDown();

                MSWord.AddParagraph(MultiLanguage.GetText(30825), 12);
                MSWord.MoveDown();

                string[,] strValue2 = new string[4, 4];
                strValue2[0, 0] = MultiLanguage.GetText(30826);
                strValue2[0, 1] = MultiLanguage.GetText(30827);
                strValue2[0, 2] = MultiLanguage.GetText(30828);
                strValue2[0, 3] = MultiLanguage.GetText(30829);

                var strFormat = "0.00";
                strValue2[1, 0] = strFormat;
                strValue2[1, 1] = strFormat;
                strValue2[1, 2] = strFormat;
                strValue2[1, 3] = strFormat;

                strValue2[2, 0] = MultiLanguage.GetText(30830);
                strValue2[2, 1] = MultiLanguage.GetText(30831);
                strValue2[2, 2] = MultiLanguage.GetText(30832);
                strValue2[2, 3] = MultiLanguage.GetText(30833);

                strValue2[3, 0] = strFormat;
                strValue2[3, 1] = strFormat;
                strValue2[3, 2] = strFormat;
                strValue2[3, 3] = strFormat;

                MSWord.CreateAndFillTable(4, 4, strValue2, true);
                MSWord.MoveDown();

                MSWord.AddParagraph(MultiLanguage.GetText(30834), 12);
                MSWord.MoveDown();

                var lstCName = m_UseSelParam.m_lstChannelName;
                var lstUnit = m_UseSelParam.m_lstUnit;
                var lstFull = m_UseSelParam.m_lstFullCycleResult;
                var lstBode = m_UseSelParam.m_lstBodeResult;

                // The channel table has a header row plus one row per channel with 8 columns;
                // column 6 is left empty and column 7 takes the unit.
                var countChn = lstCName.Count;
                if (countChn >= 1)
                {
                    string[,] strValue3 = new string[countChn + 1, 8];
                    strValue3[0, 0] = MultiLanguage.GetText(30835);
                    strValue3[0, 1] = MultiLanguage.GetText(30836);
                    strValue3[0, 2] = MultiLanguage.GetText(30837);
                    strValue3[0, 3] = MultiLanguage.GetText(30838);
                    strValue3[0, 4] = MultiLanguage.GetText(30839);
                    strValue3[0, 5] = MultiLanguage.GetText(30840);
                    strValue3[0, 6] = MultiLanguage.GetText(30841);
                    strValue3[0, 7] = MultiLanguage.GetText(30842);

                    for (int i = 0; i < countChn; i++)
                    {
                        // Data rows start at 1 because row 0 holds the headers.
                        var tmpIndex = i + 1;
                        strValue3[tmpIndex, 0] = lstCName[i];
                        strValue3[tmpIndex, 1] = lstFull[i].m_TopValueDirect.ToString();
                        strValue3[tmpIndex, 2] = lstBode[i].m_FuZhiX1.ToString();
                        strValue3[tmpIndex, 3] = lstBode[i].m_XiangWeiX1.ToString();
                        strValue3[tmpIndex, 4] = lstFull[i].m_WorkPosition.ToString();
                        strValue3[tmpIndex, 5] = lstFull[i].m_JianXi.ToString();
                        strValue3[tmpIndex, 6] = "";
                        strValue3[tmpIndex, 7] = lstUnit[i];
                    }

                    MSWord.CreateAndFillTable(countChn + 1, 8, strValue3, true);
                }
                MSWord.StartNewPage();

                MSWord.AddParagraph(MultiLanguage.GetText(30843), 12);
                MSWord.MoveDown();
                InsertPictures(m_UseSelParam.m_lstFullCycleImage);
                MSWord.StartNewPage();

                MSWord.AddParagraph(MultiLanguage.GetText(30844), 12);
                MSWord.MoveDown();
                InsertPictures(m_UseSelParam.m_lstOrderImage);

                MSWord.Save(m_FileName);
            }
            catch
            {
                return 1;
            }
            finally
            {
                MSWord.Dispose();
            }
            return 0;
        }

        private int SaveSerialRecord()
        {
            try
            {
                // Same document frame as the single record, with the time span shown as a
                // paragraph and one feature row per result list.
                MSWord.Create();
                MSWord.SetCaption(MultiLanguage.GetText(30802), 12);
                MSWord.MoveDown();

                var beginTime = m_UseSelParam.m_UserStartTime;
                var endTime = m_UseSelParam.m_UserEndTime;
                var iRun = m_Project.GetActiveIRun();
                var dataCollect = (CDataCollect)iRun.GetSampleDataCollect();
                // Start and end seconds are converted to clock times by adding them to the active
                // run's first sample start; 08:00:00 plus 90 s gives 08:01:30.
                var runStartTime = dataCollect.GetStartSample(0);
                var runDT = DateTime.FromBinary(runStartTime);
                var realBeginTime = runDT.AddSeconds(beginTime);
                var realEndTime = runDT.AddSeconds(endTime);

                var strTimeSpan = string.Format(MultiLanguage.GetText(30847), realBeginTime.ToString(), realEndTime.ToString());


                string[,] strValue1 = new string[3, 4];
                strValue1[0, 0] = MultiLanguage.GetText(30819);
                strValue1[0, 1] = "";
                strValue1[0, 2] = MultiLanguage.GetText(30820);
                strValue1[0, 3] = "";
                strValue1[1, 0] = MultiLanguage.GetText(30821);
                strValue1[1, 1] = "";
                strValue1[1, 2] = MultiLanguage.GetText(30822);
                strValue1[1, 3] = "";
                strValue1[2, 0] = MultiLanguage.GetText(30823);
                strValue1[2, 1] = "";
                strValue1[2, 2] = "";
                strValue1[2, 3] = "";

                MSWord.CreateAndFillTable(3, 4, strValue1, false);
                MSWord.MoveDown();

                MSWord.AddParagraph(MultiLanguage.GetText(30824) + strTimeSpan, 12);
                MSWord.MoveDown();

                MSWord.AddParagraph(MultiLanguage.GetText(30848), 12);
                MSWord.MoveDown();

                var count = m_UseSelParam.m_lstSerialFeatureResult.Count;
                if (count > 0)
                {
                    // The table has count + 1 rows and 5 columns; a result list longer than 5
                    // throws and the export returns 1, while a shorter one leaves empty cells.
                    string[,] strValue3 = new string[count + 1, 5];
                    strValue3[0, 0] = MultiLanguage.GetText(30849);
                    strValue3[0, 1] = MultiLanguage.GetText(30850);
                    strValue3[0, 2] = MultiLanguage.GetText(30851);
                    strValue3[0, 3] = MultiLanguage.GetText(30852);
                    strValue3[0, 4] = MultiLanguage.GetText(30853);

                    for (int i = 0; i < m_UseSelParam.m_lstSerialFeatureResult.Count; i++)
                    {
                        var lstSerialResult = m_UseSelParam.m_lstSerialFeatureResult[i];
                        for (int j = 0; j < lstSerialResult.Count; j++)
                        {
                            strValue3[i + 1, j] = lstSerialResult[j];
                        }
                    }

                    MSWord.CreateAndFillTable(count + 1, 5, strValue3, true);
                }
                MSWord.StartNewPage();

                MSWord.AddParagraph(MultiLanguage.GetText(30854), 12);
                MSWord.MoveDown();
                InsertPictures(m_UseSelParam.m_lstSerialImage);

                MSWord.Save(m_FileName);
            }
            catch
            {
                return 1;
            }
            finally
            {
                MSWord.Dispose();
            }
            return 0;
        }

        private int SaveCycleRecord()
        {
            try
            {
                // Same header and time span as the serial report, then the cycle pictures, then
                // one table per record list, each on a new page except after the last.
                MSWord.Create();
                MSWord.SetCaption(MultiLanguage.GetText(30803), 12);
                MSWord.MoveDown();

                var beginTime = m_UseSelParam.m_UserStartTime;
                var endTime = m_UseSelParam.m_UserEndTime;
                var iRun = m_Project.GetActiveIRun();
                var dataCollect = (CDataCollect)iRun.GetSampleDataCollect();
                var runStartTime = dataCollect.GetStartSample(0);
                var runDT = DateTime.FromBinary(runStartTime);
                var realBeginTime = runDT.AddSeconds(beginTime);
                var realEndTime = runDT.AddSeconds(endTime);

                var strTimeSpan = string.Format(MultiLanguage.GetText(30847), realBeginTime.ToString(), realEndTime.ToString());


                string[,] strValue1 = new string[3, 4];
                strValue1[0, 0] = MultiLanguage.GetText(30819);
                strValue1[0, 1] = "";
                strValue1[0, 2] = MultiLanguage.GetText(30820);
                strValue1[0, 3] = "";
                strValue1[1, 0] = MultiLanguage.GetText(30821);
                strValue1[1, 1] = "";
                strValue1[1, 2] = MultiLanguage.GetText(30822);
                strValue1[1, 3] = "";
                strValue1[2, 0] = MultiLanguage.GetText(30823);
                strValue1[2, 1] = "";
                strValue1[2, 2] = "";
                strValue1[2, 3] = "";

                MSWord.CreateAndFillTable(3, 4, strValue1, false);
                MSWord.MoveDown();

                MSWord.AddParagraph(MultiLanguage.GetText(30824) + strTimeSpan, 12);
                MSWord.StartNewPage();

                MSWord.AddParagraph(MultiLanguage.GetText(30861), 12);
                MSWord.MoveDown();

                InsertPictures(m_UseSelParam.m_lstCycleImage);
                MSWord.StartNewPage();

                MSWord.AddParagraph(MultiLanguage.GetText(30862), 12);
                MSWord.MoveDown();


                for (int i = 0; i < m_UseSelParam.m_TableRecords.Count; i++) //如果超过6个通道，则会存在2个表格，注意
                {
                    var lst = m_UseSelParam.m_TableRecords[i];
                    if (lst == null || lst.Count == 0) continue;

                    // The column count comes from the first row of each table, so a shorter later
                    // row throws and the export returns 1.
                    var maxCol = lst[0].Count; //每个内部列表至少要有一个字符串
                    var maxRow = lst.Count;

                    string[,] strValue3 = new string[maxRow, maxCol];
                    for (int m = 0; m < maxRow; m++)
                    {
                        var strList = lst[m];
                        for (int n = 0; n < maxCol; n++)
                        {
                            strValue3[m, n] = strList[n];
                        }
                    }

                    MSWord.CreateAndFillTable(maxRow, maxCol, strValue3, true);
                    if (i != m_UseSelParam.m_TableRecords.Count - 1)
                    {
                        MSWord.StartNewPage();
                    }
                }

                MSWord.Save(m_FileName);
            }
            catch
            {
                return 1;
            }
            finally
            {
                MSWord.Dispose();
            }
            return 0;
        }

        private string GetTempImageFileName()
        {
            // Picks "temp.jpg" in the target's folder, or "temp.jpg2", "temp.jpg3" and so on when
            // taken; the index goes after the extension, and the first alternative is 2.
            var folder = Path.GetDirectoryName(m_FileName);
            var name = "temp.jpg";
            var retPath = Path.Combine(folder, name);
            int index = 1;

            while (File.Exists(retPath))
            {
                index++;
                retPath = Path.Combine(folder, name + index.ToString());
            }

            return retPath;
        }

        private void InsertPictures(List<Bitmap> lstBitmap)
        {
            // One temp path serves every bitmap: each is saved, added to the document and deleted,
            // so the name is free again for the next one. A page break goes between pictures but
            // not after the last.
            var path = GetTempImageFileName();
            for (int i = 0; i < lstBitmap.Count; i++)
            {
                var map = lstBitmap[i];

                map.Save(path);
                MSWord.AddPicture(path);
                if (i != lstBitmap.Count - 1)
                {
                    MSWord.StartNewPage();
                }

                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }

        private int SaveSensorCheckReport()
        {
            try
            {
                // Recreates the workbook from the sensor-check template, writes a fixed text at
                // row 1, column 27, inserts the picture at a fixed path over rows 12 to 20 and
                // columns 3 to 27, and saves.
                var fileName = m_FileName;
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                ObdeVio.Utility.CreateFileFromResource(GetType(), GetSenseorCheckTemplateFileName(fileName), fileName);
                MSExcel.Open(fileName);

                MSExcel.SetCellValue(1, 27, "测试");

                var picturePath = "D:\\pic.bmp";
                MSExcel.InsertPicture(picturePath, 12, 3, 20, 27);

                MSExcel.Save(fileName, true);
                return 0;
            }
            catch
            {
                return 1;
            }
            finally
            {
                MSExcel.Close();
            }
        }

        private string GetSenseorCheckTemplateFileName(string filePath)
        {
            var path = "Report.Source.Report.SensorReport.";

            if (filePath.EndsWith(MultiLanguage.GetText(1062), StringComparison.CurrentCultureIgnoreCase))
            {
                path += "SensorCheck.xlsx";
            }
            else
            {
                path += "SensorCheck.xls";
            }
            return path;
        }

        private int SaveRainFlowRecords()
        {
            try
            {
                // For each signal, reads the block at the current instant's yellow-line position.
                // When more than one point comes back, three columns are written: the midpoint of
                // neighbouring ydata values, the count from xdata, and that count's share of the
                // whole xdata sum in percent. The table has one row fewer than the read count
                // because each row uses a pair of neighbours. Example: count 5 out of a total of
                // 20 gives (0.25).Round(4) × 100 = 25.
                var instantIndex = m_UseSelParam.m_nInstantIndex;
                var blockYellowLine = m_UseSelParam.m_dbYellowLine;

                var lstSignal = m_UseSelParam.m_lstRainFlowSignal;

                foreach (var signal in lstSignal)
                {
                    float[] xdata = null;
                    float[] ydata = null;

                    var blockIndex = signal.GetBlockDataIndex(instantIndex, blockYellowLine);
                    var maxSize = signal.GetMaxScreenSize();

                    int retCnt = signal.ReadBlockDataFromFile(blockIndex, 0, maxSize, ref xdata, ref ydata);
                    if (retCnt > 1)
                    {
                        var columnName = new List<string>();
                        // The first column header depends on the signal type; the other two
                        // headers are fixed.
                        var columnHead = signal.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_REMAINSTRESS ? MultiLanguage.GetText(20028) : MultiLanguage.GetText(20027);
                        columnName.Add(columnHead); //应力值
                        columnName.Add(MultiLanguage.GetText(20029)); //频次
                        columnName.Add(MultiLanguage.GetText(20030)); //频率

                        var strTCol = new string[retCnt - 1];
                        var strPCol = new string[retCnt - 1];
                        var strPCol1 = new string[retCnt - 1];

                        var sum = xdata.Sum();
                        for (int i = 0; i < strTCol.Length; i++)
                        {
                            strTCol[i] = ((ydata[i] + ydata[i + 1]) / 2).ToString();
                            strPCol[i] = xdata[i].ToString();

                            strPCol1[i] = ((xdata[i] / sum).Round(4) * 100).ToString();
                        }

                        var lstData = new List<string[]>();
                        lstData.Add(strTCol);
                        lstData.Add(strPCol);
                        lstData.Add(strPCol1);

                        // Each signal gets its own workbook, named after it; GetFilePath adds -1,
                        // -2 … instead of overwriting.
                        var fileName = GetFilePath(m_FileName, signal.GetName(), MultiLanguage.GetText(20026));

                        SaveRainFlowRecords(fileName, columnName, lstData);
                    }
                }

                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        /// <summary>
        /// Writes the headers in row 1 and each array as a column from row 2, using the first
        /// array's length for all columns. Save failures are swallowed; the finally block formats
        /// and closes the workbook.
        /// </summary>
        private void SaveRainFlowRecords(string fileName, List<string> columnName, List<string[]> lstData)
        {
            try
            {
                MSExcel.Create();

                for (var i = 0; i < columnName.Count; i++)
                {
                    MSExcel.SetCellValue(1, i + 1, columnName[i]);
                }

                var dataLength = lstData[0].Length;
                var col = lstData.Count;
                for (int i = 0; i < col; i++)
                {
                    var temp = lstData[i];
                    for (int j = 0; j < dataLength; j++)
                    {
                        MSExcel.SetCellValue(j + 2, i + 1, temp[j]);
                    }
                }
                MSExcel.Save(fileName, true);
            }
            catch
            {

            }
            finally
            {
                MSExcel.Format();
                MSExcel.Close();
            }
        }

        private int SaveAllRunData()
        {
            try
            {
                // For each selected path, opens the run without adding it to the project, finds
                // its shaft-power signals, creates a folder named after the run, and exports
                // either all signals into one file or one file per signal, by OutPutType. Runs
                // opened here are closed afterwards. Returns 4 when cancelled, 1 on an exception
                // and 0 otherwise.
                var count = m_UseSelParam.m_lstRunPath.Count;

                this.StartProcessBar();
                var commonChart = m_UseSelParam.CommonChart;
                for (int i = 0; i < count; i++)
                {
                    if (IsExportCanceled())
                        break;

                    var path = m_UseSelParam.m_lstRunPath[i];

                    bool bIsExistRun = false;
                    var iRun = this.m_Project.OpenRunWithoutAddToProject(path, out bIsExistRun);

                    // A path that cannot be opened is skipped without a progress update.
                    if (iRun == null)
                    {
                        continue;
                    }

                    List<Signal> lstSignal = new List<Signal>();
                    List<int> typeInfo = new List<int>();
                    typeInfo.Add(SIGNAL_TYPE.SIGNAL_TYPE_SHAFTPOWER);
                    iRun.FindSignal(typeInfo, ref lstSignal, true);
                    if (lstSignal.Count == 0)
                    {
                        // Closed before skipping so a run opened only for this export does not
                        // stay open.
                        CloseRun(bIsExistRun, iRun);
                        continue;
                    }

                    var runName = iRun.GetShowName();
                    var folderPath = Path.Combine(m_FileName, runName);
                    if (!Directory.Exists(folderPath))
                    {
                        Directory.CreateDirectory(folderPath);
                    }

                    // Progress before and after each run: with 4 runs, index 1 shows 25 at its
                    // start and 50 at its end.
                    var percent = i * 100 / count;

                    DisplayProcessBar(percent, string.Format(MultiLanguage.GetText(20048), runName));

                    // With IsSaveInOneFile all signals go into one file per run; otherwise each
                    // signal gets its own file in the run's folder.
                    if (m_UseSelParam.IsSaveInOneFile)
                    {
                        var type = m_UseSelParam.OutPutType;
                        if (type == (int)DataOutputTypeEnum.EXCEL)
                        {
                            ExportToExcel(lstSignal, runName, folderPath); //主通道
                        }
                        else if (type == (int)DataOutputTypeEnum.TXT)
                        {
                            ExportToText(lstSignal, runName, folderPath); //主通道
                        }
                        else if (type == (int)DataOutputTypeEnum.WORD)
                        {
                            ExportToWord(commonChart, lstSignal, runName, folderPath); //主通道
                        }
                        else if (type == (int)DataOutputTypeEnum.MATLAB)
                        {
                            ExportToMatlab(lstSignal, runName, folderPath); //主通道
                        }
                    }
                    else
                    {
                        for (int j = 0; j < lstSignal.Count; j++)
                        {
                            if (IsExportCanceled())
                                break;

                            var signal = lstSignal[j];

                            switch (m_UseSelParam.OutPutType)
                            {
                                case (int)DataOutputTypeEnum.EXCEL:
                                    ExportToExcel(signal, runName, folderPath);
                                    break;
                                case (int)DataOutputTypeEnum.TXT:
                                    ExportToText(signal, runName, folderPath);
                                    break;
                                case (int)DataOutputTypeEnum.WORD:
                                    ExportToWord(commonChart, signal, runName, folderPath);
                                    break;
                                case (int)DataOutputTypeEnum.MATLAB:
                                    ExportToMatlab(signal, runName, folderPath);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    CloseRun(bIsExistRun, iRun);

                    percent = (i + 1) * 100 / count;

                    DisplayProcessBar(percent, runName);
                }
                this.CloseProcessBar();

                return IsExportCanceled() ? 4 : 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        private void ExportToExcel(Signal signal, string runName, string folderPath)
        {
            // Writes one series into an OpenXML workbook, 1,048,575 points per sheet plus a header
            // row, which fills Excel's 1,048,576-row sheet limit. Example: 2,500,000 points need 3
            // sheets holding 1,048,575, 1,048,575 and 402,850 points. With relative time the raw
            // time is written; otherwise GetValueTime's clock time is formatted with the signal's
            // X digits. Failures are swallowed and the workbook is closed.
            var xDigitals = Signal.GetXDigitalCount(signal);
            var timeFormat = GetTimeFormatString(xDigitals);
            var runStartTime = signal.GetStartSampleTime(0);

            var filePath = GetFilePath(folderPath, signal.GetName() + "-" + runName, MultiLanguage.GetText(20026));

            var dataCount = signal.GetTotalDataCount();
            var countPerFile = 1048575;
            int fileCount = (int)(dataCount / countPerFile);
            if (dataCount % countPerFile != 0) fileCount += 1;

            OpenXmlExcel excel = new OpenXmlExcel();
            excel.CreateExcel(filePath, fileCount);

            try
            {
                int startIndex = 0; //起始
                for (int i = 0; i < fileCount; i++)
                {
                    excel.SetSheetIndex(i + 1);
                    // Create Header
                    var excelRow = new ExcelRow();
                    AddExcelCell(1, 1, "Time", ref excelRow);
                    AddExcelCell(1, 2, signal.GetName(), ref excelRow);

                    var excelRowsSet = new ExcelRowsSet();
                    excelRowsSet.Add(excelRow);
                    excel.AddRow(excelRowsSet);

                    int tmpReadCount;
                    // The zero branch is never taken inside the loop, because zero points means
                    // zero sheets and the loop does not run.
                    if (fileCount == 0)
                    {
                        tmpReadCount = (int)dataCount;
                    }
                    else if (i == (fileCount - 1))
                    {
                        tmpReadCount = (int)(dataCount - (fileCount - 1) * countPerFile);
                    }
                    else
                    {
                        tmpReadCount = countPerFile;
                    }

                    float[] xdata = null;
                    float[] ydata = null;
                    signal.ReadSerialDataFromFile(0, startIndex, tmpReadCount, ref xdata, ref ydata, true);
                    if (xdata != null && ydata != null && xdata.Length > 0 && xdata.Length == ydata.Length)
                    {
                        var rowStart = 2;
                        var excelRowsSet1 = new ExcelRowsSet();
                        for (int j = 0; j < xdata.Length; j++)
                        {
                            object valX;
                            if (m_UseSelParam.m_IsRelativeTime)
                            {
                                valX = ydata[j];
                            }
                            else
                            {
                                int state;
                                valX = signal.GetValueTime(runStartTime, ydata[j], 0, out state).ToString(timeFormat);
                            }
                            object valY = xdata[j];
                            var excelRow1 = new ExcelRow();
                            AddExcelCell(rowStart + j, 1, valX, ref excelRow1);
                            AddExcelCell(rowStart + j, 2, valY, ref excelRow1);

                            excelRowsSet1.Add(excelRow1);
                        }
                        excel.AddRow(excelRowsSet1);
                    }
                    // The offset advances by the requested count, not by the number of points
                    // returned.
                    startIndex += tmpReadCount;
                }
            }
            catch
            {

            }
            finally
            {
                excel.Close();
            }
        }

        private void ExportToText(Signal signal, string runName, string folderPath)
        {
            // Writes one tab-separated text file, reading in chunks of DataCountEachTime; every
            // field, the last one included, is followed by a tab.
            var xDigitals = Signal.GetXDigitalCount(signal);
            var timeFormat = GetTimeFormatString(xDigitals);
            var runStartTime = signal.GetStartSampleTime(0);

            var filePath = GetFilePath(folderPath, signal.GetName() + "-" + runName, ".txt");

            var dataCount = signal.GetTotalDataCount();
            var countPerFile = DataCountEachTime;
            int fileCount = (int)(dataCount / countPerFile);
            if (dataCount % countPerFile != 0) fileCount += 1;

            var formatStr = "{0}\t";
            // The file is opened and its header written before the try block, so only errors
            // during the data reads are swallowed.
            StreamWriter file = new StreamWriter(filePath);
            file.Write(formatStr, "Time");
            file.Write(formatStr, signal.GetName());
            file.WriteLine("");

            try
            {
                int startIndex = 0; //起始

                for (int i = 0; i < fileCount; i++)
                {
                    int tmpReadCount;
                    if (fileCount == 0)
                    {
                        tmpReadCount = (int)dataCount;
                    }
                    else if (i == (fileCount - 1))
                    {
                        tmpReadCount = (int)(dataCount - (fileCount - 1) * DataCountEachTime);
                    }
                    else
                    {
                        tmpReadCount = DataCountEachTime;
                    }

                    float[] xdata = null;
                    float[] ydata = null;
                    signal.ReadSerialDataFromFile(0, startIndex, tmpReadCount, ref xdata, ref ydata, true);
                    if (xdata != null && ydata != null && xdata.Length > 0 && xdata.Length == ydata.Length)
                    {
                        for (int j = 0; j < xdata.Length; j++)
                        {
                            object valX;
                            if (m_UseSelParam.m_IsRelativeTime)
                            {
                                valX = ydata[j];
                            }
                            else
                            {
                                int state;
                                valX = signal.GetValueTime(runStartTime, ydata[j], 0, out state).ToString(timeFormat);
                            }
                            object valY = xdata[j];
                            file.Write(formatStr, valX.ToString());
                            file.Write(formatStr, valY.ToString());
                            file.WriteLine("");
                        }
                    }
                    startIndex += tmpReadCount;
                }
            }
            catch
            {

            }
            finally
            {
                file.Close();
                file.Dispose();
            }
        }

        private void ExportToWord(CommonChart commonChart, Signal signal, string runName, string folderPath)
        {
            // Draws the signal on the shared chart at 540×480 with the x range constrained to 0 to
            // total points / rate seconds (10000 points at 1000 Hz gives 10 s), sets the time axis
            // type and auto scale, saves the image to a temp file and places it under the signal
            // name in a new .docx.
            var type = m_UseSelParam.m_IsRelativeTime ? CAL_TYPE_X.CAL_TYPE_X_TIME_RELATIVELY : CAL_TYPE_X.CAL_TYPE_X_TIME_ABSOLUTE;
            var startTime = 0.0;
            var endTime = signal.GetTotalDataCount() / signal.GetSampleFreq();

            var imgFileName = GetTempImageFileName();

            commonChart.Width = 540;
            commonChart.Height = 480;

            commonChart.DelAllLine();
            commonChart.AddOrDelLine(signal, new CursorInfo() { cursortype = 0 }, false);
            ViewControl.ExtFun.SendCmd(commonChart.GetChat(), (int)CMD.DATACONSTRAIN, startTime, endTime);
            ViewControl.ExtFun.SendCmd(commonChart.GetChat(), (int)CMD.XAXISTYPE, type, null);
            ViewControl.ExtFun.SendCmd(commonChart.GetChat(), (int)CMD.MAGNIFYLINE, SCALE_TYPE.SCALE_TYPE_AUTO, null);

            // The image is saved before the document is created, so the temp file must be written
            // before MSWord.Create runs.
            commonChart.ExportImage.Save(imgFileName);

            var filePath = GetFilePath(folderPath, signal.GetName() + "-" + runName, ".docx");

            try
            {
                MSWord.Create();
                MSWord.AddParagraph(signal.GetName(), 12);
                MSWord.MoveDown();
                MSWord.AddPicture(imgFileName);
                File.Delete(imgFileName);
                MSWord.Save(filePath);
            }
            catch (Exception)
            {
            }
            finally
            {
                MSWord.Dispose();
            }
        }

        private void ExportToMatlab(Signal signal, string runName, string folderPath)
        {
            // Writes one MAT file: a double matrix sized total points × 1, four text entries with
            // count, line count, rate and start time, then every chunk appended in order. Complete
            // also runs after an exception, so the file is finished with whatever was added.
            var dataCount = signal.GetTotalDataCount();
            var countPerFile = DataCountEachTime;
            int fileCount = (int)(dataCount / countPerFile);
            if (dataCount % countPerFile != 0) fileCount += 1;

            MatWriter matwriter = null;
            try
            {
                var fileName = GetFilePath(folderPath, signal.GetName() + "-" + runName, ".mat");
                matwriter = new MatWriter(fileName, (int)dataCount, 1, MatArrayType.mxDOUBLE_CLASS);

                MatChar data1 = new MatChar("DataCount", dataCount.ToString());
                MatChar data2 = new MatChar("LineCount", "1");
                MatChar data3 = new MatChar("SampleFrequency", signal.GetSampleFreq().ToString());
                MatChar data4 = new MatChar("SampleStartTime", DateTime.FromBinary(signal.GetStartSampleTime(0)).ToString());
                matwriter.AddChar(data1);
                matwriter.AddChar(data2);
                matwriter.AddChar(data3);
                matwriter.AddChar(data4);

                int startIndex = 0; //起始
                for (int i = 0; i < fileCount; i++)
                {
                    int tmpReadCount;

                    if (fileCount == 0)
                    {
                        tmpReadCount = (int)dataCount;
                    }
                    else if (i == (fileCount - 1))
                    {
                        tmpReadCount = (int)(dataCount - (fileCount - 1) * DataCountEachTime);
                    }
                    else
                    {
                        tmpReadCount = DataCountEachTime;
                    }

                    double[] xdata = null;
                    double[] ydata = null;
                    signal.ReadSerialDataFromFile(0, startIndex, tmpReadCount, ref xdata, ref ydata, true);
                    if (xdata != null && xdata.Length > 0)
                    {
                        matwriter.Add(xdata.Length, xdata);
                    }
                    startIndex += tmpReadCount;
                }
                matwriter.Complete();
            }
            catch (Exception)
            {
                if (matwriter != null)
                {
                    matwriter.Complete();
                }
            }
        }

        private void ExportToExcel(List<Signal> lstSignal, string runName, string folderPath)
        {
            // Writes one workbook per run with a time column and one column per signal, split into
            // sheets of 1,048,575 rows. Each sheet is read in chunks of DataCountEachTime / signal
            // count, so one chunk over all signals holds about 2^20 values. Example: 4 signals
            // read 262,144 points per signal at a time, and a full sheet takes four reads, 3 ×
            // 262,144 + 262,143.
            var xDigitals = Signal.GetXDigitalCount(lstSignal[0]);
            var timeFormat = GetTimeFormatString(xDigitals);
            var runStartTime = lstSignal[0].GetStartSampleTime(0);

            var filePath = GetFilePath(folderPath, runName, MultiLanguage.GetText(20026));

            var countPerMeg = DataCountEachTime / lstSignal.Count;
            var dataCount = lstSignal[0].GetTotalDataCount();
            var countPerFile = 1048575;
            int fileCount = (int)(dataCount / countPerFile);
            if (dataCount % countPerFile != 0) fileCount += 1;

            OpenXmlExcel excel = new OpenXmlExcel();
            excel.CreateExcel(filePath, fileCount);

            int startIndex = 0; //起始
            for (int i = 0; i < fileCount; i++)
            {
                if (IsExportCanceled())
                    break;

                excel.SetSheetIndex(i + 1);

                // Create Header
                var excelRow = new ExcelRow();
                AddExcelCell(1, 1, "Time", ref excelRow);

                for (int j = 0; j < lstSignal.Count; j++)
                {
                    AddExcelCell(1, j + 2, lstSignal[j].GetName(), ref excelRow);
                }

                var excelRowsSet = new ExcelRowsSet();
                excelRowsSet.Add(excelRow);
                excel.AddRow(excelRowsSet);

                int tmpDataCount;
                // A single sheet takes the whole count; otherwise the last sheet takes what is
                // left after the full ones.
                if (fileCount == 1)
                {
                    tmpDataCount = (int)dataCount;
                }
                else if (i == (fileCount - 1))
                {
                    tmpDataCount = (int)(dataCount - (fileCount - 1) * countPerFile);
                }
                else
                {
                    tmpDataCount = countPerFile;
                }

                // Ceiling division: 1,048,575 / 262,144 leaves a remainder, so the sheet takes 4
                // reads.
                int tmpReadTimes = tmpDataCount / countPerMeg;
                if ((tmpDataCount % countPerMeg) != 0) tmpReadTimes += 1;

                int rowStartX = 2;

                for (int j = 0; j < tmpReadTimes; j++)
                {
                    int tmpRead;
                    if (tmpReadTimes == 1)
                    {
                        tmpRead = tmpDataCount;
                    }
                    else if (j == (tmpReadTimes - 1))
                    {
                        tmpRead = tmpDataCount - (tmpReadTimes - 1) * countPerMeg;
                    }
                    else
                    {
                        tmpRead = countPerMeg;
                    }

                    // Each entry pairs a signal's returned count with its value array, kept in
                    // signal order so column l+2 belongs to signal l.
                    var lstRealCount = new List<Tuple<int, float[]>>();
                    float[] lstPositiveX = null;
                    int maxRealCount = 0;
                    for (int k = 0; k < lstSignal.Count; k++)
                    {
                        var signal = lstSignal[k];

                        float[] xdata = null;
                        float[] ydata = null;
                        var realReadCount = signal.ReadSerialDataFromFile(0, startIndex, tmpRead, ref xdata, ref ydata, true);
                        lstRealCount.Add(new Tuple<int, float[]>((int)realReadCount, xdata));
                        if (realReadCount > maxRealCount)
                        {
                            maxRealCount = (int)realReadCount;
                            // The longest read supplies the time column; on a tie the earlier
                            // signal keeps it.
                            lstPositiveX = ydata;
                        }
                    }

                    var excelRowsSet1 = new ExcelRowsSet();
                    // Rows run to the longest read; a shorter signal's missing cells are written
                    // as empty strings.
                    for (int k = 0; k < maxRealCount; k++)
                    {
                        if (IsExportCanceled())
                            break;

                        var excelRow1 = new ExcelRow();

                        object time;
                        if (lstPositiveX != null && lstPositiveX.Length > k)
                        {
                            if (m_UseSelParam.m_IsRelativeTime)
                            {
                                time = lstPositiveX[k];
                            }
                            else
                            {
                                int sate;
                                time = lstSignal[0].GetValueTime(runStartTime, lstPositiveX[k], 0, out sate).ToString(timeFormat);
                            }
                        }
                        else
                        {
                            time = "";
                        }
                        AddExcelCell(rowStartX, 1, time, ref excelRow1);

                        for (int l = 0; l < lstRealCount.Count; l++)
                        {
                            var realCount = lstRealCount[l];

                            object val;
                            if (realCount.Item2 != null && realCount.Item2.Length > k)
                            {
                                val = realCount.Item2[k];
                            }
                            else
                            {
                                val = "";
                            }
                            AddExcelCell(rowStartX, l + 2, val, ref excelRow1);
                        }

                        excelRowsSet1.Add(excelRow1);
                        // The row counter continues across chunks so rows stay consecutive; it
                        // restarts at 2 on each new sheet.
                        rowStartX += 1;
                    }

                    // A cancel during the row loop drops this chunk's partial rows; the loop then
                    // ends and the workbook is still closed.
                    if (IsExportCanceled())
                        break;

                    excel.AddRow(excelRowsSet1);
                    startIndex += tmpRead;
                }

            }
            excel.Close();
        }

        private void ExportToText(List<Signal> lstSignal, string runName, string folderPath)
        {
            // Writes one tab-separated file per run with a time column and one column per signal,
            // read in chunks of DataCountEachTime / signal count. Example: 3 signals read 349,525
            // points each, so 1,000,000 points take three reads of 349,525, 349,525 and 300,950.
            // Missing values of shorter signals are written as empty fields.
            var xDigitals = Signal.GetXDigitalCount(lstSignal[0]);
            var timeFormat = GetTimeFormatString(xDigitals);
            var runStartTime = lstSignal[0].GetStartSampleTime(0);

            var filePath = GetFilePath(folderPath, runName, ".txt");

            var countPerMeg = DataCountEachTime / lstSignal.Count;
            var dataCount = lstSignal[0].GetTotalDataCount();
            int fileCount = (int)(dataCount / countPerMeg);
            if (dataCount % countPerMeg != 0) fileCount += 1;
            var formatStr = "{0}\t";
            StreamWriter file = new StreamWriter(filePath);
            file.Write(formatStr, "Time");
            for (int j = 0; j < lstSignal.Count; j++)
            {
                file.Write(formatStr, lstSignal[j].GetName());
            }
            file.WriteLine("");

            int startIndex = 0; //起始
            for (int i = 0; i < fileCount; i++)
            {
                if (IsExportCanceled())
                    break;

                int tmpRead;
                if (fileCount == 1)
                {
                    tmpRead = (int)dataCount;
                }
                else if (i == (fileCount - 1))
                {
                    tmpRead = (int)(dataCount - (fileCount - 1) * countPerMeg);
                }
                else
                {
                    tmpRead = countPerMeg;
                }

                var lstRealCount = new List<Tuple<int, float[]>>();
                float[] lstPositiveX = null;
                int maxRealCount = 0;
                for (int k = 0; k < lstSignal.Count; k++)
                {
                    var signal = lstSignal[k];

                    float[] xdata = null;
                    float[] ydata = null;
                    var realReadCount = signal.ReadSerialDataFromFile(0, startIndex, tmpRead, ref xdata, ref ydata, true);
                    lstRealCount.Add(new Tuple<int, float[]>((int)realReadCount, xdata));
                    if (realReadCount > maxRealCount)
                    {
                        maxRealCount = (int)realReadCount;
                        // The time column comes from the longest read of each chunk, as in the
                        // Excel export.
                        lstPositiveX = ydata; //Y轴值还是拿X的，两个轴是保持一样长度的
                    }
                }

                for (int k = 0; k < maxRealCount; k++)
                {
                    if (IsExportCanceled())
                        break;
                    object time;
                    if (lstPositiveX != null && lstPositiveX.Length > k)
                    {
                        if (m_UseSelParam.m_IsRelativeTime)
                        {
                            time = lstPositiveX[k];
                        }
                        else
                        {
                            int sate;
                            time = lstSignal[0].GetValueTime(runStartTime, lstPositiveX[k], 0, out sate).ToString(timeFormat);
                        }
                    }
                    else
                    {
                        time = "";
                    }
                    file.Write(formatStr, time.ToString());

                    for (int l = 0; l < lstRealCount.Count; l++)
                    {
                        var realCount = lstRealCount[l];

                        object val;
                        if (realCount.Item2 != null && realCount.Item2.Length > k)
                        {
                            val = realCount.Item2[k];
                        }
                        else
                        {
                            val = "";
                        }

                        file.Write(formatStr, val.ToString());
                    }

                    file.WriteLine(); //多个通道写一行后换行
                }
                if (IsExportCanceled())
                    break;

                startIndex += tmpRead;
            }
            // Closed after the loop, so a cancelled export still leaves the rows written so far.
            file.Close();
            file.Dispose();
        }

        private void ExportToWord(CommonChart commonChart, List<Signal> lstSignal, string runName, string folderPath)
        {
            // Writes one .docx per run with each signal's chart on its own page; the chart is
            // redrawn for every signal the same way as in the single-signal export.
            var filePath = GetFilePath(folderPath, runName, ".docx");

            try
            {
                MSWord.Create();

                for (int i = 0; i < lstSignal.Count; i++)
                {
                    if (IsExportCanceled())
                        break;

                    var signal = lstSignal[i];
                    var type = m_UseSelParam.m_IsRelativeTime ? CAL_TYPE_X.CAL_TYPE_X_TIME_RELATIVELY : CAL_TYPE_X.CAL_TYPE_X_TIME_ABSOLUTE;
                    var startTime = 0.0;
                    var endTime = signal.GetTotalDataCount() / signal.GetSampleFreq();

                    var imgFileName = GetTempImageFileName();

                    commonChart.Width = 540;
                    commonChart.Height = 480;

                    commonChart.DelAllLine();
                    commonChart.AddOrDelLine(signal, new CursorInfo() { cursortype = 0 }, false);
                    ViewControl.ExtFun.SendCmd(commonChart.GetChat(), (int)CMD.DATACONSTRAIN, startTime, endTime);
                    ViewControl.ExtFun.SendCmd(commonChart.GetChat(), (int)CMD.XAXISTYPE, type, null);
                    ViewControl.ExtFun.SendCmd(commonChart.GetChat(), (int)CMD.MAGNIFYLINE, SCALE_TYPE.SCALE_TYPE_AUTO, null);

                    commonChart.ExportImage.Save(imgFileName);

                    MSWord.AddParagraph(signal.GetName(), 12);
                    MSWord.MoveDown();
                    MSWord.AddPicture(imgFileName);
                    // Each temp image is deleted right after insertion, so GetTempImageFileName
                    // can hand out the same name again.
                    File.Delete(imgFileName);

                    if (i != lstSignal.Count - 1)
                    {
                        MSWord.StartNewPage();
                    }
                }
                MSWord.Save(filePath);
            }
            catch
            {

            }
            finally
            {
                MSWord.Dispose();
            }
        }

        private void ExportToMatlab(List<Signal> lstSignal, string runName, string folderPath)
        {
            // Writes one MAT file per run sized to the first signal's count × signal count, then
            // writes each signal in full before the next.
            var dataCount = lstSignal[0].GetTotalDataCount();
            var countPerFile = DataCountEachTime;
            int fileCount = (int)(dataCount / countPerFile);
            if (dataCount % countPerFile != 0) fileCount += 1;

            MatWriter matwriter = null;
            try
            {
                var fileName = GetFilePath(folderPath, runName, ".mat");
                matwriter = new MatWriter(fileName, (int)dataCount, lstSignal.Count, MatArrayType.mxDOUBLE_CLASS);

                MatChar data1 = new MatChar("DataCount", dataCount.ToString());
                MatChar data2 = new MatChar("LineCount", lstSignal.Count.ToString());
                MatChar data3 = new MatChar("SampleFrequency", lstSignal[0].GetSampleFreq().ToString());
                MatChar data4 = new MatChar("SampleStartTime", DateTime.FromBinary(lstSignal[0].GetStartSampleTime(0)).ToString());
                matwriter.AddChar(data1);
                matwriter.AddChar(data2);
                matwriter.AddChar(data3);
                matwriter.AddChar(data4);

                for (int k = 0; k < lstSignal.Count; k++)
                {
                    int startIndex = 0;
                    int realCount = 0;
                    for (int i = 0; i < fileCount; i++)
                    {
                        int tmpReadCount;

                        if (fileCount == 0)
                        {
                            tmpReadCount = (int)dataCount;
                        }
                        else if (i == (fileCount - 1))
                        {
                            tmpReadCount = (int)(dataCount - (fileCount - 1) * DataCountEachTime);
                        }
                        else
                        {
                            tmpReadCount = DataCountEachTime;
                        }

                        double[] xdata = null;
                        double[] ydata = null;
                        lstSignal[k].ReadSerialDataFromFile(0, startIndex, tmpReadCount, ref xdata, ref ydata, true);
                        if (xdata != null && xdata.Length > 0)
                        {
                            realCount += xdata.Length;
                            matwriter.Add(xdata.Length, xdata);
                        }

                        // After a signal's last read, zeros are added up to the first signal's
                        // count: 990 values against a count of 1000 add 10 zeros, so every signal
                        // fills the same length.
                        if (i == fileCount - 1) //若DLL存在问题，会导致不足datacount，需要补足
                        {
                            var lackCount = (int)dataCount - realCount;
                            if (lackCount > 0)
                            {
                                double[] temp = new double[lackCount];
                                matwriter.Add(temp.Length, temp);
                            }
                        }

                        startIndex += tmpReadCount;
                    }
                }
                matwriter.Complete();
            }
            catch
            {
                if (matwriter != null)
                {
                    matwriter.Complete();
                }
            }
        }

        /// <summary>
        /// Closes the run only when it was not already open in the project before this export
        /// opened it.
        /// </summary>
        private static void CloseRun(bool isExist, IRun iRun)
        {
            if (!isExist && iRun != null)
                iRun.CloseRun();
        }

        private string GetLorravioDate(DateTime dt, string split = "-")
        {
            // Joins day, month abbreviation and year with split, with no leading zero on the day:
            // day 5 of month 3 with "-" gives "5-Mar-" followed by the year.
            string retStr = dt.Day + split;
            switch (dt.Month)
            {
                case 1:
                    retStr += "Jan";
                    break;
                case 2:
                    retStr += "Feb";
                    break;
                case 3:
                    retStr += "Mar";
                    break;
                case 4:
                    retStr += "Apr";
                    break;
                case 5:
                    retStr += "May";
                    break;
                case 6:
                    retStr += "Jun";
                    break;
                case 7:
                    retStr += "Jul";
                    break;
                case 8:
                    retStr += "Aug";
                    break;
                case 9:
                    retStr += "Sep";
                    break;
                case 10:
                    retStr += "Oct";
                    break;
                case 11:
                    retStr += "Nov";
                    break;
                case 12:
                    retStr += "Dec";
                    break;
                default:
                    break;
            }

            retStr += split + dt.Year;

            return retStr;
        }

        private string GetLorravioTime(DateTime dt)
        {
            // "HH" is the 24-hour clock, so 13:05 and 01:05 stay distinct.
            return dt.ToString("HH:mm:ss");
        }

        private int SaveLorravioSoft()
        {
            // Writes up to three workbooks chosen by the m_IsTable, m_IsHistogram and m_IsGraph
            // flags, each only if no cancel has been seen yet. Always returns 0, because each
            // writer swallows its own exceptions.
            var lorravioParam = m_UseSelParam.m_LorravioParam as LorravioParam;
            this.StartProcessBar();

            if (lorravioParam.m_IsTable && !IsExportCanceled())
            {
                DisplayProcessBar(0, MultiLanguage.GetText(33306));
                SaveLorravioTable(lorravioParam);
            }
            if (lorravioParam.m_IsHistogram && !IsExportCanceled())
            {
                DisplayProcessBar(0, MultiLanguage.GetText(33307));
                SaveLorravioHistogramOrGraph(lorravioParam, 33270, true);
            }
            if (lorravioParam.m_IsGraph && !IsExportCanceled())
            {
                DisplayProcessBar(0, MultiLanguage.GetText(33308));
                SaveLorravioHistogramOrGraph(lorravioParam, 33271, false);
            }

            this.CloseProcessBar();
            return 0;
        }

        private void SaveLorravioTable(LorravioParam lorravioParam)
        {
            // Writes the daily table: the logo over rows 2 to 9, info rows 10 to 12, headers on
            // rows 13 to 15, then per day a date row in column 4 followed by one row per reading.
            // Each reading row holds its time, a value/frequency pair per signal from column 2 and
            // the combined maximum in column 8. Example: a first day with 3 readings puts the date
            // on row 16 and the readings on rows 17 to 19.
            var filePath = GetFilePath(m_FileName, MultiLanguage.GetText(33269), MultiLanguage.GetText(20026));

            try
            {
                var maxPPV = lorravioParam.GetMaxPVSValue();
                MSExcel.Create();
                MSExcel.InsertPicture(lorravioParam.m_LogoPath, 2, 6, LorravioPictureRowCount + 2, 8);



                int i = LorravioPictureRowCount + 3;
                MSExcel.SetMergeCellValue(1, TableMiddleIndex[0], TableMiddleIndex[1], MultiLanguage.GetText(33278));
                MSExcel.SetCellValue(i, 1, MultiLanguage.GetText(33279));
                MSExcel.SetMergeCellValue(i, 2, 3, lorravioParam.m_ReportNo);
                MSExcel.SetMergeCellValue(i, 4, 5, MultiLanguage.GetText(33282));
                MSExcel.SetMergeCellValue(i, 6, 8, GetLorravioTime(maxPPV.m_Time));
                i++;
                MSExcel.SetCellValue(i, 1, MultiLanguage.GetText(33280));
                MSExcel.SetMergeCellValue(i, 2, 3, lorravioParam.m_Location);
                MSExcel.SetMergeCellValue(i, 4, 5, MultiLanguage.GetText(33283));
                MSExcel.SetMergeCellValue(i, 6, 8, GetLorravioDate(maxPPV.m_Time, "-"));
                i++;
                MSExcel.SetCellValue(i, 1, MultiLanguage.GetText(33281));
                var startTime = lorravioParam.m_StartTime;
                var endTime = lorravioParam.m_EndTime;
                MSExcel.SetMergeCellValue(i, 2, 3, GetLorravioDate(startTime, "/") + "~" + GetLorravioDate(endTime, "/"));
                MSExcel.SetMergeCellValue(i, 4, 5, MultiLanguage.GetText(33284));
                MSExcel.SetMergeCellValue(i, 6, 8, maxPPV.m_Value.ToString() + " " + MultiLanguage.GetText(33293));
                i++;
                MSExcel.SetMergeRowValue(i, i + 2, 1, MultiLanguage.GetText(33285));
                MSExcel.SetMergeCellValue(i, 2, 3, MultiLanguage.GetText(33286));
                MSExcel.SetMergeCellValue(i, 4, 5, MultiLanguage.GetText(33287));
                MSExcel.SetMergeCellValue(i, 6, 7, MultiLanguage.GetText(33288));
                MSExcel.SetCellValue(i, 8, MultiLanguage.GetText(33289));

                i++;
                MSExcel.SetCellValue(i, 2, MultiLanguage.GetText(33290));
                MSExcel.SetCellValue(i, 3, MultiLanguage.GetText(33291));
                MSExcel.SetCellValue(i, 4, MultiLanguage.GetText(33290));
                MSExcel.SetCellValue(i, 5, MultiLanguage.GetText(33291));
                MSExcel.SetCellValue(i, 6, MultiLanguage.GetText(33290));
                MSExcel.SetCellValue(i, 7, MultiLanguage.GetText(33291));
                MSExcel.SetCellValue(i, 8, MultiLanguage.GetText(33292));

                i++;
                //PPV值
                MSExcel.SetCellValue(i, 2, MultiLanguage.GetText(33293));
                MSExcel.SetCellValue(i, 3, MultiLanguage.GetText(33294));
                MSExcel.SetCellValue(i, 4, MultiLanguage.GetText(33293));
                MSExcel.SetCellValue(i, 5, MultiLanguage.GetText(33294));
                MSExcel.SetCellValue(i, 6, MultiLanguage.GetText(33293));
                MSExcel.SetCellValue(i, 7, MultiLanguage.GetText(33294));
                MSExcel.SetCellValue(i, 8, MultiLanguage.GetText(33293));

                // Days are split from the first signal's results; index counts readings across all
                // days so the same position reads every signal's result list and lstMaxPVS.
                var every = GetEveryDayValue(lorravioParam.WpfSignals[0].GetResult());
                var listSignal = lorravioParam.WpfSignals;
                var lstMaxPVS = lorravioParam.GetAllPVSValue();
                i++;
                var index = 0;
                for (int j = 0; j < every.Count; j++)
                {
                    var value = every[j];

                    if (value.Count != 0)
                    {
                        var date = GetLorravioDate(value[0].m_Time, "-");
                        MSExcel.SetCellValue(i, TableMiddleIndex[0], date);
                        i++;

                        for (int k = 0; k < value.Count; k++)
                        {
                            var currentIndex = index + k;

                            MSExcel.SetCellValue(i, 1, GetLorravioTime(value[k].m_Time));

                            var col = 2;
                            // Pairs occupy columns 2–3, 4–5 and 6–7, with the combined maximum
                            // fixed in column 8.
                            for (int m = 0; m < listSignal.Count; m++)
                            {
                                MSExcel.SetCellValue(i, col, listSignal[m].GetResult()[currentIndex].m_Value.ToString());
                                MSExcel.SetCellValue(i, col + 1, GetLorravioFreq(listSignal[m].GetResult()[currentIndex].m_Freq));
                                col += 2;
                            }
                            MSExcel.SetCellValue(i, 8, lstMaxPVS[currentIndex].m_Value.ToString());

                            i++;
                        }
                        index += value.Count;
                    }
                }

                MSExcel.Save(filePath, true);
            }
            catch { }
            finally
            {
                MSExcel.Format();
                MSExcel.Close();
            }
        }

        /// <summary>
        /// Frequencies below 1 show "&lt;1" and above 100 show "&gt;100"; 1 and 100 themselves are
        /// printed as numbers.
        /// </summary>
        private string GetLorravioFreq(float freq)
        {
            string ret;
            if (freq < 1)
            {
                ret = "<1";
            }
            else if (freq > 100)
            {
                ret = ">100";
            }
            else
            {
                ret = freq.ToString();
            }
            return ret;
        }

        private List<List<PPVValue>> GetEveryDayValue(List<PPVValue> lstValue)
        {
            // Groups consecutive readings by day of month: a change of day starts a new group.
            // Only Day is compared, so two adjacent readings on the same day number of different
            // months stay in one group. List.Contains compares references here, so the last group
            // is added whenever it is non-empty.
            List<List<PPVValue>> retList = new List<List<PPVValue>>();
            if (lstValue != null && lstValue.Count > 0)
            {
                var date = lstValue[0].m_Time;
                var day = date.Day;
                List<PPVValue> dayTemp = new List<PPVValue>();
                for (int i = 0; i < lstValue.Count; i++)
                {
                    var distime = lstValue[i];
                    if (distime.m_Time.Day == day)
                    {
                        dayTemp.Add(distime);
                    }
                    else
                    {
                        retList.Add(dayTemp);
                        dayTemp = new List<PPVValue>();
                        dayTemp.Add(distime);
                        day = distime.m_Time.Day;
                    }
                }
                if (!retList.Contains(dayTemp) && dayTemp.Count > 0)
                {
                    retList.Add(dayTemp);
                }
                
            }
            return retList;
        }


        private void SaveLorravioHistogramOrGraph(LorravioParam lorravioParam, int id, bool isHitogram)
        {
            // Writes the summary workbook. The rows run: info 10–12, general info 14–18, the
            // per-direction table 20–25, the overall maximum on 26, the scatter picture 28–47, and
            // the histogram or graph picture 50–69. isHitogram chooses which second picture is
            // inserted.
            var filePath = GetFilePath(m_FileName, MultiLanguage.GetText(id), MultiLanguage.GetText(20026));
            try
            {
                MSExcel.Create();

                MSExcel.InsertPicture(lorravioParam.m_LogoPath, 2, 6, LorravioPictureRowCount + 2, 8);

                MSExcel.SetMergeCellValue(1, TableMiddleIndex[0], TableMiddleIndex[1], MultiLanguage.GetText(33278));

                int i = LorravioPictureRowCount + 3;
                MSExcel.SetMergeCellValue(i, 1, 4, MultiLanguage.GetText(33298));
                MSExcel.SetMergeCellValue(i, 5, 8, lorravioParam.m_StartTime.ToString());
                i++;
                MSExcel.SetMergeCellValue(i, 1, 4, MultiLanguage.GetText(33299));
                MSExcel.SetMergeCellValue(i, 5, 8, lorravioParam.m_EndTime.ToString());
                i++;
                MSExcel.SetMergeCellValue(i, 1, 4, MultiLanguage.GetText(33300));
                MSExcel.SetMergeCellValue(i, 5, 8, lorravioParam.WpfSignals[0].GetResult().Count);

                i += 2;
                MSExcel.SetMergeCellValue(i, 1, 4, MultiLanguage.GetText(33301));
                i++;
                MSExcel.SetCellValue(i, 1, MultiLanguage.GetText(33253));
                MSExcel.SetMergeCellValue(i, 2, 4, lorravioParam.m_Location);
                i++;
                MSExcel.SetCellValue(i, 1, MultiLanguage.GetText(33254));
                MSExcel.SetMergeCellValue(i, 2, 4, lorravioParam.m_Client);
                i++;
                MSExcel.SetCellValue(i, 1, MultiLanguage.GetText(33255));
                MSExcel.SetMergeCellValue(i, 2, 4, lorravioParam.m_UserName);
                i++;
                MSExcel.SetCellValue(i, 1, MultiLanguage.GetText(33256));
                MSExcel.SetMergeCellValue(i, 2, 4, lorravioParam.m_General);
                i += 2;

                MSExcel.SetCellValue(i + 1, 1, MultiLanguage.GetText(33302));
                MSExcel.SetCellValue(i + 2, 1, MultiLanguage.GetText(33303));
                MSExcel.SetCellValue(i + 3, 1, MultiLanguage.GetText(33304));
                MSExcel.SetCellValue(i + 4, 1, MultiLanguage.GetText(33305));
                MSExcel.SetMergeCellValue(i + 5, 1, 4, MultiLanguage.GetText(33284));
                var listSignal = lorravioParam.WpfSignals;
                var lstMaxPPV = lorravioParam.GetAllDirectionMaxPPV();
                // One column per direction from column 2: the name, then its peak value,
                // frequency, date and time on the four rows below.
                for (int j = 0; j < listSignal.Count; j++)
                {
                    MSExcel.SetCellValue(i, 2 + j, listSignal[j].Direction);
                    MSExcel.SetCellValue(i + 1, 2 + j, lstMaxPPV[j].m_Value.ToString());
                    MSExcel.SetCellValue(i + 2, 2 + j, lstMaxPPV[j].m_Freq.ToString());
                    MSExcel.SetCellValue(i + 3, 2 + j, GetLorravioDate(lstMaxPPV[j].m_Time, "-"));
                    MSExcel.SetCellValue(i + 4, 2 + j, GetLorravioTime(lstMaxPPV[j].m_Time));
                }

                i += 6;
                var maxPPV = lorravioParam.GetMaxPVSValue();
                MSExcel.SetMergeCellValue(i, 1, 4, maxPPV.m_Value.ToString() + " " + MultiLanguage.GetText(33293) + " On " +
                    GetLorravioDate(maxPPV.m_Time, "-") + " at " + GetLorravioTime(maxPPV.m_Time));
                i += 2;

                MSExcel.InsertPicture(lorravioParam.m_ScatterPath, i, 1, i + HistogramOrGraphRowCount - 1, 10);

                i += HistogramOrGraphRowCount;
                i += 2;
                if (isHitogram)
                {
                    MSExcel.InsertPicture(lorravioParam.m_HistogramPath, i, 1, i + HistogramOrGraphRowCount - 1, 10);
                }
                else
                {
                    MSExcel.InsertPicture(lorravioParam.m_GraphPath, i, 1, i + HistogramOrGraphRowCount - 1, 10);
                }

                MSExcel.Save(filePath, true);
            }
            catch { }
            finally
            {
                MSExcel.Format();
                MSExcel.Close();
            }
        }

        private static string GetFenleNiaXValue(float xVal)
        {
            return xVal.Round(FenleNiaXDigitalCount).ToString();
        }

        private static string GetFenleNiaYValue(float yVal)
        {
            return yVal.Round(FenleNiaYDigitalCount).ToString();
        }

        /// <summary>
        /// Reads the last block (index count − 1) from offset 0, up to the maximum screen size; the
        /// arrays are preallocated to that size and passed by reference to the read.
        /// </summary>
        private int ReadBlockData(Signal signal, out float[] blockData, out float[] xData)
        {
            xData = new float[signal.GetMaxScreenSize()];
            blockData = new float[signal.GetMaxScreenSize()];
            int readCount = signal.ReadBlockDataFromFile((int)(signal.GetBlockCount() - 1), 0, blockData.Length, ref blockData, ref xData);
            return readCount;
        }

        private int SaveFenleNiaReport()
        {
            // Creates one workbook per sound source from the octave template: sheet 1 holds the
            // weighted spectrum from row 7, sheet 2 the unweighted one from row 4, and sheet 3 the
            // FFT picture. When m_IsContainNotCreateSoundSource is set, the last source is left
            // out and its FFT is written alone into a new workbook. Failures for one source are
            // swallowed, so the method returns 0.
            var fenleNiaCount = 0;

            if (m_UseSelParam.m_IsContainNotCreateSoundSource)
            {
                fenleNiaCount = m_UseSelParam.m_lstFenleNiaSource.Count - 1;
            }
            else
            {
                fenleNiaCount = m_UseSelParam.m_lstFenleNiaSource.Count;
            }

            for (var j = 0; j < fenleNiaCount; j++)
            {
                try
                {
                    // The weighted, unweighted and image lists are read at the same index j as the
                    // sources, so they must be ordered the same way.
                    var path = GetFilePath(m_FileName, m_UseSelParam.m_lstFenleNiaSource[j].GetName(), MultiLanguage.GetText(20026));
                    var templateFilePath = "Report.Source.Report.Octave.Octave.xlsx";
                    ObdeVio.Utility.CreateFileFromResource(GetType(), templateFilePath, path);
                    //打开由模板创建的Excel文件
                    MSOffice.MSExcel.Open(path);

                    //甲全
                    var jiaQuanSound = m_UseSelParam.m_lstJiaQuan[j];
                    DealFenleNiaOctaveSheet(7, MultiLanguage.GetText(38253), jiaQuanSound, m_UseSelParam.m_lstJiaQuanPath[j]);
                    //1/2
                    var notJiaQuanSound = m_UseSelParam.m_lstNotJiaQuan[j];
                    MSExcel.SwitchSheet(2);
                    DealFenleNiaOctaveSheet(4, MultiLanguage.GetText(38254), notJiaQuanSound, m_UseSelParam.m_lstNotJiaQuanPath[j]);


                    //FFT图
                    var fft = m_UseSelParam.m_lstFenleNiaFFT[j];
                    MSExcel.SwitchSheet(3);
                    DealFenleNiaFFTSheet(1, fft, m_UseSelParam.m_lstFFTImagePath[j]);

                    //保存
                    MSExcel.Save(path, true);
                }
                catch
                {

                }
                finally
                {
                    MSOffice.MSExcel.Close();
                }
            }

            if (m_UseSelParam.m_IsContainNotCreateSoundSource)
            {
                var lstFFT = m_UseSelParam.m_lstFenleNiaFFT;
                // The standalone FFT is the last entry of the FFT list, and its picture the last
                // image path.
                var tmpFFT = lstFFT[lstFFT.Count - 1];

                try
                {
                    var path = GetFilePath(m_FileName, tmpFFT.GetName(), MultiLanguage.GetText(20026));
                    MSOffice.MSExcel.Create();
                    DealFenleNiaFFTSheet(1, tmpFFT, m_UseSelParam.m_lstFFTImagePath[m_UseSelParam.m_lstFFTImagePath.Count - 1]);

                    //保存
                    MSOffice.MSExcel.Save(path, true);
                }
                catch
                {

                }
                finally
                {
                    MSOffice.MSExcel.Close();
                }
            }
            return 0;
        }

        private void DealFenleNiaOctaveSheet(int startRow, string strDisplay, Signal soundSignal, string bitmapFilePath)
        {
            // Writes three X/Y column pairs and splits the points into three stacked parts of
            // ceil(n/3) rows. With 31 points there are 11 rows: pair 0 takes 0–10, pair 1 takes
            // 11–21 and pair 2 takes 22 onward. A point is placed only while its index is below
            // the array's last index, so the last element never enters the grid; it is written
            // after the grid next to strDisplay. A 27-row picture follows.
            for (int i = 0; i < 3; i++)
            {
                MSOffice.MSExcel.SetCellValue(startRow, 3 * i + 1, MultiLanguage.GetText(38251));//X轴
                MSOffice.MSExcel.SetCellValue(startRow, 3 * i + 2, MultiLanguage.GetText(38252));//Y轴
            }

            startRow += 1;

            float[] yBockData = null;
            float[] xBlockData = null;
            int retCount = ReadBlockData(soundSignal, out yBockData, out xBlockData);

            if (retCount > 0)
            {
                var col = retCount / 3;
                if (retCount % 3 != 0)
                {
                    col += 1;
                }
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < col; j++)
                    {
                        int pos = i * col + j;
                        if (yBockData.Length - 1 > pos) //yBock肯定不是retCount，pos是各自的索引
                        {
                            MSOffice.MSExcel.SetCellValue(startRow + j, 3 * i + 1, GetFenleNiaXValue(xBlockData[pos]));
                            MSOffice.MSExcel.SetCellValue(startRow + j, 3 * i + 2, GetFenleNiaYValue(yBockData[pos]));
                        }
                    }
                }
                startRow += col;
                MSOffice.MSExcel.SetCellValue(startRow, 7, strDisplay);//“甲全未归一化后的伪速度谱值”
                MSOffice.MSExcel.SetCellValue(startRow, 8, GetFenleNiaYValue(yBockData[yBockData.Length - 1]));
                startRow += 1;
                MSOffice.MSExcel.InsertPicture(bitmapFilePath, startRow, 1, startRow + 26, 8);
                startRow += 27;
            }

        }

        private void DealFenleNiaFFTSheet(int startRow, Signal fftSignal, string fftImagePath)
        {
            // The FFT sheet holds only the picture, 27 rows from startRow.
            MSOffice.MSExcel.InsertPicture(fftImagePath, startRow, 1, startRow + 26, 8);
        }

        /// <summary>
        /// 第二版：不同采样率的数据
        /// </summary>
        private int SaveDifferentSamplefreqReport()
        {
            // Delegates to DifferentSamplefreqOutputText.Save with the chosen file name and passes
            // its result code through unchanged.
            DifferentSamplefreqOutputText differentSamplefreqOutputText = new DifferentSamplefreqOutputText();
            var differentSampleSignalLst = m_UseSelParam.m_DifferentSamplefreqSignallst;
            var resultnumber = differentSamplefreqOutputText.Save(m_FileName, differentSampleSignalLst);
            return resultnumber;
        }

        /// <summary>
        /// 获取数据的有效位数
        /// </summary>
        private int GetDigitalCount()
        {
            // A negative DigitalCount falls back to 3 decimals; 0 is used as given.
            if (m_ExportParam.DigitalCount >= 0)
            {
                return m_ExportParam.DigitalCount;
            }
            return 3;
        }

        /// <summary>
        /// 获得输出列表时序信号时间格式，默认 yyyy-MM-dd HH:mm:ss.f，根据需要增加小数位后的f个数，最大为3
        /// </summary>
        private string GetTimeFormatString(int timeDigital)
        {
            // One fractional digit by default, with one more "f" for each digit above 1 up to 3: 0
            // or 1 gives ".f", 2 gives ".ff", and 5 gives ".fff".
            var timeFormat = "yyyy-MM-dd HH:mm:ss.f";
            if (timeDigital >= 2)
            {
                if (timeDigital >= 3) timeDigital = 3; //默认最大到毫秒

                for (var index = 2; index <= timeDigital; index++)
                {
                    timeFormat += "f";
                }
            }
            return timeFormat;
        }

        private void SelectPath()
        {
            // Opens a folder dialog at ValteRio.Desktop. On OK it stores the path and creates the
            // folder if needed; otherwise m_FileName keeps its value, which is empty after
            // SelectFileName's reset.
            FolderBrowserDialog openFile = new FolderBrowserDialog();
            openFile.Description = MultiLanguage.GetText(4048);
            openFile.SelectedPath = ValteRio.Desktop;
            if (openFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                m_FileName = openFile.SelectedPath;
                if (!Directory.Exists(m_FileName))
                {
                    Directory.CreateDirectory(m_FileName);
                }
            }
            openFile.Dispose();
            openFile = null;
        }

        /// <summary>
        /// 第二版：若不存在则直接存储，否则在后面添加序号后存储
        /// </summary>
        private string GetFilePath(string folderPath, string fileName, string suffix)
        {
            // The suffix includes the dot; when "A.xlsx" exists the next tries are "A-1.xlsx",
            // "A-2.xlsx" and so on, so existing files are never overwritten.
            var ret = Path.Combine(folderPath, fileName + suffix); //直接存储，不修改文件名
            int i = 1;

            while (File.Exists(ret))
            {
                //第一次重名的文件为 原始名称-1 以此类推
                ret = Path.Combine(folderPath, fileName + "-" + i.ToString() + suffix);
                i++;
            }
            return ret;
        }

        /// <summary>
        /// 喷油器参数计算存储
        /// </summary>
        int SaveVelreTiaInjectDatas()
        {
            // Writes one sheet per 300 blocks of raw curves, then a feature sheet and a statistics
            // sheet. Example: 650 blocks give ceil(650/300) = 3 raw sheets plus 2, so sheet 4
            // holds the features and sheet 5 the statistics. With 512 or more raw sheets it
            // returns 10 before the workbook is created. Returns 1 on an exception, otherwise 0.
            var filePath = m_FileName;
            if (File.Exists(filePath)) File.Delete(filePath);

            var EigenValueCalCount = 300; //特征值计算的间隔块数
            var LstEigenValueSet = new List<List<float>>(); //存储每个块提取的特征值数据
            this.StartProcessBar();
            OpenXmlExcel ExcelHelp = new OpenXmlExcel();
            int ScrSheetCount = (int)Math.Ceiling(m_UseSelParam.m_nAllBlockSize / (double)EigenValueCalCount); //原始曲线表的数量
            int NeedSheetCount = ScrSheetCount + 1 + 1; //原始曲线表的数量 + 存储特征值的一张表 + 第三张表
            if (ScrSheetCount >= 512) return 10;

            ExcelHelp.CreateExcel(filePath, NeedSheetCount);
            try
            {
                // SetScrDatasToSheet fills LstEigenValueSet, which both later sheets read; after a
                // cancel they use only the blocks collected so far.
                SetScrDatasToSheet(ScrSheetCount, EigenValueCalCount, ExcelHelp, ref LstEigenValueSet);
                SaveEigenValueToSheet(LstEigenValueSet, ExcelHelp, NeedSheetCount - 1);
                SaveSheetThree(LstEigenValueSet, ExcelHelp, NeedSheetCount);
                return 0;
            }
            catch { return 1; }
            finally
            {
                ExcelHelp.Close();
                this.CloseProcessBar();
            }
        }

        /// <summary>
        /// 将选择项的原始曲线（residual data）存储到原始曲线的表格
        /// </summary>
        /// <param name="scrSheetCount">需要存储的表格（sheet）数量</param>
        /// <param name="perBlockCount">每张表格的块数</param>
        /// <param name="mListEigenValue">各组块的每个特征求出的 特征值（喷油压力、需油量、喷油速率、针阀速度等）</param>
        private void SetScrDatasToSheet(int scrSheetCount, int perBlockCount, OpenXmlExcel m_Excel, ref List<List<float>> mListEigenValue)
        {
            // Uses the first signal's block size for every signal. For each raw sheet it writes a
            // header with crank angle and each signal's name and unit. For each block on the sheet
            // it reads every signal's block, computes features for the signal's kind and collects
            // them, in dictionary order, into one list per block. It then writes blockLength rows,
            // placing point m of block j on row j·blockLength + m + 2; with 720 points, block 1's
            // first point lands on row 722.
            var blockLength = m_UseSelParam.m_DicSaveType.First().Key.GetAnalysisBlockSize(); //块大小

            for (int i = 0; i < scrSheetCount; i++)
            {
                if (IsExportCanceled()) return;

                // Sheet indexes are 1-based, so raw sheet i is sheet i + 1.
                m_Excel.SetSheetIndex(i + 1); //每次sheet从1开始，而不是索引过去的i

                //设置表头
                var excelRow = new ExcelRow();
                AddExcelCell(1, 1, @"CrankAngle(CA)", ref excelRow);
                var colInd = 2;
                foreach (var item in m_UseSelParam.m_DicSaveType)
                {
                    AddExcelCell(1, colInd, item.Key.GetName() + "(" + item.Key.GetUnit() + ")", ref excelRow);
                    colInd++;
                }
                var excelRowsSet = new ExcelRowsSet();
                excelRowsSet.Add(excelRow);

                //当前表有多少个块
                int needSheetHasNum;
                if (i < scrSheetCount - 1)
                {
                    needSheetHasNum = perBlockCount;
                }
                else
                {
                    // The last sheet takes the remaining blocks: 650 − 300 × 2 = 50.
                    needSheetHasNum = (int)(m_UseSelParam.m_nAllBlockSize - perBlockCount * i);
                }

                //填值
                //将所有值读取出来
                var nowCAData = new float[blockLength];
                for (int j = 0; j < needSheetHasNum; j++) //当前表需要复制的块
                {
                    var oriData = new List<float[]>();
                    var algResult = new List<float>(); //当前块各种算法相加的特征值，写入行数据的后边几列，再加入到EigenValue表中
                    foreach (var item in m_UseSelParam.m_DicSaveType)
                    {
                        float[] xBlockData = null;
                        float[] yBlockData = null;
                        // Block indexes are global across sheets: sheet index 1, block 5 reads
                        // block 305.
                        item.Key.ReadBlockDataFromFile(perBlockCount * i + j, 0, blockLength, ref xBlockData, ref yBlockData); //读取了各个算法的数据
                        oriData.Add(xBlockData);
                        // The crank-angle column uses the index array of the last signal read; all
                        // signals are read with the same block layout.
                        nowCAData = yBlockData;//各个算法的索引数据是一样的
                        // A kind text that matches none of the four cases adds no features, and
                        // the later sheets skip it as well.
                        switch (item.Value)
                        {
                            case "喷油压力":
                                CommonReport.TorreVia.StruInjrateStressParam p = new CommonReport.TorreVia.StruInjrateStressParam();
                                CommonReport.TorreVia.CalEigenvalue.CalInjrateStressValues(xBlockData, ref p);
                                algResult.AddRange(CommonReport.TorreVia.StruInjrateStressParam.ParamToFloatList(p));
                                break;
                            case "驱动电流":
                                CommonReport.TorreVia.StruDriveElecParam p2 =
                                        new CommonReport.TorreVia.StruDriveElecParam();
                                CommonReport.TorreVia.CalEigenvalue.CalDriveElecValues(xBlockData, ref p2);
                                algResult.AddRange(CommonReport.TorreVia.StruDriveElecParam.ParamToFloatList(p2));
                                break;
                            case "针阀升程":
                                CommonReport.TorreVia.StruZhenFaUpParam p3 =
                                        new CommonReport.TorreVia.StruZhenFaUpParam();
                                CommonReport.TorreVia.CalEigenvalue.CalNeedleUpValues(xBlockData, ref p3);
                                algResult.AddRange(CommonReport.TorreVia.StruZhenFaUpParam.ParamToFloatList(p3));
                                break;
                            case "喷油速率":
                                CommonReport.TorreVia.StrucInjrateVelParam p4 =
                                        new CommonReport.TorreVia.StrucInjrateVelParam();
                                CommonReport.TorreVia.CalEigenvalue.CalInjrateVelValues(xBlockData, ref p4);
                                algResult.AddRange(CommonReport.TorreVia.StrucInjrateVelParam.ParamToFloatList(p4));
                                break;
                        }
                    }

                    // One feature list per block, in read order; the feature sheet numbers the
                    // rows from these positions.
                    mListEigenValue.Add(algResult);

                    //这个块里的所有曲线都拿到了，写到Excel
                    for (int m = 0; m < blockLength; m++)
                    {
                        var excelRow_inner = new ExcelRow();
                        AddExcelCell(j * blockLength + m + 2, 1, nowCAData[m], ref excelRow_inner);
                        for (int n = 0; n < oriData.Count; n++)
                        {
                            AddExcelCell(j * blockLength + m + 2, n + 2, oriData[n][m], ref excelRow_inner);
                        }
                        excelRowsSet.Add(excelRow_inner);
                    }
                }

                m_Excel.AddRow(excelRowsSet);
                DisplayProcessBar((int)(i / (float)scrSheetCount * 100), MultiLanguage.GetText(4087));
            }
        }

        /// <summary>
        /// Sheet2 特征值表，横坐标为计算的特征值名称，纵坐标为计算的时间（块的顺序）
        /// </summary>
        private void SaveEigenValueToSheet(List<List<float>> mListEigenValue, OpenXmlExcel m_Excel, int sheetCount)
        {
            // Row i+2 holds block i's features with the 1-based block number in column 1. Column c
            // reads element c−2 of the block's list, which matches the order SetScrDatasToSheet
            // appended them in; the header comes from GetRowHead.
            if (mListEigenValue == null || mListEigenValue.Count == 0) return;

            m_Excel.SetSheetIndex(sheetCount); //Eigen表
            var excelRow = new ExcelRow();

            var excelRowsSet = new ExcelRowsSet();
            AddExcelCell(1, 1, @"循环次数", ref excelRow);
            GetRowHead(excelRow);
            excelRowsSet.Add(excelRow); //第一行写完

            for (int i = 0; i < mListEigenValue.Count; i++)
            {
                var colStart = 2; //一行的开始位置
                var excelRow_inner = new ExcelRow();
                AddExcelCell(i + 2, 1, i + 1, ref excelRow_inner); //循环次数
                foreach (var item in m_UseSelParam.m_DicSaveType)
                {
                    switch (item.Value)
                    {
                        case "喷油压力":
                            for (int j = 0; j < CommonReport.TorreVia.StruInjrateStressParam.InjrateStressNames.Count; j++)
                            {
                                AddExcelCell(i + 2, colStart + j, mListEigenValue[i][colStart + j - 2], ref excelRow_inner);
                            }
                            colStart += CommonReport.TorreVia.StruInjrateStressParam.InjrateStressNames.Count;
                            break;
                        case "驱动电流":
                            for (int j = 0; j < CommonReport.TorreVia.StruDriveElecParam.DriveElecNames.Count; j++)
                            {
                                AddExcelCell(i + 2, colStart + j, mListEigenValue[i][colStart + j - 2], ref excelRow_inner);
                            }
                            colStart += CommonReport.TorreVia.StruDriveElecParam.DriveElecNames.Count;
                            break;
                        case "针阀升程":
                            for (int j = 0; j < CommonReport.TorreVia.StruZhenFaUpParam.ZhenFaUpNames.Count; j++)
                            {
                                AddExcelCell(i + 2, colStart + j, mListEigenValue[i][colStart + j - 2], ref excelRow_inner);
                            }
                            colStart += CommonReport.TorreVia.StruZhenFaUpParam.ZhenFaUpNames.Count;
                            break;
                        case "喷油速率":
                            for (int j = 0; j < CommonReport.TorreVia.StrucInjrateVelParam.InjrateVelNames.Count; j++)
                            {
                                AddExcelCell(i + 2, colStart + j, mListEigenValue[i][colStart + j - 2], ref excelRow_inner);
                            }
                            colStart += CommonReport.TorreVia.StrucInjrateVelParam.InjrateVelNames.Count;
                            break;

                    }
                }
                excelRowsSet.Add(excelRow_inner);
            }
            m_Excel.AddRow(excelRowsSet);
        }

        /// <summary>
        /// 最后一个Sheet 统计特征最大值、最小值、平均值、方差
        /// </summary>
        private void SaveSheetThree(List<List<float>> mListEigenValue, OpenXmlExcel m_Excel, int sheetCount)
        {
            // For each feature position in the first block's list, computes max, min, mean and
            // population variance (dividing by n) over all blocks. Example: 2, 4 and 6 give mean 4
            // and variance (4 + 0 + 4) / 3 ≈ 2.67. Rows 2 to 5 carry these results, each under its
            // label.
            if (mListEigenValue == null || mListEigenValue.Count == 0) return;

            var listMax = new List<float>();
            var listMin = new List<float>();
            var listAvg = new List<float>();
            var listVar = new List<float>();
            for (int i = 0; i < mListEigenValue[0].Count; i++) //计算特征值的个数，求当前通道算法的统计结果
            {
                var sigleSigList = new List<float>();
                for (int j = 0; j < mListEigenValue.Count; j++) //共计算了多少次
                {
                    sigleSigList.Add(mListEigenValue[j][i]);
                }
                listMax.Add(sigleSigList.Max());
                listMin.Add(sigleSigList.Min());

                var tmpAvg = sigleSigList.Average();
                listAvg.Add(tmpAvg);

                float tmpSum = 0;
                for (int k = 0; k < sigleSigList.Count; k++)
                {
                    tmpSum += (sigleSigList[k] - tmpAvg) * (sigleSigList[k] - tmpAvg);
                }
                listVar.Add(tmpSum / sigleSigList.Count);
            }

            m_Excel.SetSheetIndex(sheetCount);

            var excelRowsSet = new ExcelRowsSet();
            var headerRow = new ExcelRow();
            GetRowHead(headerRow);
            excelRowsSet.Add(headerRow);

            var excelRow_max = new ExcelRow();
            AddExcelCell(2, 1, "最大值", ref excelRow_max);
            for (int i = 0; i < listMax.Count; i++)
            {
                AddExcelCell(2, i + 2, listMax[i], ref excelRow_max);
            }
            excelRowsSet.Add(excelRow_max);

            var excelRow_min = new ExcelRow();
            AddExcelCell(3, 1, "最小值", ref excelRow_min);
            for (int i = 0; i < listMin.Count; i++)
            {
                AddExcelCell(3, i + 2, listMin[i], ref excelRow_min);
            }
            excelRowsSet.Add(excelRow_min);

            var excelRow_avg = new ExcelRow();
            AddExcelCell(4, 1, "平均值", ref excelRow_avg);
            for (int i = 0; i < listAvg.Count; i++)
            {
                AddExcelCell(4, i + 2, listAvg[i], ref excelRow_avg);
            }
            excelRowsSet.Add(excelRow_avg);

            var excelRow_var = new ExcelRow();
            AddExcelCell(5, 1, "方差", ref excelRow_var);
            for (int i = 0; i < listVar.Count; i++)
            {
                AddExcelCell(5, i + 2, listVar[i], ref excelRow_var);
            }
            excelRowsSet.Add(excelRow_var);

            m_Excel.AddRow(excelRowsSet);
        }

        private void GetRowHead(ExcelRow headerRow)
        {
            // Builds header names as "signal name_feature name" in dictionary order, matching the
            // column layout of both feature sheets; column 1 is set by the caller.
            var colStart = 2; //一行的开始位置
            foreach (var item in m_UseSelParam.m_DicSaveType)
            {
                switch (item.Value)
                {
                    case "喷油压力":
                        for (int j = 0; j < CommonReport.TorreVia.StruInjrateStressParam.InjrateStressNames.Count; j++)
                        {
                            AddExcelCell(1, colStart + j, item.Key.GetName() + "_" + CommonReport.TorreVia.StruInjrateStressParam.InjrateStressNames[j], ref headerRow);
                        }
                        colStart += CommonReport.TorreVia.StruInjrateStressParam.InjrateStressNames.Count;
                        break;
                    case "驱动电流":
                        for (int j = 0; j < CommonReport.TorreVia.StruDriveElecParam.DriveElecNames.Count; j++)
                        {
                            AddExcelCell(1, colStart + j, item.Key.GetName() + "_" + CommonReport.TorreVia.StruDriveElecParam.DriveElecNames[j], ref headerRow);
                        }
                        colStart += CommonReport.TorreVia.StruDriveElecParam.DriveElecNames.Count;
                        break;
                    case "针阀升程":
                        for (int j = 0; j < CommonReport.TorreVia.StruZhenFaUpParam.ZhenFaUpNames.Count; j++)
                        {
                            AddExcelCell(1, colStart + j, item.Key.GetName() + "_" + CommonReport.TorreVia.StruZhenFaUpParam.ZhenFaUpNames[j], ref headerRow);
                        }
                        colStart += CommonReport.TorreVia.StruZhenFaUpParam.ZhenFaUpNames.Count;
                        break;
                    case "喷油速率":
                        for (int j = 0; j < CommonReport.TorreVia.StrucInjrateVelParam.InjrateVelNames.Count; j++)
                        {
                            AddExcelCell(1, colStart + j, item.Key.GetName() + "_" + CommonReport.TorreVia.StrucInjrateVelParam.InjrateVelNames[j], ref headerRow);
                        }
                        colStart += CommonReport.TorreVia.StrucInjrateVelParam.InjrateVelNames.Count;
                        break;
                }
            }
        }
    }
}
