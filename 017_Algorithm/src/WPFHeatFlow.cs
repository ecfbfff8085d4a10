/*
 * Holds a heat-flow signal's display values with change notifications for bindings, and pushes
 * Voltage, Alpha and Pck into the attached HeatFlowAlgorithm. Each of those three setters stores
 * and notifies first, then forwards the value to Alg only when Alg is set and IsInit is false.
 */
namespace Algorithm
{
    public class WPFHeatFlow : ObdeVio.NotifyPropertyChanged
    {
        /// <summary>
        /// While this is true, setting Voltage, Alpha or Pck still updates this object and notifies
        /// bindings, but Alg keeps its previous values.
        /// </summary>
        public bool IsInit = false;
        
        private string _SignalSerialNumber;
        /// <summary>
        /// Unlike SignalName, assigning this raises no change notification, so bound views are not
        /// told of a new value.
        /// </summary>
        public string SignalSerialNumber
        {
            set
            {
                _SignalSerialNumber = value;
            }
            get
            {
                return _SignalSerialNumber;
            }
        }

        private HeatFlowAlgorithm alg;

        public HeatFlowAlgorithm Alg
        {
            get { return alg; }
            set { alg = value; }
        }

        private string _SignalName;
        public string SignalName
        {
            set
            {
                if (value != _SignalName)
                {
                    _SignalName = value;
                    OnPropertyChanged("SignalName");
                }
            }
            get
            {
                return _SignalName;
            }
        }


        private float _Voltage;
        public float Voltage
        {
            set
            {
                // Because of this equality check, assigning the current value neither notifies nor
                // reaches Alg.
                if (_Voltage != value)
                {
                    _Voltage = value;
                    OnPropertyChanged("Voltage");
                    if (Alg == null || IsInit == true) return;


                    Alg.Voltage = _Voltage;
                }
            }
            get
            {
                return _Voltage;
            }
        }

        private float _Alpha;
        public float Alpha
        {
            set
            {
                if (_Alpha != value)
                {
                    _Alpha = value;
                    OnPropertyChanged("Alpha");
                    if (Alg == null || IsInit == true) return;
                    Alg.Alpha = _Alpha;
                }
            }
            get
            {
                return _Alpha;
            }
        }

        private float _pck;
        public float Pck
        {
            set
            {
                if (_pck != value)
                {
                    _pck = value;
                    // The notification name matches the property Pck, so
                    // bindings to Pck see this change.
                    OnPropertyChanged("Pck");
                    if (Alg == null || IsInit == true) return;

                    Alg.PCK = _pck;
                }
            }
            get
            {
                return _pck;
            }
        }

        /// <summary>
        /// The strings start empty rather than null. The floats start at zero, so assigning 0 to
        /// any of them first counts as no change and is not forwarded.
        /// </summary>
        public WPFHeatFlow()
        {
            _SignalSerialNumber = "";
            _SignalName = "";
        }

    }
}
