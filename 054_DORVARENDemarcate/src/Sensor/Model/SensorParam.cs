/*
 * Holds one sensor's calibration parameters as properties that raise change notices, and moves
 * them to and from XML child elements. Each setter stores its value and then calls
 * OnPropertyChanged with a constant whose text is both the property's name and the element tag
 * that Save writes and SetValue matches. Save appends one element per property under a given
 * element, in the order the constants are declared. Load walks the children of a node and hands
 * each tag and its text to SetValue, which sets strings through their properties and parses
 * numbers with ReadNumber straight into the fields. The constructor seeds defaults that stay in
 * place for any tag Load does not find, and CheckSensorParam returns a newline-separated message
 * for required values that are missing or at a rejected bound.
 */
using System;
using System.Globalization;
using System.Xml;
using ObdeVio;
using System.Windows.Forms;
using System.Web;

namespace DORVAREN.Demarcate.Sensor.Model
{
    /// <summary>
    /// Every setter in this class stores the new value first and calls OnPropertyChanged second, so
    /// any handler that reads the property back during the notice sees the new value, not the old
    /// one.
    /// </summary>
    public class SensorParam : NotifyPropertyChanged
    {
        /// <summary>
        /// These constants each do two jobs: they are the element tags in the saved XML, and they
        /// are the names passed with each change notice. Their text matches the property names
        /// exactly; for example, XML_SENSIUNIT is "SensiUnit" for SensiUnit. Changing a constant's
        /// text changes the file format, so files saved earlier no longer match in SetValue, and
        /// listeners receive a name that no longer matches the property.
        /// </summary>
        protected const string XML_FACTORY = "Factory";//厂家
        protected const string XML_MODEL = "Model";
        protected const string XML_SENSORTYPE = "SensorType";//传感器类型
        protected const string XML_OUTPUTTYPE = "OutputType";
        protected const string XML_DIRECTION = "Direction";//方向数
        protected const string XML_FREQ = "Freq";//频率
        protected const string XML_SENSIBILITY = "Sensibility";//灵敏度
        protected const string XML_SENSIUNIT = "SensiUnit";
        protected const string XML_SENSIERROR = "SensiError";//灵敏度误差
        protected const string XML_TRANSVERSESENSI = "TransverseSensi";//横向灵敏度
        protected const string XML_INCERTITUDE = "Incertitude";//不确定度
        protected const string XML_RANGE = "Range";//量程
        protected const string XML_RANGEUNIT = "RangeUnit";//量程单位
        protected const string XML_RESOLUTIONRATIO = "ResolutionRatio";//分辨力
        protected const string XML_DB = "DB";//dB值
        protected const string XML_LINEAL = "Lineal";
        protected const string XML_SHOCKORDER = "ShockOrder";//冲击量级
        /// <summary>
        /// Twelve axis groups follow, X1 to X4, Y1 to Y4 and Z1 to Z4, and each has the same four
        /// tags: start frequency, end frequency, amplitude error and phase error. Only the tag text
        /// tells the groups apart.
        /// </summary>
        protected const string XML_X1STARTFREQ = "X1StartFreq";//x1方向幅值起始频点
        protected const string XML_X1ENDFREQ = "X1EndFreq";//x1方向幅值截止频点
        protected const string XML_X1AMPLITUDEERROR = "X1AmplitudeError";
        protected const string XML_X1PHASEERROR = "X1PhaseError";
        protected const string XML_X2STARTFREQ = "X2StartFreq";//x2方向幅值起始频点
        protected const string XML_X2ENDFREQ = "X2EndFreq";//x2方向幅值截止频点
        protected const string XML_X2AMPLITUDEERROR = "X2AmplitudeError";
        protected const string XML_X2PHASEERROR = "X2PhaseError";
        protected const string XML_X3STARTFREQ = "X3StartFreq";//x3方向幅值起始频点
        protected const string XML_X3ENDFREQ = "X3EndFreq";//x3方向幅值截止频点
        protected const string XML_X3AMPLITUDEERROR = "X3AmplitudeError";
        protected const string XML_X3PHASEERROR = "X3PhaseError";
        /// <summary>
        /// The X4, Y4 and Z4 tags are declared, saved and loaded just like groups 1 to 3, so a file
        /// that lacks them loads with those values left as they were before Load.
        /// </summary>
        protected const string XML_X4STARTFREQ = "X4StartFreq";
        protected const string XML_X4ENDFREQ = "X4EndFreq";
        protected const string XML_X4AMPLITUDEERROR = "X4AmplitudeError";
        protected const string XML_X4PHASEERROR = "X4PhaseError";
        protected const string XML_Y1STARTFREQ = "Y1StartFreq";//y1方向幅值起始频点
        protected const string XML_Y1ENDFREQ = "Y1EndFreq";//y1方向幅值截止频点
        protected const string XML_Y1AMPLITUDEERROR = "Y1AmplitudeError";
        protected const string XML_Y1PHASEERROR = "Y1PhaseError";
        protected const string XML_Y2STARTFREQ = "Y2StartFreq";//y2方向幅值起始频点
        protected const string XML_Y2ENDFREQ = "Y2EndFreq";//y2方向幅值截止频点
        protected const string XML_Y2AMPLITUDEERROR = "Y2AmplitudeError";
        protected const string XML_Y2PHASEERROR = "Y2PhaseError";
        protected const string XML_Y3STARTFREQ = "Y3StartFreq";//y3方向幅值起始频点
        protected const string XML_Y3ENDFREQ = "Y3EndFreq";//y3方向幅值截止频点
        protected const string XML_Y3AMPLITUDEERROR = "Y3AmplitudeError";
        protected const string XML_Y3PHASEERROR = "Y3PhaseError";
        protected const string XML_Y4STARTFREQ = "Y4StartFreq";
        protected const string XML_Y4ENDFREQ = "Y4EndFreq";
        protected const string XML_Y4AMPLITUDEERROR = "Y4AmplitudeError";
        protected const string XML_Y4PHASEERROR = "Y4PhaseError";
        protected const string XML_Z1STARTFREQ = "Z1StartFreq";//z1方向幅值起始频点
        protected const string XML_Z1ENDFREQ = "Z1EndFreq";//z1方向幅值截止频点
        protected const string XML_Z1AMPLITUDEERROR = "Z1AmplitudeError";
        protected const string XML_Z1PHASEERROR = "Z1PhaseError";
        protected const string XML_Z2STARTFREQ = "Z2StartFreq";//z2方向幅值起始频点
        protected const string XML_Z2ENDFREQ = "Z2EndFreq";//z2方向幅值截止频点
        protected const string XML_Z2AMPLITUDEERROR = "Z2AmplitudeError";
        protected const string XML_Z2PHASEERROR = "Z2PhaseError";
        protected const string XML_Z3STARTFREQ = "Z3StartFreq";//z3方向幅值起始频点
        protected const string XML_Z3ENDFREQ = "Z3EndFreq";//z3方向幅值截止频点
        protected const string XML_Z3AMPLITUDEERROR = "Z3AmplitudeError";
        protected const string XML_Z3PHASEERROR = "Z3PhaseError";
        protected const string XML_Z4STARTFREQ = "Z4StartFreq";
        protected const string XML_Z4ENDFREQ = "Z4EndFreq";
        protected const string XML_Z4AMPLITUDEERROR = "Z4AmplitudeError";
        protected const string XML_Z4PHASEERROR = "Z4PhaseError";
        /// <summary>
        /// These tags are all plain single values with no axis: sensor quality, the two working
        /// temperatures with one shared unit string, and the calibration cycle with its own unit
        /// string.
        /// </summary>
        protected const string XML_SENSORQUALITY = "SensorQuality";//传感器质量
        protected const string XML_LOWTEMPERATURE = "LowTemperature";//低工作温度
        protected const string XML_UPPERTEMPERATURE = "UpperTemperature";//高工作温度
        protected const string XML_TEMPERATUREUNIT = "TemperatureUnit";
        protected const string XML_CALIBRATIONCYCLE = "CalibrationCycle";//建议校准周期
        protected const string XML_CALIBRATIONUNIT = "CalibrationUnit";
        /// <summary>
        /// EditTime and EditUser are plain strings. Nothing in this class fills them in, formats
        /// them or parses them; they carry whatever text a caller sets.
        /// </summary>
        protected const string XML_EDITTIME = "EditTime";//编辑时间
        protected const string XML_EDITUSER = "EditUser";//编辑人

