using System.Linq;
using PhrasesAnalysis;
using Xunit;

namespace Tests.PhrasesAnalysisTests
{
    public class ExpressionAnslysisTests
    {
        [Fact]
        public void Run_SplitsFormulaIntoTypedTokens()
        {
            ExpressionAnslysis ea = new ExpressionAnslysis();
            ea.SetExpression("Sin('A:1')*2.5--3, 4");
            ea.Run();
            Assert.True(ea.m_isSuccee);
            ExpressionStore s = ea.m_expressstore;
            Assert.Equal(new[] { "Sin", "(", "A:1", ")", "*", "2.5", "-", "-3", ",", "4" },
                Enumerable.Range(0, s.DataCount).Select(s.GetValue));
            Assert.Equal(new[] { SymbolType.FunString, SymbolType.LeftBracket, SymbolType.Signal, SymbolType.RightBrachket,
                SymbolType.Multiplication, SymbolType.Number, SymbolType.Subtration, SymbolType.Number, SymbolType.Comma, SymbolType.Number },
                Enumerable.Range(0, s.DataCount).Select(s.GetSymbolType).ToArray());
        }

        [Theory]
        [InlineData("1/0", ErrorType.O7, -1)]
        [InlineData("2*a@b", ErrorType.O7, 3)]
        [InlineData("'A:1+2", ErrorType.O1, 0)]
        [InlineData("1+Foo(2)", ErrorType.O2, 2)]
        public void BadFormula_FailsWithTypeAndPosition(string formula, ErrorType type, int index)
        {
            ExpressionAnslysis ea = new ExpressionAnslysis();
            ea.SetExpression(formula);
            ea.Run();
            Assert.False(ea.m_isSuccee);
            Assert.Equal(type, ea.m_ErrorType);
            Assert.Equal(index, ea.m_EroorIndex);
        }

        [Fact]
        public void DecimalDivisor_Passes_AfterEarlierError()
        {
            ExpressionAnslysis ea = new ExpressionAnslysis();
            ea.SetExpression("1/0");
            ea.SetExpression("1/0.5");
            ea.Run();
            Assert.True(ea.m_isSuccee);
            Assert.Equal(3, ea.m_expressstore.DataCount);
        }
    }
}
