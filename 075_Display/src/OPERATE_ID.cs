/*
 * Gives names to int codes, each a public const on OPERATE_ID, so that code elsewhere can pick an
 * action by name instead of by a bare number. The values fall in separate ranges with gaps between
 * them: 0 to 10, 100 to 203 with 172 unused, 350 to 365, 400 to 423 with four values skipped, 500
 * to 507, and 549 to 592. No two constants here share a value, so each number picks out exactly
 * one name. C# copies constant values into the code that uses them when that code is compiled, so
 * a changed number here only takes effect in an assembly after it is rebuilt.
 */
namespace Display
{
	/// <summary>
	/// The class holds only constants, with no state or methods, and its members are read as
	/// OPERATE_ID.NAME. A new code has to take a value not already listed. Two names sharing a
	/// value could not be told apart, and a switch with case labels for both would not compile.
	/// </summary>
	public class OPERATE_ID
	{
		/// <summary>
		/// The first range runs without a gap from 0 up to OPERATE_SHOW_CURSORVALUE at 10. The next
		/// constant is 100, so 11 to 99 have no name in this class.
		/// </summary>
		public const int OPERATE_VIEW_RESIZE = 0;

		public const int OPERATE_VERT_LINE_CHANGE = 1;

		public const int OPERATE_LINE_FREEZE = 2;

		public const int OPERATE_ADD_LINE = 3;

		public const int OPERATE_DELETE_LINE = 4;

		public const int OPERATE_SET_YELLOWPOS = 5;

		public const int OPERATE_FREEZE_CHANGE = 6;

		public const int OPERATE_PROCESS_MORELINE = 7;

		public const int OPERATE_BASECONTROL_FOCUS = 8;

		public const int OPERATE_ADD_LINE_EX = 9;

		public const int OPERATE_SHOW_CURSORVALUE = 10;

		/// <summary>
		/// The second range starts here at 100 and climbs by one up to OPERATE_RESETVALINE at 203,
		/// with a single gap further down.
		/// </summary>
		public const int OPERATE_LINE_HASOWNSCALE = 100;

		public const int OPERATE_SAMEY_COORD = 101;

		public const int OPERATE_SAMEX_COORD = 102;

		public const int OPERATE_XTYPE_CHANGE = 103;

		public const int OPERATE_YTYPE_CHANGE = 104;

		public const int OPERATE_XCALTYPE_CHANGE = 105;

		public const int OPERATE_YCALTYPE_CHANGE = 106;

		public const int OPERATE_XEDITTYPE_CHANGE = 107;

		public const int OPERATE_LINE_ACTIVE_CHANGE = 108;

		public const int OPERATE_CURSORTYPE_CHANGE = 109;

		public const int OPERATE_ACTIVECURSOR_CHANGE = 110;

		public const int OPERATE_SCALE_CHANGE = 111;

		public const int OPERATE_XSCALE_CHANGE = 112;

		public const int OPERATE_DELETE_LINE_EX = 113;

		/// <summary>
		/// The four in and out codes take 114 to 117, X before Y and in before out, so each Y code
		/// is its X code plus two: 114 and 116, 115 and 117.
		/// </summary>
		public const int OPERATE_LINE_X_IN = 114;

		public const int OPERATE_LINE_X_OUT = 115;

		public const int OPERATE_LINE_Y_IN = 116;

		public const int OPERATE_LINE_Y_OUT = 117;

		public const int OPERATE_COORDINATE_EDIT_X_MAXMIN = 118;

		public const int OPERATE_COORDINATE_EDIT_X_MAXMIN_DIS = 119;

		public const int OPERATE_ADD_LABEL = 120;

		public const int OPERATE_ADD_NOTE = 121;

		public const int OPERATE_DELETE_LABEL = 122;

		public const int OPERATE_DELETE_NOTE = 123;

		public const int OPERATE_X_ZOOM = 124;

		public const int OPERATE_Y_ZOOM = 125;

		public const int OPERATE_XY_ZOOM = 126;

		public const int OPERATE_DRAW_PEAKLIST = 127;

		public const int OPERATE_CHANGE_PEAKCOUNT = 128;

		public const int OPERATE_DRAW_STAT_CHANGE = 129;

		public const int OPERATE_CURSOR_MOVE = 130;

		public const int OPERATE_CURSOR_PAIRMOVE = 131;

		public const int OPERATE_CURSOR_MOVE_LEFT = 132;

		public const int OPERATE_CURSOR_MOVE_RIGHT = 133;

