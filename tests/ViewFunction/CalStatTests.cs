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
    }
}
