/*
 * Describes one recorded signal value: its shown text, Y value, colour and unformatted backup
 * text, plus the data position, sampling status and read time shared by a record. The static
 * methods write a list of entries as one text line, parse such a line back, and read a range of
 * lines from a stream into a list of lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using ObdeVio;
using System.IO;
using Display;
using System.Linq;

namespace ViewControl
{
    /// <summary>
    /// 信号参数/值
    /// </summary>
    public class SignalValue
    {
        public SignalValue()
        {

        }

        /// <summary>
        /// Data position of the record; LoadLayOut gives every entry of a line the same value.
        /// </summary>
        public long m_DataPos;

        /// <summary>
        /// 采样状态 全部/正常数据/修正数据等等
        /// </summary>
        public string SampleStatus { get; set; }

        /// <summary>
        /// 取值时间
        /// </summary>
        public string GetValueTime { get; set; }

        private string _Value;

        /// <summary>
        /// 信号值
        /// </summary>
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        /// <summary>
        /// 值对应的Y坐标
        /// </summary>
        public float YValue { get; set; }

        private Color _FontColor;

        public Color FontColor
        {
            get { return _FontColor; }
            set
            {
                if (_FontColor != value)
                {
                    _FontColor = value;
                }
            }
        }

        /// <summary>
        /// Unformatted text kept alongside Value so the display can be reformatted; non-numeric
        /// markers are stored as they are.
        /// </summary>
        public string m_BackUpValue;

        /// <summary>
        /// Changes only the shown text; YValue and the backup are kept.
        /// </summary>
        public void ChangeValue(string val)
        {
            this.Value = val;
        }

        public void Dispose()
        {

        }

        #region 用于工程保存信号记录仪

        /// <summary>
        /// 用于工程保存信号记录仪
        /// </summary>
        public static void SaveLayOut(StreamWriter sw, List<SignalValue> lstSignalValue)
        {
            // An empty list writes nothing, not even a blank line.
            if (lstSignalValue.Count == 0)
            {
                return;
            }

            // Position, status and time are taken from the first entry only and written once as a
            // header, because LoadLayOut gives them to every entry of the line. The line reads
            // header|y,value,argb,backup|y,value,argb,backup.
            SignalValue sig0 = lstSignalValue[0];
            long dataPos = sig0.m_DataPos;
            string samplestatus = sig0.SampleStatus;
            string getvaluetime = sig0.GetValueTime;

            StringBuilder str = new StringBuilder();
            str.Append(dataPos.ToString() + ",");
            str.Append(samplestatus + ",");
            str.Append(getvaluetime + "|");


            for (int i = 0; i < lstSignalValue.Count; i++)
            {
                SignalValue sig = lstSignalValue[i];

                str.Append(sig.YValue + ",");
                str.Append(sig.Value + ",");
                str.Append(sig._FontColor.ToArgb().ToString() + ",");
                str.Append(sig.m_BackUpValue);

                // No trailing separator, so splitting on '|' yields the header plus exactly one
                // part per entry.
                if (i != lstSignalValue.Count - 1)
                {
                    str.Append("|");
                }
            }

            sw.WriteLine(str.ToString());
        }

        /// <summary>
        /// Null or empty input gives an empty list. Part 0 is the header, and each later part
        /// becomes one entry that receives the header fields. A position that fails to parse is
        /// left at 0 by TryParse.
        /// </summary>
        public static List<SignalValue> LoadLayOut(string str)
        {
            List<SignalValue> lstSignalValue = new List<SignalValue>();

            if (string.IsNullOrEmpty(str))
            {
                return lstSignalValue;
            }

            string[] vals = str.Split('|');

            string[] s0 = vals[0].Split(',');
            long dataPos;
            long.TryParse(s0[0], out dataPos);
            string samplestatus = s0[1];
            string getvaluetime = s0[2];

            for (int i = 1; i < vals.Length; i++)//去掉第一个：取值位置、采样状态
            {
                string s = vals[i];

                string[] ss = s.Split(',');

                SignalValue sig = new SignalValue();

                sig.m_DataPos = dataPos;
                sig.SampleStatus = samplestatus;
                sig.GetValueTime = getvaluetime;

                sig.YValue = ObdeVio.ExtFun.ToFloat(ss[0]);
                sig._Value = ss[1];
                sig._FontColor = Color.FromArgb(ObdeVio.ExtFun.ToInt(ss[2]));
                sig.m_BackUpValue = ss[3];

                lstSignalValue.Add(sig);
            }

            return lstSignalValue;
        }

        public static void LoadGetValueLayOut(StreamReader sr, long startIndex, long endIndex,
            ref List<List<SignalValue>> lstlst)
        {
            lstlst.Clear();

            long index = -1;
            for (string line = sr.ReadLine(); !string.IsNullOrEmpty(line); line = sr.ReadLine())
            {
                index++;

                if (index >= endIndex)
                {
                    break;
                }
                else if (index >= startIndex && index < endIndex)
                {
                    List<SignalValue> lstSignalValue = LoadLayOut(line);

                    if (lstSignalValue.Count > 0)
                    {
                        lstlst.Add(lstSignalValue);
                    }
                }
                else
                {
                    continue;
                }
            }
        }

        #endregion
    }
}
