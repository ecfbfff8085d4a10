extern alias ShockModule;
using System.Collections.Generic;
using System.IO;
using Xunit;
using SM = ShockModule::MilaRix;

namespace Tests.ShockModuleTests
{
    public class AlgorithmParamHelperTests
    {
        // AlgorithmParamHelper is internal: ShockManager loads the shock program's Param.ini through it, and the
        // processing-parameter view and the saved parameter file are built from what it reads
        static void Read(List<SM.AlgorithmParam> param, List<int> sequence, string file)
        {
            object[] args = { param, sequence, file };
            typeof(SM.AlgorithmParam).Assembly.GetType("MilaRix.AlgorithmParamHelper").GetMethod("ReadAlgorithmParam").Invoke(null, args);
        }

        static string Ini(params string[] lines)
        {
            string path = Path.Combine(Path.GetTempPath(), "ShockParam_" + System.Guid.NewGuid().ToString("N") + ".ini");
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void ReadAlgorithmParam_ReadsEachSectionAsTheParameterOfItsNumber()
        {
            string path = Ini(
                "[ParamCount]", "Count=3",
                "[Param0]", "Name=Low pass", "Type=0", "Fix=Hz", "Value=abc",
                "[Param1]", "Name=Mode", "Type=3", "Value=5", "ComboxCount=2",
                "ComboxName0=RMS", "ComboxValue0=1", "ComboxName1=Peak", "ComboxValue1=2",
                "[Param2]", "Name=Blocks", "Type=1", "Value=4",
                "[SaveSequence]", "Sequence=2,0,1");
            try
            {
                List<SM.AlgorithmParam> param = new List<SM.AlgorithmParam>();
                List<int> sequence = new List<int>();
                Read(param, sequence, path);

                Assert.Equal(3, param.Count);
                Assert.Equal(new[] { 0, 1, 2 }, param.ConvertAll(p => p.m_ParamId));
                Assert.Equal("Hz", param[0].m_Fix);
                // a number that does not parse falls back to 0; a drop-down value that is none of its items to the first item
                Assert.Equal("0", param[0].m_Value);
                Assert.Equal("1", param[1].m_Value);
                Assert.Equal("4", param[2].m_Value);
                Assert.Equal(new List<int> { 2, 0, 1 }, sequence);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ReadAlgorithmParam_ASectionWithoutNameEmptiesBothLists()
        {
            string path = Ini(
                "[ParamCount]", "Count=2",
                "[Param0]", "Name=Low pass", "Type=0", "Value=100",
                "[Param1]", "Type=1", "Value=4",
                "[SaveSequence]", "Sequence=0,1");
            try
            {
                List<SM.AlgorithmParam> param = new List<SM.AlgorithmParam>();
                List<int> sequence = new List<int>();
                Read(param, sequence, path);

                Assert.Empty(param);
                Assert.Empty(sequence);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
