/*
 * Holds the alarm settings and frequency-band limits of an FFT alarm, saves and loads them as XML
 * child elements, exposes per-channel text for data binding, and plays an alarm sound.
 * FFTAlarmParam and AlarmInfo each write their fields with ExtFun.AddChild and read them back by
 * the same child names with ExtFun.GetValue, so save and load must keep matching names.
 * ShowChannel copies its strings from an FFTAlarmAlgorithm once, when it is built. FFTAudioAlarm
 * shares one MediaElement, created on the application dispatcher thread, with a static flag that
 * makes Alarm do nothing while a sound is playing.
 */
using System;
using ObdeVio;
using System.Xml;

namespace Algorithm
{
    public class FFTAlarmParam
    {
        /// <summary>
        /// Public element name for callers to use; nothing inside this class reads it.
        /// </summary>
        public const string XML_FFTALARMPARAM = "FFTAlarmParm";


        /// <summary>
        /// Child element names shared by SaveLayOut and LoadLayOut; renaming one stops layouts
        /// saved under the old name from loading that value.
        /// </summary>
        private const string Xml_IsUseChannelAlarm = "IsUseChannelAlarm";
        private const string Xml_IsUseAudioAlarm = "IsUseAudioAlarm";
        private const string Xml_IsOutPutAlarmLog = "IsOutPutAlarmLog";
        private const string Xml_AudioFilePath = "AudioFilePath";
        private const string Xml_AlarmLogPath = "AlarmLogPath";

        private bool _IsUseChannelAlarm;
        public bool IsUseChannelAlarm
        {
            get { return _IsUseChannelAlarm; }
            set { _IsUseChannelAlarm = value; }
        }
        private bool _IsUseAudioAlarm;
        public bool IsUseAudioAlarm
        {
            get { return _IsUseAudioAlarm; }
            set { _IsUseAudioAlarm = value; }
        }
        private bool _IsOutPutAlarmLog;
        public bool IsOutPutAlarmLog
        {
            get { return _IsOutPutAlarmLog; }
            set { _IsOutPutAlarmLog = value; }
        }

        private string _AudioFilePath;
        public string AudioFilePath
        {
            get { return _AudioFilePath; }
            set { _AudioFilePath = value; }
        }

        private string _AlarmLogPath;
        public string AlarmLogPath
        {
            get { return _AlarmLogPath; }
            set { _AlarmLogPath = value; }
        }

        /// <summary>
        /// Only alarm logging starts on, and both paths start as empty strings rather than null.
        /// </summary>
        public FFTAlarmParam()
        {
            _IsUseChannelAlarm = false;
            _IsUseAudioAlarm = false;
            _IsOutPutAlarmLog = true;
            _AudioFilePath = "";
            _AlarmLogPath = "";
        }
        /// <summary>
        /// A shallow copy is enough because every field is a bool or an immutable string, so the
        /// copy shares nothing that can change.
        /// </summary>
        public FFTAlarmParam Clone()
        {
            return (FFTAlarmParam)this.MemberwiseClone();
        }



