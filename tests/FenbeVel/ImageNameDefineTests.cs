using FenbeVel;
using Xunit;

namespace Tests.FenbeVelTests
{
    public class ImageNameDefineTests
    {
        [Fact]
        public void InterfacePicturesMapToTheirFiles()
        {
            Assert.Equal(ImageNameDefine.BLUEBIGLOGOIMAGE, ImageNameDefine.GetImageName(ImageName.BigLogo));
            Assert.Equal(ImageNameDefine.TESTLOGOIMAGE, ImageNameDefine.GetImageName(ImageName.TestFile));
            Assert.Equal(ImageNameDefine.EXCELLOGOIMAGE, ImageNameDefine.GetImageName(ImageName.ExcelFile));
            Assert.Equal("", ImageNameDefine.GetImageName((ImageName)99));
        }
    }
}