		public const int OPERATE_CURSOR_MOVE_LEFT_SLOW = 134;

		public const int OPERATE_CURSOR_MOVE_RIGHT_SLOW = 135;

		public const int OPERATE_CURSOR_MOVETO_POS = 136;

		public const int OPERATE_COORDINATE_EDIT_Y_MAXMIN = 137;

		public const int OPERATE_GET_ORIGIN_DATA = 138;

		public const int OPERATE_CREATE_MODULE = 139;

		public const int OPERATE_REFRESH_CHAT = 140;

		public const int OPERATE_UPDATE_INFO = 141;

		public const int OPERATE_XDIGITS_CHANGE = 142;

		public const int OPERATE_YDIGITS_CHANGE = 143;

		public const int OPERATE_CHANGE_SHOWEVENTMARK = 144;

		public const int OPERATE_CHANGE_SHOWGRID = 145;

		public const int OPERATE_NOTE_RESIZE = 146;

		public const int OPERATE_DB_CHANGE = 147;

		public const int OPERATE_CALSTATINFO = 148;

		public const int OPERATE_CLEAR_LINE = 149;

		public const int OPERATE_XY_ADD_LINES = 150;

		public const int OPERATE_CHANGE_BLOCK_INDEX = 151;

		public const int OPERATE_KEY_DOWNUP = 152;

		public const int OPERATE_CHANGE_XYDRAWTYPE = 153;

		public const int OPERATE_CHAT_RESET = 154;

		public const int OPERATE_CURSOR_SIDEMOVE = 155;

		public const int OPERATE_GET_SIDECURSOR = 156;

		public const int OPERATE_SET_XYSTATTYPE = 157;

		public const int OPERATE_SET_XYSTATSPACE = 158;

		public const int OPERATE_CHANGE_LINECOLOR = 159;

		public const int OPERATE_DELETE_LINE_DOUBLEINFO = 160;

		public const int OPERATE_XYRECORDER_SCREENDATACOUNT = 161;

		public const int OPERATE_SET_LINESTYLE = 162;

		public const int OPERATE_SET_LINEWIDTH = 163;

		public const int OPERATE_STOCKWAVE_LINEMOVE = 164;

		public const int OPERATE_CHANGE_SIDEFREQCURSORMAXCOUNT = 165;

		public const int OPERATE_CHANGE_HARMONICCOUNT = 166;

		public const int OPERATE_CHANGE_ZOOMBTN = 167;

		public const int OPERATE_CHANGE_XZOOMBTN = 168;

		public const int OPERATE_DEL_MORE_LINE = 169;

		public const int OPERATE_DEL_ALLLINE = 170;

		public const int OPERATE_CHANGE_CURSORVALUE = 171;

		/// <summary>
		/// The value 172 is skipped: OPERATE_CHANGE_CURSORVALUE above is 171 and this constant is
		/// 173, after which the run goes on unbroken.
		/// </summary>
		public const int OPERATE_CHANGESHARPTYPE = 173;

		public const int OPERATE_CURSOR_FOUR_SHOW_PER = 174;

		public const int OPERATE_CURSOR_SELECT_CHANGE = 175;

		public const int OPERATE_CHANGE_SINGLE_CURSORVALUE = 176;

		public const int OPERATE_CHANGE_SHOWTRIGZERO = 177;

		public const int OPERATE_SHOW_YELLOWLINE = 178;

		public const int OPERATE_SHOW_ABSDATA = 179;

		public const int OPERATE_ADDL_MORE_LINE = 180;

		public const int OPERATE_CHANGE_SHOWCYCGRID = 181;

		public const int OPERATE_ADDL_MORE_LINE_EX = 182;

		public const int OPERATE_SHOW_ALL_ABTIME = 183;

		public const int OPERATE_SHOW_CUSTOM_ELEC = 184;

		public const int OPERATE_CURSOR_ENTER_KEY = 185;

		public const int OPERATE_DB_REFMETERAGE = 186;

		public const int OPERATE_TOUCH_ZOOM_INOUT = 187;

		public const int OPERATE_TOUCH_MOVE = 188;

		public const int OPERATE_FFT_WEIGHT = 189;

		public const int OPERATE_STARTEND_TIME = 190;

		public const int OPERATE_SELECT_AREA = 191;

		public const int OPERATE_CLEAR_SELECT_AREA = 192;

		/// <summary>
		/// The three reset codes are consecutive in X, Y, XY order: 193, 194 and 195.
		/// </summary>
		public const int OPERATE_LINE_X_RESET = 193;

