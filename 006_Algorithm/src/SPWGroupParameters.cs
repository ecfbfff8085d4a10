/*
 * Holds the settings of one measurement group: the measurement way, the surface or path geometry,
 * the measuring point counts and description sets, the speed values, and the background and
 * environment noise correction switches. It also owns two parameter objects, one for the base
 * sound settings and one for octave analysis. LoadParameters and WriteParameters move these
 * settings to and from child elements of an XML node, one element per setting. On read, elements
 * are found by name, so their order in the file does not matter. CopyFrom takes the same settings
 * from another group and clones the two parameter objects. Read-only properties derive the input
 * type and which noise outputs apply from MesureWayID and the two mode fields.
 */
using Algorithm;
using System.Xml;
namespace Algorithm
{
    public class SPWGroupParameters
    {
        internal const char spliter = ';';
        /// <summary>
        /// These strings are the element names in saved files and are shared by LoadParameters and
        /// WriteParameters. Changing one changes both sides at once, but files saved under the old
        /// name then load without that setting and keep the default.
        /// </summary>
        public const string XML_SPWGROUPPARAMS = "SPWGroupParameters";
        private const string XML_MESUREWAYID = "MesureWayID";
        private const string XML_SURFACEORPATHID = "SurfaceOrPathID";
        private const string XML_BASESOUNDPOWER = "BaseSoundPower";
        /// <summary>
        /// The stored element name is spelled "AnlysisBlockSize", and saved files depend on that
        /// exact spelling.
        /// </summary>
        private const string XML_ANALYSISBLOCKSIZE = "AnlysisBlockSize";
        private const string XML_DISTANCE = "Distance";
        private const string XML_ISPLUSONLY = "IsPlusOnly";
        private const string XML_RADIUS = "Radius";
        private const string XML_SURFACEW = "SurfaceW";
        private const string XML_SURFACED = "SurfaceD";
        private const string XML_SURFACEH = "SurfaceH";
        private const string XML_COUNT1OF5 = "Count1Of5";
        private const string XML_COUNT2OF5 = "Count2Of5";
        private const string XML_COUNT3OF5 = "Count3Of5";
        private const string XML_COUNT4OF5 = "Count4Of5";
        private const string XML_COUNT5OF5 = "Count5Of5";
        private const string XML_OMIGAR = "OmigaR";
        private const string XML_TIMER = "TimeR";
        private const string XML_VERTICALSPEED = "VerticalSpeed";
        private const string XML_SPEEDTYPE = "SpeedType";
        private const string XML_SURFACEHOSTCOUNT = "SurfaceHostCount";
        private const string XML_SURFACEHOSTAREASET = "SurfaceHostAreaSet";
        /// <summary>
        /// This element holds the SurfaceHostPahtCountSet string field, not an integer.
        /// </summary>
        private const string XML_SURFACEHOSTPATHCOUNT = "SurfaceHostPathCount";
        private const string XML_INPUTITEMSCOUNT = "InputItemsCount";
        private const string XML_SERIALNUMBERSET = "SerialNumberSet";
        private const string XML_NUMBERSET = "NumberSet";
        private const string XML_DESCRIPTIONSET = "DescriptionSet";
        private const string XML_AREASET = "AreaSet";
        private const string XML_BACKGROUDNOISESET = "BackgroudNoiseSet";
        private const string XML_SURFACEHOSTSET = "SurfaceHostSet";
        private const string XML_APPLYBACKGROUNDNOISE = "ApplyBackgroundNoise";
        private const string XML_BACKGROUNDNOISEMODE = "BackgroundNoiseMode";
        /// <summary>
        /// The "BgNosie" spelling is part of the element names used by existing files.
        /// </summary>
        private const string XML_BGNOSIEOFFSETVALUE = "BgNosieOffsetValue";
        private const string XML_BGNOSIEVALUE = "BgNosieValue";
        private const string XML_APPLYENVIRONMENTSOUND = "ApplyEnvironmentSound";
        private const string XML_ENVIRONMENTSOUNDMODE = "EnvironmentSoundMode";
        private const string XML_ENVSOUNDOFFSETVALUE = "EnvSoundOffsetValue";
        private const string XML_MUFFLER = "Muffler";
        private const string XML_ROOMW = "RoomW";
        private const string XML_ROOMD = "RoomD";
        private const string XML_ROOMH = "RoomH";
        private const string XML_MODULUS = "Modulus";
        private const string XML_MIXTIME = "MixTime";