        /// <summary>
        /// Returns true only when all five fields match; strings are compared by value, so two
        /// separate but equal path strings count as the same.
        /// </summary>
        public bool IsSameParam(FFTAlarmParam alarmParam)
        {
            if (_IsUseChannelAlarm != alarmParam._IsUseChannelAlarm || 
                _IsUseAudioAlarm != alarmParam._IsUseAudioAlarm || 
                _IsOutPutAlarmLog != alarmParam._IsOutPutAlarmLog ||
                _AudioFilePath != alarmParam._AudioFilePath ||
                _AlarmLogPath != alarmParam._AlarmLogPath )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes one child per field under element, in a fixed order, named by the Xml_ constants.
        /// </summary>
        public  void SaveLayOut(XmlElement element)
        {

            ExtFun.AddChild(element, Xml_IsUseChannelAlarm, _IsUseChannelAlarm);
            ExtFun.AddChild(element, Xml_IsUseAudioAlarm, _IsUseAudioAlarm);
            ExtFun.AddChild(element, Xml_IsOutPutAlarmLog, _IsOutPutAlarmLog);
            ExtFun.AddChild(element, Xml_AudioFilePath, _AudioFilePath);
            ExtFun.AddChild(element, Xml_AlarmLogPath, _AlarmLogPath);


        }

        /// <summary>
        /// Reads each value by child name straight into the backing field through ref, bypassing
        /// the setters; what a field keeps when its child is absent depends on ExtFun.GetValue.
        /// </summary>
        public  void LoadLayOut(XmlNode element)
        {
            ExtFun.GetValue(element, Xml_IsUseChannelAlarm, ref _IsUseChannelAlarm); 
            ExtFun.GetValue(element, Xml_IsUseAudioAlarm, ref _IsUseAudioAlarm); 
            ExtFun.GetValue(element, Xml_IsOutPutAlarmLog, ref _IsOutPutAlarmLog); 
            ExtFun.GetValue(element, Xml_AudioFilePath, ref _AudioFilePath);  
            ExtFun.GetValue(element, Xml_AlarmLogPath, ref _AlarmLogPath); 

        }



    }



    /// <summary>
    /// Frequency limits UpFreq and LowFreq plus a Yuzhi value, stored as three float children in
    /// the same way as FFTAlarmParam.
    /// </summary>
    public class AlarmInfo
    {
        private const string Xml_AlarmInfo = "AlarmInfo";
        private const string Xml_UpFreq = "UpFreq";
        private const string Xml_LowFreq = "LowFreq";
        private const string Xml_Yuzhi = "Yuzhi";
        private float _UpFreq;
        public float UpFreq
        {
            get { return _UpFreq; }
            set { _UpFreq = value; }
            
        }

        private float _LowFreq;
        public float LowFreq
        {
            get { return _LowFreq; }
            set { _LowFreq = value; }

        }

        private float _Yuzhi;
        public float Yuzhi
        {
            get { return _Yuzhi; }
            set { _Yuzhi = value; }

        }

        public void SaveLayOut(XmlElement element)
        {

            ExtFun.AddChild(element, Xml_UpFreq, _UpFreq);
            ExtFun.AddChild(element, Xml_LowFreq, _LowFreq);
            ExtFun.AddChild(element, Xml_Yuzhi, _Yuzhi);
        }

        public void LoadLayOut(XmlNode element)
        {
            ExtFun.GetValue(element, Xml_UpFreq, ref _UpFreq);
            ExtFun.GetValue(element, Xml_LowFreq, ref _LowFreq);
            ExtFun.GetValue(element, Xml_Yuzhi, ref _Yuzhi);

        }

        /// <summary>
        /// All fields are floats, so the memberwise copy is fully independent of the original.
        /// </summary>
        public AlarmInfo Clone()
        {
            AlarmInfo alarmInfo = (AlarmInfo)this.MemberwiseClone();
   
            return alarmInfo;
        }


    }


    /// <summary>
    /// Display row whose setters each raise a change notification named after the property, so
    /// bound views refresh.
    /// </summary>
    public class ShowChannel : NotifyPropertyChanged
    {
        public FFTAlarmAlgorithm m_FFTAlarmAlgorithm { get; set; }
        /// <summary>
        /// Fills the backing fields directly, so no notification is raised here; the values are a
        /// snapshot and do not follow later changes in the algorithm.
        /// </summary>
        public ShowChannel(FFTAlarmAlgorithm _FFTAlarmAlgorithm)
        {
            m_FFTAlarmAlgorithm = _FFTAlarmAlgorithm;
            _ID = _FFTAlarmAlgorithm.GetChannelId();
            _ChannelName = _FFTAlarmAlgorithm.GetChannelName();
            _AlarmInfo = _FFTAlarmAlgorithm.GetAlarmInfo();
            _Unit = _FFTAlarmAlgorithm.GetEngineerUnit();

        }

