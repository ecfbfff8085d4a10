using System;
using System.IO;
using FuntionLib;
using ObdeVio;
using Xunit;

namespace Tests.FuntionLibTests
{
    /// <summary>
    /// Tests that change process-wide state (the Funtion singleton, Utility.ImportsDir, the current
    /// directory) run one at a time, and apart from all others.
    /// </summary>
    [CollectionDefinition("FuntionLib.Funtion", DisableParallelization = true)]
    public class FuntionCollection { }

    internal static class FunXml
    {
        public const string Twice = "<funs><fun name=\"Twice\" depict=\"x2\" label=\"1\"><item count=\"1\">public double Twice(double x) { return x * 2; }</item></fun>"
            + "<fun name=\"Sin\" depict=\"\" label=\"1\"><item count=\"1\">bad</item></fun></funs>";

        /// <summary>
        /// Writes Imports/fun/fun.xml in a temporary folder and rebuilds the table from it.
        /// </summary>
        public static void Load(string xml)
        {
            string old = Utility.ImportsDir;
            string dir = Path.Combine(Path.GetTempPath(), "funtest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "fun"));
            File.WriteAllText(Path.Combine(dir, "fun", "fun.xml"), xml);
            Utility.ImportsDir = dir;
            try { Funtion.GetFuntion().ReInitFunc(); }
            finally { Utility.ImportsDir = old; Directory.Delete(dir, true); }
        }
    }

    [Collection("FuntionLib.Funtion")]
    public class FuntionTests
    {
        [Fact]
        public void SystemFunctions_MapToMathWithAllowedCounts()
        {
            Funtion f = Funtion.GetFuntion();
            f.ReInitFunc();
            Assert.Equal(Funtion.SYSTEM_FUN_COUNT, f.GetFunNamelist().Count);
            Assert.Equal("Math.Sin", f.GetFunName("Sin"));
            Assert.Equal(1, f.GetPerParamCount("Log"));
            Assert.False(f.ContainsFun("sin"));
        }

        [Fact]
        public void UserFunctions_FollowSystemOnes_FirstNameWins_Removable()
        {
            FunXml.Load(FunXml.Twice);
            try
            {
                Funtion f = Funtion.GetFuntion();
                Assert.Equal(16, f.GetFunNamelist().Count);
                Assert.Equal("Twice", f.GetFunNamelist()[15]);
                Assert.Equal("x2", f.GetDepict("Twice"));
                Assert.Equal(1, f.GetPerParamCount("Twice"));
                Assert.Contains("return x * 2;", f.GetFunStr("Twice"));
                Assert.Equal("Math.Sin", f.GetFunName("Sin"));
                f.RemoveSysDict("Twice");
                Assert.False(f.ContainsFun("Twice"));
            }
            finally { Funtion.GetFuntion().ReInitFunc(); }
        }
    }
}
