/*
 * Groups the line's events by the screen pixel column where their marks are drawn.
 * CalEventPelsData clears the shared m_PelsPosition.m_lstEventPos and keeps only events inside the
 * visible sample window. Each kept event is turned into an X value, then into a pixel through
 * m_CalXPels. Events that land on the same pixel are merged into one ShowSampleEvent.
 */
using Algorithm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Display
{
    /// <summary>
    /// 计算事件标注的具体位置
    /// </summary>
    public class CalEventMarkPels_General : CalEventMarkPels
    {

        public override void CalEventPelsData()
        {
            List<SampleEvent> vecSample = null;
            long left = 0;
            long right = 0;

            // With no line data, no output holder or no events, the list is still emptied when it
            // exists, so old marks are not kept.
            if (m_LineCoordData == null || m_PelsPosition == null
                || m_LineCoordData.m_lstEventInfo == null || m_LineCoordData.m_lstEventInfo.Count < 1)
            {
                if (m_PelsPosition != null)
                    m_PelsPosition.m_lstEventPos.Clear();
                return;
            }

            m_PelsPosition.m_lstEventPos.Clear();

            vecSample = m_LineCoordData.m_lstEventInfo;

            right = m_Origin.m_Position.ScreenStartPos;
            left = m_Origin.m_Position.ScreenDataCount;

            double position = 0;

            bool bExist = false;

            int nPels = 0;
            int nCount;
            for (int i = 0; i < vecSample.Count; i++)
            {
                SampleEvent temp = vecSample[i];

                // The window is half-open: with right 100 and left 50, events at 100 through 149
                // are kept and 150 is skipped.
                if (temp.m_nEventPos < right)
                    continue;

                if (temp.m_nEventPos >= (right + left))
                    continue;

                position = m_LineCoordData.m_dbDelta*temp.m_nEventPos;

                //校正布洛阔信号开始的位置，约定触发点前的扫描线为0
                if (m_MiddleData.m_bShowTrigZero && !m_Origin.m_YAxisDataCondition.m_bContinueSample)
                {
                    // Shifts the axis so the trigger point becomes zero: with delta 0.5, event 10
                    // and delay count 4, position is 5 - 2 + 0.5 = 3.5.
                    position -= m_LineCoordData.m_dbDelta*m_Origin.m_Position.GetDelayCount();
                    position +=  m_LineCoordData.m_dbDelta;
                }

                nPels = m_CalXPels.GetXAxisScreenPosition(position);

                nCount = m_PelsPosition.m_lstEventPos.Count;
                bExist = false;
                // The event joins the first existing group that has the same pixel.
                for (int j = 0; j < nCount; j++)
                {
                    if (m_PelsPosition.m_lstEventPos[j].m_pels == nPels)
                    {
                        m_PelsPosition.m_lstEventPos[j].m_lstEvent.Add(temp);
                        bExist = true;
                        break;
                    }
                }

                if (!bExist)
                {
                    ShowSampleEvent item = new ShowSampleEvent();
                    item.m_pels = nPels;
                    item.m_lstEvent.Add(temp);
                    m_PelsPosition.m_lstEventPos.Add(item);
                }
            }

        }
    }
}
