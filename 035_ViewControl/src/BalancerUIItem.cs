/*
 * Holds two kinds of bindable data items for WPF views, and each raises PropertyChanged when a
 * property is set. WpfResult carries one id, an average flag and six float values. It round-trips
 * these through XML child elements: SaveLayOut writes them, and LoadLayOut reads them back and
 * rebuilds the item through CreateWpfResult. The XML element names are the same strings used as
 * property-change names. WpfVectorCombine keeps a group name and two numeric entries as text, and
 * its setters accept only non-negative numbers.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using System.Xml;

using ObdeVio;

namespace ViewControl
{
    #region 结果集

    public class WpfResult : INotifyPropertyChanged
    {
        #region [7] Interface(Xml)

        /// <summary>
        /// Public names, presumably for the container and per-item elements that callers build
        /// around SaveLayOut and LoadLayOut; this class itself never uses them.
        /// </summary>
        public const string XML_RESULTS                         = "Results";
        public const string XML_WPFRESULT                       = "WpfResult";

        /// <summary>
        /// Each element name equals its property name, so OnPropertyChanged passes these constants
        /// as property names. Renaming one changes both the saved XML tag and the name bindings
        /// listen for.
        /// </summary>
        const string        XML_ID                              = "Id";
        const string        XML_ISAVERAGE                       = "IsAverage";
        const string        XML_TONGPINGVALUE                   = "TongPingValue";
        const string        XML_AMP1X                           = "Amp1X";
        const string        XML_PHASE1X                         = "Phase1X";
        const string        XML_AMP2X                           = "Amp2X";
        const string        XML_PHASE2X                         = "Phase2X";
        /// <summary>
        /// The constant name differs from its text, but the text matches the RenneliaValue
        /// property, which keeps notifications for that property correct.
        /// </summary>
        const string        XML_TACHOVALUE                      = "RenneliaValue";

        #endregion

        #region [8] Members

        bool                _IsAverage;
        string              _Id;

        float               _TongPingValue;
        float               _Amp1X;
        float               _Phase1X;
        float               _Amp2X;
        float               _Phase2X;
        float               _RenneliaValue;

        #endregion

        #region [9] Properties

        public bool IsAverage
        {
            get { return _IsAverage; }
            set { _IsAverage = value; }
        }
        public string Id
        {
            get { return _Id; }
            set { _Id = value; OnPropertyChanged(XML_ID); }
        }

        public float TongPingValue
        {
            get { return _TongPingValue; }
            set { _TongPingValue = value; OnPropertyChanged(XML_TONGPINGVALUE); }
        }
        public float Amp1X
        {
            get { return _Amp1X; }
            set { _Amp1X = value; OnPropertyChanged(XML_AMP1X); }
        }
        public float Phase1X
        {
            get { return _Phase1X; }
            set { _Phase1X = value; OnPropertyChanged(XML_PHASE1X); }
        }
        public float Amp2X
        {
            get { return _Amp2X; }
            set { _Amp2X = value; OnPropertyChanged(XML_AMP2X); }
        }
        public float Phase2X
        {
            get { return _Phase2X; }
            set { _Phase2X = value; OnPropertyChanged(XML_PHASE2X); }
        }
        public float RenneliaValue
        {
            get { return _RenneliaValue; }
            set { _RenneliaValue = value; OnPropertyChanged(XML_TACHOVALUE); }
        }

        #endregion

        #region [9] Operations

        /// <summary>
        /// Overwrites only the six float values and leaves Id and IsAverage as they were. Each
        /// assignment goes through its property, so subscribers get six separate notifications.
        /// </summary>
        public void CopyResult(float tongPingValue, float amp1x, float phase1X, float amp2X, float phase2X, float renneliaValue)
        {
            TongPingValue = tongPingValue;

            Amp1X = amp1x;
            Phase1X = phase1X;
            Amp2X = amp2X;
            Phase2X = phase2X;

            RenneliaValue = renneliaValue;
        }

        /// <summary>
        /// Assigns through the properties, but a fresh object has no subscribers yet, so no handler
        /// runs here.
        /// </summary>
        public static WpfResult CreateWpfResult(string id, bool isAverage, float tongPingValue, float amp1X, float phase1X, float amp2X, float phase2X, float renneliaValue) 
        {
            WpfResult result    = new WpfResult();

            result.IsAverage    = isAverage;
            result.Id           = id;

            result.TongPingValue = tongPingValue;

            result.Amp1X        = amp1X;
            result.Phase1X      = phase1X;
            result.Amp2X        = amp2X;
            result.Phase2X      = phase2X;

            result.RenneliaValue   = renneliaValue;

            return result;
        }

        /// <summary>
        /// Writes the backing fields straight into child elements of element. Reading them does not
        /// raise PropertyChanged.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element,    XML_ID,                 _Id);
            ObdeVio.ExtFun.AddChild(element,    XML_ISAVERAGE,          _IsAverage);

            ObdeVio.ExtFun.AddChild(element,    XML_TONGPINGVALUE,      _TongPingValue);

            ObdeVio.ExtFun.AddChild(element,    XML_AMP1X,              _Amp1X);
            ObdeVio.ExtFun.AddChild(element,    XML_PHASE1X,            _Phase1X);
            ObdeVio.ExtFun.AddChild(element,    XML_AMP2X,              _Amp2X);
            ObdeVio.ExtFun.AddChild(element,    XML_PHASE2X,            _Phase2X);

            ObdeVio.ExtFun.AddChild(element,    XML_TACHOVALUE,         _RenneliaValue);
        }

        /// <summary>
        /// The element names must match those SaveLayOut writes, or values will not be found when
        /// loading.
        /// </summary>
        public static WpfResult LoadLayOut(XmlNode node)
        {
            // These locals start at empty, false and zero and are passed by ref. Whatever GetValue
            // leaves in them is what reaches CreateWpfResult.
            string      id              = "";
            bool        isAverage       = false;
            float       tongPingValue   = 0;
            float       amp1X           = 0; 
            float       phase1X         = 0;
            float       amp2X           = 0;
            float       phase2X         = 0;
            float       rennelia           = 0;

            ObdeVio.ExtFun.GetValue( node, XML_ID,              ref id); 
            ObdeVio.ExtFun.GetValue( node, XML_ISAVERAGE,       ref isAverage);
            ObdeVio.ExtFun.GetValue( node, XML_TONGPINGVALUE,   ref tongPingValue);
            ObdeVio.ExtFun.GetValue( node, XML_AMP1X,           ref amp1X);
            ObdeVio.ExtFun.GetValue( node, XML_PHASE1X,         ref phase1X);
            ObdeVio.ExtFun.GetValue( node, XML_AMP2X,           ref amp2X);
            ObdeVio.ExtFun.GetValue( node, XML_PHASE2X,         ref phase2X);

            ObdeVio.ExtFun.GetValue( node, XML_TACHOVALUE,      ref rennelia);
            
            return CreateWpfResult(id, isAverage, tongPingValue, amp1X, phase1X, amp2X, phase2X, rennelia);
        }

        #endregion
        #region Implement INotifyPropertyChanged

        /// <summary>
        /// Copying the event to a local is not done, so the null check and the call read the field
        /// separately. The check only avoids raising an event with no handlers.
        /// </summary>
        public void OnPropertyChanged(string propertyName) 
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); 
            } 
        }
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
    #endregion
    #region 矢量合成测试

    /// <summary>
    /// Keeps Degree and Weight as the text the user typed rather than as floats, so the view shows
    /// exactly the entered string.
    /// </summary>
    public class WpfVectorCombine : INotifyPropertyChanged
    {
        #region [8] Members

        string          _GroupName;
        string          _Degree;
        string          _Weight;

        #endregion

        #region [A] Behavior

        /// <summary>
        /// Both entries start as "0" so they hold a valid value before any input. GroupName stays
        /// null until it is set.
        /// </summary>
        public WpfVectorCombine()
        {
            this._Degree = "0";
            _Weight = "0";
        }

        #endregion

        #region [9] Properties

        public string GroupName
        {
            get { return this._GroupName; }
            set
            {
                this._GroupName = value;

                OnPropertyChanged("GroupName");
            }
        }
        /// <summary>
        /// A new value is stored only when it is non-empty, parses as a float in the current
        /// culture, and is not negative. The notification fires either way, so a bound control
        /// re-reads and shows the kept value. For example, with "0" stored, setting "-5" parses to
        /// -5 and fails the test, so the view snaps back to "0". Setting "1.50" is stored as
        /// "1.50", not normalised.
        /// </summary>
        public string Degree 
        {
            get { return this._Degree; }
            set
            {
                string  strValue = value;
                float   fValue   = 0; 

                if (!string.IsNullOrEmpty(strValue))
                {
                    if (float.TryParse(strValue, out fValue))
                    {
                        if (fValue >= 0 )
                        {
                            this._Degree = value;
                        }
                    }
                }

                OnPropertyChanged("Degree");
            }
        }
        /// <summary>
        /// Follows the same rule as Degree. Empty text, text that is not a number, or a negative
        /// value leaves the previous Weight in place, and the raised notification makes the UI show
        /// that previous value again.
        /// </summary>
        public string Weight 
        {
            get { return this._Weight; }
            set
            {
                string  strValue = value;
                float   fValue = 0; 

                if (!string.IsNullOrEmpty(strValue))
                {
                    if (float.TryParse(strValue, out fValue))
                    {
                        if (fValue >= 0)
                        {
                            this._Weight = value;
                        }
                    }
                }

                OnPropertyChanged("Weight");
            }
        }

        #endregion

        #region [B] Implement INotifyPropertyChanged

        /// <summary>
        /// Callers may raise it with any name; the setters above pass their own property names as
        /// literals.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
    #endregion
}
