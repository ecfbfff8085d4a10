/*
 * Lets the user pick active signals of the REMAINSTRESS and TORQUE types and a yellow-line time
 * for a rain-flow report. On export it checks those inputs and writes them into the export
 * parameters. SetParam fills an observable list of WpfSignal wrappers bound to the list box.
 * Changes to each wrapper's IsChecked keep the select-all box in sync, and a click on select-all
 * pushes its state back to every wrapper.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Algorithm;
using FenbeVel;
using ExportDataPlugin;
using PreviewControl;

namespace CommonReport.RainFlow
{
    /// <summary>
    /// RainFlowView.xaml 的交互逻辑
    /// </summary>
    public partial class RainFlowView : IReport
    {
        DataPreview              m_DataPreview;
        ObservableCollection<WpfSignal> m_WpfSignals;
        public RainFlowView()
        {
            InitializeComponent();
            m_WpfSignals=new ObservableCollection<WpfSignal>();
            listBoxSignal.ItemsSource = m_WpfSignals;
        }

        public void SetParam(IProject _IProject, CommonChart commonChart,DataPreview dataPreview)
        {
            // Dispose is reused here to drop the handlers and the previous wrappers, so SetParam
            // can be called again on the same view.
            Dispose();
            m_DataPreview = dataPreview;
            // The yellow-line box starts at the signal start time, which is the lower bound of the
            // range FillData accepts.
            txtYellowLinePos.Text = m_DataPreview.GetSignalStartTime().ToString();
            //显示找到活动的应力通道
            List<int> lstInputTypes = new List<int>();
            lstInputTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_REMAINSTRESS);
            lstInputTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_TORQUE);
            List<Signal> lstActiveRunSignal = new List<Signal>();
            _IProject.FindActiveRunSignal(lstInputTypes, ref lstActiveRunSignal, true, false);
            foreach (var columnSignalId in lstActiveRunSignal)
            {
                var wpfSignal = WpfSignal.CreateWpfSignal(columnSignalId);
                wpfSignal.PropertyChanged += wpfSignal_PropertyChanged;
                m_WpfSignals.Add(wpfSignal);
            }
            AddEvent();
        }

        private void wpfSignal_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsChecked":
                    // Select-all is ticked only when the scan finds no unchecked wrapper.
                    var isAll = true;
                    foreach (var signal in m_WpfSignals)
                    {
                        if (!signal.IsChecked)
                        {
                            isAll = false;
                            break;
                        }
                    }
                    ckAll.IsChecked = isAll;
                    break;
                default:
                    break;
            }
        }

        private void RemoveEvent()
        {
            ckAll.Click -= ckAll_Click;
        }

        private void AddEvent()
        {
            ckAll.Click += ckAll_Click;
        }

        void ckAll_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var isCheck = ckAll.IsChecked.Value;
            foreach (var signal in m_WpfSignals)
            {
                // Detaching the handler while setting each wrapper keeps the all-checked scan from
                // running and rewriting ckAll for every item.
                signal.PropertyChanged-=wpfSignal_PropertyChanged;
                signal.IsChecked = isCheck;
                signal.PropertyChanged += wpfSignal_PropertyChanged;
            }
        }
        
        public bool FillData(ExportUserSelTmpParam param)
        {
            // Outputs are reset first, so a failed check leaves an empty signal list and a yellow
            // line of -1.
            param.m_lstRainFlowSignal=new List<Signal>();
            param.m_dbYellowLine=-1;
            //获取瞬态点坐标
            param.m_nInstantIndex = m_DataPreview.GetIntantIndex();
            //获取黄线坐标
            var signalStartTime = m_DataPreview.GetSignalStartTime();
            var signalEndTime = m_DataPreview.GetSignalEndTime();
            var sYellowLinePos = txtYellowLinePos.Text;
            float fYellowLine = 0;
            // The text must parse as a float inside the inclusive signal range; for example, with
            // a range of 0 to 10, "12" or "abc" shows the range warning and returns false.
            if (string.IsNullOrEmpty(sYellowLinePos) ||
                !float.TryParse(sYellowLinePos, out fYellowLine) || fYellowLine < signalStartTime || fYellowLine > signalEndTime)
            {
                WpfUtil.WinMsgBox(string.Format(ObdeVio.MultiLanguage.GetText(20023),signalStartTime,signalEndTime), DHMsgBoxIcon.Warning);
                return false;
            }

            //获取通道
            var lstSelectSignals = GetSelectSignals();
            // At least one checked signal is required before any output is written.
            if (lstSelectSignals == null || lstSelectSignals.Count == 0)
            {
                WpfUtil.WinMsgBox(20024, DHMsgBoxIcon.Warning);
                return false;
            }
            // The outputs are assigned only after both checks pass.
            param.m_dbYellowLine = fYellowLine;
            param.m_lstRainFlowSignal = lstSelectSignals;

            return true;
        }

        List<Signal> GetSelectSignals()
        {
            // Keeps the checked wrappers' signals in list order.
            var lstSelectSignals = m_WpfSignals.
                Where(s => s.IsChecked).Select(s => s.m_Signal)
                .ToList();
            return lstSelectSignals;
        }

        #region IReport 成员


        public void Dispose()
        {
            RemoveEvent();
            foreach (var signal in m_WpfSignals)
            {
                signal.PropertyChanged -= wpfSignal_PropertyChanged;
            }
            // Clearing the bound collection also empties the list box.
            m_WpfSignals.Clear();
        }

        public System.Windows.Controls.UserControl GetUserControl()
        {
            return this;
        }

        #endregion
    }

}
