/*
 * String keys used throughout the user controls, grouped by area (acquisition, analysis, modal
 * analysis, design menu, measure bar, analysis print and export) plus the digit strings "0" to
 * "16". Every member is a public const string, so a caller compares a value against these names
 * instead of typing the literal. C# copies const values into each assembly that uses them when it
 * is compiled. Changing a value here only reaches another assembly after that assembly is rebuilt.
 * No member holds state, and no method reads or writes these values in this class.
 */
namespace LORDELIX.UserControls
{
    /// <summary>
    /// Non-static and has no instance members, so the constants are reached through the type name;
    /// creating an instance gives access to nothing more.
    /// </summary>
    public class Constant
    {
        ///<summary>
        ///measure
        ///</summary>

        public const string ACQUISITION = "Acquisition";
        /// <summary>
        /// Casing differs between keys ("Acquisition" and "ANALYSIS" start upper-case, "setupfiles"
        /// is all lower-case). A default == or Equals comparison is case-sensitive, so input must
        /// match the exact spelling.
        /// </summary>
        public const string SETUP_FILES = "setupfiles";
        public const string STORING = "storing";
        public const string CH_SETUP = "chsetup";
        public const string MEASURE = "measure";

        /// <summary>
        /// DESIGN ("design") and AN_DESIGN ("andesign") are distinct keys; AN_DESIGN is the same
        /// text with an "an" prefix.
        /// </summary>
        public const string DESIGN = "design";

        /// <summary>
        /// Unlike most keys here, this value keeps the member name's own casing ("IsProjectChat").
        /// </summary>
        public const string IS_PROJECT_CHAT = "IsProjectChat";

        ///<summary>
        ///analysis
        ///</summary>
        public const string ANALYSIS = "Analysis";

        /// <summary>
        /// DATA_FILES ("datafiles") and SETUP ("setup") differ from SETUP_FILES ("setupfiles") and
        /// NEW_SETUP ("newsetup"); a Contains or StartsWith test on "setup" would match all three.
        /// </summary>
        public const string DATA_FILES = "datafiles";

        public const string SETUP = "setup";

        public const string REVIEW = "review";

        public const string PRINT = "print";

        public const string EXPORT = "export";

        public const string AN_DESIGN = "andesign";
       

        //<summary>
        //ModalAnalysis
        //</summary>
        public const string MODEL_ANALYSIS = "ModelAnalysis";

        /// <summary>
        /// The members from here to MODEL_VALIDATION mix camelCase ("projectManage", "polyLSCF")
        /// with plain lower-case, so exact spelling matters when comparing.
        /// </summary>
        public const string PROJECT_MANAGE = "projectManage";

        public const string MODEL = "model";

        public const string DATA = "data";

        public const string POLY_LSCF = "polyLSCF";

        public const string SHAKE_TYPE = "shakeType";

        public const string MODEL_VALIDATION = "modelValidation";

        /// <summary>
        /// designMenu
        /// </summary>


        public const string NEW_SEQUENCE = "newsequence";

        public const string NEW_SETUP = "newsetup";

        public const string IMPORT_HEATFLOW = "importHeatFlow";

        public const string SAVE_HEATFLOW = "saveHeatFlow";

        public const string LOAD = "load";

        public const string Icon = "icon";


        public const string RENAME = "rename";

        public const string DELETE = "delete";

        public const string DELETE_ALL = "deleteall";

        public const string REVERT = "revert";

        public const string CUT = "cut";

        public const string COPY = "copy";

        public const string PASTE = "paste";

        public const string SAVE = "save";

        public const string SAVE_AS = "saveas";

        public const string MATH = "math";

        public const string AN_MATH = "An_math";

        /// <summary>
        /// STORE through STOP have prefixed twins below (MEASURE_STORE and the rest). Each twin is
        /// "measure" plus this value, e.g. "measure" + "oneKeyStore" gives "measureoneKeyStore".
        /// Changing one side leaves the pair no longer matching in that pattern.
        /// </summary>
        public const string HARDWARE = "hardware";
        public const string STORE = "store";
        public const string ONEKEYSTORE = "oneKeyStore";
        public const string REBACKDATA = "rebackData";
        public const string PAUSE = "pause";
        public const string CONTINUE = "continue";
        public const string STOP = "stop";

