/*
 * Parameter panel for spoilage gene calculations. It binds a data grid to the rows of a
 * SpoilageGeneParam that it shares with its GeneGroup, and lets the user edit a row's DB and
 * frequency inline. Per-row or whole-table gene calculations run on the double cursor data fetched
 * from the group's first GeneAlgorithm. The report buttons render images on two off-screen charts
 * created once in the constructor, reconfiguring and saving them once per graph, then pass the
 * image paths and rows to SaveHelper. Event handlers are detached before the temperature box is
 * written and reattached afterwards.
 */
using Algorithm;
using ObdeVio;
using FenbeVel;
using Display;
using ProjectChat;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ViewControl;

namespace ProjectModel
{
    /// <summary>
    /// SpoilageGeneView.xaml 的交互逻辑
    /// </summary>
    public partial class SpoilageGeneView : ProjectParamControl
    {
        /// <summary>
        /// Created by this view and also stored in GeneGroup.m_Param, so the group and the view see
        /// the same rows and temperature.
        /// </summary>
        private SpoilageGeneParam m_Param = null;
        /// <summary>
        /// Off-screen charts used only to render report images; each export overwrites their
        /// contents, and Dispose closes them.
        /// </summary>
        private FreqGeneChart m_FreqGeneChart = null;
        private TemperatureGeneChart m_TemperatureGeneChart = null;

        public SpoilageGeneView(ProjectGroup group)
        {
            InitializeComponent();

            m_Param = new SpoilageGeneParam();
            m_Group = group;
            (group as GeneGroup).m_Param = m_Param;
            Tag = MultiLanguage.GetText(33655);

            // The grid's rows are the objects GetItems returns, so editing a row changes those
            // objects.
            m_DataGrid.ItemsSource = m_Param.GetItems();

            CreateChart();
            // InitUI both fills the temperature box and attaches every handler; until it runs, no
            // button responds.
            InitUI();
        }

        /// <summary>
        /// 创建导出用的图表
        /// </summary>
        private void CreateChart()
        {
            m_FreqGeneChart = new FreqGeneChart();
            m_FreqGeneChart.Width = 720;        //临时处理，用于图片输出，设置图片大小
            m_FreqGeneChart.Height = 360;
            m_TemperatureGeneChart = new TemperatureGeneChart();
            m_TemperatureGeneChart.Width = 720;        //临时处理，用于图片输出，设置图片大小
            m_TemperatureGeneChart.Height = 360;

        }

        #region 重加载
        /// <summary>
        /// 重加载
        /// </summary>
        public override void ReLoad()
        {
            // Nothing is refreshed while no group is set.
            if (m_Group == null)
            {
                return;
            }
            InitUI();
        }

        private void InitUI()
        {
            // Handlers are removed first so that writing txtTemperature does not raise
            // Temperature_ValueChanged, which would call InitUI again and recurse.
            RemoveEvent();

            txtTemperature.Value = m_Param.GetTemperautre();

            AddEvent();
        }

        /// <summary>
        /// Removing before adding also keeps repeated InitUI calls from attaching any handler more
        /// than once.
        /// </summary>
        private void RemoveEvent()
        {
            txtTemperature.ValueChanged -= new RoutedEventHandler(Temperature_ValueChanged);
            btnCalByFreq.Click -= new RoutedEventHandler(btnCalByFreq_Click);
            btnCalSelect.Click -= new RoutedEventHandler(btnCalSelect_Click);
            btnCalResult.Click -= new RoutedEventHandler(btnCalResult_Click);
            btnSignleReport.Click -= new RoutedEventHandler(btnSignleReport_Click);
            btnAllReport.Click -= new RoutedEventHandler(btnAllReport_Click);
            m_DataGrid.SelectionChanged -= new SelectionChangedEventHandler(m_DataGrid_SelectionChanged);
        }

        private void AddEvent()
        {
            txtTemperature.ValueChanged += new RoutedEventHandler(Temperature_ValueChanged);
            btnCalByFreq.Click += new RoutedEventHandler(btnCalByFreq_Click);
            btnCalSelect.Click += new RoutedEventHandler(btnCalSelect_Click);
            btnCalResult.Click += new RoutedEventHandler(btnCalResult_Click);
            btnSignleReport.Click += new RoutedEventHandler(btnSignleReport_Click);
            btnAllReport.Click += new RoutedEventHandler(btnAllReport_Click);
            m_DataGrid.SelectionChanged += new SelectionChangedEventHandler(m_DataGrid_SelectionChanged);
        }

