/*
 * Holds one row of calibration data for a channel: a force channel and a displacement channel as
 * Signal objects, their static and movement load readings as strings, and rigidity values for both
 * load types. Most property setters store the value and then call this class's OnPropertyChanged
 * with the property name, so listeners on PropertyChanged see the new value. L0 and the two flags
 * raise no notification. The flags start false and can only be switched to true, which lets
 * callers check whether the power or displacement parameter has been set.
 */
using System.ComponentModel;
using Algorithm;
using ObdeVio;

namespace MilaRix
{
    public class DataGridParam : NotifyPropertyChanged
    {
        /// <summary>
        /// Starts false, and SetPowerParamFlag only ever sets it true, so once set it stays set for
        /// the life of this object; IsDisplaceParamSet behaves the same through
        /// SetDisplaceParamFlag.
        /// </summary>
        private bool IsPowerParamSet = false;
        private bool IsDisplaceParamSet = false;
        private float l0;
        public bool GetPowerParamFlag()
        {
            return IsPowerParamSet;
        }

        public void SetPowerParamFlag()
        {
            IsPowerParamSet = true;
        }

        public bool GetDisplaceParamFlag()
        {
            return IsDisplaceParamSet;
        }

        public void SetDisplaceParamFlag()
        {
            IsDisplaceParamSet = true;
        }

        /// <summary>
        /// Unlike the other properties, assigning L0 raises no PropertyChanged, so bound views are
        /// not told when it changes.
        /// </summary>
        public float L0
        {
            get { return l0; }
            set { l0 = value; }
        }


        private string channelName;
        public string ChannelName
        {
            get { return channelName; }
            set
            {
                channelName = value;
                this.OnPropertyChanged("ChannelName");
            }
        }

        /// <summary>
        /// Holds the Signal object itself rather than its name, so changes made to that Signal
        /// elsewhere are visible through this row.
        /// </summary>
        private Signal powerChannel;
        public Signal PowerChannel
        {
            get { return powerChannel; }
            set
            {
                powerChannel = value;
                this.OnPropertyChanged("PowerChannel");
            }
        }

        /// <summary>
        /// Load readings are stored as strings, so nothing here parses or range-checks them; a
        /// non-numeric entry is kept as typed.
        /// </summary>
        private string feedBackStaticLoad;
        public string FeedBackStaticLoad
        {
            get { return feedBackStaticLoad; }
            set
            {
                feedBackStaticLoad = value;
                this.OnPropertyChanged("FeedBackStaticLoad");
            }
        }

        private string feedBackMovementLoad;
        public string FeedBackMovementLoad
        {
            get { return feedBackMovementLoad; }
            set
            {
                feedBackMovementLoad = value;
                this.OnPropertyChanged("FeedBackMovementLoad");
            }
        }

        private Signal displacementChannel;
        public Signal DisplacementChannel
        {
            get { return displacementChannel; }
            set
            {
                displacementChannel = value;
                this.OnPropertyChanged("DisplacementChannel");
            }
        }

        private string displacementStaticLoad;
        public string DisplacementStaticLoad
        {
            get { return displacementStaticLoad; }
            set
            {
                displacementStaticLoad = value;
                this.OnPropertyChanged("DisplacementStaticLoad");
            }
        }

        private string displacementMovementLoad;
        public string DisplacementMovementLoad
        {
            get { return displacementMovementLoad; }
            set
            {
                displacementMovementLoad = value;
                this.OnPropertyChanged("DisplacementMovementLoad");
            }
        }

        /// <summary>
        /// Rigidity values are strings like the load readings, and nothing in this class links them
        /// to the load fields, so changing a load does not update them.
        /// </summary>
        private string rigidityStaticLoad;
        public string RigidityStaticLoad
        {
            get { return rigidityStaticLoad; }
            set
            {
                rigidityStaticLoad = value;
                this.OnPropertyChanged("RigidityStaticLoad");
            }
        }

        private string rigidityMovementLoad;
        public string RigidityMovementLoad
        {
            get { return rigidityMovementLoad; }
            set
            {
                rigidityMovementLoad = value;
                this.OnPropertyChanged("RigidityMovementLoad");
            }
        }

        /// <summary>
        /// Each setter calls this method by property name; when no handler is attached
        /// PropertyChanged is null, and the check skips raising the event.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Defaults to 100.0 until assigned, and the setter accepts any double, including zero or
        /// negative values.
        /// </summary>
        private double powerParameter = 100.0;
        public double PowerParameter
        {
            get { return powerParameter; }
            set
            {
                powerParameter = value;
                this.OnPropertyChanged("PowerParameter");
            }
        }

        /// <summary>
        /// Defaults to 1.0e-3, that is 0.001; like PowerParameter, the setter stores any value and
        /// notifies.
        /// </summary>
        private double displaceParameter = 1.0e-3;
        public double DisplaceParameter
        {
            get { return displaceParameter; }
            set
            {
                displaceParameter = value;
                this.OnPropertyChanged("DisplaceParameter");
            }
        }
    }
}
