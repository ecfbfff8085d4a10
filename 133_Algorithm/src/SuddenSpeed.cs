/*
 * Keeps a stored set of machine and channel pairs in one query value under a fixed key, written as
 * "machine-channel" entries joined by commas. GetLastSuddenSpeed parses that value into objects.
 * WriteSuddenSpeed reads the current set, adds or removes one pair, then writes the whole string
 * back through GetString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObdeVio;

namespace Algorithm
{
    class SuddenSpeed
    {
        const string KEYSTRING = "IsLastSuddenSpeed";
        public int m_MachineId;
        public int m_ChannelId;
        private SuddenSpeed(int machineId, int channelId)
        {
            m_MachineId = machineId;
            m_ChannelId = channelId;
        }
        public static List<SuddenSpeed> GetLastSuddenSpeed(IQuery mQuery)
        {
            var lstRet = new List<SuddenSpeed>();
            string strDataVlue = mQuery.GetDataValue(KEYSTRING);
            if (!string.IsNullOrEmpty(strDataVlue))
            {
                try
                {
                    string[] parts = strDataVlue.Split(',');
                    foreach (string item in parts)
                    {
                        string[] arrChannelType = item.Split('-');
                        
                        // Example: "3-7,3-8" yields the pairs (3,7) and (3,8).
                        var sSuddenSpeed = new SuddenSpeed(arrChannelType[0].ToInt(), arrChannelType[1].ToInt());
                        lstRet.Add(sSuddenSpeed);
                    }
                }
                catch
                {
                    // Any exception while parsing, such as an entry without '-', discards every
                    // pair, including those already parsed.
                    lstRet.Clear(); //清空所有数据
                }
            }
            return lstRet;
        }

        private static string GetString(List<SuddenSpeed> lstSuddenSpeed)
        {
            var strBuilder = new StringBuilder();
            if (lstSuddenSpeed != null && lstSuddenSpeed.Count > 0)
            {
                for (int i = 0; i < lstSuddenSpeed.Count; i++)
                {
                    var sSuddenSpeed = lstSuddenSpeed[i];
                    strBuilder.Append(sSuddenSpeed.m_MachineId.ToString() + "-");
                    strBuilder.Append(sSuddenSpeed.m_ChannelId.ToString());
                    // A comma is placed only between entries, so the output round-trips through
                    // GetLastSuddenSpeed.
                    if (i != lstSuddenSpeed.Count - 1)
                    {
                        strBuilder.Append(",");
                    }
                }
            }
            return strBuilder.ToString();
        }

        public static void WriteSuddenSpeed(IQuery mQuery, int machineId, int channelId, bool isSuddenSpeed)
        {
            var lstLastSuddenSpeed = GetLastSuddenSpeed(mQuery);
            // Only the first matching pair is removed when there are duplicates. Example:
            // "3-7,3-8" written with 3, 7 and false becomes "3-8", while a new pair with true is
            // appended at the end.
            var suddenSpeed = lstLastSuddenSpeed.Where(s => (s.m_MachineId == machineId) && (s.m_ChannelId == channelId)).FirstOrDefault();
            if (suddenSpeed != null)
            {
                if (!isSuddenSpeed)//如果不是突升突降转速信号，则删除该通道，其他情况不作处理
                    lstLastSuddenSpeed.Remove(suddenSpeed);
            }
            else
            {
                if (isSuddenSpeed)//如果字符串中vc 不存在，并且是突升突降转速信号，则添加进去
                {
                    var sSuddenSpeed = new SuddenSpeed(machineId, channelId);
                    lstLastSuddenSpeed.Add(sSuddenSpeed);
                }
            }
            var recordString = GetString(lstLastSuddenSpeed);
            mQuery.WriteDataValue(KEYSTRING, recordString);
        }
    }
}
