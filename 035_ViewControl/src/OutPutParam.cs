/*
 * Holds output settings and appends measurement records as tab-separated lines to text files in
 * the output directory. SetInputDataFolder replaces OutPutPath only when the folder can be created
 * or already exists. WriteToTxt combines OutPutPath with a file name such as Surface1FileName, so
 * changing the folder redirects later records. Writes on one instance are serialized on a shared
 * lock object.
 */
using System;
using ObdeVio;
using System.IO;
using System.Dynamic;
using System.Windows;

namespace ViewControl
{
    /// <summary>
    /// 输出参数
    /// </summary>
    public class OutPutParam
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public OutPutParam()
        {
            //导出数据行数
            MaxRowCount = 3000;
            OutPutPath = ValteRio.Desktop;

            // WriteToTxt locks on this object, so concurrent calls on the same instance cannot
            // interleave their columns in a file.
            OBJ = new object();

            //显示测量数据
            IsShowMesaureView = true;
        }

        /// <summary>
        /// 导出数据行数
        /// </summary>
        public int MaxRowCount;

        /// <summary>
        /// 输出目录
        /// </summary>
        public string OutPutPath;

        /// <summary>
        /// 是否输出到txt文件
        /// </summary>
        public bool IsOutPutToTxt;

        /// <summary>
        /// 显示测量数据
        /// </summary>
        public bool IsShowMesaureView;

        #region 输出txt文件


        /// <summary>
        /// 文件名称
        /// </summary>
        public const string Surface1FileName = "Surface1.txt";

        /// <summary>
        /// 文件名称
        /// </summary>
        public const string Surface2FileName = "Surface2.txt";


        /// <summary>
        /// 设置输出目录
        /// </summary>
        /// <param name="inputFolder"></param>
        public void SetInputDataFolder(string inputFolder)
        {
            bool isdicomn = false;
            try
            {
                // CreateDirectory does nothing when the folder already exists. If it throws, for
                // example on a null or invalid path, isdicomn stays false and OutPutPath keeps its
                // previous value.
                Directory.CreateDirectory(inputFolder);
                isdicomn = true;
            }
            catch { }
            if (isdicomn == false || string.IsNullOrEmpty(inputFolder) == true || Directory.Exists(inputFolder) == false)
            {
                return;
            }
            try
            {
                //目录不是以“\\”结尾时添加目录分隔符
                if (!inputFolder.EndsWith(@"\"))
                {
                    // For example, C:\Data becomes C:\Data\, so the stored path always ends with a
                    // separator.
                    inputFolder = inputFolder + @"\";
                }
                OutPutPath = inputFolder;
            }
            catch { }
        }

        object OBJ;
        /// <summary>
        /// 数据写入
        /// </summary>
        /// <param name="isLastDatalst">是否最后一个数据</param>
        public void WriteToTxt(string FileName, float tongPingValue, float  amp1X, float  phase1X, float amp2X, float  phase2X, float renneliaValue,bool isLastDatalst=false)
        {
            lock (OBJ)
            {
                string path = Path.Combine(OutPutPath, FileName);

                // Opens in append mode, creating the file if it is missing. The writer is closed
                // at the end of each call, so every record is a separate open, append and close.
                StreamWriter sw = new StreamWriter(path, true);

                // Columns are the current time, tongPingValue, amp1X, phase1X, amp2X and phase2X
                // (each passed through ExtFun.Round with 2 or 0), then renneliaValue.
                sw.Write("{0}\t", DateTime.Now);
                sw.Write("{0}\t", tongPingValue);
                sw.Write("{0}\t", ObdeVio.ExtFun.Round(amp1X, 2));
                sw.Write("{0}\t", ObdeVio.ExtFun.Round(phase1X, 0));
                sw.Write("{0}\t", ObdeVio.ExtFun.Round(amp2X, 2));
                sw.Write("{0}\t", ObdeVio.ExtFun.Round(phase2X, 0));

                if (isLastDatalst == true)
                {
                    // Only the last record of a set gets the localized tag after the rennelia value.
                    string strRenneliaValueTemp = renneliaValue.ToString() + "(" + MultiLanguage.GetText(3295) + ")";
                    sw.Write("{0}\t", strRenneliaValueTemp);
                }
                else
                    sw.Write("{0}\t", renneliaValue);

                sw.WriteLine();

                // An empty line after the last record separates one data set from the next within
                // the file.
                if (isLastDatalst == true)
                    sw.WriteLine();

                sw.Flush();
                sw.Close();
            }
        }

        #endregion
    }
}
