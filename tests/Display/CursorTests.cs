using System.Collections.Generic;
using System.Drawing;
using Algorithm;
using Display;
using Xunit;

namespace Tests.DisplayTests
{
    public class CursorTests
    {
        private static CURSOR Four(params int[] pels)
        {
            CURSOR cursor = new CURSOR();
            cursor.ChangeCursorType(CURSOR_TYPE.CURSOR_TYPE_FOUR);
            for (int i = 0; i < pels.Length; i++)
                cursor.SetCursorCoordValue(i, new DPOS(), new Point(pels[i], 0));
            return cursor;
        }

        [Fact]
        public void DefaultPositionsSpreadOverTheData()
        {
            CURSOR cursor = new CURSOR();
            cursor.ChangeCursorType(CURSOR_TYPE.CURSOR_TYPE_FOUR);
            cursor.SetDefaultCursorPos(1000);
            Assert.Equal(4, cursor.GetCursorCount());
            Assert.Equal(new long[] { 166, 333, 666, 833 },
                new[] { cursor.GetCursorPos(0), cursor.GetCursorPos(1), cursor.GetCursorPos(2), cursor.GetCursorPos(3) });
            Assert.True(cursor.IsActiveCursor(0));
        }

        [Fact]
        public void HitTestsFindTheCursorOrThePairUnderThePoint()
        {
            CURSOR cursor = Four(100, 200, 300, 400);
            Assert.Equal(1, cursor.GetNearestCursorIndex(203));
            Assert.Equal(-1, cursor.GetNearestCursorIndex(150));
            Assert.Equal(0, cursor.GetCursorPairIndex(150));
            Assert.Equal(1, cursor.GetCursorPairIndex(350));
            Assert.Equal(-1, cursor.GetCursorPairIndex(250));
            Assert.Equal(-1, cursor.GetCursorPairIndex(302));
        }

        [Fact]
        public void SupportedTypesFollowTheDataType()
        {
            List<CURSOR_TYPE> time = CURSOR.GetSignalSupportCursorType(1, 0);
            Assert.Contains(CURSOR_TYPE.CURSOR_TYPE_FOUR, time);
            List<CURSOR_TYPE> spectrum = CURSOR.GetSignalSupportCursorType(11, 1);
            Assert.Contains(CURSOR_TYPE.CURSOR_TYPE_SIDEFREQ, spectrum);
            Assert.DoesNotContain(CURSOR_TYPE.CURSOR_TYPE_FOUR, spectrum);
        }
    }
}
