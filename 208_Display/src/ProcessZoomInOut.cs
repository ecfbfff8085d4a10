/*
 * Base for x-axis zoom handlers; its virtual zoom methods do nothing and return false until a
 * subclass overrides them. ResetChartMinMax keeps the yellow mark inside the new range and passes
 * the range to the chart through m_Chat, so m_OriginDataCondition and m_Chat must be set first.
 */
using ObdeVio;

namespace Display
{
    public class ProcessZoomInOut
    {
        public OriginDataCondition m_OriginDataCondition = null;
        public PelsPosition m_PelsPosition = null;
        public Chat m_Chat = null;

        public virtual bool XCoordBlowUp()
        {
            return false;
        }

        public virtual bool XCoordCompress()
        {
            return false;
        }

        protected void ResetChartMinMax(double min, double max)
        {
            Algorithm.PreviewInfo aPreviewIno = null;

            // A mark outside the range is pulled to the nearer edge before the preview is built;
            // for example range 2..5 with the mark at 7 moves it to 5.
            if (m_OriginDataCondition.m_Position.YellowMarkPos > max)
            {
                m_OriginDataCondition.m_Position.YellowMarkPos = max;
            }
            else if (m_OriginDataCondition.m_Position.YellowMarkPos < min)
            {
                m_OriginDataCondition.m_Position.YellowMarkPos = min;
            }

            aPreviewIno = new Algorithm.PreviewInfo();
            aPreviewIno.InstantIndex = m_OriginDataCondition.m_Position.BlockIndex;
            aPreviewIno.StartTime = min;
            aPreviewIno.EndTime = max;
            aPreviewIno.YellowLinePos = m_OriginDataCondition.m_Position.YellowMarkPos;
            //通知chart控件
            m_Chat.FireMaxMinChanged(aPreviewIno);
        } 
    }
}