        private string _ID;
        public string ID
        {
            set
            {
                _ID = value;  
                this.OnPropertyChanged("ID");
               
            }
            get
            {
                return _ID;
            }
        }
        private string _ChannelName;
        public string ChannelName
        {
            set
            {
                _ChannelName = value;
                this.OnPropertyChanged("ChannelName");

            }
            get
            {
                return _ChannelName;
            }
        }

        private string _AlarmInfo;
        public string AlarmInfo
        {
            set
            {
                _AlarmInfo = value;
                this.OnPropertyChanged("AlarmInfo");

            }
            get
            {
                return _AlarmInfo;
            }
        }
        private string _Unit;
        public string Unit
        {
            set
            {
                _Unit = value;
                this.OnPropertyChanged("Unit");

            }
            get
            {
                return _Unit;
            }
        }

    }

    public class FFTAudioAlarm
    {
        private static System.Windows.Controls.MediaElement m_Media;
        private static double m_MediTotalSeconds;
        private static bool m_IsPlaying = false;

        /// <summary>
        /// Runs once before first use and builds the element through a synchronous
        /// Dispatcher.Invoke, because a WPF element belongs to the thread that creates it; Manual
        /// load and unload behaviour lets code drive Play, Stop and Close.
        /// </summary>
        static FFTAudioAlarm()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                m_Media = new System.Windows.Controls.MediaElement();
                m_Media.LoadedBehavior = System.Windows.Controls.MediaState.Manual;
                m_Media.UnloadedBehavior = System.Windows.Controls.MediaState.Manual;
                m_Media.MediaEnded += m_Media_MediaEnded;
            }));
        }
        /// <summary>
        /// Touches m_Media on the calling thread, so WPF requires this to be the dispatcher thread;
        /// it resets the flag and releases the old media before setting the new source.
        /// </summary>
        public static void Init(string audioFile)
        {
            m_IsPlaying = false;
            m_Media.Close();
            m_Media.Source = new Uri(audioFile, UriKind.Relative);
        }
        /// <summary>
        /// Clearing the flag here is what lets the next Alarm call start playback again.
        /// </summary>
        static void m_Media_MediaEnded(object sender, System.Windows.RoutedEventArgs e)
        {
            m_IsPlaying = false;


        }
        /// <summary>
        /// NaturalDuration carries a TimeSpan only when the media's length is known, so the stored
        /// total is left unchanged otherwise.
        /// </summary>
        static void m_Media_MediaOpened(object sender, System.Windows.RoutedEventArgs e)
        {
            if (m_Media.NaturalDuration.HasTimeSpan)
            {
                m_MediTotalSeconds = m_Media.NaturalDuration.TimeSpan.TotalSeconds;
            }
        }
        /// <summary>
        /// Returns at once after Dispose or while a sound plays; otherwise it queues work on the
        /// element's dispatcher and returns without waiting, with Close first so the sound starts
        /// from the beginning.
        /// </summary>
        public static void Alarm()
        {
            if (m_Media == null || m_IsPlaying)
                return;
            lock (typeof(FFTAudioAlarm))
            {
                m_Media.Dispatcher.BeginInvoke(new Action(() =>
                {
                    m_Media.Close();
                    // The flag is set inside the queued action, on the dispatcher thread, together
                    // with Play.
                    m_IsPlaying = true;
                    m_Media.Play();


                }));
            }
        }

        /// <summary>
        /// Unsubscribes, stops, releases and drops the shared element; afterwards Alarm returns
        /// immediately because m_Media is null.
        /// </summary>
        public static void Dispose()
        {

            if (m_Media == null)
                return;
            m_Media.MediaEnded -= m_Media_MediaEnded;
            m_Media.Stop();
            m_Media.Close();
            m_Media = null;

        }


    }
}
