/*
 * Holds the cable analysis identifiers, result-name suffixes and switches read from the hardware
 * configuration INI file. The static constructor fills the read-only flags and frequency band
 * once, before any static member is first used, so later INI edits do not reach the running
 * process.
 */
using ObdeVio;

namespace Algorithm
{
    public class CableDefine {


        internal const string ANALYSIS_CABLE = "09A04832-3FEF-4B65-BA8B-88CBC4D63442";
        internal const int Cable_GROUP = 0;
        internal const int Cable_ALGORITHM = 0;

        internal const string AmpFFT = "_AmpFFT";
        internal const string Frequency = "_Frequency";
        internal const string Cable_Force = "_Cable Force";

        //是否自己造信号
        public static readonly bool IsCreateCableSignal;
        public static readonly bool IsFengLingDuBridge;

        public static readonly float m_fStartFreq;
        public static readonly float m_fEndFreq;

        static CableDefine()
        {
            #region 读取软件信息
            CommonIniFile commonIniFile = new CommonIniFile(ValteRio.HardWareCfgPath);
            // Any stored value other than 1 leaves the flag false, including a missing key, which
            // yields the default 0.
            IsCreateCableSignal = commonIniFile.ReadInt("SystemParameter", "IsCreateCableSignal", 0) == 1? true :false;

            IsFengLingDuBridge = commonIniFile.ReadInt("SystemParameter", "IsFengLingDuBridge", 0) == 1;
            // The band limits are read only when this flag is set; otherwise both stay at the
            // float default of 0.
            if (IsFengLingDuBridge)
            {
                string strstartFreq = commonIniFile.ReadString("SystemParameter", "FLDFreqLow", "");
                if (!string.IsNullOrEmpty(strstartFreq))
                {
                    // If the text does not parse, TryParse writes 0, so an unreadable band edge
                    // becomes 0 instead of raising an error.
                    float.TryParse(strstartFreq, out m_fStartFreq);

                }

                string strEndFreq = commonIniFile.ReadString("SystemParameter", "FLDFreqUp", "");
                if (!string.IsNullOrEmpty(strEndFreq))
                {
                    float.TryParse(strEndFreq, out m_fEndFreq);
                }
            }
            #endregion
        }
        public CableDefine()
        {

        }
    }

    /// <summary>
    /// 组类型：CableGroup 保存的类型，AnalysisCable.CreateGroup 据此重建
    /// </summary>
    public enum GROUPTYPE
    {
        /// <summary>
        /// This is tied to Cable_GROUP, so the saved group type and the constant stay equal; both
        /// are 0.
        /// </summary>
        GT_Cable = CableDefine.Cable_GROUP,
    }
}
