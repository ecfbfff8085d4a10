using Algorithm;
using ExportDataPlugin;
using ObdeVio;

namespace ExportData
{
    /// <summary>
    /// The class that ExportDataPluginManage creates from an export library listed under
    /// DataExportManage: it tells the manager the library's key and name. This library exports
    /// through Export.OutPut and has no form of its own, so mainForm is left as it is.
    /// </summary>
    public class ExportDataPlugin : ExportDataPluginInterface
    {
        public override PluginInfo GetPluginInfo(ref IExportData mainForm, bool noForm = true)
        {
            return new PluginInfo()
            {
                Key = "3E5D1B7A-6C2F-4F0B-9A41-0820E4D1C082".ToGuid(),
                Name = "ExportData",
            };
        }
    }
}