        /// <summary>
        /// Backing fields for the properties below. Factory, Model, EditTime and EditUser start as
        /// null, because the constructor does not set them. Every float starts at 0 except
        /// sensibility, freq and sensiError, which the constructor sets to 1, 160 and 5.
        /// </summary>
        private string factory;
        private string model;
        private string sensorType;
        private string outputType;
        private string direction;
        /// <summary>
        /// CheckSensorParam treats exactly 0 here as not filled in. Since the constructor sets 160,
        /// only an explicit 0 or a loaded entry that reads as 0 trips that check.
        /// </summary>
        private float freq;
        private float sensibility;
        private string sensiUnit;
        /// <summary>
        /// CheckSensorParam rejects exactly 0 and exactly 100 and accepts every other value,
        /// including negatives and values above 100. The constructor starts it at 5, which passes.
        /// </summary>
        private float sensiError;
        private float transverseSensi;
        private float incertitude;
        private float range;
        private string rangeUnit;
        private float resolutionRatio;
        private float dB;
        private float lineal;
        private float shockOrder;
        /// <summary>
        /// The per-axis floats come four to a group across the twelve groups, 48 in all. Values are
        /// kept exactly as given; nothing here requires an end frequency to lie above its start
        /// frequency or an error to stay within any range.
        /// </summary>
        private float x1StartFreq;
        private float x1EndFreq;
        private float x1AmplitudeError;
        private float x1PhaseError;
        private float x2StartFreq;
        private float x2EndFreq;
        private float x2AmplitudeError;
        private float x2PhaseError;
        private float x3StartFreq;
        private float x3EndFreq;
        private float x3AmplitudeError;
        private float x3PhaseError;
        private float x4StartFreq;
        private float x4EndFreq;
        private float x4AmplitudeError;
        private float x4PhaseError;
        private float y1StartFreq;
        private float y1EndFreq;
        private float y1AmplitudeError;
        private float y1PhaseError;
        private float y2StartFreq;
        private float y2EndFreq;
        private float y2AmplitudeError;
        private float y2PhaseError;
        private float y3StartFreq;
        private float y3EndFreq;
        private float y3AmplitudeError;
        private float y3PhaseError;
        private float y4StartFreq;
        private float y4EndFreq;
        private float y4AmplitudeError;
        private float y4PhaseError;
        private float z1StartFreq;
        private float z1EndFreq;
        private float z1AmplitudeError;
        private float z1PhaseError;
        private float z2StartFreq;
        private float z2EndFreq;
        private float z2AmplitudeError;
        private float z2PhaseError;
        private float z3StartFreq;
        private float z3EndFreq;
        private float z3AmplitudeError;
        private float z3PhaseError;
        private float z4StartFreq;
        private float z4EndFreq;
        private float z4AmplitudeError;
        private float z4PhaseError;
        /// <summary>
        /// Sensor quality and the two temperatures are independent floats. No code here compares
        /// lowTemperature with upperTemperature, so a low value above the high one is stored and
        /// saved as given.
        /// </summary>
        private float sensorQuality;
        private float lowTemperature;
        private float upperTemperature;
        private string temperatureUnit;
        private float calibrationCycle;
        private string calibrationUnit;
        /// <summary>
        /// Both strings go into the XML unchanged by Save and come back unchanged through Load.
        /// </summary>
        private string editTime;
        private string editUser;

        /// <summary>
        /// 厂家
        /// </summary>
        public string Factory
        {
            get
            {
                return factory;
            }
            // A null or empty value is stored here without complaint. CheckSensorParam is where a
            // missing Factory is reported, and it uses one shared message that also covers a
            // missing Model.
            set
            {
                factory = value;
                // The notice uses XML_FACTORY, whose text equals this property's name. Every
                // setter in the class follows the same store-then-notify order with its own
                // constant, and none compares the new value with the old one, so assigning an
                // unchanged value still raises a notice.
                OnPropertyChanged(XML_FACTORY);
            }
        }

        /// <summary>
        /// 型号
        /// </summary>
        public string Model
        {
            get
            {
                return model;
            }
            // Model has no default. It is checked together with Factory: either one being null or
            // empty produces the same single message in CheckSensorParam.
            set
            {
                model = value;
                OnPropertyChanged(XML_MODEL);
            }
        }

        /// <summary>
        /// 传感器类型
        /// </summary>
        public string SensorType
        {
            get
            {
                return sensorType;
            }
            set
            {
                // The constructor fills this from MultiLanguage.GetText for DM81. Load then
                // replaces it with the stored string exactly as saved, so a loaded object holds
                // the saved text and not a fresh GetText result. OutputType, Direction and
                // CalibrationUnit behave the same way with their own entries.
                sensorType = value;
                OnPropertyChanged(XML_SENSORTYPE);
            }
        }

        /// <summary>
        /// 输出方式
        /// </summary>
        public string OutputType
        {
            get
            {
                return outputType;
            }
            set
            {
                outputType = value;
                OnPropertyChanged(XML_OUTPUTTYPE);
            }
        }

        /// <summary>
        /// 方向数
        /// </summary>
        public string Direction
        {
            get
            {
                return direction;
            }
            set
            {
                // Direction is held as free text. No code in this class parses it, limits it, or
                // uses it to choose which of the X, Y or Z groups hold values.
                direction = value;
                OnPropertyChanged(XML_DIRECTION);
            }
        }