		public const int OPERATE_LINE_Y_RESET = 194;

		public const int OPERATE_LINE_XY_RESET = 195;

		public const int OPERATE_SHOW_MEA = 196;

		public const int OPERATE_SAVE = 197;

		public const int OPERATE_ISDRAWSHARP = 198;

		public const int OPERATE_SHARPRENDERTYPE = 199;

		public const int OPERATE_SHARPSIZE = 200;

		public const int OPERATE_SHARPCOLOR = 201;

		public const int OPERATE_ISDRAWLINE = 202;

		public const int OPERATE_RESETVALINE = 203;

		/// <summary>
		/// After 203 the numbering jumps to 350, and this range runs without a gap from 350 to
		/// OPERATE_VATESET_FillALLRESULT at 365.
		/// </summary>
		public const int OPERATE_CALIBRATION_FIT_RP = 350;

		public const int OPERATE_CALIBRATION_FIT_LINE = 351;

		public const int OPERATE_CALIBRATION_FIT_CYCLE = 352;

		public const int OPERATE_CALIBRATION_FIT_TAFEL = 353;

		public const int OPERATE_CALIBRATION_FIT_PEAK_ANALYSIS = 354;

		public const int OPERATE_CALIBRATION_Density = 355;

		public const int OPERATE_CALIBRATION_Area = 356;

		public const int OPERATE_CALIBRATION_DangLiang = 357;

		public const int OPERATE_CALIBRATION_SternB = 358;

		public const int OPERATE_CALIBRATION_IsLinerPolarizationResistance = 359;

		public const int OPERATE_CALIBRATION_CalibrationType = 360;

		public const int OPERATE_VATESET_SELECTSIGNAL = 361;

		public const int OPERATE_VATESET_WRAPANALYSIS = 362;

		public const int OPERATE_VATESET_ISHIGHQUALITY = 363;

		public const int OPERATE_VATESET_CLEARALLRESULT = 364;

		public const int OPERATE_VATESET_FillALLRESULT = 365;

		/// <summary>
		/// This range starts at 400 and skips 401, 402, 411 and 412, so its named values are 400,
		/// 403 to 410 and 413 to 423.
		/// </summary>
		public const int OPERATE_CHANGE_SHOWDISCRIPTION = 400;

		public const int OPERATE_BAR_EDIT_MAXMIN = 403;

		public const int OPERATE_DIGITAL_CHANGE_VALUETYPE = 404;

		public const int OPERATE_STAT_INTERVAL_CHANGE = 405;

		public const int OPERATE_CHANGE_BARMAXMINAREA = 406;

		public const int OPERATE_CHANGE_BARTYPE = 407;

		public const int OPERATE_CHANGE_SHOWUNIT = 408;

		public const int OPERATE_CHANGE_XUNIT = 409;

		public const int OPERATE_CHANGE_SHOWMAXMIN = 410;

		public const int OPERATE_DIGITAL_SHOWUNIT = 413;

		/// <summary>
		/// OPERATE_STAT_TYPE here is 414 and OPERATE_STAT_INTERVAL_CHANGE is 405. QUERY_ID has
		/// constants with the same two names but the values 62 and 63, so the class qualifier, not
		/// the bare name, decides which number is used.
		/// </summary>
		public const int OPERATE_STAT_TYPE = 414;

		/// <summary>
		/// Values 415 to 423 alternate two kinds of names. Each OPERATE_CHANGE_ alarm code is
		/// followed by a COORDINATE_EDIT_ brush code one higher, in the order upper 1, upper 2, the
		/// single normal brush at 419, lower 2, lower 1. For example 415 is paired with 416 and 422
		/// with 423.
		/// </summary>
		public const int OPERATE_CHANGE_UPALARM1 = 415;

		public const int COORDINATE_EDIT_UPBRUSH1 = 416;

		public const int OPERATE_CHANGE_UPALARM2 = 417;

		public const int COORDINATE_EDIT_UPBRUSH2 = 418;

		public const int COORDINATE_EDIT_NOMALBRUSH = 419;

		public const int OPERATE_CHANGE_LOWALARM2 = 420;

		public const int COORDINATE_EDIT_LOWBRUSH2 = 421;

		public const int OPERATE_CHANGE_LOWALARM1 = 422;

		public const int COORDINATE_EDIT_LOWBRUSH1 = 423;

