using JalneTec.Wpf3D.Domain;
using Xunit;

namespace Tests.JalneTec.Wpf3D.DomainTests
{
    public class MeasureIndex3DTests
    {
        [Theory]
        [InlineData("007", "7")]
        [InlineData("-5", "0")]
        [InlineData("abc", "3")]
        [InlineData("", "")]
        public void MeasureIndexIsNormalised(string input, string expected)
        {
            MeasureIndex3D m = new MeasureIndex3D();
            m.MeasureIndex = "3";
            m.MeasureIndex = input;
            Assert.Equal(expected, m.MeasureIndex);
        }
    }
}
