/*
 * Holds the bindable parameters for a bar test. There are three models: the specimen, a bar
 * (stick), and a bullet that is a specialised bar. Each setter stores the new value and raises a
 * change notification only when the value actually differs. Speed is never stored. It is computed
 * from other fields, so every setter that feeds it also raises "Speed", which makes bound views
 * re-read it.
 */
using System;

using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// Specimen identity and size. Diameter and Length start at 1, so a model that was never filled
    /// in has no zero sizes.
    /// </summary>
    public class ExperimentSpecimentParamModel : NotifyPropertyChanged
    {
        private string experimentID;
        public string ExperimentID
        {
            get { return experimentID; }
            set
            {
                // The inequality check stops repeated bindings from raising notifications when
                // nothing changed.
                if (experimentID != value)
                {
                    experimentID = value;
                    OnPropertyChanged("ExperimentID");
                }
            }
        }

        private string specimenID;
        public string SpecimenID
        {
            get { return specimenID; }
            set
            {
                if (specimenID != value)
                {
                    specimenID = value;
                    OnPropertyChanged("SpecimenID");
                }
            }
        }

        private string material;
        public string Material
        {
            get { return material; }
            set
            {
                if (material != value)
                {
                    material = value;
                    OnPropertyChanged("Material");
                }
            }
        }

        private double diameter = 1;
        public double Diameter
        {
            get { return diameter; }
            set
            {
                if (diameter != value)
                {
                    diameter = value;
                    OnPropertyChanged("Diameter");
                }
            }
        }

        private double length = 1; // 单位mm
        public double Length
        {
            get { return length; }
            set
            {
                if(length != value)
                {
                    length = value;
                    OnPropertyChanged("Length");
                }
            }
        }
    }

    /// <summary>
    /// Bar properties are virtual so that BulletParamModel can change how Speed is derived and
    /// which setters notify it.
    /// </summary>
    public class StickParamModel : NotifyPropertyChanged
    {
        private string materialName; // 材料名称
        public virtual string MaterialName 
        {
            get { return materialName; }
            set
            {
                if (materialName != value)
                {
                    materialName = value;
                    OnPropertyChanged("MaterialName");
                }
            }
        } 

        protected double modulus = 1; // 弹性模量
        public virtual double Modulus 
        {
            get { return modulus; }
            set
            {
                if (modulus != value)
                {
                    modulus = value;
                    OnPropertyChanged("Modulus");
                    // Speed depends on Modulus, so listeners must be told to re-read it as well.
                    OnPropertyChanged("Speed"); // 此时速度发生变化！
                }
            }
        }

        protected double density = 1; // 杆件密度
        public virtual double Density 
        {
            get { return density; }
            set
            {
                if (density != value)
                {
                    density = value;
                    OnPropertyChanged("Density");
                    OnPropertyChanged("Speed"); // 此时速度发生变化！
                }
            }
        }

        public virtual double Speed
        {
            // Speed is sqrt(Modulus × 10^9 / Density). For example, Modulus 200 and Density 7850
            // give sqrt(200e9 / 7850) ≈ 5047.5. A Density of 0 gives infinity, or NaN if Modulus
            // is also 0, because this is double arithmetic.
            get { return Math.Sqrt(Modulus * Math.Pow(10, 9) / Density); }
            // Assignments are discarded; the getter always recomputes the value.
            set { }
        }

        protected double diameter = 1; // 直径
        public virtual double Diameter 
        {
            get { return diameter; }
            set 
            {
                if (diameter != value)
                {
                    diameter = value;
                    OnPropertyChanged("Diameter");
                }
            }

        }

        

        protected double length = 1; // 长度
        public virtual double Length 
        {
            get { return length; }
            set
            {
                if (length != value)
                {
                    length = value;
                    OnPropertyChanged("Length");
                }
            }
        }

        protected double distance = 1; // 传感器距离 应变
        public virtual double Distance 
        {
            get { return distance; }
            set
            {
                if (distance != value)
                {
                    distance = value;
                    OnPropertyChanged("Distance");
                }
            }
        }
    }

    /// <summary>
    /// For the bullet, speed is measured from strain-gauge timing instead of being derived from
    /// material constants.
    /// </summary>
    public class BulletParamModel : StickParamModel
    {
        protected double space = 1; // 相邻传感器间距离 应变
        public double Space 
        {
            get { return space; }
            set
            {
                if (value != space)
                {
                    space = value;
                    OnPropertyChanged("Space");
                    // Speed depends on Space here, so its listeners are refreshed.
                    OnPropertyChanged("Speed"); // 此时速度发生变化！
                }
            }
        }

        /// <summary>
        /// The default of 0.1 keeps the derived Speed finite on a fresh model.
        /// </summary>
        protected double timedelta = 0.1; // 相邻传感器应变片信号到达时间差
        public double TimeDelta 
        {
            get { return timedelta; }
            set
            {
                if (value != timedelta)
                {
                    timedelta = value;
                    OnPropertyChanged("TimeDelta");
                    OnPropertyChanged("Speed"); // 此时速度发生变化！
                }
            }
        }

        /// <summary>
        /// Speed is space / timedelta. For example, space 0.2 and timedelta 0.0001 give 2000. A
        /// zero timedelta returns 0 rather than dividing.
        /// </summary>
        public override double Speed 
        { 
            get {
                if (0 == timedelta) { return 0; }
                return space / timedelta; 
            } 
            set { } 
        }

        /// <summary>
        /// This override drops the "Speed" notification because the bullet's Speed no longer
        /// depends on Modulus.
        /// </summary>
        public override double Modulus 
        {
            get { return modulus; }
            set
            {
                if (modulus != value)
                {
                    modulus = value;
                    OnPropertyChanged("Modulus");
                }
            }
        }

        /// <summary>
        /// Same as Modulus: a Density change does not affect the bullet's Speed, so only "Density"
        /// is raised.
        /// </summary>
        public override double Density 
        {
            get { return density; }
            set
            {
                if (density != value)
                {
                    density = value;
                    OnPropertyChanged("Density");
                }
            }
        }
    }
    
}