        /// <summary>
        /// 频率
        /// </summary>
        public float Freq
        {
            get
            {
                return freq;
            }
            set
            {
                // Values are not range-checked on assignment. Setting 0 here is accepted and only
                // shows up later as a message from CheckSensorParam.
                freq = value;
                OnPropertyChanged(XML_FREQ);
            }
        }

        /// <summary>
        /// 灵敏度
        /// </summary>
        public float Sensibility
        {
            get
            {
                return sensibility;
            }
            set
            {
                // Starts at 1, with SensiUnit set to "mV/g". The number and its unit are separate
                // properties, so changing SensiUnit does not rescale this value, and changing this
                // value does not touch the unit.
                sensibility = value;
                OnPropertyChanged(XML_SENSIBILITY);
            }
        }

        /// <summary>
        /// 灵敏度单位
        /// </summary>
        public string SensiUnit
        {
            get
            {
                return sensiUnit;
            }
            set
            {
                // The unit is a plain string, written and read back verbatim. No list of allowed
                // units is enforced here.
                sensiUnit = value;
                OnPropertyChanged(XML_SENSIUNIT);
            }
        }

        /// <summary>
        /// 灵敏度误差
        /// </summary>
        public float SensiError
        {
            get
            {
                return sensiError;
            }
            set
            {
                sensiError = value;
                OnPropertyChanged(XML_SENSIERROR);
            }
        }

        /// <summary>
        /// 横向灵敏度
        /// </summary>
        public float TransverseSensi
        {
            get
            {
                return transverseSensi;
            }
            set
            {
                transverseSensi = value;
                OnPropertyChanged(XML_TRANSVERSESENSI);
            }
        }

        /// <summary>
        /// 不确定度
        /// </summary>
        public float Incertitude
        {
            get
            {
                return incertitude;
            }
            set
            {
                incertitude = value;
                OnPropertyChanged(XML_INCERTITUDE);
            }
        }

        /// <summary>
        /// 量程
        /// </summary>
        public float Range
        {
            get
            {
                return range;
            }
            set
            {
                // Range starts at 0 while RangeUnit starts as "g". As with the sensitivity pair,
                // no conversion happens when either one changes.
                range = value;
                OnPropertyChanged(XML_RANGE);
            }
        }

        /// <summary>
        /// 量程单位
        /// </summary>
        public string RangeUnit
        {
            get
            {
                return rangeUnit;
            }
            set
            {
                rangeUnit = value;
                OnPropertyChanged(XML_RANGEUNIT);
            }
        }

        /// <summary>
        /// 分辨力
        /// </summary>
        public float ResolutionRatio
        {
            get
            {
                return resolutionRatio;
            }
            set
            {
                resolutionRatio = value;
                OnPropertyChanged(XML_RESOLUTIONRATIO);
            }
        }

        /// <summary>
        /// dB值
        /// </summary>
        public float DB
        {
            get
            {
                return dB;
            }
            set
            {
                // DB is stored as entered. It is not derived from Sensibility or from any other
                // field in this class.
                dB = value;
                OnPropertyChanged(XML_DB);
            }
        }

        /// <summary>
        /// 非线性度
        /// </summary>
        public float Lineal
        {
            get
            {
                return lineal;
            }
            set
            {
                // Lineal is an independent float with no bounds. Like every numeric property, Load
                // fills it from text through ReadNumber.
                lineal = value;
                OnPropertyChanged(XML_LINEAL);
            }
        }

        /// <summary>
        /// 冲击量级
        /// </summary>
        public float ShockOrder
        {
            get
            {
                return shockOrder;
            }
            set
            {
                shockOrder = value;
                OnPropertyChanged(XML_SHOCKORDER);
            }
        }

        /// <summary>
        /// X1起始频率
        /// </summary>
        public float X1StartFreq
        {
            get
            {
                return x1StartFreq;
            }
            set
            {
                // Start and end frequencies are separate properties, each with its own notice.
                // Setting one never touches the other, so changing both gives a listener two
                // separate notices.
                x1StartFreq = value;
                OnPropertyChanged(XML_X1STARTFREQ);
            }
        }

        /// <summary>
        /// X1截止频率
        /// </summary>
        public float X1EndFreq
        {
            get
            {
                return x1EndFreq;
            }
            set
            {
                x1EndFreq = value;
                OnPropertyChanged(XML_X1ENDFREQ);
            }
        }

        /// <summary>
        /// X1幅值误差
        /// </summary>
        public float X1AmplitudeError
        {
            get
            {
                return x1AmplitudeError;
            }
            set
            {
                x1AmplitudeError = value;
                OnPropertyChanged(XML_X1AMPLITUDEERROR);
            }
        }

        /// <summary>
        /// X1相位误差
        /// </summary>
        public float X1PhaseError
        {
            get
            {
                return x1PhaseError;
            }
            set
            {
                x1PhaseError = value;
                OnPropertyChanged(XML_X1PHASEERROR);
            }
        }

        /// <summary>
        /// X2起始频率
        /// </summary>
        public float X2StartFreq
        {
            get
            {
                return x2StartFreq;
            }
            set
            {
                x2StartFreq = value;
                OnPropertyChanged(XML_X2STARTFREQ);
            }
        }

        /// <summary>
        /// X2截止频率
        /// </summary>
        public float X2EndFreq
        {
            get
            {
                return x2EndFreq;
            }
            set
            {
                x2EndFreq = value;
                OnPropertyChanged(XML_X2ENDFREQ);
            }
        }

        /// <summary>
        /// X2幅值误差
        /// </summary>
        public float X2AmplitudeError
        {
            get
            {
                return x2AmplitudeError;
            }
            set
            {
                x2AmplitudeError = value;
                OnPropertyChanged(XML_X2AMPLITUDEERROR);
            }
        }

        /// <summary>
        /// X2相位误差
        /// </summary>
        public float X2PhaseError
        {
            get
            {
                return x2PhaseError;
            }
            set
            {
                x2PhaseError = value;
                OnPropertyChanged(XML_X2PHASEERROR);
            }
        }

        /// <summary>
        /// X3起始频率
        /// </summary>
        public float X3StartFreq
        {
            get
            {
                return x3StartFreq;
            }
            set
            {
                x3StartFreq = value;
                OnPropertyChanged(XML_X3STARTFREQ);
            }
        }

        /// <summary>
        /// X3截止频率
        /// </summary>
        public float X3EndFreq
        {
            get
            {
                return x3EndFreq;
            }
            set
            {
                x3EndFreq = value;
                OnPropertyChanged(XML_X3ENDFREQ);
            }
        }

        /// <summary>
        /// X3幅值误差
        /// </summary>
        public float X3AmplitudeError
        {
            get
            {
                return x3AmplitudeError;
            }
            set
            {
                x3AmplitudeError = value;
                OnPropertyChanged(XML_X3AMPLITUDEERROR);
            }
        }

        /// <summary>
        /// X3相位误差
        /// </summary>
        public float X3PhaseError
        {
            get
            {
                return x3PhaseError;
            }
            set
            {
                x3PhaseError = value;
                OnPropertyChanged(XML_X3PHASEERROR);
            }
        }

