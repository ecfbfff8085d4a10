extern alias AmpChat;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Algorithm;
using Tests.AnalysisManageTests;
using Xunit;
using ItemType = AmpChat::ViewControl.ItemType;
using Matrix = AmpChat::ViewControl.Matrix;
using WPFCoefficient = AmpChat::ViewControl.WPFCoefficient;

namespace Tests.AmpChatTests
{
    /// <summary>
    /// AmpGlobal cannot be loaded under Mono (see AmpGlobalTests): its steps are taken here in order, with its
    /// own classes and its native fit, declared as AmpGlobal declares it.
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class FittedCurveTests
    {
        [DllImport("DensityCalibration.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        static extern void MinNorm(double[] XValue, double[] Yvalue, int m_nSelected, int nOrder, double[] pX, double[] pY, int nCount);

        [Fact]
        public void FourLiveChannels_GiveCurvesThroughTheirPoints()
        {
            // LoadUI: the channels the chart offers its rows, found online by its signal type
            OnlineChannels live = new OnlineChannels(1000f, "a", "b", "c", "d");
            List<Signal> listed = new List<Signal>();
            live.Manage.m_OnlineSignalQuery.FindSignal(new List<int> { (int)ItemType.temperature }, ref listed, true, false);
            Assert.Equal(live.Signals.ToArray(), listed.ToArray());

            // the rows, each with its amplitude and mean as RefreshData takes them from its channel's block
            float[] k1 = { 2, 3, 4, 5 }, k2 = { 0.5f, 0.25f, 0.1f, 0.2f };
            List<WPFCoefficient> rows = new List<WPFCoefficient>();
            for (int i = 0; i < 4; i++)
                rows.Add(new WPFCoefficient { Signal = listed[i], Coefficient1 = k1[i], Coefficient2 = k2[i], Pos = i % 2 + 1, AmpData = i + 1, AvgData = 10 * (i + 1) });

            // CalMatrixC: [A; M] times K (K1 on the diagonal, K2 two places off it)
            Matrix k = new Matrix(4, 4), am = new Matrix(2, 4), c = new Matrix(2, 4);
            k.init_matrix(); am.init_matrix(); c.init_matrix();
            for (int i = 0; i < 4; i++)
            {
                k.write(i, i, rows[i].Coefficient1);
                k.write(i, (i + 2) % 4, rows[i].Coefficient2);
                am.write(0, i, rows[i].AmpData);
                am.write(1, i, rows[i].AvgData);
            }
            object calc = Activator.CreateInstance(typeof(Matrix).Assembly.GetType("ViewControl._Matrix_Calc"), true);
            object[] args = { am, k, c };
            calc.GetType().GetMethod("multiply").Invoke(calc, args);
            c = (Matrix)args[2];
            Assert.Equal(new[] { 2.3f, 6.8f, 12.5f, 20.5f }, new[] { c.arr[0], c.arr[1], c.arr[2], c.arr[3] }, new Close());

            // CalData: the red and blue curves at x·(m/4)/max(Pos), x from 0 to max(Pos) = 2
            double[] x = { rows[0].Pos, rows[1].Pos }, px = new double[1024], red = new double[1024], blue = new double[1024];
            for (int i = 0; i < px.Length; i++)
                px[i] = (2f / (px.Length - 1)) * i * (4 / 4 / 2f);
            MinNorm(x, new double[] { c.arr[0], c.arr[1] }, 4, 2, px, red, px.Length);
            MinNorm(x, new double[] { c.arr[2], c.arr[3] }, 4, 2, px, blue, px.Length);
            Assert.Equal(6.8, red[1023], 4);
            Assert.Equal(20.5, blue[1023], 4);
        }

        class Close : IEqualityComparer<float>
        {
            public bool Equals(float a, float b) { return Math.Abs(a - b) < 1e-4; }
            public int GetHashCode(float a) { return 0; }
        }
    }
}
