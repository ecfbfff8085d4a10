/*
 * Checks a flat set of numeric and text settings against fixed or related limits and reports the
 * result through IDataErrorInfo, which data binding queries one property name at a time. Each
 * setting is a plain auto-property. The indexer maps the property name to one range or
 * relationship check and returns a localized message, or null when the value passes. Some pairs of
 * settings depend on each other, such as an upper and lower value. For these, a shared flag
 * records a failure so that a later passing check can signal the partner property and get its
 * stale error re-read. Limits that depend on other properties (Freq, dtIntervalMaximum, RefMin,
 * RefMax) must be assigned before the dependent property is validated.
 */
using System;
using System.ComponentModel;
using ObdeVio;
using System.IO;

namespace FenbeVel
{
    /// <summary>
    /// 规则
    /// </summary>
    public class RuleValidator : NotifyPropertyChanged, IDataErrorInfo
    {
        #region 成员
        //从高到低
        public const string STOP_HOUR = "StopHour";
        /// <summary>
        /// Each constant is the key the indexer switches on, and it must equal the bound property's
        /// name exactly, because binding passes the property name. For example, FILESIZEVALUE is
        /// "FileSize", not "FileSizeValue". Properties with no case in the switch, such as Step,
        /// Freq, PeakCount or RefMin, fall through and always validate as null.
        /// </summary>
        public const string HOUR = "Hour";
        public const string STOP_MINUTE = "StopMinute";
        public const string MINUTE = "Minute";
        public const string STOP_SECOND = "StopSecond";
        public const string SECOND = "Second";
        public const string MSECOND = "MSecond";
        public const string STOP_MSECOND = "StopMSecond";
        public const string CYCLE_COUNT = "CycleCount";
        public const string STOP_CYCLE_COUNT = "StopCycleCount";
        public const string DELAY_COUNT = "DelayCount";
        public const string TRIG_COUNT = "TrigCount";
        public const string TRIG_VALUE = "TrigValue";
        public const string TRIG_UP_VALUE = "TrigUpValue";
        public const string TRIG_DOWN_VALUE = "TrigDownValue";
        public const string STORE_VALUE = "StoreValue";
        public const string FFT_PEAK_TEXT = "FFTPeakText";
        public const string POINT_COUNT = "PointCount";
        public const string DEMARCATE_CYCLE_COUNT = "DemarcateCycleCount";
        public const string ELASTICITY = "Elasticity";
        public const string POSION = "Posion";
        public const string TRANSFACTOR = "TransFactor";
        public const string FILESTARTNUM = "FileStartNum";
        public const string FREQVALUE = "FreqValue";
        public const string LESSFREQVALUE = "LessFreqValue";
        public const string GREATERZERO = "GreaterZero";
        public const string NULLVALUE = "NullValue";
        public const string FILESIZEVALUE = "FileSize";
        public const string AUTOSACLEUP = "AutoSacleUp";
        public const string AUTOSACLEDOWN = "AutoSacleDown";
        public const string FILENAME = "FileName";
        public const string EFFECTIVECOUNT = "EffectiveCount";
        public const string MARGIN = "Margin";
        public const string ORDER = "Order";
        public const string EXP = "Exp";
        public const string FREQUPVALUE = "FreqUpValue";
        public const string FREQDOWNVALUE = "FreqDownValue";
        public const string INTERVAL = "Interval";
        public const string WINDOWWIDTH = "WindowWidth";
        public const string COIEF = "Coief";
        public const string FUNCOIEF = "FunCoief";
        public const string FUNK = "FunK";
        public const string BIAO_ZHUN = "BiaoZhun";
        public const string CHOUDIAN = "ChouDian";
        public const string CHECKMIN = "CheckMin";
        public const string CHECKMAX = "CheckMax";
        public const string RESAMPLESAMPLEFREQ = "ReSampleSampleFreq";
        public const string OUTSIDEDIA = "OutsideDia";
        public const string INSIDEDIA = "InsideDia";
        public const string STANDARDCOUNT = "StandardCount";
        public const string EXPVALUE = "ExpValue";
        public const string DIFFERCOIEF = "DifferCoief";
        public const string YBHGROUPCOUNT = "YbhGroupCount";
        public const string PERCENT = "Percent";
        public const string SAMPLEINTERVAL = "SampleInterval";
        public const string PORT = "Port";
        #endregion