        #endregion
        #region 界面响应

        private void m_DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both per-row calculation buttons are enabled only when a row is selected and it is
            // not a ChaZhi row; no selection disables them.
            bool isEnable = false;
            WpfSpoilageGene wpfGeneItem = GetSelectItem();

            if (wpfGeneItem != null && !wpfGeneItem.IsChaZhiRow)
            {
                isEnable = true;
            }
            btnCalByFreq.IsEnabled = btnCalSelect.IsEnabled = isEnable;
        }

        void btnCalByFreq_Click(object sender, RoutedEventArgs e)
        {
            WpfSpoilageGene wpfGeneItem = GetSelectItem();
            // A missing selection shows a message, while a failed data fetch returns silently.
            if (wpfGeneItem == null)
            {
                MessageBox.Show(MultiLanguage.GetText(33668));
                return;
            }

            float[] yValue;
            float[] xValue;
            bool bGet = (m_Group as GeneGroup).GetDoubleCursorData(out yValue, out xValue);
            if (!bGet)
            {
                return;
            }

            int geneIndex = -1;

            // Finds the x value nearest the row's frequency. The search starts from the first
            // point's distance and records an index only for a strictly closer point. Example: f
            // 100 and x [10, 50, 120] give distances 90, 50, 20, so geneIndex ends at 2.
            float f = ObdeVio.ExtFun.ToFloat(wpfGeneItem.Freq);
            float nearf = Math.Abs(xValue[0] - f);
            for (int i = 1; i < xValue.Length; i++)
            {
                float t = Math.Abs(xValue[i] - f);
                if (t < nearf)
                {
                    nearf = t;
                    geneIndex = i;
                }
            }
            // geneIndex stays -1 unless some point after the first is strictly closer; then the
            // warning is shown and nothing is calculated.
            if (geneIndex == -1)
            {
                WpfUtil.WinMsgBox(33701, DHMsgBoxIcon.Warning);
                return;
            }

            // The row, both arrays and the chosen index go to the param, which does the
            // calculation.
            m_Param.CalByFreq(wpfGeneItem, yValue, xValue, geneIndex);
        }

        void btnCalSelect_Click(object sender, RoutedEventArgs e)
        {
            WpfSpoilageGene wpfGeneItem = GetSelectItem();
            if (wpfGeneItem == null)
            {
                MessageBox.Show(MultiLanguage.GetText(33668));
                return;
            }

            float[] yValue;
            float[] xValue;
            bool bGet = (m_Group as GeneGroup).GetDoubleCursorData(out yValue, out xValue);
            if (!bGet)
            {
                return;
            }

            // Passes the selected row with the current cursor data.
            m_Param.ReCalGene(wpfGeneItem, yValue, xValue);
        }

        void btnCalResult_Click(object sender, RoutedEventArgs e)
        {
            float[] yValue;
            float[] xValue;
            bool bGet = (m_Group as GeneGroup).GetDoubleCursorData(out yValue, out xValue);
            if (!bGet)
            {
                return;
            }

            // Unlike the per-row buttons, this needs no selection and passes only the cursor data.
            m_Param.CalGene(yValue, xValue);
        }

