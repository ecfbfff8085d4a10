/*
 * A serializable channel record with change-notifying properties; members marked XmlIgnore are
 * runtime-only and are not written by XmlSerializer. Integer direction codes and their display
 * strings are kept in sync both ways through a direction table. That table is chosen lazily by
 * Coordinate and dropped whenever Coordinate changes. The ToSignal overloads pass this channel's
 * settings to CreateSignal and then copy raw float Data, a DataPosition range or caller arrays
 * into the new Algorithm.Signal. The layout they read depends on DataType (0 serial, 1 block) and
 * SignalType. CopyTo transfers the configuration and selection to another instance.
 */
using System;
using System.Xml.Serialization;
using ObdeVio;


namespace ModalAnalysis
{
    [Serializable]
    public class Tunnel : NotifyPropertyChanged
    {
        /// <summary>
        /// Called from the IsSelected setter after the field changes and before PropertyChanged is
        /// raised.
        /// </summary>
        [XmlIgnore]
        public Action<Tunnel> Selected;

        /// <summary>
        /// 坐标,不立即通知属性更改
        /// </summary>
        private int? coordinate;
        /// <summary>
        /// A changed value clears the cached direction table so the next Directions read rebuilds
        /// it; it raises no notification and does not refresh the existing display strings.
        /// </summary>
        public int? Coordinate
        {
            get { return coordinate; }
            set
            {
                if (coordinate != value)
                {
                    coordinate = value;
                    directions = null;
                }
            }
        }

        public long StartIndex { get; set; }

        public int Length { get; set; }

        public int DataLength
        {
            get
            {
                // Integer division drops any remainder; e.g. Length 4098 gives 1024.
                return Length / 4; //浮点数组长度
            }
        }

        private float[] data;
        [XmlIgnore]
        public float[] Data
        {
            get { return data; }
            set
            {
                if (data != value)
                {
                    // IsDataLoaded follows the reference: null gives false. Assigning the same
                    // array again leaves the flag untouched.
                    data = value;
                    IsDataLoaded = data != null;
                }
            }
        }

        [XmlIgnore]
        public Algorithm.Signal SingalInfo { get; set; }

        public string RefSignalSerial { get; set; }

        public string ResponseSignalSerial { get; set; }

        public int MacID { get; set; }
        public int ChnID { get; set; }

        public string SN { get; set; }

        private int batNo;
        public int BatNo
        {
            get { return batNo; }
            // Notifies on every assignment, even when the value is unchanged.
            set { batNo = value; this.OnPropertyChanged("BatNo"); }
        }
        public string Path { get; set; }

        private bool isLoad;
        [XmlIgnore]
        public bool IsDataLoaded
        {
            get { return isLoad; }
            // Can also be set directly, independently of Data.
            set { isLoad = value; }
        }

        [XmlIgnore]
        public bool IsFromDataFile { get; set; }

        public int Color { get; set; }

        public string Unit { get; set; }

        public float SampleFreq { get; set; }

        public float MaxCV { get; set; }

        public float MinCV { get; set; }

        public int SignalType { get; set; }
        public int DataType { get; set; }
        public int BlockSize { get; set; }

        private bool isSelected;
        [XmlIgnore]
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    // The callback runs only on an actual change, so re-assigning the same value
                    // never fires it.
                    if (Selected != null)
                    {
                        Selected(this);
                    }

                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// 试验号
        /// </summary>
        private int testNumber;
        public int TestNumber
        {
            get { return testNumber; }
            set
            {
                if (testNumber != value)
                {
                    testNumber = value;
                    this.OnPropertyChanged("TestNumber");
                }
            }
        }

