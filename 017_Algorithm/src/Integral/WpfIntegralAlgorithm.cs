/*
 * Wraps an IntegralAlgorithm as a bindable view model for a WPF form. Each property raises
 * PropertyChanged when set, and Refresh copies the algorithm's current name, parameters, first
 * source signal and first output unit into those properties. The Change methods set a property and
 * then write the value into the algorithm. Several of them then call Refresh, so the form shows
 * the values the algorithm actually holds. Static lists supply the drop-down choices.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ObdeVio;
using System.Windows;

namespace Algorithm.Integral
{
    class WpfIntegralAlgorithm : INotifyPropertyChanged
    {
        #region 属性
        int _GroupId;
        public int GroupId
        {
            get { return _GroupId; }
            set { _GroupId = value; OnPropertyChanged("GroupId"); }
        }

        string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// The setter also calls ChangeName, so the current name is pushed into the algorithm again
        /// whenever the signal changes.
        /// </summary>
        WpfSignal _SelectedSignal;
        public WpfSignal SelectedSignal
        {
            get { return _SelectedSignal; }
            set 
            { 
                _SelectedSignal = value; 
                OnPropertyChanged("SelectedSignal");
                //更新名称
                {
                    ChangeName(this._Name);
                }
            }
        }

        private IntegralAlgorithm _IntegralAlgorithm;
        public IntegralAlgorithm IntegralAlgorithm
        {
            get { return _IntegralAlgorithm; }
        }


        string _Unit;
        public string Unit
        {
            get { return _Unit; }
            set { _Unit = value; OnPropertyChanged("Unit"); }
        }

        bool _UseSmooth;
        public bool UseSmooth
        {
            get { return _UseSmooth; }
            set { _UseSmooth = value; OnPropertyChanged("UseSmooth"); }
        }

        int _RankCount;
        public int RankCount
        {
            get { return _RankCount; }
            set { _RankCount = value; OnPropertyChanged("RankCount"); }
        }

        private float _fltDownFreq;
        public float DownFreq
        {
            get { return _fltDownFreq; }
            set 
            { 
                _fltDownFreq = value; 
                OnPropertyChanged("DownFreq"); 
            }
        }

        float _Coief;
        public float Coief
        {
            get { return _Coief; }
            set { _Coief = value; OnPropertyChanged("Coief"); }
        }

        #endregion
        #region 下拉选项集合
        /// <summary>
        /// These are static and shared by every instance. Each constructor call replaces SelUnits
        /// with the given group's list.
        /// </summary>
        public static List<string> SelUnits { get; set; }
        public static List<string> SelRanCounts { get; set; }
        public static List<string> SelUseSmooth { get; set; }
        #endregion
        /// <summary>
        /// Fills the rank choices with the strings "1" to "10" (ten entries) and adds two localized
        /// smoothing choices, in that order.
        /// </summary>
        static WpfIntegralAlgorithm()
        {
            SelRanCounts = new List<string>();
            for (int i = 1; i < 11; i++)
            {
                SelRanCounts.Add(i.ToString());
            }
            SelUseSmooth = new List<string>();
            SelUseSmooth.Add(ObdeVio.MultiLanguage.GetText(51969));
            SelUseSmooth.Add(ObdeVio.MultiLanguage.GetText(51970));
        }
        /// <summary>
        /// Refresh runs last, after the algorithm is stored, so the bound properties start out
        /// matching its state.
        /// </summary>
        public WpfIntegralAlgorithm(IntegralAlgorithm alg, Group group)
        {
            SelUnits = group.m_CanSelUnits;
            this._IntegralAlgorithm = alg; //干脆传个算法进来吧
            Refresh();
        }

        #region 更改算法参数
        /// <summary>
        /// Unit is updated even when there is no output signal. In that case nothing is sent to the
        /// algorithm and Refresh is not called.
        /// </summary>
        public void ChangeUnit(string unit)
        {
            Unit = unit;
            if (null != _IntegralAlgorithm &&
                _IntegralAlgorithm.DesSignals.Count > 0)
            {
                _IntegralAlgorithm.DesSignals[0].SetUnit(unit);
                Refresh();
            }
        }
        /// <summary>
        /// Sets the property first, so the form updates even when there is no algorithm.
        /// </summary>
        public void ChangeName(string name)
        {
            {
                Name = name;
                if (null != _IntegralAlgorithm)
                {
                    _IntegralAlgorithm.SetAlgorithmName(name);
                }
            }
        }
        public void ChangeCoief(float coief)
        {
            {
                Coief = coief;
                if (null != _IntegralAlgorithm)
                {
                    _IntegralAlgorithm.SetCoief(coief);
                }
            }
        }
        /// <summary>
        /// After the algorithm takes the new rank, Refresh reads every value back into the
        /// properties.
        /// </summary>
        public void ChangeRankCount(int tmp)
        {
            RankCount = tmp;
            if (null != _IntegralAlgorithm)
            {
                _IntegralAlgorithm.SetRankCount(tmp);
                Refresh();
            }
        }
        /// <summary>
        /// The value goes to SetLowFreq, which is the algorithm's down-frequency parameter read
        /// back in Refresh. No Refresh is done here.
        /// </summary>
        public void ChangeDownFreq(float tmp)
        {
            DownFreq = tmp;
            if (null != _IntegralAlgorithm)
            {
                _IntegralAlgorithm.SetLowFreq(tmp);
            }
        }
        public void ChangeUseSmooth(bool use)
        {
            UseSmooth = use;
            if (null != _IntegralAlgorithm)
            {
                _IntegralAlgorithm.SetSmooth(use);
                Refresh();
            }
        }
        #endregion
        /// <summary>
        /// Name is assigned before SelectedSignal. The signal setter then calls ChangeName with
        /// that name, so the algorithm is given back the name it just reported. A new WpfSignal is
        /// made on every call; with no source signals it wraps null. Unit keeps its previous value
        /// when there is no output signal.
        /// </summary>
        public void Refresh()
        {
            if (null != _IntegralAlgorithm)
            {
                Name = _IntegralAlgorithm.GetIntegralName();
                Coief = _IntegralAlgorithm.m_IntergralAlgParam.m_fltCoief;
                DownFreq = _IntegralAlgorithm.m_IntergralAlgParam.m_fltDownFreq;
                UseSmooth = _IntegralAlgorithm.m_IntergralAlgParam.m_bSmooth;
                RankCount = _IntegralAlgorithm.m_IntergralAlgParam.m_nRankCount;
                if (_IntegralAlgorithm.SourceSignals.Count > 0)
                {
                    SelectedSignal = new WpfSignal(_IntegralAlgorithm.SourceSignals[0]);
                }
                else
                {
                    SelectedSignal = new WpfSignal(null);
                }
                if (_IntegralAlgorithm.DesSignals.Count > 0)
                {
                    Unit = _IntegralAlgorithm.DesSignals[0].GetUnit();
                }
            }
        }
        /// <summary>
        /// Raises nothing when no handler is attached, so setters can run before any binding
        /// exists.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
