using System.IO;
using ObdeVio;
using Xunit;

namespace Tests.ObdeVioTests
{
    public class MultiLanguageTests
    {
        [Fact]
        public void TextsComeFromTheLanguageFileOfTheConfiguredLanguage()
        {
            Directory.CreateDirectory(Path.Combine(Utility.CfgDir, "english"));
            File.WriteAllText(Path.Combine(Utility.CfgDir, "LanguageConfig.xml"), "<config><languageType defaultLanguage=\"english\"/></config>");
            File.WriteAllText(Path.Combine(Utility.CfgDir, "english", "language.xml"), "<items><item id=\"58\" text=\"Cancel\"/><item id=\"59\" text=\"OK\"/></items>");

            Assert.Equal("english", MultiLanguage.LanguageType);
            Assert.Equal("OK", MultiLanguage.GetText(59));
            Assert.Equal("", MultiLanguage.GetText(12345));
        }
    }
}
