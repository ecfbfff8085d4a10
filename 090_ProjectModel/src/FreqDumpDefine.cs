/*
 * Constants shared by the dump plug-in: signal, algorithm and group type codes, XML tag names and
 * MultiLanguage text IDs.
 */
using ObdeVio;

namespace ProjectModel
{
    public class FreqDumpDefine
    {
        public const int Signal_Type_Dump = 802; //Dump系数
        // 算法类型
        public const int DUMP_ALGORITHM = 1; //幅度Dump系数算法

        //组成员类型
        public const int Dump_Group = 1; //幅度Dump系数

        /*Xml Tag Define*/
        public const string Xml_DumpParam = "DumpParam";
        /// <summary>
        /// These three names are the same text that FreqDumpSignal.GetParamValue matches as
        /// literals.
        /// </summary>
        public const string Xml_CalResult = "CalResult";
        public const string Xml_Digits = "Digits";
        public const string Xml_Freq = "Freq";

        public const int GroupName = 2754;
        public const int Freq = 2752;
        public const int Dump = 2753;

        public const string ShortName = "FreqDump";
    }
}
