/*
 * Provides the WPF data view of the detection screen: a hosted CommonPreview curve, a statistics
 * DataGrid bound to DetectManage.TableContent, time/frequency radio buttons and combo boxes for
 * the work condition and repetition. Init must run before any other member that reads
 * m_DetectManage, because it stores the shared manager, checks the radio button that matches
 * AirParam.SignalType, builds the table columns and only then hooks the radio handlers. When the
 * user switches between time and frequency, the view saves or restores the time-axis range held in
 * AirParam, redraws the selected signals, rebuilds the columns and raises EventSignalTypeChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Forms;
using Label = System.Windows.Controls.Label;
using Binding = System.Windows.Data.Binding;
using ObdeVio;
using Algorithm;
using Display;
using PreviewControl;
using Panel = System.Windows.Forms.Panel;

namespace ViewControl.Views
{
    /// <summary>
    /// DataView.xaml 的交互逻辑
    /// </summary>
    public partial class DataView : System.Windows.Controls.UserControl
    {
        private DetectManage m_DetectManage;
        /// <summary>
        /// Created in the constructor and exposed so DetectControl can reach its chat for sampling,
        /// time areas and refreshes.
        /// </summary>
        public CommonPreview m_Curve;

        private EventHandler<EventArgs> m_hSignalTypeChanged = null;
        /// <summary>
        /// Each comma-separated part of the localized text becomes one combo box item; for example,
        /// a text "a,b,c" yields three items.
        /// </summary>
        private string[] m_strStatus = MultiLanguage.GetText((int)TextDefine.BVDETECT_STUDY_STATUS).Split(',');
        private string[] m_strTimes = MultiLanguage.GetText((int)TextDefine.BVDETECT_STUDY_TIMES).Split(',');
        /// <summary>
        /// Explicit accessors over the private delegate. The event is raised only after the signal
        /// type, curves and columns have all been updated.
        /// </summary>
        public event EventHandler<EventArgs> EventSignalTypeChanged
        {
            add
            {
                m_hSignalTypeChanged += value;
            }
            remove
            {
                m_hSignalTypeChanged -= value;
            }
        }

        public DataView()
        {
            InitializeComponent();
            m_Curve = CreateCommonPreview();
            pPanel.Controls.Add(m_Curve);

            foreach (string item in m_strStatus)
            {
                cbWorkCondition.Items.Add(item);
            }
            // An index is selected only when items exist, so an empty text leaves the selection
            // empty and AddPreviewRecord then passes null.
            if (cbWorkCondition.Items.Count > 0)
            {
                cbWorkCondition.SelectedIndex = 0;
            }
            foreach (string item in m_strTimes)
            {
                cbWorkCount.Items.Add(item);
            }

            if (cbWorkCount.Items.Count > 0)
            {
                cbWorkCount.SelectedIndex = 0;
            }

            this.statGrid.ColumnWidth = 100;
        }

        public void Init(DetectManage detectManage)
        {
            m_DetectManage = detectManage;

            if (m_DetectManage.AirParam.SignalType == (int)AIRCONDITION_SIGNAL_TYPE.AIRCONDITION_SIGNAL_TIME)
            {
                this.rbTime.IsChecked = true;
            }
            else
            {
                this.rbFreq.IsChecked = true;
            }

            // Copies the manager's analysis flag onto the chat so it follows the same mode as the
            // detection control.
            this.m_Curve.GetChat().m_isAnalysisChat = m_DetectManage.m_bIsAnalysis;

            //绑定数据集合
            this.statGrid.ItemsSource = detectManage.TableContent;
            // The columns are built before the handlers are attached, because checking a radio
            // button above already happened and must not trigger a second rebuild.
            this.InitTableColumns();

            this.AddEvent();
        }

        /// <summary>
        /// The panel is cleared and the chat closed before the curve and its host are disposed; the
        /// radio handlers are removed last.
        /// </summary>
        public void Dispose()
        {
            pPanel.Controls.Clear();
            m_Curve.CloseChat();
            m_Curve.Dispose();
            wfCurve.Dispose();
            DelEvent();
        }
        private void AddEvent()
        {
            this.rbTime.Checked += rbTime_Checked;
            this.rbFreq.Checked += rbFreq_Checked;
        }
        private void DelEvent()
        {
            this.rbTime.Checked -= rbTime_Checked;
            this.rbFreq.Checked -= rbFreq_Checked;
        }
        /// <summary>
        /// Sends false with the move-cursor and point-mode commands immediately after the chat is
        /// initialized with null, before the curve is shown.
        /// </summary>
        private CommonPreview CreateCommonPreview()
        {
            CommonPreview m_Curve = new CommonPreview();
            m_Curve.m_CanExportToWord = true;
            m_Curve.Dock = DockStyle.Fill;
            m_Curve.InitChat(null);
            ExtFun.SendCmd(m_Curve.GetChat(), (int)EventCmd.CMD_EnableMoveCursor, false, null);
            ExtFun.SendCmd(m_Curve.GetChat(), (int)EventCmd.CMD_SetPointMode, false, null);
            pPanel.Controls.Add(m_Curve);
            return m_Curve;
        }

        private void rbTime_Checked(object sender, RoutedEventArgs e)
        {
            m_DetectManage.AirParam.SignalType = (int)AIRCONDITION_SIGNAL_TYPE.AIRCONDITION_SIGNAL_TIME;

            ChangeCurveSignalType();

            //更换曲线类型后，改变表头
            InitTableColumns();

            if (m_hSignalTypeChanged != null)
            {
                m_hSignalTypeChanged.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// The current X range is saved only when leaving time mode, since afterwards the chat
        /// shows a frequency axis. When time mode is selected again, UpdateCurveLines reapplies the
        /// saved range.
        /// </summary>
        private void rbFreq_Checked(object sender, RoutedEventArgs e)
        {
            if (m_DetectManage.AirParam.SignalType == (int)AIRCONDITION_SIGNAL_TYPE.AIRCONDITION_SIGNAL_TIME)
            {
                this.SaveCurveXMaxMin();
            }
            m_DetectManage.AirParam.SignalType = (int)AIRCONDITION_SIGNAL_TYPE.AIRCONDITION_SIGNAL_FFT;

            ChangeCurveSignalType();

            //更换曲线类型后，改变表头
            InitTableColumns();

            if (m_hSignalTypeChanged != null)
            {
                m_hSignalTypeChanged.Invoke(this, new EventArgs());
            }
        }

        private void ChangeCurveSignalType()
        {
            //当变换时间或频率曲线时，原先从曲线中获得的坐标范围增需要去掉
            m_DetectManage.InitAllValidSignal(true);
            UpdateCurveLines();
        }

        /// <summary>
        /// Saves the current time range first, so the range reapplied at the end of
        /// UpdateCurveLines is the one the user was viewing and not an older one.
        /// </summary>
        public void ChangeCurveLines()
        {
            if (m_DetectManage.AirParam.SignalType == (int)AIRCONDITION_SIGNAL_TYPE.AIRCONDITION_SIGNAL_TIME)
            {
                SaveCurveXMaxMin();
            }

            UpdateCurveLines();
        }

        private void UpdateCurveLines()
        {
            List<Signal> lstSignal = new List<Signal>();

            // Underlying signals are drawn only for time-domain original data. Every other
            // combination draws the DetectSignal objects themselves, which the method adds to the
            // same list of Signal.
            bool bOriginalData = false;
            if (m_DetectManage.AirParam.SignalType == (int)AIRCONDITION_SIGNAL_TYPE.AIRCONDITION_SIGNAL_TIME
                && m_DetectManage.AirParam.m_CtrlAttri.m_nCurveDataType == DETECT_CURVE_DATA_TYPE.DETECT_CURVE_ORIGINAL_DATA)
            {
                bOriginalData = true;
            }
            else
            {
                bOriginalData = false;
            }
            foreach (DetectSignal signal in m_DetectManage.LstSelectedSignal)
            {
                if (bOriginalData)
                {
                    lstSignal.Add(signal.OSignal);
                }
                else
                {
                    lstSignal.Add(signal);
                }
            }

            if (bOriginalData)
            {
                // In this case the second argument is the inverse of the analysis flag; in the
                // other case it is always true.
                m_Curve.ChangeSelectLine(lstSignal, !m_DetectManage.m_bIsAnalysis);
            }
            else
            {
                m_Curve.ChangeSelectLine(lstSignal, true);
            }
            if (m_DetectManage.AirParam.SignalType == (int)AIRCONDITION_SIGNAL_TYPE.AIRCONDITION_SIGNAL_TIME)
            {
                // 重新设置 X轴范围为 上次保存的该 通道类型的X轴范围。
                ExtFun.SendCmd(this.m_Curve.GetChat(), (int)EventCmd.CMD_ChangeXScreenRange, m_DetectManage.AirParam.m_dbTimeScreenMinX, m_DetectManage.AirParam.m_dbTimeScreenMaxX);
            }
        }

        public void LoadCurveXMaxMin()
        {
            if (m_DetectManage.AirParam.SignalType == (int)AIRCONDITION_SIGNAL_TYPE.AIRCONDITION_SIGNAL_TIME)
            {
                ExtFun.SendCmd(this.m_Curve.GetChat(), (int)EventCmd.CMD_ChangeXScreenRange, m_DetectManage.AirParam.m_dbTimeScreenMinX, m_DetectManage.AirParam.m_dbTimeScreenMaxX);
            }
        }
        /// <summary>
        /// Falls back to 1000 when the chat cannot answer the query.
        /// </summary>
        public float GetSampleFreq()
        {
            float fltFreq = 1000.0f;
            QueryCommand query = new QueryCommand((int)EventCmd.QUERY_SignalSampleFreq);

            if (m_Curve.GetChat().Query(query))
            {
                fltFreq = (float)query.m_wParam;
            }

            return fltFreq;
        }

        #region 表格列操作 添加列时间区或频率通道统计类型
        // 清除列表中数据，保留 序号 和 通道名称
        private void ClearColumns()
        {
            // Columns are collected first and removed afterwards, because removing them while
            // enumerating statGrid.Columns would invalidate the enumeration.
            List<DataGridColumn> columns = new List<DataGridColumn>();

            foreach (DataGridColumn column in statGrid.Columns)
            {
                if (column != indexColumn && column != ChannelNameColumn)
                {
                    columns.Add(column);
                }
            }
            columns.ForEach(F => statGrid.Columns.Remove(F));
        }

        private DataGridTextColumn CreateTextColumn(string propertyPath, string header, bool isReadOnly, BindingMode bindingMode)
        {
            Binding binding = new Binding(propertyPath);
            binding.Mode = bindingMode;
            return new DataGridTextColumn()
            {
                Header = header,
                IsReadOnly = isReadOnly,
                Binding = binding
            };
        }

        /// <summary>
        /// In time mode, it adds six columns and records each one's grid index in m_nStatCol, so
        /// later visibility changes can find it. In frequency mode, it adds a total column and five
        /// peak columns without touching m_nStatCol.
        /// </summary>
        private void InitTableColumns()
        {
            ClearColumns();

            if (m_DetectManage.AirParam.SignalType == (int)AIRCONDITION_SIGNAL_TYPE.AIRCONDITION_SIGNAL_TIME)
            {
                //时域下表格头文字
                string[] strPropertyPaths = { "TotalValue", "PspValue", "VirValue", "PeakValue", "MaxValue", "MinValue" };
                string[] strHeaders = {
                    MultiLanguage.GetText((int)TextDefine.DETECT_STAT_TOTAL),
                    MultiLanguage.GetText((int)TextDefine.DETECT_STAT_PSP),
                    MultiLanguage.GetText((int)TextDefine.DETECT_STAT_VIR),
                    MultiLanguage.GetText((int)TextDefine.DETECT_STAT_PEAK),
                    MultiLanguage.GetText((int)TextDefine.DETECT_STAT_MAX),
                    MultiLanguage.GetText((int)TextDefine.DETECT_STAT_MIN) };
                for (int i = 0; i < 6; i++)
                {
                    DataGridTextColumn column = CreateTextColumn(strPropertyPaths[i], strHeaders[i], true, BindingMode.OneWay);
                    // A column switched off is added but hidden, so its index stays stable for
                    // RespondChangeTimeStatItems.
                    if (!m_DetectManage.AirParam.m_CtrlAttri.m_bStat[i])
                    {
                        column.Visibility = Visibility.Hidden;
                    }
                    statGrid.Columns.Add(column);
                    // Because ClearColumns keeps the index and channel-name columns, the recorded
                    // indices start after them; with both kept, the first statistic column gets
                    // index 2.
                    m_DetectManage.AirParam.m_CtrlAttri.m_nStatCol[i] = statGrid.Columns.IndexOf(column);
                }
            }
            else
            {
                //频域下部分表格头文字
                DataGridTextColumn column = CreateTextColumn("TotalValue", MultiLanguage.GetText((int)TextDefine.DETECT_STAT_TOTAL), true, BindingMode.OneWay);
                statGrid.Columns.Add(column);
                column = CreateTextColumn("PeakValue1", MultiLanguage.GetText(32784), true, BindingMode.OneWay);
                statGrid.Columns.Add(column);
                column = CreateTextColumn("PeakValue2", MultiLanguage.GetText(32785), true, BindingMode.OneWay);
                statGrid.Columns.Add(column);
                column = CreateTextColumn("PeakValue3", MultiLanguage.GetText(32786), true, BindingMode.OneWay);
                statGrid.Columns.Add(column);
                column = CreateTextColumn("PeakValue4", MultiLanguage.GetText(32787), true, BindingMode.OneWay);
                statGrid.Columns.Add(column);
                column = CreateTextColumn("PeakValue5", MultiLanguage.GetText(32788), true, BindingMode.OneWay);
                statGrid.Columns.Add(column);
            }
        }
        #endregion

        #region 统计项改变响应函数
        /// <summary>
        /// Acts only in time mode, where m_nStatCol holds the indices recorded by InitTableColumns;
        /// it only shows or hides columns and adds or removes none.
        /// </summary>
        public void RespondChangeTimeStatItems()
        {
            if (m_DetectManage.AirParam.SignalType == (int)AIRCONDITION_SIGNAL_TYPE.AIRCONDITION_SIGNAL_TIME)
            {
                for (int i = 0; i < 6; i++)
                {
                    int column = m_DetectManage.AirParam.m_CtrlAttri.m_nStatCol[i];
                    DataGridColumn dgColumn = statGrid.Columns[column];
                    if (m_DetectManage.AirParam.m_CtrlAttri.m_bStat[i])
                    {
                        dgColumn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        dgColumn.Visibility = Visibility.Hidden;
                    }
                }
            }
        }
        #endregion

        #region 添加预测记录
        /// <summary>
        /// Passes the selected work condition and repetition strings to the manager; either one is
        /// null when its list has no selected item.
        /// </summary>
        public void AddPreviewRecord()
        {
            //第idStatus+IdTimes次实验
            string idStatus = (string)this.cbWorkCondition.SelectedValue;
            string idTimes = (string)this.cbWorkCount.SelectedValue;
            this.m_DetectManage.AddPreviewRecord(idStatus, idTimes);
        }
        #endregion

        #region 导出图片
        public void ExportPicture()
        {
            //新建导出菜单项
            ExportParam exportMenuParam = new ExportParam();
            ExportDataPlugin.ExportUserSelTmpParam exportUserSelTmpPara = new ExportDataPlugin.ExportUserSelTmpParam();
            // Exports the curve control as WMF with the pop-up-menu flag set.
            exportMenuParam.OutputType = (int)Algorithm.ExportDataDefine.OutputType.ExportType.WMF;
            exportMenuParam.IsForPopMenu = true;
            //构造导出工具对象干导出图片
            ExportData.Export Export = new ExportData.Export();
            Export.OutPut(exportMenuParam, exportUserSelTmpPara, m_Curve, null);
        }
        #endregion


        /// <summary>
        /// The chat returns the minimum in m_wParam and the maximum in m_lParam; if the query
        /// fails, the stored range is left unchanged.
        /// </summary>
        public void SaveCurveXMaxMin()
        {
            // 保存 x 轴当前范围
            QueryCommand queryDetect = new QueryCommand((int)EventCmd.GetChatScreenXMinMax);

            if (this.m_Curve.GetChat().Query(queryDetect))
            {
                this.m_DetectManage.AirParam.m_dbTimeScreenMinX = (double)queryDetect.m_wParam;
                this.m_DetectManage.AirParam.m_dbTimeScreenMaxX = (double)queryDetect.m_lParam;
            }
        }
    }

}
