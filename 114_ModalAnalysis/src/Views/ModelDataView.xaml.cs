/*
 * Shows the tunnels of the current recognition model as preview curves in dhDataPreview, switches
 * grid columns between a pressure and a non-pressure layout, and hides tunnels by X, Y or Z
 * direction. Setup happens on Loaded, where DataContext is read as MDModel and its change events
 * are hooked; those events then drive the column layout, the filter and the preview. Preview
 * signals are built on a background thread that loads file data, hands the signals to the chart
 * through the Dispatcher and frees the loaded data again. A menu entry imports test files into the
 * current project.
 */
using Algorithm;
using Display;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// ModelDataView.xaml 的交互逻辑
    /// </summary>
    public partial class ModelDataView : UserControl, IStyleParamter, IDisposable
    {
        MDModel dataContext = null;
        /// <summary>
        /// Captions of the filter boxes ticked on load, matched ignoring case.
        /// </summary>
        static readonly string[] DefaultFilters = new string[] { "X", "Y", "Z" };
        /// <summary>
        /// Only the most recent preview thread is kept; a new selection tries to abort it while it
        /// is still running.
        /// </summary>
        Thread renderChartThread = null;
        public ModelDataView()
        {
            InitializeComponent();

            dhDataPreview.IsShowDoubleCursor = false;
            dhDataPreview.SetShowMode(ControlPurpose.DataDeal);

            Loaded += ModelDataView_Loaded;
        }

        private void ModelDataView_Loaded(object sender, RoutedEventArgs e)
        {
            // On the first load dataContext is still null here, so this only clears the preview;
            // the real refresh comes from RecognizeModel_Changed at the end of this handler.
            ViewSignalInfos();
            foreach (var ele in spFilter.Children)
            {
                if (ele is CheckBox)
                {
                    var cb = ele as CheckBox;
                    if (DefaultFilters.Count(F => string.Compare(F, cb.Content.ToString(), true) == 0) > 0)
                    {
                        cb.IsChecked = true;
                    }
                }
            }
            dataContext = DataContext as MDModel;
            // Applies the filter with the boxes just ticked, before any model event is hooked.
            cbDirectionFilter_Checked(null, null);
            if (dataContext != null)
            {
                // Each handler is removed before it is added, so a repeated Loaded leaves a single
                // subscription per event.
                dataContext.SelectedRecognizeModelChanged -= RecognizeModel_Changed;
                dataContext.SelectedRecognizeModelChanged += RecognizeModel_Changed;

                dataContext.TunnelSelectedChanged -= RecognizeModel_TunnelSelected;
                dataContext.TunnelSelectedChanged += RecognizeModel_TunnelSelected;

                dataContext.TunnelCleared -= RecognizeModel_TunnelCleared;
                dataContext.TunnelCleared += RecognizeModel_TunnelCleared;
            }

            ShowModels();

            // Called directly so the columns, preview and filter match the model's current state
            // without waiting for an event.
            RecognizeModel_Changed();

        }

        private void RecognizeModel_Changed()
        {
            // The pressure layout shows the two measure and two measure-direction columns and
            // hides the filter bar and the Bat, reference and single measure columns; the other
            // layout is its exact inverse.
            if (dataContext != null && dataContext.IsMeasurePressure)
            {
                ViewMeasurePressure();
            }
            else
            {
                ViewNotMeasurePressure();
            }
            ViewSignalInfos();
            cbDirectionFilter_Checked(null, null);
        }

        public void ViewMeasurePressure()
        {
            dgcolBat.Visibility = Visibility.Collapsed;
            spFilter.Visibility = Visibility.Collapsed;
            dgcolMeasure1.Visibility = Visibility.Visible;
            dgcolMeasure2.Visibility = Visibility.Visible;
            dgcolNotMeasure.Visibility = Visibility.Collapsed;
            dgrdColumnIsRefer.Visibility = Visibility.Collapsed;
            dgcolMeasureDirection1.Visibility = Visibility.Visible;
            dgcolMeasureDirection2.Visibility = Visibility.Visible;
            dgcolNotMeasureDirection.Visibility = Visibility.Collapsed;
        }

        public void ViewNotMeasurePressure()
        {
            dgcolBat.Visibility = Visibility.Visible;
            spFilter.Visibility = Visibility.Visible;
            dgcolMeasure1.Visibility = Visibility.Collapsed;
            dgcolMeasure2.Visibility = Visibility.Collapsed;
            dgcolNotMeasure.Visibility = Visibility.Visible;
            dgrdColumnIsRefer.Visibility = Visibility.Visible;
            dgcolMeasureDirection1.Visibility = Visibility.Collapsed;
            dgcolMeasureDirection2.Visibility = Visibility.Collapsed;
            dgcolNotMeasureDirection.Visibility = Visibility.Visible;
        }

        void ViewSignalInfos()
        {
            // A missing model or an empty tunnel list clears the preview instead of starting a
            // load.
            if (dataContext != null && dataContext.RecognizeModel != null && dataContext.RecognizeModel.Tunnels != null && dataContext.RecognizeModel.Tunnels.Count > 0)
            {
                RecognizeModel_TunnelSelected(null);
            }
            else
            {
                ClearPreviewSignals();
            }
        }

        void RecognizeModel_TunnelSelected(Tunnel t)
        {
            if (dataContext == null)
            {
                return;
            }

            List<Signal> signals = new List<Signal>();
            // The preview is rebuilt from every selected tunnel; this snapshot list is what the
            // worker thread iterates.
            var selectedTunnels = dataContext.RecognizeModel.Tunnels.Where(F => F.IsSelected).ToList();
            // Abort is tried only for a thread in the Running state, and any exception it throws
            // is ignored.
            if (renderChartThread != null && renderChartThread.ThreadState == ThreadState.Running)
            {
                try
                {
                    renderChartThread.Abort();
                }
                catch { }
            }
            if (selectedTunnels.Count == 0)
            {
                ClearPreviewSignals();
                return;
            }

            renderChartThread = new Thread(new ThreadStart(delegate()
                {
                    // Checked inside the thread, so a missing model or data file ends the work
                    // without touching the chart.
                    if (dataContext == null || dataContext.RecognizeModel == null || dataContext.RecognizeModel.DataFile.SelectedFile == null)
                    {
                        return;
                    }
                    try
                    {
                        Signal signal;
                        foreach (var v in selectedTunnels)
                        {
                            if (v.IsFromDataFile)
                            {
                                if (!v.IsDataLoaded)
                                {
                                    // File-backed tunnels load their samples on demand from the
                                    // selected data file; the sample array is dropped right after
                                    // the Signal is built.
                                    DataFile.LoadData(dataContext.RecognizeModel.DataFile.SelectedFile.Path, v);
                                }
                                signal = v.ToSignal();
                                signals.Add(signal);
                                v.Data = null;//释放资源
                            }
                            else
                            {
                                signals.Add(v.SingalInfo);
                            }
                        }
                        // AddLine works on a UI control, so it runs on the UI thread; Invoke
                        // blocks this thread until the chart has the signals.
                        Dispatcher.Invoke(new Action(delegate()
                        {
                            dhDataPreview.AddLine(signals.ToArray());
                        }));
                        // After drawing, file-backed tunnels are marked as not loaded, so the next
                        // selection reads them from the file again.
                        foreach (var v in selectedTunnels)
                        {
                            if (v.IsFromDataFile)
                            {
                                v.Data = null;
                                v.IsDataLoaded = false;
                            }
                        }
                    }
                    catch
                    {
                    }
                }));
            renderChartThread.Start();
        }

        void RecognizeModel_TunnelCleared()
        {
            ClearPreviewSignals();
        }

        #region IStyleParamter 成员

        /// <summary>
        /// 窗体显示参数改变时调用
        /// </summary>
        /// <param name="styleParam"></param>
        public void ParamChange(StyleParamter styleParam)
        {
            dhDataPreview.SetStyleParamter(styleParam);
        }

        public void RefreshParam()
        {
            dhDataPreview.GetChat().ReSetStyleParam();
        }
        #endregion
        void ClearPreviewSignals()
        {
            // An empty array leaves the chart with no curves.
            dhDataPreview.AddLine(new Signal[0]);
        }

        public void ShowLoading()
        {
            ccLoading.Visibility = Visibility.Visible;
        }

        public void HideLoading()
        {
            ccLoading.Visibility = Visibility.Collapsed;
        }

        void ShowModels()
        {
            // The panel is rebuilt from scratch, each model file giving one Border from
            // MAGlobal.ST.LoadModel.
            stkpModels.Children.Clear();
            if (MAGlobal.ST.ModelFiles != null)
            {
                Border model = null;
                foreach (var v in MAGlobal.ST.ModelFiles)
                {
                    model = MAGlobal.ST.LoadModel(v.Path);
                    stkpModels.Children.Add(model);
                }
            }
        }

        /// <summary>
        /// 过滤信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cbDirectionFilter_Checked(object sender, RoutedEventArgs e)
        {
            // Nothing is filtered until the tree has an ItemsSource of ProjectModel items.
            var source = trvwTunnels.ItemsSource as IEnumerable<ProjectModel>;
            if (source == null)
                return;
            foreach (var v in source)
            {
                var l = v.RunModels.SelectMany(t => t.Machines, (t, r) => new { t, r }).SelectMany(a => a.r.Tunnels, (a, s) => s).ToList(); //获取所有测点数据，存储在 l里
                l.ForEach(F => F.IsVisible = true); //各测点信号可见性均设为true
                // In pressure mode the loop over projects stops once the first project's tunnels
                // are made visible, so no direction filter is applied.
                if (dataContext != null && dataContext.IsMeasurePressure)
                {
                    break;
                }
                foreach (CheckBox cb in spFilter.Children) //遍历方向筛选框中的X，Y，Z选框
                {
                    // Each unticked box hides the tunnels whose display direction starts with its
                    // caption, ignoring case; tunnels without a TargetSignal are hidden as soon as
                    // any box is unticked. Example: with only Z unticked, a tunnel whose direction
                    // text begins with z is hidden while X and Y tunnels stay visible.
                    if (cb.IsChecked == false)
                    {
                        l.ForEach(F =>
                {
                    if (F.TargetSignal == null) //用于过滤方向可能不确定的测点
                    {
                        F.IsVisible = false;
                        return;
                    }
                    if (Tunnel.GetDisplayDirection(F.TargetSignal.GetCoordinate(), F.TargetSignal.GetDirection()).StartsWith(cb.Content.ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        F.IsVisible = false;
                    }
                });
                    }
                }
            }
        }
        //测点树状菜单显示在鼠标右键处
        private void popUpTreeView_Open(object sender, MouseButtonEventArgs e)
        {
            popupTreeViewMenu.IsOpen = true;
            popupTreeViewMenu.PlacementTarget = e.OriginalSource as UIElement;
            popupTreeViewMenu.Placement = PlacementMode.MousePoint;
        }
        //导入测试数据
        private void miLoadTest_Click(object sender, RoutedEventArgs e)
        {
            FenbeVel.WpfUtil.OpenFile(1155, "", (A) =>
            {
                // Only the extension of the chosen path is used; a case-insensitive match on dap
                // sends the file to AddOldRun, and any other file goes to AddRun.
                SystemGlobalOption.ParseString(A, out _, out _, out string ext);
                var isOldRun = false;
                if (string.Compare(ext, "dap", true) == 0) //DAP格式文件为原始数据文件
                {
                    isOldRun = true;
                }
                if (isOldRun)
                {
                    // Both branches do nothing while no project is open.
                    if (MAGlobal.ST.CurProject != null)
                    {
                        MAGlobal.ST.CurProject.AddOldRun(A);
                    }
                }
                else
                {
                    MAGlobal.ST.CurProject?.AddRun(A, true);
                }
            }, 1102);
        }
        /// <summary>
        /// 控件Dispose方法调用，防止编辑界面关闭后仍然回调停靠窗体代码
        /// </summary>
        public void Dispose()
        {
            // The hosted Windows Forms content is disposed and then detached from wfHost.
            wfHost.Dispose();
            wfHost.Child = null;
        }
    }
}
