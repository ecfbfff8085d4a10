using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using ZalneBex;
using ObdeVio;
using FenbeVel;

namespace ParamCommonControl
{
    /// <summary>
    ///     非力测量(外推)：单通道多量程设备的模态频谱信号的测点编辑，与MeasureForceWindow的时域信号编辑相对
    /// </summary>
    public class MeasureUnForceWindow : Window
    {
        private readonly PointEditGrid pointEditGrid = new PointEditGrid();

        public MeasureUnForceWindow()
        {
            var panel = new DockPanel { Margin = new Thickness(5) };
            var btnIncrease = new Button { Content = "+", HorizontalAlignment = HorizontalAlignment.Left };
            btnIncrease.Click += (s, e) => this.pointEditGrid.IncreaseTestNo();
            DockPanel.SetDock(btnIncrease, Dock.Top);
            panel.Children.Add(btnIncrease);
            panel.Children.Add(this.pointEditGrid);
            this.Content = panel;
        }

        public void SetParam(ILookupSignal onlineQuery, IProject iProject, bool isAnalysis)
        {
            ILookupSignal look = isAnalysis ? iProject.GetRunLookupSignal(iProject.GetActiveRunInfo().RunSerialNumber) : onlineQuery;
            List<SpectrumSignal> lst = AlgoUtil.GetModelSpectrumSignal(look, true, true);
            this.pointEditGrid.InitDataGrid(lst);
        }

        public void Dispose()
        {
            this.pointEditGrid.Dispose();
        }
    }
}
