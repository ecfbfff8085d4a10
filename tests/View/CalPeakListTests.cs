using Display;
using Xunit;

namespace Tests.ViewTests
{
    public class CalPeakListTests
    {
        [Fact]
        public void HighestPeaksAreListedFirst()
        {
            CalPeakList cal = new CalPeakList();
            cal.m_Information = new Information();
            cal.m_Information.m_aPeakList = new long[2];
            cal.m_LineCoordData = new LineCoordData();
            cal.m_LineCoordData.m_aYLineCoordData = new float[] { 0, 5, 1, 3, 0, 7, 2 };
            cal.m_Cursor = new CURSOR();
            cal.CalList();
            Assert.Equal(new long[] { 5, 1 }, cal.m_Information.m_aPeakList);
        }

        [Fact]
        public void SampledDataWithPeaksAlreadyListedAddsNoneTwice()
        {
            CalPeakList cal = new CalPeakList();
            cal.m_Information = new Information();
            cal.m_Information.m_aPeakList = new long[3];
            cal.m_LineCoordData = new LineCoordData();
            cal.m_LineCoordData.m_aYLineCoordData = new float[] { 0, 5, 1, 3, 0, 7, 2 };
            cal.m_Cursor = new CURSOR();
            cal.CalList();
            // the newest samples, at the end of the line, as sampling hands them on
            float[] data = { 1, 3, 0, 7, 2 };
            Assert.False(cal.CalDataPeakList(ref data));
            Assert.Equal(new long[] { 5, 1, 3 }, cal.m_Information.m_aPeakList);
        }
    }
}
