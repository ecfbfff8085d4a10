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
            using (var logo = new Bitmap(120, 90))
            {
                logo.Save(path);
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

        [Fact]
        public void SetTipInfoShowsTheText()
        {
            using (CloseProcessWindow window = NewWindow())
            {
                window.SetTipInfo("closing");
                Assert.Equal("closing", window.Controls.OfType<Label>().Single().Text);
            }
        }
    }
}
