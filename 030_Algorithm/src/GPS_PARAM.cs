using System;
using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// GPS定位值（滤波后使用的位置）
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GPS_POS
    {
        public float fltLONG;       //经度
        public float fltLAT;        //纬度
        public float fltGPSHeight;  //高度(m)
    }

    /// <summary>
    /// 数采上传的一条GPS数据，文件中每条记录为8字节位置加一个GPS_PARAM。
    /// 树中没有给出字段顺序，这里按UTC时间、位置、星数、速度、里程的顺序排列（按字节紧凑）
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GPS_PARAM
    {
        public ushort nYear;        //UTC时间
        public byte nMonth;
        public byte nDay;
        public byte nHour;
        public byte nMinute;
        public byte nSecond;
        public byte nReserved;
        public uint nMicroSecond;
        public GPS_POS FilterUsePos;
        public int nVisCount;       //可视星数
        public int nTrackCount;     //跟踪（活动）星数
        public float fltVel3D;      //速度(m/s)
        public float fltTemperature;//里程(km)，GPS_SIGNAL_INDEX.GPS_TYPE_TEMPERATURE取此值

        /// <summary>
        /// 记录的UTC时间（不含微秒），时间字段无效时返回false
        /// </summary>
        public bool GetUTCTime(out DateTime time)
        {
            time = DateTime.MinValue;
            if (nYear < 1 || nMonth < 1 || nMonth > 12 || nDay < 1 || nDay > DateTime.DaysInMonth(nYear, nMonth)
                || nHour > 23 || nMinute > 59 || nSecond > 59)
            {
                return false;
            }
            time = new DateTime(nYear, nMonth, nDay, nHour, nMinute, nSecond, DateTimeKind.Utc);
            return true;
        }
    }

    /// <summary>
    /// GPS绝对时间：到秒的时间和微秒（AnalysisTime.Query("GPSTime")的结果）
    /// </summary>
    public class GpsTime
    {
        public DateTime time;
        public int us;
    }
}