        public float X4StartFreq
        {
            get
            {
                return x4StartFreq;
            }
            set
            {
                // Group 4 of each axis has the same four properties and the same store-then-notify
                // setters as groups 1 to 3.
                x4StartFreq = value;
                OnPropertyChanged(XML_X4STARTFREQ);
            }
        }

        public float X4EndFreq
        {
            get
            {
                return x4EndFreq;
            }
            set
            {
                x4EndFreq = value;
                OnPropertyChanged(XML_X4ENDFREQ);
            }
        }

        public float X4AmplitudeError
        {
            get
            {
                return x4AmplitudeError;
            }
            set
            {
                x4AmplitudeError = value;
                OnPropertyChanged(XML_X4AMPLITUDEERROR);
            }
        }

        public float X4PhaseError
        {
            get
            {
                return x4PhaseError;
            }
            set
            {
                x4PhaseError = value;
                OnPropertyChanged(XML_X4PHASEERROR);
            }
        }

        /// <summary>
        /// Y1起始频率
        /// </summary>
        public float Y1StartFreq
        {
            get
            {
                return y1StartFreq;
            }
            set
            {
                y1StartFreq = value;
                OnPropertyChanged(XML_Y1STARTFREQ);
            }
        }

        /// <summary>
        /// Y1截止频率
        /// </summary>
        public float Y1EndFreq
        {
            get
            {
                return y1EndFreq;
            }
            set
            {
                y1EndFreq = value;
                OnPropertyChanged(XML_Y1ENDFREQ);
            }
        }

        /// <summary>
        /// Y1幅值误差
        /// </summary>
        public float Y1AmplitudeError
        {
            get
            {
                return y1AmplitudeError;
            }
            set
            {
                y1AmplitudeError = value;
                OnPropertyChanged(XML_Y1AMPLITUDEERROR);
            }
        }

        /// <summary>
        /// Y1相位误差
        /// </summary>
        public float Y1PhaseError
        {
            get
            {
                return y1PhaseError;
            }
            set
            {
                y1PhaseError = value;
                OnPropertyChanged(XML_Y1PHASEERROR);
            }
        }

        /// <summary>
        /// Y2起始频率
        /// </summary>
        public float Y2StartFreq
        {
            get
            {
                return y2StartFreq;
            }
            set
            {
                y2StartFreq = value;
                OnPropertyChanged(XML_Y2STARTFREQ);
            }
        }

        /// <summary>
        /// Y2截止频率
        /// </summary>
        public float Y2EndFreq
        {
            get
            {
                return y2EndFreq;
            }
            set
            {
                y2EndFreq = value;
                OnPropertyChanged(XML_Y2ENDFREQ);
            }
        }

        /// <summary>
        /// Y2幅值误差
        /// </summary>
        public float Y2AmplitudeError
        {
            get
            {
                return y2AmplitudeError;
            }
            set
            {
                y2AmplitudeError = value;
                OnPropertyChanged(XML_Y2AMPLITUDEERROR);
            }
        }

        /// <summary>
        /// Y2相位误差
        /// </summary>
        public float Y2PhaseError
        {
            get
            {
                return y2PhaseError;
            }
            set
            {
                y2PhaseError = value;
                OnPropertyChanged(XML_Y2PHASEERROR);
            }
        }

        /// <summary>
        /// Y3起始频率
        /// </summary>
        public float Y3StartFreq
        {
            get
            {
                return y3StartFreq;
            }
            set
            {
                y3StartFreq = value;
                OnPropertyChanged(XML_Y3STARTFREQ);
            }
        }

        /// <summary>
        /// Y3截止频率
        /// </summary>
        public float Y3EndFreq
        {
            get
            {
                return y3EndFreq;
            }
            set
            {
                y3EndFreq = value;
                OnPropertyChanged(XML_Y3ENDFREQ);
            }
        }

        /// <summary>
        /// Y3幅值误差
        /// </summary>
        public float Y3AmplitudeError
        {
            get
            {
                return y3AmplitudeError;
            }
            set
            {
                y3AmplitudeError = value;
                OnPropertyChanged(XML_Y3AMPLITUDEERROR);
            }
        }

        /// <summary>
        /// Y3相位误差
        /// </summary>
        public float Y3PhaseError
        {
            get
            {
                return y3PhaseError;
            }
            set
            {
                y3PhaseError = value;
                OnPropertyChanged(XML_Y3PHASEERROR);
            }
        }

        public float Y4StartFreq
        {
            get
            {
                return y4StartFreq;
            }
            set
            {
                // Same pattern as X4: stored, notified, saved and loaded, with no link to any
                // other group.
                y4StartFreq = value;
                OnPropertyChanged(XML_Y4STARTFREQ);
            }
        }

        public float Y4EndFreq
        {
            get
            {
                return y4EndFreq;
            }
            set
            {
                y4EndFreq = value;
                OnPropertyChanged(XML_Y4ENDFREQ);
            }
        }

        public float Y4AmplitudeError
        {
            get
            {
                return y4AmplitudeError;
            }
            set
            {
                y4AmplitudeError = value;
                OnPropertyChanged(XML_Y4AMPLITUDEERROR);
            }
        }

        public float Y4PhaseError
        {
            get
            {
                return y4PhaseError;
            }
            set
            {
                y4PhaseError = value;
                OnPropertyChanged(XML_Y4PHASEERROR);
            }
        }

        /// <summary>
        /// Z1起始频率
        /// </summary>
        public float Z1StartFreq
        {
            get
            {
                return z1StartFreq;
            }
            set
            {
                z1StartFreq = value;
                OnPropertyChanged(XML_Z1STARTFREQ);
            }
        }

        /// <summary>
        /// Z1截止频率
        /// </summary>
        public float Z1EndFreq
        {
            get
            {
                return z1EndFreq;
            }
            set
            {
                z1EndFreq = value;
                OnPropertyChanged(XML_Z1ENDFREQ);
            }
        }

        /// <summary>
        /// Z1幅值误差
        /// </summary>
        public float Z1AmplitudeError
        {
            get
            {
                return z1AmplitudeError;
            }
            set
            {
                z1AmplitudeError = value;
                OnPropertyChanged(XML_Z1AMPLITUDEERROR);
            }
        }

        /// <summary>
        /// Z1相位误差
        /// </summary>
        public float Z1PhaseError
        {
            get
            {
                return z1PhaseError;
            }
            set
            {
                z1PhaseError = value;
                OnPropertyChanged(XML_Z1PHASEERROR);
            }
        }

        /// <summary>
        /// Z2起始频率
        /// </summary>
        public float Z2StartFreq
        {
            get
            {
                return z2StartFreq;
            }
            set
            {
                z2StartFreq = value;
                OnPropertyChanged(XML_Z2STARTFREQ);
            }
        }

