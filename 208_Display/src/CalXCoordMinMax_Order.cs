/*
 * Picks the X range for the line from the condition's m_CycleMachine. When the screen count equals
 * m_nOrderUp × m_nCyclesNormal, the range is the fixed 0..m_nOrderUp. Otherwise it follows the
 * stored X values and is extended by one step of 1/m_nCyclesNormal. The resulting minimum also
 * sets m_dbXFirstData before the range is applied.
 */
namespace Display
{
    public class CalXCoordMinMax_Order : CalXCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            if (m_Scale == null || m_LineCoordData == null)
            {
                return;
            }
            long datacount = m_LineCoordData.m_Position.ScreenDataCount;
            // For m_nOrderUp 10 and m_nCyclesNormal 4, a screen of 40 points takes the fixed range
            // 0..10.
            if (datacount != m_Condition.m_CycleMachine.m_nOrderUp * m_Condition.m_CycleMachine.m_nCyclesNormal)
            {
                if (m_LineCoordData.Length >= 2)
                {
                    m_Scale.m_dbSingleMinX = m_LineCoordData.GetXData(0);
                    // Adding one step makes the range cover the last point's width; for example, a
                    // last X of 2.5 with 4 cycles gives a max of 2.75.
                    m_Scale.m_dbSingleMaxX = m_LineCoordData.GetXData(m_LineCoordData.Length - 1) + 1.0f / m_Condition.m_CycleMachine.m_nCyclesNormal;
                }
                else
                {
                    // Fewer than two points give a one-step range starting at 0.
                    m_Scale.m_dbSingleMinX = 0;
                    m_Scale.m_dbSingleMaxX = 1.0f / m_Condition.m_CycleMachine.m_nCyclesNormal;
                }
            }
            else
            {
                m_Scale.m_dbSingleMinX = 0;
                m_Scale.m_dbSingleMaxX = m_Condition.m_CycleMachine.m_nOrderUp;
            }
            m_LineCoordData.m_dbXFirstData = m_LineCoordData.ProcessOffset(m_Scale.m_dbSingleMinX);
            SetCoordXData(m_Scale.m_dbSingleMinX, m_Scale.m_dbSingleMaxX);
            m_MiddleData.SetScaleDataXMinMax(m_Scale);
        }
    }
}