        /// <summary>
        /// 方位
        /// </summary>
        private int? direction;
        public int? Direction
        {
            get { return direction; }
            set
            {
                if (direction != value)
                {
                    // The field is set before DisplayDirection, whose setter assigns Direction
                    // back from the table; the round-tripped value equals the field, so the
                    // equality guard ends that re-entry.
                    direction = value;
                    this.DisplayDirection = DirectionToDisplay(direction);
                    this.OnPropertyChanged("Direction");
                }
            }
        }
        /// <summary>
        /// 输入试验号
        /// </summary>
        private int inputTestNumber = int.MinValue;
        /// <summary>
        /// Starts at int.MinValue and notifies on every set, with no equality check.
        /// </summary>
        public int InputTestNumber
        {
            get { return inputTestNumber; }
            set
            {
                inputTestNumber = value;
                this.OnPropertyChanged("InputTestNumber");
            }
        }
        /// <summary>
        /// 输入方位
        /// </summary>
        private int? inputDirection;
        public int? InputDirection
        {
            get { return inputDirection; }
            set
            {
                if (inputDirection != value)
                {
                    inputDirection = value;
                    this.DisplayInputDirection = DirectionToDisplay(inputDirection);
                    this.OnPropertyChanged("InputDirection");
                }
            }
        }
        /// <summary>
        /// 输出试验号
        /// </summary>
        private int outputTestNumber = int.MinValue;
        public int OutputTestNumber
        {
            get { return outputTestNumber; }
            set
            {
                outputTestNumber = value;
                this.OnPropertyChanged("OutputTestNumber");
            }
        }
        /// <summary>
        /// 输出方位
        /// </summary>
        private int? outputDirection;
        public int? OutputDirection
        {
            get { return outputDirection; }
            set
            {
                if (outputDirection != value)
                {
                    outputDirection = value;
                    this.DisplayOutputDirection = DirectionToDisplay(outputDirection);
                    this.OnPropertyChanged("OutputDirection");
                }
            }
        }
        /// <summary>
        /// 是否是参考信号
        /// </summary>
        private bool? isRefer;
        public bool? IsRefer
        {
            get { return isRefer; }
            set
            {
                if (isRefer != value)
                {
                    isRefer = value;
                    this.OnPropertyChanged("IsRefer");
                }
            }
        }
       
        /// <summary>
        /// 名称
        /// </summary>
        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }
       
        private string displayDirection;
        /// <summary>
        /// 显示用方位
        /// </summary>
        [XmlIgnore]
        public string DisplayDirection
        {
            get { return displayDirection; }
            set
            {
                if (displayDirection != value)
                {
                    displayDirection = value;
                    this.OnPropertyChanged("DisplayDirection");
                    // Reverse lookup: the entry whose Value equals the display string supplies the
                    // key, which becomes Direction; this in turn re-sets DisplayDirection to the
                    // same string, which the guard ignores.
                    Direction = (Directions.Find(F => F.Value == value).Key).ToInt();
                }
            }
        }

        private string displayInputDirection;
        /// <summary>
        /// 显示用输入方位
        /// </summary>
        [XmlIgnore]
        public string DisplayInputDirection
        {
            get { return displayInputDirection; }
            set
            {
                if (displayInputDirection != value)
                {
                    displayInputDirection = value;
                    this.OnPropertyChanged("DisplayInputDirection");
                    InputDirection = (Directions.Find(F => F.Value == value).Key).ToInt();
                }
            }
        }

        private string displayOutputDirection;
        /// <summary>
        /// 显示用输出方位
        /// </summary>
        [XmlIgnore]
        public string DisplayOutputDirection
        {
            get { return displayOutputDirection; }
            set
            {
                if (displayOutputDirection != value)
                {
                    displayOutputDirection = value;
                    this.OnPropertyChanged("DisplayOutputDirection");
                    OutputDirection = (Directions.Find(F => F.Value == value).Key).ToInt();
                }
            }
        }

        private bool validateError;
        [XmlIgnore]
        public bool ValidateError
        {
            get { return validateError; }
            set
            {
                if (validateError != value)
                {
                    validateError = value;
                    this.OnPropertyChanged("ValidateError");
                }
            }
        }

        private KeyValueList directions;
        [XmlIgnore]
        public KeyValueList Directions
        {
            get
            {
                // Built on first read after construction or after a Coordinate change; a value set
                // directly here is kept until Coordinate changes.
                if (directions == null)
                {
                    // A null Coordinate compares unequal to both 0 and 1, so it falls to the last
                    // table.
                    if (Coordinate == 0)
                    {
                        directions = ZalneBex.SpectrumSignal.GetDrectionsXYZ();
                    }
                    else if (Coordinate == 1)
                    {
                        directions = ZalneBex.SpectrumSignal.GetDrectionsR0Z();
                    }
                    else
                    {
                        directions = ZalneBex.SpectrumSignal.GetDrectionsR0O();
                    }
                }
                return directions;
            }
            set
            {
                directions = value;
            }
        }

