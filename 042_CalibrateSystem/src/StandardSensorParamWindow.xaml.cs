/*
 * Edits one standard sensor: its text fields, sensor and output type, and two tables of
 * frequency-based sensitivity and phase points, each drawn as a line on its own chart. Setparam
 * keeps the caller's sensor and edits only a clone, so nothing reaches the original until Save
 * passes CheckParam; Save then copies the clone back, and in add mode also registers the clone
 * with the manager. Grid cell edits write into the clone's points and, for frequency changes,
 * re-sort the clone and rebuild the grid wrappers from it. Both Save and Exit call Dispose before
 * closing the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObdeVio;
using Display;
using System.Windows.Media;
using PreviewControl;

namespace CalibrateSystem
{
    /// <summary>
    /// StandardSensorParamWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StandardSensorParamWindow : Window, IDisposable
    {
        /// <summary>
        /// Used twice: as the most validation messages Save shows at once, and as the digit count
        /// passed to ExtFun.Round for every edited cell value.
        /// </summary>
        private const int DigitalCount = 3;
        private StandardSensor m_StandardSensor = null;
        /// <summary>
        /// Working copy that every edit, import, add and delete changes; m_StandardSensor is
        /// touched only by CopyData on a successful save.
        /// </summary>
        private StandardSensor m_CloneStandSensor = null;
        private StandardSensorMgr m_StandSensorMgr = null;
        private bool m_IsAdd = false;
        private WpfSensitivityData m_WpfSensitivityData;
        private WpfPhaseData m_WpfPhaseData;

        public StandardSensorParamWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 设置参数至窗口显示
        /// </summary>
        /// <param name="sp">参数结构体</param>
        public void Setparam(StandardSensor sp, bool _isAdd,StandardSensorMgr _mgr)
        {
            m_StandSensorMgr = _mgr;
            m_StandardSensor = sp;
            m_CloneStandSensor = sp.Clone();
            m_IsAdd = _isAdd;
            Init();
        }

        public void Init()
        {
            // The item lists are set before SelectedItem so that the sensor's current type and
            // output type can be selected from them.
            cmbSensorType.ItemsSource = m_CloneStandSensor.GetSensorTypeList();
            cmbOutputType.ItemsSource = m_CloneStandSensor.GetOutPutTypeList();

            txtFactory.Text = m_CloneStandSensor.GetFactory();
            txtModel.Text = m_CloneStandSensor.GetModel();
            txtSensorId.Text = m_CloneStandSensor.GetSensorId();

            cmbSensorType.SelectedItem = m_CloneStandSensor.GetSensorType();
            cmbOutputType.SelectedItem = m_CloneStandSensor.GetOutPutType();
            txtEditTime.Text = m_CloneStandSensor.GetCalibrateTime();

            // The grid wrappers must exist before the charts are drawn and before CheckParam or
            // SaveParam run, because all of them read these lists.
            m_WpfSensitivityData = new WpfSensitivityData(m_CloneStandSensor.GetSensitivityData());
            sensitivityDataGrid.ItemsSource = m_WpfSensitivityData.SensitivityDataList;
            m_WpfPhaseData = new WpfPhaseData(m_CloneStandSensor.GetPhaseData());
            phaseDataGrid.ItemsSource = m_WpfPhaseData.PhaseDataList;
            // Called directly to set the sensitivity column's unit header once both combo boxes
            // hold their initial selection; it does nothing if either is empty.
            cmbSensorType_SelectionChanged(null, null);

            UpdateSenChat();
            UpdatePhaseChat();
        }

        /// <summary>
        /// Returns one localized message per failed rule, each ending with ';', or an empty string
        /// when every rule passes. Each table adds at most two messages: one if it is empty and
        /// one, at the first bad row, if any frequency is not above zero or any sensitivity is not
        /// above zero. Phase values are not checked here because the cell handler already keeps
        /// them within -180 to 180.
        /// </summary>
        public string CheckParam()
        {
            string err = "";

            if (String.IsNullOrEmpty(this.txtFactory.Text) || String.IsNullOrEmpty(this.txtModel.Text))
            {
                err = MultiLanguage.GetText(37970) + ";";
            }
            if (String.IsNullOrEmpty(this.txtSensorId.Text))
            {
                err += MultiLanguage.GetText(38017) + ";";//传感器编号;
            }
            if (this.cmbSensorType.SelectedItem == null)
            {
               err += MultiLanguage.GetText(38018) + ";";//传感器类型;
            }
          
            if (this.cmbOutputType.SelectedItem == null)
            {
                err += MultiLanguage.GetText(38019) + ";";//输出类型不能为空!;
            }
            if (string.IsNullOrEmpty(this.txtEditTime.Text))
            {
                err += MultiLanguage.GetText(38020) + ";";//校准时间不能为空!;
            }
            if (this.m_WpfSensitivityData.SensitivityDataList.Count == 0)
            {
                err += MultiLanguage.GetText(38021) + ";";//灵敏度数据不能为空!;
            }
            foreach (StandardSensorSensitivityData sEntity in this.m_WpfSensitivityData.SensitivityDataList)
            {
                if (sEntity.Freq <= 0.0f || sEntity.Sensitivity <= 0.0f)
                {
                    err += MultiLanguage.GetText(38021) + ";";
                    break;
                }
            }
            if (this.m_WpfPhaseData.PhaseDataList.Count == 0)
            {
                err += MultiLanguage.GetText(38022) + ";";//相位数据不能为空!;
            }
            foreach (StandardSensorPhaseData pEntity in this.m_WpfPhaseData.PhaseDataList)
            {
                if (pEntity.Freq <= 0.0f)
                {
                    err += MultiLanguage.GetText(38022) + ";";
                    break;
                }
            }
            return err;
        }

        /// <summary>
        /// Relies on CheckParam having passed: both combo boxes must have a selection, or ToString
        /// is called on null.
        /// </summary>
        public void SaveParam()
        {
            //厂家名称
            m_CloneStandSensor.SetFactory(txtFactory.Text);
            //传感器型号
            this.m_CloneStandSensor.SetModel(txtModel.Text);
            //传感器编号
            this.m_CloneStandSensor.SetSensorId(txtSensorId.Text);
            //传感器类型
            this.m_CloneStandSensor.SetSensorType(cmbSensorType.SelectedItem.ToString());
            //输出类型
            this.m_CloneStandSensor.SetOutPutType(cmbOutputType.SelectedItem.ToString());
            this.m_CloneStandSensor.SetCalibrateTime(this.txtEditTime.Text);

            //灵敏度数据
            List<float> freqArr = new List<float>();
            List<float> sensiArr = new List<float>();
            foreach (StandardSensorSensitivityData sEntity in this.m_WpfSensitivityData.SensitivityDataList)
            {
                freqArr.Add(sEntity.Freq);
                sensiArr.Add(sEntity.Sensitivity);
            }
            this.m_CloneStandSensor.SetSensitivityData(freqArr, sensiArr);
            //相位数据
            List<float> phaFreqArr = new List<float>();
            List<float> phaseArr = new List<float>();
            foreach (StandardSensorPhaseData pEntity in this.m_WpfPhaseData.PhaseDataList)
            {
                phaFreqArr.Add(pEntity.Freq);
                phaseArr.Add(pEntity.Phase);
            }
            this.m_CloneStandSensor.SetPhaseData(phaFreqArr, phaseArr);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string checkInfo = CheckParam();
            // Splitting the trailing ';' leaves an empty last element; for example two errors give
            // three elements, the empty one is skipped and two lines are shown, while five errors
            // give six elements and only the first three are shown.
            string[] arr = checkInfo.Split(';');
            string info = "";
            if (arr.Length > 0)
            {
                int count = arr.Length > DigitalCount ? DigitalCount : arr.Length;
                for (int i = 0; i < count; ++i)
                {
                    if (!String.IsNullOrEmpty(arr[i]))
                    {
                        info += arr[i] + System.Environment.NewLine;
                    }
                }
            }
            if (!String.IsNullOrEmpty(info))
            {
                FenbeVel.DHMsgBox.Show(info, FenbeVel.DHMsgBoxIcon.Warning);
                return;
            }
            SaveParam();
            // In add mode the clone object itself goes into the manager, and the caller's sensor
            // is then also filled from it.
            if (m_IsAdd)
            {
                m_StandSensorMgr.AddStandardSensor(m_CloneStandSensor);
            }
            m_StandardSensor.CopyData(m_CloneStandSensor);
            Dispose();
            this.Close();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Dispose();
            this.Close();
        }

        public void Dispose()
        {
            m_WpfSensitivityData.Dispose();
            m_WpfPhaseData.Dispose();
            senChat.ClearLines();
            phaseChat.ClearLines();
        }

        /// <summary>
        /// The file is loaded into the clone, and the grid is refilled from it only if loading
        /// succeeded. The chart is redrawn afterwards in every case, including a cancelled dialog,
        /// so it always matches the current grid rows.
        /// </summary>
        private void btnImportSensi_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.InitialDirectory = CommonDefine.StandardSensorTemplateFilePath;
            dialog.Filter = MultiLanguage.GetText(38046);
            dialog.Title = MultiLanguage.GetText(38047); //选择灵敏度数据文件;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filePath = dialog.FileName;
                bool retFlag = m_CloneStandSensor.LoadSensitivityData(filePath);
                if (retFlag)
                {
                    FenbeVel.DHMsgBox.Show(30931);//导入成功.
                    this.m_WpfSensitivityData.Init(m_CloneStandSensor.GetSensitivityData());
                }
                else
                {
                    FenbeVel.DHMsgBox.Show(30932);//导入失败!请确认文件的格式是否正确.
                }
            }
            UpdateSenChat();
        }

        /// <summary>
        /// Draws one series with frequency on x and sensitivity on y, in grid row order. The old
        /// line is cleared before the empty check, so an empty table leaves the chart blank.
        /// </summary>
        private void UpdateSenChat()
        {
            this.senChat.ClearLines();
            List<float[]> xArr = new List<float[]>();
            List<float[]> yArr = new List<float[]>();
            if (this.m_WpfSensitivityData.SensitivityDataList.Count == 0)
            {
                return;
            }
            float[] xData = new float[this.m_WpfSensitivityData.SensitivityDataList.Count];
            float[] yData = new float[this.m_WpfSensitivityData.SensitivityDataList.Count];
            for (int i = 0; i < this.m_WpfSensitivityData.SensitivityDataList.Count; ++i)
            {
                xData[i] = this.m_WpfSensitivityData.SensitivityDataList[i].Freq;
                yData[i] = this.m_WpfSensitivityData.SensitivityDataList[i].Sensitivity;
            }
            xArr.Add(xData);
            yArr.Add(yData);
            List<Brush> bArr = new List<Brush>();
            bArr.Add(Brushes.WhiteSmoke);
            this.senChat.AddLines(xArr, yArr, bArr, 2, 2);
        }       

        /// <summary>
        /// Same flow as the sensitivity import, using the clone's phase loader and the phase grid
        /// and chart.
        /// </summary>
        private void btnImportPhase_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.InitialDirectory = CommonDefine.StandardSensorTemplateFilePath;
            dialog.Filter = MultiLanguage.GetText(38046);
            dialog.Title = MultiLanguage.GetText(38048); //选择相位数据文件;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filePath = dialog.FileName;
                bool retFlag = m_CloneStandSensor.LoadPhaseData(filePath);
                if (retFlag)
                {
                    FenbeVel.DHMsgBox.Show(30931);//导入成功.
                    this.m_WpfPhaseData.Init(m_CloneStandSensor.GetPhaseData());
                }
                else
                {
                    FenbeVel.DHMsgBox.Show(30932);//导入失败!请确认文件的格式是否正确.
                }
            }
            UpdatePhaseChat();
        }

        /// <summary>
        /// Same as UpdateSenChat for the phase table, with phase on the y axis.
        /// </summary>
        private void UpdatePhaseChat()
        {
            this.phaseChat.ClearLines();
            List<float[]> xArr = new List<float[]>();
            List<float[]> yArr = new List<float[]>();
            if (this.m_WpfPhaseData.PhaseDataList.Count == 0)
            {
                return;
            }
            float[] xData = new float[this.m_WpfPhaseData.PhaseDataList.Count];
            float[] yData = new float[this.m_WpfPhaseData.PhaseDataList.Count];
            for (int i = 0; i < this.m_WpfPhaseData.PhaseDataList.Count; ++i)
            {
                xData[i] = this.m_WpfPhaseData.PhaseDataList[i].Freq;
                yData[i] = this.m_WpfPhaseData.PhaseDataList[i].Phase;
            }
            xArr.Add(xData);
            yArr.Add(yData);
            List<Brush> bArr = new List<Brush>();
            bArr.Add(Brushes.WhiteSmoke);
            this.phaseChat.AddLines(xArr, yArr, bArr, 2, 2);
        }

        /// <summary>
        /// Rebuilds both grid wrappers from the clone, so that rows added to the clone or re-sorted
        /// by frequency appear in the grid in the clone's order.
        /// </summary>
        private void ResetDatagridItemSource()
        {
            this.m_WpfSensitivityData.Init(m_CloneStandSensor.GetSensitivityData());
            this.m_WpfPhaseData.Init(m_CloneStandSensor.GetPhaseData());
        }

        #region 灵敏度相关控件的Event

        /// <summary>
        /// Enter runs the same commit as losing focus; passing null event args is harmless because
        /// the LostFocus handlers read only the sender.
        /// </summary>
        private void tbSensiFreq_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbSensiFreq_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// An entry that does not parse or is not above zero is rejected, and the box is reset to
        /// the stored frequency. A valid value is rounded and written to both the row's SensiData
        /// and its Freq; the clone is then re-sorted and the grids rebuilt, so the row moves to its
        /// place in frequency order.
        /// </summary>
        private void tbSensiFreq_LostFocus(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (null == textBox || !(textBox.DataContext is StandardSensorSensitivityData))
            {
                return;
            }
            StandardSensorSensitivityData data = textBox.DataContext as StandardSensorSensitivityData;
            float freq = 0.0f;
            if (!float.TryParse(textBox.Text, out freq) || freq <= 0.0f)
            {
                textBox.Text = data.SensiData.GetFreq().ToString();
                return;
            }
            freq = ExtFun.Round(freq, DigitalCount);
            data.SensiData.SetFreq(freq);
            data.Freq = freq;
            this.m_CloneStandSensor.SortSensi();
            this.ResetDatagridItemSource();
        }

        private void tbSensi_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbSensi_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// Follows the same rules as the frequency cell, but needs no re-sort because the row order
        /// depends only on frequency.
        /// </summary>
        private void tbSensi_LostFocus(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (null == textBox || !(textBox.DataContext is StandardSensorSensitivityData))
            {
                return;
            }
            StandardSensorSensitivityData data = textBox.DataContext as StandardSensorSensitivityData;
            float sensi = 0.0f;
            if (!float.TryParse(textBox.Text, out sensi) || sensi <= 0.0f)
            {
                textBox.Text = data.SensiData.GetSensitivity().ToString();
                return;
            }
            sensi = ExtFun.Round(sensi, DigitalCount);
            data.SensiData.SetSensitivity(sensi);
            data.Sensitivity = sensi;
        }

        #endregion           

        #region 相位相关控件的Event

        private void tbPhaseFreq_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbPhaseFreq_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// Same as the sensitivity frequency cell, but applied to the phase table and re-sorted
        /// with SortPhase.
        /// </summary>
        private void tbPhaseFreq_LostFocus(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (null == textBox || !(textBox.DataContext is StandardSensorPhaseData))
            {
                return;
            }
            StandardSensorPhaseData data = textBox.DataContext as StandardSensorPhaseData;
            float freq = 0.0f;
            if (!float.TryParse(textBox.Text, out freq) || freq <= 0.0f)
            {
                textBox.Text = data.PhaseData.GetFreq().ToString();
                return;
            }
            freq = ExtFun.Round(freq, DigitalCount);
            data.PhaseData.SetFreq(freq);
            data.Freq = freq;
            this.m_CloneStandSensor.SortPhase();
            this.ResetDatagridItemSource();
        }

        private void tbPhase_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbPhase_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// Accepts phases from -180 to 180 inclusive; for example 200 or an entry that does not
        /// parse puts the stored phase back in the box and changes nothing.
        /// </summary>
        private void tbPhase_LostFocus(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (null == textBox || !(textBox.DataContext is StandardSensorPhaseData))
            {
                return;
            }
            StandardSensorPhaseData data = textBox.DataContext as StandardSensorPhaseData;
            float phase = 0;
            if (!float.TryParse(textBox.Text, out phase) || phase < -180.0f || phase > 180.0f)
            {
                textBox.Text = data.PhaseData.GetPhase().ToString();
                return;
            }
            phase = ExtFun.Round(phase, DigitalCount);
            data.PhaseData.SetPhase(phase);
            data.Phase = phase;
        }

        #endregion

        /// <summary>
        /// A new row starts with frequency and sensitivity of 0, so CheckParam rejects the save
        /// until the user enters values above zero.
        /// </summary>
        private void btnAddSensi_Click(object sender, RoutedEventArgs e)
        {
            SensitivityData sData = new SensitivityData(0.0f, 0.0f);
            this.m_CloneStandSensor.AddSensitivityData(sData);
            this.ResetDatagridItemSource();
            this.UpdateSenChat();
        }

        /// <summary>
        /// The row is removed from both the clone and the grid wrapper directly, so the other rows
        /// keep their order and no rebuild is needed.
        /// </summary>
        private void btnDeleteSensi_Click(object sender, RoutedEventArgs e)
        {
            StandardSensorSensitivityData data = sensitivityDataGrid.SelectedItem as StandardSensorSensitivityData;
            if (null == data)
            {
                System.Windows.MessageBox.Show(MultiLanguage.GetText(40513));
                return;
            }
            this.m_CloneStandSensor.DeleteSensitivityData(data.SensiData);
            this.m_WpfSensitivityData.RemoveData(data);
            this.UpdateSenChat();
        }

        /// <summary>
        /// As with sensitivity, the new phase row starts with a frequency of 0, which CheckParam
        /// rejects until it is changed.
        /// </summary>
        private void btnAddPhase_Click(object sender, RoutedEventArgs e)
        {            
            PhaseData pData = new PhaseData(0.0f, 0.0f);
            this.m_CloneStandSensor.AddPhaseData(pData);            
            this.ResetDatagridItemSource();
            this.UpdatePhaseChat();
        }

        private void btnDeletePhase_Click(object sender, RoutedEventArgs e)
        {
            StandardSensorPhaseData data = phaseDataGrid.SelectedItem as StandardSensorPhaseData;
            if (null == data)
            {
                System.Windows.MessageBox.Show(MultiLanguage.GetText(40514));
                return;
            }
            this.m_CloneStandSensor.DeletePhaseData(data.PhaseData);
            this.m_WpfPhaseData.RemoveData(data);
            this.UpdatePhaseChat();
        }

        /// <summary>
        /// Also called directly from Init, with null arguments, which this handler does not read.
        /// The sensitivity column header becomes the localized title followed by the unit in
        /// parentheses.
        /// </summary>
        private void cmbSensorType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cmbSensorType.SelectedItem == null || this.cmbOutputType.SelectedItem == null)
            {
                return;
            }
            string sensorType = this.cmbSensorType.SelectedItem.ToString();
            string calibrateType = this.cmbOutputType.SelectedItem.ToString();
            string unit = GetSensitiveUnit(sensorType, calibrateType);
            this.colSensi.Header = MultiLanguage.GetText(38011) + "(" + unit + ")";
        }

        /// <summary>
        /// Chooses the unit text from the sensor type and output type: DianHe gets one unit, and
        /// DianYa or IEPE share another. Any other combination, such as SuDu with an unmatched
        /// output type, returns an empty string, which leaves empty parentheses in the header.
        /// </summary>
        private static string GetSensitiveUnit(string sensorType, string outputType)
        {
            string unit = "";
            if (sensorType == CommonDefine.JiaSuDu)
            {
                if (outputType == CommonDefine.DianHe)
                {
                    unit = MultiLanguage.GetText(32259);
                }
                else if (outputType == CommonDefine.DianYa || outputType == CommonDefine.IEPE)
                {
                    unit = MultiLanguage.GetText(32263);
                }
            }
            else if (sensorType == CommonDefine.SuDu)
            {
                if (outputType == CommonDefine.DianHe)
                {
                    unit = MultiLanguage.GetText(32260);
                }
                else if (outputType == CommonDefine.DianYa || outputType == CommonDefine.IEPE)
                {
                    unit = MultiLanguage.GetText(32264);
                }
            }
            return unit;
        }
    }
}
