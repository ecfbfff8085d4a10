/*
 * Plain containers for saving a calibration report. DemarcateSaveParam carries report settings,
 * titles, operators and units as strings or flags, plus a fixed array of DataGridRow entries, each
 * storing one channel's names and its static, movement and rigidity values as text. Neither class
 * validates input or raises change events.
 */
namespace MilaRix
{
    class DemarcateSaveParam
    {
        public string savePath { get; set; }
        public string statTime { get; set; }
        public string alternationTime { get; set; }
        public string manipulateMan { get; set; }
        public string checkMan { get; set; }
        public bool gatherTitleSet { get; set; }
        public string gatherTitle { get; set; }
        public string examinationName { get; set; }
        public string checkNO { get; set; }

        public bool controlTitleSet { get; set; }
        public string gatherTitle2 { get; set; }
        public string examinationName2 { get; set; }
        public string checkNO2 { get; set; }
        /// <summary>
        /// Created with twelve null slots, so each row must be assigned before its fields are read,
        /// and there is no room for a thirteenth channel.
        /// </summary>
        public DataGridRow[] dataRowList = new DataGridRow[12];
        public string examinationFreq { get; set; }
        public string pedigreeDegree { get; set; }
        public string circularTimes { get; set; }
        public string sectSequenceNO { get; set; }
        //添加标定数据所采用的单位
        public string powerUnit { get; set; }
        public string disMovementUnit {get; set; }
    }

    class DataGridRow
    {
        public string channelName{ get; set; }
        public string powerChannelName { get; set; }
        public string feedBackStaticLoad { get; set; }
        public string feedBackMovementLoad { get; set; }

        public string disPlaceChannel { get; set; }
        public string displaceStaticLoad { get; set; }
        public string displaceMovementLoad { get; set; }

        public string rigidityStaticText { get; set; }
        
        public string rigidityMovementText { get; set; }
    }
}
