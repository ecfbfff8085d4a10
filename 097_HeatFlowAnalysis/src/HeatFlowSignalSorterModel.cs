/*
 * Wraps a recorded signal as a bindable table row. The constructor stores the signal and its
 * position, then scans the recorded samples for the first rise and takes its time. The calculated
 * fields DeltaTime, Velocity and MiddlePosition each also update a string twin. A view can
 * therefore show either the number or a placeholder text set directly on the string.
 */
using System.ComponentModel;
using ObdeVio;

namespace HeatFlowAnalysis
{
    /// <summary>
    /// Pairs a signal with its run information; the model uses SignalInfo.RunSerialNumber to look
    /// up the channel's position.
    /// </summary>
    public class RunSignal
    {
        public Algorithm.Signal Signal; 
        public Algorithm.SignalInfo SignalInfo; 
    }

    public class WpfSignal :INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when a handler is attached, and the name passed must match the
        /// property name for a bound view to refresh.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        private int _Id;
        private string _SignalName;
        private float _Positon;  
        private float _Time;
        private float _DeltaTime; 
        private float _Velocity;
        private float _MiddlePosition;

        private string _StrDeltaTime; 
        private string _StrVelocity; 
        private string _StrMiddlePosition; 
        public Algorithm.Signal m_Signal; 

      


        public int Id
        {
            get { return _Id; }
            set { _Id = value; OnPropertyChanged("Id"); }
        }

        

        public string SignalName
        {
            get { return _SignalName; }
            set { _SignalName = value; OnPropertyChanged("SignalName"); }
        }


        public float Positon
        {
            get { return _Positon; }
            set { _Positon = value; OnPropertyChanged("Positon"); }
        }


        public float Time
        {
            get { return _Time; }
            set { _Time = value; OnPropertyChanged("Time"); }
        }
         
         
        /// <summary>
        /// Setting this raises two notifications, one for the number and one for StrDeltaTime,
        /// which receives the value's ToString form; setting StrDeltaTime alone leaves the number
        /// unchanged.
        /// </summary>
        public float DeltaTime
        {
            get { return _DeltaTime; }
            set {
                _DeltaTime = value; OnPropertyChanged("DeltaTime");
                StrDeltaTime = _DeltaTime.ToString();
            }
        }


        public float Velocity
        {
            get { return _Velocity; }
            set { _Velocity = value; OnPropertyChanged("Velocity");
            StrVelocity = _Velocity.ToString();
            }
        }


        public float MiddlePosition
        {
            get { return _MiddlePosition; }
            set { _MiddlePosition = value; OnPropertyChanged("MiddlePosition");
            StrMiddlePosition = _MiddlePosition.ToString();
            }
        }

        public string StrDeltaTime
        {
            get { return _StrDeltaTime; }
            set { _StrDeltaTime = value; OnPropertyChanged("StrDeltaTime"); }
        }


        public string StrVelocity
        {
            get { return _StrVelocity; }
            set { _StrVelocity = value; OnPropertyChanged("StrVelocity"); }
        }


        public string StrMiddlePosition
        {
            get { return _StrMiddlePosition; }
            set
            {
                _StrMiddlePosition = value; OnPropertyChanged("StrMiddlePosition");
            }
        }




        /// <summary>
        /// m_Signal must be set before SetTime, which reads from it; if no rise is found, Time
        /// keeps its default of zero.
        /// </summary>
        public WpfSignal(Algorithm.Signal signal,int InstantIndex, float position)
        {
            m_Signal = signal; 
            Positon = position; 
            SignalName = signal.GetName();
            SetTime(InstantIndex);  

        }

        /// <summary>
        /// Finds the first sample whose value is greater than the one before it, sets Time to the
        /// matching entry of the second array read from file, and stops. Any exception is logged
        /// and Time is left unchanged.
        /// </summary>
        void SetTime(int InstantIndex)
        {
            try
            {
                // In continuous mode the whole recording is scanned; otherwise only one sample
                // block's worth of data is read for InstantIndex.
                long datacount = 0;
                if (m_Signal.IsContinueSampleMode())
                {
                    datacount = m_Signal.GetTotalDataCount(); 
                }
                else
                {
                    datacount = m_Signal.GetSampleBlockSize();
                }

                // Reads in chunks of 1000 with a smaller last chunk: for 2500 samples, times is 3
                // and the chunks are 1000, 1000 and 500.
                int size = 1000;
                int times = (int)(datacount / size);
                if (datacount % size != 0)
                {
                    times += 1;
                }

                long readindex = 0;
                for (int j = 0; j < times; j++)
                {
                    if (j == times - 1 && datacount % size != 0)
                    {
                        size = (int)(datacount % size);
                    }
                    float[] datas = null;
                    float[] speeds = null;
                    long num = m_Signal.ReadSerialDataFromFile(InstantIndex, readindex, size, ref datas, ref speeds);
                    // Compares neighbours within this chunk only, so i stops at num - 2 to keep i
                    // + 1 in range.
                    for (int i = 0; i < num - 1; i++)
                    {
                        if (datas[i+1]>datas[i])
                        {
                           Time =  speeds[i + 1];
                           return; 
                        }
                    }
                    // Advances by the count actually read, not by the requested size.
                    readindex += num; 
                }
                
            }
            catch (System.Exception ex)
            {
                Utility.WriteLog(ex.Message+ex.StackTrace);
               
            }

        }

    }



}
