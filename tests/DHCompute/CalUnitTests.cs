using DHCompute;
using FuntionLib;
using Tests.FuntionLibTests;
using Xunit;

namespace Tests.DHComputeTests
{
    [Collection("FuntionLib.Funtion")]
    public class CalUnitTests
    {
        private static float Calc(string formula, float a)
        {
            CalUnit cu = new CalUnit();
            cu.SetBackString(formula);
            Assert.True(cu.m_IsSuccee, formula);
            cu.AddSourceData(new[] { a });
            cu.SetDataCount(1);
            return cu.GetResult()[0];
        }

        [Fact]
        public void Formula_ComputedPerSample_FromSources()
        {
            CalUnit cu = new CalUnit();
            cu.SetBackString("'10:1'*2+Sqrt('11:2')");
            Assert.True(cu.m_IsSuccee);
            Assert.Equal(1, cu.m_dictSignal["10"]);
            Assert.Equal(2, cu.m_dictSignal["11"]);
            cu.AddSourceData(new float[] { 1, 2 });
            cu.AddSourceData(new float[] { 9, 16 });
            cu.SetDataCount(2);
            Assert.Equal(new float[] { 5, 8 }, cu.GetResult());
        }

        [Fact]
        public void Precedence_PowerBeforeProductBeforeSum()
        {
            Assert.Equal(19f, Calc("1+2*'A:1'^2", 3f));
            Assert.Equal(18f, Calc("'A:1'^(1+1)*2", 3f));
            Assert.Equal(-3f, Calc("(1-'A:1')*1.5", 3f));
        }

        [Fact]
        public void Power_BracketedBaseOrExponent_WithVariables()
        {
            Assert.Equal(8f, Calc("'A:1'^(1+'A:1')", 2f));
            Assert.Equal(9f, Calc("('A:1'+1)^2", 2f));
            Assert.Equal(4f, Calc("('A:1'^'A:1')", 2f));
        }

        [Fact]
        public void InfiniteOrNaN_StoredAsZero()
        {
            Assert.Equal(0f, Calc("1/'A:1'", 0f));
            Assert.Equal(0f, Calc("Sqrt('A:1')", -1f));
        }

        [Theory]
        [InlineData("'A:1'*")]
        [InlineData("'A:1'+-2")]
        [InlineData("'A:1'+'A:2'")]
        [InlineData("'A'+1")]
        [InlineData("Foo('A:1')")]
        public void BadFormula_NotSuccee(string formula)
        {
            CalUnit cu = new CalUnit();
            cu.SetBackString(formula);
            Assert.False(cu.m_IsSuccee);
        }

        [Fact]
        public void UserFunction_FromFunXml_UsedInFormula()
        {
            FunXml.Load(FunXml.Twice);
            try { Assert.Equal(9f, Calc("Twice('A:1')+Max('A:1',2)", 3f)); }
            finally { Funtion.GetFuntion().ReInitFunc(); }
        }
    }
}
