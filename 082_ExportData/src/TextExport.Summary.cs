using LORDELIX = ObdeVio;

namespace ExportData
{
    /// <summary>
    /// 文本格式
    /// </summary>
    public partial class TextExport : DataExport
    {
    }
}