        #region 成员
        /// <summary>
        /// These messages are read once in the constructor and kept for the object's lifetime.
        /// Several other messages are fetched by id inside the indexer on every query instead.
        /// </summary>
        private readonly string HOUR_ERROR;
        private readonly string MINUTE_ERROR;
        private readonly string SECOND_ERROR;
        private readonly string NUMBER_ERROR;
        private readonly string UP_NUMBER_ERROR;
        private readonly string DOWN_UP_NUMBER_ERROR;
        private readonly string FFT_PEAK_TEXT_ERRER;
        private readonly string POINT_COUNT_ERRER;
        private readonly string DEMARCATE_CYCLE_COUNT_ERRER;
        private readonly string WRONG_NUMBER;
        private readonly string FREQ_DOWN_UP_NUMBER_ERROR;
        private readonly string LESS_FREQ_VALUE_NUMBER_ERROR;
        private readonly string NULLVALUE_ERROR;
        /// <summary>
        /// Inclusive bounds for AutoSacleUp and AutoSacleDown. They are also formatted into the
        /// out-of-range message, so the user sees the same numbers the check uses.
        /// </summary>
        private readonly float SACLEMAXVALUE;
        private readonly float SACLEMINVALUE;
        /// <summary>
        /// Compared with == against FileName, so only the exact, case-sensitive text is refused;
        /// "scope" passes this check.
        /// </summary>
        private readonly string FILENAMENOTALLOW;
        private readonly string OUTERINNERERROR;

        /// <summary>
        /// One flag shared by every paired check (trigger, auto scale, frequency band, check
        /// min/max, diameters). A failing check in a pair sets it. The next passing check in any
        /// pair clears it and raises a change for its own partner, so the partner's error text is
        /// re-read.
        /// </summary>
        private bool isFresh;
        #endregion

        #region 构造
        /// <summary>
        /// Resolves the reusable messages through MultiLanguage by numeric id and sets the
        /// auto-scale bounds. No property is initialised here, so every number starts at 0 and
        /// every string at null.
        /// </summary>
        public RuleValidator()
        {
            HOUR_ERROR = MultiLanguage.GetText(18540);
            MINUTE_ERROR = MultiLanguage.GetText(18539);
            SECOND_ERROR = MultiLanguage.GetText(18538);
            NUMBER_ERROR = MultiLanguage.GetText(18537);
            UP_NUMBER_ERROR = MultiLanguage.GetText(18536);
            DOWN_UP_NUMBER_ERROR = MultiLanguage.GetText(18535);
            FFT_PEAK_TEXT_ERRER = MultiLanguage.GetText(18534);
            POINT_COUNT_ERRER = MultiLanguage.GetText(18533);
            DEMARCATE_CYCLE_COUNT_ERRER = MultiLanguage.GetText(18532);
            WRONG_NUMBER = MultiLanguage.GetText(18509);
            FREQ_DOWN_UP_NUMBER_ERROR = MultiLanguage.GetText(18531);
            LESS_FREQ_VALUE_NUMBER_ERROR = MultiLanguage.GetText(18530);
            NULLVALUE_ERROR = MultiLanguage.GetText(18529);
            // Kept as float because both AutoSacle properties are float. A value like 1000000001
            // rounds to 1000000000f and therefore passes the upper bound.
            SACLEMAXVALUE = 1000000000f;
            SACLEMINVALUE = -1000000000f;
            FILENAMENOTALLOW = "Scope";
            OUTERINNERERROR = MultiLanguage.GetText(18528);
        }
        #endregion

        #region 属性
        /// <summary>
        /// Setters raise no change notification themselves. Validation reads whatever was last
        /// assigned, or the default 0 when nothing was, so an unset PointCount (0) fails its 2..11
        /// range.
        /// </summary>
        public int Hour { get; set; }

