/*
 * Holds one signal value as text with its sample position, written as "value;pos" and parsed back
 * from that form.
 */
using System;
using System.Linq;

namespace ViewControl
{
    public class SignalValue
    {
        public string Value { get; set; }

        public long Pos { get; set; }

        public string GetFileStreamString()
        {
            return Value + ";" + Pos;
        }
        
        //strTemp格式为 值;位置，比如"64;100"
        public static void GetSignalValue(string strTemp,long defaultPos ,out string val, out long pos)
        {
            if (strTemp.Contains(";"))
            {
                //通过“;”生成参数值
                string[] strsTemp1 = strTemp.Split(';');
                val = strsTemp1[0];

                // Only the first two parts are used; a non-numeric position makes Convert.ToInt64
                // throw.
                pos = Convert.ToInt64(strsTemp1[1]);
            }
            else
            {//初始化

                val = strTemp;

                pos = defaultPos;
            }
        }

    }
}
