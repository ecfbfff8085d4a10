/*
 * Sets the Bode chart's X range from the machine cycle's speed limits, then pushes it to the axis
 * and the shared scale.
 */
namespace Display
{
    /// <summary>
    /// 求Bode图 X轴 最值 
    /// </summary>
    public class CalXCoordMinMax_Bode : CalXCoordMinMax
    {
        public override void CalCoordMinMax()
        {
            if ((null != m_Scale) && (null != m_LineCoordData))
            {
                // X spans low to high speed, not sample positions.
                m_Scale.m_dbSingleMinX = m_Condition.m_CycleMachine.m_fltLowSpeed;
                m_Scale.m_dbSingleMaxX = m_Condition.m_CycleMachine.m_fltHighSpeed;
                SetCoordXData(m_Scale.m_dbSingleMinX, m_Scale.m_dbSingleMaxX);
                m_MiddleData.SetScaleDataXMinMax(m_Scale);
            }
        }
    }
}
