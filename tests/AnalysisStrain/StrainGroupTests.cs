extern alias AnalysisStrain;
using System.Collections.Generic;
using System.IO;
using Algorithm;
using Xunit;
using StrainGroup = AnalysisStrain::Algorithm.StrainGroup;

namespace Tests.AnalysisStrainTests
{
    public class StrainGroupTests
    {
        // A strain group with its algorithm, copied as Analysis.Clone copies each group for a new run:
        // the copy keeps the settings, and a setting changed on the copy stays the copy's own.
        [Fact]
        public void ACopiedGroupKeepsTheSettingsAndChangesOnlyItsOwn()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            StrainGroup group = new StrainGroup();
            group.m_AlgorithmQuery = new DHQuery();
            group.SetDir(Path.Combine(dir, "a"));
            group.CreateStrainAlgorithm();
            group.SetChnId(3);
            group.SetMinPPV(2.5f);

            StrainGroup copy = (StrainGroup)group.Clone(null, new PassParam { dictionary = new Dictionary<string, Signal>() }, Path.Combine(dir, "b"), true);
            copy.SetMinPPV(4f);

            Assert.Equal(3, copy.GetChnId());
            Assert.Equal(4f, copy.GetStrainAlgorithm().m_Param.MinPPV);
            Assert.Equal(2.5f, group.GetMinPPV());
            Assert.Equal(2.5f, group.GetStrainAlgorithm().m_Param.MinPPV);
        }
    }
}
