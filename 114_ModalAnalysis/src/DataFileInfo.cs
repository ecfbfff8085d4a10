/*
 * Holds the info section of a data file: the tunnel list and the modal method settings that
 * DataFile serializes to XML, plus XmlIgnore members for run-time state. A change to a method
 * setting, to the tunnel collection, or to a tunnel property other than IsSelected or
 * ValidateError sets IsUpdated and invokes FileContentChanged, so callers can track unsaved edits.
 * GetBlockData and GetNoRefTunnel pick tunnels by a response serial built from test number and
 * display direction. GetBlockData also cuts a block window out of each chosen tunnel's loaded
 * Data.
 */
namespace ModalAnalysis
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Xml.Serialization;
    using ZalneBex;

    [Serializable]
    public class DataFileInfo : BaseFileInfo
    {
        /// <summary>
        /// Callback run by ChangedFileContent after IsUpdated is set; kept out of the XML because
        /// it is run-time wiring.
        /// </summary>
        [XmlIgnore]
        public Action FileContentChanged;

        private MeasureType recognizeMethod;

        private ModalMethod modelExperimentMethod;

        /// <summary>
        /// 模态指数法
        /// </summary>
        private ModalID modelRecognizeMethod;

        private bool validateError;

        private string validateErrorText;

        private ObservableCollection<Tunnel> tunnels = new ObservableCollection<Tunnel>();

        public DataFileInfo()
        {
            // Only the initial collection is hooked here; the Tunnels setter hooks again whenever
            // a collection is assigned.
            tunnels.CollectionChanged += new NotifyCollectionChangedEventHandler(tunnels_CollectionChanged);
        }

        void tunnels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Each tunnel is unsubscribed and then subscribed so repeated collection events leave
            // one handler per tunnel; delegates from the same method and target compare equal, so
            // -= removes the earlier one.
            foreach (Tunnel t in tunnels)
            {
                t.PropertyChanged -= new PropertyChangedEventHandler(t_PropertyChanged);
                t.PropertyChanged += new PropertyChangedEventHandler(t_PropertyChanged);
            }
            ChangedFileContent();
        }

        void t_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Selection and validation state are display-only and do not mark the file changed.
            if (e.PropertyName != "IsSelected" && e.PropertyName != "ValidateError")
            {
                ChangedFileContent();
            }
        }

        public ObservableCollection<Tunnel> Tunnels
        {
            get
            {
                return tunnels;
            }
            set
            {
                //使用clear方法，导致调用次数更多，对于通知频繁的控件会有影响效率
                if (value == null)
                {
                    // Null keeps the current collection instance and empties it, which raises its
                    // CollectionChanged handler.
                    tunnels.Clear();
                }
                else
                {
                    tunnels = value;
                }
                // The -=/+= pair leaves a single handler on whichever collection is now current,
                // the old one or a newly assigned one.
                tunnels.CollectionChanged -= new NotifyCollectionChangedEventHandler(tunnels_CollectionChanged);
                tunnels.CollectionChanged += new NotifyCollectionChangedEventHandler(tunnels_CollectionChanged);
                foreach (Tunnel t in tunnels)
                {
                    t.PropertyChanged -= new PropertyChangedEventHandler(t_PropertyChanged);
                    t.PropertyChanged += new PropertyChangedEventHandler(t_PropertyChanged);
                }
                ChangedFileContent();
            }
        }

        public MeasureType RecognizeMethod
        {
            get
            {
                return recognizeMethod;
            }
            set
            {
                // Setters act only on a real change: they mark the file content changed and then
                // raise PropertyChanged.
                if (recognizeMethod != value)
                {
                    recognizeMethod = value;
                    ChangedFileContent();
                    OnPropertyChanged("RecognizeMethod");
                }
            }
        }

        public ModalMethod ModelExperimentMethod
        {
            get
            {
                return modelExperimentMethod;
            }
            set
            {
                if (modelExperimentMethod != value)
                {
                    modelExperimentMethod = value;
                    ChangedFileContent();
                    OnPropertyChanged("ModelExperimentMethod");
                }
            }
        }

        public ModalID ModelRecognizeMethod
        {
            get
            {
                return modelRecognizeMethod;
            }
            set
            {
                if (modelRecognizeMethod != value)
                {
                    modelRecognizeMethod = value;
                    ChangedFileContent();
                    OnPropertyChanged("ModelRecognizeMethod");
                }
            }
        }

        [XmlIgnore]
        public bool IsUpdated { get; set; }

        [XmlIgnore]
        public int InputTestNodeCount
        {
            get
            {
                if (tunnels == null)
                {
                    return 0;
                }
                // Counts distinct (test number, direction) pairs among tunnels whose
                // InputTestNumber is not int.MinValue; inputs (1,a), (1,a), (2,b) give 2.
                return tunnels.Where(F => F.InputTestNumber != int.MinValue).GroupBy(F => new { F.InputTestNumber, F.InputDirection }).Count();
            }
        }

        [XmlIgnore]
        public int OutputTestNodeCount
        {
            get
            {
                if (tunnels == null)
                {
                    return 0;
                }
                // Same count for the output side; GetBlockData multiplies the two counts when no
                // response serial is given.
                return tunnels.Where(F => F.OutputTestNumber != int.MinValue).GroupBy(F => new { F.OutputTestNumber, F.OutputDirection }).Count();
            }
        }

        [XmlIgnore]
        public bool ValidateError
        {
            get
            {
                return validateError;
            }
            set
            {
                // Validation state raises PropertyChanged but does not mark the file changed and
                // is not saved.
                if (validateError != value)
                {
                    validateError = value;
                    OnPropertyChanged("ValidateError");
                }
            }
        }

        [XmlIgnore]
        public string ValidateErrorText
        {
            get
            {
                return validateErrorText;
            }
            set
            {
                if (validateErrorText != value)
                {
                    validateErrorText = value;
                    OnPropertyChanged("ValidateErrorText");
                }
            }
        }

        public override BaseFileInfo Clone()
        {
            // MemberwiseClone is shallow: the copy shares the tunnel collection, its tunnels and
            // the FileContentChanged callback with the original.
            return MemberwiseClone() as DataFileInfo;
        }

        /// <summary>
        /// 根据响应点信息批量读取区块数据,读取结构一定是。xArray为频率值，yArray为n组复数数据
        /// </summary>
        public void GetBlockData(string responseSerial, int blockIndex, long startIndex, long endIndex, bool isSweep, out double[] xArray, out Algorithm.dcomplex[] yArray)
        {
            // Every tunnel's Data must be loaded, laid out as x values and then complex y pairs;
            // xArray gets dataCount x values from the first tunnel, and yArray holds dataCount
            // complex points per selected tunnel, one row after another.
            xArray = null;
            yArray = null;
            if (tunnels.Count == 0)
            {
                return;
            }
            // The block size comes from the first tunnel and is applied to every tunnel; order
            // tunnels use BlockSize / 2.56 + 1 points, e.g. 1024 gives 401.
            int blockSize = tunnels[0].BlockSize;
            if (tunnels[0].SignalType == (int)SignalType.Order)
            {
                blockSize = (int)(blockSize / 2.56f) + 1;
            }

            //保证点数一致
            long totolCount = tunnels.Min(F => F.Data.Length) / blockSize / 3;
            // totolCount is the number of whole blocks in the shortest tunnel, Data length / block
            // size / 3, since x takes one third and complex y two thirds; a blockIndex past the
            // end is clamped to the last block.
            if (totolCount <= blockIndex)
            {
                blockIndex = (int)totolCount - 1;
            }
            // The range includes both ends and may be given in either order: 12 to 10 becomes 10
            // to 12 with dataCount 3.
            if (endIndex < startIndex)
            {
                long temp = endIndex;
                endIndex = startIndex;
                startIndex = temp;
            }
            long dataCount = endIndex - startIndex + 1;
            //下面共用的计算结果
            int responseCount = !string.IsNullOrEmpty(responseSerial) ? tunnels.Count(F => (!isSweep ? F.OutputTestNumber + F.DisplayOutputDirection : F.InputTestNumber + F.DisplayInputDirection) == responseSerial) : InputTestNodeCount * OutputTestNodeCount;
            // With a serial there is one row for each tunnel whose output serial (input serial
            // when isSweep) matches; without one there are inputs times outputs rows, filled by
            // the first tunnels in order. The x window starts at blockIndex*blockSize +
            // startIndex.
            long baseIndex = blockIndex * blockSize + startIndex;
            xArray = new double[dataCount];
            yArray = new Algorithm.dcomplex[responseCount * dataCount];

            //装载x轴坐标数据
            Array.Copy(tunnels[0].Data, baseIndex, xArray, 0, dataCount);

            // j counts the selected tunnels and picks the yArray row; the loop ends once
            // responseCount rows are filled.
            for (int i = 0, j = 0; j < responseCount && i < tunnels.Count; i++)
            {
                if (!string.IsNullOrEmpty(responseSerial) && (!isSweep ? tunnels[i].OutputTestNumber + tunnels[i].DisplayOutputDirection : tunnels[i].InputTestNumber + tunnels[i].DisplayInputDirection) != responseSerial)
                {
                    continue;
                }
                //拿store的时候进行演算，过滤掉block过小时末尾点的丢失，因为总点数是用block的大小对齐的
                long onelinePoints = tunnels[i].Data.Length / blockSize / 3;
                // onelinePoints*blockSize is the x region rounded down to whole blocks, and y
                // starts there with two floats per point. Example: blockSize 401 and Data length
                // 4812 give 4 blocks and an x region of 1604; blockIndex 1, startIndex 10 give
                // baseIndex 1604 + 2*411 = 2426.
                baseIndex = onelinePoints * blockSize + 2 * ((long)blockIndex * blockSize + startIndex);
                long dataCountDoubled = baseIndex + 2 * dataCount;
                // Reading stops at the end of Data, leaving the rest of this row zero.
                for (long index = baseIndex; index < tunnels[i].Data.Length && index < dataCountDoubled; index += 2)
                {
                    long doubleIndex = j * dataCount + (index - baseIndex) / 2;
                    yArray[doubleIndex].im = tunnels[i].Data[index + 1];
                    yArray[doubleIndex].re = tunnels[i].Data[index];
                }
                j++;
            }
        }

        /// <summary>
        /// 根据响应点信息筛选对应的通道
        /// </summary>
        public List<Tunnel> GetNoRefTunnel(string responseSerial, bool isSweep)
        {
            // Chooses tunnels with the same serial match as GetBlockData, in collection order.
            int responseCount = !string.IsNullOrEmpty(responseSerial) ? tunnels.Count(F => (!isSweep ? F.OutputTestNumber + F.DisplayOutputDirection : F.InputTestNumber + F.DisplayInputDirection) == responseSerial) : InputTestNodeCount * OutputTestNodeCount;

            List<Tunnel> returnTunnels = new List<Tunnel>();

            for (int i = 0, j = 0; j < responseCount && i < tunnels.Count; i++)
            {
                if (!string.IsNullOrEmpty(responseSerial) && (!isSweep ? tunnels[i].OutputTestNumber + tunnels[i].DisplayOutputDirection : tunnels[i].InputTestNumber + tunnels[i].DisplayInputDirection) != responseSerial)
                {
                    continue;
                }
                returnTunnels.Add(tunnels[i]);
            }

            return returnTunnels;
        }

        /// <summary>
        /// 修改文档状态
        /// </summary>
        private void ChangedFileContent()
        {
            // The dirty flag is set before notifying, so a FileContentChanged handler already sees
            // IsUpdated as true.
            IsUpdated = true;
            if (FileContentChanged != null)
            {
                FileContentChanged.Invoke();
            }
        }
    }
}
