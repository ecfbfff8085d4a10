using ObdeVio;
using Xunit;

namespace Tests.ObdeVioTests
{
    public class MultiLanguageTests
    {
        [Fact]
        public void TextsComeFromTheShippedLanguageFile()
        {
            // config/ is the program's shipped settings folder, copied beside the test assembly.
            Assert.Equal("english", MultiLanguage.LanguageType);
            Assert.Equal("Yes", MultiLanguage.GetText(59));
            Assert.Equal("", MultiLanguage.GetText(12345));
        }
    }
}
