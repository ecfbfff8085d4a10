/*
 * A bindable model for balancing-weight data: five values (two weights, a measured weight, a
 * measured location and a keep flag) live in its own fields, while the per-channel speed, message,
 * unit, phase, amplitude, change-rate and time-unit values are forwarded to a wrapped
 * BalanceEntity. Every setter raises a property-change notification so bound views refresh. Load
 * reads the five own values from child nodes of an XML node, marks the data as not real-time,
 * re-fires notifications and hands an optional "BalanceData" child to the entity. Save writes the
 * same names plus a "BalanceData" element filled by the entity, and Reset zeroes everything and
 * returns to real-time mode.
 */
using System.Xml;
using ObdeVio;
using System.Windows;
namespace ViewControl
{
    public class BalanceWeight : NotifyPropertyChanged
    {
        #region 构造函数
        public BalanceWeight()
        {
            // The entity is created once here and never replaced, so every wrapper property below
            // can use it without a null check.
            balanceData=new BalanceEntity();
            // This sets the field, not the property, so no notification fires and the entity's own
            // real-time flag is left as its constructor set it.
            isRealTimeData = true;
        }

        #endregion
        //面向对象的该理念，每个实体具有一个Load和Save函数
        #region 实体类
        private float weighUpLeft;

        public float WeighUpLeft
        {
            get
            {
                return weighUpLeft;
            }
            set
            {
                weighUpLeft = value; 
                OnPropertyChanged("WeighUpLeft");
            }
        }

        private float weighUpRight;

        public float WeighUpRight
        {
            get
            {
                return weighUpRight;
            }
            set
            {
                weighUpRight = value; 
                OnPropertyChanged("WeighUpRight");
            }
        }

        private double measureWeigh;

        public double MeasureWeigh
        {
            get
            {
                return measureWeigh;
            }
            set
            {
                measureWeigh = value; 
                OnPropertyChanged("MeasureWeigh");
            }
        }

        private double measureLocation;

        public double MeasureLocation
        {
            get
            {
                return measureLocation;
            }
            set
            {
                measureLocation = value; 
                OnPropertyChanged("MeasureLocation");
            }
        }

        private bool isKeep;

        public bool IsKeep
        {
            get
            {
                return isKeep;
            }
            set
            {
                isKeep = value; 
                OnPropertyChanged("IsKeep");
            }
        }

        /// <summary>
        /// Backing store for the wrapper properties below; they hold no state of their own.
        /// </summary>
        private BalanceEntity balanceData;
        #endregion
        #region 实体包装属于(真正操作的是实体数据类)
        public float CanSpeed1
        {
            get { return balanceData.CanSpeed1; }
            set { balanceData.CanSpeed1 = value; OnPropertyChanged("CanSpeed1"); }
        }

        public string CanMessage
        {
            get { return balanceData.CanMessage; }
            set { balanceData.CanMessage = value; OnPropertyChanged("CanMessage"); }
        }

        public string CanUnit
        {
            get { return balanceData.CanUnit; }
            set { balanceData.CanUnit = value; OnPropertyChanged("CanUnit"); }
        }

        public float Phase1
        {
            get { return balanceData.Phase1; }
            set { balanceData.Phase1 = value; OnPropertyChanged("Phase1"); }
        }

        public float Amp1
        {
            get { return balanceData.Amp1; }
            set { balanceData.Amp1 = value; OnPropertyChanged("Amp1"); }
        }

        public float AmpRate1
        {
            // AmpRate1 reads and writes the entity's ChangeRate1, but notifies under the name
            // "AmpRate1" that bindings use.
            get { return balanceData.ChangeRate1; }
            set { balanceData.ChangeRate1 = value; OnPropertyChanged("AmpRate1"); }
        }



        public float CanSpeed2
        {
            get { return balanceData.CanSpeed2; }
            set { balanceData.CanSpeed2 = value; OnPropertyChanged("CanSpeed2"); }
        }

