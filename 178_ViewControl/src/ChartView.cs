/*
 * Hosts one chart per frequency in a panel, sizes the charts to the control, keeps their cursors
 * in step when cbSync is checked, and turns cursor selections into per-frequency results. Init
 * receives a map from frequency to signal lists, builds a CommonPreview for each key in key order
 * and stores both, so CalResult can pair previews with keys and values by index. Changes to
 * nr_YDotLen and cursor moves are pushed out to the charts through SendCmd and
 * ChangeCursorSelectPos. Init must run before CalResult, which reads m_DicFreqSignals, and Dispose
 * unhooks handlers, closes each chat and releases m_Host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.CodeDom.Compiler;

using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using Display;
using ObdeVio;
using PreviewControl;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 图表显示框
    /// </summary>
    public partial class ChartView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Lower bounds for each chart's size, used both as the initial size in Init and as the
        /// clamp in the resize handler.
        /// </summary>
        private const int ChartMinWidth = 400;
        private const int ChartMinHeight = 250;
        /// <summary>
        /// One preview per frequency key, in the order Init enumerated the dictionary; CalResult
        /// relies on this order matching Keys and Values.
        /// </summary>
        private List<CommonPreview> m_lstCommonPreview;
        /// <summary>
        /// Kept from Init so CalResult can map each preview index back to its frequency and signal
        /// list.
        /// </summary>
        private Dictionary<double, List<Algorithm.Signal>> m_DicFreqSignals;

        public ChartView()
        {
            InitializeComponent();
            m_lstCommonPreview = new List<CommonPreview>();
            this.SizeChanged += new SizeChangedEventHandler(ChartView_SizeChanged);

            AddEvent();
        }

        private void nr_YDotLen_ValueChanged(object sender, RoutedEventArgs e)
        {
            foreach (CommonPreview control in m_lstCommonPreview)
            {
                // Sends the current nr_YDotLen value to each chart so that all charts show the
                // same setting.
                control.GetChat().SendCmd(OPERATE_ID.OPERATE_CHANGE_DOT, nr_YDotLen.Value, null);
            }
        }

        private void AddEvent()
        {
            nr_YDotLen.ValueChanged += new System.Windows.RoutedEventHandler(nr_YDotLen_ValueChanged);
        }

        private void RemoveEvent()
        {
            nr_YDotLen.ValueChanged -= new System.Windows.RoutedEventHandler(nr_YDotLen_ValueChanged);
        }

        /// <summary>
        /// Fits every chart to the control's width and stacks them vertically, each getting an
        /// equal share of the height. For example, ActualWidth 900, ActualHeight 600 and 3 charts
        /// give width 880 and height 600/3-5 = 195, which is raised to 250.
        /// </summary>
        void ChartView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double width = ActualWidth - 20d;
            if (width < ChartMinWidth)
            {
                width = ChartMinWidth;
            }
            // With no charts the loop below does nothing, so the value of this division is not
            // used.
            double height = ActualHeight / m_lstCommonPreview.Count - 5d;
            if (height < ChartMinHeight)
            {
                height = ChartMinHeight;
            }

            foreach (CommonPreview each in m_lstCommonPreview)
            {
                each.Width = (int)width;
                each.Height = (int)height;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="dicFreqSignals"></param>
        public void Init(Dictionary<double, List<Algorithm.Signal>> dicFreqSignals)
        {
            // Stored before the empty check, so an empty map still replaces the previous one and
            // CalResult then yields no results.
            m_DicFreqSignals = dicFreqSignals;

            if (dicFreqSignals.Count == 0)
            {
                return;
            }
            Algorithm.Signal algoSignal = null;
            // Takes the first non-empty signal list found; it only supplies the X range shared by
            // every chart.
            foreach (double freq in dicFreqSignals.Keys)
            {
                var signals = dicFreqSignals[freq];
                if (signals != null && signals.Count != 0)
                {
                    algoSignal = signals[0];
                    break;
                }
            }
            if (algoSignal == null)
            {
                return;
            }

            // Default X range used when there is no stat data or the times are not increasing.
            double start = 0;
            double end = 10;
            List<Algorithm.STATDATA> statDataList = algoSignal.GetStatData(new List<int>() { 0 });
            if (statDataList != null && statDataList.Count > 0)
            {
                Algorithm.STATDATA firstStatData = statDataList[0];
                Algorithm.STATDATA lastStatBuffer = algoSignal.GetLastStatBuffer();
                if (firstStatData.time < lastStatBuffer.time)
                {
                    start = firstStatData.time;
                    // Extends the range ten sample periods past the last stat time; at a sample
                    // frequency of 1000 this adds 0.01.
                    end = lastStatBuffer.time + 10f / algoSignal.GetSampleFreq();
                }
            }
            foreach (var doubleFreq in dicFreqSignals.Keys)
            {
                var freq = (double)doubleFreq;
                CommonPreview control = new CommonPreview();
                control.Width = ChartMinWidth;
                control.Height = ChartMinHeight;
                control.InitChat(null);
                control.SetContextMenu(null);
                // Each chart gets its whole signal list for this frequency and is set to a single
                // cursor, the cursor type CalResult later requires.
                control.ChangeSelectLine(dicFreqSignals[freq], true);
                control.GetChat().SendCmd(OPERATE_ID.OPERATE_SHOW_CURSORVALUE, false, null);
                control.GetChat().SendCmd(OPERATE_ID.OPERATE_CURSORTYPE_CHANGE, CURSOR_TYPE.CURSOR_TYPE_SINGLE, null);
                control.GetChat().SendCmd(OPERATE_ID.OPERATE_SCALE_CHANGE, SCALE_TYPE.SCALE_TYPE_DEFAULT, null);
                control.GetChat().SendCmd(OPERATE_ID.OPERATE_COORDINATE_EDIT_X_MAXMIN, start, end);
                // Applies the current nr_YDotLen value so new charts match those changed later by
                // the ValueChanged handler.
                control.GetChat().SendCmd(OPERATE_ID.OPERATE_CHANGE_DOT, nr_YDotLen.Value, null);
                AddCursorChangedEvent(control.GetChat());

                m_lstCommonPreview.Add(control);
                m_ChartPanel.Controls.Add(control);
            }
        }

        private void AddCursorChangedEvent(Chat chat)
        {
            if (chat != null)
            {
                chat.EventCursorPosChanged += new EventHandler<CursorPosChangedArgs>(ChartView_EventCursorPosChanged);
            }
        }

        private void RemoveCursorChangedEvent(Chat chat)
        {
            if (chat != null)
            {
                chat.EventCursorPosChanged -= new EventHandler<CursorPosChangedArgs>(ChartView_EventCursorPosChanged);
            }
        }

        /// <summary>
        /// Finds the chart whose cursor moved and copies its cursor data to every other chart.
        /// </summary>
        void ChartView_EventCursorPosChanged(object sender, CursorPosChangedArgs e)
        {
            if (!cbSync.IsChecked.Value)
            {
                return;
            }

            Chat objChat = e.m_Chat;
            CommonPreview activeControl = null;
            foreach (CommonPreview preview in m_lstCommonPreview)
            {
                if (preview.GetChat() == objChat)
                {
                    activeControl = preview;
                    break;
                }
            }

            CursorInfo cusInfo = new CursorInfo();
            if (activeControl != null)
            {
                activeControl.GetCursorData(out cusInfo);
                foreach (CommonPreview control in m_lstCommonPreview)
                {
                    if (control != activeControl)
                    {
                        // The handler is detached around the move so that, if
                        // ChangeCursorSelectPos raises EventCursorPosChanged, this method does not
                        // re-run for the follower charts.
                        RemoveCursorChangedEvent(control.GetChat());
                        control.ChangeCursorSelectPos(cusInfo);
                        AddCursorChangedEvent(control.GetChat());
                    }
                }
            }
        }

        /// <summary>
        /// 检查第一个图表是否有有效的曲线数据
        /// </summary>
        /// <returns></returns>
        public string GetErrorMessage()
        {
            // Returns an empty string when the first chart has a line with more than two Y
            // coordinates; text 36121 means no chart or no line, 36122 means too few points. Only
            // the first chart is checked.
            string strErrorInfo = "";
            if (m_lstCommonPreview.Count == 0)
            {
                strErrorInfo = MultiLanguage.GetText(36121);
                return strErrorInfo;
            }
            CommonChat commonChat = m_lstCommonPreview[0].GetChat() as CommonChat;
            List<BaseLineController> lstLineController = commonChat.GetAllLineController();
            if (lstLineController.Count == 0)
            {
                strErrorInfo = MultiLanguage.GetText(36121);
                return strErrorInfo;
            }
            BaseLineController lineController = lstLineController[0];
            float[] lineCoord = lineController.GetLineCoordData().m_aYLineCoordData;
            if (lineCoord == null || lineCoord.Length <= 2)
            {
                strErrorInfo = MultiLanguage.GetText(36122);
                return strErrorInfo;
            }
            return strErrorInfo;
        }

        /// <summary>
        /// 计算结果
        /// </summary>
        /// <returns></returns>
        public List<SoundStatResult> CalResult()
        {
            // Builds one result per chart whose cursor type is still single, in preview order.
            List<SoundStatResult> soundStatResult = new List<SoundStatResult>();
            // Despite its name, this list collects the previews that are kept for calculation;
            // lstValidSignals holds their signals at the same index.
            List<CommonPreview> lstInvalidPreview = new List<CommonPreview>();
            List<List<Algorithm.Signal>> lstValidSignals = new List<List<Algorithm.Signal>>();
            string strDeletedFreq = "";
            List<double> lstFreq = m_DicFreqSignals.Keys.ToList();
            List<List<Algorithm.Signal>> lstSignals = m_DicFreqSignals.Values.ToList();

            for (int i = 0; i < m_lstCommonPreview.Count; i++)
            {
                QueryCommand cmdQuery = new QueryCommand(0);
                CommonPreview control = m_lstCommonPreview[i];
                control.GetChat().QueryCmd(cmdQuery, QUERY_ID.OPERATE_QUERY_CURSORTYPE, null, null);
                if ((CURSOR_TYPE)cmdQuery.m_wParam != CURSOR_TYPE.CURSOR_TYPE_SINGLE)
                {
                    // Charts with a different cursor type are skipped and their frequency is
                    // listed, for example "500Hz,1000Hz,".
                    strDeletedFreq += lstFreq[i] + "Hz,";
                    continue;
                }
                lstInvalidPreview.Add(control);
                lstValidSignals.Add(lstSignals[i]);
            }

            if (!string.IsNullOrEmpty(strDeletedFreq))
            {
                // Drops the trailing comma before the list is shown in one message box.
                strDeletedFreq = strDeletedFreq.Substring(0, strDeletedFreq.Length - 1);
                string strInfo = string.Format(MultiLanguage.GetText(36120), strDeletedFreq);
                System.Windows.MessageBox.Show(strInfo, MultiLanguage.GetText(1763), MessageBoxButton.OK);
            }

            for (int i = 0; i < lstInvalidPreview.Count; i++)
            {
                double freq = 0;
                float soundSpeed = 0;
                List<Algorithm.Signal> signals = lstValidSignals[i];
                if (signals.Count > 0)
                {
                    // The reported frequency comes from the first signal's GetCenterFreq, not from
                    // the dictionary key.
                    freq = (signals[0] as StatSignal).GetCenterFreq();
                    CommonPreview control = lstInvalidPreview[i];
                    QueryCommand cmdQuery = new QueryCommand(19);
                    if (control.GetChat().Query(cmdQuery))
                    {
                        CURSOR cur = (CURSOR)cmdQuery.m_wParam;
                        float horStart = (float)cur.GetCoordValue(0).x;
                        float horEnd = (float)cur.GetCoordValue(1).x;
                        // Equal cursor positions leave soundSpeed at 0.
                        if (horStart != horEnd)
                        {
                            float actualStart;
                            float actualEnd;
                            // Orders the two cursor positions so the range runs low to high; 3.2
                            // and 1.5 become 1.5 to 3.2.
                            if (horStart > horEnd)
                            {
                                actualStart = horEnd;
                                actualEnd = horStart;
                            }
                            else
                            {
                                actualStart = horStart;
                                actualEnd = horEnd;
                            }
                            soundSpeed = CalSoundTime.Cal(signals, 0, actualStart, actualEnd);
                        }
                    }
                }
                // A result is added even when signals are empty or the query fails, holding zeros,
                // so the count equals the number of kept charts.
                var result = new SoundStatResult(freq, soundSpeed);
                soundStatResult.Add(result);
            }
            return soundStatResult;
        }

        /// <summary>
        /// 设置显示参数
        /// </summary>
        public void SetStyleParamter(StyleParamter param)
        {
            for (int i = 0; i < m_lstCommonPreview.Count; i++)
            {
                CommonPreview chart = m_lstCommonPreview[i];
                // Applies the parameters, resets each chat's style and redraws the chart.
                chart.GetChat().SetStyleParam(param);
                chart.GetChat().ReSetStyleParam();
                chart.Refresh();
            }
        }

        public void Dispose()
        {
            // Removes the charts from the panel before unhooking their cursor handlers and closing
            // their chats.
            m_ChartPanel.Controls.Clear();
            for (int i = 0; i < m_lstCommonPreview.Count;i++ )
            {
                CommonPreview control = m_lstCommonPreview[i];
                RemoveCursorChangedEvent(control.GetChat());
                control.CloseChat();
                control = null;
            }
            m_lstCommonPreview.Clear();
            // Detaches the nr_YDotLen handler added by the constructor, then disposes m_Host and
            // clears its Child.
            RemoveEvent();
            
            m_Host.Dispose();
            m_Host.Child = null;
        }
    }
}
