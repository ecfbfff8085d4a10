/*
 * Hosts a chart preview and a table view for the plane-channel parameters, and turns start and end
 * button presses into paired events in the active run's event collection. SetParam must run first:
 * it stores the controller, parameter object and signal list, binds the DataContext and calls
 * InitUI, which syncs the combo boxes and fields while their handlers are detached. In live mode
 * the end button pairs the newest end mark with an earlier start mark of the same name and hands
 * them to DealOneData. In analysis mode RefreshAllData scans all stored events, optionally limited
 * to the preview window, and processes every big/small project pair.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using Common;
using ObdeVio;
using FenbeVel;
using PreviewControl;

namespace ViewControl
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : UserControl
    {
        #region 成员变量
        /// <summary>
        /// Created in InitChart and set to null by Dispose, after which any member that uses it can
        /// no longer work.
        /// </summary>
        public CommonPreview m_Chart;             //通道1的chat
        private List<Signal> m_lstSelectSignal;  //选择的signal

        private PlaneChannelParam m_PlaneChannelParam;  //关联的参数
        /// <summary>
        /// Re-read from the controller at the start of AddRemark, DealData and RefreshAllData
        /// instead of being kept from SetParam, so the active project at that moment is used.
        /// </summary>
        protected IProject m_Project = null;            //当前工程
        private IMainController m_MainController;    //关联的容器  
        /// <summary>
        /// False on the live screen. True hides the start and end buttons and makes InitUI,
        /// SetTimeArea and PrepareSampleInfo rebuild results from stored events.
        /// </summary>
        private bool m_IsAnalysis;                   //是否分析模式


        private List<Signal> m_lstSignal;
        /// <summary>
        /// Set by SetTimeArea; RefreshAllData turns its start and end times into a sample window.
        /// </summary>
        private PreviewInfo m_PreviewInfo;
        #endregion

        #region 构造函数
        /// <summary>
        /// The parameter object, controller and signal list stay null until SetParam, so SetParam
        /// must be called before the panel is used.
        /// </summary>
        public MainPanel()
        {
            InitializeComponent();

            InitChart();

            m_lstSelectSignal = new List<Signal>();

        }

        /// <summary>
        /// The chart is a WinForms control placed in m_Panel. It starts with no cursor, no yellow
        /// line and a relative time x-axis; ChangeSelectLine sends the first two settings again
        /// after each selection change.
        /// </summary>
        private void InitChart()
        {
            //初始化chat
            m_Chart = new CommonPreview();
            m_Chart.Dock = System.Windows.Forms.DockStyle.Fill;

            m_Chart.InitChat(null);
            ExtFun.SendCmd(m_Chart.GetChat(), Display.OPERATE_ID.OPERATE_CURSORTYPE_CHANGE, Display.CURSOR_TYPE.CURSOR_TYPE_NONE);
            ExtFun.SendCmd(m_Chart.GetChat(), Display.OPERATE_ID.OPERATE_SHOW_YELLOWLINE, false);
            ExtFun.SendCmd(m_Chart.GetChat(), Display.OPERATE_ID.OPERATE_XCALTYPE_CHANGE, Display.CAL_TYPE_X.CAL_TYPE_X_TIME_RELATIVELY);

            m_Panel.Controls.Add(m_Chart);
        }
        #endregion

        #region 设置param
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="iMainController"></param>
        /// <param name="param"></param>
        /// <param name="isAnalysis">主界面直接 bool false</param>
        /// <param name="lstSignal"></param>
        /// <param name="previewInfo"></param>
        public void SetParam(IMainController iMainController, PlaneChannelParam param, bool isAnalysis, List<Signal> lstSignal,PreviewInfo previewInfo)
        {
            m_MainController = iMainController;
            m_PlaneChannelParam = param;
            m_IsAnalysis = isAnalysis;
            DataContext = m_PlaneChannelParam;

            m_lstSignal = lstSignal;

            // The table and the chart view receive the same parameter object, so a change made
            // through one is seen by the other.
            m_Table.SetParm(m_MainController, param, isAnalysis);
            m_ChartView.SetParam(param);

            // The time area is applied only when there are signals and preview info; otherwise
            // m_PreviewInfo keeps its previous value.
            if (lstSignal.Count != 0 && previewInfo != null)
            {
                SetTimeArea(previewInfo);
            }

            // The analysis flag is set before InitUI, which in analysis mode calls RefreshAllData.
            m_Chart.GetChat().m_isAnalysisChat = isAnalysis;
            InitUI();


        }

        public void InitUI()
        {
            // Handlers are detached while the combo indexes are set in code; otherwise the
            // big-project handler would force the small index back to 0 and refresh the view.
            // AddEvent attaches them again at the end.
            RemoveEvent();
            cbBigProject.SelectedIndex = m_PlaneChannelParam.m_BigProjectIdx;
            // Called after the big index is applied and before the small index, the same order the
            // big-project handler uses.
            m_PlaneChannelParam.RefreshSmallProject();
            cbSmallProject.SelectedIndex = m_PlaneChannelParam.m_SmallProjectIdx;
            tbDate.Text = m_PlaneChannelParam.Date;
            tbHumidity.Text = m_PlaneChannelParam.Humidity;
            tbTemperature.Text = m_PlaneChannelParam.Temperature;
            tbAtmosphere.Text = m_PlaneChannelParam.Atmosphere;
            tbCliqueValue.Text= ObdeVio.ExtFun.ToStringEx(m_PlaneChannelParam.GetSamllProjectCliqueValue(), 3, "f");

            if (m_IsAnalysis)
            {
                btnStart.Visibility =btnEnd.Visibility= System.Windows.Visibility.Collapsed;
            }
            // Restores the table height and column width saved by the splitter drag handlers at
            // the end of this class.
            m_TableRow.Height = new GridLength(m_PlaneChannelParam.m_ShowLineHeight, GridUnitType.Pixel);
            m_FirstColumn.Width = new GridLength(m_PlaneChannelParam.m_ShowLineWidth, GridUnitType.Pixel);
            AddEvent();

            if (m_IsAnalysis)
            {
                //initial 
                RefreshAllData();
            }
        }

        #endregion [Public Method]
        #region AddEvent
        private void AddEvent()
        {
            cbBigProject.SelectionChanged += cbBigProject_SelectionChanged;
            cbSmallProject.SelectionChanged += cbSmallProject_SelectionChanged;
        }

        private void RemoveEvent()
        {
            cbBigProject.SelectionChanged -= cbBigProject_SelectionChanged;
            cbSmallProject.SelectionChanged -= cbSmallProject_SelectionChanged;
        }

        private void cbBigProject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // -1 means no selection and is ignored. A new big project always resets the small
            // project to 0 in both the parameter object and the combo; setting the combo may also
            // raise the small-project handler, which stores the same index.
            if (cbBigProject.SelectedIndex != -1)
            {
                m_PlaneChannelParam.m_BigProjectIdx = cbBigProject.SelectedIndex;
                m_PlaneChannelParam.RefreshSmallProject();
                m_PlaneChannelParam.m_SmallProjectIdx = 0; //当大项改变，强制小项为0
                cbSmallProject.SelectedIndex = 0;
                tbCliqueValue.Text = ObdeVio.ExtFun.ToStringEx(m_PlaneChannelParam.GetSamllProjectCliqueValue(),3, "f");
                m_PlaneChannelParam.RefreshView();
            }
        }

        private void cbSmallProject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbSmallProject.SelectedIndex != -1)
            {
                m_PlaneChannelParam.m_SmallProjectIdx = cbSmallProject.SelectedIndex;
                tbCliqueValue.Text = ObdeVio.ExtFun.ToStringEx(m_PlaneChannelParam.GetSamllProjectCliqueValue(),3, "f");
                m_PlaneChannelParam.RefreshView();
            }
        }
        #endregion

        #region 按钮状态
        //开始按钮
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            // Start is ignored while already on or when the controller is not sampling. The event
            // text is big name + "+" + small name + "+" + start text, and DealData and
            // RefreshAllData later match it by substring.
            if (m_PlaneChannelParam.IsOnStatus == true)
            {
                return;
            }
            if (m_MainController.IsSampling() == false)
            {
                return;
            }
            m_PlaneChannelParam.IsOnStatus = true;
            AddRemark(m_PlaneChannelParam.GetBigProjectName()+"+"+m_PlaneChannelParam.GetSmallProjectName()+"+"+
                ObdeVio.MultiLanguage.GetText(51459));//"开始"
        }

        //结束按钮
        private void btnEnd_Click(object sender, RoutedEventArgs e)
        {
            if (m_PlaneChannelParam.IsOnStatus == false)
            {
                return;
            }
            // The status is cleared before the end mark is added, so it is off even when AddRemark
            // fails; DealData runs only when the end event was actually added.
            m_PlaneChannelParam.IsOnStatus = false; //先设置为false

            bool ret = AddRemark(m_PlaneChannelParam.GetBigProjectName() + "+" + m_PlaneChannelParam.GetSmallProjectName() + "+"+
                ObdeVio.MultiLanguage.GetText(51460)); //"结束"
            if (ret == false)
            {
                return;
            }

            DealData();
        }

        #endregion
        #region 导出数据
        private void btnOutput_Click(object sender, RoutedEventArgs e)
        {
            // Opened as a modal dialog owned by the main window, so this handler blocks until it
            // closes.
            ExportView exportview = new ExportView(m_PlaneChannelParam, m_MainController);
            exportview.Owner = Application.Current.MainWindow;
            exportview.ShowDialog();
        }
        #endregion

        #region 私有函数
        /// <summary>
        /// 添加命令
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        private bool AddRemark(string txt)
        {
            // Returns false and adds nothing when there is no project or active run, when not
            // sampling, during scope sampling, or when there are no signals.
            m_Project = m_MainController.GetIProject();
            if (m_Project == null 
                || m_Project.GetActiveIRun()==null
                || m_MainController.IsSampling() == false
                || m_MainController.IsScopeSample()==true
                || m_lstSignal.Count==0)
            {
                return false;
            }
            float fSampleFreq= m_Project.GetSampleFreq(m_Project.GetActiveRunInfo().RunSerialNumber);
            EventCollect pEventCollect = m_Project.GetActiveIRun().GetEventCollect();
            long pstartsample=m_Project.GetActiveIRun().GetSampleDataCollect().GetStartSample(0);
            DateTime dt = DateTime.FromBinary(pstartsample);
            // The mark's position is the first signal's current total data count, so it falls at
            // the end of the data received so far.
            long m_TotalSec = m_lstSignal[0].GetTotalDataCount();

            SampleEvent tmp=new SampleEvent();
            tmp.m_fltSampleFreq=fSampleFreq;
            tmp.m_DateTime = dt;
            tmp.m_bStart = true;
            tmp.m_nEventPos = m_TotalSec;
            tmp.m_nEventType = 4;
            tmp.m_strEvent = txt;
            // The small-project index is stored with the event; RefreshAllData keeps only events
            // whose SurveyIndex equals the small index it is processing.
            tmp.m_SurveyIndex = m_PlaneChannelParam.m_SmallProjectIdx;

            pEventCollect.AddEvent(tmp);

            return true;
        }

        public void DealData()
        {
            // Scans from the newest event back to the latest end mark and strips "+end text" from
            // it to get the "big+small" name. It then scans back again for a start mark with that
            // name and an earlier position. For example, with a start at 100, an end at 500 and a
            // later start at 600 of the same name, the pair is 100 and 500, because 600 is not
            // below 500.
            m_Project = m_MainController.GetIProject();
            if (m_Project == null || m_Project.GetActiveIRun()==null)
            {
                return;
            }
            m_Project.GetSampleFreq(m_Project.GetActiveRunInfo().RunSerialNumber);
            EventCollect pEventCollect = m_Project.GetActiveIRun().GetEventCollect();
            List<SampleEvent> lstSample = pEventCollect.GetSampleEvent();

            SampleEvent pStart = null;
            SampleEvent pEnd = null;

            //反向查找
            string Name=""; //大项目+小项目
            for (int i = lstSample.Count - 1; i > 0; i--)
            {
                if (lstSample[i].m_strEvent.Contains("+" + ObdeVio.MultiLanguage.GetText(51460))) //"结束"
                {
                    pEnd = lstSample[i];
                    Name = pEnd.m_strEvent.Replace("+" + ObdeVio.MultiLanguage.GetText(51460), ""); //"结束"
                    break;
                }
            }
            if (pEnd == null)
            {
                //不存在结束命令
                return;
            }
            for (int i = lstSample.Count - 1; i > -1; i--)
            {
                if (lstSample[i].m_strEvent.Contains("+" + ObdeVio.MultiLanguage.GetText(51459)) && //"开始"
                    lstSample[i].m_nEventPos < pEnd.m_nEventPos&&
                    lstSample[i].m_strEvent.Contains(Name) )
                {
                    pStart = lstSample[i];
                    break;
                }
            }
            if (pStart == null)
            {
                //不存在开始命令
                return;
            }

            // The table and view are refreshed only after a pair has been processed; a missing
            // start or end returns before this point.
            m_PlaneChannelParam.DealOneData(pStart,pEnd);
            m_Table.RefreshData();
            m_PlaneChannelParam.RefreshView();

        }

        #endregion

        #region 光标选择
        /// <summary>
        /// 当参数发生改变，当前小项目的算法范围改变；通道1的选择通道和通道列表相同
        /// </summary>
        /// <param name="e"></param>
        private void tbCliqueValue_ValueChanged(object sender, RoutedEventArgs e)
        {
            // float.Parse uses the current culture and throws FormatException on text that is not
            // a number, such as an empty box. The new value applies to the small project selected
            // now, then the table recalculates.
            m_PlaneChannelParam.SetCurrentProjectCliqueValue(float.Parse(tbCliqueValue.Text));
            m_Table.RefreshAllData();
        }

        private void tbCliqueValue_LostFocus(object sender, RoutedEventArgs e)
        {
            m_PlaneChannelParam.SetCurrentProjectCliqueValue(float.Parse(tbCliqueValue.Text));
            m_Table.RefreshAllData();
        }
        #endregion

        #region 设置Chat选择通道
        /// <summary>
        /// 外部发来的通道消息
        /// </summary>
        /// <param name="lstAddSignal">添加的通道号</param>
        public void AddSignal(List<Signal> lstAddSignal)
        {
            // Signals already selected are skipped, so no duplicates are added. The list is
            // re-sorted with Signal.SortSignal before it goes to the chart.
            foreach (Signal signal in lstAddSignal)
            {
                if (m_lstSelectSignal.Contains(signal)==false)
                {
                    m_lstSelectSignal.Add(signal);
                }
            }
            m_lstSelectSignal.Sort(Signal.SortSignal);

            ChangeSelectLine();

        }

        public void RemoveSignal(List<Signal> lstDelSignal)
        {
            // Only signals that are actually selected are collected first and then removed; others
            // in lstDelSignal are ignored.
            List<Signal> lstSignal = new List<Signal>();
            foreach (Signal signal in lstDelSignal)
            {
                if (m_lstSelectSignal.Contains(signal)==true)
                {
                    lstSignal.Add(signal);
                }
            }
            while (lstSignal.Count>0)
            {
                m_lstSelectSignal.Remove(lstSignal[0]);
                lstSignal.RemoveAt(0);
            }
            m_lstSelectSignal.Sort(Signal.SortSignal);

            ChangeSelectLine();
        }

        private void ChangeSelectLine()
        {
            // Sends the cursor and yellow-line settings from InitChart again after the chart lines
            // change.
            m_Chart.ChangeSelectLine(m_lstSelectSignal, false);
            ExtFun.SendCmd(m_Chart.GetChat(), Display.OPERATE_ID.OPERATE_CURSORTYPE_CHANGE, Display.CURSOR_TYPE.CURSOR_TYPE_NONE);
            ExtFun.SendCmd(m_Chart.GetChat(), Display.OPERATE_ID.OPERATE_SHOW_YELLOWLINE, false);
        }

        public List<Signal> GetSelectSignal()
        {
            // Returns the internal list itself, not a copy, so changes made by a caller change the
            // selection.
            return m_lstSelectSignal;
        }

        public void SetTimeArea(PreviewInfo info)
        {
            m_Chart.SetTimeArea(info);
            m_PreviewInfo = info;
            // Dispatcher.Invoke runs the refresh on the control's UI thread and blocks until it
            // finishes, because RefreshAllData updates controls.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (m_IsAnalysis)
                {
                    RefreshAllData();
                }
            }));
        }

        public void Dispose()
        {
            // The panel is emptied before the chart is closed and disposed. m_Chart is set to null
            // so a second call skips that block, while m_Host, m_ChartView and m_Table are
            // disposed on every call.
            m_Panel.Controls.Clear();
            if (m_Chart!=null)
            {
                m_Chart.CloseChat();
                m_Chart.Dispose();
                m_Chart = null;
            }

            m_Host.Dispose();
            m_ChartView.Dispose();
            m_Table.Dispose();
        }
        #endregion

        #region 视频代码

        public void PrepareSampleInfo(Sample_Info info)
        {
            // In live mode the selection is sent to the chart again before it prepares the sample.
            // The UI-thread part then rebuilds the parameters from the signals in live mode, or
            // reruns the full event analysis in analysis mode.
            if (m_IsAnalysis == false)
            {
                ChangeSelectLine();
            }
            m_Chart.GetChat().PrepareSample(info);


            this.Dispatcher.Invoke(new Action(() =>
            {
                if (m_IsAnalysis == false)
                {
                    //刷新当前数据
                    m_PlaneChannelParam.PrepareSample(m_lstSignal);
                    m_Table.RefreshAllData();
                }
                else
                {
                    RefreshAllData();
                }
            }));
        }

        public void EndSample()
        {
            m_Chart.GetChat().EndSample();
        }

        /// <summary>
        /// 重新获取分析的数据
        /// </summary>
        public void RefreshAllData()
        {
            //本地生成数据
            m_PlaneChannelParam.PrepareSample(m_lstSignal);

            // The parameters are first rebuilt from the signals. Without a project or active run
            // only the table refreshes, and no event pairs are processed.
            m_Project = m_MainController.GetIProject();
            if (m_Project==null || m_Project.GetActiveIRun()==null)
            {
                m_Table.RefreshAllData();
                return;
            }

            m_Project.GetSampleFreq(m_Project.GetActiveRunInfo().RunSerialNumber);
            EventCollect pEventCollect = m_Project.GetActiveIRun().GetEventCollect();
            List<SampleEvent> lstSample = pEventCollect.GetSampleEvent();

            //指定范围
            long startsample = -1;
            long endsample = -1;
            // The window applies only in analysis mode with preview info. For example, SampleFreq
            // 1000, StartTime 2.5 and EndTime 4 give samples 2500 to 4000; -1 means no limit.
            if (m_PreviewInfo != null && m_IsAnalysis)
            {
                startsample = (long)(m_PreviewInfo.SampleFreq * m_PreviewInfo.StartTime);
                endsample = (long)(m_PreviewInfo.SampleFreq * m_PreviewInfo.EndTime);
            }


            //反向查找, 先按大项筛选
            for (int i = 0; i < CommonDefine.AllBigProject.Count; i++)
            {
                // The inner bound of 8 matches the eight entries in each small list. The name is
                // big text + "+" + small text; Left and Right small texts are the same, so the big
                // text keeps their names apart.
                for (int j = 0; j < 8; j++)
                {
                    List<ProjectInfo> SmallInfo = CommonDefine.GetSmallProjectInfo(i);
                    string Name = CommonDefine.AllBigProject[i].Text + "+" + SmallInfo[j].Text; //大项目+小项目
                    List<SampleEvent> lstTmp = new List<SampleEvent>();
                    foreach (var v in lstSample)
                    {
                        if (v.m_strEvent == null)
                        {
                            continue;
                        }
                        // && binds tighter than ||, so an event passes when its position lies
                        // inside the window or when either bound is -1.
                        if (v.m_nEventPos >= startsample && v.m_nEventPos <= endsample || startsample == -1 || endsample == -1)
                        {
                            if (v.m_strEvent.Contains(Name) && v.m_SurveyIndex == j)
                            {
                                lstTmp.Add(v);
                            }
                        }
                    }
                    //开始和结束至少2项
                    if (lstTmp.Count >= 2)
                    {
                        SampleEvent pStart = null;
                        SampleEvent pEnd = null;
                        // Pairs are found as in DealData, but only among this project's own
                        // events, and DealOneData also receives the big and small indexes.
                        for (int k = lstTmp.Count - 1; k > -1; k--)
                        {
                            if (lstTmp[k].m_strEvent.Contains("+" + ObdeVio.MultiLanguage.GetText(51460))) //"结束"
                            {
                                pEnd = lstTmp[k];
                                Name = pEnd.m_strEvent.Replace("+" + ObdeVio.MultiLanguage.GetText(51460), ""); //"结束"
                                break;
                            }
                        }
                        // A missing end mark skips only this item; the remaining items and the
                        // table refresh at the end still run.
                        if (pEnd == null)
                        {
                            //不存在结束命令
                            continue;
                        }
                        for (int k = lstTmp.Count - 1; k > -1; k--)
                        {
                            if (lstTmp[k].m_strEvent.Contains("+" + ObdeVio.MultiLanguage.GetText(51459)) && //"开始"
                                lstTmp[k].m_nEventPos < pEnd.m_nEventPos &&
                                lstTmp[k].m_strEvent.Contains(Name))
                            {
                                pStart = lstTmp[k];
                                break;
                            }
                        }
                        if (pStart == null)
                        {
                            //不存在开始命令
                            continue;
                        }
                        m_PlaneChannelParam.DealOneData(pStart, pEnd, i, j);
                    }
                }
            }
            // After all pairs are processed the table and view are refreshed once, including when
            // some items were skipped.
            m_Table.RefreshAllData();
            m_PlaneChannelParam.RefreshView();
        }
        #endregion

        #region 设置样式参数
        public void SetStyleParamter(Display.StyleParamter param)
        {
            // The style is stored, then applied, then the chart is redrawn, in that order.
            m_Chart.GetChat().SetStyleParam(param);
            m_Chart.GetChat().ReSetStyleParam();
            m_Chart.Refresh();
        }

        #endregion

        private void m_VertiSplitter_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // The splitter handlers save the new sizes into the parameter object, and InitUI reads
            // them back the next time it runs.
            m_PlaneChannelParam.m_ShowLineHeight = m_TableRow.Height.Value;
        }

        private void m_HoriSplitter_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            m_PlaneChannelParam.m_ShowLineWidth = m_FirstColumn.Width.Value;
        }
    }
}
