/*
 * Shows a hover tooltip on a chart control as the mouse moves over it. The constructor creates an
 * inactive ToolTip on the control's UI thread, and the setters supply the condition, graph area
 * and pixel positions that each mouse move reads. MouseMove uses the static MiddleData.m_bVATest
 * flag to pick one of two paths. One path matches the mouse X against event-mark pixels and lists
 * that mark's events. The other hit-tests fixed button rectangles and shows a localized label. All
 * tooltip changes run on the control's thread, through Invoke when called from another thread.
 */
using System;
using System.Windows.Forms;
using Display;

namespace Display
{
    public class ShowEventMarkInfoRespond : IRespond
    {
        //提示窗口
        private ToolTip m_tooltip;

        //代理线程
        private Control m_ParentPanel;

        // 外部传入的变量
        private Condition m_Condition;
        /// <summary>
        /// Public and not set by any setter here; the mouse paths read m_bLineDetach and m_nXYChart
        /// from it.
        /// </summary>
        public MiddleData m_MiddleData;
        private SingleLineArea m_LineArea;
        private PelsPosition m_PelsPosition;

        #region 设置条件
        /// <summary>
        /// 设置条件
        /// </summary>
        /// <param name="condition">条件</param>
        public void SetCondition(Condition condition)
        {
            // Read on every ordinary mouse move for m_bShowEventMark and m_bActiveLine.
            m_Condition = condition;
        }

        /// <summary>
        /// 设置分析框
        /// </summary>
        public void SetSingleLineArea(SingleLineArea linearea)
        {
            // Supplies the top and bottom pixel bounds that limit where event tooltips appear.
            m_LineArea = linearea;
        }

        /// <summary>
        /// 设置坐标
        /// </summary>
        public void SetPelsPosition(PelsPosition pelsposition)
        {
            // Holds the event-mark pixel list and the origins and sizes of the button rectangles
            // that both mouse paths test against.
            m_PelsPosition = pelsposition;
        }
        #endregion


        #region 析构
        /// <summary>
        /// 析构
        /// </summary>
        public override void Dispose()
        {
            // RemoveAll detaches the text from the control before the tooltip is disposed;
            // clearing the field turns later Active and ShowText calls into no-ops.
            if (null != m_tooltip)
            {
                m_tooltip.RemoveAll();
                m_tooltip.Dispose();
            }
            m_tooltip = null;
        }
        #endregion

        #region 构造函数
        public ShowEventMarkInfoRespond(Control control)
        {
            MethodInvoker methodInvoker = null;
            if (null == control)
            {
                return;
            }
            m_ParentPanel = control;

            // Off the UI thread, BeginInvoke queues the creation and returns without waiting, so
            // m_tooltip can still be null when the first mouse move arrives; the null checks in
            // Active and ShowText cover that gap.
            if (true == m_ParentPanel.InvokeRequired)
            {
                if (null == methodInvoker)
                {
                    methodInvoker = new MethodInvoker(() =>
                    {
                        CreateToolTip();
                    });
                }

                IAsyncResult result = m_ParentPanel.BeginInvoke(methodInvoker);
            }
            else
            {
                CreateToolTip();
            }
        }

        #region 创建提示窗口
        /// <summary>
        /// 创建提示窗口
        /// </summary>
        private void CreateToolTip()
        {
            m_tooltip = new ToolTip();
            m_tooltip.SetToolTip(m_ParentPanel, ObdeVio.MultiLanguage.GetText(2008));
            // Created inactive so that nothing pops up until a mouse move decides there is
            // something to show.
            m_tooltip.Active = false;
        }


        #region 激活窗口
        /// <summary>
        /// 激活窗口
        /// </summary>
        /// <param name="bActive">提示框是否激活</param>
        private void Active(bool bActive)
        {
            if (null == m_tooltip)
            {
                return;
            }

            MethodInvoker methodInvoker = null;
            if (true == m_ParentPanel.InvokeRequired)
            {
                if (null == methodInvoker)
                {
                    methodInvoker = new MethodInvoker(() =>
                    {
                        m_tooltip.Active = bActive;
                    });
                }
                // Invoke waits for the UI thread, so the active state is set before this returns
                // and stays ordered after the ShowText call that precedes it.
                object syncResult = m_ParentPanel.Invoke(methodInvoker);
            }
            else
            {
                m_tooltip.Active = bActive;
            }
        }
        #endregion

