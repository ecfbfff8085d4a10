namespace ExportData
{
    public partial class TextExport : DataExport
    {
        public TextExport()
        {
            // txt文件缺省以Tab分隔，asc在SaveData中改为分号
            m_IsTxt = true;
            m_Fmt = "{0}\t";
            m_Fmt2 = "{0}";
            m_Separator = "\t";
        }
    }
}
