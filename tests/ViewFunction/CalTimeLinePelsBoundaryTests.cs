using System.Collections.Generic;
using System.Drawing;
using Algorithm;
using Display;
using Xunit;

namespace Tests.ViewFunctionTests
{
    public class CalTimeLinePelsBoundaryTests
    {
        static CalTimeLinePels_Boundary Make(float[] y, long screenCount)
        {
            SingleLineArea area = new SingleLineArea();
            area.m_BrtPoint = new Point(100000, 0);
            area.m_FlbPoint = new Point(0, 100000);
            Information info = new Information();
            info.m_dbSingleRatioX = 10;
            info.m_lGraphBaseLineY = 500;
            info.m_dbSingleRatioY = 10;
            LineCoordData line = new LineCoordData();
            line.m_aYLineCoordData = y;
            line.m_bDataCount = true;
            line.m_nDataCount = y.Length;
            line.m_dbDelta = 1;
            line.m_Position = new Position();
            line.m_Position.ScreenDataCount = screenCount;
            line.m_lstNoDataInfo = new List<DATAPOS>();

            CalTimeLinePels_Boundary cal = new CalTimeLinePels_Boundary();
            cal.m_CalXPels = new CalLinearXPels { m_Information = info, m_LineArea = area };
            cal.m_CalYPels = new CalLinearYPels { m_Information = info, m_LineArea = area };
            cal.m_PelsPosition = new PelsPosition();
            cal.m_LineCoordData = line;
            cal.m_Scale = new Scale();
            cal.m_bUseDelta = true;
            return cal;
        }

        [Fact]
        public void GapIsSkippedAndMarked()
        {
            CalTimeLinePels_Boundary cal = Make(new float[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, 10);
            cal.m_LineCoordData.m_lstNoDataInfo.Add(new DATAPOS { nTotalDataPos = 4, nPerDataCount = 2 });
            cal.CalLinePelsData();
            Point[] p = cal.m_PelsPosition.m_aLinePelsData;
            Assert.Equal(8, p.Length);
            Assert.Equal(new Point(30, 470), p[3]);
            Assert.Equal(new Point(60, 440), p[4]);
            Assert.Equal(new List<int> { 4 }, cal.m_PelsPosition.m_lstPelsNoDataPos);
        }

        [Fact]
        public void DenseDataKeepsMinAndMaxInTimeOrder()
        {
            float[] y = new float[8000];
            y[5] = 9; y[6] = -9;
            CalTimeLinePels_Boundary cal = Make(y, 8000);
            cal.CalLinePelsData();
            Point[] p = cal.m_PelsPosition.m_aLinePelsData;
            // 4 samples per group: group 1 (samples 4..7) holds max then min
            Assert.Equal(new Point(50, 410), p[1]);
            Assert.Equal(new Point(60, 590), p[2]);
        }

        [Fact]
        public void DenseDoubleDataWithoutAFixedStepTakesXFromTheData()
        {
            CalTimeLinePels_Boundary b = Make(new float[8000], 8000);
            CalTimeLinePels_DoubleBoundary cal = new CalTimeLinePels_DoubleBoundary
            {
                m_CalXPels = b.m_CalXPels, m_CalYPels = b.m_CalYPels, m_PelsPosition = b.m_PelsPosition,
                m_LineCoordData = b.m_LineCoordData, m_Scale = b.m_Scale
            };
            double[] y = new double[8000];
            y[5] = 9; y[6] = -9;
            float[] x = new float[8000];
            for (int i = 0; i < x.Length; i++) x[i] = 2 * i;
            cal.m_LineCoordData.m_aValrolorYLineCoordData = y;
            cal.m_LineCoordData.m_aXLineCoordData = x;
            cal.CalLinePelsData();
            Point[] p = cal.m_PelsPosition.m_aLinePelsData;
            Assert.Equal(new Point(100, 410), p[2]);
            Assert.Equal(new Point(120, 590), p[3]);
        }
    }
}
