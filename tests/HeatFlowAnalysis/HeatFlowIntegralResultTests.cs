using System;
using System.Reflection;
using HeatFlowAnalysis;
using Xunit;

namespace Tests.HeatFlowAnalysisTests
{
    /// <summary>
    /// The heat-flow views and their models hold WPF controls and do not load under Mono; the heat-flux
    /// formulas that HeatFlowAlgorithm applies to the cursor averages are reached by reflection.
    /// </summary>
    public class HeatFlowIntegralResultTests
    {
        static readonly Type Result = typeof(HEATFLOW_INFO).Assembly.GetType("HeatFlowAnalysis.HeatFlowIntegralResult");

        static double HeatFlow(params object[] args)
        {
            Type[] types = args.Length == 2 ? new[] { typeof(HEATFLOW_INFO), typeof(double) } : new[] { typeof(HEATFLOW_INFO), typeof(double), typeof(double) };
            return (double)Result.GetMethod("GetHeatFlow1", types).Invoke(null, args);
        }

        // the sensor as HEATFLOW_INFO's constructor builds it (R 10000 ohm), with C 1e-6 F
        static HEATFLOW_INFO Sensor(double pck, double alpha, double area)
        {
            return new HEATFLOW_INFO { dPCK = pck, dR = 10000, dC = 1e-6, dAlpha = alpha, dA = area };
        }

        [Fact]
        public void AbsoluteHeatFlux_FromSensorProductAndEcho_InMWPerSquareMetre()
        {
            // PCK*sqrt(1/(R*C)) * U / (alpha*A*R/2) / 1000 = 500*10*2/(1*1*5000)/1000
            Assert.Equal(0.002, HeatFlow(Sensor(500, 1, 1), 2.0), 12);
            // relative value: the same factor over the reference echo U0, without the unit scaling
            Assert.Equal(4.0, HeatFlow(Sensor(500, 1, 1), 0.5, 2.0), 12);
        }

        [Fact]
        public void HeatFlux_IsZero_WhenACalibrationValueOrTheReferenceEchoIsZero()
        {
            Assert.Equal(0.0, HeatFlow(Sensor(500, 0, 1), 2.0));
            Assert.Equal(0.0, HeatFlow(Sensor(500, 1, 0), 0.5, 2.0));
            Assert.Equal(0.0, HeatFlow(Sensor(500, 1, 1), 0.0, 2.0));
        }
    }
}
