using Algorithm;
using Display;
using Xunit;

namespace Tests.ViewFunctionTests
{
    public class CalStatTests
    {
        [Fact]
        public void TimeStatisticsFillTheStatArray()
        {
            LineCoordData line = new LineCoordData();
            line.m_aYLineCoordData = new float[] { 1, -3, 2, 4 };
            line.m_bDataCount = true;
            line.m_nDataCount = 4;
            line.m_dbDelta = 1;
            CalTimeStatInfo stat = new CalTimeStatInfo();
            stat.m_LineCoordData = line;
            stat.m_Information = new Information();
            stat.m_PelsPosition = new PelsPosition();
            stat.m_Condition = new Condition();
            stat.GetStatInfo();
            double[] a = stat.m_Information.m_fltStatValue;
            Assert.Equal(4, a[(int)STAT_ITEM.STAT_ITEM_MAX]);
            Assert.Equal(-3, a[(int)STAT_ITEM.STAT_ITEM_MIN]);
            Assert.Equal(1, a[(int)STAT_ITEM.STAT_ITEM_AVE]);
            Assert.Equal(System.Math.Sqrt(7.5), a[(int)STAT_ITEM.STAT_ITEM_VIR1], 4);
        }

        [Fact]
        public void TimeStatisticsOfASilentLine_GiveACrestFactorOfZero()
        {
            LineCoordData line = new LineCoordData();
            line.m_aYLineCoordData = new float[] { 0, 0, 0, 0 };
            line.m_bDataCount = true;
            line.m_nDataCount = 4;
            line.m_dbDelta = 1;
            CalTimeStatInfo stat = new CalTimeStatInfo();
            stat.m_LineCoordData = line;
            stat.m_Information = new Information();
            stat.m_PelsPosition = new PelsPosition();
            stat.m_Condition = new Condition();
            stat.GetStatInfo();
            Assert.Equal(0, stat.m_Information.m_fltStatValue[(int)STAT_ITEM.STAT_ITEM_CREST]);
        }

        [Fact]
        public void DirectionStatisticsSkipAGapAwayFromTheStart()
        {
            LineCoordData line = new LineCoordData();
            line.m_dbDelta = 1;
            line.m_Position = new Position();
            line.m_Position.ScreenDataCount = 10;
            line.m_aLineCoordJumpData = new JUMPDATA[10];
            for (int i = 0; i < 10; i++)
            {
                line.m_aLineCoordJumpData[i] = new JUMPDATA { fltPos = i, fltMax = i == 6 ? 50 : 1, fltMin = -1 };
            }
            line.m_lstNoDataInfo = new System.Collections.Generic.List<DATAPOS> { new DATAPOS { nTotalDataPos = 5, nPerDataCount = 2 } };
            CalTimeStatInfo stat = new CalTimeStatInfo();
            stat.m_LineCoordData = line;
            stat.m_Information = new Information();
            stat.m_PelsPosition = new PelsPosition();
            stat.m_PelsPosition.m_bDirection = true;
            stat.GetStatInfo();
            Assert.Equal(1, stat.m_Information.m_fltValueMax);
        }

        [Fact]
        public void AutoRangePadsTheDataTenPercent()
        {
            LineCoordData line = new LineCoordData();
            line.m_aYLineCoordData = new float[] { 2, 7, 5 };
            line.m_bDataCount = true;
            line.m_nDataCount = 3;
            CalYCoordMinMax_Auto_Stat cal = new CalYCoordMinMax_Auto_Stat();
            cal.m_LineCoordData = line;
            cal.m_Condition = new Condition();
            cal.m_Scale = cal.m_Condition.m_Scale;
            cal.m_MiddleData = new MiddleData();
            cal.CalCoordMinMax();
            Assert.True(cal.m_Scale.m_dbSingleMinY <= 1.5 && cal.m_Scale.m_dbSingleMaxY >= 7.5);
            Assert.Equal(cal.m_Scale.m_dbSingleMinY, cal.m_Condition.m_Scale.m_dbSingleCoordMinY);
        }

        [Fact]
        public void BodeStatTorsionPhaseIsUnwrappedAcrossTheWrap()
        {
            DataBuffer buffer = new DataBuffer(DataBuffer.STAT_DATA);
            buffer.SetStatBufferSize(10);
            float c = (float)System.Math.Cos(System.Math.PI / 18), s = (float)System.Math.Sin(System.Math.PI / 18);
            buffer.AddStatData(0, 0, 0f, 0.1, new float[] { c, s, 0, 0, 0, 0, 0, 0 });
            buffer.AddStatData(0, 1, 0f, 0.2, new float[] { c, -s, 0, 0, 0, 0, 0, 0 });
            AxisDataCondition axis = new AxisDataCondition();
            axis.SetDataBuffer(buffer);
            axis.m_bDatabuffer = true;
            axis.m_fltSampleFreq = 10;
            CalYBodeData_Stat cal = new CalYBodeData_Stat();
            cal.m_AxisDataCondition = axis;
            cal.m_Position = new Position();
            cal.m_LineCoordData = new LineCoordData();
            cal.m_Condition = new Condition();
            cal.m_Condition.m_CycleMachine.m_nOrderUp = 1;
            cal.m_Condition.m_CycleMachine.m_nCyclesNormal = 1;
            cal.m_Condition.m_nYCalType = SIGNAL_CAL_TYPE.CAL_TYPE_Y_TORSION_TIME;
            float[] y = null, x = null;
            Assert.Equal(2, cal.GetData(0, 0, 10, ref y, ref x, false, false));
            Assert.Equal(350, y[0], 2);
            Assert.Equal(370, y[1], 2);
        }
    }
}