        /// <summary>
        /// Z2截止频率
        /// </summary>
        public float Z2EndFreq
        {
            get
            {
                return z2EndFreq;
            }
            set
            {
                z2EndFreq = value;
                OnPropertyChanged(XML_Z2ENDFREQ);
            }
        }

        /// <summary>
        /// Z2幅值误差
        /// </summary>
        public float Z2AmplitudeError
        {
            get
            {
                return z2AmplitudeError;
            }
            set
            {
                z2AmplitudeError = value;
                OnPropertyChanged(XML_Z2AMPLITUDEERROR);
            }
        }

        /// <summary>
        /// Z2相位误差
        /// </summary>
        public float Z2PhaseError
        {
            get
            {
                return z2PhaseError;
            }
            set
            {
                z2PhaseError = value;
                OnPropertyChanged(XML_Z2PHASEERROR);
            }
        }

        /// <summary>
        /// Z3起始频率
        /// </summary>
        public float Z3StartFreq
        {
            get
            {
                return z3StartFreq;
            }
            set
            {
                z3StartFreq = value;
                OnPropertyChanged(XML_Z3STARTFREQ);
            }
        }

        /// <summary>
        /// Z3截止频率
        /// </summary>
        public float Z3EndFreq
        {
            get
            {
                return z3EndFreq;
            }
            set
            {
                z3EndFreq = value;
                OnPropertyChanged(XML_Z3ENDFREQ);
            }
        }

        /// <summary>
        /// Z3幅值误差
        /// </summary>
        public float Z3AmplitudeError
        {
            get
            {
                return z3AmplitudeError;
            }
            set
            {
                z3AmplitudeError = value;
                OnPropertyChanged(XML_Z3AMPLITUDEERROR);
            }
        }

        /// <summary>
        /// Z3相位误差
        /// </summary>
        public float Z3PhaseError
        {
            get
            {
                return z3PhaseError;
            }
            set
            {
                z3PhaseError = value;
                OnPropertyChanged(XML_Z3PHASEERROR);
            }
        }

        public float Z4StartFreq
        {
            get
            {
                return z4StartFreq;
            }
            set
            {
                // Same pattern as X4 and Y4. The Z4 tags are the last axis group that Save writes.
                z4StartFreq = value;
                OnPropertyChanged(XML_Z4STARTFREQ);
            }
        }

        public float Z4EndFreq
        {
            get
            {
                return z4EndFreq;
            }
            set
            {
                z4EndFreq = value;
                OnPropertyChanged(XML_Z4ENDFREQ);
            }
        }

        public float Z4AmplitudeError
        {
            get
            {
                return z4AmplitudeError;
            }
            set
            {
                z4AmplitudeError = value;
                OnPropertyChanged(XML_Z4AMPLITUDEERROR);
            }
        }

        public float Z4PhaseError
        {
            get
            {
                return z4PhaseError;
            }
            set
            {
                z4PhaseError = value;
                OnPropertyChanged(XML_Z4PHASEERROR);
            }
        }

        /// <summary>
        /// 传感器质量
        /// </summary>
        public float SensorQuality
        {
            get
            {
                return sensorQuality;
            }
            set
            {
                // SensorQuality has no unit property of its own in this class; only the
                // temperature and calibration values have unit strings.
                sensorQuality = value;
                OnPropertyChanged(XML_SENSORQUALITY);
            }
        }

        /// <summary>
        /// 低工作温度
        /// </summary>
        public float LowTemperature
        {
            get
            {
                return lowTemperature;
            }
            set
            {
                // Temperatures are plain floats with TemperatureUnit kept beside them as text.
                // Changing the unit does not convert LowTemperature or UpperTemperature.
                lowTemperature = value;
                OnPropertyChanged(XML_LOWTEMPERATURE);
            }
        }

        /// <summary>
        /// 高工作温度
        /// </summary>
        public float UpperTemperature
        {
            get
            {
                return upperTemperature;
            }
            set
            {
                upperTemperature = value;
                OnPropertyChanged(XML_UPPERTEMPERATURE);
            }
        }

        /// <summary>
        /// 温度单位
        /// </summary>
        public string TemperatureUnit
        {
            get
            {
                return temperatureUnit;
            }
            set
            {
                // Starts as "℃". Like the other units, it is written as element text and read back
                // verbatim.
                temperatureUnit = value;
                OnPropertyChanged(XML_TEMPERATUREUNIT);
            }
        }

        /// <summary>
        /// 校准周期
        /// </summary>
        public float CalibrationCycle
        {
            get
            {
                return calibrationCycle;
            }
            set
            {
                // CalibrationCycle is a float, so a fractional cycle such as 0.5 is kept. Its unit
                // is the separate CalibrationUnit string.
                calibrationCycle = value;
                OnPropertyChanged(XML_CALIBRATIONCYCLE);
            }
        }

        /// <summary>
        /// 校准周期单位
        /// </summary>
        public string CalibrationUnit
        {
            get
            {
                return calibrationUnit;
            }
            set
            {
                // The constructor fills this from MultiLanguage.GetText for DM92. Load overwrites
                // that text with whatever string was saved.
                calibrationUnit = value;
                OnPropertyChanged(XML_CALIBRATIONUNIT);
            }
        }

        public string EditTime
        {
            get
            {
                return editTime;
            }
            set
            {
                // Holds any text. No date format is imposed by this setter, by Save or by Load.
                editTime = value;
                OnPropertyChanged(XML_EDITTIME);
            }
        }

        public string EditUser
        {
            get
            {
                return editUser;
            }
            set
            {
                // EditUser is copied verbatim in both directions, just like EditTime.
                editUser = value;
                OnPropertyChanged(XML_EDITUSER);
            }
        }

        /// <summary>
        /// Assigns defaults through the property setters, so each assignment raises a change notice
        /// while the object is being built. Properties not set here keep their type defaults:
        /// Factory, Model, EditTime and EditUser are null and every other float is 0. A fresh
        /// object therefore fails CheckSensorParam only on Factory/Model: Freq 160 and SensiError 5
        /// both pass.
        /// </summary>
        public SensorParam()
        {
            // Each of these four texts comes from MultiLanguage.GetText with a LangDef entry cast
            // to int. They are starting values only, and Load replaces them whenever the matching
            // tag is present.
            SensorType = MultiLanguage.GetText((int)LangDef.DM81);
            OutputType = MultiLanguage.GetText((int)LangDef.DM86);
            Direction = MultiLanguage.GetText((int)LangDef.DM87);
            // These numbers are only starting points. Load replaces any of them whose tag appears
            // in the file and keeps them for tags that are absent.
            Sensibility = 1;
            Freq = 160;
            SensiUnit = "mV/g";
            RangeUnit = "g";
            SensiError = 5;
            CalibrationUnit = MultiLanguage.GetText((int)LangDef.DM92);
            TemperatureUnit = "℃";
        }

