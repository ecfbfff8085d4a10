using JalneTec.Wpf3D.Domain;
using Xunit;

namespace Tests.JalneTec.Wpf3D.DomainTests
{
    public class Vertex3DTests
    {
        [Fact]
        public void FormulaArchiveRoundTrips()
        {
            Vertex3D v = new Vertex3D();
            v.ParseFormula("0.5*C1D+0.5*C2D;C3D;");
            Assert.Equal("C3D", v.ExpressionY);
            Assert.Equal("0.5*C1D+0.5*C2D;C3D;", v.FormulaArchivedText);
        }

        [Fact]
        public void EmptyArchiveMeansNoFormula()
        {
            Vertex3D v = new Vertex3D();
            v.ParseFormula("");
            Assert.True(v.IsFormulaInput);
            Assert.Equal("", v.FormulaArchivedText);
        }
    }
}
