/*
 * Report page that lists the project's active type-205 signals in a grid, one row per signal. The
 * user can tick rows and choose a save type for each row. On export, the ticked signals and their
 * chosen types are written to the export parameters, and the first row's signal also supplies the
 * start angle and block count. The select-all box and the row boxes keep each other in step
 * through click handlers.
 */
using System.Collections.Generic;
using Algorithm;
using FenbeVel;
using Display;
using PreviewControl;
using System.Windows;
using System.Windows.Controls;
using ExportDataPlugin;
using ObdeVio;
using System.Collections.ObjectModel;


namespace CommonReport.TorreVia
{
    /// <summary>
    /// 注塑分析参数
    /// </summary>
    public partial class InjectionAnalysisView : UserControl, IReport
    {
        IProject m_Project = null;
        ObservableCollection<WPFInjectParam> m_ObsWPFInjectParam = null;//注塑参数集合

        public InjectionAnalysisView()
        {
            InitializeComponent();
            // The grid is bound once to this collection; later refills clear it and add to it, so
            // the binding stays valid.
            m_ObsWPFInjectParam = new ObservableCollection<WPFInjectParam>();
            mDataGrid.ItemsSource = m_ObsWPFInjectParam;
        }

        #region IUserControlPreview 成员
        /// <summary>
        /// 初始化参数
        /// </summary>
        /// <param name="_IProject"></param>
        /// <param name="commonChart"></param>
        /// <param name="dataPreview"></param>
        public void SetParam(IProject _IProject, CommonChart commonChart, DataPreview dataPreview)
        {
            m_ObsWPFInjectParam.Clear();
            m_Project = _IProject;

            //step 1
            InitUI();
            AddEvent();
        }

        /// <summary>
        /// 添加数据至界面
        /// </summary>
        private void InitUI()
        {
            //clear
            m_ObsWPFInjectParam.Clear();

            //获取注塑分析信号
            List<int> lstSignalIDType = new List<int>() { 205 };
            List<Algorithm.Signal> lstSignal = new List<Algorithm.Signal>();
            m_Project.FindActiveRunSignal(lstSignalIDType, ref  lstSignal);
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }

            WPFInjectParam m_WPFInjectParam = null;
            foreach (Algorithm.Signal signal in lstSignal)
            {
                // Each signal becomes one row built by CreateWPFInjectParam.
                m_WPFInjectParam = WPFInjectParam.CreateWPFInjectParam(signal);
                m_ObsWPFInjectParam.Add(m_WPFInjectParam);
            }
        }
        /// <summary>
        /// 注册事件
        /// </summary>
        private void AddEvent()
        {
        }
        /// <summary>
        /// 反注册事件
        /// </summary>
        private void DelEvent()
        {
        }
        /// <summary>
        /// 填充数据，导出数据
        /// </summary>
        /// <param name="param"></param>
        /// <returns>有注塑参数时为true</returns>
        public bool FillData(ExportUserSelTmpParam param)
        {
            // With no rows, nothing is written to param and the export reports false.
            if (m_ObsWPFInjectParam.Count == 0)
            {
                return false;
            }
            param.OutPutType = 0;
            // A new dictionary replaces any earlier one. Dictionary.Add throws if two checked rows
            // hold the same signal.
            param.m_DicSaveType = new Dictionary<Signal, string>();
            foreach (WPFInjectParam WPFInjectparam in m_ObsWPFInjectParam)
            {
                if (WPFInjectparam.ISChecked)
                {
                    param.m_DicSaveType.Add(WPFInjectparam.CurrentSignal, WPFInjectparam.StrSelectType);
                }
            }

            //取输入参数
            object objStartAngle = null;
            // The start angle and block count come from the first row's signal whether or not that
            // row is checked. A missing parameter falls back to 0, and a found value is unboxed as
            // float, so it must be stored as a float.
            bool bFind = m_ObsWPFInjectParam[0].CurrentSignal.GetParamValue("InjectStartAngle",null, out objStartAngle);
            if(bFind)
            {
                param.m_fStartAngle = (float)objStartAngle;
            }
            else
            {
                param.m_fStartAngle = 0;
            }

            param.m_nAllBlockSize = m_ObsWPFInjectParam[0].CurrentSignal.GetBlockCount();        
            return true;
        }
        /// <summary>
        /// 反注册。
        /// </summary>
        public void Dispose()
        {
            m_ObsWPFInjectParam.Clear();
            DelEvent();
        }
        /// <summary>
        /// 返回界面。
        /// </summary>
        /// <returns></returns>
        public UserControl GetUserControl()
        {
            return this;
        }
        #endregion



        /// <summary>
        /// Copies the chosen ComboBoxItem's content text into the row bound to that combo box.
        /// </summary>
        private void cbSelectType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb == null)
            {
                return;
            }
            if (cb.DataContext == null)
            {
                return;
            }
            WPFInjectParam MyData = cb.DataContext as WPFInjectParam;
            MyData.StrSelectType = (cb.SelectedItem as ComboBoxItem).Content.ToString();
        }      
        /// <summary>
        /// Sets every row's check state to match the select-all box; an indeterminate (null) state
        /// counts as unchecked.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            foreach (var para in m_ObsWPFInjectParam)
            {
                para.ISChecked = cbAllSelect.IsChecked == true;
            }
        }
        /// <summary>
        /// After a row click, the select-all box shows checked only when every row is checked; with
        /// no rows it becomes checked.
        /// </summary>
        private void ckSelect_Click(object sender, RoutedEventArgs e)
        {
            bool bIsAllSelectChecked = true;
            foreach (var para in m_ObsWPFInjectParam)
            {
                if (!para.ISChecked)
                {
                    bIsAllSelectChecked = false;
                    break;
                }
            }
            cbAllSelect.IsChecked = bIsAllSelectChecked;
        }

    }

}
