/*
 * Converts the yellow marker's data position into an X-axis screen pixel for the current line, and
 * stores it in m_PelsPosition.
 */
namespace Display
{
    public partial class CalYellowLinePels_Common : CalYellowLinePels
    {
        public CalYellowLinePels_Common()
        {
            InitializeMembers(this);
        }

        public override void CalLinePels()
        {
            // The calculation is silently skipped until all three collaborators are set.
            if (m_CalXPels == null || m_LineCoordData == null || m_PelsPosition == null)
                return;

            if (m_MiddleData.m_bShowTrigZero && !m_Origin.m_YAxisDataCondition.m_bContinueSample)
            {
                // Shift the marker back by the delay samples. For example, a mark of 10, a delta
                // of 0.5 and a delay count of 4 give 8.
                double dbLineYellowPosInvalue = m_LineCoordData.m_Position.YellowMarkPos - m_LineCoordData.m_dbDelta * m_Origin.m_Position.GetDelayCount();

                m_PelsPosition.m_YellowLinePelsPos = m_CalXPels.GetXAxisScreenPosition(dbLineYellowPosInvalue);
            }
            else
            {
                m_PelsPosition.m_YellowLinePelsPos = m_CalXPels.GetXAxisScreenPosition(m_LineCoordData.m_Position.YellowMarkPos);
            }
        }
        
    }
}
