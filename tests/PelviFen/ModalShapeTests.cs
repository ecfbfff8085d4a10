using System.Collections.Generic;
using System.IO;
using Algorithm;
using PelviFen;
using Xunit;

namespace Tests.PelviFenTests
{
    public class ModalShapeTests
    {
        private static ModalSingleShape Single(double freq, int points, int refIndex = -1)
        {
            List<ModalMeaShape> mea = new List<ModalMeaShape>();
            for (int i = 0; i < points; i++)
                mea.Add(new ModalMeaShape { MeaNodeID = i + 1, IsRef = i == refIndex, Shape = new dcomplex { re = freq, im = i } });
            return new ModalSingleShape { Frequency = freq, DampingRatio = 0.02, MeaShapes = mea };
        }

        [Fact]
        public void SaveShape_ThenRead_KeepsShapesAndTakesPathFromFile()
        {
            ModalShape shape = new ModalShape { ShapeName = "S1", Path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dhmp") };
            shape.AddShape(Single(12.5, 2, 1));
            shape.AddShape(Single(30, 2));
            shape.SaveShape();

            ModalShape read = ModalShapeArchive.Read(shape.Path);
            Assert.Equal("S1", read.ShapeName);
            Assert.Equal(shape.Path, read.Path);
            Assert.Equal(2, read.GetShapeCount());
            Assert.Equal(30, read.GetShape(1).Frequency);
            Assert.True(read.GetShape(0).MeaShapes[1].IsRef);
            Assert.Equal(12.5, read.GetShape(0).MeaShapes[0].Shape.re);
        }

        [Fact]
        public void Read_NotAShapeFile_GivesNull()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "not xml");
            Assert.Null(ModalShapeArchive.Read(path));
        }

        [Fact]
        public void DelShape_RenumbersOrdersToPositions()
        {
            ModalShape shape = new ModalShape();
            shape.AddShape(Single(1, 1));
            shape.AddShape(Single(2, 1));
            shape.AddShape(Single(3, 1));
            shape.DelShape(1);
            Assert.Equal(2, shape.GetShapeCount());
            Assert.Equal(3, shape.GetShape(1).Frequency);
        }
    }
}
