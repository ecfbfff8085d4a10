namespace Channel
{
    /// <summary>
    /// 采样参数设置
    /// </summary>
    public class SAMPLE_CONDITION
    {
        /// <summary>
        /// 是否为时间类型
        /// </summary>
        /// <param name="nType">采集条件类型</param>
        /// <returns>true为时间，false为其他类型</returns>
        public static bool IsValueTypeTime(int nType)
        {
            // Only codes 0 and 1 count as time values; every other code, including negatives,
            // returns false.
            bool bValueTypeTime = false;
            switch (nType)
            {
                // Code 0 is shared by CONTINUE_STORE, HAND_TRIG, MS_DATA_TYPE and RATE_HZ, and
                // code 1 by TRIG_STORE, LEVEL_TRIG, S_DATA_TYPE and RATE_S, so the result does not
                // depend on which of these groups the caller means.
                case 0:
                case 1:
                    bValueTypeTime = true;
                    break;

            }
            return bValueTypeTime;
        }
        /// <summary>
        /// 连续采集
        /// </summary>
        public const int CONTINUE_STORE = 0;
        /// <summary>
        /// 触发单步采集
        /// </summary>
        public const int TRIG_STORE = 1;
        /// <summary>
        /// 循环采集
        /// </summary>
        public const int VALROLOR_TRIG_STORE = 2;
        /// <summary>
        /// IO循环采集
        /// </summary>
        public const int IO_TRIG_STORE = 3;
        /// <summary>
        /// 声触发采集
        /// </summary>
        public const int SOUND_TRIG_STORE = 4;
        /// <summary>
        /// 手动触发采集
        /// </summary>
        public const int SOLTADOR_TRIG_STORE = 5;
        /// <summary>
        /// 谐波采集
        /// </summary>
        public const int ROTATE_TRIG_STORE = 6;
        /// <summary>
        /// 信号触发
        /// </summary>
        public const int SIGNAL_SIGNAL_STORE = 7;
        /// <summary>
        /// 手动触发
        /// </summary>
        public const int HAND_TRIG = 0;
        /// <summary>
        /// 电平采集
        /// </summary>
        public const int LEVEL_TRIG = 1;
        /// <summary>
        /// 定时采集
        /// </summary>
        public const int TIME_TRIG = 2;
        /// <summary>
        /// 测点采集
        /// </summary>
        public const int EXTRA_TRIG = 3;
        /// <summary>
        /// 信号触发
        /// </summary>
        public const int SIGNAL_TRIG = 4;
        /// <summary>
        /// IO触发
        /// </summary>
        public const int IO_INPUT_TRIG = 5;
        /// <summary>
        /// 信号时间
        /// </summary>
        public const int TIME_SIGNAL_TRIG = 6;
        /// <summary>
        /// 以ms为单位
        /// </summary>
        public const int MS_DATA_TYPE = 0;
        /// <summary>
        /// 以s为单位
        /// </summary>
        public const int S_DATA_TYPE = 1;
        /// <summary>
        /// 以m为单位
        /// </summary>
        public const int C_DATA_TYPE = 2;
        /// <summary>
        /// 以h为单位
        /// </summary>
        public const int K_DATA_TYPE = 3;
        /// <summary>
        /// 以d为单位
        /// </summary>
        public const int MB_DATA_TYPE = 4;
        /// <summary>
        /// 以Hz为单位
        /// </summary>
        public const int RATE_HZ = 0;
        /// <summary>
        /// 以s为单位
        /// </summary>
        public const int RATE_S = 1;
        /// <summary>
        /// 以样本为单位
        /// </summary>
        public const int RATE_SAMPLES = 2;
        /// <summary>
        /// The EDIT_ codes are not consecutive (1, 2, 4, 5 and 7 are unused), so code that loops
        /// over them must not assume a dense range.
        /// </summary>
        public const int EDIT_STORE_TYPE = 0;
        public const int EDIT_DELAYVALUE = 3;
        public const int EDIT_START_TRIGTYPE = 6;
        public const int EDIT_START_TIME = 8;
        public const int EDIT_CYC_TRIG = 9;
        public const int EDIT_START_TIME_VALUE = 10;
        public const int EDIT_END_TIMETYPE = 11;
        public const int EDIT_END_TIME = 12;
        public const int EDIT_END_VALUE = 13;
        public const int EDIT_END_TRIGTYPE = 14;
        public const int EDIT_SAPLEFREQ = 15;
        public const int EDIT_END_VALUETYPE = 16;
        public const int EDIT_DELAY_VALUETYPE = 17;
        public const int EDIT_DELAY_TYPE = 18;
        public const int EDIT_HIGH_SAMPLE = 19;
        public const int EDIT_HIGH_SAMPLE_TOLOW = 20;
        public const int EDIT_SINGAL_TIME_END_VALUE = 21;
        public const int EDIT_SINGAL_TIME_END_VALUETYPE = 22;
        public const int EDIT_START_AB_TIME = 23;
        /// <summary>
        /// MAX_TEAM_COUNT is 7, matching the seven trigger codes 0 to 6 above; the eight store
        /// codes 0 to 7 are one more.
        /// </summary>
        public const int MAX_TEAM_COUNT = 7;
        /// <summary>
        /// 采集条件构造函数
        /// </summary>
        public SAMPLE_CONDITION()
        {
        }
    };
}
