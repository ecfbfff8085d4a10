using System.CodeDom.Compiler;
using FuntionLib;
using Xunit;

namespace Tests.FuntionLibTests
{
    public class CreateAssemblyTests
    {
        [Fact]
        public void CompileMyCode_LoadsAssembly_OrReportsErrors()
        {
            CreateAssembly ca = new CreateAssembly();
            ca.CompileMyCode("namespace N { public class C { public int F() { return 41 + 1; } } }");
            Assert.True(ca.m_IsSuccee);
            object c = ca.m_Assembly.CreateInstance("N.C");
            Assert.Equal(42, c.GetType().GetMethod("F").Invoke(c, null));

            ca.CompileMyCode("namespace N { public class C { int F() { return y; } } }");
            Assert.False(ca.m_IsSuccee);
            Assert.Null(ca.m_Assembly);
            Assert.Contains("CS0103", ca.m_errorMessage);
        }

        // A formula that compiles with only a warning (an unused local) is a good compile.
        [Fact]
        public void CompileMyCode_WarningOnly_KeepsAssembly()
        {
            CreateAssembly ca = new CreateAssembly();
            ca.CompileMyCode("namespace N { public class C { public int F() { int unused; return 42; } } }");
            Assert.True(ca.m_IsSuccee);
            object c = ca.m_Assembly.CreateInstance("N.C");
            Assert.Equal(42, c.GetType().GetMethod("F").Invoke(c, null));
        }

        [Fact]
        public void DefineCode_ErrorLineMinus7_IsUserLine()
        {
            CodeString code = new CodeString();
            CreateAssembly ca = new CreateAssembly();
            CompilerErrorCollection errors = null;
            ca.CompileMyDefineCode(code.GetBaseSource("Twice", "public double Twice(double x)\r\n{ return y; }"), ref errors);
            Assert.False(ca.m_IsSuccee);
            Assert.Equal(2, errors[0].Line - 7);

            errors = null;
            ca.CompileMyDefineCode(code.GetBaseSource("Twice", "public double Twice(double x) { return x * 2; }"), ref errors);
            Assert.True(ca.m_IsSuccee);
            Assert.Null(errors);
        }
    }
}
