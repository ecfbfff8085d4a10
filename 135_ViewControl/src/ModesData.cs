/*
 * Holds one mode's serial number, its frequency, and its per-point arrays of force amplitude,
 * response amplitude and response phase. Each setter raises a change notification only when the
 * new value differs from the stored one, so bound views refresh only on real changes.
 */
using ObdeVio;

namespace ViewControl
{
    public class ModesData : NotifyPropertyChanged
    {
        int serialNumber;
        float frequency;
        float[] forceAmp;
        float[] responseAmp;
        float[] responsePha;

        public int SerialNumber
        {
            get
            {
                return this.serialNumber;
            }
            set
            {
                if (value != this.serialNumber)
                {
                    this.serialNumber = value;
                    OnPropertyChanged("SerialNumber");
                }
            }
        }

        public float Frequency
        {
            get
            {
                return this.frequency;
            }
            set
            {
                // Floats are compared exactly here, so a value that differs only in the last digit
                // still counts as a change and raises a notification.
                if (value != this.frequency)
                {
                    this.frequency = value;
                    OnPropertyChanged("Frequency");
                }
            }
        }

        public float[] ForceAmp
        {
            get
            {
                return this.forceAmp;
            }
            set
            {
                // Arrays are compared by reference. Assigning a new array with the same contents
                // still notifies, but changing elements inside the current array raises nothing.
                if (value != this.forceAmp)
                {
                    this.forceAmp = value;
                    OnPropertyChanged("ForceAmp");
                }
            }
        }
        public float[] ResponseAmp
        {
            get
            {
                return this.responseAmp;
            }
            set
            {
                if (value != this.responseAmp)
                {
                    this.responseAmp = value;
                    OnPropertyChanged("ResponseAmp");
                }
            }
        }
        public float[] ResponsePha
        {
            get
            {
                return this.responsePha;
            }
            set
            {
                if (value != this.responsePha)
                {
                    this.responsePha = value;
                    OnPropertyChanged("ResponsePha");
                }
            }
        }
    }
}
