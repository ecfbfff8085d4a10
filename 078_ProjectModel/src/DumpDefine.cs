/*
 * Constants shared by the damping classes: the signal type stamped on DumpSignal, the XML element
 * names used by DumpAttri, the keys passed to MultiLanguage.GetText, and the suffix that keys the
 * damping display entry.
 */
namespace ProjectModel
{
    /// <summary>
    ///阻尼定义类
    /// </summary>
    public class DumpDefine
    {
        public const int Signal_Type_Dump = 801;
        public const int DUMP_ALGORITHM = 1;
        public const int Dump_Group = 1;

        /// <summary>
        /// Load and save use the same names, so XML written before a rename would no longer load
        /// these values.
        /// </summary>
        public const string Xml_DumpParam = "DumpParam";
        public const string Xml_CalResult = "CalResult";
        public const string Xml_Digits = "Digits";
        public const string Xml_Freq = "Freq";

        //资源文件的常量
        public const int GroupName = 2751;
        public const int Freq = 2752;
        public const int Dump = 2753;

        /// <summary>
        /// Also appended to the serial number as a display key in DumpControl.
        /// </summary>
        public const string ShortName = "Dump";
    }
}
