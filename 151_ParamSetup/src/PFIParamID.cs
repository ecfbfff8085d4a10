using Channel;

namespace ParamSetup
{
    /// <summary>
    /// 五网格(PFI)参数号：表头批量修改用，取值同ParamShowDefine的PFI参数
    /// </summary>
    public enum ParamID
    {
        GAIN = ParamShowDefine.SHOW_PFI_GAIN,
        FSIN = ParamShowDefine.SHOW_PFI_FSIN,
        FSOUT = ParamShowDefine.SHOW_PFI_FSOUT,
        SEN = ParamShowDefine.SHOW_PFI_SEN,
        REQ = ParamShowDefine.SHOW_PFI_REQ,
        ACT = ParamShowDefine.SHOW_PFI_ACT,
        PRG = ParamShowDefine.SHOW_PFI_PRG,
        POG = ParamShowDefine.SHOW_PFI_POG,
        FC = ParamShowDefine.SHOW_PFI_FC,
        FTYPE = ParamShowDefine.SHOW_PFI_FTYPE,
        BYP = ParamShowDefine.SHOW_PFI_BYP,
        CPL = ParamShowDefine.SHOW_PFI_CPL,
    }

    /// <summary>
    /// 五网格(PFI)参数号：单通道修改用
    /// </summary>
    public enum WpfParamID
    {
        GAIN = ParamShowDefine.SHOW_PFI_GAIN,
        FSIN = ParamShowDefine.SHOW_PFI_FSIN,
        FSOUT = ParamShowDefine.SHOW_PFI_FSOUT,
        SEN = ParamShowDefine.SHOW_PFI_SEN,
        REQ = ParamShowDefine.SHOW_PFI_REQ,
        ACT = ParamShowDefine.SHOW_PFI_ACT,
        PRG = ParamShowDefine.SHOW_PFI_PRG,
        POG = ParamShowDefine.SHOW_PFI_POG,
        WizardMode = ParamShowDefine.SHOW_PFI_WIZARD_MODE,
        FC = ParamShowDefine.SHOW_PFI_FC,
        FTYPE = ParamShowDefine.SHOW_PFI_FTYPE,
        BYP = ParamShowDefine.SHOW_PFI_BYP,
        CPL = ParamShowDefine.SHOW_PFI_CPL,
        ResetType = ParamShowDefine.SHOW_PFI_CHARGERESET,
    }

    /// <summary>
    /// 28314(IEPE)参数号
    /// </summary>
    public enum FALSETUP_PARAM28314
    {
        FALSETUP_28314_IEPE = ParamShowDefine.SHOW_PFI_EXC,                 //IEPE激励
        FALSETUP_28314_INPUT_CONFIG = ParamShowDefine.SHOW_PFI_INPUTCONFIG, //输入配置
    }

    /// <summary>
    /// 28144(桥路)参数号
    /// </summary>
    public static class ParamName
    {
        public const int EXC_VOLTAGE = ParamShowDefine.SHOW_PFI_EXC;                    //激励电压
        public const int BAL_MODE = ParamShowDefine.SHOW_PFI_SUPORBALMODE;              //平衡模式
        public const int BAL_OFFSET = ParamShowDefine.SHOW_PFI_SUPORBALRANGE;           //平衡/抑制范围
        public const int IMMITTANCE_SUP_BAL = ParamShowDefine.SHOW_PFI_SUPORBALVALUE;   //平衡/抑制值
    }
}
