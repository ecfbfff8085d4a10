/*
 * Tracks a set of chart controls by wrapping each one in a ChartInfo that hooks the control's
 * cursor-position event when it is created. ChartInfoMgr owns the wrappers: AddInfos creates and
 * stores them, and Dispose unhooks every wrapper and then empties the list, so the manager can be
 * filled again afterwards.
 */
using System;
using System.Collections.Generic;
using ViewControl;

namespace HeatFlowAnalysis
{
    public class ChartInfoMgr
    {
        private List<ChartInfo> m_lstChart;

        public ChartInfoMgr()
        {
            this.m_lstChart = new List<ChartInfo>();
        }

        /// <summary>
        /// A null or empty argument adds nothing. Passing the same control twice creates two
        /// wrappers and two event subscriptions.
        /// </summary>
        public void AddInfos(params CommonControl[] charts)
        {
            if (charts == null || charts.Length == 0)
            {
                return;
            }
            foreach (CommonControl chart in charts)
            {
                ChartInfo info = new ChartInfo(chart);
                m_lstChart.Add(info);
            }
        }

        public void Dispose()
        {
            for (int i = 0; i < this.m_lstChart.Count; i++)
            {
                ChartInfo info = this.m_lstChart[i];
                info.Dispose();
            }
            this.m_lstChart.Clear();
        }
    }

    class ChartInfo
    {
        private bool _IsSetPos;
        /// <summary>
        /// 游标是否是设置过的，如果设置过的游标，当增加一组曲线时，游标的位置不会更新。
        /// </summary>
        public bool IsSetPos
        {
            get
            {
                return this._IsSetPos;
            }
        }

        private PreviewControl.CursorInfo m_CursorInfo;

        private ViewControl.CommonControl m_Control;
        
        /// <summary>
        /// The handler is subscribed before the control is stored, so the control and its chart
        /// must both be non-null here.
        /// </summary>
        public ChartInfo(CommonControl control)
        {
            control.GetChat().EventCursorPosChanged +=new EventHandler<Display.CursorPosChangedArgs>(CursorInfo_EventCursorPosChanged);
            m_Control = control;
            this._IsSetPos = false;
        }

        private void CursorInfo_EventCursorPosChanged(object sender, Display.CursorPosChangedArgs e)
        {
        }

        public void Dispose()
        {
            // A new delegate for the same instance and method compares equal, so this removes the
            // subscription made in the constructor.
            m_Control.GetChat().EventCursorPosChanged -= new EventHandler<Display.CursorPosChangedArgs>(CursorInfo_EventCursorPosChanged);

        }
    }
}