        public string CanMessage2
        {
            get { return balanceData.CanMessage2; }
            set { balanceData.CanMessage2 = value; OnPropertyChanged("CanMessage2"); }
        }

        public float Phase2
        {
            get { return balanceData.Phase2; }
            set { balanceData.Phase2 = value; OnPropertyChanged("Phase2"); }
        }

        public float Amp2
        {
            get { return balanceData.Amp2; }
            set { balanceData.Amp2 = value; OnPropertyChanged("Amp2"); }
        }

        public float AmpRate2
        {
            get { return balanceData.ChangeRate2; }
            set { balanceData.ChangeRate2 = value; OnPropertyChanged("AmpRate2"); }
        }

        public string TimeUnit1
        {
            get { return balanceData.TimeUnit1; }
            set { balanceData.TimeUnit1 = value; OnPropertyChanged("TimeUnit1"); }
        }

        public string TimeUnit2
        {
            get { return balanceData.TimeUnit2; }
            set { balanceData.TimeUnit2 = value; OnPropertyChanged("TimeUnit2"); }
        }


        private bool isRealTimeData;

        /// <summary>
        /// Keeps two copies of the flag, this field and the entity's, in step on every set.
        /// </summary>
        public bool IsRealTimeData
        {
            get { return isRealTimeData; }
            set
            {
                isRealTimeData = value;
                balanceData.IsRealTimeData = value;
                OnPropertyChanged("IsRealTimeData");
            }
        }

        #endregion
        #region 数据操作
        public void Load( XmlNode node)
        {
            // GetValue fills the backing fields by ref, bypassing the setters, so nothing is
            // notified yet.
            ObdeVio.ExtFun.GetValue(node, "WeighUpLeft", ref weighUpLeft);
            ObdeVio.ExtFun.GetValue(node, "WeighUpRight", ref weighUpRight);
            ObdeVio.ExtFun.GetValue(node, "MeasureWeigh", ref measureWeigh);
            ObdeVio.ExtFun.GetValue(node, "MeasureLocation", ref measureLocation);
            ObdeVio.ExtFun.GetValue(node, "IsKeep", ref isKeep);
            // Data that comes from a file is marked as not real-time, and the setter pushes false
            // into the entity as well.
            IsRealTimeData = false;
            // Assigning each value to its own property raises PropertyChanged for the values just
            // read into the fields.
            WeighUpLeft = weighUpLeft;
            WeighUpRight = weighUpRight;
            MeasureWeigh = measureWeigh;
            MeasureLocation = measureLocation;
            IsKeep = isKeep;

            // The "BalanceData" child is optional; when it is absent the entity keeps its current
            // values.
            XmlNode loadNode = null;
            if (null != (loadNode = node.SelectSingleNode("BalanceData")))
            {
                balanceData.Load(loadNode);
            }
        }

        public void Save(XmlElement node)
        {
            // The element names match those Load reads, so a node written here can be loaded back.
            ObdeVio.ExtFun.AddChild(node, "WeighUpLeft", weighUpLeft);
            ObdeVio.ExtFun.AddChild(node, "WeighUpRight",weighUpRight);
            ObdeVio.ExtFun.AddChild(node, "MeasureWeigh", measureWeigh);
            ObdeVio.ExtFun.AddChild(node, "MeasureLocation", measureLocation);
            ObdeVio.ExtFun.AddChild(node, "IsKeep", isKeep);
            XmlElement element = null;
            if (null != (element = node.OwnerDocument.CreateElement("BalanceData")))
            {
                // The entity fills the element before it is appended under node.
                balanceData.Save(element);
                node.AppendChild(element);
            }
            
        }

        /// <summary>
        /// Each value goes through its setter so bound views see the cleared values; real-time mode
        /// is restored as in the constructor before the entity resets itself.
        /// </summary>
        public void Reset()
        {
            WeighUpLeft = 0;
            WeighUpRight = 0;
            MeasureWeigh = 0;
            MeasureLocation = 0;
            IsKeep = false;
            IsRealTimeData = true;
            balanceData.Reset();
        }
        #endregion
    }


}