        public Algorithm.Signal ToSignal()
        {
            var tempUni = this.Unit;
            var length = 0;
            int blockSize = this.BlockSize;
            if (this.DataType == 1)//离散信号需要预处理一下
            {
                // Block length for DataType 1; e.g. BlockSize 1024 gives 1024 / 2.56 = 400, plus
                // one, so 401.
                blockSize = (int)((this.BlockSize / 2.56f) + 1);//此处的1为直流数据
                if (this.SignalType == 26)//幅相谱
                {
                    // Number of records when each record takes three blocks; e.g. 1203 floats with
                    // blockSize 401 gives 1.
                    length = this.Data.Length / 3 / blockSize; //三个位置分别放幅值/相位和频率
                }
                else if (this.SignalType == 45)//实虚谱
                {
                    // For SignalType 45, each record takes two blocks. Any other SignalType under
                    // DataType 1 leaves length 0, so no data is copied.
                    length = this.Data.Length / blockSize / 2;//一半存实部一半是虚部
                }

                // The unit is swapped only for CreateSignal, which reads this.Unit; it is restored
                // right after, so the channel's own Unit never changes.
                this.Unit = "Hz";
            }
            else if (this.DataType == 0)
            {
                length = this.Data == null ? 0 : this.Data.Length;
            }

            // Block-based signals receive the reduced blockSize while CreateSignal still also
            // passes the original BlockSize.
            var result = this.CreateSignal(blockSize, length);
            this.Unit = tempUni;
            if (this.Data != null && length > 0)
            {
                if (this.DataType == 1)
                {
                    if (this.SignalType == 45)
                    {
                        float[] xData = new float[blockSize];
                        float[] yData = new float[blockSize];
                        for (int i = 0; i < length; i++)
                        {
                            // All x blocks come first and all y blocks follow; e.g. length 2 and
                            // blockSize 401 read record 1's x at 401 and its y at 1203.
                            Array.Copy(this.Data, i * blockSize, xData, 0, blockSize);
                            Array.Copy(this.Data, (i + length) * blockSize, yData, 0, blockSize);
                            result.SaveBlockDataToBuffer(i, blockSize, yData, xData, false, false);
                        }
                    }
                    else
                    {
                        float[] xData = new float[blockSize];
                        float[] yData = new float[blockSize * 2];
                        for (int i = 0; i < length; i++)
                        {
                            Array.Copy(this.Data, i * blockSize, xData, 0, blockSize);
                            // After the length x blocks, each record's y data is two blocks long;
                            // e.g. length 1 and blockSize 401 read x from 0–400 and y from
                            // 401–1202.
                            Array.Copy(this.Data, (i * 2 + length) * blockSize, yData, 0, blockSize * 2);
                            result.SaveBlockDataToBuffer(i, blockSize, yData, xData, false, false);
                        }
                    }
                }
                else if (this.DataType == 0)
                {
                    result.SaveSerialDataToBuffer(0, 0, this.Data.Length, this.Data, 0, true);
                    // Above 100000 samples, jump data is built with a count of 1000 and stored;
                    // smaller series only get their serial buffer sized to the sample count plus
                    // two.
                    if (this.Data.Length > 100000)
                    {
                        result.GetJumpData().SetJumpCount(1000, false, this.Data.Length);
                        var jumpData = result.GetJumpData().PickJumpData(0, 0, this.Data.Length, this.Data, 0, this.SampleFreq);
                        result.SaveJumpDataToBuffer(result.ValidationJumpData(jumpData));
                    }
                    else
                    {
                        result.SetSerialBufferSize(this.Data.Length + 2);
                    }
                }
            }

            return result;
        }

        public Algorithm.Signal ToSignal(DataPosition position)
        {
            // Returns null for missing or empty data or an unset position, before any index
            // arithmetic.
            if (this.Data == null || this.Data.Length == 0 || position == default(DataPosition))
            {
                return null;
            }

            Algorithm.Signal result = null;
            if (this.Data != null)
            {
                var blockSize = this.BlockSize;
                if (this.DataType == 1 && this.SignalType == 26)
                {
                    // Unlike the parameterless overload, the block length is reduced only for
                    // SignalType 26.
                    blockSize = (int)((this.BlockSize / 2.56f) + 1);//此处的1为直流数据
                }
                // Inclusive span whatever the order; e.g. Start 10 and End 19, or 19 and 10, both
                // give 10.
                var length = Math.Abs((int)(position.EndIndex - position.StartIndex)) + 1;
                // Record count assuming three blocks per record; endIndex marks where the trailing
                // section begins.
                var end = this.Data.Length / 3 / blockSize;
                var endIndex = end * blockSize; //角度在后面
                var lastColumn = end - 1;

                result = this.CreateSignal(length, end);
                var start = Math.Min(position.StartIndex, position.EndIndex);

                if (this.DataType == 1)
                {

                    float[] xData = new float[length];
                    float[] yData = new float[length * 2];
                    // Only the last record is read: x from its first block at the range offset, y
                    // as pairs from the trailing section; e.g. 1203 floats, blockSize 401 and
                    // start 10 read x 10–19 and y 421–440.
                    Array.Copy(this.Data, lastColumn * blockSize + start, xData, 0, length);
                    Array.Copy(this.Data, endIndex + 2 * (lastColumn * blockSize + start), yData, 0, length * 2);
                    result.SaveBlockDataToBuffer(0, xData.Length, yData, xData, false, false);
                }
                else if (this.DataType == 0)
                {
                    float[] data = new float[length];
                    // Serial data is copied straight from the start offset, without block
                    // arithmetic.
                    Array.Copy(this.Data, start, data, 0, length);
                    result.SaveSerialDataToBuffer(0, 0, length, data, 0, true);
                }
            }
            return result;
        }

