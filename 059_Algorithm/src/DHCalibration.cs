/*
 * Declares managed entry points into the native DHMath_c.dll library for electrochemical curve
 * work: least-squares line fitting, least-squares circle fitting, and fitting of anodic and
 * cathodic Tafel branches. Each fitting routine reports success as a bool and writes the fitted
 * parameters into ref floats. Those parameters are the inputs of the matching routines that
 * generate sample points on a line, circle or Tafel curve. The points go into float arrays the
 * caller allocates, and the count argument tells the native side how many points to write.
 * LinesCrossPoint intersects two lines, and GetXCrossPoint, the only method written in managed
 * code, finds where a circle meets the X axis. All native calls use the Cdecl convention and pass
 * arrays as single-precision pointers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// Has no fields and every member is static, so nothing is shared between calls on the managed
    /// side.
    /// </summary>
    public class DHCalibration
    {
        #region 最小二乘直线拟合[计算开路电位用]
        /// <summary>
        /// 使用最小二乘直线拟合（计算开路电位）
        /// </summary>
        /// <param name="nDataCount">数据个数</param>
        /// <param name="pXData">X数据数组</param>
        /// <param name="pYData">Y数据数组</param>
        /// <param name="dSlope">查的直线斜率</param>
        /// <param name="dYIntercept">查的直线Y截距</param>
        /// <returns>是否查直线成功</returns>
        [DllImport("DHMath_c.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool LSfit(int nDataCount, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 0)] float[] pXData, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 0)] float[] pYData, ref float dSlope, ref float dYIntercept);
        #endregion
        #region 最小二乘圆拟合[计算阻抗谱用]
        /// <summary>
        /// 使用最小二乘圆拟合的方法（计算阻抗谱）
        /// </summary>
        /// <param name="nDataCount">数据个数</param>
        /// <param name="pXData">X数据数组</param>
        /// <param name="pYData">Y数据数组</param>
        /// <param name="dXCenter">圆心X坐标</param>
        /// <param name="dYCenter">圆心Y坐标</param>
        /// <param name="dRadius">圆半径</param>
        /// <returns>是否查圆成功</returns>
        [DllImport("DHMath_c.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool Circlefit(int nDataCount, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 0)] float[] pXData, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 0)] float[] pYData, ref float dXCenter, ref float dYCenter, ref float dRadius);
        #endregion
        #region Tafel直线拟合[计算腐蚀电位和即时腐蚀速度使用]
        /// <summary>
        /// 计算Tafel曲线（计算腐蚀电位和即时腐蚀速度）
        /// </summary>
        /// <param name="nDataCountUp">阳极数据长度</param>
        /// <param name="pCurrentDataUp">阳极电流数据</param>
        /// <param name="pVoltageDataUp">阳极电压数据，与电流数据一一对应</param>
        /// <param name="nDataCountDown">阴极数据长度</param>
        /// <param name="pCurrentDataDown">阴极电流数据</param>
        /// <param name="pVoltageDataDown">阴极电压数据，与电流数据一一对应</param>
        /// <param name="dSlopeUp">阳极斜率</param>
        /// <param name="dYInterceptUp">阳极截距</param>
        /// <param name="dSlopeDown">阴极斜率</param>
        /// <param name="dYInterceptDown">阴极截距</param>
        /// <param name="dSlopeA">起始电流电位差a值</param>
        /// <param name="dSlopeC">起始电流电位差c值</param>
        /// <param name="dCurrent0">起始电流</param>
        /// <param name="dVoltage0">起始电位</param>
        /// <returns>是否成功</returns>
        [DllImport("DHMath_c.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool Tafelfit(int nDataCountUp, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 0)] float[] pCurrentDataUp, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 0)] float[] pVoltageDataUp, int nDataCountDown, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 4)] float[] pCurrentDataDown, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 4)] float[] pVoltageDataDown, ref float dSlopeUp, ref float dYInterceptUp, ref float dSlopeDown, ref float dYInterceptDown, ref float dSlopeA, ref float dSlopeC, ref float dCurrent0, ref float dVoltage0);
        #endregion

        #region 曲线查值计算

        /// <summary>
        /// 根据直线参数获取直线上的坐标数据
        /// </summary>
        /// <param name="dSlope">直线斜率</param>
        /// <param name="dYIntercetp">直线Y轴截距</param>
        /// <param name="nDataCount">返回数据个数</param>
        /// <param name="pXData">X轴数据</param>
        /// <param name="pYData">Y轴数据</param>
        /// <returns>是否获得数据成功</returns>
        [DllImport("DHMath_c.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool GetLineCurve(float dSlope, float dYIntercetp, int nDataCount, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 2)] float[] pXData, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 2)] float[] pYData);
        /// <summary>
        /// 根据圆环参数获取圆环坐标数据
        /// </summary>
        /// <param name="dXCenter">圆心X坐标</param>
        /// <param name="dYCenter">圆心Y坐标</param>
        /// <param name="dRadius">圆半径</param>
        /// <param name="nDataCount">返回数据个数</param>
        /// <param name="pXData">X轴数据</param>
        /// <param name="pYData">Y轴数据</param>
        /// <returns>是否获得数据成功</returns>

        [DllImport("DHMath_c.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool GetCircleCurve(float dXCenter, float dYCenter, float dRadius, int nDataCount, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 3)] float[] pXData, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 3)] float[] pYData);

        /// <summary>
        /// 根据Tafel曲线参数获取Tafel曲线坐标数据
        /// </summary>
        /// <param name="dSlopeUp">阳极斜率</param>
        /// <param name="dSlopeDown">阴极斜率</param>
        /// <param name="dCurrent0">起始电流</param>
        /// <param name="dVoltage0">起始电压</param>
        /// <param name="nDataCount">返回数据个数</param>
        /// <param name="pVoltageData">电压数组，由于电流的数值范围远大于电压，故取与电压数组一一对应的电流数组</param>
        /// <param name="pCurrentData">电流数组</param>
        /// <returns>是否获得数据成功</returns>
        [DllImport("DHMath_c.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool GetTafelCurve(float dSlopeUp, float dSlopeDown, float dCurrent0, float dVoltage0, int nDataCount, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 4)] float[] pVoltageData, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4, SizeParamIndex = 4)] float[] pCurrentData);
        #endregion
        #region 计算腐蚀参数

        /// <summary>
        /// 直线求交点
        /// </summary>
        /// <param name="dSlope1">第一条直线的斜率</param>
        /// <param name="dYIntercept1">第一条直线的截距</param>
        /// <param name="dSlope2">第二条直线的斜率</param>
        /// <param name="dYIntercept2">第二条直线的截距</param>
        /// <param name="dXCross">交点的X坐标</param>
        /// <param name="dYCross">交点的Y坐标</param>
        [DllImport("DHMath_c.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void LinesCrossPoint(float dSlope1, float dYIntercept1, float dSlope2, float dYIntercept2, ref float dXCross, ref float dYCross);

        /// <summary>
        /// 圆与横坐标的交点
        /// </summary>
        /// <param name="Radius">圆半径</param>
        /// <param name="centerX">圆心X坐标</param>
        /// <param name="centerY">圆心Y坐标</param>
        /// <returns>交点的X坐标</returns>
        public static List<float> GetXCrossPoint(float Radius, float centerX,float centerY)
        {
            // The result holds two X values when the circle crosses the axis and one otherwise; it
            // is never empty, so element 0 can always be read.
            List<float> result = new List<float>();
            // Setting y = 0 in (x - centerX)^2 + (y - centerY)^2 = Radius^2 gives (x - centerX)^2
            // = Radius^2 - centerY^2; the products are formed from float operands and only then
            // widened to double.
            double sqrtYR = Radius * Radius - centerY * centerY;
            // A positive discriminant means the circle crosses the axis twice. Zero (tangent), a
            // negative value (the circle misses the axis) and a NaN in Radius or centerY all fall
            // to the else branch, which adds centerX alone: the touching point in the tangent
            // case, otherwise the point on the axis directly under the centre.
            if (sqrtYR > 0)
            {
                // Worked example: Radius 5 and centre (10, 3) give 25 - 9 = 16 and a square root
                // of 4, so x1 = 14 and x2 = 6.
                double sqrtY = Math.Sqrt(sqrtYR);
                double x1 = sqrtY + centerX;
                double x2 = -sqrtY + centerX;
                // The larger root is added first and the smaller second, because the square root
                // is never negative; both double results are narrowed back to float.
                result.Add((float)x1);
                result.Add((float)x2);
            }
            else
                result.Add(centerX);

            // With Radius 3 and centre (10, 3) the discriminant is 0 and the list holds only 10;
            // with centre (10, 4) it is -7 and the list still holds only 10.
            return result;
        }
        #endregion

    }
}
