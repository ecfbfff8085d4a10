using Display;

namespace ViewControl
{
    /// <summary>
    /// 双孔剪切波视图用到的多语言文本ID。No file records these IDs; the numbers are chosen (after
    /// ShearWaveSingleChat's 45001-45004) and must match the entries of the shipped language.xml.
    /// </summary>
    public static class StringDefine
    {
        public enum eStringTable
        {
            IDS_SHEARWAVE_DOUBLE_EACH_CHART_INFO = 45011,       //第{0}个波形
            IDS_SHEARWAVE_DOUBLE_DEPTH_RANGE_WARNING,           //深度超出范围
            IDS_SHEARWAVE_DOUBLE_CAL_RANGE_WARNING,             //计算范围超出范围
            IDS_SHEARWAVE_DOUBLE_DISTANCE_RANGE_WARNING,        //孔距超出范围
            IDS_SHEARWAVE_DEPTH_RANGE_WARNING,                  //深度超出范围
            IDS_ALGORITHM_SAMPLE_TIME_RANGE_WARNING,            //采样时间超出范围
            IDS_ALGORITHM_TRIG_VALUE_RANGE_WARNING,             //触发量级超出范围
            IDS_COMPLEX_MEASURERESULT_EXCEL,                    //Excel文件过滤串
            IDS_SHEARWAVE_RESULT,                               //结果文件名
            IDS_SHEARWAVE_AVE_HORIZON_SPEED,                    //平均水平波速
            IDS_SHEARWAVE_DOUBLE_HORIZON_LEFT_INFO,             //左孔
            IDS_SHEARWAVE_DOUBLE_HORIZON_RIGHT_INFO,            //右孔
        }
    }

    /// <summary>
    /// 波形图命令号的另一组名字，取OPERATE_ID/QUERY_ID中同义项的值
    /// </summary>
    public static class CommandId
    {
        public const int CMD_ID_SCALETYPE = OPERATE_ID.OPERATE_SCALE_CHANGE;
        public const int CMD_ID_SETCURSOR = OPERATE_ID.OPERATE_CURSORTYPE_CHANGE;
        public const int CMD_ID_SHOWADATEASTEXT = OPERATE_ID.OPERATE_SHOW_ABSDATA;
        public const int CMD_ID_SHOW_CURSOR_TIPS = OPERATE_ID.OPERATE_SHOW_CURSORVALUE;
        public const int CMD_ID_GETCHATDATARANGE = QUERY_ID.OPERATE_QUERY_ALLINE_EXISTDATA;
    }
}
