/*
 * Works out how far to pad the X range on each side, then has Capulation.GetAutoCoordScale_VAList
 * fill m_PelsPosition.m_aCoordScaleX from the padded range. For XY charts the padding depends on
 * signal parameters and on the plot-area shape. Otherwise it comes from a recorder coefficient on
 * the Y-axis condition. IsCycleNumberSignal is public and static so that PickupY_VA_Lin can reuse
 * it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Algorithm;

namespace Display
{
    public class PickupX_VA_Lin : PickupX
    {
        public PickupX_VA_Lin()
            : base()
        {
            // The constructor creates only m_cap. The other public fields are not set here and
            // must be assigned before PickX runs, because PickX uses them without null checks.
            m_cap = new Capulation();
        }
        public Capulation m_cap;
        public MiddleData m_MiddleData;
        public OriginDataCondition m_OriginDataCondition;
        public SingleLineArea m_LineArea;
        public CalXPels m_CalXPels;

        /**
         * @ingroup PickAxis
         * @brief 拾取所有的绘图CoordScale
         * @param none
         * @return none
         *
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void PickX()
        {
            double interval;//用于CoordScaleX
            double gridInterval;//用于GridCoordScaleX
            double dbStepX;
            double dbEndX;

            ClearScaleList(m_PelsPosition.m_aCoordScaleX);
            interval = 0;
            gridInterval = 0;

            // Whichever branch runs, interval and gridInterval start at 0. Any case that sets
            // neither leaves the range unpadded.
            if (m_MiddleData.m_nXYChart)
            {
                Signal sX = (Signal)GetChatSignal(m_OriginDataCondition.m_XAxisDataCondition);
                Signal sY = (Signal)GetChatSignal(m_OriginDataCondition.m_YAxisDataCondition);

                object value;
                bool bIsZRE = false;
                bool bIsPlusZIM = false;
                bool bIsExperimenting;

                // GetParamValue reports through its return value whether the parameter exists.
                // Absent parameters leave the flags false, and a present value must be a boxed
                // bool or the cast throws.
                if (sX.GetParamValue("IsZRE", "", out value))//X表为实验X表
                    bIsZRE = (bool)value;

                if (sY.GetParamValue("IsPlusZIM", "", out value))//Y表为实验Y表
                    bIsPlusZIM = (bool)value;

                if (sX.GetParamValue("IsExperimenting", "", out value))
                    bIsExperimenting = (bool)value;

                bool bSaturate = false;
                bool bNoTic = false;
                bool bSquare = false;

                // The saturate, no-tick and square cases are only picked when both experiment
                // flags are set, the maximum X is nonzero and the X span is positive. Otherwise
                // all three flags stay false and the default delta is used.
                if (bIsZRE && bIsPlusZIM && m_Scale.m_dbSingleMaxX != 0)
                {
                    double total = m_Scale.m_dbSingleMaxX - m_Scale.m_dbSingleMinX;
                    if (total > 0)
                    {
                        float threshold = 1f;
                        float noTicThreshold = 0.1f;
                        // A CompressBaseValue tuple replaces both default thresholds. Item1 is the
                        // saturation threshold and Item2 the no-tick threshold.
                        if (sX.GetParamValue("CompressBaseValue", "", out value))
                        {
                            Tuple<float, float> thresholds = (Tuple<float, float>)value;
                            threshold = thresholds.Item1;
                            noTicThreshold = thresholds.Item2;
                        }

                        //判断Y方向的饱和程度
                        if (AbsValue(m_Scale.m_dbSingleMaxY / total) > threshold)
                            bSaturate = true;
                        else if (Math.Abs(total / m_Scale.m_dbSingleMaxX) <= noTicThreshold)
                            bNoTic = true;
                        else
                            bSquare = true;
                    }
                }

                if (bSaturate)
                {
                    // Example: a max X of 10 pads each side by 100, giving the range [min-100,
                    // 110].
                    interval = gridInterval = m_Scale.m_dbSingleMaxX * 10;
                }
                else if (bNoTic)
                {
                    interval = gridInterval = m_Scale.m_dbSingleMaxX;
                }
                else if (bSquare)
                {
                    int nPlotAreaWidth = GetLineAreaWidth(m_LineArea);
                    int nPlotAreaHeight = GetLineAreaHeight(m_LineArea);
                    // Only when the plot area is at least twice as wide as it is high is the spare
                    // width turned into padding. Example: width 800 and height 300 give a margin
                    // of (800-600)/2 = 100 (integer division). With X from 0 to 10, the interval
                    // is 100*10/600 ≈ 1.667.
                    if (nPlotAreaWidth >= nPlotAreaHeight * 2)
                    {
                        int nMargin = (nPlotAreaWidth - nPlotAreaHeight * 2) / 2;
                        interval = nMargin * (m_Scale.m_dbSingleMaxX - m_Scale.m_dbSingleMinX) / (nPlotAreaHeight * 2);
                        gridInterval = interval;
                    }
                    else
                    {
                        interval = gridInterval = GetXYDefaultDelta();
                    }
                }
                else
                {
                    interval = gridInterval = GetXYDefaultDelta();//全局默认
                }
            }
            else
            {
                object recorderXScaleCoef;
                float fRecorderXScaleCoef = 0f;
                // A missing or non-positive coefficient leaves both intervals at 0, so the
                // recorder range stays unpadded.
                if (m_OriginDataCondition.m_YAxisDataCondition.GetParamValue("RecorderXScaleCoief", out recorderXScaleCoef))
                {
                    fRecorderXScaleCoef = (float)recorderXScaleCoef;
                    if (fRecorderXScaleCoef > 0f)
                    {
                        interval = gridInterval = (m_Scale.m_dbSingleMaxX - m_Scale.m_dbSingleMinX) / fRecorderXScaleCoef;
                    }
                }
            }

            // The start is pushed below the minimum by interval, and the end above the maximum by
            // gridInterval.
            dbStepX = m_Scale.m_dbSingleMinX - interval;//起始scale X为比最小值小的值
            dbEndX = m_Scale.m_dbSingleMaxX + gridInterval;

            //直接给出的X方向长度为0
            if (AbsValue(dbStepX - dbEndX) < 1e-12)
            {
                // Widen a zero-width range by half the magnitude of the start, or by 0.5 when the
                // start is about zero. Example: 4..4 becomes 2..6, and 0..0 becomes -0.5..0.5.
                double dbNum = AbsValue(dbStepX) / 2;
                if (dbNum < 1e-12)
                    dbNum = 0.5;
                dbStepX -= dbNum;
                dbEndX += dbNum;
            }

            bool bIsCycleNumber = IsCycleNumberSignal(m_OriginDataCondition.m_XAxisDataCondition);
            // The last flag is true only for non-XY charts. The callee fills the list cleared at
            // the top of this method.
            m_cap.GetAutoCoordScale_VAList(bIsCycleNumber, dbStepX, dbEndX, true, !m_MiddleData.m_nXYChart, ref m_PelsPosition.m_aCoordScaleX);
        }

        /// <summary>
        /// 由信号属性XYRecorderXAutoScaleCoief给出X方向的刻度间隔，没有该属性时为0
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private double GetXYDefaultDelta()
        {
            double xCoordScale;
            object dbCompressBaseValue;
            float fCompressBaseValue = 0f;

            xCoordScale = 0;
            // Returns the X span divided by the coefficient. Example: 0..20 with a coefficient of
            // 4 gives 5. Returns 0 when the parameter is missing or not positive.
            if (m_OriginDataCondition.m_XAxisDataCondition.GetParamValue("XYRecorderXAutoScaleCoief", "", out dbCompressBaseValue))
            {
                fCompressBaseValue = (float)dbCompressBaseValue;
                if (fCompressBaseValue > 0)//dbCompressBaseValue是一个信号属性，用来评价XY平面内最合理的X方向刻度数
                {
                    xCoordScale = (m_Scale.m_dbSingleMaxX - m_Scale.m_dbSingleMinX) / fCompressBaseValue;
                }
            }
            return xCoordScale;
        }

        #region static
        /// <summary>
        /// 判断是否为计数曲线，计数曲线决定了图标类型
        /// </summary>
        /// <param name="condition"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsCycleNumberSignal(AxisDataCondition condition)
        {
            object objValue;
            // The && short-circuits, so the bool cast only runs when the parameter exists. A
            // missing parameter gives false.
            if (
                condition.GetParamValue("IsCycleNumber", out objValue) &&
                (bool)objValue)
            {
                return true;
            }
            return false;
        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ClearScaleList(object e)
        {
            ((List<double>)e).Clear();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetChatSignal(object e)
        {
            // The result is cast to Signal by the caller, so a ChatSignal of another type throws
            // there.
            return ((AxisDataCondition)e).ChatSignal;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static double AbsValue(double e)
        {
            return Math.Abs(e);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetLineAreaWidth(object e)
        {
            // Width and height are compared in whatever units GetGraphWidth and GetGraphHeight
            // return. The square case converts them into X data units.
            return ((SingleLineArea)e).GetGraphWidth();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetLineAreaHeight(object e)
        {
            return ((SingleLineArea)e).GetGraphHeight();
        }
    }
}
