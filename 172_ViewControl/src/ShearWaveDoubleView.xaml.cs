/*
 * Parameter panel that edits a ShearWaveDoubleModel and sends trigger value and sample time to a
 * DHAlgorithm. Every text box commits on Return or when it loses focus: it parses and range-checks
 * the text, then either writes the model (and for two fields the algorithm) or shows a localized
 * warning, and finally shows the model's value again. ResetParam detaches the handlers, reloads
 * the controls from the model and attaches the handlers again. In analysis mode a per-run
 * ChartInfo list is shown and can be edited, and the output button exports those runs to Excel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Algorithm;
using ObdeVio;
using OfficeReport.Excel;
using OfficeReport.Excel.Writers;

namespace ViewControl
{
    /// <summary>
    /// ShearWaveDoubleView.xaml 的交互逻辑
    /// </summary>
    public partial class ShearWaveDoubleView : UserControl, IParamControl
    {
        /// <summary>
        /// Both public fields are assigned from outside. InitUI skips its work while the model is
        /// null, but the handlers use both fields with no null check, so they must be set before
        /// the user edits anything.
        /// </summary>
        public ShearWaveDoubleModel m_ShearWaveDoubleModel;
        public DHAlgorithm m_ShearWaveAlgorithm;
        /// <summary>
        /// Fixed at construction. InitUI uses it to choose between the analysis layout and the live
        /// layout.
        /// </summary>
        private bool m_IsAnalysis;

        public ShearWaveDoubleView(bool isAnalysis)
        {
            InitializeComponent();
            m_IsAnalysis = isAnalysis;
        }

        #region IParamControl 成员
        public UserControl GetParamControl()
        {
            return this;
        }
        /// <summary>
        /// Ignores both arguments and only reloads the controls from the current model.
        /// </summary>
        public void SetChat(Display.Chat chat, CommonControl control)
        {
            ResetParam();
        }
        /// <summary>
        /// The depth box and the add-depth button are not covered here; in analysis mode InitUI
        /// disables those two separately.
        /// </summary>
        public void SetStackPannelsIsEnabled(bool isEnabled)
        {
            tbTrigValue.IsEnabled = isEnabled;
            tbSampleTime.IsEnabled = isEnabled;
            tbDistance.IsEnabled = isEnabled;
            tbCalValue.IsEnabled = isEnabled;
        }
        #endregion

        /// <summary>
        /// Removing before adding keeps each handler attached exactly once, even when ResetParam
        /// runs repeatedly. It also stops the text assignments in InitUI from being handled as
        /// edits.
        /// </summary>
        public void ResetParam()
        {
            RemoveEvent();
            InitUI();
            AddEvent();
        }

        #region 初始化

        private void InitUI()
        {
            if (m_ShearWaveDoubleModel == null)
            {
                return;
            }
            // Shows empty text when the model has no trigger signal.
            tbTrigChn.Text = (m_ShearWaveDoubleModel.m_TrigSignal != null) ? m_ShearWaveDoubleModel.m_TrigSignal.GetName() : string.Empty;
            tbTrigValue.Text = m_ShearWaveDoubleModel.m_nTrigValue.ToString();
            tbSampleTime.Text = m_ShearWaveDoubleModel.m_fltSampleTime.ToString();
            tbDepth.Text = m_ShearWaveDoubleModel.m_nDepth.ToString();
            tbDistance.Text = m_ShearWaveDoubleModel.m_fltDistance.ToString();
            tbCalValue.Text = m_ShearWaveDoubleModel.m_fltCalValue.ToString();
            cbShowChn2.IsChecked = m_ShearWaveDoubleModel.m_bShowChn2;
            cbShowChn3.IsChecked = m_ShearWaveDoubleModel.m_bShowChn3;
            cbRecal.IsChecked = m_ShearWaveDoubleModel.m_bRecal;
            // In analysis mode depth editing is locked and the list is bound to the model's runs.
            // Items.Refresh re-reads the rows even when the same list instance is bound again
            // after its contents changed.
            if (m_IsAnalysis)
            {
                cbRecal.Visibility = Visibility.Visible;
                tbDepth.IsEnabled = false;
                btnAddDepth.IsEnabled = false;
                listBox.ItemsSource = m_ShearWaveDoubleModel.m_lstChartInfo;
                listBox.Items.Refresh(); 
            }
            else
            {
                // The live layout hides both the recalculation option and the run list.
                cbRecal.Visibility = Visibility.Collapsed;
                listBox.Visibility = Visibility.Collapsed;
            }
        }

        private void AddEvent()
        {
            tbTrigValue.LostFocus += new RoutedEventHandler(tbTrigValue_LostFocus);
            tbTrigValue.KeyDown += new KeyEventHandler(tbTrigValue_KeyDown);
            tbSampleTime.LostFocus += new RoutedEventHandler(tbSampleTime_LostFocus);
            tbSampleTime.KeyDown += new KeyEventHandler(tbSampleTime_KeyDown);
            tbDepth.KeyDown += new KeyEventHandler(tbDepth_KeyDown);
            tbDepth.LostFocus += new RoutedEventHandler(tbDepth_LostFocus);
            tbDistance.KeyDown += new KeyEventHandler(tbDistance_KeyDown);
            tbDistance.LostFocus += new RoutedEventHandler(tbDistance_LostFocus);
            tbCalValue.KeyDown += new KeyEventHandler(tbCalValue_KeyDown);
            tbCalValue.LostFocus += new RoutedEventHandler(tbCalValue_LostFocus);

            btnAddDepth.Click += new RoutedEventHandler(btnAddDepth_Click);
            cbShowChn2.Click += new RoutedEventHandler(cbShowChn2_Click);
            cbShowChn3.Click += new RoutedEventHandler(cbShowChn3_Click);
            cbRecal.Click += new RoutedEventHandler(cbRecal_Click);

            btnOutput.Click += new RoutedEventHandler(btnOutput_Click);
        }

        /// <summary>
        /// Fresh delegate instances can remove the attached ones because delegates compare equal
        /// when target and method match. Removing a handler that is not attached does nothing.
        /// </summary>
        private void RemoveEvent()
        {
            tbTrigValue.LostFocus -= new RoutedEventHandler(tbTrigValue_LostFocus);
            tbTrigValue.KeyDown -= new KeyEventHandler(tbTrigValue_KeyDown);
            tbSampleTime.LostFocus -= new RoutedEventHandler(tbSampleTime_LostFocus);
            tbSampleTime.KeyDown -= new KeyEventHandler(tbSampleTime_KeyDown);
            tbDepth.KeyDown -= new KeyEventHandler(tbDepth_KeyDown);
            tbDepth.LostFocus -= new RoutedEventHandler(tbDepth_LostFocus);
            tbDistance.KeyDown -= new KeyEventHandler(tbDistance_KeyDown);
            tbDistance.LostFocus -= new RoutedEventHandler(tbDistance_LostFocus);
            tbCalValue.KeyDown -= new KeyEventHandler(tbCalValue_KeyDown);
            tbCalValue.LostFocus -= new RoutedEventHandler(tbCalValue_LostFocus);

            btnAddDepth.Click -= new RoutedEventHandler(btnAddDepth_Click);
            cbShowChn2.Click -= new RoutedEventHandler(cbShowChn2_Click);
            cbShowChn3.Click -= new RoutedEventHandler(cbShowChn3_Click);
            cbRecal.Click -= new RoutedEventHandler(cbRecal_Click);

            btnOutput.Click -= new RoutedEventHandler(btnOutput_Click);
        }

        #endregion

        #region 事件
        private void cbRecal_Click(object sender, RoutedEventArgs e)
        {
            bool bChecked = (sender as CheckBox).IsChecked.Value;
            m_ShearWaveDoubleModel.SetRecal(bChecked);
        }
        private void cbShowChn3_Click(object sender, RoutedEventArgs e)
        {
            bool bChecked = (sender as CheckBox).IsChecked.Value;
            // At least one of channels 2 and 3 stays shown. Unchecking 3 while 2 is hidden checks
            // the box again and leaves the model unchanged.
            if (!bChecked && !m_ShearWaveDoubleModel.m_bShowChn2)
            {
                (sender as CheckBox).IsChecked = true;
                return;
            }
            m_ShearWaveDoubleModel.SetShowChn3Status(bChecked);
        }

        private void cbShowChn2_Click(object sender, RoutedEventArgs e)
        {
            bool bChecked = (sender as CheckBox).IsChecked.Value;
            // Same rule as for channel 3: the last visible channel cannot be unchecked.
            if (!bChecked && !m_ShearWaveDoubleModel.m_bShowChn3)
            {
                (sender as CheckBox).IsChecked = true;
                return;
            }
            m_ShearWaveDoubleModel.SetShowChn2Status(bChecked);
        }

        /// <summary>
        /// Each click lowers the depth by one, so depth 5 becomes 4. At depth 0 the click only
        /// shows a warning, so this button never takes the depth below 0.
        /// </summary>
        private void btnAddDepth_Click(object sender, RoutedEventArgs e)
        {
            int tmpDepth = m_ShearWaveDoubleModel.m_nDepth;
            if (tmpDepth - 1 < 0)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText((int)StringDefine.eStringTable.IDS_SHEARWAVE_DOUBLE_DEPTH_RANGE_WARNING));
                return;
            }
            m_ShearWaveDoubleModel.SetDepth(tmpDepth - 1);
            // The box shows the value the model holds after SetDepth, not the value that was
            // computed.
            tbDepth.Text = m_ShearWaveDoubleModel.m_nDepth.ToString();
        }

        /// <summary>
        /// Accepts 0.1 to 10 inclusive, rounded to one decimal. Math.Round rounds halves to even,
        /// so 2.25 becomes 2.2. The value goes straight into the model field and is not sent to the
        /// algorithm. On bad input the model keeps its value and the box is reset to it.
        /// </summary>
        private void tbCalValue_LostFocus(object sender, RoutedEventArgs e)
        {
            string strValue = (sender as TextBox).Text;
            float tmpValue;
            bool bCanParse = float.TryParse(strValue, out tmpValue);
            if (!string.IsNullOrEmpty(strValue) && bCanParse && tmpValue >= 0.1 && tmpValue <= 10)
            {
                m_ShearWaveDoubleModel.m_fltCalValue = (float)Math.Round(tmpValue, 1);
            }
            else
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText((int)StringDefine.eStringTable.IDS_SHEARWAVE_DOUBLE_CAL_RANGE_WARNING));
            }
            (sender as TextBox).Text = m_ShearWaveDoubleModel.m_fltCalValue.ToString();
        }

        /// <summary>
        /// KeyEventArgs derives from RoutedEventArgs, so the Return key reuses the lost-focus
        /// commit path.
        /// </summary>
        private void tbCalValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbCalValue_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Accepts 0 to 100 inclusive, rounded to one decimal and applied through SetDistance. The
        /// box then shows whatever the model holds.
        /// </summary>
        private void tbDistance_LostFocus(object sender, RoutedEventArgs e)
        {
            string strValue = (sender as TextBox).Text;
            float tmpValue;
            bool bCanParse = float.TryParse(strValue, out tmpValue);
            if (!string.IsNullOrEmpty(strValue) && bCanParse && tmpValue >= 0 && tmpValue <= 100)
            {
                m_ShearWaveDoubleModel.SetDistance((float)Math.Round(tmpValue, 1));
            }
            else
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText((int)StringDefine.eStringTable.IDS_SHEARWAVE_DOUBLE_DISTANCE_RANGE_WARNING));
            }
            (sender as TextBox).Text = m_ShearWaveDoubleModel.m_fltDistance.ToString();
        }

        private void tbDistance_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbDistance_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Only whole numbers from 0 to 100 pass, so "12.5" fails int.TryParse and brings up the
        /// warning.
        /// </summary>
        private void tbDepth_LostFocus(object sender, RoutedEventArgs e)
        {
            string strValue = (sender as TextBox).Text;
            int tmpValue;
            bool bCanParse = int.TryParse(strValue, out tmpValue);
            if (!string.IsNullOrEmpty(strValue) && bCanParse && tmpValue >= 0 && tmpValue <= 100)
            {
                m_ShearWaveDoubleModel.SetDepth(tmpValue);
            }
            else
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText((int)StringDefine.eStringTable.IDS_SHEARWAVE_DEPTH_RANGE_WARNING));
            }
            (sender as TextBox).Text = m_ShearWaveDoubleModel.m_nDepth.ToString();

        }
        private void tbDepth_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbDepth_LostFocus(sender, e);
            }
        }

        private void tbSampleTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbSampleTime_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// The lower bound is exclusive, so 0.1 is rejected. However, 0.11 passes and rounds to
        /// 0.1, which is then stored. The algorithm receives the rounded value before the model
        /// does.
        /// </summary>
        private void tbSampleTime_LostFocus(object sender, RoutedEventArgs e)
        {
            string strValue = (sender as TextBox).Text;
            float tmpValue;
            bool bCanParse = float.TryParse(strValue, out tmpValue);
            if (!string.IsNullOrEmpty(strValue) && bCanParse && tmpValue > 0.1f && tmpValue <= 10)
            {
                m_ShearWaveAlgorithm.SetParamValue("SetSampleTime", (float)Math.Round(tmpValue, 1));
                m_ShearWaveDoubleModel.m_fltSampleTime = (float)Math.Round(tmpValue, 1);
            }
            else
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText((int)StringDefine.eStringTable.IDS_ALGORITHM_SAMPLE_TIME_RANGE_WARNING));
            }
            (sender as TextBox).Text = m_ShearWaveDoubleModel.m_fltSampleTime.ToString();
        }

        private void tbTrigValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbTrigValue_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Accepts whole numbers from 1 to 1000. The algorithm is updated first, then the model,
        /// and the box is rewritten from the model either way.
        /// </summary>
        private void tbTrigValue_LostFocus(object sender, RoutedEventArgs e)
        {
            string strValue = (sender as TextBox).Text;
            int tmpValue;
            bool bCanParse = int.TryParse(strValue, out tmpValue);
            if (!string.IsNullOrEmpty(strValue) && bCanParse && tmpValue > 0 && tmpValue <= 1000)
            {
                m_ShearWaveAlgorithm.SetParamValue("SetTrigValue", tmpValue);
                m_ShearWaveDoubleModel.m_nTrigValue = tmpValue;
            }
            else
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText((int)StringDefine.eStringTable.IDS_ALGORITHM_TRIG_VALUE_RANGE_WARNING));
            }
            (sender as TextBox).Text = m_ShearWaveDoubleModel.m_nTrigValue.ToString();
        }

        #endregion


        #region IParamControl 成员

        public void SetViewSync(bool bSync)
        {
            
        }

        public void AddChildControl(UserControl control)
        {

        }

        /// <summary>
        /// Always returns null, so callers must handle having no sync checkbox.
        /// </summary>
        public CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        /// <summary>
        /// Only detaches the handlers; the model and algorithm references are kept.
        /// </summary>
        public void DisposeControl()
        {
            RemoveEvent();
        }

        #endregion

        #region 分深度流速修改事件

        // 修改某次历程的深度值
        private void tbEachDepth_LostFocus(object sender, RoutedEventArgs e)
        {
            // The row's DataContext is expected to be its ChartInfo; any other context makes info
            // null and the next access throws.
            TextBox tb = sender as TextBox;
            ChartInfo info = tb.DataContext as ChartInfo;
            int temp;
            // Rejected input shows no warning, unlike the other boxes; the text just goes back to
            // the run's depth.
            if (int.TryParse(tb.Text.ToString(),out temp) && temp >= 0 && temp <= 100)
            {
                m_ShearWaveDoubleModel.SetEachDepth(info.Index,temp);
            }
            // Shows info.Depth after SetEachDepth, so the box shows the new value only if that
            // call updated this ChartInfo.
            tb.Text = info.Depth.ToString();
        }

        private void tbEachDepth_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Passing null is harmless because the lost-focus handler never reads its event
                // argument.
                tbEachDepth_LostFocus(sender, null);
            }
        }

        #region 输出结果文件事件

        /// <summary>
        /// Cancelling the dialog writes nothing. Otherwise the chosen name goes through
        /// CheckFilePath together with the filter index and filter. The bool from SaveExcel is
        /// ignored, since SaveExcel already shows any error.
        /// </summary>
        private void btnOutput_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.Filter = ObdeVio.MultiLanguage.GetText((int)StringDefine.eStringTable.IDS_COMPLEX_MEASURERESULT_EXCEL);;
            sfd.FileName = string.Format(ObdeVio.MultiLanguage.GetText((int)StringDefine.eStringTable.IDS_SHEARWAVE_RESULT));
            if (sfd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            string strFileName = ObdeVio.Utility.CheckFilePath(sfd.FilterIndex, sfd.Filter, sfd.FileName);
            SaveExcel(strFileName);
        }


        /// <summary>
        /// Row 1 holds the three column headings; run i goes to row i + 2 with its depth and the
        /// two speeds. Any error while writing is shown to the user and gives false; the workbook is closed
        /// either way.
        /// </summary>
        public bool SaveExcel(string fileName)
        {

            bool ret = false;
            OpenXmlExcel excel = new OpenXmlExcel();

            try 
            {
                excel.CreateExcel(fileName, 1);
                excel.SetSheetIndex(1, null);
                // Rows are collected first and added in a single AddRow call, so an exception
                // before that call leaves no rows written.
                var rowList = new ExcelRowsSet();
                //生成列头
                var rowExcel = new ExcelRow();
                AddExcelCell(1, 1, ObdeVio.MultiLanguage.GetText((int)StringDefine.eStringTable.IDS_SHEARWAVE_AVE_HORIZON_SPEED), ref rowExcel);
                AddExcelCell(1, 2, ObdeVio.MultiLanguage.GetText((int)StringDefine.eStringTable.IDS_SHEARWAVE_DOUBLE_HORIZON_LEFT_INFO), ref rowExcel);
                AddExcelCell(1, 3, ObdeVio.MultiLanguage.GetText((int)StringDefine.eStringTable.IDS_SHEARWAVE_DOUBLE_HORIZON_RIGHT_INFO), ref rowExcel);
                rowList.Add(rowExcel);

                // With three runs the data goes to rows 2, 3 and 4; an empty list writes only the
                // heading row.
                for (int i = 0; i < m_ShearWaveDoubleModel.m_lstChartInfo.Count; i++)
                {
                    ChartInfo info = m_ShearWaveDoubleModel.m_lstChartInfo[i];
                    rowExcel = new ExcelRow();
                    AddExcelCell(i + 2, 1, info.Depth, ref rowExcel);
                    AddExcelCell(i + 2, 2, info.m_fltSpeed1, ref rowExcel);
                    AddExcelCell(i + 2, 3, info.m_fltSpeed2, ref rowExcel);
                    rowList.Add(rowExcel);
                }
                excel.AddRow(rowList);
                // ret becomes true only when AddRow returns without throwing.
                if (!ret)
                {
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // Runs on failure too, including when CreateExcel itself throws.
                excel.Close();
            }


            return ret;
            
        }

        /// <summary>
        /// 向Excel中添加单元格
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        /// <param name="val"></param>
        /// <param name="excelRow"></param>
        private void AddExcelCell(int rowIndex, int columnIndex, object val, ref ExcelRow excelRow)
        {
            // X takes the row and Y takes the column, matching the order of the arguments.
            var cell = new ExcelCell();
            cell.X = rowIndex;
            cell.Y = columnIndex;
            cell.Value = val;
            excelRow.Cells.Add(cell);
        }

        #endregion

        #endregion
    }
}