        // 是否只计算大于背景噪声的声压值
        public bool IsPlusOnly = false;

        // 输入项的数量
        public int InputItemsCount;
        /// <summary>
        /// Each of the five counts is written, read and copied on its own. Nothing here checks them
        /// against MesureWayID or InputItemsCount.
        /// </summary>
        public int Count1Of5;//1/5 测点个数
        public int Count2Of5;//2/5 测点个数
        public int Count3Of5;//3/5 测点个数
        public int Count4Of5;//4/5 测点个数
        public int Count5Of5;//5/5 测点个数
        /// <summary>
        /// Stored and copied as a plain integer code. No range is checked here.
        /// </summary>
        public int SpeedType;//速度类型
        /// <summary>
        /// Kept separately from SurfaceHostAreaSet and SurfaceHostSet, and nothing in this class
        /// keeps the count and those strings in step.
        /// </summary>
        public int SurfaceHostCount;//包络体个数

        /// <summary>
        /// Owned by this group and exposed through BasicSoundParameters without a copy, so callers
        /// that change it change this group. CopyFrom swaps in a clone instead of sharing the
        /// source's object.
        /// </summary>
        private SoundBaseParam basicSoundParameters = new SoundBaseParam();

        // 基准声功率级;
        public float BaseSoundPower = 1;

        /// <summary>
        /// Created with the field, then given its octave type and derived values by the constructor
        /// before any caller can see it.
        /// </summary>
        private OctaveAlgParam octaveParameters = new OctaveAlgParam();

        /// <summary>
        /// Stored as an integer element and parsed with int.TryParse on load, so a non-integer
        /// value such as "1024.5" loads as 0.
        /// </summary>
        public int AnlysisBlockSize = 1024;

        /// <summary>
        /// Written with current-culture ToString and read back through SPWHelper.ReadNumber, like
        /// the other double fields.
        /// </summary>
        public double Distance = 1;

        // 测量方式代码，同时确定了测点的数目
        public int MesureWayID=1;

        // 选择的是包络面还是包络线
        public int SurfaceOrPathID=1;

        /// <summary>
        /// The six Set strings are stored verbatim as element text. Setting InnerText escapes XML
        /// special characters, so text such as "&lt;" or "&amp;" round-trips.
        /// </summary>
        public string SerialNumberSet=string.Empty;//序号集合
        public string NumberSet=string.Empty;//测点编号集合
        public string DescriptionSet=string.Empty;//测点描述集合
        public string AreaSet=string.Empty;//测量线或测量面集合
        public string BackgroudNoiseSet=string.Empty;//背景噪声集合
        /// <summary>
        /// Copied by reference in CopyFrom. Strings are immutable, so sharing them between groups
        /// is harmless.
        /// </summary>
        public string SurfaceHostSet=string.Empty;//声源对应集合

        // 半球法中的半径
        public double Radius = 1;

        // 长方体的长
        public double SurfaceW = 1;

        // 长方体的宽
        public double SurfaceD = 1;

        // 长方体的高
        public double SurfaceH = 1;

        // 角速度
        public float OmigaR = 1;

        // 转速
        public float TimeR = 1;

        // 速度
        public float VerticalSpeed = 1;

        //包络体的种类string集合;
        public string SurfaceHostAreaSet = string.Empty;
        //包络体测点个数string集合;
        public string SurfaceHostPahtCountSet = string.Empty;

