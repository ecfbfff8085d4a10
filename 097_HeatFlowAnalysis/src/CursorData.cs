/*
 * Holds two independent sets of cursor positions, and for each set the window start position,
 * start time and block index. It saves them as named child values of an XML element and loads them
 * back. SaveXMLData and LoadXMLData pair the same key constants with the same fields, so a state
 * saved by one is restored field for field by the other. The static helpers place evenly spaced
 * default cursors from a signal's length, either into a CursorData or into a two- or four-cursor
 * CursorInfo. GetDefaultCount supplies that length to each of them.
 */
using System.Xml;

using ObdeVio;
using FenbeVel;
using Algorithm;
using PreviewControl;
 
namespace HeatFlowAnalysis
{
    public class CursorData
    {
        /// <summary>
        /// Each constant is the child key under which one field is saved and loaded. Changing its
        /// text changes the key that is both written and read, so elements saved under the old text
        /// no longer match it.
        /// </summary>
        public const string BLOCKINDEX = "BlockIndex";

        public const string SCREENSTARTTIME = "ScreenStartTime";

        public const string NOWDATATIME = "NowDataTime";

        public const string SCREENSTARTPOS = "ScreenStartPos";

        public const string LEFT1 = "Left1";

        public const string RIGHT1 = "Right1";

        public const string LEFT2 = "Left2";

        public const string RIGHT2 = "Right2";

        /// <summary>
        /// Key for m_bSetFirst. Its text differs from the constant's name.
        /// </summary>
        public const string SET = "SetFirst";

        public const string LEFT = "Left";

        public const string RIGHT = "Right";

        //Second
        public const string SECONDBLOCKINDEX = "SecondBlockIndex";

        public const string SECONDSCREENSTARTTIME = "SecondScreenStartTime";

        public const string SECONDNOWDATATIME = "SecondNowDataTime";

        public const string SECONDSCREENSTARTPOS = "SecondScreenStartPos";

        public const string SECONDLEFT1 = "SecondLeft1";

        public const string SECONDRIGHT1 = "SecondRight1";

        public const string SECONDLEFT2 = "SecondLeft2";

        public const string SECONDRIGHT2 = "SecondRight2";

        public const string SETSECOND = "SetSecond";

        /// <summary>
        /// 是否设置光标1
        /// </summary>
        public bool m_bSetFirst = false;

        /// <summary>
        /// 是否设置光标2
        /// </summary>
        public bool m_bSetSecond = false;

        /// <summary>
        /// 当前窗口起始数据块在回放文件中的序号-1表示无
        /// </summary>
        public int InstantIndex;

        /// <summary>
        /// 如果指定了InstantIndex大于0,在回放时需要纠正StartTime的值，这个值是一个小时的时间。
        /// </summary>
        public double ScreenStartTime;

        public double NowDataTime;

        /// <summary>
        /// 当前窗口起始位置
        /// </summary>
        public long ScreenStartPos;

        /// <summary>
        /// 光标一位置
        /// </summary>
        public long Left1;

        public long Right1;

        public long Left2;

        public long Right2;

        public long Left;

        public long Right;

        //Second

        public int nSecondInstantIndex;

        public double dbSecondScreenStartTime;

        public double dbSecondNowDataTime;

        public long nSecondScreenStartPos;

        public long nSecondLeft1;

        public long nSecondRight1;

        public long nSecondLeft2;

        public long nSecondRight2;

        /// <summary>
        /// Writes every instance field as its own child under its key constant, the first set with
        /// its flag and Left/Right first, then the second set. LoadXMLData reads the same keys, so
        /// a new field must be added to both methods to survive a save and load.
        /// </summary>
        public void SaveXMLData(XmlElement element)
        {
            ExtFun.AddChild(element, BLOCKINDEX, this.InstantIndex);
            ExtFun.AddChild(element, SCREENSTARTTIME, this.ScreenStartTime);
            ExtFun.AddChild(element, NOWDATATIME, this.NowDataTime);
            ExtFun.AddChild(element, SCREENSTARTPOS, this.ScreenStartPos);
            ExtFun.AddChild(element, LEFT1, this.Left1);
            ExtFun.AddChild(element, RIGHT1, this.Right1);
            ExtFun.AddChild(element, LEFT2, this.Left2);
            ExtFun.AddChild(element, RIGHT2, this.Right2);
            ExtFun.AddChild(element, SET, this.m_bSetFirst);
            ExtFun.AddChild(element, LEFT, this.Left);
            ExtFun.AddChild(element, RIGHT, this.Right);

            //Second
            ExtFun.AddChild(element, SECONDBLOCKINDEX, this.nSecondInstantIndex);
            ExtFun.AddChild(element, SECONDSCREENSTARTTIME, this.dbSecondScreenStartTime);
            ExtFun.AddChild(element, SECONDNOWDATATIME, this.dbSecondNowDataTime);
            ExtFun.AddChild(element, SECONDSCREENSTARTPOS, this.nSecondScreenStartPos);
            ExtFun.AddChild(element, SECONDLEFT1, this.nSecondLeft1);
            ExtFun.AddChild(element, SECONDRIGHT1, this.nSecondRight1);
            ExtFun.AddChild(element, SECONDLEFT2, this.nSecondLeft2);
            ExtFun.AddChild(element, SECONDRIGHT2, this.nSecondRight2);
            ExtFun.AddChild(element, SETSECOND, this.m_bSetSecond);
        }

        /// <summary>
        /// 获取时间信号的默认长度
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public static long GetDefaultCount(Signal signal)
        {
            // A null signal yields length 0, which makes every default cursor derived from it 0.
            if (null == signal)
            {
                return 0;
            }

            // Continuous sampling uses the whole recorded data count. Otherwise the size of one
            // sample block is used as the length.
            if (signal.IsContinueSampleMode())
            {
                return signal.GetTotalDataCount();
            }

            return signal.GetSampleBlockSize();
        }

