/*
 * Hosts the collection, pressure and load steps of a loading workflow. Whenever the bound
 * LoadingModel's LoadingStep changes, it swaps the matching view into BorderContent, and it
 * exports each step's results to Excel workbooks. Setting Loading attaches the model's step
 * changes and its three report events. Each report handler asks for a file name on the UI thread,
 * shows the ccLoading overlay and writes the workbook on a background delegate. It then returns to
 * the UI thread through the Dispatcher to hide the overlay and offer to open the file. The
 * pressure report reads back the workbook written by the collection report, from the folder and
 * name that report stored in the model, so the collection export must come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using ViewControl;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Threading;
using MSOffice;

namespace ViewControl.Views
{
    /// <summary>
    /// Interaction logic for MainPanel.xaml
    /// </summary>
    public partial class MainPanel : UserControl
    {
        /// <summary>
        /// 样式参数
        /// </summary>
        public Display.StyleParamter StyleParam { get; set; }

        private LoadingModel loading;
        /// <summary>
        /// 绑定模块
        /// </summary>
        public LoadingModel Loading 
        {
            get { return loading; }
            set 
            {
                // The view for the model's current step is shown before the model becomes the
                // DataContext.
                loading = value;
                SetBorderContentView(loading);
                loading.PropertyChanged += new PropertyChangedEventHandler(loading_PropertyChanged);
                loading.OutputCollectionReport += new Action<LoadingModel>(loading_OutputCollectionReport);
                loading.OutputPressureReport += new Action<LoadingModel>(loading_OutputPressureReport);
                loading.OutputLoadReport += new Action<LoadingModel>(loading_OutputLoadReport);
                DataContext = loading;
            }
        }

        private void loading_OutputCollectionReport(LoadingModel model)
        {
            string fn = "";
            FenbeVel.WpfUtil.SaveFile(4059, "", delegate(string A)
            {
                fn = A;
            }, 4030, false);

            // When fn is still empty or whitespace after SaveFile, the export ends without writing
            // anything.
            if (string.IsNullOrWhiteSpace(fn))
                return;

            // The overlay is shown on the UI thread, before the work moves off it.
            ccLoading.Visibility = Visibility.Visible;

            // The export runs through the delegate's BeginInvoke on a thread-pool thread so the UI
            // stays responsive. ccLoading may only be changed on the UI thread, hence the
            // Dispatcher calls inside.
            Action action = new Action(delegate()
            {
                try
                {
                    // Only names ending in xlsx are written; any other name skips the write but
                    // still reaches the completion message.
                    if (fn.EndsWith("xlsx", StringComparison.CurrentCultureIgnoreCase))
                        OutputCollection(fn, model);
                }
                catch (Exception exp)
                {
                    // A failure is logged and the overlay hidden, and no completion message
                    // appears.
                    ObdeVio.Utility.WriteLog(string.Format("loading_OutputReport Error\t{0}\r\n{1}", exp.Message,
                        exp.StackTrace));
                    this.Dispatcher.BeginInvoke(new Action(() => ccLoading.Visibility = Visibility.Collapsed));
                    return;
                }

                this.Dispatcher.BeginInvoke(new Action(() =>
                  {
                      ccLoading.Visibility = Visibility.Collapsed;
                      // Message text 4064 is formatted with the file name; when the box returns
                      // true, the workbook is opened with its associated program.
                      if (FenbeVel.DHMsgBox.Show(string.Format(ObdeVio.MultiLanguage.GetText(4064), fn), 
                          FenbeVel.DHMsgBoxIcon.Information, null, false, 9
                          ))
                          Process.Start(fn);
                  }));
            });

            action.BeginInvoke(null, null);
        }

        private void loading_OutputPressureReport(LoadingModel model)
        {
            string fn = "";

            // The pressure data are read from the collection workbook before the save dialog
            // appears; a null result has already shown its own error message.
            float[] PressureData = GetWorkingData(model);
            if (PressureData == null)
                return;


            FenbeVel.WpfUtil.SaveFile(4059, "", delegate(string A)
            {
                fn = A;
            }, 4030, false);

            if (string.IsNullOrWhiteSpace(fn))
                return;

            ccLoading.Visibility = Visibility.Visible;

            Action action = new Action(delegate()
            {
                try
                {
                    if (fn.EndsWith("xlsx", StringComparison.CurrentCultureIgnoreCase))
                        OutputPressure(fn, model, PressureData);
                }
                catch (Exception exp)
                {
                    ObdeVio.Utility.WriteLog(string.Format("loading_OutputReport Error\t{0}\r\n{1}", exp.Message,
                        exp.StackTrace));
                    this.Dispatcher.BeginInvoke(new Action(() => ccLoading.Visibility = Visibility.Collapsed));
                    return;
                }

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ccLoading.Visibility = Visibility.Collapsed;
                    if (FenbeVel.DHMsgBox.Show(string.Format(ObdeVio.MultiLanguage.GetText(4064), fn),
                        FenbeVel.DHMsgBoxIcon.Information, null, false, 9
                        ))
                        Process.Start(fn);
                }));
            });

            action.BeginInvoke(null, null);
        }

        private void loading_OutputLoadReport(LoadingModel model)
        {
            // The six Vm selections must all differ; otherwise an error is shown and nothing is
            // exported.
            bool isRight = CheckVMRight();

            if (!isRight)
            {
                FenbeVel.WpfUtil.WinMsgBox(32167, FenbeVel.DHMsgBoxIcon.Error);
                return;
            }

            string fn = "";
            int total = 0;
            // CalculateLoadInfo sets total to the number of result rows; zero rows or a null array
            // end the export before any dialog.
            float[][] resultData = loading.CalculateLoadInfo(ref total);
            if (total == 0 || resultData == null)
                return;
            FenbeVel.WpfUtil.SaveFile(4059, "", delegate(string A)
            {
                fn = A;
            }, 4030, false);

            if (string.IsNullOrWhiteSpace(fn))
                return;

            ccLoading.Visibility = Visibility.Visible;

            Action action = new Action(delegate()
            {
                try
                {
                    if (fn.EndsWith("xlsx", StringComparison.CurrentCultureIgnoreCase))
                        OutputLoad(fn, model, resultData, total);
                }
                catch (Exception exp)
                {
                    ObdeVio.Utility.WriteLog(string.Format("loading_OutputReport Error\t{0}\r\n{1}", exp.Message,
                        exp.StackTrace));
                    this.Dispatcher.BeginInvoke(new Action(() => ccLoading.Visibility = Visibility.Collapsed));
                    return;
                }

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ccLoading.Visibility = Visibility.Collapsed;
                    if (FenbeVel.DHMsgBox.Show(string.Format(ObdeVio.MultiLanguage.GetText(4064), fn),
                        FenbeVel.DHMsgBoxIcon.Information, null, false, 9
                        ))
                        Process.Start(fn);
                }));
            });

            action.BeginInvoke(null, null);
        }

        private void loading_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only LoadingStep changes swap the view.
            if (e.PropertyName == "LoadingStep")
            {
                SetBorderContentView(sender);
            }
        }

        /// <summary>
        /// Each view is created once, on the first visit to its step, and reused after that.
        /// Creating the pressure or load view also sets the model's Date to the current date as
        /// yyyyMMdd.
        /// </summary>
        private void SetBorderContentView(object sender)
        {
            LoadingModel loading = sender as LoadingModel;
            if (loading != null)
            {
                switch (loading.LoadingStep)
                {
                    case LoadingStep.Collection:
                        {
                            if (collectionView == null)
                            {
                                collectionView = new CollectionView();
                            }
                            BorderContent.Child = collectionView;
                            break;
                        }
                    case LoadingStep.Pressure:
                        {
                            if (pressureView == null)
                            {
                                pressureView = new PressureView(loading);
                                this.loading.LoadParamModel.Date = DateTime.Now.ToString("yyyyMMdd");
                            }
                            BorderContent.Child = pressureView;
                            break;
                        }
                    case LoadingStep.Load:
                        {
                            if (loadView == null)
                            {
                                List<WpfSignal> signal = this.loading.m_DataMgr.GetSignals();
                                // The load step needs at least six signals. With fewer, an error
                                // is shown, the step is set back to Collection and the child is
                                // not changed here. loadView stays null, so the check runs again
                                // on the next visit.
                                if (signal.Count < 6)
                                {
                                    FenbeVel.WpfUtil.WinMsgBox(32166, FenbeVel.DHMsgBoxIcon.Error);
                                    loading.LoadingStep = LoadingStep.Collection;
                                    return;
                                }
                                loadView = new LoadView(this.loading);
                                loadView.InitVMInfo(signal);
                                this.loading.LoadParamModel.Date = DateTime.Now.ToString("yyyyMMdd");
                            }
                            BorderContent.Child = loadView;
                            break;
                        }
                }
            }
        }

        private Algorithm.IProject project;

        public MainPanel(Algorithm.IProject prj)
        {
            project = prj;

            InitializeComponent();
        }

        /// <summary>
        /// Public so that LoadingChat can rebuild its data table; it stays null until the
        /// Collection step is first shown.
        /// </summary>
        public CollectionView collectionView;
        public PressureView pressureView;
        public LoadView loadView;

        public void ResetStyle(Display.StyleParamter sp)
        {
            // A null style leaves the current look as it is.
            if (sp == null)
                return;

            // Errors from applying styles are ignored, so the header colour below is still
            // derived.
            try
            {
                FenbeVel.StyleManager.ManageStyles(this, sp);
            }
            catch
            {
            }

            // ClrHeaderPanel is derived from the chart panel colour through ChangeColor with -0.3
            // and stored in the control's resources, replacing any earlier value.
            var brush = TryFindResource("ClrChartPanel") as SolidColorBrush;
            if (brush != null)
            {
                Color color = FenbeVel.StyleManager.ChangeColor(brush.Color, -0.3f);
                SolidColorBrush _brush = new SolidColorBrush(color);
                Resources["ClrHeaderPanel"] = _brush;
            }
        }

        #region 导出结果方法

        private void OutputCollection(string fileName, LoadingModel model)
        {
            // Folder and base name are kept in the model so GetWorkingData can reopen this
            // workbook later; for C:\data\run1.xlsx they become C:\data and run1.
            loading.LoadParamModel.FilePath = fileName.Substring(0, fileName.LastIndexOf('\\'));
            loading.LoadParamModel.FileName = fileName.Substring(fileName.LastIndexOf('\\') + 1, fileName.LastIndexOf('.') - fileName.LastIndexOf('\\') - 1);
            try
            {
                MSExcel.Create(false);

                MSExcel.SetMergeCellValue(1, 1, 2, ObdeVio.MultiLanguage.GetText(32115));
                MSExcel.SetMergeCellValue(2, 1, 2, ObdeVio.MultiLanguage.GetText(32116));

                // Row 1 carries the channel numbers 1 to 8 in columns 3 to 10, so channel id y (0
                // to 7) lands in column y + 3.
                for (int i = 0; i < 8; i++)
                {
                    MSExcel.SetCellValue(1, i + 3, i + 1);

                }

                for (int y = 0; y < 8; y++)
                {

                    // Row 2 gets each zero reading in its channel's column; readings with a ChnId
                    // outside 0 to 7 are not written.
                    for (int j = 0; j < model.LoadParamModel.ZeroData.Count; j++)
                    {
                        if (model.LoadParamModel.ZeroData[j].ChnId == y)
                        {
                            MSExcel.SetCellValue(2, y + 3, model.LoadParamModel.ZeroData[j].Data);

                        }
                    }

                    // Working rows start at row 3, one per working item, with its id and name in
                    // columns 1 and 2 and each signal value in its channel's column.
                    for (int j = 0; j < model.LoadParamModel.WorkingData.Count; j++)
                    {
                        MSExcel.SetCellValue(j + 3, 1, model.LoadParamModel.WorkingData[j].Id);
                        MSExcel.SetCellValue(j + 3, 2, model.LoadParamModel.WorkingData[j].WorkingName);

                        for (int index = 0; index < model.LoadParamModel.WorkingData[j].SignalData.Count; index++)
                        {
                            if (model.LoadParamModel.WorkingData[j].SignalData[index].ChnId == y)
                            {
                                MSExcel.SetCellValue(j + 3, y + 3, model.LoadParamModel.WorkingData[j].SignalData[index].Data);
                            }
                        }
                    }
                }

                MSExcel.Format();

                MSExcel.Save(fileName, false);

            }
            finally
            {
                // Close runs even after a failed Save, so the Excel instance is released.
                // Exceptions inside the try are passed on to the caller, which logs them.
                MSExcel.Close();
            }
        }

        private void OutputPressure(string fileName, LoadingModel model, float[] PressureData)
        {
            try
            {
                MSExcel.Create(false);

                MSExcel.SetCellValue(1, 1, ObdeVio.MultiLanguage.GetText(32143));	//载荷输入文件名
                MSExcel.SetCellValue(2, 1, ObdeVio.MultiLanguage.GetText(32118));	//测试日期
                MSExcel.SetCellValue(3, 1, ObdeVio.MultiLanguage.GetText(32142));	//采集通道
                MSExcel.SetCellValue(4, 1, ObdeVio.MultiLanguage.GetText(32163));	//调压分配

                // Rows 1 to 4 carry labels in column 1, and the first three also carry their
                // values in column 2.
                int nsensor = model.LoadParamModel.CollectionChannel;
                MSExcel.SetCellValue(1, 2, model.LoadParamModel.SensorNo);
                MSExcel.SetCellValue(2, 2, model.LoadParamModel.Date);
                MSExcel.SetCellValue(3, 2, nsensor);
                int tmp = model.LoadParamModel.NStep;

                // Rows 6 to 5 + NStep list each pressure step with a KPa suffix.
                for (int i = 0; i < loading.LoadParamModel.NStep; i++)
                {
                    MSExcel.SetCellValue(6 + i, 1, loading.LoadParamModel.AdjustData[i] + "KPa");
                }

                int row = 0;
                int col = 0;
                int pannel = 0;

                // PressureData fills NStep values per column starting at column 2. Even columns
                // fill downwards and odd columns upwards, and the row does not move at a column
                // boundary, so each down and up pair lines up on the same pressure steps. With
                // NStep 3 and six values, column 2 takes rows 6, 7, 8 and column 3 takes rows 8,
                // 7, 6.
                for (int y = 0; y < PressureData.Length; y++)
                {
                    col = y / tmp;
                    MSExcel.SetCellValue(6 + row, col + 2, PressureData[y]);
                    if (col % 2 == 0)
                    {
                        pannel = 0;
                    }
                    else
                    {
                        pannel = 1;
                    }
                    if ((y + 1) % tmp != 0)
                    {
                        if (pannel == 0)
                        {
                            row++;
                        }
                        else
                        {
                            row--;
                        }
                    }
                }

                // The six summary rows start at 7 + NStep, leaving one blank row after the step
                // rows.
                MSExcel.SetCellValue(7 + tmp, 1, ObdeVio.MultiLanguage.GetText(32135));
                MSExcel.SetCellValue(7 + tmp, 2, model.LoadParamModel.FSlope);

                MSExcel.SetCellValue(8 + tmp, 1, ObdeVio.MultiLanguage.GetText(32136));
                MSExcel.SetCellValue(8 + tmp, 2, model.LoadParamModel.FZeroOffset);


                MSExcel.SetCellValue(9 + tmp, 1, ObdeVio.MultiLanguage.GetText(32137));
                MSExcel.SetCellValue(9 + tmp, 2, model.LoadParamModel.FLinear);

                MSExcel.SetCellValue(10 + tmp, 1, ObdeVio.MultiLanguage.GetText(32138));
                MSExcel.SetCellValue(10 + tmp, 2, model.LoadParamModel.FSlow);

                MSExcel.SetCellValue(11 + tmp, 1, ObdeVio.MultiLanguage.GetText(32139));
                MSExcel.SetCellValue(11 + tmp, 2, model.LoadParamModel.FRepeat);

                MSExcel.SetCellValue(12 + tmp, 1, ObdeVio.MultiLanguage.GetText(32140));
                MSExcel.SetCellValue(12 + tmp, 2, model.LoadParamModel.FPrecision);

                MSExcel.Format();
                MSExcel.Save(fileName, false);
            }
            finally
            {
                MSExcel.Close();
            }
        }

        private void OutputLoad(string fileName, LoadingModel model, float[][] resultData, int total)
        {
            try
            {
                MSExcel.Create(false);

                MSExcel.SetCellValue(1, 1, ObdeVio.MultiLanguage.GetText(32164));		//标定K
                MSExcel.SetCellValue(2, 1, "Balance(Kg Kg.n)");
                MSExcel.SetCellValue(3, 1, ObdeVio.MultiLanguage.GetText(32165));		//数据
                MSExcel.SetCellValue(3, 2, "Z");
                MSExcel.SetCellValue(3, 3, "A");
                MSExcel.SetCellValue(3, 4, "N");
                MSExcel.SetCellValue(3, 5, "Mz");
                MSExcel.SetCellValue(3, 6, "Z");
                MSExcel.SetCellValue(3, 7, "My");
                MSExcel.SetCellValue(3, 8, "A");
                MSExcel.SetCellValue(3, 9, "Mx");

                // Rows 4 to 3 + total hold entries 0 to 8 of each result row in columns 1 to 9.
                for (int stepCount = 0; stepCount < total; stepCount++)
                {
                    
                    float[] dataRow = resultData[stepCount];

                    for (int dataCol = 0; dataCol < 9; dataCol++)
                    {
                        MSExcel.SetCellValue(4 + stepCount, dataCol + 1, dataRow[dataCol]);
                    }
                }

                // A second header row follows the data at 4 + total. With total 2, the data rows
                // are 4 and 5, this header is row 6 and the output rows are 7 and 8.
                MSExcel.SetCellValue(4 + total, 1, ObdeVio.MultiLanguage.GetText(32141)); //加载输出
                MSExcel.SetCellValue(4 + total, 2, "N");
                MSExcel.SetCellValue(4 + total, 3, "Z");
                MSExcel.SetCellValue(4 + total, 4, "A");
                MSExcel.SetCellValue(4 + total, 5, "Mz/N");
                MSExcel.SetCellValue(4 + total, 6, "My/Z");
                MSExcel.SetCellValue(4 + total, 7, "Mx/A");


                for (int i = 0; i < total; i++)
                {
                    float[] dataRow = resultData[i];

                    // Output rows repeat entry 0 in column 1 and put entries 9 to 14 into columns
                    // 2 to 7, so each result row needs at least 15 entries.
                    MSExcel.SetCellValue(5 + total + i, 1, dataRow[0]);

                    for (int j = 9; j < 15; j++)
                    {
                        MSExcel.SetCellValue(5 + total + i, j - 7, dataRow[j]);
                    }

                }

                MSExcel.Format();
                MSExcel.Save(fileName, false);
            }
            finally
            {
                MSExcel.Close();
            }
        }

        private float[] GetWorkingData(LoadingModel model)
        {
            // Reopens the workbook that OutputCollection wrote, from the folder and name it
            // stored; if opening fails, an error is shown and null is returned.
            string output = loading.LoadParamModel.FilePath + @"\" + loading.LoadParamModel.FileName + ".xlsx";

            if (!MSExcel.Open(output))
            {
                FenbeVel.WpfUtil.WinMsgBox(32161, FenbeVel.DHMsgBoxIcon.Error);
                return null;
            }

            int sensor = model.LoadParamModel.CollectionChannel;
            int totalRow = 0;
            int totalCol = 0;
            MSExcel.GetUsedRange(ref totalRow, ref totalCol);
            int nStep = model.LoadParamModel.NStep;
            // The two header rows are not data, so total counts the working rows. It must be a
            // whole number of down and up runs of NStep values: NStep 5 accepts 10 or 20 rows but
            // not 12.
            int total = totalRow - 2;

            if (total % (nStep*2) != 0)
            {
                FenbeVel.WpfUtil.WinMsgBox(32157, FenbeVel.DHMsgBoxIcon.Error);
                MSExcel.Dispose();
                return null;
            }

            float[] data = new float[total];

            // Column sensor + 2 is the one whose row-1 header is the number sensor, so
            // CollectionChannel counts channels from 1. An empty first data cell is rejected.
            string colName = MSExcel.GetCellValue(3, sensor +2);
            if (colName == "")
            {
                FenbeVel.WpfUtil.WinMsgBox(32162, FenbeVel.DHMsgBoxIcon.Error);
                MSExcel.Dispose();
                return null;
            }

            try
            {
                // Reads rows 3 to total + 2; any cell that float.Parse rejects is logged, reported
                // in a message and makes the method return null.
                for (int i = 3; i < total + 3; i++)
                {
                    data[i-3] = float.Parse(MSExcel.GetCellValue(i, sensor +2));
                }
            }
            catch (Exception exp)
            {
                ObdeVio.Utility.WriteLog(string.Format("GetWorkingData Error\t{0}\r\n{1}", exp.Message,
                    exp.StackTrace));
                FenbeVel.WpfUtil.WinMsgBox(32162, FenbeVel.DHMsgBoxIcon.Error);
                return null;
            }
            finally
            {
                // Dispose runs on both the success path and the parse-failure path.
                MSExcel.Dispose();
            }

            return data;
        }

        private bool CheckVMRight()
        {
            // Returns false when any two of the six Vm values are equal, checking every ordered
            // pair; two nulls also count as equal.
            List<string> vmList = new List<string>();
            vmList.Add(loading.Vm1);
            vmList.Add(loading.Vm2);
            vmList.Add(loading.Vm3);
            vmList.Add(loading.Vm4);
            vmList.Add(loading.Vm5);
            vmList.Add(loading.Vm6);
            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 6; j++)
			    {
			        if (vmList[i] == vmList[j] && i != j)
	                    return false;
			    }
                
            }
            return true;

        }
        #endregion
    }


}
