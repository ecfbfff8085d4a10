using System.Collections.Generic;
using MilaRix;
using PelviFen;
using Xunit;

namespace Tests.ModalSystemTests
{
    public class SpiritModuleMgrTests
    {
        private static SpiritModuleMgr WithProject()
        {
            SpiritProject project = new SpiritProject();
            project.SetProjectIndex(3);
            project.SpiritCfgItems = new List<SpiritCfg> { new SpiritCfg(3, 0, 5, 1f), new SpiritCfg(3, 1, 2, 0.5f) };
            SpiritModuleMgr mgr = new SpiritModuleMgr();
            mgr.SetSpiritProject(new List<SpiritProject> { project });
            mgr.SetPlanIdx(3, 0);
            return mgr;
        }

        [Fact]
        public void GetExistSingleShape_LeavesOutRemovedModes()
        {
            ModalShape shape = new ModalShape();
            shape.AddShape(new ModalSingleShape { Frequency = 10 });
            shape.AddShape(new ModalSingleShape { Frequency = 20 });
            shape.AddShape(new ModalSingleShape { Frequency = 30 });
            SpiritModuleMgr mgr = new SpiritModuleMgr();
            mgr.SetModalShape(shape);
            mgr.RemoveModalSingleShape(1);

            List<ModalSingleShape> left = mgr.GetExistSingleShape();
            Assert.Equal(new[] { 10d, 30d }, left.ConvertAll(s => s.Frequency));
        }

        [Fact]
        public void SetSpiritCfgIdx_MakesOnlyThatConfigMain()
        {
            SpiritModuleMgr mgr = WithProject();
            mgr.SetSpiritCfgIdx(1);
            List<SpiritCfg> cfgs = mgr.GetChosenSpiritProject().SpiritCfgItems;
            Assert.False(cfgs[0].IsMain);
            Assert.True(cfgs[1].IsMain);
            Assert.Equal(0.5f, mgr.GetMainRatio());
        }

        [Fact]
        public void GetPlanArrangement_GivesZeroBasedNodesOfExciters()
        {
            SpiritModuleMgr mgr = WithProject();
            mgr.SetExciterNum(2);
            Assert.Equal(new[] { 4, 1 }, mgr.GetPlanArrangement());
        }
    }
}
