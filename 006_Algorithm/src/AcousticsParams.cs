using System.Collections.Generic;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 声学基本参数
    /// </summary>
    public static partial class AcousticsParams
    {
        /// <summary>
        /// 加权方式下拉框的变化
        /// </summary>
        public const string XML_WEIGHTTYPESELECT = "Weightingmoudle";

        /// <summary>
        /// 分析块大小下拉框的变化
        /// </summary>
        public const string XML_COUNTTYPESELECT = "Analysis";

        /// <summary>
        /// 参考量下拉框的变化
        /// </summary>
        public const string XML_REFTYPESELECT = "Reference";

        /// <summary>
        /// 基本参数
        /// </summary>
        public static SoundBaseParam m_SoundBaseParamInfo = new SoundBaseParam();

        /// <summary>
        /// 声学信号定值参考量下拉框的子项变化
        /// </summary>
        public const int XML_10m3PICOSELECTINDEX = 6;

        /// <summary>
        /// uPa
        /// </summary>
        public const int XML_Pa_6UPaPICOSELECTINDEX = 0;

        /// <summary>
        /// mPa
        /// </summary>
        public const int XML_mPicoPaSELECTINDEX = 1;

        /// <summary>
        /// kPa
        /// </summary>
        public const int XML_kpPicoPaSELECTINDEX = 2;

        /// <summary>
        /// Mppa
        /// </summary>
        public const int XML_MPicoPaSELECTINDEX = 3;

        /// <summary>
        /// 分贝
        /// </summary>
        public const int XML_dBSELECTINDEX = 4;

        /// <summary>
        /// 文件大小
        /// </summary>
        public const int XML_FILESIZESELECTINDEX = 5;

        /// <summary>
        /// 比率下拉框的子项变化
        /// </summary>
        public const int XML_RATIOSELECTINDEX = 7;

        /// <summary>
        /// 作文件存储的路径
        /// </summary>
        public const string DHProgRootPath = "../Sptx";

        /// <summary>
        /// 作文件存储的路径
        /// </summary>
        public const string XML_LOGPATH = "SptxLog";

        /// <summary>
        /// 作文件存储的路径
        /// </summary>
        public const string XML_RESULTANCE = "Resultance";

        /// <summary>
        /// 信号定值标定值下拉框的子项变化(这个标定值是在信号定制那里的那个标定值)
        /// </summary>
        public const int XML_RECORDCALIBRATIONSELECTINDEX = 0;

        /// <summary>
        /// 信号定值标定值下拉框的子项变化(这个标定值是在信号定制那里的那个标定值)
        /// </summary>
        public const int XML_RECORDCALIBRATIONFREFUENCEINDEX = 1;

        //声压参考值
        public const double BASE_SOUND_PREFUNIT = 20;


        /// <summary>
        /// One lock object shared by the whole process.
        /// </summary>
        public static object m_Tlock = new object();

        /// <summary>
        /// 比率下拉框变化的index值
        /// </summary>
        public static int m_RatioTypeValue = 0;
    }
}
