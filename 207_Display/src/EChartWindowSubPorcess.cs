namespace Display
{
    /// <summary>
    /// 一般曲线图(剖面图)增删线等命令号，取OPERATE_ID中同义的值
    /// </summary>
    public enum EChartWindowSubPorcess
    {
        Add_Line = OPERATE_ID.OPERATE_ADD_LINE,                     //增加线
        Del_Line = OPERATE_ID.OPERATE_DELETE_LINE,                  //删除线
        Add_MoreLine = OPERATE_ID.OPERATE_PROCESS_MORELINE,         //增加多线
        Add_Line2 = OPERATE_ID.OPERATE_ADD_LINE_EX,                 //增加线并替换原有的线
        Change_YCalType = OPERATE_ID.OPERATE_YCALTYPE_CHANGE,       //改变计算类型
        Del_SignalLine = OPERATE_ID.OPERATE_DELETE_LINE_EX,         //删除指定信号
        Refresh_SingleSections = 11,                                //刷新剖面图位置
        Change_LineSelect = 12,                                     //图形被选中
        Del_MutliSignalLine = OPERATE_ID.OPERATE_DEL_MORE_LINE,     //删除多个信号
        Active_SecondChat = OPERATE_ID.OPERATE_DEL_ALLLINE,         //删除所有线
        Change_CursorSelect = OPERATE_ID.OPERATE_CURSOR_SELECT_CHANGE, //光标位置改变
        AddComplexLine = OPERATE_ID.OPERATE_ADDL_MORE_LINE,         //增加多线(不删原有线)
        SelectedLine = OPERATE_ID.OPERATE_ADDL_MORE_LINE_EX,        //根据列表选线
        Change_Sample_Freq = 13,                                    //设置阶次索引
    }

    /// <summary>
    /// XY图增删线等命令号，取OPERATE_ID中同义的值
    /// </summary>
    public enum EInterCommandID
    {
        en_Add_Signal = OPERATE_ID.OPERATE_ADD_LINE,
        en_Replace_Signal = OPERATE_ID.OPERATE_ADD_LINE_EX,
        en_Del_Target_Signal = OPERATE_ID.OPERATE_DELETE_LINE,
        en_Del_All_Signal = OPERATE_ID.OPERATE_DEL_ALLLINE,
        en_Add_Pair_Signal = OPERATE_ID.OPERATE_ADDL_MORE_LINE,
        en_Add_Multi_Signal = OPERATE_ID.OPERATE_XY_ADD_LINES,
        en_Clear_Frequency = OPERATE_ID.OPERATE_CLEAR_LINE,
        en_Check_New_Pair = OPERATE_ID.OPERATE_DELETE_LINE_DOUBLEINFO,
        en_801_NewOperate = 801,        //重算各线位置
        en_806_SetDairyOrder = 806,     //设置阶次索引
    }
}
