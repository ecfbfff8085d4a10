/*
 * Holds constants and shared static settings for the calibration module. It has text labels
 * fetched once from MultiLanguage and the file and folder paths where the module stores its XML
 * data. C# runs the static field initializers in textual order and then the static constructor.
 * The constructor can therefore rely on CalibrateSystemBaseDir: it creates that folder and sets
 * SignalSourceWaveType before any caller first reads a member. Only the base folder is created
 * here; the SensorResult subfolder is not.
 */
using Common;
using ObdeVio;
using System.IO;
namespace CalibrateSystem
{
    public class CommonDefine
    {
        /// <summary>
        /// 默认的显示的频率维度
        /// </summary>
        public const int ShowMsgCount = 3;

        /// <summary>
        /// 默认的电压单位-mV
        /// </summary>
        public const int DefaultVoltage = 1000;

        public const float CoiefValue = 9.8f;

        /// <summary>
        /// The only mutable static in the class. It is assigned in the static constructor rather
        /// than inline, and any code may overwrite it later.
        /// </summary>
        public static string SignalSourceWaveType;

        /// <summary>
        /// Each readonly label is resolved through MultiLanguage.GetText once, during type
        /// initialization, and keeps that value for the life of the process.
        /// </summary>
        public static readonly string JiaSuDu = MultiLanguage.GetText(32251);

        public static readonly string SuDu = MultiLanguage.GetText(32252);

        public static readonly string DianHe = MultiLanguage.GetText(32253);

        public static readonly string DianYa = MultiLanguage.GetText(32254);


        public static readonly string IEPE = MultiLanguage.GetText(32255);

        public static readonly string DanXiang = MultiLanguage.GetText(32256);

        public static readonly string SanXiang = MultiLanguage.GetText(32257);

        public static readonly string Pc_m_s2 = MultiLanguage.GetText(32258);

        public static readonly string Pc_g = MultiLanguage.GetText(32259);

        public static readonly string Pc_m_s = MultiLanguage.GetText(32260);

        public static readonly string Pc_mm_s = MultiLanguage.GetText(32261);

        public static readonly string Mv_m_s2 = MultiLanguage.GetText(32262);

        public static readonly string Mv_g = MultiLanguage.GetText(32263);

        public static readonly string Mv_m_s = MultiLanguage.GetText(32264);

        public static readonly string Mv_mm_s = MultiLanguage.GetText(32265);

        /// <summary>
        /// 上级目录
        /// </summary>
        public static readonly string CalibrateSystemBaseDir = Path.Combine(Utility.BaseDir, "CalibrateSystem");

        /// <summary>
        /// 传感器类型存储文件路径
        /// </summary>
        public static readonly string SensorTypeFilePath = Path.Combine(CalibrateSystemBaseDir, "SensorType.xml");

        /// <summary>
        /// 传感器存储文件路径
        /// </summary>
        public static readonly string SensorFilePath = Path.Combine(CalibrateSystemBaseDir, "Sensor.xml");

        /// <summary>
        /// 标准传感器存储文件路径
        /// </summary>
        public static readonly string StandardSensorFilePath = Path.Combine(CalibrateSystemBaseDir, "StandardSensor.xml");

        /// <summary>
        /// 传感器通道关联存储文件路径
        /// </summary>
        public static readonly string SensorChannelFilePath = Path.Combine(CalibrateSystemBaseDir, "SensorChannel.xml");

        /// <summary>
        /// 传感器校准结果存储文件夹路径
        /// </summary>
        public static readonly string SensorResultFolder = Path.Combine(CalibrateSystemBaseDir, "SensorResult");

        /// <summary>
        /// 传感器历史记录存储文件
        /// </summary>
        public static readonly string SelectSensorFilePath = Path.Combine(CalibrateSystemBaseDir, "SelectSensor.xml");

        /// <summary>
        /// 标准传感器模板存储文件
        /// </summary>
        public static readonly string StandardSensorTemplateFilePath = Path.Combine(CalibrateSystemBaseDir, MultiLanguage.GetText(40518));
        /// <summary>
        /// Runs after every static field initializer above, so CalibrateSystemBaseDir and all the
        /// derived paths are already set when the folder check runs.
        /// </summary>
        static CommonDefine()
        {
            // Creating the folder here means the XML files saved under it, such as
            // SelectSensor.xml, have an existing directory. The check only skips the call when the
            // folder is already there.
            if (!Directory.Exists(CalibrateSystemBaseDir))
            {
                Directory.CreateDirectory(CalibrateSystemBaseDir);
            }
            // The wave type label is loaded through the same text lookup as the readonly labels,
            // but it is stored in a writable field.
            SignalSourceWaveType = MultiLanguage.GetText(40508);
        }
    }
}