        /// <summary>
        /// 检查传感器参数是否必填
        /// </summary>
        public string CheckSensorParam()
        {
            // The result starts empty and gains one line per failed rule, each ending in
            // Environment.NewLine, so an empty result means every rule passed. Example: Factory
            // set, Model null, Freq 0 and SensiError 5 give two lines, the DM93 text and then the
            // DM94 text.
            string strInfo = "";
            //厂家，型号为必填项
            if (string.IsNullOrEmpty(Factory) || string.IsNullOrEmpty(Model))
            {
                // This uses = rather than +=, which works only because this is the first check. A
                // check added above it would need += here, or its message would be overwritten.
                strInfo = MultiLanguage.GetText((int)LangDef.DM93) + Environment.NewLine;
            }

            // This is an exact float comparison, so only exactly 0 fails. A value such as 0.001,
            // or a negative frequency, passes.
            if (Freq == 0)
            {
                strInfo += MultiLanguage.GetText((int)LangDef.DM94) + Environment.NewLine;
            }

            // Both bounds are exact matches: 0 and 100 fail, while 99.99, 150 or -5 pass. The
            // constructor's value of 5 passes.
            if (SensiError == 0 || SensiError == 100)
            {
                strInfo += MultiLanguage.GetText((int)LangDef.DM95) + Environment.NewLine;
            }

            // The message is returned, not shown or thrown; the caller decides what to do with a
            // non-empty result.
            return strInfo;
        }

