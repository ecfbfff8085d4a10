namespace ViewControl
{
    /// <summary>
    /// Text ids the test data export hands to WpfUtil.SaveFile: the file-type filter and the
    /// dialog title. 4030 is SaveFile's own default title; the CSV filter id is chosen.
    /// </summary>
    public static class FileFilters
    {
        public const int CsvFileFilter = 4076;
        public const int Save = 4030;
    }
}
