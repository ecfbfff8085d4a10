using System.Configuration;
using System.Runtime.CompilerServices;

namespace ParamSetup.Properties
{
	[CompilerGenerated]
	[System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance;

		public static Settings Default
		{
            get
			{
				return Settings.defaultInstance;
			}
		}

        public Settings()
		{
		}

        static Settings()
		{
			defaultInstance = (Settings)ApplicationSettingsBase.Synchronized((ApplicationSettingsBase)new Settings());
		}
        
    }


}
