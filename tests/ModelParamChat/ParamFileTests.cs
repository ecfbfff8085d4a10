extern alias ModelParamChat;
extern alias ShapeView;
using System.Collections.Generic;
using System.IO;
using PelviFen;
using ZalneBex;
using Xunit;
using ParamFile = ModelParamChat::ViewControl.ParamFile;
using ShapeHelper = ShapeView::MilaRix.ShapeHelper;

namespace Tests.ModelParamChatTests
{
    public class ParamFileTests
    {
        // 两个振型、两个测点方向("12X+"、"7Y-")的参数文件，第二个振型可缺数据块
        static ModalShape WriteAndRead(int scfcBlocks, double phase = -90)
        {
            ModelParamFileInfo file = new ModelParamFileInfo { Nm = 2, Noo = 2, Nii = 1 };
            file.Params.Add(new ModelParam { Model = 1, Frequency = 12.5, DampingRatio = 0.02 });
            file.Params.Add(new ModelParam { Model = 2, Frequency = 31.0, DampingRatio = 0.05 });
            file.FitData = new List<string> { "12X+", "7Y-" };
            file.Coord = new List<int> { 0, 0 };
            file.ModeScfcPhase = new List<ModeScfcPhase>();
            for (int m = 0; m < scfcBlocks; m++)
            {
                file.ModeScfcPhase.Add(new ModeScfcPhase { ScfcMag = 1.5 + m, ScfcPhase = phase });
                file.ModeScfcPhase.Add(new ModeScfcPhase { ScfcMag = 4.0 + m, ScfcPhase = phase });
            }
            string path = Path.Combine(Path.GetTempPath(), "ModelParamChat.model.para");
            ModelParamFile.Write(path, file);
            try
            {
                // 面板读取参数文件的方式：ZalneBex读入，再转为振型管理所用的振型文件
                return ParamFile.ToModalShape(ModelParamFile.Load(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ParamFile_GivesEachModeItsPointsAndAnimatedDisplacement()
        {
            ModalShape shape = WriteAndRead(2);

            Assert.Equal("ModelParamChat.model", shape.ShapeName);
            Assert.Equal(2, shape.GetShapeCount());
            ModalSingleShape mode2 = shape.GetShape(1);
            Assert.Equal(31.0, mode2.Frequency);
            Assert.Equal(0.05, mode2.DampingRatio);
            Assert.Equal(new[] { 12, 7 }, mode2.MeaShapes.ConvertAll(F => F.MeaNodeID));
            Assert.Equal(new[] { "X+", "Y-" }, mode2.MeaShapes.ConvertAll(F => F.Dir));

            // 相位-90：四分之一周期(25帧的6.25帧)时位移达幅值，"Y-"反号
            var y = ShapeHelper.CreateNodeData(mode2.MeaShapes[1], 6.25f);
            Assert.Equal(7, y.TestNo);
            Assert.Equal(-5.0, y.Y, 6);
            Assert.Equal(0.0, y.X);
            Assert.Equal(2.5, ShapeHelper.CreateNodeData(mode2.MeaShapes[0], 6.25f).X, 6);
        }

        [Fact]
        public void ModeWithoutItsDataBlock_HasNoPoints()
        {
            ModalShape shape = WriteAndRead(1);

            Assert.Equal(2, shape.GetShape(0).MeaShapes.Count);
            Assert.Empty(shape.GetShape(1).MeaShapes);
            Assert.Equal(31.0, shape.GetShape(1).Frequency);
        }
    
        [Theory]
        [InlineData(false, 1.5)]
        [InlineData(true, -1.5)]
        public void WithoutMeasuredForce_NegativePhaseSwingsTheOtherWay(bool notMeasured, double x)
        {
            // 未设IsCalPhase时相位取±90：测力时-30取-90，未测力时-30先转为330再取90
            ParamFile.IsNotMeasurePressure = notMeasured;
            try
            {
                ModalShape shape = WriteAndRead(1, -30);
                Assert.Equal(x, ShapeHelper.CreateNodeData(shape.GetShape(0).MeaShapes[0], 6.25f).X, 6);
            }
            finally
            {
                ParamFile.IsNotMeasurePressure = false;
            }
        }
    }
}
