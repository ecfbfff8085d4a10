/*
 * A multi-line chart that refreshes its lines on request. RefreshChat runs Process only while the
 * refresh flag is set, and Process sends DHRefresh to the parent control's UI thread. DHRefresh
 * asks each line controller's sample-data processor what work is needed and keeps the strongest
 * result. In linked mode it recomputes all lines together through the shared workflow controller;
 * in detached mode each line recomputes on its own. m_RefreshEvent is reset before the work and
 * set again on every exit from DHRefresh, including the empty-list, template-match and exception
 * paths.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObdeVio;

namespace Display
{
    /// <summary>
    /// 多线图
    /// </summary>
    public class CommonChat : BaseChat
    {
        private DateTime m_ProcessTime;                 //处理时间
        private DateTime m_NeedProcessTime;             //需要处理时间

        /// <summary>
        /// Every instance gets the standard multi-line query, command, line-management and layout
        /// objects at construction.
        /// </summary>
        public CommonChat()
        {
            CommonInit();
        }

        /// <summary>
        /// 多线图的查询、命令、线管理与布局(构造时设置；派生图如159记录仪可再设为初始状态)
        /// </summary>
        protected void CommonInit()
        {
            // Builds fresh collaborators and hands them to the base InitChat, so calling this
            // again replaces the current ones.
            InitChat(new QueryController(), new DealCommand(), new SerialManageMoreLineController(), new CommonLayOut());
        }

        /// <summary>
        /// 设置缩放调节因子
        /// </summary>
        /// <param name="dbCoief"></param>
        public override void SetAutoScaleCoief(double dbCoief)
        {
            // Only stores the coefficient in the shared middle data; nothing is recomputed here.
            m_MiddleData.m_dbAutoScaleCoief = dbCoief;
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public override void RefreshChat()
        {
            // The flag is cleared whether or not Process ran its work, so a request is used up
            // even when the parent is missing, disposed or the chart is deleted.
            if (m_bRefresChat)
                Process();

            m_bRefresChat = false;
        }

        /// <summary>
        /// 处理数据
        /// </summary>
        protected bool Process()
        {
            // These guards return false before the refresh event is reset, so any waiter keeps the
            // event's previous state.
            if (m_Parent == null)
                return false;
            if (m_Parent.IsDisposed)
                return false;
            if (m_bDelete)
                return false;

            // Reset before the work starts, so anyone waiting on the event blocks until DHRefresh
            // sets it again.
            if (m_RefreshEvent != null)
                m_RefreshEvent.Reset();

            // From a worker thread the refresh is only queued with BeginInvoke and true comes back
            // at once. A caller that needs the finished result must wait on m_RefreshEvent.
            if (m_Parent.InvokeRequired)
            {
                //非UI线程，UI刷新需要通过该方式处理
                m_Parent.BeginInvoke(new MethodInvoker(delegate { DHRefresh(); }));
                return true;
            }

            // Already on the UI thread, so the refresh runs synchronously before returning.
            DHRefresh();
            return true;
        }

        #region 处理数据调用

        /// <summary>
        /// 获得数据刷新
        /// </summary>
        protected void DHRefresh()
        {
            // With no lines there is nothing to process, but waiters are still released.
            if (m_lstSingleLineController.Count == 0)
            {
                if (m_RefreshEvent != null)
                    m_RefreshEvent.Set();
                return;
            }

            try
            {
                //#1 填充当前进程状态集合
                List<RSD_PROCESS> lstProcess = new List<RSD_PROCESS>();
                // One slot per controller in list order, so lstProcess[i] always describes
                // m_lstSingleLineController[i].
                foreach (BaseLineController controller in m_lstSingleLineController)
                    lstProcess.Add(RSD_PROCESS.NONE_PROCESS);

                //#2 循环中获得非单纯重绘的进程类型
                RSD_PROCESS MaxProcess = RSD_PROCESS.NONE_PROCESS;
                RSD_PROCESS tempPro = RSD_PROCESS.NONE_PROCESS;
                BaseLineController lineCtrl = null;
                int ntempProIndex = 0;//临时进程类型索引
                int nIndex = 0;
                // Non-active lines are processed in list order. The active line's slot index is
                // remembered and its processor runs after the loop, so it is handled after the
                // other lines.
                foreach (BaseLineController ctrl in m_lstSingleLineController)
                {
                    if (ctrl.GetCondition().m_bActiveLine)//当前活动线最后处理
                    {
                        lineCtrl = ctrl;
                        ntempProIndex = nIndex;
                        nIndex++;
                        continue;
                    }
                    tempPro = ctrl.m_SampleDataProcessor.ProcessSampleData();
                    lstProcess[nIndex] = tempPro;
                    // The comparison uses the enum's underlying values, so MaxProcess ends up as
                    // the highest-valued process type reported by any line.
                    if (MaxProcess < tempPro)
                        MaxProcess = tempPro;
                    nIndex++;
                }

                if (lineCtrl != null)
                {
                    tempPro = lineCtrl.m_SampleDataProcessor.ProcessSampleData();
                    lstProcess[ntempProIndex] = tempPro;
                    if (MaxProcess < tempPro)
                        MaxProcess = tempPro;
                }

                //#3 检测模板，查找模板匹配结果
                bool bFined = CheckConditionStatus();
                if (bFined == true)
                {
                    if (m_RefreshEvent != null)
                        m_RefreshEvent.Set(); //同时触发重绘
                    return ;
                }

                //#4 处理波形
                if ((m_MiddleData.m_bLineDetach) == false)
                {//联动
                    switch (MaxProcess)
                    {
                        case RSD_PROCESS.CROSS_SCREEN_PRC:
                            #region 跨屏处理
                            //#1 横坐标定位一致处理
                            bool bFind = false;
                            double dbScl = 0.0, dbXwidth = 0.0;
                            // The first line whose m_YDataType is 2 supplies the screen start time
                            // and width. These are copied to every line so all lines share one
                            // horizontal window before the reference line is chosen.
                            for (int i = 0; i < m_lstSingleLineController.Count; i++ )
                            {
                                if (m_lstSingleLineController[i].GetCondition().m_YDataType == 2)
                                {
                                    dbScl = m_lstSingleLineController[i].GetOriginDataCondition().m_Position.ScreenStartTime;
                                    dbXwidth = m_lstSingleLineController[i].GetOriginDataCondition().m_Position.ScreenTime;
                                    bFind = true;
                                    break;
                                }
                            }
                            if (bFind == true)
                            {
                                for (int i = 0; i < m_lstSingleLineController.Count; i++)
                                {
                                    m_lstSingleLineController[i].GetOriginDataCondition().m_Position.ScreenStartTime = dbScl;
                                    m_lstSingleLineController[i].GetOriginDataCondition().m_Position.ScreenTime = dbXwidth;
                                }
                            }

                            //#2 确定从哪图刷新
                            bool bFindStart = false;
                            double dbScreenStartTime = m_lstSingleLineController[0].GetOriginDataCondition().m_Position.ScreenStartTime;
                            double dbScreenTime = m_lstSingleLineController[0].GetOriginDataCondition().m_Position.ScreenTime;
                            double dbSampleFreq = m_lstSingleLineController[0].GetOriginDataCondition().m_YAxisDataCondition.m_fltSampleFreq;
                            // The first line that reported a cross-screen change becomes the
                            // reference. A later one replaces it only when its sample frequency is
                            // strictly higher. For example, with frequencies 100, 500 and 500 the
                            // second line wins, because the third is equal rather than higher.
                            for (int i = 0; i < lstProcess.Count; i++)
                            {
                                if (lstProcess[i] == RSD_PROCESS.CROSS_SCREEN_PRC)
                                {
                                    if (bFindStart == false)
                                    {//第一个需要重绘图
                                        bFindStart = true;
                                        dbScreenStartTime = m_lstSingleLineController[i].GetOriginDataCondition().m_Position.ScreenStartTime;
                                        dbScreenTime = m_lstSingleLineController[i].GetOriginDataCondition().m_Position.ScreenTime;
                                        dbSampleFreq = m_lstSingleLineController[i].GetOriginDataCondition().m_YAxisDataCondition.m_fltSampleFreq;
                                    }
                                    else
                                    {
                                        if (dbSampleFreq < m_lstSingleLineController[i].GetOriginDataCondition().m_YAxisDataCondition.m_fltSampleFreq)
                                        {//选择最高采样率的图作为基准图
                                            dbScreenStartTime = m_lstSingleLineController[i].GetOriginDataCondition().m_Position.ScreenStartTime;
                                            dbScreenTime = m_lstSingleLineController[i].GetOriginDataCondition().m_Position.ScreenTime;
                                            dbSampleFreq = m_lstSingleLineController[i].GetOriginDataCondition().m_YAxisDataCondition.m_fltSampleFreq;
                                        }
                                    }
                                }
                            }

                            //#3 重新处理
                            if (bFindStart == true)
                            {//找到基准图
                                // Every line takes the reference window. Cursors are reset for
                                // every line except those with m_YDataType 1. Then the three
                                // workflow steps run in order: coordinate data start, harmonizing
                                // the lines, then pixel data.
                                for (int i = 0; i < m_lstSingleLineController.Count; i++)
                                {
                                    m_lstSingleLineController[i].GetOriginDataCondition().m_Position.ScreenStartTime = dbScreenStartTime;
                                    m_lstSingleLineController[i].GetOriginDataCondition().m_Position.ScreenTime = dbScreenTime;
                                    if ((m_lstSingleLineController[i].GetCondition().m_YDataType != 1))
                                        m_lstSingleLineController[i].GetCursor().ResetCursorPos();
                                }
                                m_WorkFlowControl.GetCoordDataBegin_First();
                                m_WorkFlowControl.HarmonizeAllLine();
                                m_WorkFlowControl.CalPelsData_Third(false);
                            }
                            else
                            {//没有找到基准图，特殊处理
                                for (int i = 0; i < lstProcess.Count; i++)
                                {
                                    if (lstProcess[i] == RSD_PROCESS.CROSS_SCREEN_PRC)
                                    {
                                        lineCtrl = m_lstSingleLineController[i];
                                        double dbXl = lineCtrl.GetOriginDataCondition().m_Position.ScreenStartTime;
                                        double dbXr = lineCtrl.GetOriginDataCondition().m_Position.ScreenTime;
                                        for (int j = 0; j < m_lstSingleLineController.Count; j++)
                                        {
                                            m_lstSingleLineController[j].GetOriginDataCondition().m_Position.ScreenStartTime = dbXl;
                                            m_lstSingleLineController[j].GetOriginDataCondition().m_Position.ScreenTime = dbXr;
                                            if ((m_lstSingleLineController[j].GetCondition().m_YDataType != 1))
                                                m_lstSingleLineController[j].GetCursor().ResetCursorPos();
                                        }
                                        m_WorkFlowControl.GetCoordDataBegin_First();
                                        m_WorkFlowControl.HarmonizeAllLine();
                                        m_WorkFlowControl.CalPelsData_Third(false);
                                        break;
                                    }
                                }
                            }
                            #endregion
                            break;
                        case RSD_PROCESS.PELS_PROCESS:
                            // The window is unchanged, but coordinates and pixels are rebuilt for
                            // all lines with the same three-step sequence.
                            m_WorkFlowControl.GetCoordDataBegin_First();
                            m_WorkFlowControl.HarmonizeAllLine();
                            m_WorkFlowControl.CalPelsData_Third(false);
                            break;
                        case RSD_PROCESS.CURSOR_PPROCESS:
                            // Only cursor pixel data is recalculated; line coordinates and
                            // waveform pixels are left as they are.
                            m_WorkFlowControl.CalCursorPelsData_Third(); 
                            break;
                        case RSD_PROCESS.REFRESH_PROCESS:
                        default:
                            break;
                    }

                    // Event marks are recalculated for every line whatever process type won,
                    // including refresh-only passes.
                    foreach(BaseLineController ctrl in m_lstSingleLineController)
                       ctrl.CalEventMark();

                    bool bRes = m_WorkFlowControl.CalComposePressInfo();
                    // Associated controls are refreshed when the winning process value is above
                    // zero or the compose-info calculation returns true.
                    if (((int)MaxProcess>0) || bRes)
                        ChatAssicateControlRefresh();
                }//if ((m_MiddleData.m_bLineDetach) == false)
                else
                {//偏移
                    // In detached mode each line follows its own recorded process type. MaxProcess
                    // only decides whether associated controls are refreshed.
                    for (int i=0;i<lstProcess.Count;i++)
                    {
                        lineCtrl = m_lstSingleLineController[i];
                        switch (lstProcess[i])
                        {
                            // A cross-screen change and a pixel change run the same per-line
                            // steps: coordinate data start, previous pixel data, cursor pixels,
                            // then pixel data.
                            case RSD_PROCESS.CROSS_SCREEN_PRC:
                                lineCtrl.GetCoordDataBegin_First();
                                lineCtrl.CalPrePeslData_Third();
                                lineCtrl.CalCursorPelsData();
                                lineCtrl.CalPelsData_Third();
                                break;
                            case RSD_PROCESS.PELS_PROCESS:
                                lineCtrl.GetCoordDataBegin_First();
                                lineCtrl.CalPrePeslData_Third();
                                lineCtrl.CalCursorPelsData();
                                lineCtrl.CalPelsData_Third();
                                break;
                            case RSD_PROCESS.CURSOR_PPROCESS:
                                // The cursor case skips the coordinate step and recomputes the
                                // cursor value from the line's pixel data offer.
                                lineCtrl.CalPrePeslData_Third();
                                lineCtrl.CalCursorPelsData();
                                lineCtrl.GetPelsDataOffer().CalculateCursorValue();
                                break;
                            case RSD_PROCESS.REFRESH_PROCESS:
                            default:
                                break;
                        }
                        // Event marks are recalculated for each line even when its process type
                        // needed no other work.
                        lineCtrl.CalEventMark();
                    }

                    bool bRes = m_WorkFlowControl.CalComposePressInfo();
                    if (((int)MaxProcess > 0) || bRes)
                        ChatAssicateControlRefresh();
                }

                // Set after successful processing so waiters can redraw with the new data.
                if (m_RefreshEvent != null)
                    m_RefreshEvent.Set(); //同时触发重绘
            }
            catch (Exception e)
            {
                // The exception is logged with its stack trace and then swallowed. The event is
                // still set so waiting threads are not left blocked.
                ObdeVio.Utility.WriteLog(e.Message + e.StackTrace, ObdeVio.Utility.LogLevel.Error);
                if (m_RefreshEvent != null)
                    m_RefreshEvent.Set(); //同时触发重绘
            }
        }

        #endregion
    }
}