        public Algorithm.Signal ToSignal(float[] xData, float[] yData)
        {
            // xData sets the length; yData is only checked for null.
            if (xData == null || yData == null || xData.Length == 0)
            {
                return null;
            }

            Algorithm.Signal result = null;
            int length = xData.Length;
            int serialLength = xData.Length;
            result = this.CreateSignal(length, serialLength);
            // Block data is stored only when yData is exactly twice as long as xData; otherwise
            // the signal is returned without data.
            if (this.DataType == 1 && xData.Length == yData.Length / 2)
            {
                result.SaveBlockDataToBuffer(0, xData.Length, yData, xData, false, false);
            }
            else if (this.DataType == 0)
            {
                result.SaveSerialDataToBuffer(0, 0, length, yData, 0, true);
            }

            return result;
        }

        /// <summary>
        /// 创建一个信号
        /// </summary>
        /// <param name="blockSize"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private Algorithm.Signal CreateSignal(int blockSize, int length)
        {
            // Reads Unit and the other settings at call time, which is why ToSignal() can swap
            // Unit around this call.
            return Algorithm.Signal.CreateSignal(this.Color, this.Unit, this.SampleFreq, this.MaxCV, this.MinCV, this.SignalType, this.DataType, this.Name, this.BlockSize, blockSize, length, MAGlobal.ST.MemoryQuery);
        }

        public void CopyTo(Tunnel target)
        {
            // Coordinate is copied first so the target's direction table is reset before the
            // direction setters look up display strings.
            target.Coordinate = Coordinate;
            target.Direction = Direction;
            target.MacID = MacID;
            target.ChnID = ChnID;
            target.Name = Name;
            target.Path = Path;
            target.SingalInfo = SingalInfo;
            target.SN = SN;
            target.Color = Color;
            target.DataType = DataType;
            target.Unit = Unit;
            target.SampleFreq = SampleFreq;
            target.MaxCV = MaxCV;
            target.MinCV = MinCV;
            target.SignalType = SignalType;
            target.BlockSize = BlockSize;
            target.TestNumber = TestNumber;
            target.IsRefer = IsRefer;
            target.InputTestNumber = InputTestNumber;
            target.InputDirection = InputDirection;
            target.OutputTestNumber = OutputTestNumber;
            target.OutputDirection = OutputDirection;
            // Assigned last, so a changed selection fires the target's Selected callback with
            // everything else already copied. Data, StartIndex, Length, BatNo and the signal
            // serials are not copied.
            target.IsSelected = IsSelected;
        }

        private string DirectionToDisplay(int? direction)
        {
            // Resolves against this instance's Directions, so the result depends on the current
            // Coordinate.
            return Directions.Find(F => F.Key.ToInt() == direction).Value;
        }

        /// <summary>
        /// Same table choice as the Directions getter, but nothing is cached and coordinate cannot
        /// be null.
        /// </summary>
        public static string GetDisplayDirection(int coordinate, int direction)
        {
            KeyValueList directions = null;
            if (coordinate == 0)
            {
                directions = ZalneBex.SpectrumSignal.GetDrectionsXYZ();
            }
            else if (coordinate == 1)
            {
                directions = ZalneBex.SpectrumSignal.GetDrectionsR0Z();
            }
            else
            {
                directions = ZalneBex.SpectrumSignal.GetDrectionsR0O();
            }
            return directions.Find(F => F.Key.ToInt() == direction).Value;
        }
    }
}