        //是否进行背景噪声修正；
        public bool ApplyBackgroundNoise = true;
        //对K1系数的修正；1：只测背景噪声修正；2：测量背景噪声和声源；
        public int BackgroundNoiseMode = 2;
        //背景噪声测量单位和自由场设备的单位差值；
        public double BgNosieOffsetValue = 1;
        //作为总的背景噪声；
        public double BgNosieValue = 1;
        //是否进行环境噪声的修正；
        public bool ApplyEnvironmentSound = true;
        //环境噪声；
        public int EnvironmentSoundMode = 1;
        //环境噪声与自由场的差值；
        public double EnvSoundOffsetValue = 1;
        //对于K2 的修正；
        public double Muffler = 1;
        //宽；
        public double RoomW = 1;
        /// <summary>
        /// Saved, loaded and copied the same way as RoomW, each under its own element.
        /// </summary>
        public double RoomD = 1;
        public double RoomH = 1;
        //截取系数；
        public double Modulus = 1;
        //软稳态的稳定时间；
        public double MixTime = 1;

        //附录F部分的表格数据；
        public System.Collections.Generic.List<object> FJudgeRows =new System.Collections.Generic.List<object>();

        /// <summary>
        /// Internal, so only code in this assembly can create a group.
        /// </summary>
        internal SPWGroupParameters()
        {
            // The octave type must be set before the next call, which derives its values from the
            // octave parameters passed in.
            this.octaveParameters.m_OctaveType = (OCTAVE_TYPE)1;
            // Fills in values derived from the octave type just set. If the order were swapped,
            // they would come from the type the object started with.
            AcousticsParams.CalStartPosAndFreqNum(this.octaveParameters, false);
        }   
        /// <summary>
        /// Returns the owned instance itself, not a copy.
        /// </summary>
        public SoundBaseParam BasicSoundParameters{
            get{
                return this.basicSoundParameters;
            }
        }

        /// <summary>
        /// Returns the owned instance itself. After CopyFrom this is a different object, so callers
        /// holding the old reference no longer see this group's values.
        /// </summary>
        public OctaveAlgParam OctaveParameters{
            get{
                return this.octaveParameters;
            }
        }

        /// <summary>
        /// Maps MesureWayID to one of two input types. For example, MesureWayID 2 gives 1 and
        /// MesureWayID 4 gives 2.
        /// </summary>
        public int InputType
        {
            get
            {
                // The default covers every MesureWayID outside 1 to 5, such as 0 or 7, and those
                // map to type 1.
                int type = 1;
                switch (this.MesureWayID)
                {
                    case 1:
                    case 2:
                        {
                            type = 1;
                            break;
                        }

                    // IDs 3, 4 and 5 share type 2 by falling through to one block.
                    case 3:
                    case 4:
                    case 5:
                        {
                            type = 2;
                            break;
                        }
                }

                // The result is always 1 or 2.
                return type;
            }
        }

        /// <summary>
        /// True only with background correction on and mode 2. With the defaults (true, 2) it is
        /// true. Mode 1 gives false, even though IsOutPutK1 is then true.
        /// </summary>
        public bool IsApplyNoiseData
        {
            get { return this.ApplyBackgroundNoise && this.BackgroundNoiseMode == 2; }
        }

        public bool IsOutPutK1
        {
            // Accepts modes 1 and 2. Mode 0, mode 3 or correction off gives false.
            get { return this.ApplyBackgroundNoise && (this.BackgroundNoiseMode == 1 || this.BackgroundNoiseMode == 2); }
        }

        public bool IsOutPutK2
        {
            // Accepts environment modes 1, 2 and 3. The default mode 1 with ApplyEnvironmentSound
            // true makes this true.
            get { return this.ApplyEnvironmentSound && (this.EnvironmentSoundMode == 1 || this.EnvironmentSoundMode == 2 || this.EnvironmentSoundMode == 3); }
        }

