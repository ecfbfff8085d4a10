using System.IO;
using Algorithm;
using DHPolyMaxCalc;
using ObdeVio;
using ZalneBex;
using Xunit;

namespace Tests.DHPMCTests
{
    public class PolyMaxTests
    {
        static string Tmp(string name) { return Path.Combine(Path.GetTempPath(), name); }

        static void WriteInputs(int frfLength)
        {
            // Nii=1, Noo=2, Nff=3, 阶次 2..3
            Utility.BinarySerialize(Tmp("Pm_x-Data.dHat"), new double[] { 1, 2, 3 });
            Utility.BinarySerialize(Tmp("Pm_y-Data.dHat"), new dcomplex[frfLength]);
            Utility.BinarySerialize(Tmp("Pm_p-Data.dHat"), new double[] { 1, 2, 3, 2, 3, 1, 10, 1, 5, 2 });
            File.Delete(Tmp("Pm_r-Data.dHat"));
        }

        [Fact]
        public void CalculateReadsTheExchangeFilesAndWritesResultsSizedByOrdersAndInputs()
        {
            WriteInputs(6);
            PolyMax.Calculate();
            Assert.False(File.Exists(Tmp("Pm_y-Data.dHat")));
            PolyMaxResult r = (PolyMaxResult)Utility.BinaryDeserialize(Tmp("Pm_r-Data.dHat"));
            // nb = 3-2+1 = 2 个阶次, nn = 3*1 极点每阶
            Assert.Equal(0, r.Flag);
            Assert.Equal(6, r.Stable.Length);
            Assert.Equal(6, r.Freq.Length);
            Assert.Equal(6, r.Part.Length);
        }

        [Fact]
        public void CalculateWritesNoResultWhenFrfLengthDoesNotMatchTheParameters()
        {
            WriteInputs(5);
            PolyMax.Calculate();
            Assert.False(File.Exists(Tmp("Pm_r-Data.dHat")));
        }
    }
}
