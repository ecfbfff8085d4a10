
/*
 * Internal enums for grouping and read mode, and a struct pairing a machine id with an IP string.
 */
namespace ParamSetup
{
    enum GroupType
    { 
        None,

        ByMeasure,

        ByMeterage,

        ByMacNo,

        ByMacType,

        ByYBHType,

        ByCustom
    }


    enum ReadMode
    { 
        ReadFromClone,

        ReadFromYinYong
    }

    struct MacInfo
    { 
        public int m_MachineId;

        public string m_Ip;
    }

}
