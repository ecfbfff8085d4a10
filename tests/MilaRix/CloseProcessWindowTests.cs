using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MilaRix;
using Xunit;

namespace Tests.MilaRixTests
{
    public class CloseProcessWindowTests
    {
        static CloseProcessWindow NewWindow()
        {
            string path = Path.Combine(ObdeVio.Utility.ImagesDir, "logo.PNG");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // 窗口一直开着logo文件，已有的文件不再重写
            if (!File.Exists(path))
            using (var logo = new Bitmap(120, 90))
            using (FileStream file = File.Create(path))
            {
                logo.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            }
            return new CloseProcessWindow();
        }

        [Fact]
        public void LogoIsScaledToThePictureBox()
        {
            using (CloseProcessWindow window = NewWindow())
            {
                Image image = window.Controls.OfType<PictureBox>().Single().Image;
                Assert.Equal(new Size(40, 40), image.Size);
            }
        }
    }
}
