/*
 * Hosts a measurement workflow whose current step, held in HopkinsonModel.HopkinsonStep, decides
 * which of six child views fills BorderContent; each view is built the first time its step is
 * shown and reused after that. Assigning Hopkinson shows the view for the model's current step,
 * subscribes to the model's PropertyChanged and OutputReport events, and makes the model the
 * DataContext. OutputReport exports the results in one of three forms: chart pictures written on
 * the UI thread for a "bmp" path, or a text or Excel report written on a background thread. The
 * axis digit counts and chart range are stored and passed to whichever views already exist, and
 * Dispose detaches from the model and disposes the views that were created.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.IO;

using Display;
using Algorithm;
using FenbeVel;
using ObdeVio;

namespace ViewControl.Views
{
    public partial class MainPanel : UserControl
    {
        /// <summary>
        /// This parameterless Action event has the same name as the inherited
        /// Control.MouseDoubleClick routed event, so code that holds a MainPanel reference reaches
        /// this one. It is raised only from txtTitle_MouseDoubleClick.
        /// </summary>
        public event Action MouseDoubleClick;


        /// <summary>
        /// 界面信息参数
        /// </summary>
        public StyleParamter StyleParam { get; set; }
        /// <summary>
        /// 传递的结构体类型
        /// </summary>
        HopkinsonModel hopkinson = null;

        /// <summary>
        /// Each view field stays null until its step is first shown. SetBorderContentView then
        /// creates it and keeps it, and ChangeXDigitalCount, ChangeYDigitalCount and Dispose skip
        /// the fields that are still null.
        /// </summary>
        SignalSelectedView signalSelectedView = null;
        WaveSnapshotView waveSnapshotView = null;
        BaselineSetView baselineSetView = null;
        WaveHeaderSelectView m_WaveHeaderAligningView = null;
        WaveAligningView waveAligningView = null;
        ResultDisplayView resultDisplayView = null;
        /// <summary>
        /// The constructor fills these three fields. They are passed to views when the views are
        /// created, and m_Area is also passed to WaveSnapshotView.InitUI each time that view is
        /// shown.
        /// </summary>
        IProject project = null;
        IQuery m_Query = null;
        ChatMaxMinEventArgs m_Area = null;

        /// <summary>
        /// 传递的结构体类型
        /// </summary>
        public HopkinsonModel Hopkinson
        {
            get { return hopkinson; }
            set
            {
                // Assigning the same instance again does nothing. A different model is shown at
                // once, because SetBorderContentView runs before the handlers are attached.
                if (hopkinson != value)
                {
                    hopkinson = value;
                    //设置BorderContent.Child（根据HopkinsonStep状态切换UI）
                    SetBorderContentView(hopkinson);
                    // The handlers are attached here and detached only in Dispose.
                    hopkinson.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(hopkinson_PropertyChanged);
                    hopkinson.OutputReport += new Action<HopkinsonModel>(hopkinson_OutputReport);
                    this.DataContext = hopkinson;
                }
            }
        }

        /// <summary>
        /// The callback passed to WpfUtil.SaveFile stores the chosen path in fn. An empty or
        /// whitespace path is treated as cancelled and nothing is written. The end of the path
        /// picks the format: "bmp" writes chart pictures, "txt" calls SaveTxt, and any other ending
        /// calls SaveXlsx.
        /// </summary>
        void hopkinson_OutputReport(HopkinsonModel model)
        {
            string fn = "";
            WpfUtil.SaveFile(3563, "", a => fn = a, 4030, false);
            if (string.IsNullOrWhiteSpace(fn)) return;

            // The match is on the last three letters, ignoring case, with no check for the dot.
            if (fn.EndsWith("bmp", StringComparison.CurrentCultureIgnoreCase))
            {
                // Each selected chart gets its own file next to fn, named from the base name, an
                // underscore, the localized part name and fn's extension. For example, fn
                // "D:\out\r.bmp" with part text "A" gives "D:\out\r_A.bmp".
                string baseName = System.IO.Path.GetFileNameWithoutExtension(fn);
                string tempName = "";
                // The five flags are checked independently, so any mix of charts can be exported.
                // If no flag is set, no file is written, but the message at the end is still
                // shown.
                if (model.OutputStrain)
                {
                    tempName = GetPartFileName(fn, baseName, MultiLanguage.GetText(3553));
                    // ForceBlowUp is called with true before the export and with false after it,
                    // so the export runs between the two calls.
                    this.resultDisplayView.ForceBlowUp(resultDisplayView.ybGroupBox, true);
                    WpfUtil.ExportToPicture(this.resultDisplayView.ybChat, false, 2, tempName);
                    this.resultDisplayView.ForceBlowUp(resultDisplayView.ybGroupBox, false);
                }
                if (model.OutputStress)
                {
                    tempName = GetPartFileName(fn, baseName, MultiLanguage.GetText(3554));
                    this.resultDisplayView.ForceBlowUp(resultDisplayView.ylGroupBox, true);
                    WpfUtil.ExportToPicture(this.resultDisplayView.ylChat, false, 2, tempName);
                    this.resultDisplayView.ForceBlowUp(resultDisplayView.ylGroupBox, false);

                }
                if (model.OutputStrainRate)
                {
                    tempName = GetPartFileName(fn, baseName, MultiLanguage.GetText(3555));
                    this.resultDisplayView.ForceBlowUp(resultDisplayView.yblGroupBox, true);
                    WpfUtil.ExportToPicture(this.resultDisplayView.yblChat, false, 2, tempName);
                    this.resultDisplayView.ForceBlowUp(resultDisplayView.yblGroupBox, false);

                }
                if (model.OutputStrain_OutputStress)
                {
                    tempName = GetPartFileName(fn, baseName, MultiLanguage.GetText(3556));
                    this.resultDisplayView.ForceBlowUp(resultDisplayView.ylybGroupBox, true);
                    WpfUtil.ExportToPicture(this.resultDisplayView.ylybChat, false, 2, tempName);
                    this.resultDisplayView.ForceBlowUp(resultDisplayView.ylybGroupBox, false);

                }
                if (model.OutputEnergy)
                {
                    tempName = GetPartFileName(fn, baseName, MultiLanguage.GetText(3572));
                    this.resultDisplayView.ForceBlowUp(resultDisplayView.nlxhGroup, true);
                    WpfUtil.ExportToPicture(this.resultDisplayView.nlxhChat, false, 2, tempName);
                    this.resultDisplayView.ForceBlowUp(resultDisplayView.nlxhGroup, false);
                }
                // The bmp branch runs entirely on the UI thread and never shows the loading
                // overlay.
                DHMsgBox.Show(7002, DHMsgBoxIcon.Information);
                return;
            }

            // The overlay is shown on the UI thread before the background work starts, and op
            // hides it again on both of its exit paths.
            ccLoading.Visibility = System.Windows.Visibility.Visible;
            // op.BeginInvoke runs this delegate asynchronously on a thread-pool thread, and
            // EndInvoke is never called. An exception from SaveTxt or SaveXlsx is therefore seen
            // only by the catch block below.
            Action op = delegate()
            {
                try
                {
                    if (fn.EndsWith("txt", StringComparison.CurrentCultureIgnoreCase))
                        SaveTxt(fn, model);
                    else
                        SaveXlsx(fn, model);
                }
                catch (Exception e)
                {
                    // The error is logged, and the overlay is hidden through the Dispatcher
                    // because this thread cannot touch WPF elements directly.
                    Utility.WriteLog(string.Format("hopkinson_OutputReport Error\t{0}\r\n{1}", e.Message, e.StackTrace), Utility.LogLevel.Error);
                    this.Dispatcher.BeginInvoke(new Action(() => ccLoading.Visibility = System.Windows.Visibility.Collapsed));
                    return;
                }
                // This callback is queued only when SaveTxt or SaveXlsx finished. If either threw,
                // the loading overlay is hidden in the catch block and the user is not offered to
                // open the file.
                this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ccLoading.Visibility = System.Windows.Visibility.Collapsed;
                        // If the user answers yes, Process.Start opens the written file.
                        if (DHMsgBox.Show(string.Format(MultiLanguage.GetText(4064), fn), DHMsgBoxIcon.Question))
                            System.Diagnostics.Process.Start(fn);
                    }));
            };
            op.BeginInvoke(null, null);
        }

        /// <summary>
        /// Keeps the directory and extension of fileName and builds a new file name from baseName
        /// and part. For example, "C:\r\x.bmp" with baseName "x" and part "P" gives "C:\r\x_P.bmp".
        /// </summary>
        private static string GetPartFileName(string fileName, string baseName, string part)
        {
            string name = string.Format("{0}_{1}{2}", baseName, part, System.IO.Path.GetExtension(fileName));
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(fileName), name);
        }

        /// <summary>
        /// Writes an embedded workbook template to fileName and then fills it in through
        /// MSOffice.MSExcel. The template is Chinese only when LanguageType is exactly "chinese";
        /// any other value picks the English one. If Open returns false, the unfilled template is
        /// left at fileName.
        /// </summary>
        private void SaveXlsx(string fileName, HopkinsonModel model)
        {
            string key = "";
            if (MultiLanguage.LanguageType == "chinese")
            {
                key = "ViewControl.Source.Model.Report_Chinese.xlsx";
            }
            else
            {
                key = "ViewControl.Source.Model.Report_English.xlsx";
            }
            Utility.CreateFileFromResource(this.GetType(), key, fileName);

            if (MSOffice.MSExcel.Open(fileName))
            {
                // The cell positions follow the template layout. Merged cells are addressed by
                // column letter and row, and single cells by two numbers.
                MSOffice.MSExcel.SetMergeCellValue("C", 2, model.ExperimentSpeciment.ExperimentID);
                MSOffice.MSExcel.SetMergeCellValue("C", 3,model.ExperimentSpeciment.SpecimenID);
                MSOffice.MSExcel.SetMergeCellValue("G", 2, model.ExperimentSpeciment.Diameter);
                MSOffice.MSExcel.SetMergeCellValue("G", 3, model.ExperimentSpeciment.Length);
                MSOffice.MSExcel.SetMergeCellValue("C", 4, model.ExperimentSpeciment.Material);

                // Rows 6, 7 and 8 hold the Bullet, IncidenceStick and TransmissionStick values.
                // Only Bullet.Speed and IncidenceStick.Diameter go through ExtFun.ToString; the
                // other values are passed unchanged.
                MSOffice.MSExcel.SetCellValue(6, 2, model.Bullet.MaterialName);
                MSOffice.MSExcel.SetMergeCellValue("C", 6, model.Bullet.Modulus);
                MSOffice.MSExcel.SetMergeCellValue("D", 6, model.Bullet.Density);
                MSOffice.MSExcel.SetMergeCellValue("E", 6, ObdeVio.ExtFun.ToString(model.Bullet.Speed, 3, "f"));
                MSOffice.MSExcel.SetCellValue(6, 6, model.Bullet.Diameter);
                MSOffice.MSExcel.SetCellValue(6, 7, model.Bullet.Length);

                MSOffice.MSExcel.SetCellValue(7, 2, model.IncidenceStick.MaterialName);
                MSOffice.MSExcel.SetMergeCellValue("F", 7, ObdeVio.ExtFun.ToString(model.IncidenceStick.Diameter, 3, "f"));
                MSOffice.MSExcel.SetCellValue(7, 7, model.IncidenceStick.Length);
                MSOffice.MSExcel.SetCellValue(7, 8, model.IncidenceStick.Distance);

                MSOffice.MSExcel.SetCellValue(8, 2, model.TransmissionStick.MaterialName);
                MSOffice.MSExcel.SetCellValue(8, 7, model.TransmissionStick.Length);
                MSOffice.MSExcel.SetCellValue(8, 8, model.TransmissionStick.Distance);

                string[] selectWaveData,paint,date,refIndex,transIndex;
                // GetOutputData returns five parallel string arrays. The loop below indexes all of
                // them by selectWaveData.Length, so the other four must be at least that long.
                this.resultDisplayView.GetOutputData(out selectWaveData, out paint, out date, out refIndex, out transIndex);
               
                int length = selectWaveData.Length;
                int columnCount = 5;
                // The columns are ordered selectWaveData, date, paint, refIndex, transIndex, so
                // date comes before paint even though the out parameters are in the other order.
                // SaveTxt uses the same order. For example, 1000 samples give a 1000 by 5 array.
                object[,] values = new object[length, columnCount];
                for (int i = 0; i < length; i++)
                {
                    values[i,0]=selectWaveData[i];
                    values[i,1]=date[i];
                    values[i,2] = paint[i];
                    values[i,3] = refIndex[i];
                    values[i,4] = transIndex[i];
                }
                // The whole block is written in one SetRangeValue call anchored at 11 and 3, with
                // length rows and five columns, instead of one call per cell.
                MSOffice.MSExcel.SetRangeValue(11, 3, length, columnCount, values, false);

                values = null;
                transIndex = null;
                refIndex = null;
                date = null;
                paint = null;
                selectWaveData = null;

                // Dispose follows Save and runs only on the path where Open succeeded.
                MSOffice.MSExcel.Save(fileName,false);
                MSOffice.MSExcel.Dispose();
            }
        }

        /// <summary>
        /// Passing false to StreamWriter overwrites any existing file. Composite-format alignments
        /// build the fixed-width columns: {0,-10} left-aligns a value in 10 characters and {0,50}
        /// right-aligns it in 50. A longer value is not cut, so it pushes the rest of its row to
        /// the right.
        /// </summary>
        private void SaveTxt(string fileName, HopkinsonModel model)
        {
            using (StreamWriter sw = new StreamWriter(fileName,false))
            {
                // The first four lines are a title and the header fields of ExperimentSpeciment,
                // followed by a blank line.
                sw.WriteLine("{0,50}", MultiLanguage.GetText(3501) + MultiLanguage.GetText(16023));
                sw.WriteLine("\t{0}\t{1}\t{2,20}{3}\t{4}", MultiLanguage.GetText(3503), model.ExperimentSpeciment.ExperimentID,MultiLanguage.GetText(3506),MultiLanguage.GetText(3564),model.ExperimentSpeciment.Diameter);
                sw.WriteLine("\t{0}\t{1}\t{2,20}{3}\t{4}", MultiLanguage.GetText(3504), model.ExperimentSpeciment.SpecimenID, MultiLanguage.GetText(3507),MultiLanguage.GetText(3564),model.ExperimentSpeciment.Length);
                sw.WriteLine("\t    {0}\t{1}", MultiLanguage.GetText(3505), model.ExperimentSpeciment.Material);
                sw.WriteLine("");
                sw.WriteLine("\t{0}\t{1,-10}\t{2,-10}\t{3}/{4,-10}\t{5}{6,-10}\t{7}{8,-10}\t{9}{10}", MultiLanguage.GetText(3512), MultiLanguage.GetText(3513), MultiLanguage.GetText(3515), MultiLanguage.GetText(3517), MultiLanguage.GetText(3519), MultiLanguage.GetText(3506),MultiLanguage.GetText(3564), MultiLanguage.GetText(3507),MultiLanguage.GetText(3564),MultiLanguage.GetText(3552),MultiLanguage.GetText(3564));

                // The Bullet row has seven values, while the two bar rows below add an eighth,
                // Distance. The double tab leaves a gap before the Diameter column in all three
                // rows.
                sw.WriteLine("{0}\t{1,-10}\t{2,-10}\t{3,-10}\t{4,-10}\t\t{5,-10}\t{6,-10}", MultiLanguage.GetText(3511), model.Bullet.MaterialName, model.Bullet.Modulus, model.Bullet.Density, model.Bullet.Speed, model.Bullet.Diameter, model.Bullet.Length);
                sw.WriteLine("{0}\t{1,-10}\t{2,-10}\t{3,-10}\t{4,-10}\t\t{5,-10}\t{6,-10}\t{7,-10}", MultiLanguage.GetText(3518), model.IncidenceStick.MaterialName, model.IncidenceStick.Modulus, model.IncidenceStick.Density, model.IncidenceStick.Speed, model.IncidenceStick.Diameter, model.IncidenceStick.Length, model.IncidenceStick.Distance);
                sw.WriteLine("{0}\t{1,-10}\t{2,-10}\t{3,-10}\t{4,-10}\t\t{5,-10}\t{6,-10}\t{7,-10}", MultiLanguage.GetText(3520), model.TransmissionStick.MaterialName, model.TransmissionStick.Modulus, model.TransmissionStick.Density, model.TransmissionStick.Speed, model.TransmissionStick.Diameter, model.TransmissionStick.Length, model.TransmissionStick.Distance);
                sw.WriteLine("");
                // The data table header precedes one row per sample.
                sw.WriteLine("{0,12}\t{1,-10}\t{2,-10}\t{3,-10}\t{4,-10}", MultiLanguage.GetText(529), MultiLanguage.GetText(3553), MultiLanguage.GetText(3554), MultiLanguage.GetText(3555), MultiLanguage.GetText(3572));
                string[] selectWaveData, paint, date, refIndex, transIndex;
                this.resultDisplayView.GetOutputData(out selectWaveData, out paint, out date, out refIndex, out transIndex);
                // The first column is right-aligned in 14 characters and the other four are
                // left-aligned in 10, each followed by a tab. WriteLine("") ends the row, so every
                // row keeps a trailing tab.
                for (int i = 0; i < selectWaveData.Length; i++)
                {
                    sw.Write("{0,14}\t", selectWaveData[i]);
                    sw.Write("{0,-10}\t", date[i]);
                    sw.Write("{0,-10}\t", paint[i]);
                    sw.Write("{0,-10}\t", refIndex[i]);
                    sw.Write("{0,-10}\t", transIndex[i]);
                    sw.WriteLine("");
                }
                transIndex = null;
                refIndex = null;
                date = null;
                paint = null;
                selectWaveData = null;
            }
        }

        /// <summary>
        /// Only a change to HopkinsonStep swaps the view; changes to any other property are ignored
        /// here. sender is the model that raised the event.
        /// </summary>
        void hopkinson_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HopkinsonStep")
                SetBorderContentView(sender);
        }

        /// <summary>
        /// 根据当前显示的界面获取上次用户操作的步骤
        /// </summary>
        /// <returns></returns>
        private HopkinsonStep GetLastStepType()
        {

            // The previous step is read from whichever view is in BorderContent, so this must run
            // before Child is replaced; SetBorderContentView calls it first for that reason. An
            // empty Child, as on the first display, counts as SignalSelect, and any child not
            // matched below counts as ResultDisplay.
            HopkinsonStep r;
            UIElement view = this.BorderContent.Child;
            if (view == null)
                r = HopkinsonStep.SignalSelect;
            else if (view == this.signalSelectedView)
                r = HopkinsonStep.SignalSelect;
            else if (view == this.waveSnapshotView)
                r = HopkinsonStep.WaveSnapshot;
            else if (view == this.baselineSetView)
                r = HopkinsonStep.BaselineSet;
            else if (view == this.m_WaveHeaderAligningView)
                r = HopkinsonStep.WaveHeaderSelect;
            else if (view == this.waveAligningView)
                r = HopkinsonStep.WaveAligning;
            else
                r = HopkinsonStep.ResultDisplay;
            return r;
        }


        /// <summary>
        /// 设置BorderContent.Child（根据HopkinsonStep状态切换UI）
        /// </summary>
        /// <param name="sender"></param>
        private void SetBorderContentView(object sender)
        {
            // lastStepModel is captured while the old view is still shown.
            HopkinsonStep lastStepModel = GetLastStepType();
            HopkinsonModel model = sender as HopkinsonModel;
            // A sender that is not a HopkinsonModel, or a step not listed, leaves the current view
            // in place.
            if (model != null)
            {
                switch (model.HopkinsonStep)
                {

                    // Views are created with the model that is current when they are first shown.
                    // Only SignalSelectedView is handed the model and project again, through
                    // UpdateData, on each switch.
                    case HopkinsonStep.SignalSelect:
                        if (this.signalSelectedView == null)
                            this.signalSelectedView = new SignalSelectedView(this.m_Query, this.m_Area);
                        this.signalSelectedView.UpdateData(this.project,model);
                        this.BorderContent.Child = this.signalSelectedView;
                        break;
                    case HopkinsonStep.WaveSnapshot:
                        if (this.waveSnapshotView == null)
                            this.waveSnapshotView = new WaveSnapshotView(model,this.m_Query);
                        // WaveSnapshotView, BaselineSetView and WaveHeaderSelectView get the step
                        // the user came from through InitUI each time they are shown.
                        // WaveSnapshotView also gets the latest m_Area.
                        this.waveSnapshotView.InitUI(this.m_Area,lastStepModel);
                        this.BorderContent.Child = this.waveSnapshotView;
                        break;
                    case HopkinsonStep.BaselineSet:
                        if (this.baselineSetView == null)
                            this.baselineSetView = new BaselineSetView(model, this.m_Query);
                        this.baselineSetView.InitUI(lastStepModel);
                        this.BorderContent.Child = this.baselineSetView;
                        break;
                    case HopkinsonStep.WaveHeaderSelect:
                        if (this.m_WaveHeaderAligningView == null)
                            this.m_WaveHeaderAligningView = new WaveHeaderSelectView(model, this.m_Query);
                        this.m_WaveHeaderAligningView.InitUI(lastStepModel);
                        this.BorderContent.Child = this.m_WaveHeaderAligningView;
                        break;
                    // WaveAligningView and ResultDisplayView are shown again as they are, with no
                    // refresh call.
                    case HopkinsonStep.WaveAligning:
                        if (this.waveAligningView == null)
                            this.waveAligningView = new WaveAligningView(model);
                        this.BorderContent.Child = this.waveAligningView;
                        break;
                    case HopkinsonStep.ResultDisplay:

                        if (this.resultDisplayView == null)
                            this.resultDisplayView = new ResultDisplayView(model);
                        this.BorderContent.Child = this.resultDisplayView;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The fields are stored before InitializeComponent. No child view exists until Hopkinson
        /// is assigned.
        /// </summary>
        public MainPanel(IProject prj, IQuery iQuery, ChatMaxMinEventArgs area)
        {
            project = prj;
            m_Query = iQuery;
            m_Area = area;
            InitializeComponent();
        }
        public void ResetStyle(StyleParamter sp)
        {

        }
        
        /// <summary>
        /// The range is stored so that views created or initialized later receive it. Only an
        /// existing SignalSelectedView is updated immediately.
        /// </summary>
        public void UpdateChatMaxMin(ChatMaxMinEventArgs cmm)
        {
            this.m_Area = cmm;
            if (this.signalSelectedView == null)
                return;
            this.signalSelectedView.UpdateChatMaxMin(this.m_Area);
            
        }

        /// <summary>
        /// Hopkinson must already be set, since the count is written to the model first. The count
        /// is then passed to each created view except waveAligningView, which has no such call
        /// here.
        /// </summary>
        public void ChangeXDigitalCount(int digitalCount)
        {
            this.Hopkinson.m_XDigitalCount = digitalCount;
            if (this.signalSelectedView != null)
            {
                this.signalSelectedView.ChangeXDigitalCount(digitalCount);
            }
            if (this.waveSnapshotView != null)
            {
                this.waveSnapshotView.ChangeXDigitalCount(digitalCount);
            }
            if (this.baselineSetView != null)
            {
                this.baselineSetView.ChangeXDigitalCount(digitalCount);
            }
            if (this.m_WaveHeaderAligningView != null)
            {
                this.m_WaveHeaderAligningView.ChangeXDigitalCount(digitalCount);
            }
            if (this.resultDisplayView != null)
            {
                this.resultDisplayView.ChangeXDigitalCount(digitalCount);
            }
        }
        /// <summary>
        /// This is the same as ChangeXDigitalCount for the Y axis, storing the count in the model's
        /// m_YDigialCount field.
        /// </summary>
        public void ChangeYDigitalCount(int digitalCount)
        {
            this.Hopkinson.m_YDigialCount = digitalCount;
            if (this.signalSelectedView != null)
            {
                this.signalSelectedView.ChangeYDigitalCount(digitalCount);
            }
            if (this.waveSnapshotView != null)
            {
                this.waveSnapshotView.ChangeYDigitalCount(digitalCount);
            }
            if (this.baselineSetView != null)
            {
                this.baselineSetView.ChangeYDigitalCount(digitalCount);
            }
            if (this.m_WaveHeaderAligningView != null)
            {
                this.m_WaveHeaderAligningView.ChangeYDigitalCount(digitalCount);
            }
            if (this.resultDisplayView != null)
            {
                this.resultDisplayView.ChangeYDigitalCount(digitalCount);
            }
        }

        /// <summary>
        /// Removing a newly created delegate works because delegate equality compares the target
        /// and the method, so the handlers attached in the Hopkinson setter are removed. Only views
        /// that were ever created are disposed.
        /// </summary>
        public void Dispose()
        {
            if (this.hopkinson != null)
            {
                this.hopkinson.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(hopkinson_PropertyChanged);
                this.hopkinson.OutputReport -= new Action<HopkinsonModel>(hopkinson_OutputReport);
            }
            if (this.signalSelectedView != null)
            {
                this.signalSelectedView.Dispose();
            }
            if (this.waveSnapshotView != null)
            {
                this.waveSnapshotView.Dispose();
            }
            if (this.baselineSetView != null)
            {
                this.baselineSetView.Dispose();
            }
            if (this.m_WaveHeaderAligningView != null)
            {
                this.m_WaveHeaderAligningView.Dispose();
            }
            if (this.waveAligningView != null)
            {
                this.waveAligningView.Dispose();
            }
            if (this.resultDisplayView != null)
            {
                this.resultDisplayView.Dispose();
            }
            
        }

        /// <summary>
        /// Passes a double-click on the title on to subscribers of MouseDoubleClick, if there are
        /// any.
        /// </summary>
        private void txtTitle_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.MouseDoubleClick != null)
                this.MouseDoubleClick();
        }
    }
}
