/*
 * Holds the report root folder, computed once by the static constructor as the folder Report under
 * Utility.CfgDir.
 */
namespace CommonReport
{
    using ObdeVio;
    using System.IO;

    class ReportConst
    {
        private const string ReportFolderName = "Report";

        /// <summary>
        /// 报告根目录
        /// </summary>
        public static readonly string ReportRootFolder;


        static ReportConst()
        {
            ReportRootFolder = Path.Combine(Utility.CfgDir,ReportFolderName);
        }

    }
}