        /// <summary>
        /// This is broader than IsOutPutK1. Any mode other than 0, including 3 or a negative value,
        /// gives true while correction is on. For example, mode 3 yields true here and false for
        /// IsOutPutK1.
        /// </summary>
        public bool IsOutPutBackgroundNoise
        {
            get
            {
                // Starts at true and is cleared only by the two checks below.
                bool mBol = true;
                if (this.ApplyBackgroundNoise == false)
                {
                    mBol = false;
                }
                else if (this.BackgroundNoiseMode == 0)
                {
                    mBol = false;
                }
                return mBol;
            }
        }

        /// <summary>
        /// Each element is optional: a missing element leaves the current value, so loading into an
        /// existing group merges rather than resets. A present but unparsable numeric or boolean
        /// element is not skipped, though. It reads as 0 or false, which replaces the default. The
        /// ToString calls in WriteParameters use the saving machine's current culture, so the
        /// fractional numbers are read with the current culture or else with a decimal comma or
        /// point, and a file moved between such locales reads the same values.
        /// </summary>
        public void LoadParameters(System.Xml.XmlNode node)
        {
            // SelectSingleNode with a bare name matches direct child elements of node only, so a
            // setting nested deeper is not found.
            System.Xml.XmlNode subnode = node.SelectSingleNode("SoundBaseParam");
            if (subnode != null){
                // Reading the owned instance in place keeps references handed out by
                // BasicSoundParameters pointing at the loaded values.
                this.basicSoundParameters.LoadParam(subnode);
            }
            subnode = node.SelectSingleNode("OctaveAlgParam");
            if (subnode != null){
                // The octave values are read into the existing object. Whatever ReadAlgParam does
                // not set keeps the value the constructor derived.
                this.octaveParameters.ReadAlgParam(subnode);
            }
            subnode = node.SelectSingleNode(XML_MESUREWAYID);
            if (subnode != null){
                // The out argument writes straight into the field, so the field changes even when
                // parsing fails.
                int.TryParse(subnode.InnerText, out this.MesureWayID);
            }
            subnode = node.SelectSingleNode(XML_SURFACEORPATHID);
            if (subnode != null){
                int.TryParse(subnode.InnerText, out this.SurfaceOrPathID);
            }
            subnode = node.SelectSingleNode(XML_BASESOUNDPOWER);
            if (subnode != null){
                // ReadNumber yields a double. Casting to float narrows it, so a value beyond float
                // range becomes infinity.
                this.BaseSoundPower = (float)SPWHelper.ReadNumber(subnode.InnerText);
            }
            subnode = node.SelectSingleNode(XML_ANALYSISBLOCKSIZE);
            if (subnode != null){
                int.TryParse(subnode.InnerText, out this.AnlysisBlockSize);
            }
            subnode = node.SelectSingleNode(XML_DISTANCE);
            if (subnode != null){
                this.Distance = SPWHelper.ReadNumber(subnode.InnerText);
            }
            subnode = node.SelectSingleNode(XML_ISPLUSONLY);
            if (subnode != null){
                // bool.TryParse ignores case and surrounding white space, so both "True", as
                // written by WriteParameters, and "true" are accepted.
                bool.TryParse(subnode.InnerText, out this.IsPlusOnly);
            }
            subnode = node.SelectSingleNode(XML_RADIUS);
            if (subnode != null){
                this.Radius = SPWHelper.ReadNumber(subnode.InnerText);
            }
            subnode = node.SelectSingleNode(XML_SURFACEW);
            if (subnode != null){
                this.SurfaceW = SPWHelper.ReadNumber(subnode.InnerText);
            }
            subnode = node.SelectSingleNode(XML_SURFACED);
            if (subnode != null){
                this.SurfaceD = SPWHelper.ReadNumber(subnode.InnerText);
            }
            subnode = node.SelectSingleNode(XML_SURFACEH);
            if (subnode != null){
                this.SurfaceH = SPWHelper.ReadNumber(subnode.InnerText);
            }
            subnode = node.SelectSingleNode(XML_COUNT1OF5);
            if (subnode != null){
                // Each Count element is parsed on its own, so a file can update some counts and
                // leave the others as they were.
                int.TryParse(subnode.InnerText, out this.Count1Of5);
            }
            subnode = node.SelectSingleNode(XML_COUNT2OF5);
            if (subnode != null){
                int.TryParse(subnode.InnerText, out this.Count2Of5);
            }
            subnode = node.SelectSingleNode(XML_COUNT3OF5);
            if (subnode != null){
                int.TryParse(subnode.InnerText, out this.Count3Of5);
            }
            subnode = node.SelectSingleNode(XML_COUNT4OF5);
            if (subnode != null){
                int.TryParse(subnode.InnerText, out this.Count4Of5);
            }
            subnode = node.SelectSingleNode(XML_COUNT5OF5);
            if (subnode != null){
                int.TryParse(subnode.InnerText, out this.Count5Of5);
            }
            subnode = node.SelectSingleNode(XML_OMIGAR);
            if (subnode != null){
                // OmigaR, TimeR and VerticalSpeed are float fields, so they are narrowed from the
                // parsed double the same way as BaseSoundPower.
                this.OmigaR = (float)SPWHelper.ReadNumber(subnode.InnerText);
            }
            subnode = node.SelectSingleNode(XML_TIMER);
            if (subnode != null){
                this.TimeR = (float)SPWHelper.ReadNumber(subnode.InnerText);
            }
            subnode = node.SelectSingleNode(XML_VERTICALSPEED);
            if (subnode != null){
                this.VerticalSpeed = (float)SPWHelper.ReadNumber(subnode.InnerText);
            }
            subnode = node.SelectSingleNode(XML_SPEEDTYPE);
            if (subnode != null){
                int.TryParse(subnode.InnerText, out this.SpeedType);
            }
            subnode = node.SelectSingleNode(XML_SURFACEHOSTCOUNT);
            if (subnode != null){
                int.TryParse(subnode.InnerText, out this.SurfaceHostCount);
            }
            subnode = node.SelectSingleNode(XML_SURFACEHOSTAREASET);
            if (subnode != null){
                // String settings are taken as they are. An empty element gives "", not null, so
                // these fields stay non-null after loading.
                this.SurfaceHostAreaSet = subnode.InnerText;
            }
            subnode = node.SelectSingleNode(XML_SURFACEHOSTPATHCOUNT);
            if (subnode != null){
                // The element named SurfaceHostPathCount fills the field spelled
                // SurfaceHostPahtCountSet.
                this.SurfaceHostPahtCountSet = subnode.InnerText;
            }
            subnode = node.SelectSingleNode(XML_INPUTITEMSCOUNT);
            if (subnode != null){
                int.TryParse(subnode.InnerText, out this.InputItemsCount);
            }
            subnode = node.SelectSingleNode(XML_SERIALNUMBERSET);
            if (subnode != null){
                this.SerialNumberSet = subnode.InnerText;
            }
            subnode = node.SelectSingleNode(XML_NUMBERSET);
            if (subnode != null){
                this.NumberSet =subnode.InnerText;
            }
            subnode = node.SelectSingleNode(XML_DESCRIPTIONSET);
            if (subnode != null){
                this.DescriptionSet = subnode.InnerText;
            }
            subnode = node.SelectSingleNode(XML_AREASET);
            if (subnode != null){
                this.AreaSet =subnode.InnerText;
            }
            subnode = node.SelectSingleNode(XML_BACKGROUDNOISESET);
            if (subnode != null){
                this.BackgroudNoiseSet = subnode.InnerText;
            }
            subnode = node.SelectSingleNode(XML_SURFACEHOSTSET);
            if (subnode != null){
                // Loading a Set string does not reparse or validate it against the counts loaded
                // above.
                this.SurfaceHostSet = subnode.InnerText;
            }
            subnode = node.SelectSingleNode(XML_APPLYBACKGROUNDNOISE);
            if (subnode != null){
                // Together with the mode read next, this drives IsApplyNoiseData, IsOutPutK1 and
                // IsOutPutBackgroundNoise.
                bool.TryParse(subnode.InnerText, out this.ApplyBackgroundNoise);
            }
            subnode = node.SelectSingleNode(XML_BACKGROUNDNOISEMODE);
            if (subnode != null){
                // The mode is taken as stored, so out-of-range values such as 5 are kept and then
                // treated by the derived properties as described there.
                int.TryParse(subnode.InnerText, out this.BackgroundNoiseMode);
            }
            subnode = node.SelectSingleNode(XML_BGNOSIEOFFSETVALUE);
            if (subnode != null){
                this.BgNosieOffsetValue = SPWHelper.ReadNumber(subnode.InnerText);
            }
            subnode = node.SelectSingleNode(XML_BGNOSIEVALUE);
            if (subnode != null){
                this.BgNosieValue = SPWHelper.ReadNumber(subnode.InnerText);
            }
            subnode = node.SelectSingleNode(XML_APPLYENVIRONMENTSOUND);
            if (subnode != null){
                bool.TryParse(subnode.InnerText, out this.ApplyEnvironmentSound);
            }
            subnode = node.SelectSingleNode(XML_ENVIRONMENTSOUNDMODE);
            if (subnode != null){
                // Values outside 1 to 3 load as they are and make IsOutPutK2 false.
                int.TryParse(subnode.InnerText, out this.EnvironmentSoundMode);
            }
            subnode = node.SelectSingleNode(XML_ENVSOUNDOFFSETVALUE);
            if (subnode != null){
                this.EnvSoundOffsetValue = SPWHelper.ReadNumber(subnode.InnerText);
            }
            subnode = node.SelectSingleNode(XML_MUFFLER);
            if (subnode != null){
                // The remaining doubles up to MixTime use the same pattern: read only when
                // present, otherwise keep the current value.
                this.Muffler = SPWHelper.ReadNumber(subnode.InnerText);
            }
            subnode = node.SelectSingleNode(XML_ROOMW);
            if (subnode != null){
                this.RoomW = SPWHelper.ReadNumber(subnode.InnerText);
            }
            subnode = node.SelectSingleNode(XML_ROOMD);
            if (subnode != null){
                this.RoomD = SPWHelper.ReadNumber(subnode.InnerText);
            }
            subnode = node.SelectSingleNode(XML_ROOMH);
            if (subnode != null){
                this.RoomH = SPWHelper.ReadNumber(subnode.InnerText);
            }
            subnode = node.SelectSingleNode(XML_MODULUS);
            if (subnode != null){
                this.Modulus = SPWHelper.ReadNumber(subnode.InnerText);
            }
            subnode = node.SelectSingleNode(XML_MIXTIME);
            if (subnode != null){
                // MixTime is the last element read. Settings added later need a matching block
                // here and in WriteParameters, or they will not survive a save and load.
                this.MixTime = SPWHelper.ReadNumber(subnode.InnerText);
            }
 
        }

