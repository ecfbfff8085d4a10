using Algorithm;

namespace MilaRix
{
    /// <summary>
    /// 预置布局(ChatLayOutManage)查找的信号类型：FFT为SIGNAL_TYPE的FFT类型；
    /// CEQ各类型在树中无处记载，取SIGNAL_TYPE已用编号之外的选定值(920起)
    /// </summary>
    internal static class ESignalType
    {
        public const int SIGNAL_FUN_FFT = SIGNAL_TYPE.SIGNAL_TYPE_FFT;
        public const int SIGNAL_CEQ_ZPOWERRMS_LINE = 920;
        public const int SIGNAL_CEQ_NSCOH2_LINE = 921;
        public const int SIGNAL_CEQ_SRSALL = 922;
        public const int SIGNAL_CEQ_SRSACP = 923;
        public const int SIGNAL_CEQ_SRSNS = 924;
        public const int SIGNAL_CEQ_SRS = 925;
        public const int SIGNAL_CEQ_SRSF = 926;
        public const int SIGNAL_CEQ_SAOFREQALL = 927;
        public const int SIGNAL_CEQ_SAOFREQACP = 928;
    }
}
