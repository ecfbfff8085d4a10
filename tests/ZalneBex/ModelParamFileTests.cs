using System.IO;
using ZalneBex;
using Xunit;

namespace Tests.ZalneBexTests
{
    public class ModelParamFileTests
    {
        [Fact]
        public void WrittenModalResultLoadsBackNamedAfterItsFile()
        {
            string path = Path.Combine(Path.GetTempPath(), "ZalneBexModel.xml");
            ModelParamFileInfo file = new ModelParamFileInfo { Nm = 2, ModelExperMethod = ModalMethod.MIMO, Mac = new[] { 1.0, 0.25 } };
            file.Params.Add(new ModelParam { Model = 1, Frequency = 12.5, DampingRatio = 0.02 });
            ModelParamFile.Write(path, file);

            ModelParamFileInfo read = ModelParamFile.Load(path);
            File.Delete(path);
            Assert.Equal("ZalneBexModel", read.Name);
            Assert.Equal(2, read.Nm);
            Assert.Equal(ModalMethod.MIMO, read.ModelExperMethod);
            Assert.Equal(new[] { 1.0, 0.25 }, read.Mac);
            Assert.Equal(12.5, read.Params[0].Frequency);
        }
    }
}
