/*
 * Holds subclasses of CalYCoordMinMax, and each one overrides CalCoordMinMax to work out the
 * Y-axis range for one line's coordinate data. Every override returns at once if m_LineCoordData
 * or m_Scale is null. Otherwise it finds a min and max, widens them by a margin that depends on
 * the variant, and writes the result into m_Scale.m_dbSingleMinY and m_dbSingleMaxY. It then calls
 * SetYCoordData and m_MiddleData.SetScaleDataYMinMax, in that order, so both see the values just
 * stored. Most variants also pass the bounds through DisplayCommon.CheckCoordMinMax and
 * GetAutoMaxMinScale. The NTP variant skips both, so its bounds are the raw data plus margin.
 */
using System;
using System.Windows.Forms;
using DisplayCommon;
using System.Runtime.CompilerServices;

namespace Display
{
    /// <summary>
    /// 对缺省线Y方向获取最大最小值
    /// </summary>
    public class CalYCoordMinMax_Auto_Octave : CalYCoordMinMax
    {
        /// <summary>
        /// Keeps the lower bound at 0 and sets the upper bound to the largest absolute Y value.
        /// Only entries strictly between float.MinValue and float.MaxValue are counted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalCoordMinMax()
        {
            double dbMax, dbMin;
            // If no entry falls in range, the starting values 0 and 1 are what reach
            // CheckCoordMinMax.
            dbMax = 1;
            dbMin = 0;
            if (this.m_LineCoordData == null || this.m_Scale == null)
            {
                return;
            }

            int count = this.m_LineCoordData.Length;
            // Seeds dbMax with the first counted absolute value, replacing the default 1. For
            // [float.MaxValue, -0.3, 0.2], the seed is 0.3 and the result stays 0.3. Without this
            // loop, data whose values are all below 1 in magnitude would still get a maximum of 1.
            for (int i = 0; i < count; ++i)
            {
                if (this.m_LineCoordData.m_aYLineCoordData[i] < float.MaxValue)
                {
                    if (this.m_LineCoordData.m_aYLineCoordData[i] > float.MinValue)
                    {
                        dbMax = Math.Abs(this.m_LineCoordData.m_aYLineCoordData[i]);
                        break;
                    }
                }
            }

            // Raises dbMax to the largest absolute value among the counted entries, skipping
            // values at or beyond the float limits.
            for (int i = 0; i < count; ++i)
            {
                if (this.m_LineCoordData.m_aYLineCoordData[i] >= float.MaxValue)
                {
                    continue;
                }

                if (m_LineCoordData.m_aYLineCoordData[i] > float.MinValue)
                {
                    if (Math.Abs(m_LineCoordData.m_aYLineCoordData[i]) > dbMax)
                    {
                        dbMax = Math.Abs(m_LineCoordData.m_aYLineCoordData[i]);
                    }
                }
            }

            // Both helpers take the bounds by ref, so they can still change the range computed
            // above before it is stored.
            DisplayCommon.CheckCoordMinMax(ref dbMin, ref dbMax);
            DisplayCommon.GetAutoMaxMinScale(ref dbMin, ref dbMax);

            this.m_Scale.m_dbSingleMaxY = dbMax;
            this.m_Scale.m_dbSingleMinY = dbMin;

            base.SetYCoordData(this.m_Scale.m_dbSingleMinY, this.m_Scale.m_dbSingleMaxY);

            this.m_MiddleData.SetScaleDataYMinMax(this.m_Scale);
        }
    }

    public class CalYCoordMinMax_VA_XY : CalYCoordMinMax
    {
        /// <summary>
        /// Pads the data range on both sides by 1/40 of its span after CheckCoordMinMax. For
        /// example, 0..40 becomes -1..41 when CheckCoordMinMax leaves the bounds unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalCoordMinMax()
        {
            if (m_LineCoordData == null || m_Scale == null)
            {
                return;
            }

            double dbMax, dbMin, dbSpace;
            base.GetLineMaxMin(out dbMax, out dbMin);
            DisplayCommon.CheckCoordMinMax(ref dbMin, ref dbMax);
            dbSpace = (dbMax - dbMin) / 40;

            this.m_Scale.m_dbSingleMaxY = dbMax + dbSpace;
            this.m_Scale.m_dbSingleMinY = dbMin - dbSpace;
            base.SetYCoordData(this.m_Scale.m_dbSingleMinY, this.m_Scale.m_dbSingleMaxY);
            this.m_MiddleData.SetScaleDataYMinMax(this.m_Scale);
        }
    }

