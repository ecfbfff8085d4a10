/*
 * Names the int codes held in QUERY_ID, one public const each, running from 0 without a gap to 130
 * and then 134 and 135. These values overlap those in OPERATE_ID: 0 to 10 and 100 to 130 are used
 * in both classes. For example 5 is OPERATE_SET_YELLOWPOS there and OPERATE_QUERY_AREA here. A
 * bare int therefore does not show which set it belongs to and has to be read against the right
 * class. As in OPERATE_ID, the values are compile-time constants copied into the code that uses
 * them.
 */
namespace Display
{
	/// <summary>
	/// No two constants here share a value. A new one has to take an unused number, because a
	/// switch with case labels for two equal constants would not compile.
	/// </summary>
	public class QUERY_ID
	{
		/// <summary>
		/// Every name starts with OPERATE_, and most continue with QUERY_, but a few do not, such
		/// as OPERATE_GET_CURSORVALUE at 19. The prefix alone therefore does not tell these codes
		/// apart from those in OPERATE_ID.
		/// </summary>
		public const int OPERATE_QUERY_SIGNAL = 0;

		public const int OPERATE_QUERY_ACTIVELINE_SIGNAL = 1;

		public const int OPERATE_QUERY_VERTICALCOUNT = 2;

		public const int OPERATE_QUERY_ISINLINEAREA = 3;

		public const int OPERATE_QUERY_STATINFO = 4;

		public const int OPERATE_QUERY_AREA = 5;

		public const int OPERATE_QUERY_SOURCESIGNAL = 6;

		public const int OPERATE_QUERY_LINE_SOURCE = 7;

		public const int OPERATE_QUERY_YSCALETYPE = 8;

		public const int OPERATE_QUERY_XSCALETYPE = 9;

		public const int OPERATE_QUERY_LINEDETACH = 10;

		public const int OPERATE_QUERY_SAMEYCOORD = 11;

		public const int OPERATE_QUERY_SAMEXCOORD = 12;

		public const int OPERATE_QUERY_XTYPE = 13;

		public const int OPERATE_QUERY_YTYPE = 14;

		public const int OPERATE_QUERY_XCALTYPE = 15;

		public const int OPERATE_QUERY_XEDITTYPE = 16;

		public const int OPERATE_QUERY_YCALTYPE = 17;

		public const int OPERATE_QUERY_CURSORTYPE = 18;

		public const int OPERATE_GET_CURSORVALUE = 19;

		public const int OPERATE_QUERY_X_DIGITS = 20;

		public const int OPERATE_QUERY_Y_DIGITS = 21;

		public const int OPERATE_QUERY_DBVALUE = 22;

		public const int OPERATE_QUERY_DELTA = 23;

		public const int OPERATE_QUERY_SHOWEVENTMARK = 24;

		public const int OPERATE_QUERY_SHOWGRID = 25;

		public const int OPERATE_QUERY_DRAWPEAKLIST = 26;

		public const int OPERATE_QUERY_PEAKCOUNT = 27;

		public const int OPERATE_QUERY_XY_SIGNALINFO = 28;

		public const int OPERATE_QUERY_XY_PAIR_TYPE = 29;

		public const int OPERATE_QUERY_XY_DRAWTYPE = 30;

		public const int OPERATE_QUERY_FREQ = 31;

		public const int OPERATE_QUERY_XYSTATTYPE = 32;

		public const int OPERATE_QUERY_XYSTATSPACE = 33;

		public const int OPERATE_QUERY_POSITION = 34;

		public const int OPERATE_QUERY_SIMULATESIGNAL = 35;

		public const int OPERATE_QUERY_STOCKMOVEINFO = 36;

		public const int OPERATE_QUERY_PELS = 37;

		public const int OPERATE_QUERY_ISHOLDLINE = 38;

		public const int OPERATE_QUERY_LINESTYLE = 39;

		public const int OPERATE_QUERY_XYSCREENCOUNTTYPE = 40;

		public const int OPERATE_QUERY_ACTIVENOTE = 41;

		public const int OPERATE_QUERY_SIDEFREQCURSORMAXCOUNT = 42;

