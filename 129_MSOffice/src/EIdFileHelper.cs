/*
 * Writes channel-to-device mappings to an Excel worksheet and reads such a worksheet back. SaveEId
 * puts a localized marker text in cell (1,1), the column names across row 1 and one row per
 * channel from row 2, optionally with drop-down lists of IDs. LoadEId accepts a file only when
 * cell (1,1) equals that same marker, then rebuilds the column names and a list of cell texts per
 * channel. Both go through the static MSExcel helper and release it in a finally block.
 */
using ObdeVio;
using FenbeVel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MSOffice
{
    /// <summary>
    /// 导出和导入EId的文件操作类
    /// </summary>
    public class EIdFileHelper
    {
        /// <summary>
        /// 保存EId
        /// </summary>
        /// <param name="dicEIDValues"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool SaveEId(Dictionary<string, List<Dictionary<string, List<string>>>> dicEIDValues
            , List<string> lstColumnName, string fileName, bool bSaveSelectValue)
        {
            // Returns before the try, so no workbook is created and the finally block does not
            // run.
            if (dicEIDValues == null || dicEIDValues.Count == 0 || lstColumnName == null || lstColumnName.Count == 0) return false;

            try
            {
                //与导入匹配的正确的表头,通道描述
                string strCheckHead = MultiLanguage.GetText(7266); //    "端口描述";

                //创建工作簿
                MSExcel.Create(false);

                //增加通道描述
                MSExcel.SetCellValue(1, 1, strCheckHead);

                //设置表头
                for (int j = 0; j < lstColumnName.Count; j++)
                {
                    MSExcel.SetCellValue(1, j + 2, lstColumnName[j]);
                }
                //判断需要存储的通道数量:通道名称+汇控内部通道+具体的数据
                int nEIdCount = dicEIDValues.Count;
                // One array column for the channel name plus one per header name, so with 3 names
                // each row spans sheet columns 1 to 4.
                int nColumnNameCount = lstColumnName.Count + 1;
                object[,] vT = new object[nEIdCount, nColumnNameCount];

                int index = 0;
                // Tracks the worksheet row of the current channel: it starts under the header and
                // advances together with index.
                int column = 2; //从第二行开始保存数据
                foreach (string channelName in dicEIDValues.Keys)
                {
                    //通道名称
                    var vTextChannel = dicEIDValues[channelName];
                    vT[index, 0] = channelName;

                    // Element j goes to array column j+1 and sheet column j+2; a list longer than
                    // the header count overruns vT, and the catch returns false.
                    for (int j = 0; j < vTextChannel.Count; j++)
                    {
                        //一个字典所有的数量
                        var dicText = vTextChannel[j];

                        // Every key writes the same cell, so a dictionary with several keys leaves
                        // the last one enumerated.
                        foreach (var devicename in dicText.Keys)
                        {
                            //具体的内/外部通道名称
                            vT[index, j + 1] = devicename;

                            var lstIds = dicText[devicename];
                            // The IDs are comma-joined, e.g. ["a","b"] becomes "a,b".
                            if (bSaveSelectValue && lstIds != null && lstIds.Count > 0)
                            {
                                //设置单元格下拉选项
                                MSExcel.SetCellValidation(column, j + 2, string.Join(",", lstIds.ToArray()), true);
                            }
                        }
                    }
                    index++;
                    column++;
                }
                MSExcel.SetRangeValue(2, 1, nEIdCount, nColumnNameCount, vT, true);
                MSExcel.Format();

                //保存
                MSExcel.Save(fileName, false);
                return true;

            }
            catch
            {
                return false;
            }
            finally
            {
                MSExcel.Close();
            }
        }

        /// <summary>
        /// 导入EId
        /// </summary>
        public static bool LoadEId(string fileName, out Dictionary<string, List<string>> dicEIDValues, out List<string> lstColumnName)
        {
            // Assigned first so callers never receive null outputs, even when the file is missing.
            dicEIDValues = new Dictionary<string, List<string>>();
            lstColumnName = new List<string>();

            if (!File.Exists(fileName)) return false;

            try
            {
                if (!MSExcel.Open(fileName))
                {
                    WpfUtil.WinMsgBox(7268, DHMsgBoxIcon.Warning);
                    return false;
                }

                //判断是否正常的文件
                string str = MSExcel.GetCellValue(1, 1);
                string strCheckHead = MultiLanguage.GetText(7266); //     "端口描述";
                if (str != strCheckHead)
                {
                    WpfUtil.WinMsgBox(7269, DHMsgBoxIcon.Warning);
                    return false;
                }

                //获取行列数
                int iRow = 0;
                int iColumn = 0;
                MSExcel.GetUsedRange(ref iRow, ref iColumn);
                //从第二列开始，第 一列为端口描述
                for (int i = 2; i <= iColumn; i++)
                {
                    string strValue = MSExcel.GetCellValue(1, i);
                    lstColumnName.Add(strValue);
                }

                //获取范围里面的数据
                int rowCount = iRow - 1; //从第二行开始
                int columnCount = iColumn;
                // rowCount excludes header row 1, so a header-only sheet gives 0 rows, an empty
                // dictionary and a false result below.
                string[,] strValue2 = MSExcel.GetRangeValue(2, 1, rowCount, columnCount);
                for (int i = 0; i < rowCount; i++)
                {
                    string channelName = strValue2[i, 0];
                    // A repeated channel name appends to the same list, doubling its length so the
                    // count check rejects the file; a null name makes the dictionary throw, and
                    // the catch returns false.
                    if (!dicEIDValues.ContainsKey(channelName))
                    {
                        dicEIDValues.Add(channelName, new List<string>());
                    }
                    //从第二列开始
                    for (int j = 1; j < columnCount; j++)
                    {
                        string strCheckTip = strValue2[i, j];
                        dicEIDValues[channelName].Add(strCheckTip);
                    }
                }
                //判断导入的是否正确(列表名不为空，具体参数列表不为空)
                if (lstColumnName.Count == 0 || dicEIDValues.Count == 0)
                {
                    return false;
                }
                //比较参数个数
                foreach (string strKey in dicEIDValues.Keys)
                {
                    // Each row adds columnCount − 1 values, so with 2 column names a row of 2
                    // passes and a duplicated channel holding 4 fails.
                    if (dicEIDValues[strKey].Count != lstColumnName.Count)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                MSExcel.Dispose();
            }
        }
    }
}
