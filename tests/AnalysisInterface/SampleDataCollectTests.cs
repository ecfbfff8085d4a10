using System.Collections.Generic;
using Algorithm;
using Xunit;

namespace Tests.AnalysisInterfaceTests
{
    public class SampleDataCollectTests
    {
        [Fact]
        public void SingleGapBeforeThePositionCountsItsDeletedPoints()
        {
            List<InvalidDataPos> gaps = new List<InvalidDataPos>
            {
                new InvalidDataPos { nTotalDataPos = 100, nPerDataCount = 50, nDelTotalCount = 50 }
            };
            Assert.Equal(50, SampleDataCollect.CalInvalidRangeCount(gaps, 200));
            Assert.Equal(0, SampleDataCollect.CalInvalidRangeCount(gaps, 50));
        }
    }
}