		public const int OPERATE_QUERY_HARMONICCOUNT = 43;

		public const int OPERATE_QUERT_XVALUEBASEPELSE = 44;

		public const int OPERATE_QUERT_YVALUEBASEPELSE = 45;

		/// <summary>
		/// Here Y comes first: YMAXMIN is 46 and XMAXMIN is 47. This is the reverse of the X-then-Y
		/// order of the pair just above at 44 and 45.
		/// </summary>
		public const int OPERATE_QUERY_YMAXMIN = 46;

		public const int OPERATE_QUERY_XMAXMIN = 47;

		public const int OPERATE_QUERY_DBREFMETERAGE = 48;

		public const int OPERATE_QUERY_SHOWUNIT = 49;

		public const int OPERATE_QUERY_DOTLENORDTTYPE = 50;

		public const int OPERATE_QUERY_MAXMINAREA = 51;

		public const int OPERATE_QUERY_UPCOLOR2 = 52;

		public const int OPERATE_QUERY_LOWCOLOR2 = 53;

		public const int OPERATE_QUERY_UPALARM2 = 54;

		public const int OPERATE_QUERY_LOWALARM2 = 55;

		public const int OPERATE_QUERY_NOMALCOLOR = 56;

		public const int OPERATE_QUERY_DRAWUNIT = 57;

		public const int OPERATE_QUERY_SHOWMAXMINMARK = 58;

		public const int OPERATE_QUERY_MaxMinEdit = 59;

		public const int OPERATE_QUERY_BARTYPE = 60;

		public const int OPERATE_QUERY_BARSTATTYPE = 61;

		/// <summary>
		/// OPERATE_STAT_TYPE (62) and OPERATE_STAT_INTERVAL_CHANGE (63) share their names with
		/// OPERATE_ID constants whose values are 414 and 405. Writing the class name selects the
		/// value. Importing both classes with using static would make the bare name ambiguous.
		/// </summary>
		public const int OPERATE_STAT_TYPE = 62;

		public const int OPERATE_STAT_INTERVAL_CHANGE = 63;

		public const int OPERATE_3D_LINECOUNT = 64;

		public const int OPERATE_QUERY_SPEEDSIGNAL = 65;

		public const int OPERATE_QUERY_3DTIME = 66;

		public const int OPERATE_QUERY_3DRAINBOW = 67;

		public const int OPERATE_QUERY_3DLINEAR = 68;

		public const int OPERATE_QUERY_DOT = 69;

		public const int OPERATE_QUERY_SLICE = 70;

		public const int OPERATE_QUERY_3D_AXISTYPE = 71;

		public const int OPERATE_QUERY_TABLE_DIGITS = 72;

		public const int OPERATE_QUERY_ORDER = 73;

		public const int OPERATE_QUERY_TABLE_SIGNALTYPE = 74;

		public const int OPERATE_QUERY_AUTO = 75;

		public const int OPERATE_QUERY_ORDERUPLIMIT = 76;

		public const int OPERATE_QUERY_ORDERCYCLECOUNT = 77;

		public const int OPERATE_QUERY_VISIBLECANSPEED = 78;

		public const int OPERATE_QUERY_REFRESHUNIT = 79;

		public const int OPERATE_QUERY_REFRESHSPAN = 80;

		public const int OPERATE_QUERY_SIGNAL_TYPE = 81;

		public const int OPERATE_QUERY_HYDROVALVE_PARAMCHANGED = 82;

		public const int OPERATE_QUERY_XY_DATA = 83;

		public const int OPERATE_QUERY_SIGNAL_ENTITY = 84;

		public const int OPERATE_QUERY_IsClickPoint = 85;

		public const int OPERATE_QUERY_XY_STATDATA = 86;

		public const int OPERATE_QUERY_BOLDLINE = 87;

		public const int OPERATE_QUERY_ISYEXISTSTABLE = 88;

		public const int OPERATE_QUERY_AllLINEPELS = 89;

		public const int OPERATE_QUERY_EXIST_TRIGSIGNAL = 90;

