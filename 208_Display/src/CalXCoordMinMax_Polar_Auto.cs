/*
 * Produces an X range centred on zero. The larger absolute X extreme sets both ends, which are
 * widened by 20% and then passed through DisplayCommon's check and auto-scale helpers. The result
 * is stored on the scale and forwarded to the coordinate and middle data, and empty data instead
 * gets the range 0..1.
 */
namespace Display {
    using System;
    using System.Linq;

    public class CalXCoordMinMax_Polar_Auto : CalXCoordMinMax {
        public override void CalCoordMinMax() {
            if (this.m_LineCoordData == null || this.m_Scale == null) {
                return;
            }

            int length = this.m_LineCoordData.Length;

            // Empty data sets the X range to 0..1.
            if (length == 0) {
                this.m_Scale.m_dbSingleMaxX = 1.0;
                this.m_Scale.m_dbSingleMinX = 0.0;
                SetCoordXData(this.m_Scale.m_dbSingleMinX, this.m_Scale.m_dbSingleMaxX);
                m_MiddleData.SetScaleDataXMinMax(m_Scale);
                return;
            } else {
                double dbMaxValue = 0.0;
                double dbMinValue = 0.0;
                this.m_LineCoordData.GetXDataMaxMin(out dbMaxValue, out dbMinValue);
                // Using the larger magnitude keeps the range symmetric; for example, extremes -3
                // and 2 give max 3 and min -3.
                dbMaxValue = Math.Max(Math.Abs(dbMaxValue), Math.Abs(dbMinValue));

                dbMinValue = dbMaxValue * -1;

                // As a magnitude dbMaxValue is at least 0, so it takes the 1.2 factor, and its
                // negation grows the same way unless it is zero; for example, 3 becomes 3.6 and -3
                // becomes -3.6.
                if (dbMaxValue >= 0) {
                    dbMaxValue *= 1.2;
                } else {
                    dbMaxValue /= 1.2;
                }

                if (dbMinValue >= 0) {
                    dbMinValue /= 1.2;
                } else {
                    dbMinValue *= 1.2;
                }

                //添加对数据进行校验
                DisplayCommon.CheckCoordMinMax(ref dbMinValue, ref dbMaxValue);

                // Both bounds are passed by reference, so the values stored below are whatever the
                // two helpers leave in them.
                DisplayCommon.GetAutoMaxMinScale(ref dbMinValue, ref dbMaxValue);

                this.m_Scale.m_dbSingleMaxX = dbMaxValue;
                this.m_Scale.m_dbSingleMinX = dbMinValue;
                SetCoordXData(this.m_Scale.m_dbSingleMinX, this.m_Scale.m_dbSingleMaxX);
                m_MiddleData.SetScaleDataXMinMax(m_Scale);
            }
        }
    }
}