        /// <summary>
        /// START and STOPTRIGGER have no "measure" twin. TRIGGER and FREEZE do have one:
        /// "measuretrigger" and "measurefreeze".
        /// </summary>
        public const string START = "start";
        public const string TRIGGER = "trigger";
        public const string STOPTRIGGER = "stopTrigger";
        public const string FREEZE = "freeze";

        public const string CUSTOM = "custom";

        public const string OVERLOADTABLE = "OverLoadTable";

        /// <summary>
        /// Only these two, ACQUISITION, ANALYSIS and MODEL_ANALYSIS start with a capital letter.
        /// </summary>
        public const string VERTICAL = "Vertical";
        public const string HORIZONTAL = "Horizontal";

        public const string RECORDER = "recorder";

        public const string PLAY_BACK = "playback";

        public const string TURN_LEFT = "turnleft";

        public const string TURN_RIGHT = "turnright";

        public const string PLAY_BACK_STOP = "playbackstop";

        public const string AUTO_CALC = "autocalc";
        public const string HAND_CALC = "handcalc";
        public const string SHOW_LABEL = "showlabel";

        /// <summary>
        /// measure
        /// </summary>

        public const string BARMENU = "barMenu";

        public const string MESURE_EVENTS = "mesureEvents";

        public const string REVIEW_EVENTS = "reviewEvents";

        public const string EVENTS_LIST = "eventsList";

        public const string EVENTS = "events";

        public const string CHANNELS = "channels";

        /// <summary>
        /// There is no MEASURE_CONTINUE, though CONTINUE exists above.
        /// </summary>
        public const string MEASURE_STORE = "measurestore";
        public const string MEASURE_ONEKEYSTORE = "measureoneKeyStore";
        public const string MEASURE_REBACKDATA = "measurerebackData";
        public const string MEASURE_PAUSE = "measurepause";
        public const string MEASURE_STOP = "measurestop";

        public const string MEASURE_TRIGGER = "measuretrigger";
        public const string MEASURE_FREEZE = "measurefreeze";

        /// <summary>
        /// Analysis
        /// </summary>
        public const string AN_PRINT_SETUP = "An_printSetup";
        public const string AN_PRINT_TITLE = "An_printTitle";
        public const string AN_PRINT_MARGIN = "An_printMargin";
        public const string LANDSCAPE = "landscape";
        public const string PORTRAIT = "portrait";
        /// <summary>
        /// USERPRINT holds the same text as PRINT ("print"). Comparing a value against either
        /// constant gives the same result, so the two cannot be told apart at run time.
        /// </summary>
        public const string USERPRINT = "print";
        public const string MS_EXCEL = "msexcel";
        public const string MATLAB = "matlab";
        public const string TXT = "txt";
        public const string UFF = "uff";
        public const string WORD = "word";
        public const string BMP = "bmp";
        public const string Access = "access";
        public const string CYTETRO = "cytetro";
        public const string OUTPUT = "output";
        public const string REPORT = "report";
        /// <summary>
        /// These two values are file names with a ".png" extension, not command keys like their
        /// neighbours.
        /// </summary>
        public const string STOP_IMAGE = "measureStop.png";
        public const string START_IMAGE = "measureStart.png";
        public const string MCUSTOM = "mcustom";
        public const string AN_CUSTOM = "ancustom";

        /// <summary>
        /// These are text, not numbers. Sorting them as strings puts "10" through "16" between "1"
        /// and "2", because comparison goes character by character.
        /// </summary>
        public const string ZERO = "0";
        public const string ONE = "1";
        public const string TWO = "2";
        public const string THREE = "3";
        public const string FOUR = "4";
        public const string FIVE = "5";
        public const string SIX = "6";
        public const string SEVEN = "7";
        public const string EIGHT = "8";
        public const string NINE = "9";
        /// <summary>
        /// From "10" on, names no longer spell the digit: Ten keeps the pattern but TASK, OutData
        /// and the rest carry their own names.
        /// </summary>
        public const string Ten = "10";
        public const string TASK = "11";
        public const string OutData = "12";

        public const string DigitalMenu = "13";
        public const string ModifyCoief = "14";
        public const string Material = "15";
        public const string NTP = "16";
    }
}
