
/*
 * Turns a line's condition into a statistics calculator. CreateModel returns null by default, and
 * the protected CreateCalStatInfo does the work. Y data types 0 and 2 get a time statistics object
 * chosen by cursor type. Every other data type gets a remain-type object chosen by Y signal type,
 * wired with a coordinate converter, a total-value calculator and a CalSpectVirMethod.
 */
namespace Display
{
    //Common 统计信息的数据
    public class  ICreateCalStatInfo_Type_Builder
    {
        /// <summary>
        /// This is passed to the coordinate converter in the non-time branch, so it should be set
        /// before CreateCalStatInfo runs.
        /// </summary>
        public MiddleData m_MiddleData;
        virtual public CalStat CreateModel(BaseLineController singleline)
        {
            return null;
        }
        protected CalStat CreateCalStatInfo(BaseLineController singleline)
        {
            var condition = singleline.GetCondition();
            CalStat calStat = null;
            switch (condition.m_YDataType)
            {
                case 0:
                case 2:
					// A double cursor gets the two-cursor time statistics, and any other cursor
					// type gets the single one. Only the condition is attached in this branch.
					if(condition.m_Cursor.GetCursorType() == CURSOR_TYPE.CURSOR_TYPE_DOUBLE)
					{
                        var dblTemp = new CalTimeDblCursorStatInfo();
                        calStat = dblTemp;
                        dblTemp.m_Condition = condition;
					}
					else
					{
						var objTemp = new CalTimeStatInfo();
						calStat = objTemp;
						objTemp.m_Condition = condition;
					}
                    break;
                default:
                    {
                        CalRemainTypeStatInfo remainStat = null;
                        CalVirMethod caltemp = new CalSpectVirMethod();
						Algorithm.CalTotalValue q = new Algorithm.CalTotalValue();
                        int ytypes = condition.m_YSignalType;
                        // Signal types 11, 12 and 135 initialise the total-value calculator with
                        // true plus the condition's spectrum and window types. Types 14, 100 and
                        // 112 use false and zeros. Any other value skips Init and gets a plain
                        // CalRemainTypeStatInfo.
                        switch (ytypes)
                        {
                            case 11:
                            case 12:
                            case 135:
                                q.Init(true, (int)condition.m_SpectrumType, condition.m_nWinType);
                                if (condition.m_Cursor.GetCursorType() == CURSOR_TYPE.CURSOR_TYPE_DOUBLE)
                                {
                                    remainStat = new CalRemainTypeDblCursorStatInfo();
                                }
                                else
                                {
                                    remainStat = new CalRemainTypeStatInfo();
                                }
                                break;
                            case 14:
                                q.Init(false, 0, 0);
                                // Octave statistics here ignore the cursor type, unlike the 11, 12
                                // and 135 branch.
                                remainStat = new CalStatInfo_Octave();
                                break;
                            case 100:
                            case 112:
                                q.Init(false, 0, 0);
                                remainStat = new CalStatInfo_SoundOctave();
                                break;
                            default:
                                remainStat = new CalRemainTypeStatInfo();
                                break;
                        }
                        calStat = remainStat;
                        GetRealCoordData coordData = null;
                        // dB Y axes use the dB converter, and every other axis type, log included,
                        // uses the base GetRealCoordData.
                        if (condition.m_nYType == AXIS_Y_TYPE.AXIS_YTYPE_DB)
                        {
                            coordData = new GetRealCoordData_DB();
                        }
                        else
                        {
                            coordData = new GetRealCoordData();
                        }
                        // Condition and middle data are set on the converter before it is attached
                        // to the statistics object.
                        coordData.SetCondition(condition);
                        coordData.SetMiddleData(m_MiddleData);
                        remainStat.m_GetRealCoordData = coordData;
                        // The total-value object prepared in the switch above is handed over,
                        // along with the CalSpectVirMethod created at the start of this branch.
                        remainStat.SetCalTotalValMethord(q);
                        remainStat.m_CalVirMethod = caltemp;
                        break;
                    }
            }
            return calStat;
        }
    }
}
