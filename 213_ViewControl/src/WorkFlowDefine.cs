using System.Collections.Generic;
using Channel;

namespace ViewControl
{
    /// <summary>
    /// Kinds of line in the work-flow log (WriteLogOperate writes the name in each line).
    /// </summary>
    public enum LogType
    {
        Act,
        Alarm,
        AutoStop,
        CAN,
        ChildStep,
        Fault,
        IO,
        RS485,
        ReStep,
        SingleStart,
        SingleStop
    }

    /// <summary>
    /// How a CAN channel's value follows the channel it is related to; the numbers are the ones the
    /// work-flow file's header gives (关联关系 0:+ 1:- 2:*).
    /// </summary>
    public enum SendRelation
    {
        Add = 0,
        Sub = 1,
        Mul = 2
    }

    /// <summary>
    /// Command numbers handed to IHardWareCtrl.RS485AutoControl by the RS485 parameter steps. No
    /// file records them: chosen as the instrument auto-control numbers RS485Setup (164) sends
    /// (single step start 2, stop 3, instrument operation 4, parameter set 5).
    /// </summary>
    public enum eAutoCmd
    {
        eSendSignalStart = 2,
        eSendSignalStop = 3,
        eSendRS485Status = 4,
        eSendRS485Param = 5
    }

    /// <summary>
    /// Command sent with "kind,step id" (0 a step's CAN, 1 the manual stop, 2 the automatic stop):
    /// the steps send it as 10 (OneOperateWorkFlow.SendCANCmd), the stops name it.
    /// </summary>
    public enum CmdType
    {
        Cmd_ManuSpCAN = 10
    }

    /// <summary>
    /// The argument of the stop command (command 1). No file records the numbers: chosen.
    /// </summary>
    public enum StopType
    {
        Start = 0,
        Stop = 1
    }

    /// <summary>
    /// Status handed to UniteControlWorkFlow.DealOperate; 6 stops (its comment: 当为6时停止).
    /// </summary>
    public enum UniteControlStatus
    {
        Stop = 6
    }

    /// <summary>
    /// Modes in Param1 of the temperature RS485 devices. No file records the numbers: chosen (the
    /// mode boxes save SelectedIndex + 1).
    /// </summary>
    public enum eRestartType
    {
        eRestart_Focus = 1,
        eRestart_Campos = 2
    }

    /// <summary>
    /// Measure types of the RS485 devices the work flow drives. No file records these numbers:
    /// chosen beyond the measure types HardChannel numbers (up to 195).
    /// </summary>
    public enum eMeasureType
    {
        eMeasureTypeRS485LSJSY_H = 201,
        eMeasureTypeRS485LSJSY_T = 202,
        eMeasureTypeRS485830ANeng = 203,
        eMeasureTypeRS485WD = 204,
        eMeasureTypeRS485Weogram = 205,
        eMeasureTypeRS485YDHCGQ = 206,
        eMeasureTypeRS485HUBY = 207,
        eMeasureTypeRS485ShutterCtrl = 208,
        eMeasureTypeRS485SSJ = 209,
        eMeasureTypeRS485TDSP = 210
    }

    /// <summary>
    /// One received CAN frame with the time it came in (WriteLogOperate.WriteCANSource).
    /// </summary>
    public class Can_DataParam
    {
        public string m_CurrentTime = "";
        public Algorithm.Can_Data m_Can_Data;
    }

    /// <summary>
    /// The CAN card a message belongs to, with the controller and online analysis it is read with.
    /// </summary>
    public class HardwareInfo
    {
        public HardChannel m_HardChannel;
        public Common.IMainController m_MainController;
        public Algorithm.AnalysisTime m_AnalysisTime;
    }

    /// <summary>
    /// A CAN signal of a work-flow step: the card's signal definition and its relation to another
    /// signal (value derived from it) and its rolling values (start to end by a step).
    /// </summary>
    public class WorkFlowCANSignalParam : CANSignalParam
    {
        public int m_IsUseCycleSend;
        public int m_IsUseRelation;
        public int m_HasRelated;
        public SendRelation m_Relation;
        public float m_MultipleValue;
        public string m_RelMessName = "";
        public string m_RelChnName = "";
        public float m_RelStartValue;
        public float m_RelEndValue;
        public float m_RelSpaceValue;
    }

    /// <summary>
    /// A CAN message of a work-flow step with its work-flow signals.
    /// </summary>
    public class WorkFlowCANMessageParam : CANMessageParam
    {
        public List<WorkFlowCANSignalParam> m_WorkFlowSignalParam = new List<WorkFlowCANSignalParam>();
    }
}

namespace Channel
{
    /// <summary>
    /// Measure types of two RS485 controllers under the names the RS485 window uses: the PBZ40
    /// power supply (134, 0x86) and the temperature/humidity controller (133, 0x85), the two
    /// controller numbers its other cases leave out.
    /// </summary>
    public enum CHANNEL_MEANING
    {
        MEANING_PRESSURE_HUMIDITY_VOLTAGE = MEASURE_TYPE.MEASURE_TYPE_TEMP_SHANGJIAODA_CONTROL,
        MEANING_PRESSURE_TEMPERATURE_HUMIDITY_VOLTAGE = MEASURE_TYPE.MEASURE_TYPE_POWER_PBZ40_10_CONTROL
    }
}
