/*
 * Bindable model of one process step: a step number, time, temperature, humidity, a write flag and
 * three integer values. Each setter raises PropertyChanged only when the value actually changes,
 * so setting an equal value again does not refresh bound controls. Save and Load convert the step
 * to and from a comma-separated text record, and CanWrite is not part of that record.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace MilaRix
{
    public class WPFArtsProcess : INotifyPropertyChanged
    {
        private int m_StepID;
        public int StepID
        {
            get { return m_StepID; }
            set 
            {
                if (m_StepID != value)
                {
                    m_StepID = value;
                    OnPropertyChanged("StepID");
                }
            }
        }
        /// <summary>
        /// New steps start with Time 1, Temperature 20 and ShiDu 20. StepID and the three TS values
        /// start at 0.
        /// </summary>
        private float m_Time = 1;
        public float Time
        {
            get { return m_Time; }
            set
            {
                // Floats are compared exactly, so even a tiny difference counts as a change and
                // raises the event.
                if (m_Time != value)
                {
                    m_Time = value;
                    OnPropertyChanged("Time");
                }
            }
        }

        private float m_Temperature = 20;

        public float Temperature
        {
            get { return m_Temperature; }
            set
            {
                if (m_Temperature != value)
                {
                    m_Temperature = value;
                    OnPropertyChanged("Temperature");
                }
            }
        }

        private float m_ShiDu = 20;
        /// <summary>
        /// 湿度
        /// </summary>
        public float ShiDu
        {
            get { return m_ShiDu; }
            set
            {
                if (m_ShiDu != value)
                {
                    m_ShiDu= value;
                    OnPropertyChanged("ShiDu");
                }
            }
        }

        private bool m_CanWrite = true;
        public bool CanWrite
        {
            get { return m_CanWrite; }
            set
            {
                if (m_CanWrite != value)
                {
                    m_CanWrite = value;
                    OnPropertyChanged("CanWrite");
                }
            }
        }

        private int m_TSOne;
        public int TSOne
        {
            get { return m_TSOne; }
            set
            {
                if (m_TSOne != value)
                {
                    m_TSOne = value;
                    OnPropertyChanged("TSOne");
                }
            }
        }

        private int m_TSTwo;
        public int TSTwo
        {
            get { return m_TSTwo; }
            set
            {
                if (m_TSTwo != value)
                {
                    m_TSTwo = value;
                    OnPropertyChanged("TSTwo");
                }
            }
        }

        private int m_TSThree;
        public int TSThree
        {
            get { return m_TSThree; }
            set
            {
                if (m_TSThree != value)
                {
                    m_TSThree = value;
                    OnPropertyChanged("TSThree");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The string passed in has to match the property name exactly, or bound controls will not
        /// update.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Save writes seven comma-separated fields ending with ';'. Load reads the same order
        /// back, so the caller has to remove the ';' first. Fractional numbers are written and read
        /// with the invariant culture, so a decimal separator never adds an extra field.
        /// </summary>
        public string Save()
        {
            string str = "";
            str = StepID.ToString() + "," + Time.ToString(CultureInfo.InvariantCulture) + "," + Temperature.ToString(CultureInfo.InvariantCulture) + "," +
                ShiDu.ToString(CultureInfo.InvariantCulture) + "," + TSOne.ToString() + "," + TSTwo.ToString() + "," + TSThree.ToString() + ";";
            return str;
        }
        /// <summary>
        /// Splits on ',' and sets the seven properties in Save's order through their setters, so
        /// each change raises PropertyChanged. A field that fails to parse sets its property to 0,
        /// because TryParse leaves 0 in the out variable: "2,abc,30,50,1,2,3" sets Time to 0. If
        /// the trailing ';' is left on, "3;" does not parse and TSThree becomes 0. With fewer than
        /// seven fields, an index throws and the empty catch swallows it, leaving the earlier
        /// fields already assigned.
        /// </summary>
        public void Load(string str)
        {
            string[] strs = str.Split(',');

            int nTemp = 0;
            float fTemp=0.0f;

            try
            {
                if (strs != null || strs.Length > 0)
                {
                    int.TryParse(strs[0], out nTemp); StepID = nTemp;
                    // Float fields are parsed with the invariant culture, which accepts exponent
                    // notation and the '.' separator, matching how Save writes them.
                    float.TryParse(strs[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fTemp); Time = fTemp;
                    float.TryParse(strs[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fTemp); Temperature = fTemp;
                    float.TryParse(strs[3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fTemp); ShiDu = fTemp;
                    int.TryParse(strs[4], out nTemp); TSOne = nTemp;
                    int.TryParse(strs[5], out nTemp); TSTwo = nTemp;
                    int.TryParse(strs[6], out nTemp); TSThree = nTemp;
                }
            }
            catch
            {
            }
        }
    }
}
