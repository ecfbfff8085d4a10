using System.Collections.Generic;
using QUANOFEN;
using Xunit;

namespace Tests.Msvc2dTests
{
    public class JumpDataHelperTests
    {
        [Fact]
        public void LargeSeriesKeepsEachChunksHighAndLowSmallOnesPassThrough()
        {
            var data = new List<XY2>();
            for (int i = 0; i < 5001; i++) data.Add(new XY2(i, i % 5));
            IList<XY2> jumped = JumpDataHelper.JumpData(data);

            Assert.Equal(2000, jumped.Count);
            Assert.Equal(new[] { 5.0, 4, 5, 0 }, new[] { jumped[2].X, jumped[2].Y, jumped[3].X, jumped[3].Y });
            var small = data.GetRange(0, 2000);
            Assert.Same(small, JumpDataHelper.JumpData(small));
        }
    }
}
