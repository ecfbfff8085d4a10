/*
 * Loads a result table and a picture list from an output folder. The public ReadResultData takes
 * the first .txt file whose name ends with the localized SM_MM text and derives a name prefix by
 * removing that text. It parses the table with the private overload, then lists every .bmp as a
 * WpfLine. The private overload skips a header line, splits each following line on spaces into a
 * ResultData, and stops at the first empty line. It then flags the row with the largest
 * time-domain, 8K and 4K maximum.
 */
using Algorithm;
using ObdeVio;
using PreviewControl;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace MilaRix
{
    class ShockResultHelper
    {
        private const int MaxCount = 10000;
        /// <summary>
        /// Appends to lstResult without clearing it; a missing path leaves the list unchanged.
        /// </summary>
        private static void ReadResultData(string filePath, ref List<ResultData> lstResult)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return;
            }
            StreamReader reader = new StreamReader(filePath);
            // The first line is treated as a header; if it is empty, nothing is parsed.
            string readC = reader.ReadLine();
            if (!string.IsNullOrEmpty(readC))
            {
                readC = reader.ReadLine();
                // Reading stops at the first blank line, so any rows after it are ignored.
                while (!string.IsNullOrEmpty(readC))
                {
                    readC = readC.Trim();
                    string keyStr = "";
                    List<String> lst = new List<string>();
                    // Runs of spaces count as one separator and tabs are not separators, so "1
                    // 2.5 x" gives ["1","2.5","x"].
                    for (int i = 0; i < readC.Length; i++)
                    {
                        char da = readC[i];
                        if (da == ' ')
                        {
                            if (!string.IsNullOrEmpty(keyStr))
                            {
                                lst.Add(keyStr);
                                keyStr = "";
                            }
                        }
                        else
                        {
                            keyStr += da;
                        }
                    }
                    if (!string.IsNullOrEmpty(keyStr))
                    {
                        lst.Add(keyStr);
                        keyStr = "";
                    }
                    ResultData data = new ResultData(lst);
                    lstResult.Add(data);
                    readC = reader.ReadLine();
                }
            }
            reader.Close();
            reader.Dispose();

            // Strict > keeps the earliest row on ties, so maxima 3, 5, 5 flag row 1. At most one
            // row is flagged per column, and an empty list flags none.
            int maxTimeIndex = -1;
            float maxTimeValue = 0;
            for (int i = 0; i < lstResult.Count; i++)
            {
                ResultData data = lstResult[i];
                if (i == 0)
                {
                    maxTimeValue = data.m_TimeMax.m_MaxValue;
                    maxTimeIndex = 0;
                }
                else
                {
                    if (data.m_TimeMax.m_MaxValue > maxTimeValue)
                    {
                        maxTimeValue = data.m_TimeMax.m_MaxValue;
                        maxTimeIndex = i;
                    }
                }
            }
            if (maxTimeIndex != -1)
            {
                lstResult[maxTimeIndex].m_TimeMax.m_IsMaxValue = true;
            }

            // Same selection for the 8K maximum.
            int max8KIndex = -1;
            float max8KValue = 0;
            for (int i = 0; i < lstResult.Count; i++)
            {
                ResultData data = lstResult[i];
                if (i == 0)
                {
                    max8KValue = data.m_EightKMax.m_MaxValue;
                    max8KIndex = 0;
                }
                else
                {
                    if (data.m_EightKMax.m_MaxValue > max8KValue)
                    {
                        max8KValue = data.m_EightKMax.m_MaxValue;
                        max8KIndex = i;
                    }
                }
            }
            if (max8KIndex != -1)
            {
                lstResult[max8KIndex].m_EightKMax.m_IsMaxValue = true;
            }

            // Same selection for the 4K maximum.
            int max4KIndex = -1;
            float max4KValue = 0;
            for (int i = 0; i < lstResult.Count; i++)
            {
                ResultData data = lstResult[i];
                if (i == 0)
                {
                    max4KValue = data.m_FourKMax.m_MaxValue;
                    max4KIndex = 0;
                }
                else
                {
                    if (data.m_FourKMax.m_MaxValue > max4KValue)
                    {
                        max4KValue = data.m_FourKMax.m_MaxValue;
                        max4KIndex = i;
                    }
                }
            }
            if (max4KIndex != -1)
            {
                lstResult[max4KIndex].m_FourKMax.m_IsMaxValue = true;
            }
        }

        /// <summary>
        /// Both lists are cleared first, so a false result leaves them empty. It returns true
        /// whenever a usable table file is found, even if it holds no rows.
        /// </summary>
        public static bool ReadResultData(string outPutFileFolder, ref List<ResultData> lstResult, ref List<WpfLine> lstLine)
        {
            lstResult.Clear();
            lstLine.Clear();

            string mmStr = MultiLanguage.GetText((int)Define_Macro.SM_MM);
            DirectoryInfo folder = new DirectoryInfo(outPutFileFolder);
            // Only the first file GetFiles returns is used.
            FileInfo[] fis = folder.GetFiles("*" + mmStr + ".txt");
            if (fis == null || fis.Length == 0)
            {
                return false;
            }

            FileInfo fi = fis[0];
            string filePath = fi.FullName;
            string fileName = Path.GetFileNameWithoutExtension(filePath);
            if (!fileName.Contains(mmStr))
            {
                return false;
            }
            // All occurrences of the text are removed: with mmStr "MM", "Run1MM" gives the prefix
            // "Run1".
            string TriNameStr = fileName.Replace(mmStr, "");
            if (string.IsNullOrEmpty(TriNameStr))
            {
                return false;
            }

            ReadResultData(filePath, ref lstResult);

            FileInfo[] fis2 = folder.GetFiles("*.bmp");
            string picStr = MultiLanguage.GetText((int)Define_Macro.SM_PICTURE);
            foreach (FileInfo fi2 in fis2)
            {
                // The extension is kept. With picture text "Pic" and prefix "Run1", "Run1APic.bmp"
                // gives the name "Run1A.bmp" and the tri name "A.bmp".
                string currentLinesName = fi2.Name.Replace(picStr, "");
                string lineTriName = currentLinesName.Replace(TriNameStr, "");
                WpfLine line = new WpfLine(currentLinesName, fi2.FullName, lineTriName);
                lstLine.Add(line);
            }
            return true;
        }
    }
}
