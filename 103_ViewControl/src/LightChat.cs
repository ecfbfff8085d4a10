/*
 * Lays out a grid of lamps, one DisplayControl per signal, and keeps it in step with host
 * commands. Signals arrive through ReceiveOperateID or LoadLayOut. They leave through commands,
 * the signal's own delete and close events, or CloseChat. Each add or remove subscribes or
 * unsubscribes the signal's events and reruns ReCalculate. ReCalculate derives rows and columns
 * from the column setting, fits the cell size between the parent's minimum and the outer
 * container, and hands each lamp its cell. DrawAllLine refreshes every lamp's value before
 * painting it, and repaints are requested through the parent's Invalidate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using Display;
using System.Xml;
using Algorithm;
namespace ViewControl
{
    class LightChat : Chat
    {
        /// <summary>
        /// Size of one lamp cell, not of the whole chart.
        /// </summary>
        private int width;
        private int height;
        /// <summary>
        /// Most lamps per row; changed through SetColumm and saved as ColumnCount.
        /// </summary>
        private int vertical = 8;
        /// <summary>
        /// Columns and rows of the current grid, set by ResetRowAndColumn; both stay 0 until the
        /// first layout.
        /// </summary>
        private int xSize;
        private int ySize;
        IntPtr wnd;
        /// <summary>
        /// Size of the area from the last resize command, capped by the outer container in
        /// ResetRowAndColumn before cells are shrunk to fit it.
        /// </summary>
        private int pantWidth = 100;
        private int pantHeight = 100;

        #region 初始化过程
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="hWnd">主窗体</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        public LightChat(IntPtr hWnd, int width, int height)
        {
            wnd = hWnd;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// 设置灯的显示个数
        /// </summary>
        public int GetColumn()
        {
            return vertical;
        }

        /// <summary>
        /// A new column count relays out every lamp. StartNewBitmap then asks the parent to dispose
        /// its bitmap, so the next paint does not reuse the old picture.
        /// </summary>
        public void SetColumm(int column)
        {
            vertical = column;
            ReCalculate();
            StartNewBitmap();
        }
        #endregion

        #region 数据读取

        /// <summary>
        /// Display order of the lamps: entry i gets the i-th grid cell in ReCalculate.
        /// </summary>
        List<DisplayControl> m_lstDisplayControl = new List<DisplayControl>();

        #region 命令基类
        /// <summary>
        /// 处理异步消息
        /// </summary>
        /// <param name="cmd">命令</param>
        public override bool ReceiveOperateID(Command cmd)
        {
            bool bRet = false;

            // Returns true only for commands it handled; any other ID, or a handled ID with wrong
            // parameters, returns false.
            switch (cmd.m_OperateID)
            {
                //信号变化,历史曲线有预览条, (重新设置预览条的预览数据)
                case (int)Command_ID.ID_VIEW_WND_MAX_MIN_CHANGED:
                    bRet = true;
                    // Reads the preview range again from the parent and gives it to every lamp.
                    SetPreviewInfo();
                    break;
                //像上次曲线图添加信号
                case (int)XMsgCmd.CMD_SELECT_DEL_ONE:
                    // Both parameters must have the expected types, or the command is not handled.
                    // AddController ignores a signal whose serial number is already shown.
                    if (cmd.m_wParam != null && (cmd.m_wParam is Signal) && 
                        cmd.m_lParam != null && cmd.m_lParam is string)
                    {
                        bRet = true;
                        Signal signal = (Signal)cmd.m_wParam;

                        AddController(signal, cmd.m_lParam as string);

                        Refresh();
                    }
                    break;
                //像上次曲线图删除信号
                case (int)XMsgCmd.CMD_SELECT_DEL_ONE_AND_ALL:
                    if (cmd.m_wParam != null && (cmd.m_wParam is Signal))
                    {
                        bRet = true;
                        DeleteController(cmd.m_wParam as Signal);
                        Refresh();
                    }
                    break;
                //A2、改变窗体大小，页面重新设定
                case (int)XMsgCmd.CMD_RESIZE_CHART:
                    // Skipped while xSize is 0, that is before any layout, because the cell size
                    // is the area divided by the column and row counts. Example: a 400x200 area
                    // with 4 columns and 2 rows gives 100x100 cells; ReCalculate may then shrink
                    // them to the outer container or raise them to the minimum.
                    if (cmd.m_wParam != null && cmd.m_wParam is Rectangle && xSize > 0)
                    {
                        bRet = true;
                        Rectangle rect = (Rectangle)cmd.m_wParam;
                        pantWidth = rect.Width;
                        pantHeight = rect.Height;
                  
                        width=rect.Width/xSize;

                        height=rect.Height/ySize;
                        ReCalculate();
                        Refresh();
                    }
                    break;
                case (int)XMsgCmd.CMD_SELECT_MULTI://通知信号列表改变
                    bRet = true;
                    // lParam is cast straight to bool and wParam is read as a dictionary whose
                    // values are run serials, so this command must carry both in that form.
                    bool isAdd = (bool)cmd.m_lParam;
                    Dictionary<Signal, string> dicSignalMode = cmd.m_wParam as Dictionary<Signal, string>;
                    List<Signal> chatSignalList = dicSignalMode.Keys.ToList();
                    //是增加信号
                    if (isAdd)
                    {
                        // Except uses Signal equality against the signals already shown.
                        // AddController then also skips any serial number that is already present.
                        List<Signal> notExistSignalList = chatSignalList.ToList().Except(m_lstDisplayControl.Select(t => t.Signal)).ToList();
                        foreach (Signal signal in notExistSignalList)
                        {
                            AddController(signal, dicSignalMode[signal]);
                        }
                    }
                    //是删除信号
                    else
                    {
                        // DeleteController accepts signals that have no lamp, so the whole list
                        // can be passed without filtering.
                        foreach (Signal signal in chatSignalList)
                        {
                            DeleteController(signal);
                        }
                    }
                    Refresh();
                    break;
            }
            return bRet;
        }
        /// <summary>
        /// Called on the window max/min command and from LightControl.SetTimeArea when the preview
        /// bar changes.
        /// </summary>
        public void SetPreviewInfo()
        {
            PreviewInfo previewInfo = GetPreviewInfo();
            foreach (DisplayControl displayControl in m_lstDisplayControl)
            { 
                displayControl.ChangeTimeArea(previewInfo);
            }
            Refresh();
        }
        /// <summary>
        /// 获取预览条
        /// </summary>
        private PreviewInfo GetPreviewInfo()
        {
            // Null when the chat has no parent or the parent has no preview bar; lamps then hold a
            // null PreviewInfo.
            PreviewInfo previewInfo = null;
            if (m_Parent != null)
            {
                previewInfo=(m_Parent as LightControl).GetPreviewInfo();
            }

            return previewInfo;
        }

        /// <summary>
        /// 开始一个新的图片
        /// </summary>
        private void StartNewBitmap()
        {
             //使得上层认为是新的图
             if (m_Parent != null)
             {
                 CommonControl control = m_Parent as CommonControl;
                 control.DisposeBitmap();
             }

             Refresh();
        }
        /// <summary>
        /// Only invalidates the parent; no drawing happens here.
        /// </summary>
        private void Refresh()
        {
            if (m_Parent != null)
            {
                m_Parent.Invalidate();
            }
        }

        /// <summary>
        /// 对上层的访问
        /// </summary>
        /// <param name="querycmd">参数</param>
        public override bool Query(QueryCommand querycmd)
        {
            bool bRet = false;
            switch (querycmd.m_OperateID)
            {
                // Reports each lamp's serial number and run serial as new SignalInfo objects built
                // from the lamp's stored strings.
                case 0x0:              //获得所有的signal， run.sn, signalIndxe
                    bRet = true;
                    List<SignalInfo> sis = new List<SignalInfo>();
                    m_lstDisplayControl.ForEach(delegate(DisplayControl F) { sis.Add(  
                        new SignalInfo(null) { SerialNumber = F.SerialNumber, RunSerialNumber = F.RunSerial }
                        ); });
                    querycmd.m_wParam = sis;
                    break;
                case 0x3://询问懒分析的状态（历史回放，走时线拖放，导入信号）
                    bRet = true;
                    // The lazy-analysis query is always answered with true.
                    querycmd.m_wParam = true;
                    break;
                case 2:
                    //询问界面使用相关参数
                    bRet = true;
                    //询问指定参数：列数
                    if (querycmd.m_wParam != null)
                    {
                        // Any non-null wParam asks for the column count. Otherwise the caller gets
                        // Rectangle(columns, rows, total width, total height) and a Point of
                        // columns and rows. For example, 3 columns, 2 rows and 100x80 cells give
                        // Rectangle(3, 2, 300, 160) and Point(3, 2). Before the first layout
                        // (xSize 0) it returns the single cell size and a 1x1 grid.
                        querycmd.m_wParam = vertical;
                    }   //询问公式生成的最大范围
                    else if (xSize == 0)
                    {
                        querycmd.m_wParam = new Rectangle(xSize, ySize, width, height);
                        querycmd.m_lParam = new System.Drawing.Point() { X = 1, Y = 1 };
                    }
                    else
                    {
                        querycmd.m_wParam = new Rectangle(xSize, ySize, width * xSize, height * ySize);
                        querycmd.m_lParam = new System.Drawing.Point() { X = xSize, Y = ySize };
                    }
                    break;
            }
            return bRet;
        }


        #region 控件的处理
        /// <summary>
        /// 增加一个信号to衣一个数据流
        /// </summary>
        private void AddController(Signal signal, string runSerial)
        {
            // Duplicates by serial number are ignored, so a signal added here gets one lamp and
            // one set of event subscriptions.
            DisplayControl dc = FindDisplayControl(signal);
            if (dc != null)
                return;

            dc = new DisplayControl(signal, runSerial, GetPreviewInfo());

            m_lstDisplayControl.Add(dc);
            // Subscribing ties the lamp to the signal: data changes mark the chart for refresh,
            // and deleting or closing the signal removes the lamp.
            RegisterSignal(signal);

            ReCalculate();
        }

        private void RegisterSignal(Signal signal)
        {
            if (signal != null)
            {
                // Each += here is paired with a -= in UnRegisterSignal. Without that pairing a
                // removed signal would keep this chart reachable and keep calling into it.
                signal.EventDataChanged += UpdateDataSource;
                signal.EventDelSignal += SignalDeleted;
                //如果点击停止按钮,则停止数据流的变化
                signal.EventSignalClosed += SignalDeleted;
            }
        }
        private void UnRegisterSignal(Signal signal)
        {
            if (signal != null)
            {
                signal.EventDataChanged -= UpdateDataSource;
                signal.EventDelSignal -= SignalDeleted;
                signal.EventSignalClosed -= SignalDeleted;
            }
        }

        /// <summary>
        /// 更改绘图数据源
        /// </summary>
        public void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            Signal dataChangeSignal = args.datachangesignal;
            // Block serial signals are ignored. A change to any other shown signal only sets the
            // inherited m_bRefresChat flag; nothing is drawn here.
            DisplayControl dc = m_lstDisplayControl.Find(delegate(DisplayControl F) { return (F.SerialNumber == dataChangeSignal.GetSerialNumber() && (!(dataChangeSignal.IsBlcokSerial()))); });

            if (dc == null)
                return;

            m_bRefresChat = true;
        }

        /// <summary>
        /// deleteSignal
        /// </summary>
        /// <param name="sender"></param>
        private void SignalDeleted(object sender, SignalEventArgs e)
        {
            // Both the delete event and the closed event end here, so a stopped signal also loses
            // its lamp.
            DeleteController(e.datachangesignal);
        }
        private DisplayControl FindDisplayControl(Signal signal)
        {
            return m_lstDisplayControl.Find(delegate(DisplayControl F) { return (F.SerialNumber == signal.GetSerialNumber()); });
        }
        /// <summary>
        /// 删除一个信号
        /// </summary>
        private void DeleteController(Signal signal)
        {
            // Unsubscribes first, whether or not a lamp exists, then removes the lamp and relays
            // out the rest.
            UnRegisterSignal(signal);
            DisplayControl dc = FindDisplayControl(signal);
            if (dc != null)
            {
                m_lstDisplayControl.Remove(dc);
            }
            ReCalculate();
        }
        #endregion

        #region 绘图部分
        /// <summary>
        /// 绘图的所有线处理
        /// </summary>
        /// <param name="graph">绘制图像</param>
        public override void DrawAllLine(Graphics graph)
        {
            // Clears with the current style's panel colour. Then, for each lamp, it reads the
            // latest value before drawing, so the colours follow the live buffer or the preview
            // position at paint time.
            graph.Clear(m_CurrentStyle.ClrChartPanel);

            foreach (var item in m_lstDisplayControl)
            {
                item.GetNewData();
                item.Refresh(graph);
            }
        }

        public override void RefreshChat()
        {
            if (m_Parent != null)
            {
                // Invoke runs the refresh on the thread that owns the parent control.
                m_Parent.Invoke(new Action(() => { this.Refresh(); }));
            }
        }

        public override void SyncReceiveOperateID(Command cmd)
        {
        }

#endregion

        #endregion
        #region 文件处理
        /// <summary>
        /// 保存绘图参数信息
        /// </summary>
        /// <param name="node">将参数保存到节点中</param>
        /// <param name="bSaveData">是否保存数据</param>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false,bool bWordSave=false)
        {
            //vertical
            ObdeVio.ExtFun.AddChild(node, "ColumnCount", vertical);

            // The AllSignal element is written only when lamps exist; LoadLayOut treats a missing
            // one as no signals.
            if (m_lstDisplayControl.Count > 0)
            {
                XmlElement allSignal = node.OwnerDocument.CreateElement("AllSignal");
                foreach (var item in m_lstDisplayControl)
                {
                    XmlElement signalInReport = node.OwnerDocument.CreateElement("Signal");
                    item.SaveLayOut(signalInReport);
                    allSignal.AppendChild(signalInReport);
                }
                node.AppendChild(allSignal);

            }
        }


        /// <summary>
        /// 加载绘图参数
        /// </summary>
        /// <param name="node">读取节点信息</param>
        public override void LoadLayOut(XmlNode node,IFindSignal findsignal=null,ISignalInfoQuery query =null)
        {
            // The column count is read before any lamp is added, so each AddController lays out
            // with the saved count.
            ObdeVio.ExtFun.GetValue(node, "ColumnCount", ref vertical);

            XmlNode allSignalInChat = node.SelectSingleNode("AllSignal");
            if (allSignalInChat != null)
            {
                XmlNodeList signalList = allSignalInChat.SelectNodes("Signal");

                for (int i = 0; i < signalList.Count; i++)
                {
                    XmlNode signalInReport = signalList[i];
                    string runSerial;
                    Signal signal=DisplayControl.LoadLayOut(signalInReport,findsignal,out runSerial);

                    // Signals that FindSignal cannot resolve are skipped, and the rest still load.
                    if (signal != null)
                    {
                        AddController(signal, runSerial);
                    }
                }
            }
        }

        #region 保存报表word
        /// <summary>
        /// 保持波形数据
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public override bool SaveWordData(string strPath)
        {
            // Word report data is not handled here; both methods report failure.
            return false;
        }
        /// <summary>
        /// 加载波形数据
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public override bool LoadWordData(string strPath)
        {
            return false;
        }
        #endregion

        #endregion

        #region 鼠标键盘事件处理
        /// <summary>
        /// Left button down and up return true; every other mouse and key handler returns false.
        /// </summary>
        public override bool LButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            return true;
        }
        public override bool RButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }
        public override bool LButtonDblClk(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }
        public override bool MouseMove(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }
        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }
        public override bool LButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            return true;
        }
        public override bool RButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }
        public override bool KeyDown(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            bool bRet = false;
            return bRet;
        }
        public override bool KeyUp(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            bool bRet = false;
            return bRet;
        }
        #endregion


        /// <summary>
        /// 关闭图
        /// </summary>
        public override void CloseChat()
        {
            // Walks backward because DeleteController removes entries from the list being walked.
            for (int i = m_lstDisplayControl.Count - 1; i >= 0; i--)
            {
                DeleteController(m_lstDisplayControl[i].Signal);
            }

            base.CloseChat();
        }

        /// <summary>
        /// 重新设置以tag为单位
        /// </summary>
        private void ResetRowAndColumn()
        {
            // An empty chart is counted as one lamp so the grid has at least one cell. Example: 10
            // lamps with 4 columns give ySize (10 - 1) / 4 + 1 = 3 and xSize 4; 3 lamps give a
            // single row of 3.
            int cnt = m_lstDisplayControl.Count == 0 ? 1 : m_lstDisplayControl.Count;
            ySize = (cnt - 1) / vertical + 1;
            //只有一行
            if (cnt <= vertical)
            {
                xSize = cnt;
            }
            else
            {
                xSize = vertical;
            }

            //小于最外层Canvas
            var temppant = m_Parent.Parent;
            if (temppant == null) return;
            if (pantWidth > temppant.Width)
                pantWidth = temppant.Width;
            if (pantHeight > temppant.Height)
                pantHeight = temppant.Height;

            // Cells can only shrink here. For example, width 100, a 300-wide container and 4
            // columns give min(100, 300 / 4) = 75. Growth comes only from the resize command.
            width = Math.Min(width, pantWidth / xSize);
            height = Math.Min(height, pantHeight / ySize);
            temppant = null;
        }

        /// <summary>
        /// 设置位置
        /// </summary>
        private void ReCalculate()
        {
            List<Rectangle> rects = new List<Rectangle>();
            ResetRowAndColumn();
            //判断是否比最小化的tag块小
            var bControl = m_Parent as BaseControl;

            // The minimum comes from the parent's move processor, 60 for LightControl. It is
            // applied after the container fit, so the grid may end up larger than the container.
            if (width < bControl.ControlMoveProcesser.MinWidth)
                width = bControl.ControlMoveProcesser.MinWidth;
            if (height < bControl.ControlMoveProcesser.MinHeight)
                height = bControl.ControlMoveProcesser.MinHeight;

            rects.Clear();

            // Cells are filled row by row, so lamp i lands in row i / xSize and column i % xSize.
            // The grid holds at least as many cells as there are lamps.
            for (int i = 0; i < ySize; i++)
            {
                for (int j = 0; j < xSize; j++)
                {
                    rects.Add(new Rectangle(width * j, height * i, width, height));
                }
            }

            for (int i = 0; i < m_lstDisplayControl.Count; i++)
            {
                m_lstDisplayControl[i].ReCalculate(rects[i]);
            }
        }
        #endregion

    }
}
