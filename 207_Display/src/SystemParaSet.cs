namespace Display
{
    /// <summary>
    /// 图形设置命令号(Command.m_OperateID)。与OPERATE_ID同义的取其值；
    /// 没有对应的，取OPERATE_ID未用的11-99段
    /// </summary>
    public static class SystemParaSet
    {
        //图形整体设置
        public const int SET_PARA_WINDOW_SHOW_ALL = OPERATE_ID.OPERATE_XY_SHOWALLDATA;
        public const int SET_PARA_SHOW_LEGEND = OPERATE_ID.OPERATE_SHOW_LEGEND;
        public const int SET_PARA_SHOW_YELLOW_LINE = OPERATE_ID.OPERATE_SHOW_YELLOWLINE;
        public const int SET_PARA_CURSOR_ARROW = OPERATE_ID.OPERATE_CHANGE_CURSORARROW;
        public const int SET_PARA_MARK_CURSOR = OPERATE_ID.OPERATE_SINGLE_CURSOR_MARK;
        public const int SET_PARA_CHAT_WINDOW = OPERATE_ID.OPERATE_VIEW_RESIZE;
        public const int SET_PARA_SHOW_TRIG_ZERO = OPERATE_ID.OPERATE_CHANGE_SHOWTRIGZERO;
        public const int SET_PARA_UPWARD_UNDERSIDE = OPERATE_ID.OPERATE_CHANGE_XUNIT_UNDERSIDE;
        public const int SET_PARA_UNIT = OPERATE_ID.OPERATE_SHOW_UNIT;
        public const int SET_PARA_UPWARD = 20;
        public const int SET_PARA_CONDITION = OPERATE_ID.OPERATE_XY_CONTINUEDRAW;
        public const int SET_PARA_DRAW_ABSOLUTE = OPERATE_ID.OPERATE_SHOW_ABSDATA;
        public const int SET_PARA_METERAGE_REFERENCE = OPERATE_ID.OPERATE_DB_REFMETERAGE;
        public const int SET_PARA_IMPORT_THRESHOLD_VALUE = OPERATE_ID.OPERATE_CHANGE_THRESHOLD;
        public const int SET_PARA_REF_SPEC = OPERATE_ID.OPERATE_SHOW_REFSPEC;
        public const int SET_PARA_IMPORT_REF_SPEC = OPERATE_ID.OPERATE_CHANGE_REFSPEC;
        public const int SET_PARA_SYNCHRO_INFO = 21;
        public const int SET_PARA_YDATA_DATA_ILLEGALITY = 22;
        public const int SET_PARA_ELEC_NORM = OPERATE_ID.OPERATE_SHOW_CUSTOM_ELEC;
        public const int SET_PARA_OPERAGE_NORM = 23;
        public const int SET_PARA_REFERENCE_LINE_INFO = OPERATE_ID.OPERATE_CHANGE_REFLINEDATA;
        public const int SET_PARA_IMPORT_REFERENCE_LINE = OPERATE_ID.OPERATE_SHOW_REFLINE;
        public const int SET_PARA_THRESHOLD_VALUE = OPERATE_ID.OPERATE_SHOW_THRESHOLD;
        public const int SET_PARA_NAME_OF_REFERENCE = OPERATE_ID.OPERATE_SHOW_RUNNAME;
        public const int SET_PARA_SHOW_ICON = OPERATE_ID.OPERATE_SHOW_MEA;
        public const int SET_PARA_DRAW_NEW_GRID = OPERATE_ID.OPERATE_LOG_GUIDELINE;
        public const int SET_PARA_EXPORT_STAT_INFO = OPERATE_ID.OPERATE_EXPORT_STATINFO;
        public const int SET_PARA_XY_SEL_RANGE_DATA = OPERATE_ID.OPERATE_CHANGE_XYSELRANGE;
        public const int SET_PARA_OCPIECE_MAGNITUDE = OPERATE_ID.OPERATE_CHANGE_SHOWCYCGRID;
        public const int SET_PARA_SHOW_DETAIL = OPERATE_ID.OPERATE_SHOW_DETAIL;
        public const int SET_PARA_SHOW_ZERO = OPERATE_ID.OPERATE_YSCALE_SHOWZERO;
        public const int SET_PARAT_ANALYSIS_INTERVAL = 24;
        public const int SET_PARA_LINE_PARAM = 25;
        public const int SET_PARAT_TRIG_VALUE = 26;
        public const int SET_PARAT_SHOW_CURSOR_FOUR_PER = OPERATE_ID.OPERATE_CURSOR_FOUR_SHOW_PER;
        public const int SET_PARAT_WEIGHT_VALUE = OPERATE_ID.OPERATE_FFT_WEIGHT;
        public const int SET_PARAT_DETACH = OPERATE_ID.OPERATE_LINE_HASOWNSCALE;
        public const int SET_PARAT_X_CUT_CHAT = OPERATE_ID.OPERATE_SAMEX_COORD;
        public const int SET_PARA_SHOW_ALL_AB_TIME = OPERATE_ID.OPERATE_SHOW_ALL_ABTIME;
        public const int SET_PARA_SHOW_XCOORD_SAME = OPERATE_ID.OPERATE_SAMEY_COORD;

        //转发到各条线
        public const int SET_PARAT_BLOCK_INDEXX = OPERATE_ID.OPERATE_CHANGE_BLOCK_INDEX;
        public const int SET_PARAT_CHAT_TYPE = 27;
        public const int SET_PARAT_LINE_HIDE = 28;
        public const int SET_PARAT_CUT_LINE = 29;
        public const int SET_PARAT_DELETE_LINE = 30;
        public const int SET_PARAT_HIDE_LINE_SHOW_AREA = 31;
        public const int SET_PARAT_NOT_HIDE_LINE_SHOW_AREA = 32;
        public const int SET_PARAT_POS_MODE = 33;
        public const int SET_PARAT_POINT_MODE = 34;
        public const int SET_PARAT_SET_LINE_MODE = 35;
        public const int SET_PARA_FFT_POINT = 36;
        public const int SET_PARA_DATA_DECOMPRESS = 37;
        public const int SET_PARAT_UP_LINE = 38;
        public const int SET_PARAT_DOWN_LINE = 39;
        public const int SET_PARA_BEFORE_BLOCK_DATA = 40;
        public const int SET_PARA_AFTER_BLOCK_DATA = 41;
        public const int SET_PARA_VIEWAREA_AMPLIFY = 42;
        public const int SET_PARA_X_OFFSET_VALUE = 43;
        public const int SET_PARA_Y_OFFSET_VALUE = 44;
        public const int SET_PARA_ALGORITHM_TYPE = OPERATE_ID.OPERATE_CHANGE_SMOOTHTYPE;
    }
}