    public class CalYCoordMinMax_VA : CalYCoordMinMax
    {
        /// <summary>
        /// Works like the XY variant, but the 1/40 padding is multiplied by an optional
        /// coefficient. With a range of 0..40 and a coefficient of 2, the bounds become -2..42.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalCoordMinMax()
        {
            if (m_LineCoordData == null || m_Scale == null)
            {
                return;
            }

            double dbMax, dbMin;
            double dbSpace;
            this.GetLineMaxMin(out dbMax, out dbMin);
            DisplayCommon.CheckCoordMinMax(ref dbMin, ref dbMax);
            float dbCoief = 1;

            object value;
            // The coefficient stays 1 unless GetParamValue reports the parameter. The cast
            // unboxes, so the stored object must be a boxed float, or an InvalidCastException is
            // thrown.
            if (m_OriginDataCondition.m_YAxisDataCondition.GetParamValue("RecorderYAutoScaleCoief", out value))
            {
                dbCoief = (float)value;
            }

            dbSpace = (dbMax - dbMin) / 40;
            dbSpace *= dbCoief;
            this.m_Scale.m_dbSingleMaxY = dbMax + dbSpace;
            this.m_Scale.m_dbSingleMinY = dbMin - dbSpace;

            base.SetYCoordData(this.m_Scale.m_dbSingleMinY, this.m_Scale.m_dbSingleMaxY);
            this.m_MiddleData.SetScaleDataYMinMax(this.m_Scale);
        }
    }