		public const int OPERATE_QUERY_TRIG_STATUS = 91;

		public const int OPERATE_QUERY_IS_SHOW_LEGEND = 92;

		public const int OPERATE_QUERY_IS_SHOW_RUNNAME = 93;

		public const int OPERATE_QUERY_CURSORPEAKLIST = 94;

		public const int OPERATE_QUERY_SHOW_DETAIL = 95;

		public const int OPERATE_QUERY_SHOW_UNIT = 96;

		public const int OPERATE_QUERY_YSCALE_SHOWZERO = 97;

		public const int OPERATE_QUERY_SHOW_YELLOW = 98;

		public const int OPERATE_QUERY_SHOW_ALLXYBUFFER = 99;

		public const int OPERATE_QUERY_CONTINUEDRAW = 100;

		public const int OPERATE_QUERY_ISSOUNDOCT = 101;

		public const int OPERATE_QUERY_SHOWREFSPEC = 102;

		public const int OPERATE_QUERY_REFSPEC = 103;

		public const int OPERATE_QUERY_ALLINE_EXISTDATA = 104;

		public const int OPERATE_QUERY_DRAWTHRESHOLD = 105;

		public const int OPERATE_QUERY_THRESHOLD = 106;

		public const int OPERATE_QUERY_CYCGRID = 107;

		public const int OPERATE_QUERY_EXISTSIGNALTYPE = 108;

		public const int OPERATE_QUERY_ALLSIGNAL = 109;

		public const int OPERATE_QUERY_EXIST_GPSCHN = 110;

		public const int OPERATE_QUERY_ALLOW_MARK_CURSOR = 111;

		public const int OPERATE_QUERY_SHOWREF_LINE = 112;

		public const int OPERATE_QUERY_REFLINE_DATA = 113;

		public const int OPERATE_QUERY_DRAWFZLIST = 114;

		public const int OPERATE_QUERY_FZ = 115;

		public const int OPERATE_QUERY_LOG_GUIDELINE = 116;

		public const int OPERATE_QUERY_UPALARM1 = 117;

		public const int OPERATE_QUERY_UPCOLOR1 = 118;

		public const int OPERATE_QUERY_LOWALARM1 = 119;

		public const int OPERATE_QUERY_LOWCOLOR1 = 120;

		public const int OPERATE_QUERY_EXPORT_STATINFO = 121;

		public const int OPERATE_QUERY_DRAWVALLEYLIST = 122;

		public const int OPERATE_QUERY_VALLEYCOUNT = 123;

		public const int OPERATE_QUERY_FFT_WEIGHT = 124;

		public const int OPERATE_QUERY_SHOW_DEG = 125;

		/// <summary>
		/// The value is 126, which places this constant among the query codes even though
		/// OPERATE_ID has a constant of the same name with the value 549.
		/// QUERY_ID.OPERATE_3D_XAXIS_TYPE_CHANGE and OPERATE_ID.OPERATE_3D_XAXIS_TYPE_CHANGE are
		/// two different numbers.
		/// </summary>
		public const int OPERATE_3D_XAXIS_TYPE_CHANGE = 126;

		public const int OPERATE_QUERY_STATIC_ISGETTINGVALUE = 127;

		public const int OPERATE_QUERY_XYSELRANGE = 128;

		public const int OPERATE_QUERY_SYPOSITION = 129;

		/// <summary>
		/// OPERATE_QUERY_TAKEPOINT at 130 ends the unbroken run that starts at 0. The next constant
		/// in this class is 134.
		/// </summary>
		public const int OPERATE_QUERY_TAKEPOINT = 130;

		// XY图当前线的X、Y轴最大值(m_wParam X, m_lParam Y)与最小值；131-133为视图(Command_ID)所用
		public const int OPERATE_QUERY_XY_MAXSCALE = 134;

		/// <summary>
		/// MINSCALE is MAXSCALE plus one, 134 and 135. The highest value in QUERY_ID is 135, so a
		/// code added after it would start at 136.
		/// </summary>
		public const int OPERATE_QUERY_XY_MINSCALE = 135;
	}
}