        #region 显示文本
        /// <summary>
        /// 显示文本
        /// </summary>
        /// <param name="strText">提示框文本</param>
        private void ShowText(string strText)
        {
            if (null == m_tooltip)
            {
                return;
            }
            MethodInvoker methodInvoker = null;
            if (true == m_ParentPanel.InvokeRequired)
            {
                if (null == methodInvoker)
                {
                    methodInvoker = new MethodInvoker(() =>
                    {
                        m_tooltip.SetToolTip(m_ParentPanel, strText);
                    });
                }
                // Synchronous like Active, so the new text is in place before the caller activates
                // the tooltip.
                object syncResult = m_ParentPanel.Invoke(methodInvoker);
            }
            else
            {
                m_tooltip.SetToolTip(m_ParentPanel, strText);
            }
        }
        #endregion





        #endregion



        #endregion

        #region 鼠标移动
        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="point">坐标</param>
        /// <param name="pWnd">消息</param>
        /// <returns>是否性能响应</returns>
        public override bool MouseMove(System.Drawing.Point point, IntPtr pWnd)
        {
            // The flag is static, so it selects the path for every instance at once.
            if (true == MiddleData.m_bVATest)
            {
                return DealVATestMouseMove(point, pWnd);
            }

            return DealCommonMouseMove(point, pWnd);
        }


        #region 本体算法鼠标移动
        /// <summary>
        /// Returns false without touching the tooltip when there are no event positions, event
        /// marks are hidden, or the line is neither detached nor active; once the mouse is inside
        /// the graph band it always returns true.
        /// </summary>
        private bool DealCommonMouseMove(System.Drawing.Point point, IntPtr pWnd)
        {
            //已经生成的条件
            if (null == m_PelsPosition ||
                1 > m_PelsPosition.m_lstEventPos.Count ||
                null == m_ParentPanel)
            {
                return false;
            }
            //显示了事件线才有射线

            if (false == m_Condition.m_bShowEventMark)
            {
                return false;
            }
            // A detached line skips the active-line requirement entirely.
            if (false == m_MiddleData.m_bLineDetach)
            {
                if (false == m_Condition.m_bActiveLine)
                {
                    return false;
                }
            }

            // Above or below the graph band the tooltip is hidden and the move counts as not
            // handled.
            if (point.Y > m_LineArea.GetFGraphBottom())
            {
                Active(false);
                return false;
            }
            if (point.Y < m_LineArea.GetFGraphTop())
            {
                Active(false);
                return false;
            }

            int nEventCount = m_PelsPosition.m_lstEventPos.Count;
            bool bActive = false;
            ShowSampleEvent Event;
            // The first mark within 3 pixels wins: a mark at pixel 120 matches X = 117 to 123, but
            // not 124. Its event strings are joined with newlines and no trailing newline. If no
            // mark matches, bActive stays false and the tooltip is hidden.
            for (int i = 0; i < nEventCount; i++)
            {
                Event = m_PelsPosition.m_lstEventPos[i];
                int nDiffer = Math.Abs(Event.m_pels - point.X);
                if (nDiffer <= 3)
                {
                    string strText = string.Empty;
                    int nCount = Event.m_lstEvent.Count;
                    for (int j = 0; j < nCount; j++)
                    {
                        strText += Event.m_lstEvent[j].GetChatShowString();
                        if (j < nCount - 1)
                        {
                            strText += "\n";
                        }
                    }
                    ShowText(strText);
                    bActive = true;
                    break;
                }
            }
            // Called after ShowText so the tooltip never shows before its text is replaced.
            Active(bActive);
            return true;
        }
        #endregion

