/*
 * Lets the user edit the bind-belt calibration settings obtained from ControlsManage: belt count,
 * points per belt, calibration level count, unit, test mode, date, a signal per point and a load
 * per level. Two observable collections feed dataGridL (one row per point) and dataGridR (one row
 * per level). Change handlers write into m_StruBindBeltCalibrateSetting as the user edits and
 * raise m_IsParamChange. The OK button copies the whole UI back, saves to file when a path was
 * given and something changed, rebuilds the calibration info and switches the view. SetParam must
 * run before any handler fires, since the handlers use the settings and the manager it stores.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// BindParamSetup.xaml 的交互逻辑
    /// </summary>
    public partial class BindParamSetup : UserControl
    {
        //保存绑带测试参数集合
        ObservableCollection<WPFAdjustPoint> m_ObsWPFBindBeltTestParam;
        //保存绑带测试受力集合
        ObservableCollection<WPFCalibrationHeavy> m_ObsWPFCalibrationHeavy;
        //绑带测试标定信息
        StruBindBeltCalibrateSetting m_StruBindBeltCalibrateSetting;
        ControlsManage m_ControlsMarage;
        private Common.IMainController m_MainController;
        private Algorithm.ILookupSignal m_ILookupSignal;
        //路径
        private string m_StrFilePath;
        //绑带测试参数发生了变化
        private bool m_IsParamChange;
        /// <summary>
        /// Stays true until SetParam is called with isLoadFile or OK is pressed; while true, the
        /// first OK counts as a change.
        /// </summary>
        private bool isFirstLoad;

        public BindParamSetup()
        {
            InitializeComponent();
            m_ObsWPFBindBeltTestParam = new ObservableCollection<WPFAdjustPoint>();
            m_ObsWPFCalibrationHeavy = new ObservableCollection<WPFCalibrationHeavy>();
            dataGridL.ItemsSource = m_ObsWPFBindBeltTestParam;
            dataGridR.ItemsSource = m_ObsWPFCalibrationHeavy;
            isFirstLoad = true;
        }
        //设置参数
        public void SetParam(Common.IMainController iMainController, ControlsManage manage, Algorithm.ILookupSignal iLookupSignal,bool isLoadFile, string filePath = "")
        {
            // Handlers are detached while InitUI fills the controls, so loading values neither
            // marks a change nor reshapes the lists; they are attached again afterward.
            Delevent();
            m_MainController = iMainController;
            m_ILookupSignal = iLookupSignal;
            // An empty path means OK never writes the settings to a file.
            m_StrFilePath = filePath;
            m_ControlsMarage = manage;
            //获得绑带测试定标的数据
            m_StruBindBeltCalibrateSetting = m_ControlsMarage.GetBindBeltTestCal().GetStruBindBeltCalibrateSetting();
            InitUI();
            Addevent();
            if (isLoadFile)
            {
                isFirstLoad = false;
            }
        }

        private void InitUI()
        {
            // Combo indices are zero-based, so index 0 stands for one belt.
            cbAllTestNum.SelectedIndex = m_StruBindBeltCalibrateSetting.nBindBeltNumber - 1;
            nbPerTestPoints.Value = m_StruBindBeltCalibrateSetting.nMeasPointsCount;
            nbAddLevelss.Value = m_StruBindBeltCalibrateSetting.nCalibrationClass;
            // Any unit other than "N" selects the second entry.
            cbUnit.SelectedIndex = m_StruBindBeltCalibrateSetting.cUnit == "N" ? 0 : 1;
            // The mode index equals nMeasType: 0 for single-sided, 1 for double-sided.
            cbTestMode.SelectedIndex = m_StruBindBeltCalibrateSetting.nMeasType;
            tbDateTime.Text = m_StruBindBeltCalibrateSetting.cCalibrationDate;
            m_ObsWPFBindBeltTestParam.Clear();
            m_ObsWPFCalibrationHeavy.Clear();
            for (int i = 0; i < m_StruBindBeltCalibrateSetting.nCalibrationChanMap.Count; i++)
            {
                m_ObsWPFBindBeltTestParam.Add(new WPFAdjustPoint() { ID = i + 1, SelectSignal = m_StruBindBeltCalibrateSetting.nCalibrationChanMap[i] });
            }
            for (int i = 0; i < m_StruBindBeltCalibrateSetting.nCalibrationHeavy.Count; i++)
            {
                m_ObsWPFCalibrationHeavy.Add(new WPFCalibrationHeavy() { ID = i + 1, CalibrationHeavy = m_StruBindBeltCalibrateSetting.nCalibrationHeavy[i] });
            }
            // Filling the grids is not a user change, so the flag is cleared.
            m_IsParamChange = false;
        }

        private void Addevent()
        {
            cbAllTestNum.SelectionChanged += new SelectionChangedEventHandler(cbAllTestNum_SelectionChanged);
            nbPerTestPoints.ValueChanged += new RoutedEventHandler(nbPerTestPoints_ValueChanged);
            nbAddLevelss.ValueChanged += new RoutedEventHandler(nbAddLevelss_ValueChanged);
            cbUnit.SelectionChanged += new SelectionChangedEventHandler(cbUnit_SelectionChanged);
            cbTestMode.SelectionChanged += new SelectionChangedEventHandler(cbTestMode_SelectionChanged);
        }
        private void Delevent()
        {
            cbAllTestNum.SelectionChanged -= new SelectionChangedEventHandler(cbAllTestNum_SelectionChanged);
            nbPerTestPoints.ValueChanged -= new RoutedEventHandler(nbPerTestPoints_ValueChanged);
            nbAddLevelss.ValueChanged -= new RoutedEventHandler(nbAddLevelss_ValueChanged);
            cbUnit.SelectionChanged -= new SelectionChangedEventHandler(cbUnit_SelectionChanged);
            cbTestMode.SelectionChanged -= new SelectionChangedEventHandler(cbTestMode_SelectionChanged);
        }
        private void CheckAlarm()
        {
            // Double-sided mode needs an even point count, because points are read in pairs.
            if (this.cbTestMode.SelectedIndex == 1 && (int)nbPerTestPoints.Value % 2 != 0)
            {
                MessageBox.Show("双面贴片下，测点数只能为偶数!");
            }
        }

        private void cbUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string strUnit = (cbUnit.SelectedItem as ComboBoxItem).Content.ToString();
            // Only a real difference marks the parameters as changed.
            if (m_StruBindBeltCalibrateSetting.cUnit != strUnit)
            {
                m_StruBindBeltCalibrateSetting.cUnit = strUnit;
                m_IsParamChange = true;
            }
        }

        private void nbPerTestPoints_ValueChanged(object sender, RoutedEventArgs e)
        {
            // In double-sided mode, an odd value is rejected with a message before anything
            // changes, so the channel map and nMeasPointsCount keep the last even count.
            if (this.cbTestMode.SelectedIndex == 1 && (int)nbPerTestPoints.Value % 2 != 0)
            {
                MessageBox.Show("双面贴片下，测点数只能为偶数!");
                return;
            }
            int nCount = m_StruBindBeltCalibrateSetting.nCalibrationChanMap.Count;
            if (nbPerTestPoints.Value > m_StruBindBeltCalibrateSetting.nCalibrationChanMap.Count)//增加
            {
                // Growing appends empty channel entries and matching rows, e.g. 4 to 6 adds rows
                // with IDs 5 and 6 and no signal.
                for (int i = nCount; i < nbPerTestPoints.Value; i++)
                {
                    m_StruBindBeltCalibrateSetting.nCalibrationChanMap.Add(null);
                    m_ObsWPFBindBeltTestParam.Add(new WPFAdjustPoint() { ID = i + 1, SelectSignal = m_StruBindBeltCalibrateSetting.nCalibrationChanMap[i] });
                }
            }
            else if (nbPerTestPoints.Value < nCount)
            {
                // Shrinking removes from the end, so the channel map and the rows stay aligned by
                // index, e.g. 6 to 3 removes indices 5, 4 and 3.
                for (int i = nCount - 1; i >= nbPerTestPoints.Value; i--)
                {
                    m_StruBindBeltCalibrateSetting.nCalibrationChanMap.RemoveAt(i);
                    m_ObsWPFBindBeltTestParam.RemoveAt(i);
                }
            }
            if (m_StruBindBeltCalibrateSetting.nMeasPointsCount != (int)nbPerTestPoints.Value)
            {
                m_StruBindBeltCalibrateSetting.nMeasPointsCount = (int)nbPerTestPoints.Value;
                m_IsParamChange = true;
            }
        }

        private void nbAddLevelss_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The load list is rebuilt from scratch with defaults of 10 per level, e.g. 3 levels
            // give 10, 20, 30; loads the user typed before are discarded.
            m_StruBindBeltCalibrateSetting.nCalibrationHeavy.Clear();
            m_ObsWPFCalibrationHeavy.Clear();
            for (int i = 0; i < (int)nbAddLevelss.Value; i++)
            {
                m_StruBindBeltCalibrateSetting.nCalibrationHeavy.Add((i + 1) * 10);
                m_ObsWPFCalibrationHeavy.Add(new WPFCalibrationHeavy() { ID = i + 1, CalibrationHeavy = m_StruBindBeltCalibrateSetting.nCalibrationHeavy[i] });
            }
            if (m_StruBindBeltCalibrateSetting.nCalibrationClass != (int)nbAddLevelss.Value)
            {
                m_StruBindBeltCalibrateSetting.nCalibrationClass = (int)nbAddLevelss.Value;
                m_IsParamChange = true;
            }
        }

        private void cbAllTestNum_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The belt count is the selected index plus one.
            if (m_StruBindBeltCalibrateSetting.nBindBeltNumber != cbAllTestNum.SelectedIndex + 1)
            {
                m_StruBindBeltCalibrateSetting.nBindBeltNumber = cbAllTestNum.SelectedIndex + 1;
                m_IsParamChange = true;
            }
        }

        private void comSelectedSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_IsParamChange = true;
        }

        private void comSelectedSignal_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb == null)
                return;
            //第一步先添加所有信号
            List<Algorithm.Signal> allSignalList = m_ControlsMarage.GetYBSignals(m_ILookupSignal, m_MainController, true);
            List<Algorithm.Signal> SelectedList = new List<Algorithm.Signal>();
            //第二步删除绑带测试数据表格中的信号
            foreach (WPFAdjustPoint wPFBindBeltTestData in m_ObsWPFBindBeltTestParam)
            {
                // Rows without a signal are left out of the exclusion list.
                if (wPFBindBeltTestData.SelectSignal != null)
                {
                    SelectedList.Add(wPFBindBeltTestData.SelectSignal);
                }
            }
            // The box's own current selection is passed along with all signals and the ones
            // already used.
            cb.ItemsSource = m_ControlsMarage.GetLeftSignals(allSignalList, SelectedList, cb.SelectedItem as Algorithm.Signal);
        }

        private void CalibrationHeavyNumericBox_ValueChanged(object sender, RoutedEventArgs e)
        {
            m_IsParamChange = true;
        }

        private void cbTestMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cbTestMode.SelectedIndex == 1 && (int)nbPerTestPoints.Value % 2 != 0)
            {
                MessageBox.Show("双面贴片下，测点数只能为偶数!");
            }
            // The mode is applied even when the odd-count warning was shown.
            if (m_StruBindBeltCalibrateSetting.nMeasType != cbTestMode.SelectedIndex)
            {
                m_StruBindBeltCalibrateSetting.nMeasType = cbTestMode.SelectedIndex;
                m_IsParamChange = true;
            }
        }

        //点击确定按钮时，将界面的全部参数给ControlsMarge，开始更新数据，进行绑带测试校准
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Handlers are detached first, so writing the final values fires nothing; they stay
            // detached until the next SetParam.
            Delevent();
            if (isFirstLoad)
            {
                m_IsParamChange = true;
                isFirstLoad = false;
            }
            m_StruBindBeltCalibrateSetting.nBindBeltNumber = cbAllTestNum.SelectedIndex + 1;
            // The point count comes from the row count, not the numeric box, so a rejected odd
            // value does not reach the settings.
            m_StruBindBeltCalibrateSetting.nMeasPointsCount = m_ObsWPFBindBeltTestParam.Count;
            m_StruBindBeltCalibrateSetting.nCalibrationClass = (int)nbAddLevelss.Value;
            // Channel map and loads are rebuilt from the rows, picking up edits made directly in
            // the grids.
            m_StruBindBeltCalibrateSetting.nCalibrationChanMap.Clear();
            foreach (WPFAdjustPoint item in m_ObsWPFBindBeltTestParam)
            {
                m_StruBindBeltCalibrateSetting.nCalibrationChanMap.Add(item.SelectSignal);
            }
            m_StruBindBeltCalibrateSetting.cUnit = (cbUnit.SelectedItem as ComboBoxItem).Content.ToString();
            m_StruBindBeltCalibrateSetting.nMeasType = cbTestMode.SelectedIndex;
            m_StruBindBeltCalibrateSetting.cCalibrationDate = tbDateTime.Text;
            m_StruBindBeltCalibrateSetting.nCalibrationHeavy.Clear();
            foreach (WPFCalibrationHeavy item in m_ObsWPFCalibrationHeavy)
            {
                m_StruBindBeltCalibrateSetting.nCalibrationHeavy.Add(item.CalibrationHeavy);
            }
            //如果文件地址不为空，表示作为参数存入文件中
            if (!string.IsNullOrEmpty(m_StrFilePath) && m_IsParamChange)
            {

                m_ControlsMarage.SaveBindBeltCalibrateSettingToFlie(m_StrFilePath);
            }
            // Called on every OK; the flag tells the manager whether the parameters changed.
            m_ControlsMarage.GetBindBeltTestCal().CreatNewListStruBindBeltCalibrateInfo(m_IsParamChange);
            m_ControlsMarage.GetBindBeltTestMain().SetNextView(CURRENT_VIEW.JIAOZHUN_BIAODING_SHOW);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Values already written into the settings by the change handlers are not reverted
            // here.
            Delevent();
            m_ControlsMarage.GetBindBeltTestMain().SetNextView(CURRENT_VIEW.DEFAULT);
        }
    }
}
