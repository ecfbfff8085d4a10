/*
 * Row model for the strain-alarm grid. It wraps one StrainAlarmLogAlgorithm, copies that
 * algorithm's channel id and name at construction, and raises PropertyChanged from each property
 * setter so that bound cells refresh. The alarm type is kept as display text, and GetAlarmTypeVal
 * maps it to a numeric code through four fixed strings, returning -1 for any other text.
 */
using System.ComponentModel;
using ObdeVio;

using System.Runtime.CompilerServices;

namespace Algorithm.StrainAlarm
{
     public class WpfSignal :System.ComponentModel.INotifyPropertyChanged
    {
         /// <summary>
         /// Public so that MainPanel can read and write the limits directly through it; it is null
         /// when the row is built with the parameterless constructor.
         /// </summary>
         public StrainAlarmLogAlgorithm m_StrainAlarmAlgorithm;
         private string _Id;
         public Signal _SelectSignal;
         public string _SelectSignalName;
         private string _AlarmType;
         private string _AlarmInfo;

         /// <summary>
         /// Window types are numbered 3 and 4, so a test of "greater than HIGH_ALARM_TYPE" selects
         /// exactly the two types that have two limits.
         /// </summary>
         public const int LOW_ALARM_TYPE = 1;
         public const int HIGH_ALARM_TYPE = 2;
         public const int WINDOWIN_ALARM_TYPE = 3;
         public const int WINDOWOUT_ALARM_TYPE = 4;

         public const string LOW_ALARM_TYPE_STR = "低限报警";
         public const string HIGH_ALARM_TYPE_STR = "超限报警";
         public const string WINDOWIN_ALARM_TYPE_STR = "窗内报警";
         public const string WINDOWOUT_ALARM_TYPE_STR = "窗外报警";


         public WpfSignal()
         {
             AlarmType = MultiLanguage.GetText(MultiLanguageCode.NONE);
         }
         public WpfSignal(StrainAlarmLogAlgorithm _StrainAlarmAlgorithm)
         {
             this.m_StrainAlarmAlgorithm = _StrainAlarmAlgorithm;

             // Both constructors start from the NONE text, which GetAlarmTypeVal maps to -1 unless
             // that text equals one of the four type strings.
             AlarmType = MultiLanguage.GetText(MultiLanguageCode.NONE);
             _Id = _StrainAlarmAlgorithm.GetChannelId();
             _SelectSignalName = _StrainAlarmAlgorithm.GetChannelName();
         }

         public string Id
         {
             get
             { 
                 return _Id;
             }
             set
             {
                 _Id = value;
                 OnPropertyChanged("Id");
             }
         }
         /// <summary>
         /// The setter also updates SelectSignalName, so two change notifications are raised; the
         /// value must be non-null because GetName is called on it.
         /// </summary>
         public Signal SelectSignal
         {
             get
             {
                 return _SelectSignal;
             }
             set
             {
                 _SelectSignal = value;
                 this.SelectSignalName = _SelectSignal.GetName();
                 OnPropertyChanged("SelectSignal");
             }
         }

         public string SelectSignalName
         {
             get
             {
                 return _SelectSignalName;
             }
             set
             {
                 _SelectSignalName = value;
                 OnPropertyChanged("SelectSignalName");
             }
         }
         public string AlarmType
         {
             get { return _AlarmType; }
             set 
             {
                 _AlarmType = value;
                 OnPropertyChanged("AlarmType");
             }
         }

         public string AlarmInfo
         {
             get { return _AlarmInfo; }
             set 
             {
                 _AlarmInfo = value;
                 OnPropertyChanged("AlarmInfo");
             }
         }
         #region INotifyPropertyChanged 成员
         public event PropertyChangedEventHandler PropertyChanged;
         /// <summary>
         /// The null check covers the case where nothing has subscribed yet.
         /// </summary>
         public void OnPropertyChanged(string propertyName)
         {
             if (this.PropertyChanged != null)
             {
                 this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
             }
         }
         #endregion

         /// <summary>
         /// 获取报警类型的int值
         /// </summary>
         /// <returns></returns>
         public int GetAlarmTypeVal()
         {
             // The match is an exact, case-sensitive string comparison against the four constants.
             switch (_AlarmType)
             {
                 case LOW_ALARM_TYPE_STR:
                     return LOW_ALARM_TYPE;
                 case HIGH_ALARM_TYPE_STR:
                     return HIGH_ALARM_TYPE;
                 case WINDOWIN_ALARM_TYPE_STR:
                     return WINDOWIN_ALARM_TYPE;
                 case WINDOWOUT_ALARM_TYPE_STR:
                     return WINDOWOUT_ALARM_TYPE;
                 default:
                     return -1;
             }
         }
    }
}
