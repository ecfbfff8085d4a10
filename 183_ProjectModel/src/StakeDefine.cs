/*
 * Holds shared stake constants: the XML element names that StakeControl saves and matches, and
 * integer text IDs passed to MultiLanguage.GetText for titles and labels.
 */
using Algorithm;
using ObdeVio;

namespace ProjectModel
{
    public class StakeDefine
    {
        public const int Signal_Type_Stake = 800;
        public const int STAKE_ALGORITHM = 0;
        public const int STAKE_GROUP = 0;
        #region 系统参数
        /// <summary>
        /// These must match the tags written in StakeControl.ToString, or LoadParam passes the
        /// loaded values to the base class.
        /// </summary>
        public const string Xml_IsWaveSpeed = "IsWaveSpeed";
        public const string Xml_WaveSpeedValue = "WaveSpeedValue";
        public const string Xml_WaveLengValue = "WaveLengValue";
        public const string Xml_StakeParam = "StakeParam";
        public const string Xml_CalResult = "CalResult";

        public const int GroupName = 2801;
        public const int StakeParam = 2802;
        public const int WareSpeed = 2803;
        public const int StakeLength = 2804;

        #endregion

        public const string ShortName = "Stake";
    }
}