        /// <summary>
        /// 重新设置光标
        /// 将光标一个的值默认设置成总长度的1/6等分,光标二的值设置成总长度的4/6等分
        /// </summary>
        public static CursorData GetDefaultFourCursorData(Signal signal)
        {
            // A null signal returns the instance with every field at its default value.
            CursorData cursorData = new CursorData();
            if (null == signal)
            {
                return cursorData;
            }

            long count = GetDefaultCount(signal);

            // Positions come from one sixth of the length using integer division: count 600 gives
            // Left1 100, Right1 200, Left2 400 and Right2 500, and any count below 6 gives 0 for
            // all four. The others are multiples of Left1 rather than of count, so count 605 gives
            // 200, 400 and 500, not 201, 403 and 504.
            cursorData.Left1 = count / 6;
            cursorData.Right1 = cursorData.Left1 * 2;

            cursorData.Left2 = cursorData.Left1 * 4;
            cursorData.Right2 = cursorData.Left1 * 5;
            return cursorData;
        }

        public static CursorInfo GetDefaultTwoCursor(Signal signal)
        {
            // There is no null check because GetDefaultCount already maps null to 0. cursortype 2
            // marks a two-cursor layout: count 300 gives nLeft1 100 and nRight1 200, the one-third
            // and two-third points.
            long count = GetDefaultCount(signal);
            CursorInfo cursorInfo = new CursorInfo();
            cursorInfo.cursortype = 2;
            cursorInfo.nLeft1 = count / 3;
            cursorInfo.nRight1 = cursorInfo.nLeft1 * 2;
            return cursorInfo;
        }

        public static CursorInfo GetDefaultFourCursor(Signal signal)
        {
            long count = GetDefaultCount(signal);
            return GetDefaultFourCursor(count);
        }

        /// <summary>
        /// Uses the same sixths as GetDefaultFourCursorData but writes them into a CursorInfo
        /// tagged cursortype 4. The Signal overload funnels through here, so a null signal gives
        /// four zeros.
        /// </summary>
        public static CursorInfo GetDefaultFourCursor(long count)
        {
            CursorInfo cursorInfo = new CursorInfo();
            cursorInfo.cursortype = 4;
            cursorInfo.nLeft1 = count / 6;
            cursorInfo.nRight1 = cursorInfo.nLeft1 * 2;

            cursorInfo.nLeft2 = cursorInfo.nLeft1 * 4;
            cursorInfo.nRight2 = cursorInfo.nLeft1 * 5;

            return cursorInfo;
        }

        /// <summary>
        /// Takes from another instance only the second set's four positions, window start position,
        /// start time and block index. The first set and both flags are left untouched.
        /// </summary>
        public void CopySecondFourCursorData(CursorData cursorData)
        {
            this.nSecondLeft1 = cursorData.nSecondLeft1;
            this.nSecondLeft2 = cursorData.nSecondLeft2;
            this.nSecondRight1 = cursorData.nSecondRight1;
            this.nSecondRight2 = cursorData.nSecondRight2;
            this.nSecondScreenStartPos = cursorData.nSecondScreenStartPos;
            this.dbSecondScreenStartTime = cursorData.dbSecondScreenStartTime;
            this.nSecondInstantIndex = cursorData.nSecondInstantIndex;
        }

        /// <summary>
        /// Reads each key back into its own field by reference, mirroring SaveXMLData key for key.
        /// </summary>
        public void LoadXMLData(XmlNode element)
        {
            ExtFun.GetValue(element, BLOCKINDEX, ref this.InstantIndex);
            ExtFun.GetValue(element, SCREENSTARTTIME, ref this.ScreenStartTime);
            ExtFun.GetValue(element, NOWDATATIME, ref this.NowDataTime);
            ExtFun.GetValue(element, SCREENSTARTPOS, ref this.ScreenStartPos);
            ExtFun.GetValue(element, LEFT1, ref this.Left1);
            ExtFun.GetValue(element, RIGHT1, ref this.Right1);
            ExtFun.GetValue(element, LEFT2, ref this.Left2);
            ExtFun.GetValue(element, RIGHT2, ref this.Right2);
            ExtFun.GetValue(element, SET, ref this.m_bSetFirst);
            ExtFun.GetValue(element, LEFT, ref this.Left);
            ExtFun.GetValue(element, RIGHT, ref this.Right);

            // Second
            ExtFun.GetValue(element, SECONDBLOCKINDEX, ref this.nSecondInstantIndex);
            ExtFun.GetValue(element, SECONDSCREENSTARTTIME, ref this.dbSecondScreenStartTime);
            ExtFun.GetValue(element, SECONDNOWDATATIME, ref this.dbSecondNowDataTime);
            ExtFun.GetValue(element, SECONDSCREENSTARTPOS, ref this.nSecondScreenStartPos);
            ExtFun.GetValue(element, SECONDLEFT1, ref this.nSecondLeft1);
            ExtFun.GetValue(element, SECONDRIGHT1, ref this.nSecondRight1);
            ExtFun.GetValue(element, SECONDLEFT2, ref this.nSecondLeft2);
            ExtFun.GetValue(element, SECONDRIGHT2, ref this.nSecondRight2);
            ExtFun.GetValue(element, SETSECOND, ref this.m_bSetSecond);
        }

        /// <summary>
        /// Every field is a value type, so the shallow MemberwiseClone yields a fully independent
        /// copy. A reference-type field added later would be shared between the original and the
        /// clone.
        /// </summary>
        public CursorData Clone()
        {
            return (CursorData)this.MemberwiseClone();
        }
    }

}