        public int Minute { get; set; }

        public int Second { get; set; }

        public int StopHour { get; set; }

        public int StopMinute { get; set; }

        public int StopSecond { get; set; }

        public int MSecond { get; set; }

        public int StopMSecond { get; set; }

        public float CycleCount { get; set; }

        public float StopCycleCount { get; set; }

        public float Step { get; set; }

        public float DelayCount { get; set; }

        public int TrigCount { get; set; }

        public float TrigValue { get; set; }

        public float TrigUpValue { get; set; }

        public float TrigDownValue { get; set; }

        public int StoreValue { get; set; }

        public int FFTPeakText { get; set; }

        public int PointCount { get; set; }

        public int DemarcateCycleCount { get; set; }

        public float Elasticity { get; set; }

        public float Posion { get; set; }

        public float TransFactor { get; set; }

        public int FileStartNum { get; set; }

        public int GreaterZero { get; set; }

        /// <summary>
        /// Not validated itself. It is the reference for FreqValue, FreqUpValue and FreqDownValue
        /// (upper limit Freq / 2.56) and for LessFreqValue (must stay below Freq). While Freq is 0,
        /// any positive value in those fields fails.
        /// </summary>
        public float Freq { get; set; }

        public float FreqValue { get; set; }

        public float LessFreqValue { get; set; }

        public string NullValue { get; set; }

        public float FileSize { get; set; }

        public float AutoSacleUp { get; set; }

        public float AutoSacleDown { get; set; }

        public float FreqUpValue { get; set; }

        public float FreqDownValue { get; set; }

        public int PeakCount { get; set; }

        public string FileName { get; set; }

        public int EffectiveCount { get; set; }

        public float Margin { get; set; }

        public int Dbl { get; set; }

        public int Order { get; set; }

        public float Exp { get; set; }

        public decimal Interval { get; set; }

        /// <summary>
        /// Upper limit for Interval, with no check of its own. Left at 0, every positive Interval
        /// fails, so it must be assigned before Interval is validated.
        /// </summary>
        public decimal dtIntervalMaximum { get; set; }

        public float WindowWidth { get; set; }

        public double Coief { get; set; }

        public double FunCoief { get; set; }

        public double FunK { get; set; }

        public float BiaoZhun { get; set; }

        public int ChouDian { get; set; }

        /// <summary>
        /// The object-level error is always null, so only per-property errors from the indexer ever
        /// reach the binding.
        /// </summary>
        public string Error { get { return null; } }

        public double CheckMin { get; set; }

        public double CheckMax { get; set; }

        /// <summary>
        /// RefMin and RefMax are the allowed outer limits for CheckMin and CheckMax and are shown
        /// in their messages. Like dtIntervalMaximum, they need setting before the checks run.
        /// </summary>
        public double RefMin { get; set; }

        public double RefMax { get; set; }

        public float ReSampleSampleFreq { get; set; }
        public float OutsideDia { get; set; }
        public float InsideDia { get; set; }

        public int StandardCount { get; set; }

        public float ExpValue { get; set; }

        public float DifferCoief { get; set; }

        public int YbhGroupCount { get; set; }

        public float Percent { get; set; }

        public float SampleInterval { get; set; }

        public int Port { get; set; }
        #endregion

