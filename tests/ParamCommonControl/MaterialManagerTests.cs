using System.IO;
using Algorithm;
using ObdeVio;
using ParamCommonControl;
using ParamCommonControl.Setup.FatigueMaterialSetup;
using Xunit;

namespace Tests.ParamCommonControlTests
{
    public class MaterialManagerTests
    {
        // An S-N text file whose stress column holds a value with '<' is imported into the material file and read back.
        [Fact]
        public void ImportedPointsWithAMarkupCharacterAreStoredAndReadBack()
        {
            File.WriteAllText(ValteRio.MaterialFilePath, "<LORDELIX><Materials><Material MaterialID=\"7\" /></Materials></LORDELIX>");
            string txt = Path.GetTempFileName();
            File.WriteAllText(txt, "1000,250\r\n2000,<200\r\n");
            MaterialEntity material = new MaterialEntity(new MaterialInfo { m_nID = 7 });
            MaterialManager manager = new MaterialManager();
            try
            {
                Assert.True(manager.ImportTxtSn(txt, material));
                var points = manager.LoadXYInfo(material, 0);
                Assert.Equal(new[] { 1000f, 2000f }, points.ConvertAll(p => p.Key));
                Assert.Equal(250f, points[0].Value);
            }
            finally
            {
                File.Delete(txt);
                File.Delete(ValteRio.MaterialFilePath);
            }
        }
    }
}
