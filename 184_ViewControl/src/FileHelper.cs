/*
 * Exports records to a text or spreadsheet file in batches. FileHelper.SaveFile picks a saver by
 * filter index. The saver calls the ReadRecord delegate for one slice of raw records at a time,
 * loads each into a WpfRecord, and passes them to GetExportData, which lays them out as row lists.
 * Rows hold either one record each (horizontal) or one field each (vertical). showTip and hideTip
 * bracket each batch, and failures come back as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObdeVio;

namespace ViewControl
{
    class FileHelper
    {
        public static bool SaveFile(string fileName, int filterIndex, int totalCount, Action<string> showTip, Action hideTip
            , List<string> lstHeader, Func<string, int, int, bool, List<string>> ReadRecord, bool isVerticalExport, List<string> lstDetail)
        {
            ISave saveObj = null;
            // Filter index 1 selects plain text; every other index, including 0, goes to
            // ExcelSave.
            if (filterIndex == 1)
            {
                saveObj = new TextSave();
            }
            else
            {
                saveObj = new ExcelSave();
            }
            bool isSuccess = saveObj.SaveFile(fileName, totalCount, showTip, hideTip, lstHeader, ReadRecord, isVerticalExport, lstDetail);
            return isSuccess;
        }
    }

    abstract class ISave
    {
        public abstract bool SaveFile(string fileName, int totalCount, Action<string> showTip, Action hideTip
            , List<string> lstHeader, Func<string, int, int, bool, List<string>> ReadRecord, bool isVerticalExport, List<string> lstDetail);

        /// <summary>
        /// Caps a batch at about one million cells: with 50 columns a read asks for 1000000 / 50 =
        /// 20000 records.
        /// </summary>
        protected static int GetReadCount(int columnCount)
        {
            return 1000000 / columnCount;
        }

        /// <summary>
        /// Horizontally the result is a header row, an optional detail row, then one row per record
        /// with index, time, station name and each signal value. Vertically it is transposed: one
        /// row per column header, starting with the header text and an optional detail cell, then
        /// that field for every record.
        /// </summary>
        protected static List<List<string>> GetExportData(List<WpfRecord> lstRecord, bool IsVerticalExport, List<string> lstColumnHeader, List<string> lstDetail, bool isNeedHorizonHeader = true)
        {
            CommonIniFile iniFile = new CommonIniFile(ValteRio.HardWareCfgPath);
            // A missing IsStaticChatExportDetail key counts as 1, so detail is included unless the
            // config sets another value.
            bool isExportDetial = iniFile.ReadInt("SystemParameter", "IsStaticChatExportDetail", 1) == 1;

            List<List<string>> lstlstData = new List<List<string>>();
            if (!IsVerticalExport)
            {
                if (isNeedHorizonHeader)
                {
                    lstlstData.Add(lstColumnHeader);
                }
                // Detail follows the header flag, so batches that skip the header also skip the
                // detail row.
                if (isExportDetial && isNeedHorizonHeader)
                {
                    lstlstData.Add(lstDetail);
                }

                for (int i = 0; i < lstRecord.Count; i++)
                {
                    var record = lstRecord[i];
                    var signalValues = record.SignalValues;
                    // Records without signal values are left out, so the exported index column can
                    // jump over them.
                    if (signalValues == null || signalValues.Length == 0)
                    {
                        continue;
                    }
                    var lstData = new List<string>();
                    lstData.Add(record.Index.ToString());
                    lstData.Add(record.GetValueTime);
                    lstData.Add(record.GongKuangName);
                    for (int j = 0; j < signalValues.Length; j++)
                    {
                        lstData.Add(signalValues[j].Value.ToString());
                    }
                    lstlstData.Add(lstData);
                }
            }
            else
            {
                // Header positions 0 to 2 are used for index, time and station; signal columns
                // start at header position 3, which maps to SignalValues[0].
                List<string> lstIndexData = new List<string>();
                lstIndexData.Add(lstColumnHeader[0]);
                if (isExportDetial)
                {
                    // The index row's detail cell holds the localized serial-number label, while
                    // the time and station rows get empty detail cells to keep cells aligned.
                    lstIndexData.Add(MultiLanguage.GetText((int)LType.LangStaticMainView.SerialNumber));
                }
                foreach (var record in lstRecord)
                {
                    lstIndexData.Add(record.Index.ToString());
                }
                lstlstData.Add(lstIndexData);

                List<string> lstDateData = new List<string>();
                lstDateData.Add(lstColumnHeader[1]);
                if (isExportDetial)
                {
                    lstDateData.Add("");
                }
                foreach (var record in lstRecord)
                {
                    lstDateData.Add(record.GetValueTime.ToString());
                }
                lstlstData.Add(lstDateData);

                List<string> lstStationData = new List<string>();
                lstStationData.Add(lstColumnHeader[2]);
                if (isExportDetial)
                {
                    lstStationData.Add("");
                }

                foreach (var record in lstRecord)
                {
                    lstStationData.Add(record.GongKuangName.ToString());
                }
                lstlstData.Add(lstStationData);
                for (int i = 3; i < lstColumnHeader.Count; i++)
                {
                    List<string> lstSignalData = new List<string>();
                    lstSignalData.Add(lstColumnHeader[i]);
                    if (isExportDetial)
                    {
                        lstSignalData.Add(lstDetail[i]);
                    }
                    foreach (var record in lstRecord)
                    {
                        // A record with fewer signal values than headers gets an empty cell here,
                        // so every row has the same length.
                        if (record.SignalValues.Length > (i - 3))
                        {
                            lstSignalData.Add(record.SignalValues[i - 3].Value.ToString());
                        }
                        else
                        {
                            lstSignalData.Add("");
                        }
                    }
                    lstlstData.Add(lstSignalData);
                }
            }
            return lstlstData;
        }
    }

    class TextSave : ISave
    {
        private const string strFormat = "{0,-10}";
        public override bool SaveFile(string fileName, int totalCount, Action<string> showTip, Action hideTip
            , List<string> lstHeader, Func<string, int, int, bool, List<string>> ReadRecord, bool isVerticalExport, List<string> lstDetail)
        {
            bool bret = false;
            try
            {
                System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, false);
                //数据库检索缓存控制  
                int readCount = 1000000 / (lstHeader.Count);
                int total = totalCount / readCount;
                // Rounds the batch count up: 45000 records at 20000 per read is 2 full reads plus
                // a remainder, so 3. A total of 0 means no reads and an empty file.
                if (totalCount % readCount != 0)
                {
                    total++;
                }
                int offset = 0;
                for (int i = 0; i < total; i++)
                {
                    string strTipFormat = StaticGlobal.CommonTipFormat
                        + "  (" + (i + 1) + "/" + total + ")批次";
                    var arrList = ReadRecord.Invoke(strTipFormat, offset, readCount, true);
                    var exportRecordList = new List<WpfRecord>();
                    for (int j = 0; j < arrList.Count; j++)
                    {
                        var record = new WpfRecord();
                        record.LoadLayOut(arrList[j]);
                        // Index is 1-based across the whole export, so the first record of a
                        // second 20000-record batch gets 20001.
                        record.Index = (offset + j + 1);
                        exportRecordList.Add(record);
                    }
                    showTip.Invoke("正在整合txt数据");
                    // Horizontal mode asks for the header and detail rows only in the first batch.
                    // The vertical layout starts every row with header text, so each batch writes
                    // its own block of rows.
                    var lstlstData = GetExportData(exportRecordList, isVerticalExport, lstHeader, lstDetail, !isVerticalExport && i == 0);
                    WriteText(lstlstData, sw);
                    hideTip.Invoke();
                    // offset advances by the number of records actually returned, not by
                    // readCount.
                    offset += arrList.Count;
                    lstlstData.Clear();
                    exportRecordList.Clear();
                    arrList.Clear();
                }
                sw.Close();
                sw.Dispose();
                sw = null;
                bret = true;
            }
            catch
            {
                // Any exception from opening, reading or writing is reported only as false.
                bret = false;
            }
            return bret;
        }

        private static void WriteText(List<List<string>> lstlstData, System.IO.StreamWriter sw)
        {
            for (int i = 0; i < lstlstData.Count; i++)
            {
                List<string> lstData = lstlstData[i];
                if (lstData == null || lstData.Count == 0)
                {
                    continue;
                }
                for (int j = 0; j < lstData.Count; j++)
                {
                    // Each cell is left-aligned and padded to at least 10 characters; longer
                    // values are written whole, so columns line up only while cells fit in 10.
                    sw.Write(string.Format(strFormat, lstData[j]));
                }
                sw.WriteLine();
            }
        }
    }
}
