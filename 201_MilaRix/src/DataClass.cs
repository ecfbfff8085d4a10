/*
 * Small value types: a time/value pair for peaks and valleys, and a result entry that saves to and
 * loads from a "time,value" string and can be ordered by value.
 */
using System;
using ObdeVio;

namespace MilaRix
{
    //峰值谷值信息
    internal struct PeakVallyInfo
    {
        public float m_Time;
        public float m_Value;

        public PeakVallyInfo(float time, float val)
        {
            m_Time = time;
            m_Value = val;
        }
    }

    //结果信息
    internal struct ResultInfo
    {
        const char SPLIT = ',';
        public float m_Time;
        public string m_Value;

        public ResultInfo(float time, string val)
        {
            m_Time = time;
            m_Value = val;
        }

        //参数是ToString()得到的值
        public ResultInfo(string saveString)
        {
            string[] vsStr = saveString.Split(SPLIT);
            m_Time = ExtFun.ToFloat(vsStr[0]);
            m_Value = vsStr[1];
        }

        public string GetSaveString()
        {
            return m_Time.ToString() + SPLIT.ToString() + m_Value;
        }

        public void Reset()
        {
            m_Time = 0;
            m_Value = "";
        }

        //按数值，降序排序
        public static int Sort(ResultInfo info1, ResultInfo info2)
        {
            float val1 = (float)ExtFun.ToFloat(info1.m_Value);
            float val2 = (float)ExtFun.ToFloat(info2.m_Value);
            if (val1 > val2)
                return -1;
            if (val1 < val2)
                return 1;

            float time1 = info1.m_Time;
            float time2 = info2.m_Time;
            if (time1 > time2)
                return 1;
            if (time1 < time2)
                return -1;

            return 0;

        }
    }
}