        private void Temperature_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The box value is converted through its string form; InitUI then rewrites the box
            // from the param, so the box shows whatever the param stored.
            m_Param.SetTemperature(ObdeVio.ExtFun.ToFloat(txtTemperature.Value.ToString()));
            InitUI();
        }

        private void DBValue_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the edit the same way as leaving the box.
            if (e.Key == Key.Return)
            {
                DBValue_LostFocus(sender, e);
            }
        }

        private void DBValue_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
            {
                return;
            }
            WpfSpoilageGene wpfGeneItem = GetWpfSpoilageGene(tb);
            if (wpfGeneItem == null)
            {
                return;
            }

            float db;
            // Unparseable text or a value outside 0.5 to 3.0 leaves DB unchanged, e.g. 4 is
            // dropped and 1.5 is stored in its string form; either way the editor is closed.
            if (float.TryParse(tb.Text, out db))
            {
                if (db >= 0.5 && db <= 3.0)
                {
                    wpfGeneItem.DB = db.ToString();
                }
            }
            // Swaps back to display mode, the reverse of DisplayTextBox_Click: first child shown,
            // second collapsed.
            Grid parent = tb.Parent as Grid;
            parent.Children[0].Visibility = Visibility.Visible;
            parent.Children[1].Visibility = Visibility.Collapsed;
        }

        private void Freq_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Freq_LostFocus(sender, e);
            }
        }

        private void Freq_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
            {
                return;
            }
            WpfSpoilageGene wpfGeneItem = GetWpfSpoilageGene(tb);
            if (wpfGeneItem == null)
            {
                return;
            }

            float freq;
            if (float.TryParse(tb.Text, out freq))
            {
                // Any non-negative parse is accepted, including 0; negative or unparseable input
                // keeps the old frequency.
                if (freq >= 0)
                {
                    wpfGeneItem.Freq = freq.ToString();
                }
            }

            // Closes the editor whether or not the value was accepted.
            Grid parent = tb.Parent as Grid;
            parent.Children[0].Visibility = Visibility.Visible;
            parent.Children[1].Visibility = Visibility.Collapsed;
        }

        private void DisplayTextBox_Click(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if (tb == null)
            {
                return;
            }

            WpfSpoilageGene wpfGeneItem = GetWpfSpoilageGene(tb);
            if (wpfGeneItem == null)
            {
                return;
            }

            if (wpfGeneItem.IsChaZhiRow)    //差值行点击，不做响应
            {
                return;
            }

            // Enters edit mode by hiding the first child of the cell's Grid and showing the
            // second; the cell layout must keep this child order for the LostFocus handlers.
            Grid parent = tb.Parent as Grid;
            parent.Children[0].Visibility = Visibility.Collapsed;
            parent.Children[1].Visibility = Visibility.Visible;
        }

        private void DeleteCalResult_Click(object sender, MouseButtonEventArgs e)
        {
            Label obj = sender as Label;
            WpfSpoilageGene wpfGeneItem = GetWpfSpoilageGene(obj);
            if (wpfGeneItem == null)
            {
                return;
            }

            // Removes the clicked row's item from the shared param.
            m_Param.RemoveItem(wpfGeneItem);
        }

        private WpfSpoilageGene GetWpfSpoilageGene(FrameworkElement element)
        {
            WpfSpoilageGene wpfGeneItem = null;
            // Elements whose DataContext is not a WpfSpoilageGene yield null, which every caller
            // treats as a reason to do nothing.
            if (element.DataContext is WpfSpoilageGene)
            {
                wpfGeneItem = element.DataContext as WpfSpoilageGene;
            }
            return wpfGeneItem;
        }

        private WpfSpoilageGene GetSelectItem()
        {
            if (m_DataGrid.SelectedItem == null)
            {
                return null;
            }
            // A selected item of another type also yields null through the as cast.
            return m_DataGrid.SelectedItem as WpfSpoilageGene;
        }

        #endregion

        #region Dispose
        public void Dispose()
        {
            // Each chart is closed once and its field cleared, so a second Dispose does nothing.
            if (m_FreqGeneChart != null)
            {
                m_FreqGeneChart.CloseChat();
                m_FreqGeneChart = null;
            }
            if (m_TemperatureGeneChart != null)
            {
                m_TemperatureGeneChart.CloseChat();
                m_TemperatureGeneChart = null;
            }

        }
        #endregion

        #region 报表显示
        private void btnAllReport_Click(object sender, RoutedEventArgs e)
        {
            // Every cached result must pass CheckCanExport; the first failure aborts before any
            // file dialog appears.
            foreach (SpoilageGeneParam geneParam in CacheResult.AllResult)
            {
                if (!geneParam.CheckCanExport())
                {
                    return;
                }
            }
            bool isSuccess = false;
            string fileName = "";
            // The callback records the chosen name and builds the whole report; ShowTip afterwards
            // reads both captured values, and with no name recorded it shows nothing.
            WpfUtil.SaveFile(4059, ValteRio.Desktop, (A) =>
            {
                fileName = A;
                isSuccess = SaveAllReport(fileName);
            }, 4066);
            ShowTip(fileName, isSuccess);
        }

        private bool SaveAllReport(string fileName)
        {
            // Groups the rows of all cached results by temperature value: results with an equal
            // temperature share one list. For example, two results at 25 and one at 30 give two
            // keys, and the first list holds both results' rows, ChaZhi rows included.
            Dictionary<float, List<WpfSpoilageGene>> tempGeneItem = new Dictionary<float, List<WpfSpoilageGene>>();
            foreach (SpoilageGeneParam geneParam in CacheResult.AllResult)
            {
                float temperature = geneParam.GetTemperautre();
                if (tempGeneItem.ContainsKey(temperature))
                {
                    tempGeneItem[temperature].AddRange(geneParam.GetItems().ToList());
                }
                else
                {
                    List<WpfSpoilageGene> geneItemList = new List<WpfSpoilageGene>();
                    geneItemList.AddRange(geneParam.GetItems().ToList());
                    tempGeneItem.Add(temperature, geneItemList);
                }
            }

            //画类间频率图
            List<string> freqPathList = new List<string>();
            // One frequency image per cached result, numbered from 1 in cache order; empty paths
            // are skipped.
            for (int i = 0; i < CacheResult.AllResult.Count; i++)
            {
                SpoilageGeneParam geneParam = CacheResult.AllResult[i];
                string path = SaveFreqGeneBitmap(geneParam, i + 1);
                if (!string.IsNullOrEmpty(path))
                {
                    freqPathList.Add(path);
                }
            }

            //画温度曲线
            Dictionary<SpoilageGeneParam, List<WpfSpoilageGene>> tempDic = new Dictionary<SpoilageGeneParam, List<WpfSpoilageGene>>();
            // All rows from every result in cache order, plus a per-result copy of its rows, used
            // below to find which result a row came from.
            List<WpfSpoilageGene> wpfGenList = new List<WpfSpoilageGene>();
            foreach (SpoilageGeneParam geneParam in CacheResult.AllResult) //这一段代码不易理解，由于返回的wpfGene和传入的没有子母，不能使用dic.containKey()做检测
            {
                wpfGenList.AddRange(geneParam.GetItems().ToList());
                if (!tempDic.ContainsKey(geneParam))
                {
                    tempDic.Add(geneParam, geneParam.GetItems().ToList());
                }
            }
            Dictionary<int, List<float>> genDic = new Dictionary<int, List<float>>();  //用于存储数值
            Dictionary<int, List<WpfSpoilageGene>> wpfGenDic = new Dictionary<int, List<WpfSpoilageGene>>();    //用于存储WpfGene
            foreach (WpfSpoilageGene wpfItem in wpfGenList)
            {
                // ChaZhi rows are left out of the temperature curves.
                if (!wpfItem.IsChaZhiRow)
                {
                    // Rows are grouped by their numeric Id across results, with genDic holding the
                    // matching temperatures at the same positions as the rows in wpfGenDic.
                    int id = ObdeVio.ExtFun.ToInt(wpfItem.Id);
                    float temperature = 0;
                    // The owning result is found by list membership; if a row is in several lists,
                    // the last one in key order sets the temperature.
                    foreach (SpoilageGeneParam geneParam in tempDic.Keys)
                    {
                        List<WpfSpoilageGene> wpfList = tempDic[geneParam];
                        if(wpfList.Contains(wpfItem))
                        {
                            temperature = geneParam.GetTemperautre();
                        }
                    }
                    if (wpfGenDic.ContainsKey(id))
                    {
                        wpfGenDic[id].Add(wpfItem);
                        genDic[id].Add(temperature);
                    }
                    else
                    {
                        List<WpfSpoilageGene> dicitem = new List<WpfSpoilageGene>();
                        dicitem.Add(wpfItem);
                        wpfGenDic.Add(id, dicitem);
                        List<float> numitem = new List<float>();
                        numitem.Add(temperature);
                        genDic.Add(id, numitem);
                    }
                }
            }
            List<string> temperaturePathList = new List<string>();
            int index = 1;
            foreach (int id in wpfGenDic.Keys)
            {
                List<WpfSpoilageGene> geneItemList = wpfGenDic[id];
                List<float> temperatureList= genDic[id];
                List<float> geneList = geneItemList.Select(s => ObdeVio.ExtFun.ToFloat(s.Gene)).ToList();
                if (temperatureList.Count == 0 || geneList.Count == 0)
                {
                    continue;
                }
                // Short series are padded by repeating their last value up to three points: one
                // result at 25 with gene 4 becomes temperatures [25, 25, 25] and genes [4, 4, 4].
                while(temperatureList.Count <3)
                {
                    temperatureList.Add(temperatureList[temperatureList.Count - 1]);
                }
                while (geneList.Count < 3)
                {
                    geneList.Add(geneList[geneList.Count - 1]);
                }
                float[] drawTemperatureList = temperatureList.ToArray();
                float[] drawGeneList = geneList.ToArray();
                BlockSignal temperatureSignal = BlockSignal.CreateBlockSignal();
                temperatureSignal.ChangeSignalName(MultiLanguage.GetText(33674));
                // Gene values go in the first array slot and temperatures in the second, the same
                // order the frequency image uses for y and x.
                temperatureSignal.SaveBlockDataToBuffer(0, drawGeneList.Length, drawGeneList, drawTemperatureList, false, false);
                List<Algorithm.Signal> tempSignalList = new List<Algorithm.Signal>();
                tempSignalList.Add(temperatureSignal);
                string path = SpoilageGeneParam.GetTemperautreGenePath(index);

                // The single off-screen chart is reconfigured for each Id and saved before the
                // next pass overwrites it; index numbers the images in Id insertion order.
                TemperatureGeneChart temperatureChart = m_TemperatureGeneChart;
                temperatureChart.ChangeSelectLine(tempSignalList, true);
                temperatureChart.SetDrawInfo(index,id);
                ShowYellowLinePos(temperatureChart);
                DisplayLengend(temperatureChart, true);
                ChangeScaleType(temperatureChart, SCALE_TYPE.SCALE_TYPE_FIXED);
                ShowZoomInOut(temperatureChart, false);
                SetXType(temperatureChart, 0);
                SetYType(temperatureChart, 1);

                temperatureChart.ExportImage.Save(path);
                temperaturePathList.Add(path);
                index++;
            }
            // The grouped rows and both image path lists go to SaveHelper, whose result is the
            // success flag.
            return SaveHelper.SaveAllReport(fileName, tempGeneItem, freqPathList, temperaturePathList);
            
        }

        private void btnSignleReport_Click(object sender, RoutedEventArgs e)
        {
            // Only the current param is checked and exported here.
            if (!m_Param.CheckCanExport())
            {
                return;
            }
            bool isSuccess = false;
            string fileName = "";
            WpfUtil.SaveFile(4059, ValteRio.Desktop, (A) =>
            {
                fileName = A;
                isSuccess = SaveSignleReport(fileName);
            }, 4066);
            ShowTip(fileName, isSuccess);
        }

        private bool SaveSignleReport(string fileName)
        {
            // The single report always uses graph number 1.
            string freqPath = SaveFreqGeneBitmap(m_Param,1);
            return SaveHelper.SaveSignleReport(fileName, freqPath, m_Param.GetTemperautre(), m_Param.GetItems());
        }
        
        private string SaveFreqGeneBitmap(SpoilageGeneParam geneParam,int graphIndex)
        {
            List<float> xValue;
            List<float> yValue;
            // The points inserted below go into these two lists.
            geneParam.GetFreqGeneData_NoIncludeChaZhiRow(out xValue, out yValue);

            //原图频率数据的频率轴并非按照0，10，100，1000，10000分布，因此导出到报表中时，保持频率图的10和10000的位置不变。
            bool bExist10 = false;
            bool bExist10000 = false;
            // Inserts 10 and 10000, each paired with y 1000, before the first point that crosses
            // them, unless already present. Example: x [5, 20, 20000] gets 10 at index 1, then
            // 10000 before 20000, giving [5, 10, 20, 10000, 20000]. The loop stops once both
            // exist.
            for (int i = 0; i < xValue.Count; i++)
            {
                if (xValue[i] == 10)
                {
                    bExist10 = true;
                }
                if (xValue[i] == 10000)
                {
                    bExist10000 = true;
                }

                if (!bExist10)
                {
                    if (i == 0)
                    {
                        // At index 0 an insert puts 10 in front, so the 10000 check in this same
                        // pass sees 10; for x [20000] that yields [10, 20000], then [10, 10000,
                        // 20000] on the next pass.
                        if (xValue[i] > 10)
                        {
                            xValue.Insert(0, 10);
                            yValue.Insert(0, 1000);
                            bExist10 = true;
                        }
                    }
                    else
                    {
                        if (xValue[i] > 10 && xValue[i - 1] < 10)
                        {
                            xValue.Insert(i, 10);
                            yValue.Insert(i, 1000);
                            bExist10 = true;
                        }
                    }
                }

                if (!bExist10000)
                {
                    if (i == 0)
                    {
                        if (xValue[i] > 10000)
                        {
                            xValue.Insert(0, 10000);
                            yValue.Insert(0, 1000);
                            bExist10000 = true;
                        }
                    }
                    else
                    {
                        if (xValue[i] > 10000 && xValue[i - 1] < 10000)
                        {
                            xValue.Insert(i, 10000);
                            yValue.Insert(i, 1000);
                            bExist10000 = true;
                        }
                    }
                }

                if (bExist10 && bExist10000)
                {
                    break;
                }
            }
            // Values that never cross 10 or 10000 get them appended at the end, e.g. x [1, 2]
            // becomes [1, 2, 10, 10000].
            if (!bExist10)
            {
                xValue.Add(10);
                yValue.Add(1000);
            }
            if (!bExist10000)
            {
                xValue.Add(10000);
                yValue.Add(1000);
            }

            BlockSignal freqSignal = BlockSignal.CreateBlockSignal();
            freqSignal.ChangeSignalName(MultiLanguage.GetText(33674));
            freqSignal.SaveBlockDataToBuffer(0, yValue.Count, yValue.ToArray(), xValue.ToArray(), false, false);

            List<Algorithm.Signal> signalList = new List<Algorithm.Signal>();
            signalList.Add(freqSignal);

            FreqGeneChart freqChart = m_FreqGeneChart;
            freqChart.ChangeSelectLine(signalList, true);
            string path = SpoilageGeneParam.GetFreqGenePath(graphIndex);
            // For frequency images the second draw value is the result's temperature rather than
            // an Id.
            freqChart.SetDrawInfo(graphIndex, geneParam.GetTemperautre());
            ShowYellowLinePos(freqChart);
            DisplayLengend(freqChart, true);
            ChangeScaleType(freqChart, SCALE_TYPE.SCALE_TYPE_FIXED);
            ShowZoomInOut(freqChart, false);
            // X type is 1 here and 0 on the temperature chart; Y type is 1 on both.
            SetXType(freqChart, 1);
            SetYType(freqChart, 1);

            freqChart.ExportImage.Save(path);
            return path;
        }

        private static void ShowTip(string fileName, bool isSuccess)
        {
            // An empty file name skips every message.
            if (!string.IsNullOrEmpty(fileName))
            {
                if (isSuccess)
                {
                    // On success the user is asked whether to open the file; a yes opens it
                    // through Process.Start with the file name.
                    if (DHMsgBox.Show(3711, DHMsgBoxIcon.Question, null, false, 9))
                    {
                        Process.Start(fileName);
                    }
                }
                else
                {
                    DHMsgBox.Show(19411, DHMsgBoxIcon.Error, null, false, 9);
                }
            }
        }

        /// <summary>
        /// Each chart setting is sent as a command number with a value through the chart's chat
        /// object.
        /// </summary>
        private static void SetXType(CommonControl commonControl, int xType)
        {
            ViewControl.ExtFun.SendCmd(commonControl.GetChat(), 103, xType, null);
        }

        private static void SetYType(CommonControl commonControl, int yType)
        {
            ViewControl.ExtFun.SendCmd(commonControl.GetChat(), 104, yType, null);
        }

        private static void ShowZoomInOut(CommonControl commonControl, bool isShow)
        {
            // Not a command: the zoom button flag is set directly on the chat's middle data, which
            // needs the chat to be a CommonChat.
            Chat chat = commonControl.GetChat();
            (chat as Display.CommonChat).GetMiddleData().m_bHaveZoomInOutBtn = isShow;
        }

        private static void ChangeScaleType(CommonControl commonControl, SCALE_TYPE scaleType)
        {
            ViewControl.ExtFun.SendCmd(commonControl.GetChat(), 111, scaleType, null);
        }

        private static void DisplayLengend(CommonControl commonControl, bool isShowLengend)
        {
            ViewControl.ExtFun.SendCmd(commonControl.GetChat(), 561, isShowLengend, null);
        }

        private static void ShowYellowLinePos(CommonControl commonControl)
        {
            // Always sends false, regardless of caller.
            ViewControl.ExtFun.SendCmd(commonControl.GetChat(), 178, false, null);
        }
        #endregion
    }
}