		/// <summary>
		/// The OPERATE_TABLE_ codes form their own unbroken run from 500 to 507, with no other
		/// constant between them.
		/// </summary>
		public const int OPERATE_TABLE_DIGITES_CHANGE = 500;

		public const int OPERATE_TABLE_VISIBLECOL = 501;

		public const int OPERATE_TABLE_ORDER = 502;

		public const int OPERATE_TABLE_ISMOOGCFILESIGNAL = 503;

		public const int OPERATE_TABLE_ISRELATIVETIME = 504;

		public const int OPERATE_TABLE_DISPLAYCOUNT = 505;

		public const int OPERATE_TABLE_MAXDISPLAYCOUNT = 506;

		public const int OPERATE_TABLE_SIMULATESTATTYPE = 507;

		/// <summary>
		/// The last range starts at 549 with a name that QUERY_ID also defines, with the value 126
		/// there. From 549 the values run without a gap to 592.
		/// </summary>
		public const int OPERATE_3D_XAXIS_TYPE_CHANGE = 549;

		public const int OPERATE_3D_LINEAR_CHANGE = 550;

		public const int OPERATE_3D_SPEEDSIGNAL_CHANGE = 551;

		public const int OPERATE_3D_TIMECHANGE = 552;

		public const int OPERATE_3D_AXISTYPE_CHANGE = 553;

		public const int OPERATE_CHANGE_AUTO = 554;

		public const int OPERATE_CHANGE_DOT = 555;

		public const int OPERATE_CHANGE_ZCOLOR = 556;

		public const int OPERAGE_3D_CHANGELINECOUNT = 557;

		public const int OPERATE_POLAR_SCREENTIME = 558;

		public const int OPERATE_POLAR_VISIBLECANSPEED = 559;

		public const int OPERATE_HYDROVALVE_PARAMCHANGED = 560;

		public const int OPERATE_SHOW_LEGEND = 561;

		public const int OPERATE_SHOW_RUNNAME = 562;

		public const int OPERATE_SHOW_DETAIL = 563;

		public const int OPERATE_SHOW_UNIT = 564;

		public const int OPERATE_YSCALE_SHOWZERO = 565;

		public const int OPERATE_SERIALNUMBER_CHANGE = 566;

		public const int OPERATE_XY_SHOWALLDATA = 567;

		public const int OPERATE_XY_CONTINUEDRAW = 568;

		public const int OPERATE_SHOW_REFSPEC = 569;

		public const int OPERATE_CHANGE_REFSPEC = 570;

		public const int OPERATE_SHOW_THRESHOLD = 571;

		public const int OPERATE_CHANGE_THRESHOLD = 572;

		public const int OPERATE_CHANGE_XUNIT_UNDERSIDE = 573;

		public const int OPERATE_SINGLE_CURSOR_MARK = 574;

		public const int OPERATE_SHOW_REFLINE = 575;

		public const int OPERATE_CHANGE_REFLINEDATA = 576;

		public const int OPERATE_DRAW_FZLIST = 577;

		public const int OPERATE_CHANGE_FZ = 578;

		public const int OPERATE_LOG_GUIDELINE = 579;

		public const int OPERATE_CHANGE_CURSORARROW = 580;

		public const int OPERATE_EXPORT_STATINFO = 581;

		public const int OPERATE_DRAW_VALLEYLIST = 582;

		public const int OPERATE_CHANGE_VALLEYCOUNT = 583;

		public const int OPERATE_CHANGE_SMOOTHTYPE = 584;

		public const int OPERATE_CHANGE_XYSELRANGE = 585;

		public const int OPERATE_EXPORT_POSITION = 586;

		public const int OPERATE_EXPORT_DISPOSITION = 587;

		public const int OPERATE_CHANGE_RANGE = 588;

		public const int OPERATE_EXPORT_DISPOSITIONONLYONE = 589;

		/// <summary>
		/// Values from 586 on continue one by one after OPERATE_CHANGE_SMOOTHTYPE at 584 and
		/// OPERATE_CHANGE_XYSELRANGE at 585, with no gap.
		/// </summary>
		public const int OPERATE_KNOCKEDDOWN = 590;

		public const int OPERATE_MACHINESTATUSSYNCGETVALUE = 591;

		/// <summary>
		/// This is the highest code in the class at 592. A code added after it would start at 593
		/// unless it uses one of the unused values in the earlier gaps.
		/// </summary>
		public const int OPERATE_MACHINESTATUSSYNCCLEARVALUE = 592;
	}
}
