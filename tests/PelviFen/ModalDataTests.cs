using System.IO;
using PelviFen;
using Xunit;

namespace Tests.PelviFenTests
{
    public class ModalDataTests
    {
        private static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "clg_modal_" + Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void CombinePath_SuffixFollowsForceType()
        {
            Assert.Equal("M/Run1.ModalTransferData", ModalData.CombinePath("M/", ForceType.MEASUER_FORCE, "Run1"));
            Assert.Equal("M/Run1.ModalTimeData", ModalData.CombinePath("M/", ForceType.NOMEASURE_FORCE, "Run1"));
        }

        [Fact]
        public void SaveToFile_ThenLoad_RestoresMethodAndValidityFromHeader()
        {
            ModalData data = new ModalData { Dir = NewDir(), Name = "Run1" };
            data.Data.Datatype = ForceType.NOMEASURE_FORCE;
            data.Data.ModelExperMethod = ModalMethod.MIMO;
            data.Data.IsValid = true;
            Assert.True(data.SaveToFile());
            data.Dispose();

            ModalData loaded = new ModalData { Dir = data.Dir, Name = "Run1" };
            loaded.Data.Datatype = ForceType.NOMEASURE_FORCE;
            Assert.True(loaded.Load());
            Assert.Equal(ModalMethod.MIMO, loaded.Data.ModelExperMethod);
            Assert.True(loaded.Data.IsValid);
            Assert.Empty(loaded.Data.Signals);
            loaded.Dispose();
        }

        [Fact]
        public void Load_FileShorterThanHeader_Fails()
        {
            ModalData data = new ModalData { Dir = NewDir(), Name = "Bad" };
            File.WriteAllBytes(data.DataPath, new byte[] { 1, 2 });
            Assert.False(data.Load());
            data.Dispose();
        }
    }
}