        /// <summary>
        /// Only appends children and never removes existing ones. Writing twice into the same
        /// element creates duplicates, and LoadParameters would then read only the first of each
        /// name.
        /// </summary>
        public void WriteParameters(System.Xml.XmlElement node)
        {
            System.Xml.XmlElement subnode;
            // The element comes from node.OwnerDocument, so it belongs to the same document as
            // node and can be appended to it.
            subnode = node.OwnerDocument.CreateElement("SoundBaseParam");
            // SaveParam fills the child before it is appended, and LoadParameters hands the same
            // element name to LoadParam.
            this.basicSoundParameters.SaveParam(subnode);
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement("OctaveAlgParam");
            // This element is read back by ReadAlgParam under the same name.
            this.octaveParameters.SaveAlgParam(subnode);
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_MESUREWAYID);
            // Integers are written with plain ToString and parsed back with int.TryParse.
            subnode.InnerText = this.MesureWayID.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_SURFACEORPATHID);
            subnode.InnerText = this.SurfaceOrPathID.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_BASESOUNDPOWER);
            // Written with current-culture ToString and read back with SPWHelper.ReadNumber.
            // A float such as 0.1 may not round-trip exactly without the "R" format.
            subnode.InnerText = this.BaseSoundPower.ToString();
            node.AppendChild(subnode);

            subnode = node.OwnerDocument.CreateElement(XML_ANALYSISBLOCKSIZE);
            subnode.InnerText = this.AnlysisBlockSize.ToString();
            node.AppendChild(subnode);

            subnode = node.OwnerDocument.CreateElement(XML_DISTANCE);
            // Double settings use current-culture ToString. On reading, SPWHelper.ReadNumber is
            // what accepts either decimal separator.
            subnode.InnerText = this.Distance.ToString();
            node.AppendChild(subnode);

            subnode = node.OwnerDocument.CreateElement(XML_ISPLUSONLY);
            // A Boolean writes "True" or "False", which bool.TryParse reads back.
            subnode.InnerText = this.IsPlusOnly.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_RADIUS);
            subnode.InnerText = this.Radius.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_SURFACEW);
            subnode.InnerText = this.SurfaceW.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_SURFACED);
            subnode.InnerText = this.SurfaceD.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_SURFACEH);
            subnode.InnerText = this.SurfaceH.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_COUNT1OF5);
            subnode.InnerText = this.Count1Of5.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_COUNT2OF5);
            subnode.InnerText = this.Count2Of5.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_COUNT3OF5);
            subnode.InnerText = this.Count3Of5.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_COUNT4OF5);
            subnode.InnerText = this.Count4Of5.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_COUNT5OF5);
            subnode.InnerText = this.Count5Of5.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_OMIGAR);
            subnode.InnerText = this.OmigaR.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_TIMER);
            subnode.InnerText = this.TimeR.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_VERTICALSPEED);
            subnode.InnerText = this.VerticalSpeed.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_SPEEDTYPE);
            subnode.InnerText = this.SpeedType.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_SURFACEHOSTCOUNT);
            subnode.InnerText = this.SurfaceHostCount.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_SURFACEHOSTAREASET);
            // String settings are written as element text without a separator or encoding step.
            // Any internal structure, such as separator characters, is kept exactly as stored.
            subnode.InnerText = this.SurfaceHostAreaSet;
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_SURFACEHOSTPATHCOUNT);
            // This element name differs from the field name in spelling, so keep it tied to
            // XML_SURFACEHOSTPATHCOUNT rather than the field.
            subnode.InnerText = this.SurfaceHostPahtCountSet;
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_INPUTITEMSCOUNT);
            subnode.InnerText = this.InputItemsCount.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_SERIALNUMBERSET);
            subnode.InnerText = this.SerialNumberSet;
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_NUMBERSET);
            subnode.InnerText = this.NumberSet;
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_DESCRIPTIONSET);
            subnode.InnerText = this.DescriptionSet;
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_AREASET);
            subnode.InnerText = this.AreaSet;
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_BACKGROUDNOISESET);
            subnode.InnerText = this.BackgroudNoiseSet;
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_SURFACEHOSTSET);
            subnode.InnerText = this.SurfaceHostSet;
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_APPLYBACKGROUNDNOISE);
            // Written before BackgroundNoiseMode. On load each element is read by name, so this
            // order only affects how the file looks.
            subnode.InnerText = this.ApplyBackgroundNoise.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_BACKGROUNDNOISEMODE);
            subnode.InnerText = this.BackgroundNoiseMode.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_BGNOSIEOFFSETVALUE);
            subnode.InnerText = this.BgNosieOffsetValue.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_BGNOSIEVALUE);
            subnode.InnerText = this.BgNosieValue.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_APPLYENVIRONMENTSOUND);
            subnode.InnerText = this.ApplyEnvironmentSound.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_ENVIRONMENTSOUNDMODE);
            // The integer mode code is written as is, including values outside the ones the K2
            // property recognises.
            subnode.InnerText = this.EnvironmentSoundMode.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_ENVSOUNDOFFSETVALUE);
            subnode.InnerText = this.EnvSoundOffsetValue.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_MUFFLER);
            subnode.InnerText = this.Muffler.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_ROOMW);
            subnode.InnerText = this.RoomW.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_ROOMD);
            subnode.InnerText = this.RoomD.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_ROOMH);
            subnode.InnerText = this.RoomH.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_MODULUS);
            subnode.InnerText = this.Modulus.ToString();
            node.AppendChild(subnode);
            subnode = node.OwnerDocument.CreateElement(XML_MIXTIME);
            // MixTime is the last element written, matching the end of LoadParameters.
            subnode.InnerText = this.MixTime.ToString();
            node.AppendChild(subnode);
        }


        /// <summary>
        /// Overwrites this group field by field from source. A null source throws at the first
        /// access.
        /// </summary>
        public void CopyFrom(SPWGroupParameters source)
        {
            // Clone replaces the owned objects rather than sharing the source's instances.
            // References obtained earlier from this group's properties keep pointing at the old
            // objects.
            this.basicSoundParameters = source.basicSoundParameters.Clone();
            // The octave object is cloned as well, so later changes made through
            // source.OctaveParameters do not reach this group.
            this.octaveParameters = source.octaveParameters.Clone();
            // Value fields are plain assignments, so the derived properties such as InputType
            // follow the source's values right away.
            this.MesureWayID = source.MesureWayID;
            this.SurfaceOrPathID = source.SurfaceOrPathID;
            this.BaseSoundPower = source.BaseSoundPower;
            this.AnlysisBlockSize = source.AnlysisBlockSize;
            this.Distance = source.Distance;
            this.IsPlusOnly = source.IsPlusOnly;
            this.Radius = source.Radius;
            this.SurfaceW = source.SurfaceW;
            this.SurfaceD = source.SurfaceD;
            this.SurfaceH = source.SurfaceH;
            this.Count1Of5 = source.Count1Of5;
            this.Count2Of5 = source.Count2Of5;
            this.Count3Of5 = source.Count3Of5;
            this.Count4Of5 = source.Count4Of5;
            this.Count5Of5 = source.Count5Of5;
            this.OmigaR = source.OmigaR;
            this.TimeR = source.TimeR;
            this.VerticalSpeed = source.VerticalSpeed;
            this.SpeedType = source.SpeedType;
            this.SurfaceHostCount = source.SurfaceHostCount;
            // The strings are copied by reference. Immutability makes this equivalent to copying
            // the text.
            this.SurfaceHostAreaSet = source.SurfaceHostAreaSet;
            this.SurfaceHostPahtCountSet = source.SurfaceHostPahtCountSet;
            this.InputItemsCount = source.InputItemsCount;
            this.SerialNumberSet = source.SerialNumberSet;
            this.NumberSet = source.NumberSet;
            this.DescriptionSet = source.DescriptionSet;
            this.AreaSet = source.AreaSet;
            this.BackgroudNoiseSet = source.BackgroudNoiseSet;
            this.SurfaceHostSet = source.SurfaceHostSet;

            // The noise switches and modes are copied together, so the derived output flags match
            // the source's.
            this.ApplyBackgroundNoise = source.ApplyBackgroundNoise;
            this.BackgroundNoiseMode = source.BackgroundNoiseMode;
            this.BgNosieOffsetValue = source.BgNosieOffsetValue;
            this.BgNosieValue = source.BgNosieValue;
            this.ApplyEnvironmentSound = source.ApplyEnvironmentSound;
            this.EnvironmentSoundMode = source.EnvironmentSoundMode;
            this.EnvSoundOffsetValue = source.EnvSoundOffsetValue;
            this.Muffler = source.Muffler;

            // The room dimensions are copied as three independent values.
            this.RoomW = source.RoomW;
            this.RoomD = source.RoomD;
            this.RoomH = source.RoomH;

            // Modulus and MixTime are the last values copied.
            this.Modulus = source.Modulus;
            this.MixTime = source.MixTime;
        }
    }
}
