using Algorithm;
using FenbeVel;
using MSOffice;
using ObdeVio;

namespace MainController
{
    // ParamOperator's helpers: the system ini and option groups it starts with, its message box,
    // and the second-amplifier sheet values it fills from a channel (the channel keeps its gears
    // as numbers, the sheet as text).
    public partial class ParamOperator
    {
        protected CommonIniFile m_SysIni;

        /// <summary>
        /// 全局选项的三组参数（系统、运行、导出）在参数文件或配置读入前先建好；
        /// 运行参数的两个路径未选时为空（保存时要写出）
        /// </summary>
        protected void LoadSysInfoCfg()
        {
            m_GlobalOption.m_SystemOption = new DHSystemParam();
            m_GlobalOption.m_ProjectRunParam = new ProjectRunParam();
            m_GlobalOption.m_ProjectRunParam.UserSelectProjectPath = "";
            m_GlobalOption.m_ProjectRunParam.CursorDataSavePath = "";
            m_GlobalOption.m_ExportParam = new ExportParam();
        }

        protected void ReadSystemIni()
        {
            ReadCfg(m_SysIni);
        }

        static void ShowMessage(string text)
        {
            DHMsgBox.Show(text);
        }

        static void SetInputMode(MeasureTempChanInfo info, int inputMode)
        {
            info.InputMode = inputMode.ToString();
        }

        static void SetUpFreq(MeasureTempChanInfo info, int upFrequency)
        {
            info.UpFreq = upFrequency.ToString();
        }

        static void SetDownFreq(MeasureTempChanInfo info, int downFrequency)
        {
            info.DownFreq = downFrequency.ToString();
        }

        static void SetIntergral(MeasureTempChanInfo info, int integral)
        {
            info.Intergral = integral.ToString();
        }

        static void SetPluse(MeasureTempChanInfo info, float gain)
        {
            info.Pluse = gain;
        }

        static void SetPrefixPlus(MeasureTempChanInfo info, float prefixPlus)
        {
            info.PrefixPlus = prefixPlus;
        }

        static void SetInitPressure(MeasureTempChanInfo info, float initVoltage)
        {
            info.InitPressure = initVoltage;
        }

        static void SetInitResis(MeasureTempChanInfo info, float initResistance)
        {
            info.InitResis = initResistance;
        }
    }
}
