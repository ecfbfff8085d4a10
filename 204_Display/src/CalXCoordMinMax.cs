/*
 * Derives from GetCoordMinMax and provides a helper that writes a given X range into the
 * single-coordinate X minimum and maximum on the scale of the shared m_Condition.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Algorithm;

namespace Display
{
    public class CalXCoordMinMax : GetCoordMinMax
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalCoordMinMax()
        {
        }
		/// <summary>
        /// 在函数CalXCoordMinMax中无法对子类的m_dbXMin和m_dbXMax进行修改,只能通过该方法来修改
		/// </summary>
		/// <param name="dbMin">X轴最小值</param>
		/// <param name="dbMax">X轴最大值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetCoordXData(double dbMin, double dbMax)
		{
			// With no Condition there is nowhere to store the range, so the values are dropped
			// without any error.
			if (null == m_Condition)
			{
				return;
			}
            m_Condition.m_Scale.m_dbSingleCoordMinX = dbMin;
            m_Condition.m_Scale.m_dbSingleCoordMaxX = dbMax;
		}
    }
}
