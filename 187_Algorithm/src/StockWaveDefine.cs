/*
 * Shared constants for the stock wave algorithms: XML element names, signal type codes, algorithm
 * type codes, a group code and a default float offset. MovingAlgorithm uses StockMove_SignalType
 * to find its target and StockMoving_Algorithm as its own type.
 */
namespace Algorithm
{
    public class StockWaveDefine
    {
        /// <summary>
        /// Same element name that MovingAlgorithm writes and reads as a literal string.
        /// </summary>
        public const string Xml_StockWaveParam = "StockWaveParam";
        public const string Xml_StockWaveType = "StockWaveType";
        public const string Xml_UpOffset = "UpOffset";
        public const string Xml_DownOffset = "DownOffset";
        public const string Xml_Acceleration = "Acceleration";
        public const string Xml_PluaseWidth = "PluaseWidth";
        public const string Xml_StockWaveGroup = "StockWaveGroup";


        public const int StockSource_SignalType = 805;

        public const int StockMove_SignalType = 806;

        public const int StockSource_Algorithm = 2;

        public const int StockMoving_Algorithm = 3;

        public const int StockWave_Group = 2;


        //------------------- CommonFloat -----------------------
        public const float StockDefineOffset = 20.0f;
    }
}
