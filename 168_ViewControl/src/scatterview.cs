/*
 * WPF parameter panel for the scatter chart. SetChat stores the chart and reloads each setting
 * from it through query commands, with handlers detached so filling the controls sends nothing
 * back. After that, user changes go to the chart as XY action commands. The find section lists
 * screen points whose value lies between two bounds, and checking an entry adds it to the list
 * shared with ScatterControl so the chart redraws it highlighted. Deleting checked points works
 * only on an analysis chart with a project, and removes a window of run data ending at each
 * point's X value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Display;
using Algorithm;
using ObdeVio;
using FenbeVel;


namespace ViewControl
{
    public partial class ScatterView : UserControl, IParamControl
    {
        /// <summary>
        /// Length, in the same units as a point's X value, of the run-data window deleted before
        /// each checked point.
        /// </summary>
        private const int Interval = 20;//20秒
        ScatterChatView chat;

        private ParamControlUtil pcUtil;
        /// <summary>
        /// Points holds every found point shown in the list box; lstPoint, handed in by SetParam,
        /// holds only the checked ones.
        /// </summary>
        private ObservableCollection<WpfPoint> Points;
        private List<WpfPoint> lstPoint;
        private IProject m_Project;

        #region 参数设置

        public ScatterView()
        {
            InitializeComponent();
            // Fills the count combo with powers of two from 2^6 = 64 up to 2^11 = 2048.
            for (int i = 6; i < 12; i++)
            {
                cmbCount.Items.Add((int)Math.Pow(2, i));
            }

            commonSetup.HideCtrl(CommonSetup.CtrlType.HighlightToolBar);
            commonSetup.HideCtrl(CommonSetup.CtrlType.JumpToolBar);

            commonSetup.ckbox_Sync.Uid = "576EE4B6-C07E-4BB5-9EE7-77407A40AEDD";
            Points = new ObservableCollection<WpfPoint>();
            listBoxPoint.ItemsSource = Points;
        }

        /// <summary>
        /// Must run before points are found or checked, since ClearPoints and CheckedChange use
        /// lstPoint without a null check.
        /// </summary>
        public void SetParam(List<WpfPoint> lst, IProject iproject)
        {
            lstPoint = lst;
            m_Project = iproject;
        }

        #endregion

        public void AddChildControl(UserControl control)
        {

        }

        public void DisposeControl()
        {
            DeleteEvents();
        }

        public void SetChat(Chat chat, CommonControl control)
        {
            this.chat = chat as ScatterChatView;

            // The helper is created once and reused on later SetChat calls.
            if (pcUtil == null)
            {
                pcUtil = new ParamControlUtil();
            }
            pcUtil.SetChat(chat);

            commonSetup.ParamCtrlUtil = pcUtil;

            ReloadParam();
        }

        public void SetViewSync(bool bSync)
        {
            commonSetup.ckbox_Sync.IsChecked = bSync;
        }

        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            return commonSetup.ckbox_Sync;
        }

        public void ResetParam()
        {
            ReloadParam();
        }

        public UserControl GetParamControl()
        {
            return this;
        }

        /// <summary>
        /// One query command is reused for every query; each result is read from m_wParam before
        /// the next query overwrites it.
        /// </summary>
        Display.QueryCommand qCmd = new Display.QueryCommand(QUERY_CHARCTCMDID.QCmd_GETQUERYPARAM);
        
        #region 加载参数
        void ReloadParam()
        {
            if (chat == null)
            {
                return;
            }

            // Handlers are detached first so setting SelectedIndex, Value and Text below does not
            // send commands back to the chart.
            DeleteEvents();

            commonSetup.ReloadParam();

            ExtFun.QueryCmd(chat, qCmd, (int)XY_ACTION.XY_ACTION_GET_PAIRTYPE, null, null);
            // The pair type value is used directly as the combo index, the same index
            // ScatterPairTypeChanged sends back.
            cmbxXYPairType.SelectedIndex = (int)qCmd.m_wParam;

            ExtFun.QueryCmd(chat, qCmd, (int)XY_ACTION.XY_ACTION_GET_DATATYPE, null, null);

            int temp = Convert.ToInt32(qCmd.m_wParam);
            // Default, 2 Hz and 4 Hz map to indices 0, 1 and 2; any other value clears the
            // selection.
            switch (temp)
            {
                case XY_ACTION_DATATYPE.XY_ACTION_DATATYPE_DEFAULT:
                    cmbxDataType.SelectedIndex = 0;
                    break;
                case XY_ACTION_DATATYPE.XY_ACTION_DATATYPE_2HZ:
                    cmbxDataType.SelectedIndex = 1;
                    break;
                case XY_ACTION_DATATYPE.XY_ACTION_DATATYPE_4HZ:
                    cmbxDataType.SelectedIndex = 2;
                    break;
                default:
                    cmbxDataType.SelectedIndex = -1;
                    break;
            }

            ExtFun.QueryCmd(chat, qCmd, (int)XY_ACTION.XY_ACTION_GET_SLIDINGTIME, null, null);
            tbTime.ValueChanged -= tbTime_ValueChanged;
            tbTime.Value = ObdeVio.ExtFun.ToDouble(qCmd.m_wParam.ToString());
            tbTime.ValueChanged += tbTime_ValueChanged;

            ExtFun.QueryCmd(chat, qCmd, (int)XY_ACTION.XY_ACTION_GET_RECDOTS, null, null);
            cmbCount.Text = qCmd.m_wParam.ToString();

            ExtFun.QueryCmd(chat, qCmd, (int)XY_ACTION.XY_ACTION_GET_DRAWTYPE, null, null);
            cmbxDrawType.SelectedIndex = (int)(XY_DRAWTYPE)qCmd.m_wParam;

            // These setting controls are filled above but then hidden, along with the reset
            // button.
            txtDataType.Visibility = Visibility.Collapsed;
            cmbxDataType.Visibility = Visibility.Collapsed;
            txtTime.Visibility = Visibility.Collapsed;
            txtSecond.Visibility = Visibility.Collapsed;
            tbTime.Visibility = Visibility.Collapsed;
            txtCount.Visibility = Visibility.Collapsed;
            cmbCount.Visibility = Visibility.Collapsed;
            txtDrawType.Visibility = Visibility.Collapsed;
            cmbxDrawType.Visibility = Visibility.Collapsed;
            btnReset.Visibility = System.Windows.Visibility.Collapsed;

            // The find and delete section is shown only for an analysis chart.
            delPointExpander.Visibility = this.chat.m_isAnalysisChat ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            AddEvents();
        }
        #endregion


        #region 添加事件

        void AddEvents()
        {
            commonSetup.AddEvents();

            cmbxXYPairType.SelectionChanged += new SelectionChangedEventHandler(ScatterPairTypeChanged);
            cmbxDrawType.SelectionChanged += new SelectionChangedEventHandler(DrawTypeChanged);
            cmbCount.SelectionChanged += new SelectionChangedEventHandler(cmbCount_SelectionChanged);
            btnReset.Click += new RoutedEventHandler(ResetChat);
            cmbxDataType.SelectionChanged += new SelectionChangedEventHandler(DataTypeChanged);

            tbTime.ValueChanged += new RoutedEventHandler(tbTime_ValueChanged);

            btnFindPoint.Click += new RoutedEventHandler(btnFindPoint_Click);
            btnDeletePoint.Click += btnDeletePoint_Click;
        }

        /// <summary>
        /// Returns before anything is attached: pcUtil stays null until SetChat, and AddEvents runs
        /// only from ReloadParam, which needs a chart.
        /// </summary>
        void DeleteEvents()
        {
            if (pcUtil == null)
            {
                return;
            }

            commonSetup.DeleteEvents();
            // Removing with a new delegate works because delegate removal matches by target and
            // method.
            cmbxXYPairType.SelectionChanged -= new SelectionChangedEventHandler(ScatterPairTypeChanged);
            cmbxDrawType.SelectionChanged -= new SelectionChangedEventHandler(DrawTypeChanged);
            cmbCount.SelectionChanged -= cmbCount_SelectionChanged;
            btnReset.Click -= new RoutedEventHandler(ResetChat);
            cmbxDataType.SelectionChanged -= new SelectionChangedEventHandler(DataTypeChanged);

            tbTime.ValueChanged -= tbTime_ValueChanged;

            btnFindPoint.Click -= new RoutedEventHandler(btnFindPoint_Click);
            btnDeletePoint.Click -= btnDeletePoint_Click;

        }
        #endregion

        #region 事件响应处理
        void tbTime_ValueChanged(object sender, RoutedEventArgs e)
        {
            ExtFun.SendCmd(chat, (int)XY_ACTION.XY_ACTION_SET_SLIDINGTIME, tbTime.Value, null);
        }

        void cmbCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection sends nothing.
            if (cmbCount.SelectedIndex < 0)
            {
                return;
            }

            ExtFun.SendCmd(chat, (int)XY_ACTION.XY_ACTION_SET_RECDOTS, ObdeVio.ExtFun.ToInt(cmbCount.SelectedValue.ToString()), null);
        }

        /// <summary>
        /// 选择不同的散点图类型（X轴对Y轴，X轴对Z轴，Y轴对z轴）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ScatterPairTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            // The combo index is passed directly as the pair type.
            chat.ChangePairType((sender as ComboBox).SelectedIndex);
        }

        /// <summary>
        /// 选择数据类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void DataTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            // Indices 0 and 1 send default and 2 Hz; any other index, including -1, sends 4 Hz.
            int datatype = Display.XY_ACTION_DATATYPE.XY_ACTION_DATATYPE_UNDEFINE;
            ComboBox cbx = sender as ComboBox;
            if (cbx.SelectedIndex == 0)
            {
                datatype = Display.XY_ACTION_DATATYPE.XY_ACTION_DATATYPE_DEFAULT;
            }
            else if (cbx.SelectedIndex == 1)
            {
                datatype = Display.XY_ACTION_DATATYPE.XY_ACTION_DATATYPE_2HZ;
            }
            else
            {
                datatype = Display.XY_ACTION_DATATYPE.XY_ACTION_DATATYPE_4HZ;
            }

            ExtFun.SendCmd(chat, (int)XY_ACTION.XY_ACTION_SET_DATATYPE, datatype, null);
        }

        /// <summary>
        /// 选择统计空间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void StatSpaceChanged(object sender, SelectionChangedEventArgs e)
        {
            var cbx = sender as ComboBox;
            // The combo becomes editable for index 4 or no selection; the selected item's text is
            // parsed as the sliding time.
            if (cbx.SelectedIndex == 4 || cbx.SelectedIndex < 0)
            {
                cbx.IsEditable = true;
            }
            else
            {
                cbx.IsEditable = false;
            }
            ExtFun.SendCmd(chat, (int)XY_ACTION.XY_ACTION_SET_SLIDINGTIME,
                ObdeVio.ExtFun.ToDouble((cbx.SelectedItem as ComboBoxItem).Content.ToString()), null);
        }

        /// <summary>
        /// 选择绘图类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void DrawTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            var cbx = sender as ComboBox;
            int seltected = cbx.SelectedIndex;
            XY_DRAWTYPE drawtype = XY_DRAWTYPE.GENERAL;
            // Indices 0 to 2 map to general, increase and descending; any other index returns
            // without sending, so the chart keeps its draw type.
            if (seltected == 0)
            {
                drawtype = XY_DRAWTYPE.GENERAL;
            }
            else if (seltected == 1)
            {
                drawtype = XY_DRAWTYPE.INCREASE;
            }
            else if (seltected == 2)
            {
                drawtype = XY_DRAWTYPE.DESCENDING;
            }
            else
            {
                return;
            }

            ExtFun.SendCmd(chat, (int)XY_ACTION.XY_ACTION_SET_DRAWTYPE, drawtype, null);
        }

        /// <summary>
        /// 重置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ResetChat(object sender, RoutedEventArgs e)
        {
            ExtFun.SendCmd(chat, (int)XY_ACTION.XY_ACTION_RESET, null, null);
        }
        #endregion

        private void RefreshChat()
        {
            // With no chart or no parent control there is nothing to repaint.
            if (this.chat == null || this.chat.m_Parent == null)
            {
                return;
            }

            // Invalidating the host repaints the chart, which rereads the checked list.
            this.chat.m_Parent.Invalidate();
        }

        #region 查找 删除圈中的数据

        private void ClearPoints()
        {
            if (Points == null || Points.Count == 0)
            {
                return;
            }

            // Handlers are detached before clearing so discarded points no longer change lstPoint.
            for (int i = 0; i < Points.Count;i++ )
            {
                WpfPoint sp = Points[i];
                this.RemovePropertyChangedEvent(sp);
            }

            Points.Clear();
            // The checked list is cleared too, so no old point stays highlighted.
            lstPoint.Clear();
        }

        private void FindPoints()
        {
            if (chat == null)
            {
                return;
            }

            ScatterControl scatterControl = chat.m_Parent as ScatterControl;
            if ( scatterControl == null)
            {
                return;
            }

            double upValue = nbKyeValueUp.Value;
            double lowValue = nbKyeValueLow.Value;

            // Negative bounds, or a lower bound not below the upper one, leave the current list
            // unchanged.
            if (upValue < 0 || lowValue < 0)
            {
                return;
            }

            if (lowValue >= upValue)
            {
                return;
            }

            Dictionary<float[], float[]> temp;
            Dictionary<float[], float[]> dic;
            // Only dic's first entry is searched, its key and value arrays read as parallel by
            // index.
            bool bResult = scatterControl.GetScreenData(out temp, out dic);

            if (!bResult)
            {
                return;
            }

            float[] values = dic.Values.ToList()[0];
            float[] keys = dic.Keys.ToList()[0];

            // Cleared only after screen data was obtained, so a failed lookup keeps the previous
            // results.
            this.ClearPoints();

            for (int i = 0; i < values.Length; i++)
            {
                float valueTemp = values[i];
                float keyTemp = keys[i];

                // Bounds are inclusive: with 10 and 20, values 10, 15 and 20 match and 21 does
                // not; the array index i is stored with the point.
                if (valueTemp >= lowValue && valueTemp <= upValue)
                {
                    WpfPoint sp = WpfPoint.CreateWpfPoint(valueTemp, keyTemp, i);
                    this.AddPropertyChangedEvent(sp);
                    Points.Add(sp);
                }
            }
        }

        private void AddPropertyChangedEvent(WpfPoint wpfPoint)
        {
            if (wpfPoint != null)
            {
                wpfPoint.CheckChanged += wpfPoint_CheckChanged;
            }
        }


        private void RemovePropertyChangedEvent(WpfPoint wpfPoint)
        {
            if (wpfPoint != null)
            {
                wpfPoint.CheckChanged -= wpfPoint_CheckChanged;
            }
        }

        private void btnFindPoint_Click(object sender, RoutedEventArgs e)
        {
            this.FindPoints();
            this.RefreshChat();
        }

        private void wpfPoint_CheckChanged(WpfPoint point)
        {
            this.CheckedChange(point);
            this.RefreshChat();
        }

        private void CheckedChange(WpfPoint point)
        {
            // Checking appends the point to lstPoint and unchecking removes it, so the next redraw
            // follows the checkboxes.
            bool bcheck = point.IsCheck;
            if (bcheck)
            {
                lstPoint.Add(point);
            }
            else
            {
                lstPoint.Remove(point);
            }
        }

        private void btnDeletePoint_Click(object sender, RoutedEventArgs e)
        {
            if (Points == null || Points.Count == 0)
            {
                return;
            }

            // Only checked points are deleted; if none is checked, an information box is shown and
            // nothing happens.
            List<WpfPoint> findpoints = Points.Where(s => s.IsCheck).ToList();

            if (findpoints == null || findpoints.Count == 0)
            {
                WpfUtil.WinMsgBox(3813, DHMsgBoxIcon.Information);
                return;
            }

            // Deletion goes ahead only when the confirmation box returns true.
            if (WpfUtil.WinMsgBox(3812, DHMsgBoxIcon.Information))
            {
                this.DelData(findpoints);

                for (int i = 0; i < findpoints.Count; i++)
                {
                    WpfPoint temp = findpoints[i];
                    if (temp != null)
                    {
                        // The handler is detached while IsCheck is cleared so
                        // wpfPoint_CheckChanged does not fire; CheckedChange is then called
                        // directly to drop the point from lstPoint, and the handler is reattached.
                        this.RemovePropertyChangedEvent(temp);
                        temp.IsCheck = false;
                        this.CheckedChange(temp);
                        this.AddPropertyChangedEvent(temp);
                    }
                }

                this.RefreshChat();
            }
        }

        void DelData(List<WpfPoint> lst)
        {
            if (this.chat == null)
            {
                return;
            }

            // Run data is deleted only for an analysis chart with a project and a non-empty list.
            if (!this.chat.m_isAnalysisChat)
            {
                return;
            }

            if (this.m_Project == null)
            {
                return;
            }
            
            if(lst == null || lst.Count == 0)
            {
                return;
            }

            List<Start_End> startende = new List<Start_End>();
            for(int i = 0; i < lst.Count;i++)
            {
                WpfPoint temp = lst[i];
                if( temp != null )
                {
                    float value = temp.fltXValue;
                    Start_End se = new Start_End();
                    // Each point gives a window from its X minus Interval up to X; e.g. X 75 gives
                    // 55 to 75, while X 12 would start at -8 and is skipped.
                    se.m_StartTime = value - Interval;
                    se.m_EndTime = value;
                    if(se.m_StartTime < 0)
                    {
                        continue;
                    }

                    startende.Add(se);
                }
            }

            // All windows are passed to the project in one call.
            m_Project.DeleteRunData(startende);
        }
        #endregion
    }
}