    /// <summary>
    /// 对缺省线Y方向获取最大最小值
    /// </summary>
    public class CalYCoordMinMax_Auto_Serial : CalYCoordMinMax
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalCoordMinMax()
        {
            double dbMax, dbMin, dbSpace, dbMiddle, dbValue, dbTemp, dbHalfRange;
            if (m_LineCoordData == null || this.m_Scale == null)
            {
                return;
            }

            // GetLineMaxMin fills the bounds and returns the margin used by the ordinary padding
            // branches below.
            dbSpace = this.GetLineMaxMin(out dbMax, out dbMin);
            // With the full-range option enabled and a coefficient needed, the range can be
            // widened to a minimum half-width of |m_dbMaxCoordValue × |m_dbAutoScaleCoief||,
            // centred on the data midpoint.
            if (MiddleData.IsAutoScaleConsiderFullRandValue && this.IsNeedAutoScaleCoief())
            {
                dbMiddle = (dbMax + dbMin) / 2;
                dbHalfRange = (dbMax - dbMin) / 2;
                double dbMaxCoordValue = this.m_OriginDataCondition.m_YAxisDataCondition.m_dbMaxCoordValue;
                dbValue = Math.Abs(this.m_MiddleData.m_dbAutoScaleCoief);
                dbTemp = Math.Abs(dbMaxCoordValue * dbValue);
                // A coefficient or target half-width at or below 1e-10 is treated as zero and
                // falls back to ordinary padding.
                if ((dbValue > 0.0000000001) && (dbTemp > 0.0000000001))
                {
                    // Only data narrower than the target is recentred, and no extra margin is
                    // added. For example, data 4..6 with a max coord value of 100 and a
                    // coefficient of 0.1 gives a target of 10, so the bounds become -5..15.
                    if (Math.Abs(dbHalfRange) < dbTemp)
                    {
                        dbMax = dbMiddle + dbTemp;
                        dbMin = dbMiddle - dbTemp;
                    }
                    else
                    {
                        dbMax += dbSpace;
                        dbMin -= dbSpace;
                    }
                }
                else
                {
                    dbMax += dbSpace;
                    dbMin -= dbSpace;
                }
            }
            else
            {
                dbMax += dbSpace;
                dbMin -= dbSpace;
            }

            DisplayCommon.CheckCoordMinMax(ref dbMin, ref dbMax);
            DisplayCommon.GetAutoMaxMinScale(ref dbMin, ref dbMax);

            this.m_Scale.m_dbSingleMaxY = dbMax;
            this.m_Scale.m_dbSingleMinY = dbMin;

            base.SetYCoordData(this.m_Scale.m_dbSingleMinY, this.m_Scale.m_dbSingleMaxY);

            this.m_MiddleData.SetScaleDataYMinMax(this.m_Scale);
        }
    }

    /// <summary>
    /// 对缺省线Y方向获取最大最小值
    /// </summary>
    public class CalYCoordMinMax_Auto_NTP : CalYCoordMinMax
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalCoordMinMax()
        {
            if (m_LineCoordData == null || this.m_Scale == null)
            {
                return;
            }

            double dbMax, dbMin, dbSpace;
            // The bounds are the data range plus a 10% margin, with no later adjustment by
            // DisplayCommon.
            dbSpace = this.GetValrolorLineMaxMin(out dbMax, out dbMin);
            dbMax += dbSpace;
            dbMin -= dbSpace;

            this.m_Scale.m_dbSingleMaxY = dbMax;
            this.m_Scale.m_dbSingleMinY = dbMin;

            base.SetYCoordData(this.m_Scale.m_dbSingleMinY, this.m_Scale.m_dbSingleMaxY);

            this.m_MiddleData.SetScaleDataYMinMax(this.m_Scale);
        }
        /// <summary>
        /// 获取坐标点最大值和最小值,根据理想的方向判断是否显示该方向线
        /// </summary>
        /// <param name="dbMax">最大值</param>
        /// <param name="dbMin">最小值</param>
        /// <returns>最大值与最小值的10%</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetValrolorLineMaxMin(out double dbMax, out double dbMin)
        {
            dbMax = dbMin = 0;
            double spacetmp;

            // m_bDirection chooses between the direction-based helper and the double-line helper
            // to get the raw extremes.
            if (m_PelsPosition.m_bDirection)
            {
                this.GetDirectionMaxMin(out dbMax, out dbMin);
            }
            else
            {
                this.GetDoubleLineCoordMaxMin(out dbMax, out dbMin);
            }

            spacetmp = Math.Abs(dbMax - dbMin) * 0.1;
            // When the span is under 1e-10, a 10% margin would be near zero, so the margin is 10%
            // of |max| instead. Both values at 5 give 0.5, which yields 4.5..5.5 in
            // CalCoordMinMax. Both near 0 give 0.1, which yields -0.1..0.1.
            if (Math.Abs(dbMax - dbMin) < 0.0000000001)
            {
                if (Math.Abs(dbMax) < 0.0000000001)
                {
                    spacetmp = 0.1;
                }
                else
                {
                    spacetmp = Math.Abs(dbMax) * 0.1;
                }
            }

            return spacetmp;
        }
    }

    /// <summary>
    /// 对缺省线Y方向获取最大最小值
    /// </summary>
    public class CalYCoordMinMax_Block : CalYCoordMinMax
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalCoordMinMax()
        {
            double dbMax, dbMin, dbSpace;

            if (m_LineCoordData == null || this.m_Scale == null)
            {
                return;
            }

            dbSpace = this.GetLineMaxMin(out dbMax, out dbMin);
            dbMax += dbSpace;
            // The lower bound is padded only when negative, so non-negative data keeps its own
            // minimum (for example 0..10 becomes 0..10+margin) before CheckCoordMinMax and
            // GetAutoMaxMinScale.
            if (dbMin < 0)
            {
                dbMin -= dbSpace;
            }

            DisplayCommon.CheckCoordMinMax(ref dbMin, ref dbMax);
            DisplayCommon.GetAutoMaxMinScale(ref dbMin, ref dbMax);

            this.m_Scale.m_dbSingleMaxY = dbMax;

            this.m_Scale.m_dbSingleMinY = dbMin;

            base.SetYCoordData(this.m_Scale.m_dbSingleMinY, this.m_Scale.m_dbSingleMaxY);

            this.m_MiddleData.SetScaleDataYMinMax(this.m_Scale);
        }
    }

    public class CalYCoordMinMax_FFTAuto_MinZero : CalYCoordMinMax
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalCoordMinMax()
        {
            if (this.m_LineCoordData == null || this.m_Scale == null)
            {
                return;
            }

            double dbMax, dbMin, dbSpace;
            // GetFFTLineMaxMin's returned margin is applied to the top only.
            dbSpace = base.GetFFTLineMaxMin(out dbMax, out dbMin);
            dbMax += dbSpace;
            // The data minimum is discarded, and the axis always starts from 0 before the
            // DisplayCommon helpers run.
            dbMin = 0;

            DisplayCommon.CheckCoordMinMax(ref dbMin, ref dbMax);
            DisplayCommon.GetAutoMaxMinScale(ref dbMin, ref dbMax);

            this.m_Scale.m_dbSingleMaxY = dbMax;
            this.m_Scale.m_dbSingleMinY = dbMin;

            base.SetYCoordData(this.m_Scale.m_dbSingleMinY, this.m_Scale.m_dbSingleMaxY);

            this.m_MiddleData.SetScaleDataYMinMax(this.m_Scale);
        }
    }

}
