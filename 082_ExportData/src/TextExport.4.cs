namespace ExportData
{
    public partial class TextExport : DataExport
    {
    }
}
