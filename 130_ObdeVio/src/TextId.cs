namespace ObdeVio
{
    /// <summary>
    /// 信号树(GalnoDor)的文字编号，编号为本处所定(见 config/语言/language.xml)
    /// </summary>
    public enum TextId
    {
        enTreeSelectFolder = 60201,             //选择文件夹
        enTreeProjectFileSuffixWithPoint,       //聚类结果文件的后缀(带点)
        em_Tree_RunWin_SelectRun,               //请选择一个跑道
        enMachine,                              //机器
        enMeasureType,                          //测量类型
        enRange,                                //量程
        em_TransAna_YBHType,                    //应变花类型
        em_TransAna_CustomChnType,              //自定义通道组
        em_TransAna_PointPosition,              //测点位置
    }
}
