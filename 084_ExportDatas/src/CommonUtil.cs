/*
 * Static, stateless helpers for the exporters, callable in any order. They turn units and
 * signal-type codes into the text forms and numeric codes the writers need, pick a path that does
 * not overwrite an existing file, build a timestamp format, choose a time base from the export
 * settings, and load a delimited text file into an Access table and then give that table a primary
 * key.
 */
using System;
using System.IO;
using ObdeVio;

namespace ExportDatas
{
    class CommonUtil
    {
        /// <summary>
        /// Only the superscript two is rewritten, so "m/s²" becomes "m/s^2"; a unit without it
        /// comes back unchanged.
        /// </summary>
        public static string GetUnit(string strUnit)
        {
            if (strUnit.Contains("²"))
            {
                strUnit = strUnit.Replace("²", "^2");
            }
            return strUnit;
        }

        /// <summary>
        /// Tries the plain name first, then appends -1, -2 and so on until no such file exists;
        /// with data.txt and data-1.txt present, "data" and ".txt" give data-2.txt. The file is
        /// only named here, not created.
        /// </summary>
        public static string GetFilePath(string folderPath, string fileName, string suffix)
        {
            string filePath = Path.Combine(folderPath, fileName + suffix);
            int fileNameExt = 1;

            while (File.Exists(filePath))
            {
                filePath = Path.Combine(folderPath, fileName + "-" + fileNameExt + suffix);
                fileNameExt++;
            }
            return filePath;
        }

        public static int GetUFFDirectionType(int Axis, int Dir)
        {
            return 1;
        }

        /// <summary>
        /// Maps signal-type codes to function-type codes by explicit groups; any code not listed,
        /// for example 2, gives 0.
        /// </summary>
        public static int GetUFFunctionType(int nSignalType)
        {
            int nResult = 0;

            switch (nSignalType)
            {
                case 1:
                case 4:
                case 25:
                    nResult = 1; //时间历程
                    break;
                case 11:
                case 12:
                case 26:
                case 34:
                case 45:
                case 46:
                case 47:
                case 48:
                case 49:
                    nResult = 4;
                    break;
                case 15:
                    nResult = 11;
                    break;
                case 27:
                    nResult = 6;
                    break;
                case 20:
                case 21:
                    nResult = 7;
                    break;
                default :
                    nResult = 0;
                    break;
            }

            return nResult;
        }

        public static int GetUFFOrdinateDataType(int nSignalType)
        {
            // Only SIG_CAVITOAXIS yields DOUBLE; SIG_PATH and every other type stay at FLOAT.
            int nResult = (int)eUFOrdinateDataType.FLOAT;
            switch (nSignalType)
            {
                case (int)eSignalType.SIG_PATH:
                    nResult = (int)eUFOrdinateDataType.FLOAT;
                    break;
                case (int)eSignalType.SIG_CAVITOAXIS:
                    nResult = (int)eUFOrdinateDataType.DOUBLE;
                    break;
                default:
                    nResult = (int)eUFOrdinateDataType.FLOAT;
                    break;
            }

            return nResult;
        }

        /// <summary>
        /// The base pattern already has one fractional digit, and the loop adds one more for each
        /// step from 2 up to the clamped value: 0 or 1 gives .f, 2 gives .ff, and 3 or more gives
        /// .fff.
        /// </summary>
        public static string GetTimeFormatString(int timeDigital)
        {
            string strTimeFormat = "yyyy-MM-dd HH:mm:ss.f";
            if (timeDigital >= 2)
            {
                if (timeDigital >= 3)
                {
                    timeDigital = 3;
                }
                for (var i = 2; i <= timeDigital; ++i)
                {
                    strTimeFormat += "f";
                }
            }
            return strTimeFormat;
        }

        /// <summary>
        /// Relative time always gives 0; otherwise GPS is checked before computer time, so 1 wins
        /// when both are set, and neither gives 0.
        /// </summary>
        public static int GetTimeType(Algorithm.ExportParam exportParam)
        {
            int nResult = 0;
            if (!exportParam.IsRelativeTime)
            {
                if (exportParam.IsGPSTime)
                {
                    nResult = 1;
                }
                else if (exportParam.IsComputerTime)
                {
                    nResult = 2;
                }
            }
            return nResult;
        }

        /// <summary>
        /// 获取信号名称
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public static string GetDesc(Algorithm.Signal signal)
        { 
            // A null or empty detail falls back to the localized default description.
            string desc = signal.GetSignalDetail();
            if (string.IsNullOrEmpty(desc))
                desc = ObdeVio.MultiLanguage.GetText(ObdeVio.eLanguageID.EXPORT_UFFDESCRIPTION);
            return desc;
        }

        /// <summary>
        /// 判断导出的文件大小是否超过限制
        /// </summary>
        /// <param name="sw"></param>
        public static bool CheckFileSizeLimit(ref StreamWriter sw)
        {
            return false;
        }

        /// <summary>
        /// 将ascii 文件 导入到access中 
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="fileName">TXT文件路径</param>
        /// <param name="columnName">主键名</param>
        /// <returns></returns>
        public static bool Txt2Access(Microsoft.Office.Interop.Access.Application access,string tableName, string fileName,string columnName)
        {
            try
            {
                // Imports as delimited text with no saved specification, the first row used as
                // field names, and the UTF-8 code page.
                access.DoCmd.TransferText(Microsoft.Office.Interop.Access.AcTextTransferType.acImportDelim, "", tableName, fileName, true,
                    System.Reflection.Missing.Value, System.Text.Encoding.UTF8.CodePage);
                // A ']' in either name would end the bracketed identifier in the statement below,
                // so such names return false; the imported table then has no key and the text file
                // is kept.
                if (tableName.IndexOf(']') >= 0 || columnName.IndexOf(']') >= 0)
                    return false;
                access.DoCmd.RunSQL(string.Format("alter table [{0}] add constraint PK_DORVAREN primary key([{1}])", tableName, columnName), System.Reflection.Missing.Value);
                // The text file is deleted only after the key was added; any exception along the
                // way returns false and may leave it in place.
                File.Delete(fileName);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
