/*
 * Holds one balancing setup and exposes it to data binding: most setters store a value and raise a
 * change notification. Load reads each value from an XML node into its backing field. It then
 * pushes the value back through the property so listeners are notified, and resolves the stored
 * serial numbers into Signal objects through BalanceData.m_FindSignal. Save writes the same
 * backing fields under the same element keys. Reset restores default values. The Signal objects
 * themselves are not saved; only their serial strings are saved, and Load rebuilds the signals
 * from them.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Xml;
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    public class BalanceFirstSetup : NotifyPropertyChanged
    {
        int balanceCount ;
        bool isEffeictCoeif;

        /// <summary>
        /// Backing fields are filled by reference in Load before being reassigned through their
        /// properties, so each field already holds the loaded value when its setter fires.
        /// </summary>
        double rotorWeight1 ;
        double rotorWeight2 ;
        double radius1 ;
        double radius2 ;
        float balanceLevel ;
        string canSpeedSignalSerial ;
        string timeSerialSignal1Serial ;
        string timeSerialSignal2Serial ;
        Signal canSpeedSignal ;
        Signal timeSerialSignal1 ;

        Signal timeSerialSignal2 ;

        public int BalanceCount
        {
            get { return balanceCount; }
            set
            {
                balanceCount = value;
                OnPropertyChanged("BalanceCount");
            }
        }
        public bool IsEffeictCoeif
        {
            get { return isEffeictCoeif; }
            set { isEffeictCoeif = value; OnPropertyChanged("IsEffeictCoeif"); }
        }

        public double RotorWeight1
        {
            get { return rotorWeight1; }
            set { rotorWeight1 = value; OnPropertyChanged("RotorWeight1"); }
        }
        public double RotorWeight2
        {
            get { return rotorWeight2; }
            set { rotorWeight2 = value; OnPropertyChanged("RotorWeight2"); }
        }

        public double Radius1
        {
            get { return radius1; }
            set { radius1 = value; OnPropertyChanged("Radius1"); }
        }

        public double Radius2
        {
            get { return radius2; }
            set { radius2 = value; OnPropertyChanged("Radius2"); }
        }
        public float BalanceLevel
        {
            get { return balanceLevel; }
            set { balanceLevel = value; OnPropertyChanged("BalanceLevel"); }
        }

        /// <summary>
        /// Serial strings are what Save persists for the three signals, so they must stay in step
        /// with the Signal properties for a save and reload to restore the same signals.
        /// </summary>
        public string CanSpeedSignalSerial
        {
            get { return canSpeedSignalSerial; }
            set { canSpeedSignalSerial = value; OnPropertyChanged("CanSpeedSignal"); }
        }

        public string TimeSerialSignal1Serial
        {
            get { return timeSerialSignal1Serial; }
            set { timeSerialSignal1Serial = value; OnPropertyChanged("TimeSerialSignal1"); }
        }

        public string TimeSerialSignal2Serial
        {
            get { return timeSerialSignal2Serial; }
            set { timeSerialSignal2Serial = value; OnPropertyChanged("TimeSerialSignal2"); }
        }
        /// <summary>
        /// A null value clears the signal but leaves the previous serial in the backing field. A
        /// non-null signal overwrites the serial directly, without going through the property.
        /// </summary>
        public Signal CanSpeedSignal
        {
            get { return canSpeedSignal; }
            set 
            { 
                canSpeedSignal = value;
                if (canSpeedSignal != null )
                {
                    canSpeedSignalSerial = canSpeedSignal.GetSerialNumber();
                }
            }
        }

        bool _IsUseVirtualSpeed = false;
        public bool IsUseVirtualSpeed
        {
            get { return _IsUseVirtualSpeed; }
            set { _IsUseVirtualSpeed = value;
                OnPropertyChanged("IsUseVirtualSpeed");
            }
        }

        float _VirtualSpeed;
        /// <summary>
        /// Only positive values are stored, but the notification is raised either way. For example,
        /// setting -5 while 2000 is held keeps 2000, and bound views re-read 2000.
        /// </summary>
        public float VirtualSpeed
        {
            get { return _VirtualSpeed; }
            set {
                if (value > 0)
                    _VirtualSpeed = value;
                OnPropertyChanged("VirtualSpeed");
            }
        }
        /// <summary>
        /// A non-null signal copies its serial and unit through their properties, so both raise
        /// notifications. A null signal leaves the old serial and unit unchanged.
        /// </summary>
        public Signal TimeSerialSignal1
        {
            get { return timeSerialSignal1; }
            set
            {
                timeSerialSignal1 = value;
                if (timeSerialSignal1 != null)
                {
                    TimeSerialSignal1Serial = timeSerialSignal1.GetSerialNumber();
                    TimeUnit1 = timeSerialSignal1.GetUnit();
                }
            }
        }

        /// <summary>
        /// True on construction and after Reset. Load sets it to false, and Save does not persist
        /// it.
        /// </summary>
        bool isRealTimeData = true;
        public bool IsRealTimeData
        {
            get { return isRealTimeData; }
            set { isRealTimeData = value; OnPropertyChanged("IsRealTimeData"); }
        }

        
        /// <summary>
        /// Works like TimeSerialSignal1, but fills the second serial and TimeUnit2.
        /// </summary>
        public Signal TimeSerialSignal2
        {
            get { return timeSerialSignal2; }
            set
            {
                timeSerialSignal2 = value;
                if (timeSerialSignal2 != null)
                {
                    TimeSerialSignal2Serial = timeSerialSignal2.GetSerialNumber();
                    TimeUnit2 = timeSerialSignal2.GetUnit();
                }
            }
        }
        string canUnit ;
        public string CanUnit
        {
            get { return canUnit; }
            set { canUnit = value; OnPropertyChanged("CanUnit"); }
        }

        string canMessage ;
        public string CanMessage
        {
            get { return canMessage; }
            set { canMessage = value; OnPropertyChanged("CanMessage"); }
        }

        string timeUnit1;

        public string TimeUnit1
        {
            get { return timeUnit1; }
            set { timeUnit1 = value; OnPropertyChanged("TimeUnit1"); }
        }

        string timeUnit2 ;
        public string TimeUnit2
        {
            get { return timeUnit2; }
            set { timeUnit2 = value; OnPropertyChanged("TimeUnit2"); }
        }

        /// <summary>
        /// Public field, created once with the object, so callers can add to it without a null
        /// check. It is not written by Save or read by Load.
        /// </summary>
        public ObservableCollection<WpfVectorCombine> m_VectorCombines = new ObservableCollection<WpfVectorCombine>();

        /// <summary>
        /// The four bitmap properties only store and return their field and raise no change
        /// notification, so replacing one does not refresh bound views. None of them is saved.
        /// </summary>
        Bitmap ab;
        public Bitmap Order1Bitmap
        {
            get { return ab; }
            set { ab = value; }
        }

        Bitmap ac;
        public Bitmap Order2Bitmap
        {
            get { return ac; }
            set { ac = value; }
        }

        Bitmap ad;
        public Bitmap Resampling1Bitmap
        {
            get { return ad; }
            set { ad = value; }
        }

        Bitmap ae;
        public Bitmap Resampling2Bitmap
        {
            get { return ae; }
            set { ae = value; }
        }

        /// <summary>
        /// Loads the setup in a fixed order: scalar values first, then the three serials, then the
        /// signal lookup that depends on those serials. Element keys must match the ones Save
        /// writes.
        /// </summary>
        public void Load(XmlNode node)
        {
            // The field is passed by ref and then assigned to itself through the property, so the
            // setter's notification fires for the loaded value.
            ObdeVio.ExtFun.GetValue(node, "BalanceCount", ref balanceCount);
            this.BalanceCount = balanceCount;

            ObdeVio.ExtFun.GetValue(node, "IsEffeictCoeif", ref isEffeictCoeif);
            this.IsEffeictCoeif = isEffeictCoeif;

            ObdeVio.ExtFun.GetValue(node, "RotorWeight1", ref rotorWeight1);
            RotorWeight1 = rotorWeight1;
            ObdeVio.ExtFun.GetValue(node, "RotorWeight2", ref rotorWeight2);
            RotorWeight2 = rotorWeight2;

            // The keys Radii1, Radii2 and BalanceGrade differ from the property names, but they
            // are the same keys Save uses, so the two methods must be changed together.
            ObdeVio.ExtFun.GetValue(node, "Radii1", ref radius1);
            Radius1 = radius1;
            ObdeVio.ExtFun.GetValue(node, "Radii2", ref radius2);
            Radius2 = radius2;

            ObdeVio.ExtFun.GetValue(node, "BalanceGrade", ref balanceLevel);
            this.BalanceLevel = balanceLevel;

            // Serials are read before any lookup because FindSignal below is keyed on them.
            ObdeVio.ExtFun.GetValue(node, "CanSpeedSignal", ref canSpeedSignalSerial);
            ObdeVio.ExtFun.GetValue(node, "TimeSerialSignal1", ref timeSerialSignal1Serial);
            ObdeVio.ExtFun.GetValue(node, "TimeSerialSignal2", ref timeSerialSignal2Serial);

            CanSpeedSignalSerial = canSpeedSignalSerial;
            TimeSerialSignal1Serial = timeSerialSignal1Serial;
            TimeSerialSignal2Serial = timeSerialSignal2Serial;

            // These two values go straight into their fields. No notification is raised, and the
            // positive-only check in VirtualSpeed is bypassed.
            ObdeVio.ExtFun.GetValue(node, "IsUseVirtualSpeed", ref _IsUseVirtualSpeed);
            ObdeVio.ExtFun.GetValue(node, "VirtualSpeed", ref _VirtualSpeed);
            IsRealTimeData = false;

            // The lookup is skipped when no finder is set or a serial is empty, and the Signal
            // properties then keep whatever they held. A found signal's setter rewrites the serial
            // from GetSerialNumber, and the time signals also refresh TimeUnit1 and TimeUnit2.
            if (BalanceData.m_FindSignal != null)
            {
                if (!string.IsNullOrEmpty(canSpeedSignalSerial))
                    this.CanSpeedSignal = BalanceData.m_FindSignal.FindSignal("OnLineRunSerialNumber", 18, canSpeedSignalSerial);
                if (!string.IsNullOrEmpty(timeSerialSignal1Serial))
                    this.TimeSerialSignal1 = BalanceData.m_FindSignal.FindSignal("OnLineRunSerialNumber", 1, timeSerialSignal1Serial);
                if (!string.IsNullOrEmpty(timeSerialSignal2Serial))
                    this.TimeSerialSignal2 = BalanceData.m_FindSignal.FindSignal("OnLineRunSerialNumber", 1, timeSerialSignal2Serial);
            }
        }
        /// <summary>
        /// Writes raw backing fields, not properties, so nothing is notified. Signals, units,
        /// CanMessage, IsRealTimeData, the bitmaps and m_VectorCombines are not written.
        /// </summary>
        public void Save(XmlElement node)
        {

            ObdeVio.ExtFun.AddChild(node, "BalanceCount", balanceCount);
            ObdeVio.ExtFun.AddChild(node, "IsEffeictCoeif", isEffeictCoeif);
            ObdeVio.ExtFun.AddChild(node, "RotorWeight1", rotorWeight1);
            ObdeVio.ExtFun.AddChild(node, "RotorWeight2", rotorWeight2);
            ObdeVio.ExtFun.AddChild(node, "Radii1", radius1);
            ObdeVio.ExtFun.AddChild(node, "Radii2", radius2);
            ObdeVio.ExtFun.AddChild(node, "BalanceGrade", balanceLevel);
            ObdeVio.ExtFun.AddChild(node, "CanSpeedSignal", canSpeedSignalSerial);
            ObdeVio.ExtFun.AddChild(node, "TimeSerialSignal1", timeSerialSignal1Serial);
            ObdeVio.ExtFun.AddChild(node, "TimeSerialSignal2", timeSerialSignal2Serial);
            ObdeVio.ExtFun.AddChild(node, "IsUseVirtualSpeed", _IsUseVirtualSpeed);
            ObdeVio.ExtFun.AddChild(node, "VirtualSpeed", _VirtualSpeed);
            
        }

        /// <summary>
        /// Sets the defaults through the properties so bound views update: one balance run, weights
        /// of 500, radii of 100, level 0 and empty serials. The Signal references and unit strings
        /// are left as they are.
        /// </summary>
        public void Reset()
        {
            this.BalanceCount = 1;
            this.IsEffeictCoeif = false;

            this.RotorWeight1 = 500;
            this.RotorWeight2 = 500;
            this.Radius1 = 100;
            this.Radius2 = 100;
            this.BalanceLevel = 0;
            this.CanSpeedSignalSerial = string.Empty;
            this.TimeSerialSignal1Serial = string.Empty;
            this.TimeSerialSignal2Serial = string.Empty;
            IsRealTimeData = true;

            // These fields are set directly, so there is no notification for the virtual-speed
            // defaults of false and 2000.
            _IsUseVirtualSpeed = false;
            _VirtualSpeed = 2000f;
        }
    }
}
