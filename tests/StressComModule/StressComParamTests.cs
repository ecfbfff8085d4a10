extern alias StressComModule;
using System;
using System.Xml;
using Xunit;

namespace Tests.StressComModuleTests
{
    public class StressComParamTests
    {
        // StressComParam is internal: the project tree sets the Yu threshold through it and saves it with the
        // project's layout; DataView selects the first result at or above it
        static object NewParam()
        {
            Type type = typeof(StressComModule::MilaRix.StressComModule).Assembly.GetType("MilaRix.StressComParam");
            return Activator.CreateInstance(type, true);
        }

        static object Call(object param, string method, params object[] args)
        {
            return param.GetType().GetMethod(method).Invoke(param, args);
        }

        [Fact]
        public void YuValue_IsCheckedKeptAndSavedWithTheProject()
        {
            object param = NewParam();
            Assert.Equal("88", Call(param, "GetYuValue"));

            // a value that is no positive number is refused with a message and the threshold stays
            Assert.NotEmpty((string)Call(param, "SetYuValue", "-5"));
            Assert.NotEmpty((string)Call(param, "SetYuValue", ""));
            Assert.Equal("88", Call(param, "GetYuValue"));
            Assert.Equal("", Call(param, "SetYuValue", "92.5"));

            XmlDocument doc = new XmlDocument();
            XmlElement element = doc.CreateElement("StressComParam");
            doc.AppendChild(element);
            Call(param, "SaveLayOut", element);
            object loaded = NewParam();
            Call(loaded, "LoadLayOut", element);
            Assert.Equal("92.5", Call(loaded, "GetYuValue"));
        }
    }
}
