/*
 * Shared types: a time-area record, the ExperimentType values numbered 1 to 16, and the numeric
 * ChatTypeDefine chart IDs.
 */
namespace ViewControl
{
    internal struct SignalTimeArea
    {
        public int IntantIndex;
        public double Starttime;
        public double EndTime;
        public double DBPos;
    }
    /// <summary>
    /// 实验类型
    /// </summary>
    public enum ExperimentType
    {
        /// <summary>
        /// These numbers are saved as an int under ExperType and matched against the radio buttons'
        /// Tag text, so renumbering changes how stored layouts and tags are read.
        /// </summary>
        InternalLeakage = 1,
        PressureCharacters = 2,
        NoloadFlow = 3,
        LoadFlow = 4,
        ValveDropFlow = 5,
        SupplyVoltDrift = 6,
        BackVoltDrift = 7,
        Resolution = 8,
        FlowEffect = 9,
        DiffPressureCharacters = 10,
        TemperateDriftCharacter = 11,
        ControlPressure = 12,
        PressureTest = 13,
        FrequencyCharacters = 14,
        StepTest = 15,
        PowerLoadTest = 16,
    }
    public enum ChatTypeDefine : int
    {
        /// <summary>
        /// 曲线图形
        /// </summary>
        TwoDChat = 712,

        /// <summary>
        /// 信号表图形
        /// </summary>
        RecorderChat = 706,

        /// <summary>
        /// XY图形
        /// </summary>
        XYChat = 710,
    }

}