        #region 性能算法鼠标移动
        /// <summary>
        /// 检查当前鼠标获取是性能响应
        /// </summary>
        /// <param name="point">坐标</param>
        /// <param name="pWnd">指针对象</param>
        ///<returns>是否性能响应</returns>
        bool DealVATestMouseMove(System.Drawing.Point point, IntPtr pWnd)
        {
            // Tests rectangles in a fixed order and stops at the first hit. The five fit buttons
            // share fitSize and count only when m_nXYChart is true. Rectangle.Contains excludes
            // the right and bottom edges: with origin (100,50) and size 20x20, (119,69) hits but
            // (120,70) does not.
            if (null == m_PelsPosition)
            {
                return false;
            }

            System.Drawing.Size fitSize = new System.Drawing.Size(m_PelsPosition.m_nFitWidth, m_PelsPosition.m_nFitHeight);
            System.Drawing.Size zoomResetSize = new System.Drawing.Size(m_PelsPosition.m_nZoomResetWidth, m_PelsPosition.m_nZoomResetHeight);

            System.Drawing.Rectangle rcRPFit = new System.Drawing.Rectangle(m_PelsPosition.m_ipRPFitValue, fitSize);
            if (true == rcRPFit.Contains(point) && true == m_MiddleData.m_nXYChart)
            {
                ShowText(ObdeVio.MultiLanguage.GetText(51901));
                Active(true);
                return true;
            }

            System.Drawing.Rectangle rcLineFit = new System.Drawing.Rectangle(m_PelsPosition.m_ipLineFitValue, fitSize);
            if (true == rcLineFit.Contains(point) && true == m_MiddleData.m_nXYChart)
            {
                ShowText(ObdeVio.MultiLanguage.GetText(51902));
                Active(true);
                return true;
            }

            System.Drawing.Rectangle rcCycleFit = new System.Drawing.Rectangle(m_PelsPosition.m_ipCycleFitValue, fitSize);
            if (true == rcCycleFit.Contains(point) && true == m_MiddleData.m_nXYChart)
            {
                ShowText(ObdeVio.MultiLanguage.GetText(51903));
                Active(true);
                return true;
            }

            System.Drawing.Rectangle rcTafelFit = new System.Drawing.Rectangle(m_PelsPosition.m_ipTafelFitValue, fitSize);
            if (true == rcTafelFit.Contains(point) && true == m_MiddleData.m_nXYChart)
            {
                ShowText(ObdeVio.MultiLanguage.GetText(51904));
                Active(true);
                return true;
            }

            System.Drawing.Rectangle rcPeakAnalysis = new System.Drawing.Rectangle(m_PelsPosition.m_ipPeakAnalysisValue, fitSize);
            if (true == rcPeakAnalysis.Contains(point) && true == m_MiddleData.m_nXYChart)
            {
                ShowText(ObdeVio.MultiLanguage.GetText(51905));
                Active(true);
                return true;
            }

            // The three zoom-reset buttons use their own size and respond whatever the chart mode.
            System.Drawing.Rectangle rcXZoomReset = new System.Drawing.Rectangle(m_PelsPosition.m_ipXZoomResetValue, zoomResetSize);
            if (true == rcXZoomReset.Contains(point))
            {
                ShowText(ObdeVio.MultiLanguage.GetText(51906));
                Active(true);
                return true;
            }

            System.Drawing.Rectangle rcYZoomReset = new System.Drawing.Rectangle(m_PelsPosition.m_ipYZoomResetValue, zoomResetSize);
            if (true == rcYZoomReset.Contains(point))
            {
                ShowText(ObdeVio.MultiLanguage.GetText(51907));
                Active(true);
                return true;
            }

            System.Drawing.Rectangle rcXYZoomReset = new System.Drawing.Rectangle(m_PelsPosition.m_ipXYZoomResetValue, zoomResetSize);
            if (true == rcXYZoomReset.Contains(point))
            {
                ShowText(ObdeVio.MultiLanguage.GetText(51908));
                Active(true);
                return true;
            }

            // Nothing hit: the tooltip is hidden, yet the move still counts as handled; once
            // m_PelsPosition is set this path never returns false.
            Active(false);
            return true;
        }
        #endregion
        #endregion
    }
}
