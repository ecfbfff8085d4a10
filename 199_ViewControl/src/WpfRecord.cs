/*
 * One recorded table row holding a name, string values, an index, a data position and a capture
 * time, with change notification for bound views. SaveLayOut writes the row as one pipe-separated
 * line of five fields: name, comma-joined values, index, position and time in DateTime binary
 * form. LoadLayOut reads the same fields in the same order; a stored line looks like
 * "A|1.5,2|3|1200|<binary>". SetGetValueTime is the only way to set the time; it updates both the
 * binary time and its display text.
 */
using System;
using System.IO;
using System.ComponentModel;
using ObdeVio;
using Algorithm;

namespace ViewControl
{
    public class WpfRecord : INotifyPropertyChanged
    {

        /// <summary>
        /// These names are passed to OnPropertyChanged, so GongKuangName changes are reported as
        /// "GongKuangName" and Index changes as "Index".
        /// </summary>
        const string XML_GONGKUANGNAME = "GongKuangName";

        const string XML_VALUES = "Values";

        const string XML_INDEX = "Index";

        const string XML_POS = "Pos";

        const string XML_DATETIME = "DateTime";


        /// <summary>
        /// 工况名字所处的索引
        /// </summary>
        public const int GongKuangNameIndex = 0;

        /// <summary>
        /// 采集时间对应的二进制数据的索引
        /// </summary>
        public const int AbsoluteTimeBinaryIndex = 4;

        /// <summary>
        /// 工况名字
        /// </summary>
        private string _GongKuangName;
        public string GongKuangName
        {
            get { return _GongKuangName; }
            // Raises PropertyChanged on every assignment, even when the value is unchanged.
            set
            {
                _GongKuangName = value;
                OnPropertyChanged(XML_GONGKUANGNAME);
            }
        }

        /// <summary>
        /// 表格中显示的各通道值列表
        /// row[0]为工况，
        /// row[1]为番号
        /// row[2]为n(采集时在当前工况下的采集次数)
        /// row[3]为通道1的值
        /// 以此类推
        /// </summary>
        public string[] Values
        {
            get;
            set;
        }

        private int _Index;
        public int Index
        {
            get { return _Index; }
            set
            {
                _Index = value;
                OnPropertyChanged(XML_INDEX);
            }
        }

        /// <summary>
        /// 采集时均值数据对应的数据点位置
        /// </summary>
        public long m_Pos;


        /// <summary>
        /// Set only through SetGetValueTime; it stays default(DateTime) until then.
        /// </summary>
        private DateTime m_DataTime;

        /// <summary>
        /// 表示数据采集的绝对时间，内部为二进制表示
        /// </summary>
        public long AbsoluteTimeBinary
        {
            // ToBinary keeps the DateTime kind, and LoadLayOut restores it with
            // DateTime.FromBinary.
            get { return m_DataTime.ToBinary(); }
        }

        /// <summary>
        /// 文字显示的数据采集的绝对时间
        /// 用于生成状态栏标题用
        /// </summary>
        private string _GetValueTime;
        public string GetValueTime
        {
            get { return _GetValueTime; }
            set
            {
                _GetValueTime = value;
                OnPropertyChanged("GetValueTime");
            }
        }

        public void SetGetValueTime(DateTime dateTime)
        {
            m_DataTime = dateTime;
            // The display text uses the current culture's default date and time format.
            GetValueTime = dateTime.ToString();
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public WpfRecord()
        {
            GongKuangName = "";
        }

        /// <summary>
        /// 更新当前值
        /// </summary>
        /// <param name="currentValus"></param>
        public void InitValues(string[] currentValus)
        {
            // A null or empty input leaves the existing Values as they are.
            if (currentValus == null || currentValus.Length == 0)
            {
                return;
            }

            // The array is reused when its length matches and replaced otherwise. Its contents are
            // copied, so the caller's array is never shared.
            if (Values == null || Values.Length != currentValus.Length)
            {
                Values = new string[currentValus.Length];
            }
            Array.Copy(currentValus, 0, Values, 0, currentValus.Length);
        }

        public void SaveLayOut(StreamWriter sw)
        {
            string str = "";
            //工况
            str += this.GongKuangName + "|";

            //数值
            string strValValue = "";
            string[] strValueArr = this.Values;
            if (strValueArr != null && strValueArr.Length >0)
            {
                for (int i = 0; i < strValueArr.Length; i++)
                {
                    // Values are joined with commas inside a pipe-separated line, so a value that
                    // contains ',' or '|' comes back split differently on load.
                    strValValue += strValueArr[i].ToString();
                    if (i != strValueArr.Length - 1)
                    {
                        strValValue += ",";
                    }
                }
            }
            // Null or empty Values write an empty second field.
            str += strValValue + "|";

            //番号
            str += this.Index + "|";

            //位置
            str += this.m_Pos + "|";

            //时间
            str += this.m_DataTime.ToBinary();
            

            sw.WriteLine(str);
        }

        public void LoadLayOut(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }
            string[] aryStr = str.Split(new char[] { '|' });
            // The line must carry all five fields, because indexes 1 to 4 are read without
            // checking the length.
            if (aryStr == null || aryStr.Length == 0)
            {           
                return;
            }

            //工况
            this.GongKuangName = aryStr[0];

            //数值
            string strValueArr = aryStr[1];
            
            // An empty values field leaves Values unchanged instead of clearing them.
            if (!string.IsNullOrEmpty(strValueArr))
            {
                string[] aryStrValue = strValueArr.Split(new char[] { ',' });
                this.InitValues(aryStrValue);
            }           

            //番号
            this.Index = ObdeVio.ExtFun.ToInt(aryStr[2]);

            //位置
            long.TryParse(aryStr[3], out this.m_Pos);

            //时间
            long dataTime=0;
            // A time that fails to parse becomes 0, and DateTime.FromBinary(0) gives
            // DateTime.MinValue.
            long.TryParse(aryStr[4],out dataTime);
            this.SetGetValueTime(DateTime.FromBinary(dataTime));
                       
        }

        #region INotifyPropertyChanged


        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
