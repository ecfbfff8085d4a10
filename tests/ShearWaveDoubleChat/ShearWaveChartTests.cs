extern alias ShearWaveDoubleChat;
using System;
using System.Collections.Generic;
using System.IO;
using Algorithm;
using Xunit;
using ChartInfo = ShearWaveDoubleChat::ViewControl.ChartInfo;
using ShearWaveChart = ShearWaveDoubleChat::ViewControl.ShearWaveChart;
using ShearWaveDoubleModel = ShearWaveDoubleChat::ViewControl.ShearWaveDoubleModel;

namespace Tests.ShearWaveDoubleChatTests
{
    [Collection("FuntionLib.Funtion")]
    public class ShearWaveChartTests
    {
        static Signal WaveSignal()
        {
            Signal signal = new Signal();
            signal.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            signal.Reset();
            signal.SetSerialNumber("wave");
            signal.SetSampleFreq(10000);
            float[] wave = new float[400];
            for (int i = 0; i < wave.Length; i++)
                wave[i] = (float)System.Math.Sin(i / 20.0);
            signal.SaveSerialDataToBuffer(0, 0, wave.Length, wave, 0, true);
            return signal;
        }

        [Fact]
        public void ChangeCursor_GivesTheSpeedOfTheSlantPathOverTheCursorSpan_ToItsRow()
        {
            ShearWaveDoubleModel model = new ShearWaveDoubleModel();
            model.m_fltDistance = 4;
            model.m_fltSampleFreq = 10000;
            model.AddChartInfo(3, 0);
            model.AddChartInfo(3, 1);

            // the chart reads its style from ChartStyles.xml in the working folder
            string oldDir = Environment.CurrentDirectory;
            string dir = Path.Combine(Path.GetTempPath(), "shearwavedouble_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "ChartStyles.xml"), "<ChartStyles/>");
            Environment.CurrentDirectory = dir;
            try
            {
                using (ShearWaveChart chn2Chart = new ShearWaveChart())
                using (ShearWaveChart chn3Chart = new ShearWaveChart())
                {
                    chn2Chart.Init(true, new List<Signal> { WaveSignal() }, model, 3, 1);
                    chn3Chart.Init(false, new List<Signal> { WaveSignal() }, model, 3, 1);

                    // depth 3 and hole distance 4 give a 5 m path; 100 samples at 10 kHz are 10 ms
                    chn2Chart.ChangeCursor(20, 100);
                    chn3Chart.ChangeCursor(30, 200);
                }
            }
            finally
            {
                Environment.CurrentDirectory = oldDir;
                Directory.Delete(dir, true);
            }

            ChartInfo row = model.m_lstChartInfo.Find(c => c.Index == 1);
            Assert.Equal(20, row.m_nStartPos1);
            Assert.Equal(100, row.m_nDs1);
            Assert.Equal(500f, row.m_fltSpeed1);
            Assert.Equal(30, row.m_nStartPos2);
            Assert.Equal(200, row.m_nDs2);
            Assert.Equal(250f, row.m_fltSpeed2);
            Assert.Equal(0, model.m_lstChartInfo.Find(c => c.Index == 0).m_nDs1);
        }
    }
}
