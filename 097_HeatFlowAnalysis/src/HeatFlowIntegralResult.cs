/*
 * Converts a measured voltage into a heat-flow value. HEATFLOW_INFO holds the parameters, with dR
 * fixed at 10000 and dC read from HFGlobal.CValue when the struct is built. Both GetHeatFlow1
 * overloads compute dPCK·√(1/(R·C))·dU / (dAlpha·A·R/2). The absolute overload then divides by
 * 1000, and the relative one divides by the reference voltage dU0. Both return 0 when dR, dC, dA
 * or dAlpha is below 1e-12.
 */
using System;

namespace HeatFlowAnalysis
{
    //几何参数
    public struct HEATFLOW_INFO
    {
        public double dPCK;  //聚乙烯材料的热传导率.热扩散率和比热容P1的乘积
        public double dR;    //沉淀电阻 用于计算热流平稳状态系数.单位为Ω；
        public double dC;    //冲击电容 用于计算热流平稳状态系数.单位为F；
        public double dAlpha; //绝对热流量计平衡用的校准系数;对相对热流值计算，dAlpha 值无意义
        public double dA;     //受热面积（单位m2)
        public HEATFLOW_INFO(double _dPCK, double _dAlpha, double _dA)
        {
            // The constructor ignores any caller choice for dR and always uses 10000. dC is copied
            // from HFGlobal.CValue at construction time, so a later change to that global does not
            // reach structs that already exist.
            this.dR = 10000;
            this.dC = HFGlobal.CValue;
            this.dPCK = _dPCK;
            this.dAlpha = _dAlpha;
            this.dA = _dA;
        }
    };

    class HeatFlowIntegralResult
    {
        /// <summary>
        /// 绝对热流值HeatFlow1
        /// defEcho单位为：(mv)。其它单位都为国际单位制
        /// </summary>
        /// <param name="heatflowinfo"></param>
        /// <param name="dU"></param>
        /// <returns></returns>
        public static double GetHeatFlow1(HEATFLOW_INFO heatflowinfo, double dU)
        {
            double ReuValue = 0.0;
            // This guard returns 0 rather than throwing, so a caller cannot tell a rejected
            // parameter set from a real zero result. dPCK is not checked, so zero or negative
            // values pass through.
            if (heatflowinfo.dR < 0.000000000001 || heatflowinfo.dC < 0.000000000001 |
                heatflowinfo.dA < 0.000000000001 || heatflowinfo.dAlpha < 0.000000000001)
                return ReuValue;
            // Worked example: R = 10000 and C = 1e-6 give R·C = 0.01, so the square root term is
            // √100 = 10; with dPCK = 2 this line yields 20.
            ReuValue = heatflowinfo.dPCK * Math.Sqrt(1 / heatflowinfo.dR / heatflowinfo.dC);
            // With R = 10000 the divisor is dAlpha·dA·5000. Continuing the example with dU = 1,
            // dAlpha = 1 and dA = 0.001 gives 20 / 5 = 4, and the later division by 1000 returns
            // 0.004.
            ReuValue = ReuValue * dU / (heatflowinfo.dAlpha * heatflowinfo.dA * heatflowinfo.dR / 2);
            //传感器灵敏度单位为mv/kw,热流值是方程解的数值
            //其他单位为国际单位.因此要把热流值从KW/M2转换成MW/m2.因此要除以1000
            ReuValue = ReuValue / 1000.0;

            return ReuValue;
        }

        /// <summary>
        /// 相对热流值HeatFlow1    
        /// </summary>
        /// <param name="heatflowinfo"></param>
        /// <param name="dU0"></param>
        /// <param name="dU"></param>
        /// <returns></returns>
        public static double GetHeatFlow1(HEATFLOW_INFO heatflowinfo, double dU0, double dU)
        {
            double ReuValue = 0.0;
            // The relative value still requires dAlpha above 1e-12, because dAlpha stays in the
            // divisor on the line below.
            if (heatflowinfo.dR < 0.000000000001 || heatflowinfo.dC < 0.000000000001 |
                heatflowinfo.dA < 0.000000000001 || heatflowinfo.dAlpha < 0.000000000001)
                return ReuValue;
            // A reference voltage near zero returns 0 instead of dividing by it at the end.
            if (Math.Abs(dU0) < 0.000000000001)
                return ReuValue;
            ReuValue = heatflowinfo.dPCK * Math.Sqrt(1 / heatflowinfo.dR / heatflowinfo.dC);
            ReuValue = ReuValue * dU / (heatflowinfo.dAlpha * heatflowinfo.dA * heatflowinfo.dR / 2);

            // The relative result is divided by dU0 and not by 1000, so its scale differs from the
            // absolute overload.
            ReuValue = ReuValue / dU0;

            return ReuValue;
        }

    }
}
