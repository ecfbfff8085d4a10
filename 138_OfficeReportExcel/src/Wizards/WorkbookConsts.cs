/*
 * Holds fixed values used when a workbook is set up: the relationships namespace prefix and URI,
 * application and version numbers, and a default window layout.
 */
using System;
using DocumentFormat.OpenXml.Spreadsheet;

namespace OfficeReport.Excel.Wizards
{
    /// <summary>
    /// 一些运行Workbook必要的内置属性
    /// </summary>
    public struct WorkbookConsts
    {
        public const string Prefix = "r";
        public const string Uri = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        public const string ApplicationName = "xl";
        public const uint BuildVersion = 9302;
        public const bool FilterPrivacy = true;
        public const uint DefaultThemeVersion = 124226;
        public const uint CalculationId = 122211;
        /// <summary>
        /// Declared static readonly rather than const because WorkbookView is a class, so every
        /// reader shares this one instance.
        /// </summary>
        public static readonly WorkbookView DefaultWorkbookView = new WorkbookView
        {
            XWindow = 240,
            YWindow = 105,
            WindowWidth = 14805,
            WindowHeight = 8010,
            ActiveTab = 0
        };
    }
}