        /// <summary>
        /// Appends one child element per property to node, creating each through node.OwnerDocument
        /// so it belongs to the same document. Existing children are not removed, so calling Save
        /// twice on the same node leaves two copies of every tag. Load would then apply both copies
        /// in document order, and the later one wins.
        /// </summary>
        public void Save(XmlElement node)
        {
            // One variable is reused for every element. Each block creates a fresh element, fills
            // it and appends it before the variable is reassigned, so no two blocks share an
            // element.
            XmlElement node_item;

            // String properties go into InnerText unchanged. The XML writer escapes characters
            // such as & and < in text, so values containing them come back intact through Load.
            node_item = node.OwnerDocument.CreateElement(XML_FACTORY);
            node_item.InnerText = Factory;
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_MODEL);
            node_item.InnerText = Model;
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_SENSORTYPE);
            node_item.InnerText = SensorType;
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_OUTPUTTYPE);
            node_item.InnerText = OutputType;
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_DIRECTION);
            node_item.InnerText = Direction;
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_FREQ);
            // Floats are written with the current culture's ToString and read back by ReadNumber,
            // with the current culture or else a decimal comma or point, so a file saved under a
            // culture that uses a decimal comma loads the same values under one that uses a dot.
            node_item.InnerText = Freq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_SENSIBILITY);
            node_item.InnerText = Sensibility.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_SENSIUNIT);
            node_item.InnerText = SensiUnit;
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_SENSIERROR);
            node_item.InnerText = SensiError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_TRANSVERSESENSI);
            node_item.InnerText = TransverseSensi.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_INCERTITUDE);
            node_item.InnerText = Incertitude.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_RANGE);
            node_item.InnerText = Range.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_RANGEUNIT);
            node_item.InnerText = RangeUnit;
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_RESOLUTIONRATIO);
            node_item.InnerText = ResolutionRatio.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_DB);
            node_item.InnerText = DB.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_LINEAL);
            node_item.InnerText = Lineal.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_SHOCKORDER);
            node_item.InnerText = ShockOrder.ToString();
            node.AppendChild(node_item);

            // The axis groups follow, X1 through Z4, each written as start frequency, end
            // frequency, amplitude error and phase error. The element order does not matter to
            // Load, which dispatches each child by its tag name.
            node_item = node.OwnerDocument.CreateElement(XML_X1STARTFREQ);
            node_item.InnerText = X1StartFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_X1ENDFREQ);
            node_item.InnerText = X1EndFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_X1AMPLITUDEERROR);
            node_item.InnerText = X1AmplitudeError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_X1PHASEERROR);
            node_item.InnerText = X1PhaseError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_X2STARTFREQ);
            node_item.InnerText = X2StartFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_X2ENDFREQ);
            node_item.InnerText = X2EndFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_X2AMPLITUDEERROR);
            node_item.InnerText = X2AmplitudeError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_X2PHASEERROR);
            node_item.InnerText = X2PhaseError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_X3STARTFREQ);
            node_item.InnerText = X3StartFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_X3ENDFREQ);
            node_item.InnerText = X3EndFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_X3AMPLITUDEERROR);
            node_item.InnerText = X3AmplitudeError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_X3PHASEERROR);
            node_item.InnerText = X3PhaseError.ToString();
            node.AppendChild(node_item);

            // Group 4 is written after group 3 of each axis in the same way, so every saved file
            // carries all twelve groups even when their values are 0.
            node_item = node.OwnerDocument.CreateElement(XML_X4STARTFREQ);
            node_item.InnerText = X4StartFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_X4ENDFREQ);
            node_item.InnerText = X4EndFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_X4AMPLITUDEERROR);
            node_item.InnerText = X4AmplitudeError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_X4PHASEERROR);
            node_item.InnerText = X4PhaseError.ToString();
            node.AppendChild(node_item);

            // The Y groups are written with the same four-element pattern as the X groups.
            node_item = node.OwnerDocument.CreateElement(XML_Y1STARTFREQ);
            node_item.InnerText = Y1StartFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Y1ENDFREQ);
            node_item.InnerText = Y1EndFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Y1AMPLITUDEERROR);
            node_item.InnerText = Y1AmplitudeError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Y1PHASEERROR);
            node_item.InnerText = Y1PhaseError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Y2STARTFREQ);
            node_item.InnerText = Y2StartFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Y2ENDFREQ);
            node_item.InnerText = Y2EndFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Y2AMPLITUDEERROR);
            node_item.InnerText = Y2AmplitudeError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Y2PHASEERROR);
            node_item.InnerText = Y2PhaseError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Y3STARTFREQ);
            node_item.InnerText = Y3StartFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Y3ENDFREQ);
            node_item.InnerText = Y3EndFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Y3AMPLITUDEERROR);
            node_item.InnerText = Y3AmplitudeError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Y3PHASEERROR);
            node_item.InnerText = Y3PhaseError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Y4STARTFREQ);
            node_item.InnerText = Y4StartFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Y4ENDFREQ);
            node_item.InnerText = Y4EndFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Y4AMPLITUDEERROR);
            node_item.InnerText = Y4AmplitudeError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Y4PHASEERROR);
            node_item.InnerText = Y4PhaseError.ToString();
            node.AppendChild(node_item);

            // The Z groups are written with the same four-element pattern; Z4 ends the axis data.
            node_item = node.OwnerDocument.CreateElement(XML_Z1STARTFREQ);
            node_item.InnerText = Z1StartFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Z1ENDFREQ);
            node_item.InnerText = Z1EndFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Z1AMPLITUDEERROR);
            node_item.InnerText = Z1AmplitudeError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Z1PHASEERROR);
            node_item.InnerText = Z1PhaseError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Z2STARTFREQ);
            node_item.InnerText = Z2StartFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Z2ENDFREQ);
            node_item.InnerText = Z2EndFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Z2AMPLITUDEERROR);
            node_item.InnerText = Z2AmplitudeError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Z2PHASEERROR);
            node_item.InnerText = Z2PhaseError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Z3STARTFREQ);
            node_item.InnerText = Z3StartFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Z3ENDFREQ);
            node_item.InnerText = Z3EndFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Z3AMPLITUDEERROR);
            node_item.InnerText = Z3AmplitudeError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Z3PHASEERROR);
            node_item.InnerText = Z3PhaseError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Z4STARTFREQ);
            node_item.InnerText = Z4StartFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Z4ENDFREQ);
            node_item.InnerText = Z4EndFreq.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Z4AMPLITUDEERROR);
            node_item.InnerText = Z4AmplitudeError.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_Z4PHASEERROR);
            node_item.InnerText = Z4PhaseError.ToString();
            node.AppendChild(node_item);

            // After the axis data come the single values and their unit strings, in the same order
            // as the constants.
            node_item = node.OwnerDocument.CreateElement(XML_SENSORQUALITY);
            node_item.InnerText = SensorQuality.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_LOWTEMPERATURE);
            node_item.InnerText = LowTemperature.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_UPPERTEMPERATURE);
            node_item.InnerText = UpperTemperature.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_TEMPERATUREUNIT);
            node_item.InnerText = TemperatureUnit;
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_CALIBRATIONCYCLE);
            node_item.InnerText = CalibrationCycle.ToString();
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_CALIBRATIONUNIT);
            node_item.InnerText = CalibrationUnit;
            node.AppendChild(node_item);

            // Save does not stamp EditTime or EditUser; it writes whatever text they already hold.
            node_item = node.OwnerDocument.CreateElement(XML_EDITTIME);
            node_item.InnerText = EditTime;
            node.AppendChild(node_item);

            node_item = node.OwnerDocument.CreateElement(XML_EDITUSER);
            node_item.InnerText = EditUser;
            node.AppendChild(node_item);
        }

        /// <summary>
        /// Applies each child of node in document order through SetValue, using the child's Name
        /// and InnerText. Children whose name matches no tag, including comment and text nodes
        /// named #comment or #text, fall through the switch and are ignored. Load does not reset
        /// the object first, so loading into an object already in use merges the file over its
        /// current values.
        /// </summary>
        public void Load(XmlNode node)
        {
            //逐属性赋值
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                // Name is the qualified name, so a tag written with a prefix, such as p:Freq,
                // would not match and would be skipped. InnerText joins all descendant text, so an
                // element that holds child elements passes their combined text.
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }

        /// <summary>
        /// Save writes numbers with the saving machine's culture, so they are read with the current
        /// culture or else with a decimal comma or point: a file moved between such locales reads
        /// the same values. Text that is no number gives 0.
        /// </summary>
        internal static float ReadNumber(string strValue)
        {
            // TryParse always assigns value, and a failed parse sets it to 0, so no separate
            // initial value is needed.
            float value;
            // NumberStyles.Float accepts surrounding white space, a leading sign, a decimal
            // separator and an exponent, but no group separators. That is what makes the fallback
            // reachable: under a culture whose decimal separator is a dot, "12,5" fails here
            // because the comma is not allowed, and the next line turns it into "12.5", which
            // reads as 12.5.
            if (!float.TryParse(strValue, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
            {
                // Under a culture with a decimal comma, "12.5" fails the first parse and reaches
                // this line unchanged; the invariant culture then reads it as 12.5. Text with both
                // marks, such as "1,234.5", becomes "1.234.5" and fails here too. The bool result
                // is ignored because a failed TryParse already leaves value at 0.
                float.TryParse(strValue.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            }
            // The result is 0 both for the text "0" and for text that cannot be read, so callers
            // cannot tell the two apart from the result alone.
            return value;
        }

        /// <summary>
        /// Maps one tag name to one property by exact, case-sensitive string match; a name with no
        /// matching case does nothing. String tags go through the public setters, and numeric tags
        /// go through ReadNumber into the backing fields. A new property needs a constant, a Save
        /// block and a case here, or it will be written but never read back.
        /// </summary>
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            // There is no default branch: unknown tags, wrongly cased tags and tags from other
            // sections of the file are dropped without any message.
            switch (strName)
            {
                case XML_FACTORY:
                    // String cases assign the raw InnerText, so an empty element gives an empty
                    // string. Factory then stays empty, and CheckSensorParam reports it.
                    Factory = strValue;
                    break;
                case XML_MODEL:
                    Model = strValue;
                    break;
                case XML_SENSORTYPE:
                    SensorType = strValue;
                    break;
                case XML_OUTPUTTYPE:
                    OutputType = strValue;
                    break;
                case XML_DIRECTION:
                    Direction = strValue;
                    break;
                case XML_FREQ:
                    // ReadNumber's value goes straight into the backing field, so no change notice
                    // is raised for numeric fields during Load. Bound views must be refreshed by
                    // the caller. If the text is no number, ReadNumber gives 0, so a bad Freq
                    // entry replaces the 160 default with 0.
                    freq = ReadNumber(strValue);
                    break;
                case XML_SENSIBILITY:
                    // A Sensibility tag that is present but does not hold a number gives 0 here,
                    // replacing the constructor's 1. A missing tag keeps the 1.
                    sensibility = ReadNumber(strValue);
                    break;
                case XML_SENSIUNIT:
                    SensiUnit = strValue;
                    break;
                case XML_SENSIERROR:
                    // An unreadable SensiError reads as 0, which CheckSensorParam then rejects. A
                    // missing tag keeps the constructor's 5, which passes.
                    sensiError = ReadNumber(strValue);
                    break;
                case XML_TRANSVERSESENSI:
                    transverseSensi = ReadNumber(strValue);
                    break;
                case XML_INCERTITUDE:
                    incertitude = ReadNumber(strValue);
                    break;
                case XML_RANGE:
                    // Range is read as a bare number. Its unit arrives separately through the
                    // RangeUnit case, and the two are never combined.
                    range = ReadNumber(strValue);
                    break;
                case XML_RANGEUNIT:
                    RangeUnit = strValue;
                    break;
                case XML_RESOLUTIONRATIO:
                    resolutionRatio = ReadNumber(strValue);
                    break;
                case XML_DB:
                    dB = ReadNumber(strValue);
                    break;
                case XML_LINEAL:
                    lineal = ReadNumber(strValue);
                    break;
                case XML_SHOCKORDER:
                    shockOrder = ReadNumber(strValue);
                    break;
                // Each axis case reads one float. A file may carry any subset of the twelve
                // groups, and groups missing from it keep their previous values, which on a fresh
                // object means 0.
                case XML_X1STARTFREQ:
                    x1StartFreq = ReadNumber(strValue);
                    break;
                case XML_X1ENDFREQ:
                    x1EndFreq = ReadNumber(strValue);
                    break;
                case XML_X1AMPLITUDEERROR:
                    x1AmplitudeError = ReadNumber(strValue);
                    break;
                case XML_X1PHASEERROR:
                    x1PhaseError = ReadNumber(strValue);
                    break;
                case XML_X2STARTFREQ:
                    x2StartFreq = ReadNumber(strValue);
                    break;
                case XML_X2ENDFREQ:
                    x2EndFreq = ReadNumber(strValue);
                    break;
                case XML_X2AMPLITUDEERROR:
                    x2AmplitudeError = ReadNumber(strValue);
                    break;
                case XML_X2PHASEERROR:
                    x2PhaseError = ReadNumber(strValue);
                    break;
                case XML_X3STARTFREQ:
                    x3StartFreq = ReadNumber(strValue);
                    break;
                case XML_X3ENDFREQ:
                    x3EndFreq = ReadNumber(strValue);
                    break;
                case XML_X3AMPLITUDEERROR:
                    x3AmplitudeError = ReadNumber(strValue);
                    break;
                case XML_X3PHASEERROR:
                    x3PhaseError = ReadNumber(strValue);
                    break;
                // The group-4 cases mirror groups 1 to 3, so X4, Y4 and Z4 values round-trip just
                // like the others.
                case XML_X4STARTFREQ:
                    x4StartFreq = ReadNumber(strValue);
                    break;
                case XML_X4ENDFREQ:
                    x4EndFreq = ReadNumber(strValue);
                    break;
                case XML_X4AMPLITUDEERROR:
                    x4AmplitudeError = ReadNumber(strValue);
                    break;
                case XML_X4PHASEERROR:
                    x4PhaseError = ReadNumber(strValue);
                    break;
                // The Y groups are read with the same per-field cases as X; each tag fills exactly
                // one field.
                case XML_Y1STARTFREQ:
                    y1StartFreq = ReadNumber(strValue);
                    break;
                case XML_Y1ENDFREQ:
                    y1EndFreq = ReadNumber(strValue);
                    break;
                case XML_Y1AMPLITUDEERROR:
                    y1AmplitudeError = ReadNumber(strValue);
                    break;
                case XML_Y1PHASEERROR:
                    y1PhaseError = ReadNumber(strValue);
                    break;
                case XML_Y2STARTFREQ:
                    y2StartFreq = ReadNumber(strValue);
                    break;
                case XML_Y2ENDFREQ:
                    y2EndFreq = ReadNumber(strValue);
                    break;
                case XML_Y2AMPLITUDEERROR:
                    y2AmplitudeError = ReadNumber(strValue);
                    break;
                case XML_Y2PHASEERROR:
                    y2PhaseError = ReadNumber(strValue);
                    break;
                case XML_Y3STARTFREQ:
                    y3StartFreq = ReadNumber(strValue);
                    break;
                case XML_Y3ENDFREQ:
                    y3EndFreq = ReadNumber(strValue);
                    break;
                case XML_Y3AMPLITUDEERROR:
                    y3AmplitudeError = ReadNumber(strValue);
                    break;
                case XML_Y3PHASEERROR:
                    y3PhaseError = ReadNumber(strValue);
                    break;
                case XML_Y4STARTFREQ:
                    y4StartFreq = ReadNumber(strValue);
                    break;
                case XML_Y4ENDFREQ:
                    y4EndFreq = ReadNumber(strValue);
                    break;
                case XML_Y4AMPLITUDEERROR:
                    y4AmplitudeError = ReadNumber(strValue);
                    break;
                case XML_Y4PHASEERROR:
                    y4PhaseError = ReadNumber(strValue);
                    break;
                // The Z groups are read the same way. A duplicate tag later in the file overwrites
                // the value set by an earlier one.
                case XML_Z1STARTFREQ:
                    z1StartFreq = ReadNumber(strValue);
                    break;
                case XML_Z1ENDFREQ:
                    z1EndFreq = ReadNumber(strValue);
                    break;
                case XML_Z1AMPLITUDEERROR:
                    z1AmplitudeError = ReadNumber(strValue);
                    break;
                case XML_Z1PHASEERROR:
                    z1PhaseError = ReadNumber(strValue);
                    break;
                case XML_Z2STARTFREQ:
                    z2StartFreq = ReadNumber(strValue);
                    break;
                case XML_Z2ENDFREQ:
                    z2EndFreq = ReadNumber(strValue);
                    break;
                case XML_Z2AMPLITUDEERROR:
                    z2AmplitudeError = ReadNumber(strValue);
                    break;
                case XML_Z2PHASEERROR:
                    z2PhaseError = ReadNumber(strValue);
                    break;
                case XML_Z3STARTFREQ:
                    z3StartFreq = ReadNumber(strValue);
                    break;
                case XML_Z3ENDFREQ:
                    z3EndFreq = ReadNumber(strValue);
                    break;
                case XML_Z3AMPLITUDEERROR:
                    z3AmplitudeError = ReadNumber(strValue);
                    break;
                case XML_Z3PHASEERROR:
                    z3PhaseError = ReadNumber(strValue);
                    break;
                case XML_Z4STARTFREQ:
                    z4StartFreq = ReadNumber(strValue);
                    break;
                case XML_Z4ENDFREQ:
                    z4EndFreq = ReadNumber(strValue);
                    break;
                case XML_Z4AMPLITUDEERROR:
                    z4AmplitudeError = ReadNumber(strValue);
                    break;
                case XML_Z4PHASEERROR:
                    z4PhaseError = ReadNumber(strValue);
                    break;
                case XML_SENSORQUALITY:
                    sensorQuality = ReadNumber(strValue);
                    break;
                case XML_LOWTEMPERATURE:
                    // Negative temperatures such as "-40" read normally, since NumberStyles.Float
                    // allows a leading sign.
                    lowTemperature = ReadNumber(strValue);
                    break;
                case XML_UPPERTEMPERATURE:
                    upperTemperature = ReadNumber(strValue);
                    break;
                case XML_TEMPERATUREUNIT:
                    // The unit string is restored verbatim. It has no effect on how LowTemperature
                    // or UpperTemperature are parsed.
                    TemperatureUnit = strValue;
                    break;
                case XML_CALIBRATIONCYCLE:
                    // A fractional cycle such as "0.5" or "0,5" reads as 0.5 through ReadNumber's
                    // comma-or-point handling.
                    calibrationCycle = ReadNumber(strValue);
                    break;
                case XML_CALIBRATIONUNIT:
                    // Replaces the constructor's GetText value with the saved text, even when the
                    // saved text is empty.
                    CalibrationUnit = strValue;
                    break;
                case XML_EDITTIME:
                    // EditTime is taken as raw text with no date parsing, so any format written by
                    // Save comes back unchanged.
                    EditTime = strValue;
                    break;
                case XML_EDITUSER:
                    EditUser = strValue;
                    break;
            }
        }
    }
}
