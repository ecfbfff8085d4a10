/*
 * Shows the overload state of a list of signals as a grid of cells in a parent window, and lets
 * the user open a channel setup window by clicking a cell. The constructor resolves the parent
 * control and sizes a GridManager to it. SetParam must then run: it stores the signal list,
 * subscribes to each signal's events and prepares the OverloadCal calculator. Each data-change
 * event recalculates that signal, reports the overload status and sets m_bRefresChat. RefreshChat
 * then invalidates the parent, and DrawAllLine paints the grid from the calculator's results.
 * Column and auto settings are shared by SetDisplayParam, Query, LoadLayOut and SaveLayOut.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;

using FenbeVel;
using ObdeVio;

using Display;
using Common;
using Algorithm;

namespace ViewControl
{
    public class OverloadChat : Chat
    {
        #region 变量


        private const int m_iMaxDot = 6;

        public delegate void OverLoadSignalStatusUpdate();
        /// <summary>
        /// Raised with no arguments each time a subscribed signal reports a status change, before
        /// this view adjusts its data subscription.
        /// </summary>
        public OverLoadSignalStatusUpdate SignalStatusUpdate;

        public delegate void SignalUpdate(SignalStatus imgType);
        /// <summary>
        /// Receives overloadCal.GetOverloadStatus after every data recalculation in
        /// UpdateDataSource.
        /// </summary>
        public SignalUpdate _SignalUpdate;

        /// <summary>
        /// Null until SetParam first runs, then reused on later calls; UpdateDataSource,
        /// DrawAllLine and the mouse handlers return early while it is null.
        /// </summary>
        private OverloadCal overloadCal;                //计算类

        /// <summary>
        /// Created only in SetIntPrt, and only when the window handle resolves to a Windows Forms
        /// control.
        /// </summary>
        private GridManager gridManager;                   //区域管理类

        private Control parentControl;                  //父窗口         
        private IHardWareCtrl m_HardWareCtrl;           //硬件操作接口 
        private MainController.MainControl m_MainController; //maincontrol
        private IProcessChatEvent m_ProcessChatEvent;   //纵轴通道参数设置事件接收器

        /// <summary>
        /// When true, the grid's rows follow the signal count on resize and on load. The auto
        /// command sets it and the column command clears it.
        /// </summary>
        private bool m_bIsAuto;                         //是否自动显示
        /// <summary>
        /// Defaults to 10 in the constructor; reported by Query and written to and read from the
        /// layout.
        /// </summary>
        private int m_iColumn;                          //需要显示的列数
        /// <summary>
        /// Only read from the layout in LoadLayOut and written back in SaveLayOut.
        /// </summary>
        private int m_iRow;                             //需要显示的行数

        /// <summary>
        /// Holds the caller's list reference. The same list goes to OverloadCal and to the setup
        /// window opened in LButtonDown.
        /// </summary>
        private List<Signal> lsSignal;                  //所有的信号

        #endregion

        /****************************************************************
         * 功能:初始化图表对象
         * 参数:windows主窗口句柄
         * 返回:无
         * 备注:无
         ***************************************************************/
        public OverloadChat(IntPtr hWnd)
        {
            SetIntPrt(hWnd);
            
            m_iColumn = 10;
        }

        /// <summary>
        /// 设置控件for OverLoad
        /// </summary>
        /// <param name="hWnd"></param>
        public void SetIntPrt(IntPtr hWnd)
        {
            // Control.FromHandle gives null when the handle is not a Windows Forms control; in
            // that case neither parentControl nor gridManager is set.
            parentControl = Control.FromHandle(hWnd);

            #region OverLoad set width and height

            if (parentControl != null)
            {
                // A new grid replaces any earlier one, so column and row settings made on a
                // previous grid are not carried over.
                gridManager = new GridManager();

                // The grid is sized from the client area here, while OverLoadSizeChange uses the
                // control's Width and Height.
                gridManager.parentWidth = parentControl.ClientRectangle.Width;

                gridManager.parentHeight = parentControl.ClientRectangle.Height;
            }

            #endregion
        }

  
        /// <summary>
        /// 初始化 for OverLoad
        /// </summary>
        /// <param name="maincontroller">mainControler</param>
        /// <param name="processChatEvent">纵轴通道参数设置事件炫染</param>
        /// <param name="lsSignal"></param>
        public void SetParam(IMainController maincontroller, IProcessChatEvent processChatEvent, List<Signal> lsSignal)
        {
            #region OverLoad 

            // The 'as' cast leaves m_MainController null if the controller is not a MainControl;
            // LButtonDown calls it directly.
            m_MainController = maincontroller as MainController.MainControl;
            m_HardWareCtrl = maincontroller.GetHardWareCtrl();
            m_ProcessChatEvent = processChatEvent;

            this.lsSignal = lsSignal;

            foreach (Signal tempSignal in lsSignal)
            {
                // Removing the handler before adding it keeps a single subscription when SetParam
                // runs again with the same signals. Removing a handler that was never added does
                // nothing.
                tempSignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                tempSignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(UpdateDataSource);

                tempSignal.EventStatusChanged -= new EventHandler<SignalEventArgs>(UpdateSignalStatus);
                tempSignal.EventStatusChanged += new EventHandler<SignalEventArgs>(UpdateSignalStatus);
                
            }

            if (overloadCal == null)
            {
                overloadCal = new OverloadCal();
            }

            // Re-run on every call, so the calculator always matches the current list.
            overloadCal.InitSignalInfo(lsSignal);

            #endregion
        }

        /// <summary>
        /// size Change
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public void OverLoadSizeChange(Control control)
        {

            #region OverLoad

            //设置窗口大小
            gridManager.parentWidth = control.Width;
            gridManager.parentHeight = control.Height;

            //设置自动模式
            if (m_bIsAuto)
            {
                // In manual mode only the size changes and the column count is kept; in auto mode
                // the rows are recomputed from the number of signals.
                gridManager.SetAutoRows(lsSignal.Count);
            }

            #endregion
        }

        /// <summary>
        /// 每个视图设置，只对特殊窗口操作，全景、滚动、字母表
        /// </summary>
        /// <param name="operateID"></param>
        /// <param name="param"></param>
        /// <returns>列数超出最大列数返回-1，否则返回0</returns> 
        public int SetDisplayParam(int operateID, int param)
        {
            // 0 means accepted or ignored; -1 means the column count is too large. Operation IDs
            // other than the two handled here return 0 with no effect.
            int iRst = 0;

            switch (operateID)
            {
                case (int)IDFunctions.CMD_ID_OVERLOAD_COL:    //列数
                    #region 列数

                    // Any column command leaves auto mode, even when the value is unchanged or
                    // rejected below.
                    m_bIsAuto = false;

                    // An unchanged column count returns 0 without a redraw.
                    if (param == gridManager.colCount)
                    {
                        return iRst;
                    }

                    // For example, if GetMaxColumn gives 8, a request for 12 returns -1 and keeps
                    // the old column count.
                    if (param > gridManager.GetMaxColumn())
                    {
                        iRst = -1;
                        return iRst;
                    }

                    m_iColumn = param;

                    gridManager.colCount = param;

                    // RefreshChat only invalidates while the flag is set, so the flag must be set
                    // before the call.
                    m_bRefresChat = true;
                    RefreshChat();

                    break;

                #endregion
                case (int)IDFunctions.CMD_ID_OVERLOAD_AUTO:   //自动
                    #region 自动

                    m_bIsAuto = true;
                    // Requires lsSignal, so SetParam must have run before auto mode is chosen.
                    gridManager.SetAutoRows(lsSignal.Count);
                    m_bRefresChat = true;
                    RefreshChat();

                    break;

                #endregion

                default:
                    break;
            }

            return iRst;
        }

        /// <summary>
        /// 信号状态改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        private void UpdateSignalStatus(object sender, SignalEventArgs arg)
        {
            SignalStatusUpdate?.Invoke();

            // A signal that turns on is subscribed again, using remove then add so it gets a
            // single subscription. Any other status unsubscribes it, so its data no longer
            // triggers recalculation. SetParam subscribes every signal whatever its status.
            if (arg.datachangesignal.IsSignalStatusON())
            {
                //开始信号事件
                arg.datachangesignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                arg.datachangesignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(UpdateDataSource);
                return;
            }

            //取消信号事件
            arg.datachangesignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(UpdateDataSource);
        }

        /// <summary>
        /// 获取当前序列信号
        /// </summary>
        /// <returns></returns>
        private TimeSignal GetSignalBySerial(string serial)
        {
            // Returns null for an empty serial, for no match, or when the matching signal is not a
            // TimeSignal.
            TimeSignal timesignal = null;

            if (string.IsNullOrEmpty(serial))
            {
                return timesignal;
            }

            foreach (Signal signal in lsSignal)
            {
                // The first signal with a matching serial wins.
                if (serial == signal.GetSerialNumber())
                {
                    timesignal = signal as TimeSignal;
                    break;
                }
            }

            return timesignal;
        }

        /// <summary>
        /// 接收操作ID
        /// </summary>
        /// <param name="cmd">命令</param>
        /// <returns></returns>
        public override bool ReceiveOperateID(Command cmd)
        {
            return false;
        }

        /// <summary>
        /// 数据刷新事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (overloadCal == null || args.datachangesignal == null)
            {
                // The flag is still set here, so the next RefreshChat repaints even though nothing
                // was recalculated.
                m_bRefresChat = true;
                return;
            }

            // Only the signal that raised the event is recalculated.
            overloadCal.CalSignal(args.datachangesignal);

            if (_SignalUpdate != null)
            {
                _SignalUpdate(overloadCal.GetOverloadStatus);
            }

            // Only marks the view dirty; the repaint happens when RefreshChat is next called.
            m_bRefresChat = true;
        }

        /// <summary>
        /// 刷新视图
        /// </summary>
        public override void RefreshChat()
        {
            if (m_bRefresChat)
            {
                if (parentControl != null)
                {
                    // Invalidate queues a repaint of the parent window rather than drawing at
                    // once.
                    parentControl.Invalidate();
                }

                // Clearing the flag makes repeated RefreshChat calls do nothing until the next
                // change.
                m_bRefresChat = false;
            }
        }

        /// <summary>
        /// 绘制视图
        /// </summary>
        /// <param name="graph"></param>
        public override void DrawAllLine(Graphics graph)
        {
            if (graph == null)
            {
                return;
            }

            if (parentControl != null && overloadCal != null)
            {
                // Fills the panel colour of the current style before the grid draws the
                // calculation results over it.
                graph.Clear(m_CurrentStyle.ClrChartPanel);

                gridManager.DrawAllLine(graph, overloadCal.GetCalResult);
            }
        }

        /// <summary>
        /// 功能:获取左键双击信息
        /// 参数:鼠标点击时的坐标
        /// 返回:是否成功
        /// 备注:无
        /// </summary>
        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 功能:加载布局文件
        /// 参数:XmlNode
        /// 返回:无
        /// 备注:无
        /// </summary>
        public override void LoadLayOut(XmlNode chatnode, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            //这部分有专门处理的XML
            if (findsignal == null)
            {
                // Without findsignal the whole layout is ignored and the current settings stay.
                return;
            }

            // Reads the children of the first child node, which matches the single wrapper element
            // that SaveLayOut writes. The wrapper's name is not checked, and unknown child names
            // are skipped.
            foreach (XmlNode node in chatnode.ChildNodes.Item(0).ChildNodes)
            {
                string xmlNodename = node.Name;
                switch (xmlNodename)
                {
                    case "Column":
                        // Loaded values set the fields first. The grid is updated from these
                        // fields after all nodes are read.
                        m_iColumn = ObdeVio.ExtFun.ToInt(node.InnerText);
                        break;
                    case "Row":
                        m_iRow = ObdeVio.ExtFun.ToInt(node.InnerText);
                        break;
                    case "Auto":
                        m_bIsAuto = ObdeVio.ExtFun.ToBool(node.InnerText);
                        break;
                    default:
                        break;
                }
            }

            if (gridManager != null)
            {
                // The column count is pushed to the grid only after all nodes are read. The loaded
                // row value is not pushed; rows change only through SetAutoRows in auto mode.
                gridManager.colCount = m_iColumn;

                // lsSignal is still null if the layout loads before SetParam, so rows are not
                // recomputed then.
                if (m_bIsAuto && lsSignal != null)
                {
                    gridManager.SetAutoRows(lsSignal.Count);
                }

                m_bRefresChat = true;
            }
        }

        /// <summary>
        /// 判断是否可以Query
        /// </summary>
        /// <param name="cmd">命令</param>
        /// <returns>成功TRUE,失败FALSE</returns>
        public override bool Query(QueryCommand cmd)
        {
            switch (cmd.m_OperateID)
            {
                case (int)IDFunctions.CMD_ID_OVERLOAD_COL:
                    // Reports the stored column count even while auto mode is on.
                    cmd.m_wParam = m_iColumn;

                    break;
                case (int)IDFunctions.CMD_ID_OVERLOAD_AUTO:
                    cmd.m_wParam = m_bIsAuto;

                    break;

                default:
                    break;
            }

            // Returns true for every ID; m_wParam is left untouched for IDs not listed.
            return true;
        }

        /// <summary>
        /// 功能:保存布局文件
        /// 参数：dom:根节点，node:要保存的节点
        /// 返回:无
        /// 备注:无
        /// </summary>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            if (node == null)
            {
                return;
            }

            StringBuilder xml = new StringBuilder();

            // For example, auto on, 10 columns and row 0 give Auto True, Column 10 and Row 0
            // inside the wrapper element.
            xml.AppendFormat(@"<OverloatChat><Auto>{0}</Auto><Column>{1}</Column><Row>{2}</Row></OverloatChat>",
                                m_bIsAuto, m_iColumn, m_iRow);

            // Replaces any existing content of the node.
            node.InnerXml = xml.ToString();
            xml.Clear();
        }

        /// <summary>
        /// 获取当前word数据
        /// </summary>
        /// <param name="strPath">word xml存储地址</param>
        /// <returns></returns>
        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        /// <summary>
        /// 获取当前word数据
        /// </summary>
        /// <param name="strPath">word xml存储地址</param>
        /// <returns></returns>
        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        /// <summary>
        /// 关闭视图
        /// </summary>
        public override void CloseChat()
        {
        }


        /// <summary>
        /// 功能:获取键盘按下后信息
        /// 参数:按下的键值
        /// 返回:无
        /// 备注:无
        /// </summary>
        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 功能:获取键盘释放后信息
        /// 参数:按下的键值
        /// 返回:无
        /// 备注:无
        /// </summary>
        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 功能:获取左键按下信息
        /// 参数:按下时鼠标的位置坐标
        /// 返回:无
        /// 备注:无
        /// </summary>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            if (overloadCal == null)
            {
                return false;
            }

            // The click point maps to a cell index, the cell to a serial, and the serial to a
            // signal. If the serial is empty or no TimeSignal matches, the method returns false.
            TimeSignal signal = GetSignalBySerial(overloadCal.GetSignalSerial(gridManager.GetCellIndex(point)));

            if (signal == null)
            {
                return false;
            }

            // While sampling that is not scope sampling, an error message box is shown and the
            // setup window is not opened.
            if (m_MainController.IsSampling() && !m_MainController.IsScopeSample())
            {
                DHMsgBox.Show(2904, DHMsgBoxIcon.Error, null, false, 9);
                return false;
            }

            // The plugin assembly is loaded from the imports directory on each click that gets
            // this far.
            object objDllPlugin = Utility.CreateInstance(Path.Combine(Utility.ImportsDir, "AnalogSetup.dll"), "ParamSetup.InitWindow");
            
            if (objDllPlugin == null)
            {
                return false;
            }

            Type type = objDllPlugin.GetType();
            if (type == null)
            {
                return false;
            }

            object[] args = { m_MainController, m_HardWareCtrl, m_ProcessChatEvent, lsSignal, signal };

            // The target is null, so the call resolves to a static method of the plugin type. It
            // receives the controller, the hardware interface, the event receiver, the full signal
            // list and the clicked signal.
            type.InvokeMember("InitEditChannalWindow",
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static,
                null, null, args);

            // Returns false even after the setup window has been opened.
            return false;
        }

        /// <summary>
        /// 功能:获取左键弹起信息
        /// 参数:弹起时鼠标的位置坐标
        /// 返回:无
        /// 备注:无
        /// </summary>
        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 功能:获取鼠标移动信息
        /// 参数:移动到的鼠标的坐标
        /// 返回:无
        /// 备注:无
        /// </summary>
        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            // Both must exist, because the point is mapped to a cell and then to a serial.
            if (overloadCal == null || gridManager == null)
            {
                return false;
            }

            // Uses the same cell-to-serial lookup as LButtonDown, so the hand cursor appears
            // exactly over cells that can open the setup window.
            string serial = overloadCal.GetSignalSerial(gridManager.GetCellIndex(point));

            if (string.IsNullOrEmpty(serial))
            {
                parentControl.Cursor = Cursors.Arrow;
            }
            else
            {
                parentControl.Cursor = Cursors.Hand;
            }
            
            // Returns true for every move that reaches the cursor update.
            return true;
        }

        /// <summary>
        /// 功能:滚轮滚动
        /// 参数:detal滚动的距离
        /// 返回:无
        /// 备注:无
        /// </summary>
        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 功能:获取右键按下信息
        /// 参数:按下时鼠标的位置坐标
        /// 返回:无
        /// 备注:无
        /// </summary>
        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        ///  功能:获取右键弹起信息
        /// 参数:弹起时鼠标的位置坐标
        /// 返回:无
        /// 备注:无
        /// </summary>
        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 同步接收
        /// </summary>
        /// <param name="cmd">消息ID</param>
        public override void SyncReceiveOperateID(Command cmd)
        {

        }

        /// <summary>
        /// 重置样式设置
        /// </summary>
        public override void ReSetStyleParam()
        {
            // Adds nothing to the base style reset.
            base.ReSetStyleParam();
        }
    }
}
