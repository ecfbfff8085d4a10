/*
 * Shows calibration results for a list of belt entries: the combo box lists the entries, the upper
 * grid shows per-point statistics for the chosen entry, and the lower grid shows the raw strain
 * values of the chosen row. The selection lives in m_SelectBaoDaiIndex and m_SelectJieCiIndex. It
 * is restored from the nIsUsedFlagNum flags in the list and written back to them by
 * SaveSelectIndex. SetParam must run before anything else, since it loads the list and signals and
 * then fills the view. Adjust reads the latest sample of each signal into the chosen point,
 * recalculates through AlgorithmCal and saves the list to file; cancel saves the selection and
 * switches to the default view.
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
    /// AdjustDatasShow.xaml 的交互逻辑
    /// </summary>
    public partial class AdjustDatasShow : UserControl
    {
        /// <summary>
        /// Supplies the calibration list, settings, data reads, file saving and view switching; it
        /// stays null until SetParam.
        /// </summary>
        private ControlsManage m_ControlsMarage = null;

        /// <summary>
        /// These collections are bound once in the constructor and never replaced, so Clear and Add
        /// on them update the grids directly.
        /// </summary>
        private ObservableCollection<WPFAdjustValue> m_ObsWPFAdjustValue = null;
        private ObservableCollection<WPFYBTestValue> m_ObsWPFYBTestValue = null;

        /// <summary>
        /// Holds one label per list entry, so a combo index is also an index into
        /// m_ListStruBindBeltCalibrateInfo.
        /// </summary>
        private ObservableCollection<string> m_ObsNames = null;

        /// <summary>
        /// This list is shared: this view, SaveSelectIndex and AlgorithmCal read and modify it, and
        /// the manager writes it to file.
        /// </summary>
        List<StruBindBeltCalibrateInfo> m_ListStruBindBeltCalibrateInfo = null;
        private string m_StrFilePath;
        private int m_MeasType = 0;

        /// <summary>
        /// A value of -1 means nothing is selected.
        /// </summary>
        int m_SelectBaoDaiIndex = -1;
        int m_SelectJieCiIndex = -1;

        /// <summary>
        /// Signal i is paired with fltStrainMeasValue[i] and with lower-grid row i in
        /// CalSignalValues.
        /// </summary>
        private List<Signal> m_ListSignals = null;


        /// <summary>
        /// Holds the point shown in the lower grid; it is null when none is shown, and
        /// CalSignalValues does nothing while it is null.
        /// </summary>
        StrMeasPointsInfo m_StrMeasPointsInfo = null;
        public AdjustDatasShow()
        {
            InitializeComponent();

            m_ObsWPFAdjustValue = new ObservableCollection<WPFAdjustValue>();
            m_ObsWPFYBTestValue = new ObservableCollection<WPFYBTestValue>();
            m_ObsNames = new ObservableCollection<string>();

            dataGridUp.ItemsSource = m_ObsWPFAdjustValue;
            dataGridBottom.ItemsSource = m_ObsWPFYBTestValue;
            cbBaoDaiNum.ItemsSource = m_ObsNames;
 
        }

        /// <summary>
        /// When isAnalysis is true, only the adjust and cancel buttons are disabled; browsing the
        /// combo box and grids still works.
        /// </summary>
        public void SetParam(ControlsManage manage, bool isAnalysis, string filePath = "")
        {
            m_StrFilePath = filePath;
            m_ControlsMarage = manage;
            m_ListStruBindBeltCalibrateInfo = m_ControlsMarage.GetBindBeltTestCal().GetListStruBindBeltCalibrateInfo();

            m_ListSignals = m_ControlsMarage.GetBindBeltTestCal().GetStruBindBeltCalibrateSetting().nCalibrationChanMap;
            m_MeasType = m_ControlsMarage.GetBindBeltTestCal().GetStruBindBeltCalibrateSetting().nMeasType;
            // Init needs the list loaded above.
            Init();
            if (isAnalysis)
            {
                btnAdjust.IsEnabled = false;
                btnCancel.IsEnabled = false;
            }
        }

        /// <summary>
        /// init view
        /// </summary>
        private void Init()
        {
            m_ObsNames.Clear();
            for (int i = 0; i < m_ListStruBindBeltCalibrateInfo.Count; i++)
            {
                // Labels are numbered from 1, so index 0 is shown as "1#包带".
                m_ObsNames.Add(string.Format("{0}#包带", i + 1));
            }

            RefreshUI();
        }

        private void RefreshUI()
        {
            m_ObsWPFAdjustValue.Clear();
            m_ObsWPFYBTestValue.Clear();

            // The indices are reset so that no old selection survives when no entry carries a
            // flag.
            m_SelectJieCiIndex = -1;
            m_SelectBaoDaiIndex = -1;
            // The first entry with a flag of 0 or more wins, and the flag value, not the loop
            // position, becomes the index; SaveSelectIndex writes each flag as the item's own
            // index, so these match. Example: if entry 2 has flag 2 and its point 0 has flag 0,
            // belt 2 and row 0 are selected.
            foreach (StruBindBeltCalibrateInfo bbinfo in m_ListStruBindBeltCalibrateInfo)
            {
                if (bbinfo.nIsUsedFlagNum >= 0)
                {
                    m_SelectBaoDaiIndex = bbinfo.nIsUsedFlagNum;
                    foreach (StrMeasPointsInfo info in bbinfo.m_ListStrMeasPointsInfo)
                    {
                        if (info.nIsUsedFlagNum >= 0)
                        {
                            m_SelectJieCiIndex = info.nIsUsedFlagNum;
                            break;
                        }
                    }
                    // The search stops at the first flagged entry even when none of its points is
                    // flagged, which leaves the row index at -1.
                    break;
                }
            }

            SelectShowInfo(m_SelectBaoDaiIndex);
            // Setting SelectedIndex raises cbBaoDaiNum_SelectionChanged; because
            // m_SelectBaoDaiIndex already holds the same value, the handler refills the upper grid
            // without clearing the row selection.
            cbBaoDaiNum.SelectedIndex = m_SelectBaoDaiIndex;

            m_StrMeasPointsInfo = SelectShowMeas(m_SelectJieCiIndex);
            // Setting this raises dataGridUp_SelectionChanged, which calls SelectShowMeas again
            // with the same index.
            dataGridUp.SelectedIndex = m_SelectJieCiIndex;
        }

        private void SelectShowInfo(int selectIndex)
        {
            if (selectIndex < 0)
            {
                return;
            }

            m_ObsWPFAdjustValue.Clear();
            List<StrMeasPointsInfo> listPointInfo = m_ListStruBindBeltCalibrateInfo[selectIndex].m_ListStrMeasPointsInfo;
            StruBindBeltCalibrateSetting setting = m_ControlsMarage.GetBindBeltTestCal().GetStruBindBeltCalibrateSetting();
            for (int i = 0; i < listPointInfo.Count; ++i)
            {
                WPFAdjustValue value = new WPFAdjustValue();
                value.JieCi = i + 1;
                // The calibration weight is taken from the settings by row position i.
                value.CalibrationHeavy = setting.nCalibrationHeavy[i];
                value.AveYBValue = listPointInfo[i].m_StruCalcInfo.fltStrainAVE;
                value.ThreeSigma = listPointInfo[i].m_StruCalcInfo.fltQ3;
                value.LowValue = listPointInfo[i].m_StruCalcInfo.fltEL;
                value.HighValue = listPointInfo[i].m_StruCalcInfo.fltEH;
                m_ObsWPFAdjustValue.Add(value);
            }
            
        }

        //select a point for cal
        private StrMeasPointsInfo SelectShowMeas(int selectIndex)
        {
            if (selectIndex < 0)
            {
                return null;
            }

            StrMeasPointsInfo selectPointsInfo = null;
            m_ObsWPFYBTestValue.Clear();

            selectPointsInfo = m_ListStruBindBeltCalibrateInfo[m_SelectBaoDaiIndex].m_ListStrMeasPointsInfo[selectIndex];
            StruBindBeltCalibrateSetting setting = m_ControlsMarage.GetBindBeltTestCal().GetStruBindBeltCalibrateSetting();
            
            // On a null point or a count mismatch, the lower grid stays empty because it was
            // cleared above, and the caller's m_StrMeasPointsInfo becomes null.
            if ((selectPointsInfo == null) || (setting.nMeasPointsCount != selectPointsInfo.fltStrainMeasValue.Count))
            {
                return null;
            }
            for (int i = 0; i < setting.nMeasPointsCount; ++i)
            {
                WPFYBTestValue value = new WPFYBTestValue();
                value.ID = i + 1;
                // The cast truncates toward zero, so 12.7 is shown as 12 and -3.9 as -3.
                value.YBValue = (int)selectPointsInfo.fltStrainMeasValue[i];
                m_ObsWPFYBTestValue.Add(value);
            }

            return selectPointsInfo;
        }


        private void btnAdjust_Click(object sender, RoutedEventArgs e)
        {
            // The order is: recalculate the chosen point, mark the selection, then write the whole
            // list to file.
            CalSignalValues();
            SaveSelectIndex();
            m_ControlsMarage.SaveListBindBeltCalibrateInfoToFlie(m_StrFilePath);

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel skips the recalculation but still saves the current selection before leaving.
            SaveSelectIndex();
            m_ControlsMarage.SaveListBindBeltCalibrateInfoToFlie(m_StrFilePath);
            m_ControlsMarage.GetBindBeltTestMain().SetNextView(CURRENT_VIEW.DEFAULT);
        }

        //save the choose inex as use 
        private void SaveSelectIndex()
        {
            // Entries before the selected one get -1 and the selected one gets its own index; the
            // loop then stops, so later entries keep their flags. Example: with three entries and
            // selection 1, the flags become -1, 1 and unchanged. Points are handled the same way,
            // and a row index of -1 sets every point of the entry to -1.
            for (int i = 0; i < m_ListStruBindBeltCalibrateInfo.Count; ++i)
            {
                if (m_SelectBaoDaiIndex == i)
                {
                    m_ListStruBindBeltCalibrateInfo[i].nIsUsedFlagNum = i;
                    for (int j = 0; j < m_ListStruBindBeltCalibrateInfo[i].m_ListStrMeasPointsInfo.Count; ++j)
                    {
                        if (m_SelectJieCiIndex == j)
                        {
                            m_ListStruBindBeltCalibrateInfo[i].m_ListStrMeasPointsInfo[j].nIsUsedFlagNum = j;
                            break;
                        }
                        else
                        {
                            m_ListStruBindBeltCalibrateInfo[i].m_ListStrMeasPointsInfo[j].nIsUsedFlagNum = -1;
                        }
                    }
                    break;
                }
                else
                {
                    m_ListStruBindBeltCalibrateInfo[i].nIsUsedFlagNum = -1;
                }

            }
        }

        private void cbBaoDaiNum_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index is -1 while the combo box has no selection, for example while Init clears
            // the names.
            if (cbBaoDaiNum.SelectedIndex < 0)
            {
                return;
            }
            // When the belt changes, the joint selection is cleared until a row is picked in
            // dataGridUp.
            if (m_SelectBaoDaiIndex != cbBaoDaiNum.SelectedIndex)
            {
                m_SelectJieCiIndex = -1;
                m_StrMeasPointsInfo = null;
                m_ObsWPFYBTestValue.Clear();
            }
            m_SelectBaoDaiIndex = cbBaoDaiNum.SelectedIndex;
            SelectShowInfo(cbBaoDaiNum.SelectedIndex);
        }

        private void dataGridUp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the upper grid makes this -1, and that case is ignored, so
            // m_SelectJieCiIndex keeps its value.
            int selectIndex = dataGridUp.SelectedIndex;
            if (selectIndex < 0)
            {
                return;
            }
            m_SelectJieCiIndex = selectIndex;
            m_StrMeasPointsInfo = SelectShowMeas(selectIndex);

        }

        /// <summary>
        ///  get the finall value and save to xml 
        /// </summary>
        private void CalSignalValues()
        {
            if ((m_ListSignals == null) || (m_ListSignals.Count == 0))
            {
                return;
            }

            if ((m_StrMeasPointsInfo == null) || (m_SelectBaoDaiIndex < 0) || (m_SelectJieCiIndex < 0))
            {
                return;
            }

            if (m_ListSignals[0] == null)
            {
                return;
            }
            // The read position is the end position of signal 0 minus one, clamped at 0, and it is
            // used for every signal. Example: an end position of 100 reads at 99, and an end
            // position of 1 reads at 0.
            long theEndPos = m_ListSignals[0].GetSerialBufferEndPos() > 1 ? m_ListSignals[0].GetSerialBufferEndPos() - 1 : 0;

            for (int i = 0; i < m_ListSignals.Count; ++i)
            {
                float[] fs = m_ControlsMarage.GetData(m_ListSignals[i], theEndPos, 1, false);
                if (fs!= null && fs.Length>0)
                {
                    // Only the first returned value is used; it overwrites the chosen point's
                    // value i and lower-grid row i.
                    m_StrMeasPointsInfo.fltStrainMeasValue[i] = m_ControlsMarage.GetData(m_ListSignals[i], theEndPos, 1, false)[0];
                    m_ObsWPFYBTestValue[i].YBValue = (int)(m_StrMeasPointsInfo.fltStrainMeasValue[i]);
                }
            }

            // The average is computed after the new values are stored, and GetCalibrateCalacValue
            // then updates the chosen point's m_StruCalcInfo, which is read below.
            float ybave = AlgorithmCal.CalAverageYB(m_MeasType, m_ListSignals.Count, m_SelectBaoDaiIndex, m_SelectJieCiIndex, m_ListStruBindBeltCalibrateInfo);
            AlgorithmCal.GetCalibrateCalacValue(m_SelectBaoDaiIndex, m_SelectJieCiIndex, m_ControlsMarage.GetBindBeltTestCal().GetStruBindBeltCalibrateSetting(), m_ListStruBindBeltCalibrateInfo);

            RefreshDatas(ybave, m_ListStruBindBeltCalibrateInfo[m_SelectBaoDaiIndex].m_ListStrMeasPointsInfo[m_SelectJieCiIndex].m_StruCalcInfo);
        }

        private void RefreshDatas(float ybave, StruCalcInfo info)
        {
            // Only the selected row object gets the new values; other rows keep what
            // SelectShowInfo put there.
            WPFAdjustValue value = dataGridUp.SelectedItem as WPFAdjustValue;
            if (value != null)
            {
                value.AveYBValue = ybave;
                value.ThreeSigma = info.fltQ3;
                value.HighValue = info.fltEH;
                value.LowValue = info.fltEL;
            }
        }
    }
}