        #region 实现IDataErrorInfo接口
        /// <summary>
        /// Binding calls this with a property name. The switch picks one check and returns null for
        /// valid or unknown names. Paired cases may also call OnPropertyChanged for the partner
        /// property while the value is being read.
        /// </summary>
        public string this[string name]
        {
            get
            {
                // Null means valid. Each case assigns a message only on failure, and most cases
                // stop at the first failing condition.
                string str = null;
                switch (name)
                {        
                    // Hours are valid from 0 to 23 inclusive, minutes and seconds from 0 to 59.
                    // Both the lower and the upper branch return the same message.
                    case STOP_HOUR :
                        if (StopHour < 0)
                        {
                            str = HOUR_ERROR;
                        }
                        else if (StopHour > 23)
                        {
                            str = HOUR_ERROR;
                        }
                        break;
                    case HOUR:
                        if (Hour < 0)
                        {
                            str = HOUR_ERROR;
                        }
                        else if (Hour > 23)
                        {
                            str = HOUR_ERROR;
                        }
                        break;
                    case STOP_MINUTE:
                        if (StopMinute < 0)
                        {
                            str = MINUTE_ERROR;
                        }
                        else if (StopMinute > 59)
                        {
                            str = MINUTE_ERROR;
                        }
                        break;
                    case MINUTE:
                        if (Minute < 0)
                        {
                            str = MINUTE_ERROR;
                        }
                        else if (Minute > 59)
                        {
                            str = MINUTE_ERROR;
                        }
                        break;
                    case STOP_SECOND:
                        if (StopSecond < 0)
                        {
                            str = SECOND_ERROR;
                        }
                        else if (StopSecond > 59)
                        {
                            str = SECOND_ERROR;
                        }
                        break;
                    case SECOND:
                        if (Second < 0)
                        {
                            str = SECOND_ERROR;
                        }
                        else if (Second > 59)
                        {
                            str = SECOND_ERROR;
                        }
                        break;
                    // Milliseconds have only a lower bound here, so 5000 passes.
                    case MSECOND:
                        if (MSecond < 0)
                        {
                            str = NUMBER_ERROR;
                        }
                        break;
                    case STOP_MSECOND:
                        if (StopMSecond < 0)
                        {
                            str = NUMBER_ERROR;
                        }
                        break;
                    // The float is compared with int.MaxValue converted to float, which is
                    // 2147483648f. So 2147483647f passes, and so does any value that rounds to
                    // that limit.
                    case CYCLE_COUNT:
                        if (CycleCount < 0)
                        {
                            str = NUMBER_ERROR;
                        }
                        else if (CycleCount > int.MaxValue)
                        {
                            str = NUMBER_ERROR;
                        }
                        break;
                    case STOP_CYCLE_COUNT:
                        if (StopCycleCount < 0)
                        {
                            str = NUMBER_ERROR;
                        }
                        else if (StopCycleCount > int.MaxValue)
                        {
                            str = NUMBER_ERROR;
                        }
                        break;
                    case DELAY_COUNT:
                        if (DelayCount < 0)
                        {
                            str = NUMBER_ERROR;
                        }
                        else if (DelayCount > int.MaxValue)
                        {
                            str = NUMBER_ERROR;
                        }
                        break;
                    case TRIG_COUNT:
                        if (TrigCount < 0)
                        {
                            str = NUMBER_ERROR;
                        }
                        else if (TrigCount > int.MaxValue)
                        {
                            str = NUMBER_ERROR;
                        }
                        break;
                    // Only an upper limit; negative trigger levels are accepted.
                    case TRIG_VALUE:
                        if (TrigValue > 2147483647)
                        {
                            str = NUMBER_ERROR;
                        }
                        break;
                    // Equal values pass, and only Up < Down fails. Example: Up = 5 and Down = 10
                    // sets the flag and shows the error on this field. The user then sets Down =
                    // 3, which passes the TRIG_DOWN_VALUE case. That case clears the flag and
                    // raises a change for TrigUpValue, so binding re-queries it and its error
                    // disappears.
                    case TRIG_UP_VALUE:
                        if (TrigUpValue < TrigDownValue)
                        {
                            str = DOWN_UP_NUMBER_ERROR;
                            isFresh = true;
                        }
                        else if (isFresh)
                        {
                            isFresh = false;
                            this.OnPropertyChanged(TRIG_DOWN_VALUE);
                        }
                        break;
                    // This mirrors the TRIG_UP_VALUE case with the same Up < Down test, and on
                    // recovery it signals TrigUpValue instead of TrigDownValue.
                    case TRIG_DOWN_VALUE:
                        if (TrigUpValue < TrigDownValue)
                        {
                            str = DOWN_UP_NUMBER_ERROR;
                            isFresh = true;
                        }
                        else
                        {
                            if (isFresh)
                            {
                                isFresh = false;
                                this.OnPropertyChanged(TRIG_UP_VALUE);
                            }
                        }
                        break;
                    case STORE_VALUE:
                        if (StoreValue < 0)
                        {
                            str = NUMBER_ERROR;
                        }
                        break;
                    // The range is 0 to 50 inclusive, and the same message is returned for either
                    // side.
                    case FFT_PEAK_TEXT:
                        if (FFTPeakText < 0)
                        {
                            str = FFT_PEAK_TEXT_ERRER;
                        }
                        else if (FFTPeakText > 50)
                        {
                            str = FFT_PEAK_TEXT_ERRER;
                        }
                        break;
                    case POINT_COUNT:
                        // The range is 2 to 11 inclusive. With the default 0, the check fails
                        // until a value is assigned.
                        if (PointCount < 2)
                        {
                            str = POINT_COUNT_ERRER;
                        }
                        else if (PointCount > 11)
                        {
                            str = POINT_COUNT_ERRER;
                        }
                        break;
                    // The range is 1 to 3 inclusive.
                    case DEMARCATE_CYCLE_COUNT:
                        if (DemarcateCycleCount < 1)
                        {
                            str = DEMARCATE_CYCLE_COUNT_ERRER;
                        }
                        else if (DemarcateCycleCount > 3)
                        {
                            str = DEMARCATE_CYCLE_COUNT_ERRER;
                        }
                        break;
                    // Elasticity and Posion must be strictly positive; zero fails.
                    case ELASTICITY:
                        if (Elasticity <= 0)
                        {
                            str = NUMBER_ERROR;
                        }
                        break;
                    case POSION:
                        if (Posion <= 0)
                        {
                            str = NUMBER_ERROR;
                        }
                        break;
                    // Comparing with -0 is the same as comparing with 0 here, so zero and every
                    // negative value fail, just as for Elasticity.
                    case TRANSFACTOR:
                        if (TransFactor <= -0)
                        {
                            str = NUMBER_ERROR;
                        }
                        break;
                    // FileStartNum and GreaterZero allow 0, since only negatives fail, and return
                    // the WRONG_NUMBER text.
                    case FILESTARTNUM:
                        if (FileStartNum < 0)
                        {
                            str = WRONG_NUMBER;
                        }
                        break;
                    case GREATERZERO:
                        if (GreaterZero < 0)
                        {
                            str = WRONG_NUMBER;
                        }
                        break;
                    // The upper limit is Freq / 2.56. For example, Freq = 25600 gives 10000, so
                    // 10000 passes and 10000.5 returns FREQ_DOWN_UP_NUMBER_ERROR. A negative value
                    // returns NUMBER_ERROR first.
                    case FREQVALUE:
                        if (FreqValue < 0)
                        {
                            str = NUMBER_ERROR;
                        }
                        else if (FreqValue > Freq/2.56f)
                        {
                            str = FREQ_DOWN_UP_NUMBER_ERROR;
                        }
                        break;
                    // Must be below Freq itself, not Freq / 2.56. With Freq = 1000, a value of
                    // 999.9 passes and 1000 fails.
                    case LESSFREQVALUE:
                        if (LessFreqValue < 0)
                        {
                            str = NUMBER_ERROR;
                        }
                        else
                        {
                            if (LessFreqValue >= Freq)
                            {
                                str = LESS_FREQ_VALUE_NUMBER_ERROR;
                            }
                        }
                        break;
                    // Only null or "" fails, so a string of spaces passes.
                    case NULLVALUE:
                        if (string.IsNullOrEmpty(NullValue))
                        {
                            str = NULLVALUE_ERROR;
                        }
                        break;
                    case FILESIZEVALUE:
                        break;
                    // Both failures can apply at once. If the range check fails, its formatted
                    // message is assigned and UP_NUMBER_ERROR is appended, for example with Up =
                    // 2e9 and Down = 3e9. If only the order check fails, += on a null str leaves
                    // just UP_NUMBER_ERROR. Up equal to Down fails.
                    case AUTOSACLEUP:
                        if (AutoSacleUp < SACLEMINVALUE || AutoSacleUp > SACLEMAXVALUE)
                        {
                            isFresh = true;
                            str = string.Format(MultiLanguage.GetText(18527), SACLEMINVALUE, SACLEMAXVALUE);
                        }
                        if (AutoSacleUp <= AutoSacleDown)
                        {
                            isFresh = true;
                            str += UP_NUMBER_ERROR;
                        }
                        // The partner is only signalled when neither check added text, so a field
                        // that still has an error never clears the flag.
                        if (str == null)
                        {
                            if (isFresh)
                            {
                                isFresh = false;
                                this.OnPropertyChanged(AUTOSACLEDOWN);
                            }
                        }
                        break;
                    // The checks are the same as in AUTOSACLEUP, applied to the lower value, and
                    // recovery signals AutoSacleUp.
                    case AUTOSACLEDOWN:
                        if (AutoSacleDown < SACLEMINVALUE || AutoSacleDown > SACLEMAXVALUE)
                        {
                            isFresh = true;
                            str = string.Format(MultiLanguage.GetText(18527), SACLEMINVALUE, SACLEMAXVALUE);
                        }
                        if (AutoSacleUp <= AutoSacleDown)
                        {
                            str += UP_NUMBER_ERROR;
                            isFresh = true;
                        }
                        if (str == null)
                        {
                            if (isFresh)
                            {
                                isFresh = false;
                                this.OnPropertyChanged(AUTOSACLEUP);
                            }
                        }
                        break;
                    // The later checks override the earlier ones. A name that is empty, or exactly
                    // "Scope", gets its message here.
                    case FILENAME:
                        if (string.IsNullOrEmpty(FileName))
                        {
                            str = NULLVALUE_ERROR;
                        }
                        else if (FileName == FILENAMENOTALLOW)
                        {
                            str = MultiLanguage.GetText(18526);
                        }
                        // The null test is needed because IndexOfAny would throw on null. A name
                        // containing a character from Path.GetInvalidFileNameChars, such as '/' in
                        // "a/b", replaces any earlier message with this one.
                        if (FileName != null && FileName.IndexOfAny(Path.GetInvalidFileNameChars()) > -1)
                        {
                            str = MultiLanguage.GetText(18525);
                        }
                        break;
                    // EffectiveCount runs 0 to 10, and Margin and WindowWidth run 0 to 100, all
                    // inclusive and each with one message for both sides.
                    case EFFECTIVECOUNT:
                        if (EffectiveCount < 0)
                        {
                            str = MultiLanguage.GetText(18524);
                        }
                        else if (EffectiveCount > 10)
                        {
                            str = MultiLanguage.GetText(18524);
                        }
                        break;
                    case MARGIN:
                        if (Margin < 0)
                        {
                            str = MultiLanguage.GetText(18523);
                        }
                        else if (Margin > 100)
                        {
                            str = MultiLanguage.GetText(18523);
                        }
                        break;
                    // Order is valid from 20 to 2000 and Exp from 2 to 100, inclusive.
                    case ORDER:
                        if (Order < 20)
                        {
                            str = MultiLanguage.GetText(18522);
                        }
                        else if (Order > 2000)
                        {
                            str = MultiLanguage.GetText(18522);
                        }
                        break;
                    case EXP:
                        if (Exp < 2)
                        {
                            str = MultiLanguage.GetText(18521);
                        }
                        else if (Exp > 100)
                        {
                            str = MultiLanguage.GetText(18521);
                        }
                        break;
                    // The checks run in order and the first failure wins: negative, then above
                    // Freq / 2.56, then not strictly above FreqDownValue. With Freq = 2560 (limit
                    // 1000), Up = 500 and Down = 500 fail the third check. Raising Up to 600
                    // passes, clears the flag and signals FreqDownValue.
                    case FREQUPVALUE:
                        if (FreqUpValue < 0)
                        {
                            str = NUMBER_ERROR;
                            isFresh = true;
                        }
                        else if (FreqUpValue > Freq / 2.56f)
                        {
                            str = FREQ_DOWN_UP_NUMBER_ERROR;
                            isFresh = true;
                        }
                        else if (FreqUpValue <= FreqDownValue)
                        {
                            str = DOWN_UP_NUMBER_ERROR;
                            isFresh = true;
                        }
                        else
                        {
                            if (isFresh)
                            {
                                isFresh = false;
                                this.OnPropertyChanged(FREQDOWNVALUE);
                            }
                        }
                        break;
                    // This uses the same order as FREQUPVALUE but tests the lower value against
                    // zero and Freq / 2.56. The pair relation is still Up must exceed Down, and on
                    // recovery it signals FreqUpValue.
                    case FREQDOWNVALUE:
                        if (FreqDownValue < 0)
                        {
                            str = NUMBER_ERROR;
                            isFresh = true;
                        }
                        else if (FreqDownValue > Freq / 2.56f)
                        {
                            str = FREQ_DOWN_UP_NUMBER_ERROR;
                            isFresh = true;
                        }
                        else if (FreqUpValue <= FreqDownValue)
                        {
                            str = DOWN_UP_NUMBER_ERROR;
                            isFresh = true;
                        }
                        else
                        {
                            if (isFresh)
                            {
                                isFresh = false;
                                this.OnPropertyChanged(FREQUPVALUE);
                            }
                        }
                        break;
                    // Decimal comparison against dtIntervalMaximum, whose value is formatted into
                    // the message.
                    case INTERVAL:
                        if (Interval < 0)
                        {
                            str = NUMBER_ERROR;
                        }
                        else if (Interval > dtIntervalMaximum)
                        {
                            str = string.Format(MultiLanguage.GetText(18520),dtIntervalMaximum);
                        }
                        break;
                    case WINDOWWIDTH:
                        if (WindowWidth < 0)
                        {
                            str = MultiLanguage.GetText(18519);
                        }
                        else if (WindowWidth > 100)
                        {
                            str = MultiLanguage.GetText(18519);
                        }
                        break;
                    // Both bounds are exclusive, so exactly -10000000 or 10000000 fails, while
                    // 9999999.5 passes.
                    case COIEF:
                        if (Coief <= -10000000)
                        {
                            str = MultiLanguage.GetText(18518);
                        }
                        else if (Coief >= 10000000)
                        {
                            str = MultiLanguage.GetText(18518);
                        }
                        break;
                    // An exact equality test, so only a true zero fails; a tiny value like 1e-300
                    // passes.
                    case FUNK:
                        if (FunK == 0)
                        {
                            str = MultiLanguage.GetText(18517);
                        }
                        break;
                    // The range is 1 to 1000000 inclusive, tested in a single condition.
                    case CHOUDIAN:
                        if (ChouDian < 1 || ChouDian > 1000000)
                        {
                            str = MultiLanguage.GetText(18515);
                        }
                        break;
                    // The order test comes before the reference test. With CheckMin = 5 and
                    // CheckMax = 3, this returns the order message even if 5 is also below RefMin.
                    // A successful check signals CheckMax so that its stale error is re-read.
                    case CHECKMIN:
                        if (CheckMin > CheckMax)
                        {
                            str = DOWN_UP_NUMBER_ERROR;
                            isFresh = true;
                        }
                        else if (CheckMin < RefMin)
                        {
                            str = string.Format(MultiLanguage.GetText(18514), RefMin);
                            isFresh = true;
                        }
                        else
                        {
                            if (isFresh)
                            {
                                isFresh = false;
                                this.OnPropertyChanged(CHECKMAX);
                            }
                        }
                        break;
                    // CheckMax is tested first against CheckMin, then against RefMax, and on
                    // success it signals CheckMin. Equal minimum and maximum values pass.
                    case CHECKMAX:
                        if (CheckMax < CheckMin)
                        {
                            isFresh = true;
                            str = DOWN_UP_NUMBER_ERROR;
                        }
                        else if (CheckMax > RefMax)
                        {
                            isFresh = true;
                            str = string.Format(MultiLanguage.GetText(18513), RefMax);
                        }
                        else
                        {
                            if (isFresh)
                            {
                                isFresh = false;
                                this.OnPropertyChanged(CHECKMIN);
                            }
                        }
                        break;
                    // Values beyond plus or minus 1.7014117E+38 fail, and both bounds are
                    // formatted into the message.
                    case BIAO_ZHUN:
                        if (BiaoZhun > 1.7014117E+38f || BiaoZhun < -1.7014117E+38f)
                        {
                            str = string.Format(MultiLanguage.GetText(18516), -1.7014117E+38f, 1.7014117E+38f);
                        }
                        break;
                    // The float value is compared with the double constants, so the range is
                    // roughly 0.01 to 100000000 inclusive.
                    case RESAMPLESAMPLEFREQ:
                        if (ReSampleSampleFreq < 0.01)
                        {
                            str = MultiLanguage.GetText(18512);
                        }
                        else if (ReSampleSampleFreq > 100000000)
                        {
                            str = MultiLanguage.GetText(18512);
                        }
                        break;
                    // The outside diameter must be non-negative and strictly greater than
                    // InsideDia; equal diameters fail. A passing check signals InsideDia so its
                    // error can clear.
                    case OUTSIDEDIA:
                        if (OutsideDia < 0f)
                        {
                            str = WRONG_NUMBER;
                            isFresh = true;
                        }
                        else if (OutsideDia <= InsideDia)
                        {
                            str = OUTERINNERERROR;
                            isFresh = true;
                        }
                        else
                        {
                            if (isFresh)
                            {
                                isFresh = false;
                                this.OnPropertyChanged(INSIDEDIA);
                            }
                        }
                        break;
                    // This mirrors OUTSIDEDIA: InsideDia must be non-negative and below
                    // OutsideDia, and recovery signals OutsideDia.
                    case INSIDEDIA:
                        if (InsideDia < 0f)
                        {
                            isFresh = true;
                            str = WRONG_NUMBER;
                        }
                        else if (OutsideDia <= InsideDia)
                        {
                            str = OUTERINNERERROR;
                            isFresh = true;
                        }
                        else
                        {
                            if (isFresh)
                            {
                                isFresh = false;
                                this.OnPropertyChanged(OUTSIDEDIA);
                            }
                        }
                        break;
                    // StandardCount runs 1 to 20 and YbhGroupCount 1 to 10, inclusive.
                    case STANDARDCOUNT:
                        if (StandardCount < 1)
                        {
                            str = MultiLanguage.GetText(18511);
                        }
                        else if (StandardCount > 20)
                        {
                            str = MultiLanguage.GetText(18511);
                        }
                        break;
                    // Only a lower bound of 2, unlike Exp, which also caps at 100.
                    case EXPVALUE:
                        if (ExpValue < 2)
                        {
                            str = MultiLanguage.GetText(18510);
                        }
                        break;
                    // Zero is allowed. The text id matches the one behind WRONG_NUMBER but is
                    // fetched again on each call.
                    case DIFFERCOIEF:
                        if (DifferCoief < 0)
                        {
                            str = MultiLanguage.GetText(18509);
                        }
                        break;
                    case YBHGROUPCOUNT:
                        if (YbhGroupCount < 1)
                        {
                            str = MultiLanguage.GetText(18508);
                        }
                        else if (YbhGroupCount > 10)
                        {
                            str = MultiLanguage.GetText(18508);
                        }
                        break;
                    // The range is 0 to 100 inclusive.
                    case PERCENT:
                        if (Percent < 0)
                        {
                            str = MultiLanguage.GetText(18507);
                        }
                        else if (Percent > 100)
                        {
                            str = MultiLanguage.GetText(18507);
                        }
                        break;
                    case SAMPLEINTERVAL:
                        if (SampleInterval < 0)
                        {
                            str = WRONG_NUMBER;
                        }
                        break;
                    // Valid ports are 1 to 65535, the TCP/UDP port range. Zero and negatives fail.
                    case PORT:
                        if (Port <= 0)
                        {
                            str = MultiLanguage.GetText(18506);
                        }
                        else if (Port > 65535)
                        {
                            str = MultiLanguage.GetText(18506);
                        }
                        break;
                }
                // Returns null for passing values and for names with no case.
                return str;
            }
        }
        #endregion
    }
}
