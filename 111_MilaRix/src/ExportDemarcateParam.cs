/*
 * Holds the settings for exporting a calibration report: the save path, time settings, the
 * operator and checker, and two title blocks, each with a flag choosing the built-in title or a
 * custom one. It also holds the test frequency and related Signal values, units for the force and
 * displacement channels, and the list of channels to include. Most property setters store the
 * value and then raise this class's PropertyChanged event, so bound controls follow the change;
 * the two unit properties and listData do not notify. Unlike DemarcateSaveParam, which keeps most
 * of these as strings, this class stores operators, times and units as ints and the
 * frequency-related items as Signal objects.
 */
using System.Collections.Generic;
using Algorithm;
using ObdeVio;
using System.ComponentModel;

namespace MilaRix
{
    public class ExportDemarcateParam : NotifyPropertyChanged
    {
        string savePath;		//报告保存路径
        //报告参数展示 静态值
        int statTime = 1;			//报告时间格式
        float alternationTime = 1;	//交变时间
        /// <summary>
        /// Operator and checker are ints here while DemarcateSaveParam keeps them as strings, so
        /// copying between the two needs an explicit conversion.
        /// </summary>
        int manipulateMan;		//操作员
        int checkMan;			//检查者
        /// <summary>
        /// Starts true, as does controlTitleSet, so a new object defaults to the built-in titles;
        /// the custom titles are separate fields and keep their text whichever way the flags are
        /// set.
        /// </summary>
        bool gatherTitleSet = true;		//采集标定标题使用软件自带的参数
        string gatherTitle;		//自定义标题
        string examinationName;	//被实验设备名称
        string checkNO;			//检定证书号
        bool controlTitleSet = true;		//试验标定标题使用软件默认参数
        string gatherTitle2;	//自定义的试验标定标题
        string examinationName2;//被实验的设备名
        string checkNO2;		//检定证书号
        int reportTime;		//报告时间
        /// <summary>
        /// These four items are Signal objects here, but DemarcateSaveParam keeps the same items as
        /// strings, so saving means turning each Signal into text.
        /// </summary>
        Signal examinationFrequency;	//试验频率
        Signal pedigreeDegree;	//渲染等级
        Signal circularTimes;	//循环次数
        Signal sectSequenceNO;		//截面序列号

        /// <summary>
        /// Plain auto-properties with no notification, so changing a unit does not raise
        /// PropertyChanged and bound views are not told.
        /// </summary>
        public int powerChanUnit { get; set; }
        public int displacementChanUnit { get; set; }

        public string SavePath
        {
            get { return savePath; }
            set
            {
                savePath = value;
                this.OnPropertyChanged("SavePath");
            }
        }

        /// <summary>
        /// 统计时间
        /// </summary>
        public int StatTime
        {
            get { return statTime; }
            set
            {
                statTime = value;
                this.OnPropertyChanged("StatTime");
            }
        }
        /// <summary>
        /// 交变时间
        /// </summary>
        public float AlternationTime
        {
            get { return alternationTime; }
            set
            {
                alternationTime = value;
                this.OnPropertyChanged("AlternationTime");
            }
        }
        /// <summary>
        /// 操作员
        /// </summary>
        public int ManipulateMan
        {
            get { return manipulateMan; }
            set
            {
                manipulateMan = value;
                this.OnPropertyChanged("ManipulateMan");
            }
        }
        /// <summary>
        /// 检查者
        /// </summary>
        public int CheckMan
        {
            get { return checkMan; }
            set
            {
                checkMan = value;
                this.OnPropertyChanged("CheckMan");
            }
        }
        /// <summary>
        /// 采集标定标题是否使用自带参数
        /// </summary>
        public bool GatherTitleSet
        {
            get { return gatherTitleSet; }
            set
            {
                gatherTitleSet = value;
                this.OnPropertyChanged("GatherTitleSet");
            }
        }
        /// <summary>
        /// 自定义标题
        /// </summary>
        public string GatherTitle
        {
            get { return gatherTitle; }
            set
            {
                gatherTitle = value;
                this.OnPropertyChanged("GatherTitle");
            }
        }
        /// <summary>
        /// 被实验设备名称
        /// </summary>
        public string ExaminationName
        {
            get { return examinationName; }
            set
            {
                examinationName = value;
                this.OnPropertyChanged("ExaminationName");
            }
        }
        /// <summary>
        /// 检定证书号
        /// </summary>
        public string CheckNO
        {
            get { return checkNO; }
            set
            {
                checkNO = value;
                this.OnPropertyChanged("CheckNO");
            }
        }
        /// <summary>
        /// 控制标题是否使用自带的参数
        /// </summary>
        public bool ControlTitleSet
        {
            get { return controlTitleSet; }
            set
            {
                controlTitleSet = value;
                this.OnPropertyChanged("ControlTitleSet");
            }
        }
        /// <summary>
        /// 自定义的控制标题名称
        /// </summary>
        public string GatherTitle2
        {
            get { return gatherTitle2; }
            set
            {
                gatherTitle2 = value;
                this.OnPropertyChanged("GatherTitle2");
            }
        }
        /// <summary>
        /// 被实验的设备名字
        /// </summary>
        public string ExaminationName2
        {
            get { return examinationName2; }
            set
            {
                examinationName2 = value;
                this.OnPropertyChanged("ExaminationName2");
            }
        }
        /// <summary>
        /// Certificate number for the second, test calibration title block; it goes with
        /// GatherTitle2 and ExaminationName2, while CheckNO belongs to the first block.
        /// </summary>
        public string CheckNO2
        {
            get { return checkNO2; }
            set
            {
                checkNO2 = value;
                this.OnPropertyChanged("CheckNO2");
            }
        }
        /// <summary>
        /// 报告时间
        /// </summary>
        public int ReportTime
        {
            get { return reportTime; }
            set
            {
                reportTime = value;
                this.OnPropertyChanged("ReportTime");
            }
        }
        /// <summary>
        /// 试验频率
        /// </summary>
        public Signal ExaminationFrequency
        {
            get { return examinationFrequency; }
            set
            {
                examinationFrequency = value;
                this.OnPropertyChanged("ExaminationFrequency");
            }
        }
        /// <summary>
        /// 渲染等级
        /// </summary>
        public Signal PedigreeDegree
        {
            get { return pedigreeDegree; }
            set
            {
                pedigreeDegree = value;
                this.OnPropertyChanged("PedigreeDegree");
            }
        }
        /// <summary>
        /// 循环次数
        /// </summary>
        public Signal CircularTimes
        {
            get { return circularTimes; }
            set
            {
                circularTimes = value;
                this.OnPropertyChanged("CircularTimes");
            }
        }
        /// <summary>
        /// 截面序列号
        /// </summary>
        public Signal SectSequenceNO
        {
            get { return sectSequenceNO; }
            set
            {
                sectSequenceNO = value;
                this.OnPropertyChanged("SectSequenceNO");
            }
        }

        // 通道列表
        public List<DemarcateParam> listData = new List<DemarcateParam>();

        /// <summary>
        /// Each setter in this class calls this with its property name; with no subscriber the
        /// event is null, and the set only stores the value.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Declared in this class, and the setters raise it only through OnPropertyChanged above.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
