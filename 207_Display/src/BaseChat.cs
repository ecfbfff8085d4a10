/*
 * Base chart that owns the shared middle data and the list of per-line controllers, and hands both
 * to the query controller, the command handler, a workflow controller, the multi-line manager and
 * the layout, so all of them work on the same objects. Commands enter through ReceiveOperateID:
 * the manager tries first, then the command handler, and only a handled command goes on to the
 * create module, to ID-specific workflow recalculation, to line harmonizing, to pixel
 * recalculation and to a window refresh. Mouse and key events go to each line's respond object in
 * list order, and the first one that reports handled ends the search. Recalculation and sampling
 * hooks flag or reset the matching lines and then send command 138 back through ReceiveOperateID.
 * InitChat must run before style, command or event methods, because they use the fields it sets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Algorithm;

namespace Display
{
    /// <summary>
    /// 基方chat图形?
    /// </summary>
    public abstract class BaseChat : Chat
    {
        /// <summary>
        /// 方chat类中所涉及的数据主要用于chat之间的数据交互
        /// </summary>
        protected MiddleData m_MiddleData;

        /// <summary>
        /// 接口指针，关联其它图形?
        /// </summary> 
        protected ICreateModule m_CreateModule;

        /// <summary>
        /// 查询功能
        /// </summary>
        protected QueryController m_QueryController;

        /// <summary>
        /// 处理其他模块传来的命令，包括标签和光标,线形选项等功能
        /// </summary>
        protected DealCommand m_DealCommand;

        /// <summary>
        /// 图形管理?
        /// </summary>
        protected WorkFlowController m_WorkFlowControl;

        /// <summary>
        /// 所有单线管理器的管理器
        /// </summary>
        protected BaseManageMoreLineController m_ManageLineControl;

        /// <summary>
        /// 图形窗口句柄
        /// </summary>
        protected IntPtr m_hWnd;

        /// <summary>
        /// 多条线管理器设置单线管理器的信号?
        /// </summary>
        protected List<BaseLineController> m_lstSingleLineController;

        /// <summary>
        /// 坐标控制
        /// </summary>
        protected LayOut m_LayOut;

        /// <summary>
        /// 画影响数据
        /// </summary>
        public DrawDefaultBackGround m_DrawDefaultBackGround = new DrawDefaultBackGround();

        /// <summary>
        /// 统计信息导出到文件
        /// </summary>
        private ExportStatInfoTimer m_ExportStatInfoTimer;

        /// <summary>
        /// 构?
        /// </summary>
        public BaseChat()
        {
            // Gives the background drawer a back-reference to this chart at construction time;
            // InitChat later passes the same drawer instance to the workflow controller.
            m_DrawDefaultBackGround.m_Chat = this;
        }

        /// <summary>
        /// 建立图形的中间数据、线集合，并把查询、命令处理、流程、线管理、布局关联到它们上
        /// </summary>
        protected void InitChat(QueryController query, DealCommand deal, BaseManageMoreLineController manage, LayOut layout)
        {
            // A new MiddleData and a new line list are built on each call, and every collaborator
            // below receives these same two references. A controller added to the list, or a flag
            // changed in the middle data, is therefore seen by the query, command, workflow,
            // manager and layout objects at once. Calling InitChat again hands every collaborator
            // the new pair.
            m_MiddleData = new MiddleData();
            m_lstSingleLineController = new List<BaseLineController>();

            // The query controller, command handler, manager and layout are supplied by the
            // caller; only the workflow controller is created here.
            m_QueryController = query;
            m_QueryController.SetAllLineController(m_lstSingleLineController);
            m_QueryController.SetMiddleData(m_MiddleData);

            m_DealCommand = deal;
            // The command handler and the manager get a direct back-reference to this chart; the
            // layout gets one through SetChart below.
            m_DealCommand.m_Chat = this;
            m_DealCommand.SetAllLineController(m_lstSingleLineController);
            m_DealCommand.SetMiddleData(m_MiddleData);

            // The workflow controller also gets the background drawer, so drawing and
            // recalculation share the colour style that SetStyleParam later writes into that
            // drawer.
            m_WorkFlowControl = new WorkFlowController();
            m_WorkFlowControl.SetAllLineController(m_lstSingleLineController);
            m_WorkFlowControl.SetMiddleData(m_MiddleData);
            m_WorkFlowControl.SetDrawDefaultBackGround(m_DrawDefaultBackGround);

            m_ManageLineControl = manage;
            m_ManageLineControl.SetAllLineController(m_lstSingleLineController);
            m_ManageLineControl.SetMiddleData(m_MiddleData);
            m_ManageLineControl.m_Chat = this;

            m_LayOut = layout;
            // The layout takes the style inherited from the base chart before it receives the line
            // list and the middle data.
            m_LayOut.SetStyleParam(m_CurrentStyle);
            m_LayOut.SetLineController(m_lstSingleLineController);
            m_LayOut.SetMiddleData(m_MiddleData);
            m_LayOut.SetChart(this);
            // This call must follow the assignment of m_ManageLineControl above; moved earlier, it
            // would pass the previous manager, or null, to the layout.
            m_LayOut.SetManageMoreLineController(m_ManageLineControl);
        }

        /// <summary>
        /// 设置窗口?
        /// </summary>
        /// <param name="hWnd"></param>
        public void SetHWnd(IntPtr hWnd)
        {
            // Both refresh methods look up the hosting control from this handle through
            // Control.FromHandle; until a handle that maps to a control is set, the lookup yields
            // null and the refresh does nothing.
            m_hWnd = hWnd;
        }

        #region 双缓冲刷新窗?
        /// <summary>
        /// 刷新控件
        /// </summary>
        protected void ChatAssicateControlRefresh()
        {
            // Invalidate only queues a repaint and accepts any Control, whereas ChatRefresh paints
            // at once and requires a UserControl.
            Control panel = Control.FromHandle(m_hWnd);
            if (panel != null)
            {
                panel.Invalidate();
            }
        }
        #endregion

        /// <summary>
        /// 设置样式参数
        /// </summary>
        /// <param name="param"></param>
        public override void SetStyleParam(StyleParamter param)
        {
            // The style goes to the base chart, the manager, the layout and the background drawer,
            // and then every line recomputes its colour from it. This needs InitChat to have run,
            // since the manager, layout and list are used without null checks. The project-window
            // event fires last, so listeners see the lines already recoloured.
            base.SetStyleParam(param);
            m_ManageLineControl.SetStyleParam(param);
            m_LayOut.SetStyleParam(param);
            m_DrawDefaultBackGround.m_ColorStyle = param;
            for (int index = 0; index < m_lstSingleLineController.Count; index++)
            {
                m_lstSingleLineController[index].ResetLineColor();
            }
            FireProjectWindowChangeStyle(param);
        }

        /// <summary>
        /// Returns the instance shared with every collaborator, or null before InitChat has run.
        /// </summary>
        public MiddleData GetMiddleData()
        {
            return m_MiddleData;
        }

        /// <summary>
        /// 获取所有的单线管理器
        /// </summary>
        /// <returns></returns>
        public List<BaseLineController> GetAllLineController()
        {
            // Returns the live list, not a copy, so any change a caller makes is seen by the
            // query, command, workflow, manager and layout objects too.
            return m_lstSingleLineController;
        }

        /// <summary>
        /// 设置添加图形接口
        /// </summary>
        /// <param name="createmodule"></param>
        public void SetCreateModule(ICreateModule createmodule)
        {
            m_CreateModule = createmodule;
        }

        #region 数据的重计算

        /// <summary>
        /// 启动重计算，
        /// </summary>
        public override void EndReCal(List<string> ListRunNumber)
        {
            // After the base handling, the data-buffer flag is cleared on each X or Y axis whose
            // run serial number appears in the list; StartReCal sets the same flags to true. For
            // example, with the list ["A"] and a line whose Y serial is "A" and X serial is "B",
            // only the Y flag becomes false. An empty list or an empty line collection changes
            // nothing and sends no command.
            base.EndReCal(ListRunNumber);

            //是否有数据更新
            bool bIsUpdate = false;

            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                foreach (string strRunNumber in ListRunNumber)
                {
                    // The controller depends only on i, so the inner loop fetches the same line
                    // each time and tests it against every run number.
                    BaseLineController Singlecontroller = m_lstSingleLineController[i];
                    string strNumber = strRunNumber;

                    //各条线查找数据里的运行编号
                    AxisDataCondition YAxis = Singlecontroller.GetOriginDataCondition().m_YAxisDataCondition;
                    if (YAxis.m_strRunSerialNumber == strNumber)
                    {
                        //数据有更新
                        bIsUpdate = true;                      
                        YAxis.m_bDatabuffer = false;
                    }

                    AxisDataCondition xAxis = Singlecontroller.GetOriginDataCondition().m_XAxisDataCondition;
                    if (xAxis.m_strRunSerialNumber == strNumber)
                    {
                        //数据有更新
                        bIsUpdate = true;                       
                        xAxis.m_bDatabuffer = false;
                    }
                }
            }

            // One command 138 goes out no matter how many axes matched, so a refresh runs at most
            // once per call.
            if (bIsUpdate)
            {
                //form中进行响应
                Command cmd = new Command(138);
                ReceiveOperateID(cmd);
            }  
        }

        /// <summary>
        /// 启动重计算，
        /// </summary>
        public override void StartReCal(List<string> ListRunNumber)
        {
            // Mirror of EndReCal: matching X and Y axes get their data-buffer flag set to true
            // instead of false.
            base.StartReCal(ListRunNumber);

            //是否有数据更新
            bool bIsUpdate = false;

            foreach (BaseLineController Singlecontroller in m_lstSingleLineController)
            {
                foreach (string strRunNumber in ListRunNumber)
                {
                    AxisDataCondition YAxis = Singlecontroller.GetOriginDataCondition().m_YAxisDataCondition;
                    if (YAxis.m_strRunSerialNumber == strRunNumber)
                    {
                        //数据有更新
                        bIsUpdate = true;
                        YAxis.m_bDatabuffer = true;
                    }
                    
                    AxisDataCondition xAxis = Singlecontroller.GetOriginDataCondition().m_XAxisDataCondition;
                    if (xAxis.m_strRunSerialNumber == strRunNumber)
                    {
                        //数据有更新
                        bIsUpdate = true;
                        xAxis.m_bDatabuffer = true;
                    }
                }               
            }

            // As in EndReCal, command 138 is sent once, and only when at least one axis matched.
            if (bIsUpdate)
            {
                //form中进行响应
                Command cmd = new Command(138);
                ReceiveOperateID(cmd);
            }          
        }
        #endregion

        #region 检查并且设置显示PELS数据的范围
        /// <summary>
        /// Sampling path used when the middle data's test flag is set. The sampling flag is raised
        /// first on both branches. With the global stop/start flag set, only the manager is
        /// prepared and every line keeps its view and marks. Otherwise every line loses its cursor
        /// marks, notes and events, its window is moved to start 0 with a span of fltRange, and its
        /// coordinate data and sample processor are reset. A refresh command then runs before the
        /// manager is prepared.
        /// </summary>
        protected bool VAPrepareSample()
        {
            m_bSampling = true;
            if (Chat.g_VA_STOP_START_Sample)
            {
                m_ManageLineControl.PrepareSample();
                return true;
            }

            // The span given to every line here, in the same units as ScreenTime; the non-test
            // path uses 10 instead.
            float fltRange = 2f;
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                m_lstSingleLineController[i].GetCursor().ClearMark();
                m_lstSingleLineController[i].GetOriginDataCondition().m_Position.ScreenStartTime = 0;
                m_lstSingleLineController[i].GetOriginDataCondition().m_Position.ScreenTime = fltRange;
                m_lstSingleLineController[i].GetOriginDataCondition().m_Position.ScreenStartPos = 0;

                m_lstSingleLineController[i].GetNoteList().Clear();

                // The event-info list can be null, so it is cleared only when present.
                if (m_lstSingleLineController[i].GetLineCoordData().m_lstEventInfo != null)
                {
                    m_lstSingleLineController[i].GetLineCoordData().m_lstEventInfo.Clear();
                }

                m_lstSingleLineController[i].GetPelsPosition().m_lstEventPos.Clear();
                m_lstSingleLineController[i].GetLineCoordData().ResetData();
                m_lstSingleLineController[i].m_SampleDataProcessor.Reset(0);
            }

            // The command is handled before the manager prepares, so lines recompute from the
            // reset state above first.
            Command cmd1 = new Command(138);
            ReceiveOperateID(cmd1);
            m_ManageLineControl.PrepareSample();
            return true;
        }

        /// <summary>
        /// Non-test sampling scans every line and tracks three facts: whether any X or Y axis is on
        /// the online run serial, whether all online Y data has arrived, and whether every Y axis
        /// is a stat serial. Lines are reset only when some axis is online. The manager is prepared
        /// and the sampling flag raised on this path whatever the outcome.
        /// </summary>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {       
            if (MiddleData.m_bVATest)
            {
                return VAPrepareSample();
            }

            //是否有实时采集数据
            bool bChangePara = false;
            //实时数据是否已全部接收
            bool bAllReceive = true;
            //是否全部为统计数据
            bool bAllStat = true;

            // Default span; it is replaced by an online line's sample span or by 60 when every
            // line is a stat serial.
            float fltRange = 10f;
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                AxisDataCondition YAxis = m_lstSingleLineController[i].GetOriginDataCondition().m_YAxisDataCondition;

                //OnLine开头的数据集表示时实数据采?
                if (YAxis.m_strRunSerialNumber == "OnLineRunSerialNumber")
                {
                    // An online Y axis sets the span to its continuous sample count divided by its
                    // sample frequency, so 5000 samples at 1000 Hz give 5. Once that axis reports
                    // all data received, the span falls back to 10. fltRange is overwritten for
                    // each online line, so the last online line in list order decides it.
                    bChangePara = true;
                    int nPelsCount = YAxis.GetMaxContinueDataCount();
                    float fltSampleFreq = YAxis.m_fltSampleFreq;
                    fltRange = nPelsCount / fltSampleFreq;
                    if (YAxis.IsAllDataReceive())
                    {
                        fltRange = 10f;
                    }
                    else
                    {
                        bAllReceive = false;
                    }
                    // Cursor marks are cleared only on the online lines.
                    m_lstSingleLineController[i].GetCursor().ClearMark();
                }

                // bAllStat stays true only if every Y axis is a stat serial; an empty list also
                // leaves it true.
                if (!YAxis.IsStatSerial())
                {
                    bAllStat = false;
                }

                AxisDataCondition xAxis = m_lstSingleLineController[i].GetOriginDataCondition().m_XAxisDataCondition;
                // An online X axis also triggers the reset below, but it does not change the span.
                if (xAxis.m_strRunSerialNumber == "OnLineRunSerialNumber")
                {
                    bChangePara = true;
                }
            }

            // An all-stat chart overrides any span worked out above with 60.
            if (bAllStat)
            {
                fltRange = 60f;
            }

            // Without any online axis, nothing below runs: spans, notes and coordinate data stay
            // as they are.
            if (bChangePara)
            {
                for (int i = 0; i < m_lstSingleLineController.Count; i++)
                {
                    // Every line restarts at time 0; only continuous-sample lines also get a new
                    // span and a start position of 0.
                    OriginDataCondition origin = m_lstSingleLineController[i].GetOriginDataCondition();
                    origin.m_Position.ScreenStartTime = 0;

                    //实时采集数据获取的时间数据需要重新计算范?
                    if (origin.m_YAxisDataCondition.m_bContinueSample)
                    {
                        Condition condition = m_lstSingleLineController[i].GetCondition();
                        // Y data type 0 while some online data is still arriving takes the
                        // computed span directly, with no range check.
                        if (condition.m_YDataType == 0 && !bAllReceive)
                        {
                            origin.m_Position.ScreenTime = fltRange;
                        }
                        else
                        {
                            //计算时间范围
                            double dblScreenTime = origin.m_Position.ScreenTime;
                            if (bAllStat)
                            {
                                if (dblScreenTime < 5 || dblScreenTime > 7200)
                                {
                                    origin.m_Position.ScreenTime = fltRange;
                                }
                            }
                            else
                            {
                                if (dblScreenTime < 2 || dblScreenTime > 40)
                                {
                                    origin.m_Position.ScreenTime = fltRange;
                                }
                            }

                            // Pixel-based X calculation overrides the span after the range check:
                            // 1000 divided by the Y sample frequency, so 2000 Hz gives 0.5.
                            if (condition.m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_PELS)
                            {
                                origin.m_Position.ScreenTime = 1000f / origin.m_YAxisDataCondition.m_fltSampleFreq;
                            }
                        }
                        origin.m_Position.ScreenStartPos = 0;
                    }

                    //清除数据
                    m_lstSingleLineController[i].GetNoteList().Clear();
                    // The event lists are cleared only when the coordinate data, the pixel
                    // positions and both lists all exist; ResetData and the processor reset run
                    // either way.
                    if (m_lstSingleLineController[i].GetLineCoordData() != null
                        && m_lstSingleLineController[i].GetPelsPosition() != null
                        && m_lstSingleLineController[i].GetLineCoordData().m_lstEventInfo != null
                        && m_lstSingleLineController[i].GetPelsPosition().m_lstEventPos != null)
                    {
                        m_lstSingleLineController[i].GetLineCoordData().m_lstEventInfo.Clear();
                        m_lstSingleLineController[i].GetPelsPosition().m_lstEventPos.Clear();
                    }
                    m_lstSingleLineController[i].GetLineCoordData().ResetData();
                    m_lstSingleLineController[i].m_SampleDataProcessor.Reset(0);
                }

                //准备采样
                CheckConditionStatus();
                // CheckConditionStatus, called just above, may switch the layout to detached lines
                // without a shared X axis. Command 138 is sent only when the base chart's
                // process-update flag is set.
                if (m_bProcessUpdate)
                {
                    Command cmd = new Command(138);
                    ReceiveOperateID(cmd);
                }
            }

            // Reached on every non-test path, whether or not any line was reset.
            m_ManageLineControl.PrepareSample();
            m_bSampling = true;
            return true;
        }
        #endregion

        #region 检测是否有不符合的条?
        /// <summary>
        /// 检查每条线的状?
        /// </summary>
        /// <returns></returns>
        protected bool CheckConditionStatus()
        {
            //实时数据是否已全部接收
            bool bAllReceive = true;
            //是否全部为统计数据
            bool bAllStat = true;
            //是否存在统计数据
            bool bHaveStat = false;
            // Builds three flags over all lines: whether all online Y data has arrived, whether
            // every Y is a stat serial, and whether any Y is one.
            for (int index = 0; index < m_lstSingleLineController.Count; index++)
            {
                AxisDataCondition YAxis = m_lstSingleLineController[index].GetOriginDataCondition().m_YAxisDataCondition;

                //OnLine开头的数据集表示时实数据采?
                if (YAxis.m_strRunSerialNumber == "OnLineRunSerialNumber" && !YAxis.IsAllDataReceive())
                {
                    bAllReceive = false;
                }

                if (YAxis.IsStatSerial())
                {
                    bHaveStat = true;
                }
                else
                {
                    bAllStat = false;
                }
            }

            bool bRtn = false;
            // The method acts only on a mix: at least one stat line, at least one non-stat line,
            // and an online line still receiving data. For example, a stat line plus an online
            // line that is not yet complete goes on, while an all-stat chart or an empty list
            // returns false here.
            if (!bHaveStat || bAllStat || bAllReceive)
            {
                return bRtn;
            }

            // Forces detached lines and separate X coordinates. If both were already set that way,
            // false is returned and no command goes out.
            bool bChange = false;
            if (!m_MiddleData.m_bLineDetach)
            {
                m_MiddleData.m_bLineDetach = true;
                bChange = true;
            }
            if (m_MiddleData.m_bSameXCoord)
            {
                m_MiddleData.m_bSameXCoord = false;
                bChange = true;
            }
            if (!bChange)
            {
                return bRtn;
            }

            // Returns true only when a layout flag actually changed. Command 139 runs before the
            // stat lines get their 60 span below, so that command's handling still sees the old
            // spans.
            bRtn = true;
            Command cmd = new Command(139);
            ReceiveOperateID(cmd);

            //设置默认显示范围
            for (int index = 0; index < m_lstSingleLineController.Count; index++)
            {
                if (m_lstSingleLineController[index].GetOriginDataCondition().m_YAxisDataCondition.IsStatSerial())
                {
                    m_lstSingleLineController[index].GetOriginDataCondition().m_Position.ScreenTime = 60;
                }
            }

            return bRtn;
        }
        #endregion

        /// <summary>
        /// 关闭当前?
        /// </summary>
        public override void CloseChat()
        {
            // Each line is unregistered from the manager by its origin condition and then reset.
            // The list itself keeps its controllers.
            if (m_lstSingleLineController != null)
            {
                for (int index = 0; index < m_lstSingleLineController.Count; index++)
                {
                    m_ManageLineControl.UnRegisterSignal(m_lstSingleLineController[index].GetOriginDataCondition());
                    //清除所有的值
                    m_lstSingleLineController[index].Reset();
                }
            }

            // The export timer exists only if command 581 was ever handled.
            if (m_ExportStatInfoTimer != null)
            {
                m_ExportStatInfoTimer.Dispose();
            }
        }

        #region 绘TWO类型的形?
        /// <summary>
        /// All drawing goes to the workflow controller. Any exception is logged with message and
        /// stack trace and not rethrown, so a drawing failure does not reach the paint caller.
        /// </summary>
        public override void DrawAllLine(Graphics graph)
        {
            try
            {
                m_WorkFlowControl.Draw_Four(graph);
            }
            catch (Exception err)
            {
                ObdeVio.Utility.WriteLog(err.Message + "\r\n" + err.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }
        #endregion

        #region 与LAYOUT相关的操?

        /// <summary>
        /// 判断数据窗口中是否存在信号?
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        protected bool IsExistSourceSignal(Algorithm.Signal signal)
        {
            // Returns true if any line's Y or X axis matches the signal, and false for an empty
            // list.
            for (int index = 0; index < m_lstSingleLineController.Count; index++)
            {
                OriginDataCondition listSingleController = m_lstSingleLineController[index].GetOriginDataCondition();
                if (listSingleController.m_YAxisDataCondition.IsSameSignal(signal))
                {
                    return true;
                }
                if (listSingleController.m_XAxisDataCondition.IsSameSignal(signal))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region 处理鼠标加到键盘命令
        /// <summary>
        /// 左键按下事件触发
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            //处理光标?
            for (int index = 0; index < m_lstSingleLineController.Count; index++)
            {
                // Left-click passes, in this order: each line's general handler, the first active
                // line's cursor handler, every active line's cursor handler, each line's common
                // handler, and finally every line's cursor handler. The first true result ends the
                // search and returns true.
                OperateRespond Single = m_lstSingleLineController[index].GetOperateRespond();
                if (Single == null)
                {
                    continue;
                }

                if (Single.LButtonDown(point, pWnd))
                {
                    return true;
                }
            }

            //1.判断是否有单线被激活selectZoom
            for (int index = 0; index < m_lstSingleLineController.Count; index++)
            {
                // Only the first active line in list order is tried here; the loop ends after it
                // whatever the result.
                if (!m_lstSingleLineController[index].GetCondition().m_bActiveLine)
                {
                    continue;
                }
                OperateRespond OperateSingle = m_lstSingleLineController[index].GetOperateRespond();
                if (OperateSingle != null && OperateSingle.LButtonDown_CurosorDeal(point, pWnd))//游标时间的设置
                {
                    return true;
                }
                break;
            }

            //激活线的游标
            for (int index = 0; index < m_lstSingleLineController.Count; index++)
            {
                // This pass tries every line flagged active, in list order.
                if (!m_lstSingleLineController[index].GetCondition().m_bActiveLine)
                {
                    continue;
                }
                OperateRespond OperateSingle = m_lstSingleLineController[index].GetOperateRespond();
                if (OperateSingle == null)
                {
                    continue;
                }
                if (OperateSingle.LButtonDown_CurosorDeal(point, pWnd))
                {
                    return true;
                }
            }

            //光标的左键按?
            for (int index = 0; index < m_lstSingleLineController.Count; index++)
            {
                // Lines without a respond object or without a common handler are skipped.
                OperateRespond Single = m_lstSingleLineController[index].GetOperateRespond();
                if (Single == null)
                {
                    continue;
                }
                if (Single.m_CommonRespond == null)
                {
                    continue;
                }
                if (Single.m_CommonRespond.LButtonDown(point, pWnd))
                {
                    return true;
                }
            }

            for (int index = 0; index < m_lstSingleLineController.Count; index++)
            {
                // Last pass: every line's cursor handler, active or not.
                OperateRespond Single = m_lstSingleLineController[index].GetOperateRespond();
                if (Single != null && Single.LButtonDown_CurosorDeal(point, pWnd))
                {
                    return true;
                }
            }

            //光?
            return false;
        }

        /// <summary>
        /// 右键?
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool RButtonUp(Point point, IntPtr pWnd)//右键弹出快捷菜单，可以进行游标切换，和320/160切换,显示类型切换等操??
        {
            // Right-button release goes to each line in order, and the first handler that returns
            // true stops the loop.
            for (int index = 0; index < m_lstSingleLineController.Count; index++)
            {
                OperateRespond OperateSingle = m_lstSingleLineController[index].GetOperateRespond();
                if (OperateSingle == null)
                {
                    continue;
                }
                if (OperateSingle.RButtonUp(point, pWnd))//游标时间的设置
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// ?
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            // Same first-handler-wins order as RButtonUp.
            for (int index = 0; index < m_lstSingleLineController.Count; index++)
            {
                OperateRespond OperateSingle = m_lstSingleLineController[index].GetOperateRespond();
                if (OperateSingle == null)
                {
                    continue;
                }
                if (OperateSingle.RButtonDown(point, pWnd))//游标时间的设置
                {
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// ?
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            //1.判断是否有单线被激活
            for (int index = 0; index < m_lstSingleLineController.Count; index++)
            {
                // Double-click goes to each line in order until one handles it.
                BaseLineController SingleController = m_lstSingleLineController[index];
                OperateRespond OperateSingle = SingleController.GetOperateRespond();
                if (OperateSingle == null)
                {
                    continue;
                }
                if (OperateSingle.LButtonDblClk(point, pWnd))//游标时间的设置
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 光标鼠标移动
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            // Each line's own handler is tried first; only if none claims the move is it offered
            // to the common handlers.
            for (int index = 0; index < m_lstSingleLineController.Count; index++)
            {
                BaseLineController SingleController = m_lstSingleLineController[index];
                OperateRespond Single = SingleController.GetOperateRespond();
                if (Single == null)
                {
                    continue;
                }
                if (Single.MouseMove(point, pWnd))
                {
                    return true;
                }
            }

            for (int index = 0; index < m_lstSingleLineController.Count; index++)
            {
                OperateRespond Single = m_lstSingleLineController[index].GetOperateRespond();
                if (Single == null)
                {
                    continue;
                }
                if (Single.m_CommonRespond == null)
                {
                    continue;
                }
                if (Single.m_CommonRespond.MouseMove(point, pWnd))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ?
        /// </summary>
        /// <param name="detal"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            // The wheel is not handled here and always reports false.
            return false;
        }

        /// <summary>
        /// 光标鼠标弹起
        /// </summary>
        /// <param name="point"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            // Every line sees the release; nothing short-circuits, and the method always returns
            // true.
            for (int index = 0; index < m_lstSingleLineController.Count; index++)
            {
                BaseLineController SingleController = m_lstSingleLineController[index];
                OperateRespond Single = SingleController.GetOperateRespond();
                if (Single == null)
                {
                    continue;
                }
                Single.LButtonUp(point, pWnd);
            }

            return true;
        }

        /// <summary>
        /// ?
        /// </summary>
        /// <param name="key"></param>
        /// <param name="pWnd"></param>
        /// <returns></returns>
        public override bool KeyDown(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            // Every line's zoom editor receives the key unconditionally, and its result is
            // ignored; only the second pass can report the key handled.
            for (int index = 0; index < m_lstSingleLineController.Count; index++)
            {
                OperateRespond OperateSingle = m_lstSingleLineController[index].GetOperateRespond();
                if (OperateSingle == null)
                {
                    continue;
                }
                if (OperateSingle.m_ZoomEdit == null)
                {
                    continue;
                }

                // The editor's result is discarded, so the loop never stops early.
                OperateSingle.m_ZoomEdit.KeyDown(key, pWnd);
            }

            for (int index = 0; index < m_lstSingleLineController.Count; index++)
            {
                OperateRespond OperateSingle = m_lstSingleLineController[index].GetOperateRespond();
                if (OperateSingle == null)
                {
                    continue;
                }
                
                if (OperateSingle.KeyDown(key, pWnd))
                {
                    return true;
                }               
            }

            return false;
        }

        /// <summary>
        /// Same two passes as KeyDown: all zoom editors first, then the first line handler that
        /// returns true.
        /// </summary>
        public override bool KeyUp(System.Windows.Forms.Keys key, IntPtr pWnd)
        {
            foreach (BaseLineController SingleController in m_lstSingleLineController)
            {
                OperateRespond OperateSingle = SingleController.GetOperateRespond();
                if (OperateSingle == null)
                {
                    continue;
                }
                if (OperateSingle.m_ZoomEdit == null)
                {
                    continue;
                }

                OperateSingle.m_ZoomEdit.KeyUp(key, pWnd);
            }

            foreach (BaseLineController SingleController in m_lstSingleLineController)
            {
                OperateRespond OperateSingle = SingleController.GetOperateRespond();
                if (OperateSingle == null)
                {
                    continue;
                }

                if (OperateSingle.KeyUp(key, pWnd))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// 获取激活?
        /// </summary>
        /// <returns></returns>
        protected BaseLineController GetActiveLine()
        {
            // Returns the first controller flagged active in list order, or null when none is
            // active or the list is empty.
            foreach (BaseLineController controller in m_lstSingleLineController)
            {
                if (controller.GetCondition().m_bActiveLine)
                {
                    return controller;
                }
            }
            return null;
        }

        #region 参数修改
        /// <summary>
        /// Queries go straight to the query controller, which shares the line list and the middle
        /// data.
        /// </summary>
        public override bool Query(QueryCommand querycmd)
        {
            return m_QueryController.Query(querycmd);
        }
        #endregion

        #region 坐标的设?
        /// <summary>
        /// 保存坐标方式
        /// </summary>
        /// <param name="node"></param>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            // The layout writes its settings into the given XML element.
            m_LayOut.GetLayOutXML(node, replaceInfo, bSaveData, bWordSave);
        }

        /// <summary>
        /// 读取坐标信息
        /// </summary>
        /// <param name="node"></param>
        /// <param name="findsignal"></param>
        /// <param name="query"></param>
        public override void LoadLayOut(XmlNode node, Algorithm.IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            // The layout reads its settings from the node; the signal finder and info query are
            // passed through unchanged.
            m_LayOut.SetLayOutXML(node, findsignal, query);
        }
        #endregion

        #region 测录数据写到WORD文件中
        /// <summary>
        /// Writes the data of the live line list to the given path.
        /// </summary>
        public override bool SaveWordData(string strPath)
        {
            return LayOutDataForWord.SaveDataToFile(strPath, m_lstSingleLineController);
        }

        /// <summary>
        /// Command 139 runs after loading whether or not the load succeeded; the return value is
        /// the load result.
        /// </summary>
        public override bool LoadWordData(string strPath)
        {
            bool bRtn = LayOutDataForWord.LoadDataFromFile(strPath, m_lstSingleLineController);
            Command cmd = new Command(139);
            ReceiveOperateID(cmd);

            return bRtn;
        }
        #endregion
                
        #region 同步坐标图的各个操?
        /// <summary>
        /// Applies a command from another synced view. The sync flag is cleared first so
        /// ReceiveOperateID does not echo the command back to other views. ReceiveOperateID sets
        /// the flag again when it finishes normally or finds the command unhandled.
        /// </summary>
        public override void SyncReceiveOperateID(Command cmd)
        {
            m_bSendSyncView = false;

            switch (cmd.m_OperateID)
            {
                // Only these IDs are applied from another view; any other ID is ignored.
                case 100:
                case 101:
                case 102:
                case 103:
                case 104:
                case 105:
                case 106:
                case 107:
                case 109:
                case 111:
                case 116:
                case 117:
                case 118:
                case 127:
                case 128:
                case 129:
                case 130:
                case 131:
                case 132:
                case 133:
                case 134:
                case 135:
                case 136:
                case 137:
                case 141:
                case 142:
                case 143:
                case 187:
                case 188:
                case 577:
                case 578:
                case 582:
                case 583:
                case 584:
                    ReceiveOperateID(cmd);
                    break;

                case 114:
                case 115:
                    // 114 and 115 are applied only when this is not an analysis chat.
                    if (!m_isAnalysisChat)
                    {
                        ReceiveOperateID(cmd);
                    }
                    break;
            }
        }
        #endregion

        #region 消息的流?
        public override bool ReceiveOperateID(Command cmd)
        {
            bool bRtn = false;
            try
            {
                // ID 8 only focuses the parent control and returns true at once: no sync, no
                // handler call, no redraw.
                if (cmd.m_OperateID == 8)
                {
                    if (m_Parent != null)
                    {
                        m_Parent.Focus();
                    }
                    return true;
                }

                //备份游标位置
                switch (cmd.m_OperateID)
                {
                    // For these IDs the cursor position is backed up before any handling.
                    case 114:
                    case 115:
                    case 118:
                    case 119:
                    case 124:
                    case 187:
                    case 188:
                    case 191:
                    case 192:
                    case 193:
                    case 194:
                    case 195:
                        m_WorkFlowControl.BackupCursorPos();
                        break;
                }

                // Set only for the cursor-related group below, and passed to the final pixel
                // calculation.
                bool bCalPelsData = false;

                //同步到其他视图
                if (EventSendSyncViewOperate != null && m_bSendSyncView)
                {
                    // The sync event fires before local handling, so other views get the command
                    // even if neither handler here accepts it.
                    EventSendSyncViewOperate(cmd, this);
                }

                // The manager tries first and the command handler second. If neither accepts the
                // command, the sync flag is restored and false is returned, with no create-module
                // call and no redraw.
                bool bDeal = m_ManageLineControl.DealOperate(cmd);
                if (!bDeal)
                {
                    bDeal = m_DealCommand.DealOperate(cmd);
                }
                if (!bDeal)
                {
                    m_bSendSyncView = true;
                    return false;
                }

                // The create module hears every handled command; it must have been set through
                // SetCreateModule beforehand.
                m_CreateModule.ReceiveOperate(cmd);

                switch (cmd.m_OperateID)
                {
                    case 0:
                        // A Rectangle parameter becomes the client area for the workflow, the
                        // manager and the query controller; any other parameter type is ignored.
                        if (cmd.m_wParam is Rectangle)
                        {
                            Rectangle rect = (Rectangle)cmd.m_wParam;
                            m_WorkFlowControl.SetClientRect(ref rect);
                            m_ManageLineControl.m_ClientRect = rect;
                            m_QueryController.SetClientRect(ref rect);
                        }
                        break;

                    case 3:
                    case 9:
                        // After objects are created and offsets harmonized, coordinate data is
                        // recomputed only for the last line in the list, and skipped when the list
                        // is empty.
                        m_CreateModule.CreateAssociateObject(cmd);
                        //调整所有线的具体偏移量，使相对位置正确
                        m_WorkFlowControl.HarmonizeLineMoveOffset();
                        if (m_lstSingleLineController.Count != 0)
                        {
                            m_WorkFlowControl.GetCoordDataBegin_First(m_lstSingleLineController[m_lstSingleLineController.Count - 1]);
                        }
                        break;

                    case 4:
                    case 113:
                    case 169:
                        // Besides creation and offset harmonizing, this group checks scale data
                        // with no target, raises the active-line change and recomputes max/min.
                        m_CreateModule.CreateAssociateObject(cmd);
                        m_WorkFlowControl.HarmonizeLineMoveOffset();
                        m_WorkFlowControl.CheckScaleData(null);
                        FireActiveLineChanage();
                        //计算最大最小值
                        m_WorkFlowControl.GetCoordMaxMin_Second();
                        break;

                    case 5:
                        // Coordinate data is recomputed when some line holds block data, or under
                        // the XY manager when neither range selection nor load-all is set;
                        // otherwise nothing is recomputed.
                        if (m_WorkFlowControl.IsExistBlockDataLine())
                        {
                            m_WorkFlowControl.GetCoordDataBegin_First();
                        }
                        else if (m_ManageLineControl is XY_ManageMoreLineController
                            && !m_MiddleData.m_bXYSelRangeData
                            && !m_MiddleData.m_bXYLoadAllData)
                        {
                            m_WorkFlowControl.GetCoordDataBegin_First();
                        }
                        break;

                    case 7:
                    case 100:
                    case 101:
                    case 103:
                    case 104:
                    case 105:
                    case 106:
                    case 139:
                    case 141:
                    case 149:
                    case 150:
                    case 153:
                    case 160:
                    case 170:
                    case 182:
                    case 360:
                    case 580:
                    case 584:
                        // Full rebuild: create objects, harmonize offsets, recompute all
                        // coordinate data.
                        m_CreateModule.CreateAssociateObject(cmd);
                        m_WorkFlowControl.HarmonizeLineMoveOffset();
                        m_WorkFlowControl.GetCoordDataBegin_First();
                        break;

                    case 108:
                        // Active-line change plus max/min, with no coordinate rebuild.
                        FireActiveLineChanage();
                        m_WorkFlowControl.GetCoordMaxMin_Second();
                        break;

                    case 109:
                    case 111:
                    case 112:
                    case 116:
                    case 117:
                    case 137:
                    case 140:
                    case 177:
                    case 183:
                    case 575:
                    case 576:
                        // Only max/min is recomputed.
                        m_WorkFlowControl.GetCoordMaxMin_Second();
                        break;

                    case 114:
                    case 115:
                    case 118:
                    case 119:
                    case 124:
                    case 181:
                    case 187:
                    case 188:
                    case 190:
                    case 585:
                        // Cursor-related commands set the flag, so the pixel calculation below
                        // receives true, and also recompute all coordinate data.
                        bCalPelsData = true;
                        m_WorkFlowControl.GetCoordDataBegin_First();
                        break;

                    case 125:
                    case 138:
                    case 147:
                    case 151:
                    case 152:
                    case 154:
                    case 157:
                    case 158:
                    case 161:
                    case 164:
                    case 179:
                    case 189:
                    case 191:
                    case 502:
                    case 558:
                    case 567:
                    case 588:
                        // Coordinate data is recomputed with no object creation.
                        m_WorkFlowControl.GetCoordDataBegin_First();
                        break;

                    case 126:
                        // Min/max objects are created before coordinate data is recomputed.
                        m_CreateModule.CreateCalCoordMinMax();
                        m_WorkFlowControl.GetCoordDataBegin_First();
                        break;

                    case 127:
                        // Only the peak list is recomputed.
                        m_WorkFlowControl.GetPeakList_Second();
                        break;

                    case 128:
                        // The peak count is updated before the list is rebuilt, so the list uses
                        // the new count.
                        m_WorkFlowControl.SetPeakListCount_Second();
                        m_WorkFlowControl.GetPeakList_Second();
                        break;

                    case 129:
                        // Only the statistics are recomputed.
                        m_WorkFlowControl.GetStatInfo_Second();
                        break;

                    case 167:
                        // The parameter, when present, is cast to bool and stored. The method then
                        // returns at once and skips harmonizing, pixel calculation and refresh.
                        if (cmd.m_wParam != null)
                        {
                            m_MiddleData.m_bHaveZoomInOutBtn = (bool)cmd.m_wParam;
                        }
                        return true;

                    case 178:
                        // Accepted and returned at once; nothing after the handlers runs.
                        return true;

                    case 180:
                        {
                            // The parameter is read as a list of added lines, and one line from
                            // the end of the controller list is recomputed per entry. For example,
                            // 2 added lines in a list of 5 recompute indices 4 and 3; indices
                            // below 0 are skipped.
                            m_CreateModule.CreateAssociateObject(cmd);
                            m_WorkFlowControl.HarmonizeLineMoveOffset();
                            //新添加的线从最后开始计算
                            List<AddLineInfo> lstAddLine = cmd.m_wParam as List<AddLineInfo>;
                            for (int index = 0; index < lstAddLine.Count; index++)
                            {
                                int nLine = m_lstSingleLineController.Count - 1 - index;
                                if (nLine >= 0)
                                {
                                    m_WorkFlowControl.GetCoordDataBegin_First(m_lstSingleLineController[nLine]);
                                }
                            }
                        }
                        break;

                    case 577:
                        // Only the Fz list is recomputed.
                        m_WorkFlowControl.GetFzList_Second();
                        break;

                    case 578:
                        // The Fz setting is applied before the list is rebuilt.
                        m_WorkFlowControl.SetFz_Second();
                        m_WorkFlowControl.GetFzList_Second();
                        break;

                    case 581:
                        // The export timer is created on the first 581 with the live line list and
                        // this chart. It is then started after fresh statistics, or stopped,
                        // according to the middle-data export flag.
                        if (m_ExportStatInfoTimer == null)
                        {
                            m_ExportStatInfoTimer = new ExportStatInfoTimer(m_lstSingleLineController, this);
                        }
                        if (m_MiddleData.m_bExportStatInfo)
                        {
                            m_WorkFlowControl.GetStatInfo_Second();
                            m_ExportStatInfoTimer.StartTimer();
                        }
                        else
                        {
                            m_ExportStatInfoTimer.StopTimer();
                        }
                        break;

                    case 582:
                        // Only the valley list is recomputed.
                        m_WorkFlowControl.GetValleyList_Second();
                        break;

                    case 583:
                        // The valley count is updated before the list is rebuilt.
                        m_WorkFlowControl.SetValleyListCount_Second();
                        m_WorkFlowControl.GetValleyList_Second();
                        break;
                }

                // Runs for every handled command that did not return early above.
                m_WorkFlowControl.HarmonizeAllLine();

                //是否重新计算显示数据
                bool bCalPels = true;
                // 107 skips the pixel recalculation. The cursor group instead recomputes only
                // cursor pixel data, and first refreshes statistics, peaks and valleys when the
                // active line uses a double cursor.
                switch (cmd.m_OperateID)
                {
                    case 107:
                        bCalPels = false;
                        break;

                    case 130:
                    case 131:
                    case 132:
                    case 133:
                    case 134:
                    case 135:
                    case 136:
                    case 155:
                    case 171:
                    case 175:
                    case 176:
                        {
                            //当前激活控制器负责游标统计
                            BaseLineController pController = GetActiveLine();
                            if (pController != null && pController.GetCursor().GetCursorType() == CURSOR_TYPE.CURSOR_TYPE_DOUBLE)
                            {
                                m_WorkFlowControl.GetStatInfo_Second();
                                m_WorkFlowControl.GetPeakList_Second();
                                m_WorkFlowControl.GetValleyList_Second();
                            }
                            //计算游标的数据
                            m_WorkFlowControl.CalCursorPelsData_Third();
                            bCalPels = false;
                        }
                        break;
                }

                if (bCalPels)
                {
                    m_WorkFlowControl.CalPelsData_Third(bCalPelsData);
                }

                // Cursor position listeners are notified only after all recalculation for 119 is
                // done.
                if (cmd.m_OperateID == 119)
                {
                    FireCursorPosChange();
                }

                // The window is redrawn before the sync flag is restored and true is returned.
                ChatRefresh();
                m_bSendSyncView = true;
                bRtn = true;
            }
            catch (Exception err)
            {
                // Any exception in handling is logged with message and stack trace and turned into
                // a false return.
                ObdeVio.Utility.WriteLog(err.Message + "\r\n" + err.StackTrace, ObdeVio.Utility.LogLevel.Error);
                bRtn = false;
            }

            return bRtn;
        }
        #endregion
             
        #region 刷新图形
        /// <summary>
        /// 局部刷新控件
        /// </summary>
        protected virtual void ChatRefresh()
        {
            //获取所在的窗?
            UserControl panel = Control.FromHandle(m_hWnd) as UserControl;
            // The host must be a UserControl; any other control type is left unpainted. Refresh
            // paints at once, and a call from another thread is marshalled through Invoke, which
            // blocks until the paint finishes.
            if (panel != null)
            {
                if (panel.InvokeRequired)
                {
                    panel.Invoke((Action)delegate { panel.Refresh(); });
                }
                else
                {
                    panel.Refresh();
                }
            }
        }
        #endregion

        #region 重置颜色样式ReSetStyleParam


        public override void ReSetStyleParam()
        {
            // Reapplies the base chart's current style to each controller and then recolours every
            // line. Unlike SetStyleParam, it does not touch the manager, the layout or the
            // background drawer. Pixel data is then recomputed with false, listeners are told, and
            // the window is redrawn.
            base.ReSetStyleParam();

            foreach (var Controller in m_lstSingleLineController)
            {
                Controller.SetStyle(m_CurrentStyle);                   
            }

            for (int index = 0; index < m_lstSingleLineController.Count; index++)
            {
                m_lstSingleLineController[index].ResetLineColor();
            }

            m_WorkFlowControl.CalPelsData_Third(false);
            FireProjectWindowChangeStyle(m_CurrentStyle);
            ChatRefresh();
        }
        #endregion
    }
}
