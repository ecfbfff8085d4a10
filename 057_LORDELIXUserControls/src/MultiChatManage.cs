/*
 * Coordinates a set of chart views hosted in one WinForms container panel, together with a data
 * preview control, a signal tree controller and WPF parameter panels. Views are built through
 * ChatManage and registered by AddPanel in three places: m_Controls, the container's Controls and
 * m_dicParamControl. Focus is tracked through FocusViewControl, whose setter pushes the view to
 * the tree controller and republishes the parameter panel via ChatParamUIChange. SetPanel must run
 * before SetParam and the view methods, and SetParam must run before LoadTopView or AddControl,
 * because they read the container, main controller and style set there. Sync commands raised by
 * one chat are forwarded to other views of the same chart type whose per-type sync flag is on, and
 * default signals for new views are picked round-robin per chart type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ObdeVio;
using FenbeVel;
using ViewControl;
using GalnoDor;
using PreviewControl;
using Common;
using Algorithm;
using Channel;
using Display;
namespace LORDELIX.UserControls
{
    /// <summary>
    /// 区域管理
    /// </summary>
    public partial class MultiChatManage
    {
        #region 变量
        /// <summary>
        /// PlayBackFinished事件
        /// </summary>
        private EventHandler m_PlayBackFinished;

        /// <summary>
        /// PlayBackBegin事件
        /// </summary>
        private EventHandler m_PlayBackBegin;

        /// <summary>
        /// 回放业务参数
        /// </summary>
        private ChatPluginManage m_ChatPlugManage;

        /// <summary>
        /// 界面参数调节改变
        /// </summary>
        public Action<System.Windows.Controls.UserControl> ChatParamUIChange;

        /// <summary>
        /// UserControl
        /// </summary>
        private ViewControl.CommonControl m_BaseControl = null;

        /// <summary>
        /// 样式参数
        /// </summary>
        private StyleParamter m_ChartStyleParamter = null;

        /// <summary>
        /// 出观察者事件
        /// </summary>
        private IProcessChatEvent m_ProcessChatEvent;

        /// <summary>
        /// 出观察者事件
        /// </summary>
        private IMainController m_MainController;

        /// <summary>
        /// 视图管理
        /// </summary>
        private Control m_SplitContainerLayout;

        /// <summary>
        /// 参数调节面板
        /// </summary>
        private Dictionary<ViewControl.CommonControl, IParamControl> m_dicParamControl =
            new Dictionary<ViewControl.CommonControl, IParamControl>();

        /// <summary>
        /// 视图同步字典
        /// </summary>
        private Dictionary<string, bool> m_DicSyncView = new Dictionary<string, bool>();

        /// <summary>
        /// 数据预览
        /// </summary>
        private PreviewControl._PreviewControl m_PreviewControl = new PreviewControl._PreviewControl();

        /// <summary>
        /// 树节点
        /// </summary>
        private TreeViewController m_TreeViewController = new TreeViewController();

        /// <summary>
        /// 视图移动管理
        /// </summary>
        private PanelMoveCommon m_PanelMove = new PanelMoveCommon();

        /// <summary>
        /// 视图管理
        /// </summary>
        private List<IOrientation> m_Controls = new List<IOrientation>();

        /// <summary>
        /// 是否为设计模式
        /// </summary>
        private bool m_IsDesigner = true;

        /// <summary>
        /// 是否启动分析
        /// </summary>
        private bool m_IsAnalysis;

        /// <summary>
        /// 保留每个控件里面，下一个添加的信号
        /// </summary>
        private Dictionary<string, int> m_DicPanelIndex = new Dictionary<string, int>();
        #endregion

        /// <summary>
        /// 回放结束事件
        /// </summary>
        public event EventHandler PlayBackFinished
        {
            // Adds the handler with a lock-free compare-and-swap loop. It builds the combined
            // delegate from the value last read and stores it only if the field still holds that
            // value; otherwise it retries with the newer value, so concurrent subscriptions are
            // not lost.
            add
            {
                EventHandler handle = m_PlayBackFinished;
                EventHandler oldHandle = null;
                do
                {
                    oldHandle = handle;
                    EventHandler handle2 = (EventHandler)Delegate.Combine(oldHandle, value);
                    // CompareExchange returns the field's value from before the call; when that
                    // equals oldHandle the swap took effect and the loop ends.
                    handle = System.Threading.Interlocked.CompareExchange(ref m_PlayBackFinished, handle2, oldHandle);
                }
                while (handle != oldHandle);
            }
            // Mirrors the add accessor but uses Delegate.Remove. Removing a handler that was never
            // added leaves the list unchanged, so the first swap succeeds and the loop exits.
            remove
            {
                EventHandler handle = m_PlayBackFinished;
                EventHandler oldHandle = null;
                do
                {
                    oldHandle = handle;
                    EventHandler handle2 = (EventHandler)Delegate.Remove(oldHandle, value);
                    handle = System.Threading.Interlocked.CompareExchange(ref m_PlayBackFinished, handle2, oldHandle);
                }
                while (handle != oldHandle);
            }
        }

        /// <summary>
        /// 回放开始事件
        /// </summary>
        public event EventHandler PlayBackBegin
        {
            // Same compare-and-swap subscription pattern as PlayBackFinished, applied to
            // m_PlayBackBegin.
            add
            {
                EventHandler handle = m_PlayBackBegin;
                EventHandler oldHandle = null;
                do
                {
                    oldHandle = handle;
                    EventHandler handle2 = (EventHandler)Delegate.Combine(oldHandle, value);
                    handle = System.Threading.Interlocked.CompareExchange(ref m_PlayBackBegin, handle2, oldHandle);
                }
                while (handle != oldHandle);
            }
            // Same retry loop as the add accessor, removing the handler from m_PlayBackBegin.
            remove
            {
                EventHandler handle = m_PlayBackBegin;
                EventHandler oldHandle = null;
                do
                {
                    oldHandle = handle;
                    EventHandler handle2 = (EventHandler)Delegate.Remove(oldHandle, value);
                    handle = System.Threading.Interlocked.CompareExchange(ref m_PlayBackBegin, handle2, oldHandle);
                }
                while (handle != oldHandle);
            }
        }

        /// <summary>
        /// 回放参数
        /// </summary>
        public ChatPluginManage ChatManage
        {
            get { return m_ChatPlugManage; }
            // Must be set before AddControl, CreateCommonControl or CreateViewPanel run, since
            // they dereference ChatManage directly.
            set { m_ChatPlugManage = value; }
        }

        /// <summary>
        /// 聚焦视图
        /// </summary>
        public ViewControl.CommonControl FocusViewControl
        {
            get
            {
                return m_BaseControl;
            }
            // Every assignment, including null, also updates the tree controller's current view
            // and republishes the parameter panel through ReLoadParam. Assigning through the
            // property therefore keeps focus, tree and parameter UI in step.
            set
            {
                m_BaseControl = value;
                m_TreeViewController.CurViewValue = value;
                ReLoadParam();
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public MultiChatManage()
        {
            // A Click on the tree controller triggers a parameter-panel refresh. The preview
            // control is handed m_Controls, the list that AddPanel appends to.
            m_TreeViewController.Click += ReLoadParam;
            m_PreviewControl.SetAllControl(m_Controls);
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="main"></param>
        /// <param name="processchat"></param>
        public void SetParam(IMainController main, IProcessChatEvent processchat, bool bAnalysis)
        {
            // The style is fetched once here and held in a field. EventGetPrintBitmap,
            // EventChangedStyle and CreateViewPanel later read or temporarily change this same
            // object.
            m_MainController = main;
            m_ChartStyleParamter = main.GetChartStyle().GetStyle();
            // Requires SetPanel to have run first, because m_SplitContainerLayout is dereferenced
            // here.
            m_SplitContainerLayout.BackColor = m_ChartStyleParamter.ClrContainerPanel;
            m_PreviewControl.SetAnalysis(bAnalysis);
            // The analysis flag is read later by AnalogClick and copied into ChatManage by
            // CreateViewPanel.
            m_IsAnalysis = bAnalysis;

            m_ProcessChatEvent = processchat;

        }

        /// <summary>
        /// 设置显示面板
        /// </summary>
        /// <param name="panel"></param>
        public void SetPanel(Control panel)
        {
            // The same container is given to PanelMoveCommon, so Horizontal and Vertical rearrange
            // the views held here.
            m_SplitContainerLayout = panel;
            m_PanelMove.SplitContainerLayout = panel;
            // Clicking empty space in the container clears all view focus through
            // splitContainerLayout_Click.
            m_SplitContainerLayout.Click += new EventHandler(splitContainerLayout_Click);
        }

        /// <summary>
        /// 获取预览控件
        /// </summary>
        /// <returns></returns>
        public DataPreview GetDataPreView()
        {
            return m_PreviewControl.GetDataPreview();
        }

        /// <summary>
        /// 获取预览控件2
        /// </summary>
        /// <returns></returns>
        public _PreviewControl GetPreViewControl()
        {
            return m_PreviewControl;
        }

        /// <summary>
        /// 获取树控件
        /// </summary>
        /// <returns></returns>
        public GalnoDor.TreeViewController GetTreeViewController()
        {
            return m_TreeViewController;
        }

        /// <summary>
        /// 加载顶级视图 - 数据预览 - 波形图
        /// </summary>
        /// <param name="_PreViewState"></param>
        public void LoadTopView(PreViewState _PreViewState = PreViewState.WaveForm)
        {
            // Each handler is removed before it is added, so repeated calls to LoadTopView keep
            // one subscription each. Delegates for the same method and target compare equal, which
            // is what lets the removal match.
            DataPreview datapreview = m_PreviewControl.GetDataPreview();
            // The main controller set by SetParam is passed to the preview, so SetParam must have
            // run first.
            datapreview.m_FindSignal = m_MainController;
            datapreview.MouseDown -= new MouseEventHandler(m_curViewValue_MouseDown);
            datapreview.PlayBackBegin -= new EventHandler(datapreview_PlayBackBegin);
            datapreview.PlayBackFinished -= new EventHandler(datapreview_PlayBackFinished);
            datapreview.MouseDown += new MouseEventHandler(m_curViewValue_MouseDown);
            datapreview.PlayBackFinished += new EventHandler(datapreview_PlayBackFinished);
            datapreview.PlayBackBegin += new EventHandler(datapreview_PlayBackBegin);
            // The preview's accepted signal type codes are fixed here as a literal list.
            datapreview.SetChartParam(new ViewControlParam
            {
                SupportSignalType = new int[6] { 1, 2, 6, 3, 5, 7 }
            });

            // The state is the waveform view unless the caller passes another PreViewState.
            datapreview.SetPreViewState(_PreViewState);
        }
        /// <summary>
        /// 获取当前活动窗口
        /// </summary>
        /// <returns></returns>
        public ViewControl.CommonControl GetActiveViewPanel()
        {
            return FocusViewControl;
        }

        /// <summary>
        /// 是否为设计模式（显示信号以及画圆圈标示输入框）
        /// </summary>
        public bool IsDesigner()
        {
            return m_IsDesigner;
        }

        /// <summary>
        /// 改变设计模式（显示信号以及画圆圈标示输入框）
        /// </summary>
        public void ChangeDesigner(bool bDesigner)
        {
            // The focused view is flagged as focused again before the mode change is applied.
            m_IsDesigner = bDesigner;
            if (FocusViewControl != null)
                FocusViewControl.ControlFocus = true;

            // The new mode is pushed to each child view in the container.
            foreach (ViewControl.CommonControl baseControl in m_SplitContainerLayout.Controls)
                baseControl.SetDesigner(m_IsDesigner);
        }

        /// <summary>
        /// 获取打印图像
        /// </summary>
        /// <param name="nWidht"></param>
        /// <param name="nHeight"></param>
        /// <returns></returns>
        public System.Drawing.Bitmap EventGetPrintBitmap(int nWidht, int nHeight)
        {

            // Saves the nine themed colours so the print can use a black-on-white palette and the
            // on-screen theme can be restored afterwards.
            Color Title = m_ChartStyleParamter.ClrTitle,
              Axio = m_ChartStyleParamter.ClrAxis,
              Back = m_ChartStyleParamter.ClrChartPanel,
              Coord = m_ChartStyleParamter.ClrCoord,
              Grid = m_ChartStyleParamter.ClrGrid,
              xAxis = m_ChartStyleParamter.ClrXAxis,
              yAxis = m_ChartStyleParamter.ClrYAxis,
              Cursor1 = m_ChartStyleParamter.ClrCursor1,
              Cursor2 = m_ChartStyleParamter.ClrCursor2;

            // The palette is changed on the shared style object before any view prints.
            m_ChartStyleParamter.ClrTitle = Color.Black;
            m_ChartStyleParamter.ClrAxis = Color.Black;
            m_ChartStyleParamter.ClrChartPanel = Color.White;
            m_ChartStyleParamter.ClrCoord = Color.Black;
            m_ChartStyleParamter.ClrGrid = Color.Black;
            m_ChartStyleParamter.ClrXAxis = Color.Black;
            m_ChartStyleParamter.ClrYAxis = Color.Black;
            m_ChartStyleParamter.ClrCursor1 = Color.Black;
            m_ChartStyleParamter.ClrCursor2 = Color.Black;

            // The caller sets the bitmap size, and each view prints onto it through the same
            // Graphics.
            System.Drawing.Bitmap pic = new System.Drawing.Bitmap(nWidht, nHeight);
            Graphics graph = Graphics.FromImage(pic);
            Size oldSize = m_SplitContainerLayout.Size;

            // Sizes are recorded in reverse child order, because AddControl moves each new view to
            // child index 0. Entries for children that are not views stay as the default empty
            // size.
            Size[] szArray = new Size[m_SplitContainerLayout.Controls.Count];
            for (int i = 0; i < m_SplitContainerLayout.Controls.Count; i++)
            {
                CommonControl datapreview = m_SplitContainerLayout.Controls[m_SplitContainerLayout.Controls.Count - i - 1]
                    as ViewControl.CommonControl;
                if (datapreview != null)
                    szArray[i] = datapreview.Size;

            }

            // The container is temporarily resized to the bitmap size, but each view still prints
            // with the size recorded before the resize. Example: a container of 800x600 printed at
            // 1600x1200 with a view recorded at 400x300 passes 400x300 to PrintBitmap while the
            // container is 1600x1200.
            m_SplitContainerLayout.Size = new Size(nWidht, nHeight);
            int k = 0;
            // k indexes szArray in the same reversed order as the first loop, so each view is
            // paired with its own recorded size. Non-view children are skipped but still advance
            // k.
            while (k < m_SplitContainerLayout.Controls.Count)
            {
                ViewControl.CommonControl datapreview = m_SplitContainerLayout.Controls[m_SplitContainerLayout.Controls.Count - k - 1]
                    as ViewControl.CommonControl;
                if (datapreview == null)
                {
                    k++;
                    continue;
                }

                datapreview.PrintBitmap(graph, szArray[k]);
                k++;

            }

            // The size is restored before the colours, so the layout is back to its on-screen
            // dimensions when EventChangedStyle repaints.
            m_SplitContainerLayout.Size = oldSize;

            // 设置回原格式
            m_ChartStyleParamter.ClrAxis = Axio;
            m_ChartStyleParamter.ClrGrid = Grid;
            m_ChartStyleParamter.ClrCoord = Coord;
            m_ChartStyleParamter.ClrTitle = Title;
            m_ChartStyleParamter.ClrXAxis = xAxis;
            m_ChartStyleParamter.ClrYAxis = yAxis;
            m_ChartStyleParamter.ClrChartPanel = Back;
            m_ChartStyleParamter.ClrCursor1 = Cursor1;
            m_ChartStyleParamter.ClrCursor2 = Cursor2;
            // Pushes the restored palette to every chart and refreshes the views, undoing the
            // print colours on screen.
            EventChangedStyle();

            return pic;
        }

        /// <summary>
        /// 基本控件进行处理,进入更新状态
        /// </summary>
        /// <param name="bProcess"></param>
        public void BaseControlProcess(bool bProcess)
        {
            // The tip is shown only when entering processing with at least one view, and hidden
            // only if it was shown. A call with false, or with no views, touches no tip.
            bool bShow = false;
            if (bProcess && m_Controls.Count > 0)
            {
                bShow = true;
                m_MainController.ShowTip(MultiLanguage.GetText(1727));
            }

            // Null entries and views without a chat are skipped. Each remaining chat is told to
            // enter or leave update processing.
            foreach (ViewControl.CommonControl baseControl in m_Controls)
            {
                if (baseControl == null)
                    continue;
                Chat chat;
                chat = baseControl.GetChat();
                if (chat == null)
                    continue;
                chat.ProcessUpdateChange(bProcess);
            }

            if (bShow)
            {
                m_MainController.HideTip();
            }
        }

        /// <summary>
        /// 更新所有Guide的状态
        /// </summary>
        /// <returns></returns>
        public void AllBaseControlRefresh(int nInstantIndex, double dbMinTime, double dbMaxTime)
        {
            // Each chat gets its own Command and PreviewInfo object, with the time range set from
            // the arguments and the yellow line placed at the maximum time.
            foreach (CommonControl baseControl in m_Controls)
            {
                if (baseControl == null)
                    continue;

                Chat refreshChat = baseControl.GetChat();
                if (refreshChat == null)
                    continue;

                Command command = new Command(119);
                PreviewInfo timeAreavobj = new PreviewInfo();
                timeAreavobj.InstantIndex = nInstantIndex;
                timeAreavobj.StartTime = dbMinTime;
                timeAreavobj.EndTime = dbMaxTime;
                timeAreavobj.YellowLinePos = dbMaxTime;

                ChatMaxMinEventArgs e = new ChatMaxMinEventArgs(timeAreavobj);

                command.m_wParam = e;

                refreshChat.ReceiveOperateID(command);
            }

        }
        /// <summary>
        /// 事件发送修改更新Chat样式参数
        /// </summary>
        /// <returns></returns>
        public void EventChangedStyle()
        {
            // Reapplies the container colour, then asks each child's chat to reread its style
            // parameters before repainting the view.
            m_SplitContainerLayout.BackColor = m_ChartStyleParamter.ClrContainerPanel;
            //更新控件
            foreach (ViewControl.CommonControl baseControl in
                m_SplitContainerLayout.Controls)
            {
                (baseControl.GetChat()).ReSetStyleParam();
                baseControl.Refresh();
            }
        }

        /// <summary>
        /// 数据预览加载默认信号
        /// </summary>
        public void DataPreViewLoadDefaultSignal()
        {
            // Picks the first signal the tree reports as supported by the preview and simulates a
            // tree click on it. With no supported signal, nothing is loaded.
            DataPreview datapreview = m_PreviewControl.GetDataPreview();
            try
            {
                List<SignalInfo> lstSignal = m_TreeViewController.GetSupportSignalInfo(datapreview);
                if (lstSignal.Count == 0)
                    return;

                m_TreeViewController.NodeClick(datapreview, lstSignal[0]);
            }
            catch (Exception ex)
            {
                // Any exception is logged with its stack trace and swallowed, so the caller
                // continues without a default signal.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// 读取时间数据后,相应控件显示相应时间的数据
        /// </summary>
        /// <param name="nInstantIndex">索引时间数据</param>
        /// <returns></returns>
        public void ReadInstantDataShow(int nInstantIndex)
        {
            ViewControl.CommonControl baseControl;
            Chat drawControl;

            // dbTotal stays 0, so every entry is anchored at the same instant index with an offset
            // of 0.
            double dbTotal = 0;
            for (int i = 0; i < m_Controls.Count; i++)
            {
                // The anchor is set on every entry before the type test. Entries that are not a
                // CommonControl, or have no chat, get the anchor but no command.
                m_Controls[i].SetAnchorPoint(nInstantIndex, dbTotal);
                baseControl = m_Controls[i] as ViewControl.CommonControl;
                if (baseControl == null)
                    continue;

                drawControl = baseControl.GetChat();
                if (drawControl == null)
                    continue;

                ViewControl.ExtFun.SendCmd(drawControl, 138, null, null);

            }
        }

        public void RefreshTreeAndParamUI()
        {
            // Redraws the tree first, then republishes the focused view's parameter panel.
            m_TreeViewController.Render();
            ReLoadParam();
        }

        /// <summary>
        /// 获取支持的信号
        /// </summary>
        public List<Signal> GetSupportSignal(List<int> lstsupportSignalID,
            out string strRunSerialNumber, out string strRunName)
        {
            // Run information comes from the tree controller, alongside the signals filtered by
            // the given type IDs.
            m_TreeViewController.GetUseRunInfo(out strRunSerialNumber, out strRunName);
            return m_TreeViewController.GetSupportSignal(lstsupportSignalID);
        }

        /// <summary>
        /// CreateCommonControl
        /// </summary>
        /// <returns></returns>
        public ViewControl.CommonControl CreateTmpRecordViewPannel()
        {
            // Creates a standalone view for one fixed chart serial number.
            // CheckExistPanelAndCreateDefaultView uses the same serial number for its default
            // view.
            return CreateCommonControl("68A2CEEA-53C9-41AF-A4D7-B661A92C8424");
        }

        /// <summary>
        /// 根据类型，添加视图
        /// </summary>
        /// <param name="controlGuid"></param>
        /// <returns></returns>
        public ViewControl.CommonControl CreateCommonControl(string controlGuid)
        {
            bool isExist;
            ViewControl.CommonControl baseControl;
            IParamControl paramControl;
            // Uses an empty project list and the container's current size. The resulting view is
            // not passed to AddPanel, so it is not added to the layout, m_Controls or
            // m_dicParamControl.
            CreateViewPanel(m_PreviewControl.GetDataPreview(), controlGuid, false, new List<string>(),
                 m_SplitContainerLayout.Width, m_SplitContainerLayout.Height, out baseControl, out paramControl,
                out isExist);
            // The parameter panel built with the view is disposed at once, because only the view
            // is returned.
            paramControl.DisposeControl();
            paramControl = null;
            return baseControl;
        }

        /// <summary>
        /// 水平显示视图
        /// </summary>
        public void Horizontal()
        {
            m_PanelMove.Horizontal();
        }

        /// <summary>
        /// 垂直显示视图
        /// </summary>
        public void Vertical()
        {
            m_PanelMove.Vertical();
        }

        /// <summary>
        /// 清除所有视图
        /// </summary>
        public void ClearViewPanel()
        {
            // Views are first collected into a separate list, so RemovePanel runs over a fixed
            // snapshot rather than the container's Controls collection.
            List<ViewControl.CommonControl> baseControls = new List<ViewControl.CommonControl>();
            for (int i = 0; i < m_SplitContainerLayout.Controls.Count; i++)
            {
                ViewControl.CommonControl baseControl = m_SplitContainerLayout.Controls[i] as ViewControl.CommonControl;
                if (baseControl != null)
                    baseControls.Add(baseControl);
            }

            for (int i = 0; i < baseControls.Count; i++)
            {
                RemovePanel(baseControls[i]);
            }

            // After the removals, the registries and the container are cleared outright. Focus is
            // then reset through the property, so the parameter UI receives null.
            m_Controls.Clear();
            m_dicParamControl.Clear();
            m_SplitContainerLayout.Controls.Clear();
            FocusViewControl = null;
            m_TreeViewController.ClearSelect();
        }


        /// <summary>
        /// 移除当前活动视图
        /// </summary>
        public void Remove()
        {
            // Removal works only in designer mode and never removes the data preview.
            if (!m_IsDesigner)
                return;

            if (m_PreviewControl.GetDataPreview() == FocusViewControl)
                return;

            RemovePanel(FocusViewControl);

            // Focus moves to the first CommonControl left in the container, which under
            // AddControl's child ordering is the most recently added. If no child is a view, the
            // last cast leaves focus null.
            if (m_SplitContainerLayout.Controls.Count > 0)
            {
                foreach (Control control in m_SplitContainerLayout.Controls)
                {
                    FocusViewControl = control as ViewControl.CommonControl;
                    if (FocusViewControl != null)
                    {
                        FocusViewControl.Focus();
                        break;
                    }
                }
            }
            else
            {
                FocusViewControl = null;
            }

            m_TreeViewController.Render();
            // m_IsDesigner is already true at this point, because the method returns early
            // otherwise.
            m_IsDesigner = true;
        }

        /// <summary>
        /// 删除所有视图
        /// </summary>
        public void RemoveAll()
        {
            // Views are cleared only in designer mode, but the round-robin signal indices are
            // reset in any mode.
            if (m_IsDesigner)
            {
                ClearViewPanel();
                FocusViewControl = null;
                m_TreeViewController.Render();
                m_IsDesigner = true;
            }

            ResetDefAddIndex();
        }

        /// <summary>
        /// CheckExistPanelAndCreateDefaultView
        /// </summary>
        public void CheckExistPanelAndCreateDefaultView()
        {
            // A default view is created only when no view is registered at all.
            if (m_Controls.Count != 0)
            {
                return;
            }

            // AddView also chooses and loads a default signal. bAutoLocation is false, so the view
            // keeps the location it was created with.
            AddView("68A2CEEA-53C9-41AF-A4D7-B661A92C8424", "", false, false);
            if (m_SplitContainerLayout.Controls.Count > 0)
            {
                // Controls[0] is the view just added, because AddControl moves each new view to
                // child index 0. It is stretched to fill the container's client area.
                m_SplitContainerLayout.Controls[0].Width =
                     m_SplitContainerLayout.ClientRectangle.Width;
                m_SplitContainerLayout.Controls[0].Height =
                    m_SplitContainerLayout.ClientRectangle.Height;
            }
        }

        /// <summary>
        /// 添加视图
        /// </summary>
        /// <param name="id"></param>
        /// <param name="bAutoLocation">是否自动定位,目前主要放在静态趋势界面,获取波形选择有用</param>
        /// <param name="bProjectChat">是否是环节图像</param>
        /// <returns></returns>
        public ViewControl.CommonControl AddControl(string chatSerialNo, string projectSerialNo,
            bool bAutoLocation, bool bProjectChat, bool bLoadLayout, out bool isExist)
        {
            ViewControl.CommonControl baseControl;
            IParamControl paramControl;
            ViewControl.BaseControl p;
            List<string> lstPrjControl;
            isExist = false;

            // With 32 or more child controls already in the container, a message box is shown and
            // no view is created.
            if (m_SplitContainerLayout.Controls.Count >= 32)
            {
                WpfUtil.WinMsgBox(284, DHMsgBoxIcon.Information);
                return null;
            }

            // Project charts and ordinary charts fetch their related project control lists through
            // different ChatManage calls.
            if (!bProjectChat)
            {
                lstPrjControl = ChatManage.GetCommonChatWithProjectControl(chatSerialNo, projectSerialNo);
            }
            else
            {
                lstPrjControl = ChatManage.GetProjectChatControl(chatSerialNo, projectSerialNo);
            }
            GetDefPanel(chatSerialNo, bProjectChat, lstPrjControl,
                out baseControl, out paramControl, out isExist);
            if (baseControl == null)
            {
                return null;
            }
            // When the creation limit for this chart type is reached, the existing view is
            // returned as it is, without re-registration, placement or a focus change.
            if (isExist)
            {
                return baseControl;
            }

            p = baseControl as ViewControl.BaseControl;
            if (p != null)
            {
                // Only views that are a ViewControl.BaseControl record the project flag and
                // project serial number.
                p.SetProjectChat(bProjectChat, projectSerialNo);
            }

            if (baseControl.GetChat() != null)
            {
                // The chat's sync events are routed through SendOperateSyncView, so matching views
                // with sync on replay the same command.
                baseControl.GetChat().EventSendSyncViewOperate += SendOperateSyncView;
            }

            // Without a focused view, the location stays at (0,0).
            Point location = new Point();
            if (FocusViewControl != null)
            {
                // The new view is offset 20 pixels right and down from the focused view, then
                // clamped into the container. Example: in a container 800 wide, a new view 300
                // wide and a focused X of 600 give x = 620; since 620 + 300 exceeds 800, x becomes
                // 500.
                int x = FocusViewControl.Location.X + 20;
                if (x < 0)
                    x = 0;
                else if (x + baseControl.Width > m_SplitContainerLayout.Width)
                    x = m_SplitContainerLayout.Width - baseControl.Width;

                int y = FocusViewControl.Location.Y + 20;
                if (y < 0)
                    y = 0;
                else if (y + baseControl.Height > m_SplitContainerLayout.Height)
                    y = m_SplitContainerLayout.Height - baseControl.Height;

                // If the view still overflows after clamping, the position falls back to (0,0).
                // Example: a view 900 wide in an 800-wide container whose x was clamped to 0 still
                // overflows and is reset to (0,0).
                if (x + baseControl.Width > m_SplitContainerLayout.Width
                    || y + baseControl.Height > m_SplitContainerLayout.Height)
                {
                    x = 0;
                    y = 0;
                }

                location = new Point(x, y);
            }

            baseControl.MouseDown += new MouseEventHandler(m_curViewValue_MouseDown);
            baseControl.ControlFocus = true;
            // The computed location is applied only when auto-location is requested.
            if (bAutoLocation)
            {
                baseControl.Location = location;
            }

            // Registration happens before the z-order change and InitControl, so the view is
            // already a child of the container when it is moved to index 0 and initialised.
            AddPanel(baseControl, paramControl);
            // Index 0 puts the new view on top of the container's z-order. EventGetPrintBitmap,
            // Remove and CheckExistPanelAndCreateDefaultView depend on this ordering.
            m_SplitContainerLayout.Controls.SetChildIndex(baseControl, 0);
            baseControl.Focus();
            baseControl.InitControl(bLoadLayout);

            // The old view loses its focus flag. When both views accept the same signal types, the
            // tree is told not to reload its items before focus moves to the new view.
            if (FocusViewControl != null)
            {
                FocusViewControl.ControlFocus = false;
                if (!ValidateNeedReloadTreeItem(FocusViewControl, baseControl))
                {
                    m_TreeViewController.m_isReloadTree = false;
                }
            }
            FocusViewControl = baseControl;
            return baseControl;
        }

        /// <summary>
        /// 增加视图
        /// </summary>
        /// <param name="id">类型</param>
        /// <param name="bAutoLocation">是否自动定位,目前主要放在静态趋势界面,获取波形选择有用</param>
        /// <returns></returns>
        public bool CreateControl(string chatSerialNo, out List<Algorithm.SignalInfo> lstSignal)
        {
            bool isExist;
            // Adds a non-project view without auto-location and returns the signals the tree
            // offers for it. An existing view returned because of the creation limit also counts
            // as success here.
            ViewControl.CommonControl baseControl = AddControl(chatSerialNo, "", false, false, false, out isExist);
            if (baseControl != null)
            {
                m_TreeViewController.Render();
                lstSignal = m_TreeViewController.GetSupportSignalInfo(baseControl);
                return true;
            }

            // On failure the out list is empty rather than null.
            lstSignal = new List<Algorithm.SignalInfo>();
            return false;
        }

        /// <summary>
        /// 增加视图
        /// </summary>
        /// <param name="id">类型</param>
        /// <param name="bAutoLocation">是否自动定位,目前主要放在静态趋势界面,获取波形选择有用</param>
        /// <returns></returns>
        public bool AddView(string chatSerialNo, string projectSerialNo, bool bAutoLocation, bool bProjectChat)
        {
            bool isExist;
            var baseControl = AddControl(chatSerialNo, projectSerialNo, bAutoLocation, bProjectChat, false, out isExist);
            // An existing view returned because of the creation limit is not given default signals
            // again.
            if (baseControl == null || isExist)
            {
                return false;
            }

            m_TreeViewController.Render();
            List<SignalInfo> supportSignal = m_TreeViewController.GetSupportSignalInfo(baseControl);
            if (supportSignal.Count == 0)
            {
                return false;
            }

            SignalInfo defSignal = null;
            SignalInfo defSignal2 = null;

            // This chart type takes two default signals, both drawn from the round-robin counter,
            // so its counter advances by two per view. DelDefAddIndex subtracts 2 for the same
            // type.
            if (chatSerialNo == "8BFCC171-30F3-43FF-B466-AE2F7EE24F4E")
            {
                if (supportSignal.Count > 1)
                {
                    try
                    {
                        // An exception here is swallowed, leaving any signal not yet chosen as
                        // null.
                        int n = this.GetDefAddIndexAndChangeIndex(chatSerialNo, supportSignal);
                        defSignal = supportSignal[n];
                        n = this.GetDefAddIndexAndChangeIndex(chatSerialNo, supportSignal);
                        defSignal2 = supportSignal[n];
                    }
                    catch
                    {
                    }
                }
            }
            else if (chatSerialNo == "576EE4B6-C07E-4BB5-9EE7-77407A40AEDD")
            {
                // For this chart type the defaults are chosen by signal parameters rather than
                // round-robin, and the Signal and SignalInfo lists must line up index by index.
                // With a single supported signal, neither default is set.
                if (supportSignal.Count > 1)
                {
                    List<Signal> lstSignal = m_TreeViewController.GetSupportSignal(baseControl);
                    if (lstSignal.Count != supportSignal.Count)
                    {
                        return false;
                    }

                    Signal speedSignal = null;
                    Signal indexSignal = null;
                    // defSignal follows i until the first signal flagged IsStableSpeed is found,
                    // and defSignal2 does the same for IsStableIndex. If no signal carries a flag,
                    // that default ends as the last signal examined. Example: with four signals,
                    // the index flag on index 0 and the speed flag on index 2, defSignal2 is set
                    // at i = 0, defSignal at i = 2, and the loop stops at i = 2.
                    for (int i = 0; i < lstSignal.Count; i++)
                    {
                        object value;
                        if (speedSignal == null)
                        {
                            if (lstSignal[i].GetParamValue("IsStableSpeed", null, out value)
                                && value is bool && (bool)value)
                            {
                                speedSignal = lstSignal[i];
                            }
                            defSignal = supportSignal[i];
                        }

                        if (indexSignal == null)
                        {
                            if (lstSignal[i].GetParamValue("IsStableIndex", null, out value)
                                && value is bool && (bool)value)
                            {
                                indexSignal = lstSignal[i];
                            }
                            defSignal2 = supportSignal[i];
                        }

                        if (speedSignal != null && indexSignal != null)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // Every other chart type takes one default signal from the round-robin counter.
                try
                {
                    int n = this.GetDefAddIndexAndChangeIndex(chatSerialNo, supportSignal);
                    defSignal = supportSignal[n];
                }
                catch
                {
                }
            }
            // The focused view is the one AddControl just added, so the defaults land on the new
            // view.
            AnalogClick(FocusViewControl, defSignal, defSignal2, bProjectChat, projectSerialNo);

            return true;
        }

        /// <summary>
        /// AnalogClick
        /// </summary>
        /// <param name="baseControl"></param>
        /// <param name="firstSignal"></param>
        /// <param name="secondSignal"></param>
        /// <param name="bProjectChat"></param>
        /// <param name="projectSerialNo"></param>
        public void AnalogClick(ViewControl.CommonControl baseControl, SignalInfo firstSignal, SignalInfo secondSignal,
           bool bProjectChat = false, string projectSerialNo = "")
        {
            // Both signals go through the tree as simulated node clicks, first then second. The
            // second may be null when only one default was chosen.
            m_TreeViewController.NodeClick(baseControl, firstSignal);
            m_TreeViewController.NodeClick(baseControl, secondSignal);
            // In analysis mode the view takes the data preview's current time area.
            if (m_IsAnalysis)
            {
                DataPreview dataPreview = m_PreviewControl.GetDataPreview();
                baseControl.SetTimeArea(dataPreview.GetTimeArea());
            }
            // Project charts are sent command 109, whose argument is 0 for one specific project
            // serial number and 2 for any other.
            if (bProjectChat && !string.IsNullOrEmpty(projectSerialNo))
            {
                ViewControl.ExtFun.SendCmd(baseControl.GetChat(), 109,
                    (projectSerialNo.Equals("37318100-98F6-4A6B-B9D2-1DA68C9395E3") ? 0 : 2), null);
            }
        }

        /// <summary>
        /// 通过参数调节，设置具体参数
        /// </summary>
        private void ReLoadParam()
        {
            // The panel stays null when nothing is focused or the data preview is focused, so
            // subscribers receive null.
            System.Windows.Controls.UserControl param = null;
            if (FocusViewControl != null && FocusViewControl != m_PreviewControl.GetDataPreview())
            {
                param = FindParamControl(FocusViewControl);
            }

            if (ChatParamUIChange != null)
                ChatParamUIChange(param);
        }

        /// <summary>
        /// 基线控件信号选中发生改变
        /// </summary>
        private void baseControl_EventSelSignalChanged()
        {
            // Redraws the tree after a view's signal selection changes.
            m_TreeViewController.Render();
        }

        /// <summary>
        /// m_curViewValue_MouseDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_curViewValue_MouseDown(object sender, MouseEventArgs e)
        {
            ViewControl.CommonControl baseControl;
            DataPreview datapreview;
            // Only CommonControl senders are handled.
            baseControl = sender as ViewControl.CommonControl;
            if (baseControl == null) return;
            // The exact-type test matches DataPreview itself and not subclasses. A mouse press on
            // the preview clears its selected state.
            if (baseControl.GetType() == typeof(DataPreview))
            {
                datapreview = m_PreviewControl.GetDataPreview();
                datapreview.SetIsSelected(false);
            }

            // Pressing on the view that already has focus changes nothing further.
            if (FocusViewControl == baseControl)
            {
                return;
            }

            // Same hand-over as at the end of AddControl: the old focus is cleared, and tree
            // reload is suppressed when both views accept the same signal types. The pressed view
            // then takes focus and the tree is redrawn.
            if (FocusViewControl != null)
            {
                FocusViewControl.ControlFocus = false;
                if (!ValidateNeedReloadTreeItem(FocusViewControl, baseControl))
                {
                    m_TreeViewController.m_isReloadTree = false;
                }
            }
            FocusViewControl = baseControl;
            FocusViewControl.ControlFocus = true;
            m_TreeViewController.Render();
        }

        /// <summary>
        /// 添加面板到面板布局中
        /// </summary>
        /// <param name="baseControl">基线控件</param>
        /// <param name="param">对应的参数调节面板</param>
        private void AddPanel(ViewControl.CommonControl baseControl, IParamControl param)
        {
            // The three registrations are kept in step: m_Controls for iteration in add order, the
            // container for display, and m_dicParamControl for parameter-panel lookup. GetChats
            // also enumerates m_dicParamControl.
            m_Controls.Add(baseControl);
            m_SplitContainerLayout.Controls.Add(baseControl);
            m_dicParamControl[baseControl] = param;
        }

        /// <summary>
        /// 验证是否需要重新加载树节点
        /// </summary>
        /// <param name="orignalControl">先点击的控件</param>
        /// <param name="aimControl">此次要添加的控件</param>
        /// <returns></returns>
        private bool ValidateNeedReloadTreeItem(ViewControl.CommonControl orignalControl, ViewControl.CommonControl aimControl)
        {
            bool isReload = false;
            // Returns true, meaning a reload is needed, whenever either view is missing, either
            // needs filtering, or either type list is null.
            if (orignalControl == null || aimControl == null)
            {
                return true;
            }

            if (orignalControl.IsNeedFilter() || aimControl.IsNeedFilter())
            {
                return true;
            }

            List<int> orignalSupportSignalTypes = orignalControl.GetSupportSignalType();
            List<int> aimSupportSignalTypes = aimControl.GetSupportSignalType();

            if (orignalSupportSignalTypes == null || aimSupportSignalTypes == null)
            {
                return true;
            }

            if (orignalSupportSignalTypes.Count != aimSupportSignalTypes.Count)
            {//这两个视图，支持的信号类型数量不相同,需要重新刷新
                return true;
            }

            // Both lists are sorted in place, so the same types in a different order compare
            // equal. Example: [3,1] and [1,3] both become [1,3] and the result is false, while
            // [1,2] against [1,3] gives true.
            orignalSupportSignalTypes.Sort();
            aimSupportSignalTypes.Sort();
            // The loop does not stop at the first mismatch; any mismatch leaves isReload true.
            for (int i = 0; i < orignalSupportSignalTypes.Count; i++)
            {//如果两个信号支持类型的数量相同，但是信号类型不相同，则需要重新刷新
                if (orignalSupportSignalTypes[i] != aimSupportSignalTypes[i])
                {
                    isReload = true;
                }
            }

            return isReload;
        }

        /// <summary>
        /// 发送视图同步命令
        /// </summary>
        /// <param name="cmd"></param>
        private void SendOperateSyncView(Command cmd, Chat chat)
        {
            // The source view is found through the chat's m_Parent. A chat whose parent is not a
            // CommonControl sends nothing.
            ViewControl.CommonControl viewControl = chat.m_Parent as ViewControl.CommonControl;
            if (null == viewControl)
            {
                return;
            }

            // The command goes only to other views of the same chart type, and only when sync is
            // on for that type. GetViewSync registers a type as off the first time it is seen.
            string guid = viewControl.GetChartType();
            //判断哪些控件允许同步
            foreach (var item in m_SplitContainerLayout.Controls)
            {
                ViewControl.CommonControl control = item as ViewControl.CommonControl;
                if (control == null)
                {
                    continue;
                }
                if (control.GetChartType() != guid)
                {
                    continue;
                }
                if (control == viewControl)
                {
                    continue;
                }
                if (!GetViewSync(control))
                {
                    continue;
                }

                control.GetChat().SyncReceiveOperateID(cmd);
            }
        }

        /// <summary>
        /// PlayBackBegin转发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void datapreview_PlayBackBegin(object sender, EventArgs e)
        {
            // The preview's event is re-raised with this manager as the sender and fresh
            // EventArgs.
            if (m_PlayBackBegin != null)
                m_PlayBackBegin(this, new EventArgs());
        }

        /// <summary>
        /// PlayBackFinished转发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void datapreview_PlayBackFinished(object sender, EventArgs e)
        {
            // Same forwarding as for PlayBackBegin, with this manager as the sender.
            if (m_PlayBackFinished != null)
                m_PlayBackFinished(this, new EventArgs());
        }

        /// <summary>
        /// 视图布局面板单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void splitContainerLayout_Click(object sender, EventArgs e)
        {
            // Every view's focus flag is cleared. FocusViewControl is then dropped through the
            // property, so the parameter UI receives null.
            foreach (Control control in m_SplitContainerLayout.Controls)
            {
                ViewControl.CommonControl baseControl = control as ViewControl.CommonControl;
                if (baseControl == null) continue;
                baseControl.ControlFocus = false;
            }

            if (FocusViewControl != null)
            {
                FocusViewControl.ControlFocus = false;
                FocusViewControl = null;
            }

            // The data preview's selection is cleared separately, and the tree is redrawn with no
            // focused view.
            m_PreviewControl.GetDataPreview().SetIsSelected(false);
            m_TreeViewController.Render();
        }

        /// <summary>
        /// 根据传入的控件，查找参数调整的控件
        /// </summary>
        /// <param name="baseControl"></param>
        private System.Windows.Controls.UserControl FindParamControl(ViewControl.CommonControl baseControl)
        {
            IParamControl param = null;
            if (baseControl == null)
            {
                return null;
            }

            // A view created outside AddPanel, such as one from CreateCommonControl, has no entry
            // and yields null.
            if (m_dicParamControl.ContainsKey(baseControl))
            {
                param = m_dicParamControl[baseControl];
            }

            if (param == null)
            {
                return null;
            }

            // Each time the panel is shown, it is rebound to the view's chat and its sync state is
            // set from the per-type flag.
            param.SetChat(baseControl.GetChat(), baseControl);
            param.SetViewSync(GetViewSync(baseControl));
            if (param.GetViewSyncCheckBox() != null)
            {
                // The checkbox Uid carries the chart type, so SyncCheckBoxClick can find the sync
                // entry. Removing the handler before adding it keeps a single subscription however
                // often the panel is shown.
                param.GetViewSyncCheckBox().Uid = baseControl.GetChartType();
                param.GetViewSyncCheckBox().Click -= SyncCheckBoxClick;
                param.GetViewSyncCheckBox().Click += SyncCheckBoxClick;
            }

            return param.GetParamControl();
        }

        /// <summary>
        /// SyncCheckBoxClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SyncCheckBoxClick(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.CheckBox cb = sender as System.Windows.Controls.CheckBox;
            // The checkbox's Uid, set in FindParamControl, is the chart-type key.
            SetViewSync(cb.Uid, cb);
        }

        /// <summary>
        /// SetViewSync
        /// </summary>
        /// <param name="key"></param>
        /// <param name="bSync"></param>
        private void SetViewSync(string key, System.Windows.Controls.CheckBox ck)
        {
            // Only keys already registered by GetViewSync are updated, and an unknown key is
            // ignored. FindParamControl calls GetViewSync before wiring the checkbox, so the key
            // exists by the time it is clicked.
            if (m_DicSyncView.ContainsKey(key))
            {
                m_DicSyncView[key] = (bool)ck.IsChecked;
            }
        }

        /// <summary>
        /// GetViewSync
        /// </summary>
        /// <param name="baseControl"></param>
        private bool GetViewSync(ViewControl.CommonControl baseControl)
        {
            string key;
            if (baseControl == null)
            {
                return false;
            }

            // Sync is stored per chart type, not per view, so every view of one type shares the
            // flag. An unseen type is added as off.
            key = baseControl.GetChartType();
            if (!m_DicSyncView.ContainsKey(key))
            {
                m_DicSyncView.Add(key, false);
            }

            return m_DicSyncView[key];
        }

        /// <summary>
        /// 创建视图面板
        /// </summary>
        /// <param name="sname">视图名称</param>
        /// <param name="baseControl">返回值,界面控件</param>
        /// <param name="param">返回值,参数调节控件</param>
        private void CreateViewPanel(IDataPreview preview, string chatserialnumber,
            bool isProjectChat, List<string> lstPrjControl,
            int nWidth, int nHeight, out ViewControl.CommonControl baseControl,
            out IParamControl paramcontrol, out bool isExist)
        {
            baseControl = null;
            paramcontrol = null;
            isExist = false;
            // ChatManage receives the preview, the analysis flag and the main controller before
            // any view is built.
            ChatManage.m_DataPreview = preview;
            ChatManage.m_isAnalysisStatus = m_IsAnalysis;
            ChatManage.m_MainController = m_MainController;
            // For this one chart serial number nothing is created, and all outputs stay null and
            // false.
            if (chatserialnumber != "38E3A905-083F-410C-4A3D-78C05AC12343")
            {
                // A creatable count of 0 means a new view is always built. Otherwise matching
                // views are counted, and once they reach the count the last match is returned with
                // isExist set. Example: a count of 1 with one matching view returns that view
                // instead of a new one.
                int nCanCreateCount = ChatManage.GetBaseControlCanCreateCount(chatserialnumber,
                    isProjectChat, lstPrjControl);
                if (nCanCreateCount == 0)
                {
                    ChatManage.GetBaseControl(chatserialnumber, nWidth, nHeight,
                        lstPrjControl, isProjectChat,
                        out baseControl, out paramcontrol);
                }
                else
                {
                    int nCount = GetExistBaseControl(chatserialnumber,
                        isProjectChat, lstPrjControl,
                        out baseControl, out paramcontrol);
                    if (nCount >= nCanCreateCount)
                    {
                        isExist = true;
                    }
                    else
                    {
                        ChatManage.GetBaseControl(chatserialnumber, nWidth, nHeight,
                              lstPrjControl, isProjectChat,
                              out baseControl, out paramcontrol);
                    }
                }
            }

            // Any view returned, new or existing, is given the shared style object.
            if (baseControl != null && baseControl.GetChat() != null)
                baseControl.GetChat().SetStyleParam(m_ChartStyleParamter);
        }

        /// <summary>
        /// 获取已经存在的控件数量
        /// </summary>
        /// <param name="chatSerialnumber"></param>
        /// <param name="isProjectChat"></param>
        /// <param name="prjControl"></param>
        /// <returns></returns>
        private int GetExistBaseControl(string chatSerialnumber, bool isProjectChat,
            List<string> prjControl,
            out ViewControl.CommonControl baseControl,
            out IParamControl paramcontrol)
        {
            baseControl = null;
            paramcontrol = null;
            int nRet = 0;
            // Children are scanned in container order, so when several match, the one with the
            // highest child index is returned. Under AddControl's ordering, that is the oldest.
            for (int i = 0; i < m_SplitContainerLayout.Controls.Count; i++)
            {
                ViewControl.CommonControl tmpcommoncontrol = m_SplitContainerLayout.Controls[i]
                    as ViewControl.CommonControl;
                bool isSel = false;
                if (tmpcommoncontrol.GetChartType() == chatSerialnumber
                    && isProjectChat == tmpcommoncontrol.IsProjectChat)
                {
                    if (isProjectChat)
                    {
                        // Project views match only when the first entry of the project list equals
                        // the view's project serial number; an empty list matches none.
                        if (prjControl.Count > 0 && prjControl[0] == tmpcommoncontrol.ProjectSerialNumber)
                        {
                            isSel = true;
                            nRet++;
                        }
                    }
                    else
                    {
                        isSel = true;
                        nRet++;
                    }
                }
                if (isSel)
                {
                    baseControl = tmpcommoncontrol;
                    if (m_dicParamControl.ContainsKey(tmpcommoncontrol))
                        paramcontrol = m_dicParamControl[tmpcommoncontrol];
                }

            }
            return nRet;
        }

        public List<Chat> GetChats(String guid)
        {
            List<Chat> lstChat = new List<Chat>();

            // Only views registered through AddPanel are searched, and each view of the given
            // chart type contributes its chat.
            foreach (ViewControl.CommonControl view in m_dicParamControl.Keys)
            {
                if (view.GetChartType() == guid)
                {
                    lstChat.Add(view.GetChat());
                }
            }
            return lstChat;
        }

        /// <summary>
        /// 循环获取信号
        /// </summary>
        /// <param name="id">视图编号</param>
        /// <returns>信号序号</returns>
        private int GetDefAddIndex(string id)
        {
            // A chart type never seen before starts at index 0.
            if (!m_DicPanelIndex.ContainsKey(id))
            {
                return 0;
            }
            return m_DicPanelIndex[id];
        }


        /// <summary>
        /// Resets the index of the def add.
        /// </summary>
        private void ResetDefAddIndex()
        {
            // Forgets every round-robin position, so the next view of each type starts from the
            // first supported signal.
            m_DicPanelIndex.Clear();
        }

        /// <summary>
        /// Gets the index of the def add and change.
        /// </summary>
        /// <param name="chatSerialNo">The chat serial no.</param>
        /// <param name="lstSignal">The LST signal.</param>
        /// <returns></returns>
        private int GetDefAddIndexAndChangeIndex(string chatSerialNo, List<SignalInfo> lstSignal)
        {
            // Returns the stored index and advances it by one. Once the index has reached the list
            // length, it wraps: it stores 0 and returns 0. Example: with 3 signals and nothing
            // stored, four calls return 0, 1, 2, then 0, and 0 is stored after the wrap.
            if (GetDefAddIndex(chatSerialNo) >= lstSignal.Count)
            {
                SetDefAddIndex(chatSerialNo, 0);
                return 0;
            }

            int tmpIndex = GetDefAddIndex(chatSerialNo);
            SetDefAddIndex(chatSerialNo, tmpIndex + 1);
            return tmpIndex;
        }

        /// <summary>
        /// 设置默认序号
        /// </summary>
        /// <param name="id">类型</param>
        /// <param name="index">信号</param>
        private void SetDefAddIndex(string id, int index)
        {
            m_DicPanelIndex[id] = index;
        }

        /// <summary>
        /// 删除默认序号
        /// </summary>
        /// <param name="id"></param>
        private void DelDefAddIndex(string id)
        {
            // Steps the round-robin index back when a view of the type goes away: by 2 for the
            // chart type that takes two defaults in AddView, by 1 otherwise, and never below 0. A
            // type with no entry stays absent.
            if (m_DicPanelIndex.ContainsKey(id))
            {
                if (id == "8BFCC171-30F3-43FF-B466-AE2F7EE24F4E")
                {
                    m_DicPanelIndex[id] = m_DicPanelIndex[id] - 2;
                }
                else
                {
                    --m_DicPanelIndex[id];
                }
                if (m_DicPanelIndex[id] < 0)
                {
                    m_DicPanelIndex[id] = 0;
                }
            }
        }
    }
}
