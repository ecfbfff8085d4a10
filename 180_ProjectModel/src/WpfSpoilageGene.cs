/*
 * Row model for a WPF table of gene results. Id, frequency, gene and dB are kept as strings, and
 * each setter raises PropertyChanged so bound cells refresh. The dB cell colour is derived: black
 * for ChaZhi rows and for rows that compute the gene, red otherwise. It is recalculated whenever
 * IsCalGene is set. DefaultDB is also the level at which CalFreqGene.Cal caps its dB measure.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using ObdeVio;

namespace ProjectModel
{
    /// <summary>
    /// 展示数据值
    /// </summary>
    public class WpfSpoilageGene : INotifyPropertyChanged
    {
        /// <summary>
        /// Also the starting level GeneAlgorithm passes to the calculation.
        /// </summary>
        public const int DefaultDB = 3;
        public const int FreqDigitalCount = 1;
        public const int GenDigitalCount = 3;
        public const int DBDigitalCount = 1;

        string _Id;
        string _Freq;
        string _Gene;
        string _DB;

        Brush _DBForeground;
        bool _IsChaZhiRow;
        bool _IsCalGene;

        /// <summary>
        /// 插值频率列表
        /// </summary>
        public static readonly List<int> ChaZhiFreq = new List<int>();

        /// <summary>
        /// readonly protects only the reference, so any caller can still add to or clear this
        /// shared list for all rows.
        /// </summary>
        static WpfSpoilageGene()
        {
            ChaZhiFreq.Add(200);
            ChaZhiFreq.Add(400);
            ChaZhiFreq.Add(600);
            ChaZhiFreq.Add(800);
        }

        public WpfSpoilageGene(string id, string freq, string gene, 
            string dB, bool isChaZhiRow, bool isCalGene)
        {
            // Fields are assigned directly, so construction raises no PropertyChanged.
            _Id = id;
            _Freq = freq;
            _Gene = gene;

            _DB = dB;
            // _IsChaZhiRow must be set before IsCalGene, because that setter computes the colour
            // from both flags.
            _IsChaZhiRow = isChaZhiRow;
            this.IsCalGene = isCalGene;
        }

        /// <summary>
        /// ChaZhi rows export a localized text instead of their id.
        /// </summary>
        public string GetExportId()
        {
            if (this.IsChaZhiRow)
            {
                return MultiLanguage.GetText(33666);
            }
            return _Id;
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
        /// 频点Hz
        /// </summary>
        public string Freq
        {
            get
            {
                return _Freq;
            }
            set
            {
                _Freq = value;
                OnPropertyChanged("Freq");
            }
        }

        /// <summary>
        /// 基因值
        /// </summary>
        public string Gene
        {
            get
            {
                return _Gene;
            }
            set
            {
                _Gene = value;
                OnPropertyChanged("Gene");
            }
        }

        /// <summary>
        /// 基因计算参数值
        /// </summary>
        public string DB
        {
            get
            {
                return _DB;
            }
            set
            {
                _DB = value;
                OnPropertyChanged("DB");
            }
        }

        /// <summary>
        /// 前景色
        /// </summary>
        public Brush DBForeground
        {
            get
            {
                return _DBForeground;
            }
            set
            {
                _DBForeground = value;
                OnPropertyChanged("DBForeground");
            }
        }

        /// <summary>
        /// Example: a normal row with IsCalGene false gets red; setting it to true turns the cell
        /// black.
        /// </summary>
        private void SetDBForeground()
        {
            Brush foreground;
            if (IsChaZhiRow)
            {
                foreground = Brushes.Black;
            }
            else if (IsCalGene)
            {
                foreground = Brushes.Black;
            }
            else
            {
                foreground = Brushes.Red;
            }
            // Goes through the property so the colour change is announced.
            DBForeground = foreground;
        }

        /// <summary>
        /// 是否是插值行
        /// </summary>
        public bool IsChaZhiRow
        {
            get
            {
                return _IsChaZhiRow;
            }
        }

        /// <summary>
        /// 是否计基因
        /// </summary>
        public bool IsCalGene
        {
            get
            {
                return _IsCalGene;
            }
            // No PropertyChanged is raised for IsCalGene itself; only the derived DBForeground
            // change is announced.
            set
            {
                _IsCalGene = value;
                SetDBForeground();
            }
        }


        #region INotifyPropertyChanged 成员
        /// <summary>
        /// With no subscribers, the call does nothing.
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
}
