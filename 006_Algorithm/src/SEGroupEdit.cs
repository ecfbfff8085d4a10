/*
 * Binds one SEGroup to an edit view. On construction it lists every shared input signal as a
 * checkable SignalItem, ticks those that already feed a group algorithm on their own, and wraps
 * each group algorithm in an SEAlgorithmEdit. Ticking a signal creates and links a new algorithm.
 * Unticking deletes the group algorithms whose source has the same serial number. The flag,
 * environment and mode properties write straight through to the group and raise a notification
 * only on a real change. The noise type also decides which average modes are offered. Count
 * rebuilds the whole algorithm set, capped at 16.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using ObdeVio;

namespace Algorithm
{
    public class SEGroupEdit : NotifyPropertyChanged
    {
        public ObservableCollection<SignalItem> SignalItems
        {
            get { return signalItems; }
        }
        /// <summary>
        /// One item for each entry of SEProxy.InputSignals, built once in the constructor; later
        /// changes to that list are not picked up.
        /// </summary>
        private ObservableCollection<SignalItem> signalItems = new ObservableCollection<SignalItem>();
        // 经过讨论确定限制最大为16
        private const int maxSize = 16;
        private SEGroup group;
        /// <summary>
        /// Position of this group in SEProxy.Groups, counted from 1 and set by SEProxy on every
        /// list change; shown in Name.
        /// </summary>
        private int number;
        /// <summary>
        /// Edit wrappers for the group's algorithms, in the order they were added.
        /// </summary>
        private ObservableCollection<SEAlgorithmEdit> algoInstances
            = new ObservableCollection<SEAlgorithmEdit>();
        public SEGroupEdit(SEGroup gp)
        {
            this.group = gp;
            // SEProxy.InputSignals must already be filled. The SEProxy constructor does this
            // before it builds any group; a null list would throw here.
            foreach (Signal s in SEProxy.InputSignals)
            {
                SignalItem item = new SignalItem(s);
                SEAlgorithm algo = this.FindAlgoLinked(s, gp);
                if (null != algo)
                {
                    // The tick is set before StatusChanged is subscribed, so setting it reaches no
                    // handler of this class.
                    item.IsChecked = true;
                }
                item.StatusChanged += new Action<Signal, bool>(OnItemStatusChanged);
                this.SignalItems.Add(item);
            }
            foreach (SEAlgorithm algo in this.group.Algorithms)
            {
                this.InitAlgoEditInstance(algo);
            }
        }
        public void Release()
        {
        }
        private SEAlgorithm FindAlgoLinked(Signal s, SEGroup gp)
        {
            SEAlgorithm result = null;
            // An algorithm counts as linked only when it has exactly one source signal and that
            // signal is s by reference. The first match wins.
            foreach (SEAlgorithm algo in this.group.Algorithms)
            {
                if (null != algo.SourceSignals && 1 == algo.SourceSignals.Count
                    && algo.SourceSignals[0] == s)
                {
                    result = algo;
                    break;
                }
            }
            return result;
        }
        public Group GroupData
        {
            get { return group; }
        }
        public int Number
        {
            get { return number; }
            set
            {
                if (value != number)
                {
                    number = value;
                    OnPropertyChanged("Number");
                    // Name is built from Number, so it is announced as changed too.
                    this.OnPropertyChanged("Name");
                }
            }
        }
        public string Name
        {
            // The text from GetMathShowGroupName(0), then '#', then Number, so Number 3 ends in
            // "#3".
            get { return string.Format("{0}#{1}", this.group.GetMathShowGroupName(0), this.Number); }
        }
        public bool L5
        {
            get { return this.group.L5; }
            set
            {
                // Each flag below follows the same pattern: write to the group only when the value
                // differs, then notify under the property's own name.
                if (value != this.group.L5)
                {
                    this.group.L5 = value;
                    this.OnPropertyChanged("L5");
                }
            }
        }
        public bool L10
        {
            get { return this.group.L10; }
            set
            {
                if (value != this.group.L10)
                {
                    this.group.L10 = value;
                    this.OnPropertyChanged("L10");
                }
            }
        }
        public bool L50
        {
            get { return this.group.L50; }
            set
            {
                if (value != this.group.L50)
                {
                    this.group.L50 = value;
                    this.OnPropertyChanged("L50");
                }
            }
        }
        public bool L90
        {
            get { return this.group.L90; }
            set
            {
                if (value != this.group.L90)
                {
                    this.group.L90 = value;
                    this.OnPropertyChanged("L90");
                }
            }
        }
        public bool L95
        {
            get { return this.group.L95; }
            set
            {
                if (value != this.group.L95)
                {
                    this.group.L95 = value;
                    this.OnPropertyChanged("L95");
                }
            }
        }
        public bool Leqt
        {
            get { return this.group.Leqt; }
            set
            {
                if (value != this.group.Leqt)
                {
                    this.group.Leqt = value;
                    this.OnPropertyChanged("Leqt");
                }
            }
        }
        public bool LE
        {
            get { return this.group.LE; }
            set
            {
                if (value != this.group.LE)
                {
                    this.group.LE = value;
                    this.OnPropertyChanged("LE");
                }
            }
        }
        public bool LT
        {
            get { return this.group.LT; }
            set
            {
                if (value != this.group.LT)
                {
                    this.group.LT = value;
                    this.OnPropertyChanged("LT");
                }
            }
        }
        public bool LNP
        {
            get { return this.group.LNP; }
            set
            {
                if (value != this.group.LNP)
                {
                    this.group.LNP = value;
                    this.OnPropertyChanged("LNP");
                }
            }
        }
        public bool NR
        {
            get { return this.group.NR; }
            set
            {
                if (value != this.group.NR)
                {
                    this.group.NR = value;
                    this.OnPropertyChanged("NR");
                }
            }
        }
        public bool PSIL
        {
            get { return this.group.PSIL; }
            set
            {
                if (value != this.group.PSIL)
                {
                    this.group.PSIL = value;
                    this.OnPropertyChanged("PSIL");
                }
            }
        }
        public bool TNI
        {
            get { return this.group.TNI; }
            set
            {
                if (value != this.group.TNI)
                {
                    this.group.TNI = value;
                    this.OnPropertyChanged("TNI");
                }
            }
        }
        public bool Loudness
        {
            get { return this.group.Loudness; }
            set
            {
                if (value != this.group.Loudness)
                {
                    this.group.Loudness = value;
                    this.OnPropertyChanged("Loudness");
                }
            }
        }
        public bool Sharpness
        {
            get { return this.group.Sharpness; }
            set
            {
                if (value != this.group.Sharpness)
                {
                    this.group.Sharpness = value;
                    this.OnPropertyChanged("Sharpness");
                }
            }
        }
        /// <summary>
        /// Maps to the group's BaseSoundPress, but the notification uses the name SPBaseline that
        /// the view binds to.
        /// </summary>
        public float SPBaseline
        {
            get 
            { 
                return this.group.BaseSoundPress; 
            }
            set
            {
                // Exact float comparison, so any difference counts as a change and is written.
                if (value != this.group.BaseSoundPress)
                {
                    this.group.BaseSoundPress = value;
                    this.OnPropertyChanged("SPBaseline");
                }
            }
        }
        public float Temperature
        {
            get
            {
                return this.group.EnviroTemperature;
            }
            set
            {
                if (value != this.group.EnviroTemperature)
                {
                    this.group.EnviroTemperature = value;
                    this.OnPropertyChanged("Temperature");
                }
            }
        }
        public double Pressure
        {
            get
            {
                return this.group.EnviroPressure;
            }
            set
            {
                if (value != this.group.EnviroPressure)
                {
                    this.group.EnviroPressure = value;
                    this.OnPropertyChanged("Pressure");
                }
            }
        }
        public float Humidity
        {
            get
            {
                return this.group.Humidity;
            }
            set
            {
                if (value != this.group.Humidity)
                {
                    this.group.Humidity = value;
                    this.OnPropertyChanged("Humidity");
                }
            }
        }
        public string SoundFieldType
        {
            get
            {
                return AcousticsParams.GetSoundFieldName(this.group.SoundFieldType);
            }
            set
            {
                // Display names are compared, not stored values. The stored value is whatever
                // GetSoundField returns for the chosen name.
                string current = AcousticsParams.GetSoundFieldName(this.group.SoundFieldType);
                if (value != current)
                {
                    this.group.SoundFieldType = AcousticsParams.GetSoundField(value);
                    this.OnPropertyChanged("SoundFieldType");
                }
            }
        }
        public string NoiseType
        {
            get
            {
                return AcousticsParams.GetNoiseTypeName(this.group.NoiseType);
            }
            set
            {
                string current = AcousticsParams.GetNoiseTypeName(this.group.NoiseType);
                if (value != current)
                {
                    this.group.NoiseType = AcousticsParams.GetNoiseType(value);
                    this.OnPropertyChanged("NoiseType");
                    // When the noise type becomes 1, the average mode is forced to the first SQ
                    // mode unless it is already that mode.
                    if (1 == this.group.NoiseType
                        && AcousticsParams.averageModesForSQ[0] != this.AverageMode)
                    {
                        this.AverageMode = AcousticsParams.averageModesForSQ[0];
                    }
                    // Raised on every noise type change, because the list returned by AverageModes
                    // depends on NoiseType.
                    this.OnPropertyChanged("AverageModes");
                }
            }
        }
        public string AverageMode
        {
            get
            {
                return AcousticsParams.GetAverageNameForSQ(this.group.AverageType);
            }
            set
            {
                string current = AcousticsParams.GetAverageNameForSQ(this.group.AverageType);
                if (value != current)
                {
                    // The conversion always uses the SQ lookup, whichever of the two lists the
                    // name was chosen from.
                    this.group.AverageType = AcousticsParams.GetAverageTypeForSQ(value);
                    this.OnPropertyChanged("AverageMode");
                }
            }
        }
        public string[] SoundFieldTypes 
        { 
            get { return AcousticsParams.soundFieldTypes; } 
        }
        public string[] NoiseTypes
        {
            get { return AcousticsParams.noiseTypes; }
        }
        public string[] AverageModes
        {
            get
            {
                // Any non-zero noise type gets averageModesForUstableSQ; zero gets
                // averageModesForSQ.
                if (0 != this.group.NoiseType)
                {
                    return AcousticsParams.averageModesForUstableSQ;
                }
                return AcousticsParams.averageModesForSQ;
            }
        }
        private void OnItemStatusChanged(Signal s, bool isChecked)
        {
            if (isChecked)
            {
                // If the created algorithm is not an SEAlgorithm, the cast gives null and nothing
                // is linked or wrapped.
                SEAlgorithm algo = this.group.CreateDHAlgorithm(3) as SEAlgorithm;
                if (null != algo)
                {
                    algo.LinkSignal(new Signal[] { s });
                    this.InitAlgoEditInstance(algo);
                }
            }
            else
            {
                // Matches by serial number rather than by reference. Every matching algorithm is
                // deleted from the group; AlgoInstances itself is not changed here.
                for (int i = 0; i < this.AlgoInstances.Count; i++)
                {
                    SEAlgorithmEdit algo = this.AlgoInstances[i];
                    if(null != algo.SourceSignal && algo.SourceSignal.GetSerialNumber().Equals(s.GetSerialNumber()))
                    {
                        this.group.DeleteAlgorithm(algo.Algo);
                    }
                }
            }
        }
        public ObservableCollection<SEAlgorithmEdit> AlgoInstances
        {
            get { return algoInstances; }
        }
        public int Count
        {
            get { return algoInstances.Count; }
            set
            {
                // Setting the current count returns at once, without a notification.
                if(value == this.algoInstances.Count)
                {
                    return;
                }
                // Values above 16 are clamped: 20 becomes 16. If 16 algorithms already exist,
                // nothing is rebuilt, but Count is still announced.
                int newCount = (value < maxSize) ? value : maxSize;
                if (algoInstances.Count != newCount)
                {
                    this.InitAlgoInstances(newCount);
                }
                OnPropertyChanged("Count");
            }
        }
        private void InitAlgoInstances(int count)
        {
            // The rebuild starts from nothing. Every wrapper is released and all the group's
            // algorithms are deleted before count new ones are created, so earlier signal links
            // are lost.
            ClearAllAlgoInstances();
            List<SEAlgorithm> algos = new List<SEAlgorithm>(count);
            for (int i = 0; i < count; i++)
            {
                SEAlgorithm algo = this.group.CreateDHAlgorithm(3) as SEAlgorithm;
                algos.Add(algo);
                // Wrappers are made only for non-null results, so AlgoInstances can end up shorter
                // than count.
                if (null != algo)
                {
                    InitAlgoEditInstance(algo, i + 1);
                }
            }
        }
        private void InitAlgoEditInstance(SEAlgorithm algoInstance, int num = 0)
        {
            SEAlgorithmEdit algoEdit;
            algoEdit = new SEAlgorithmEdit(algoInstance);
            this.algoInstances.Add(algoEdit);
        }

        private void ClearAllAlgoInstances()
        {
            // Wrappers are released and the list is cleared before the group drops its algorithms.
            foreach (SEAlgorithmEdit a in this.AlgoInstances)
            {
                a.Release();
            }
            this.AlgoInstances.Clear();
            this.group.DeleteAllAlgorithm();
        }
    }
}
