/*
 * Defines the file-info objects for modal parameter results and reads and writes them as XML.
 * BaseFileInfo holds a name and path and raises property-change notifications. ModelParamFileInfo
 * adds the result data, with ModelParam and ModeScfcPhase rows that notify when a value really
 * changes. ModelParamFile.Write serializes a ModelParamFileInfo to a path, and Load deserializes
 * one and then fills Name and Path from the path it was read from. The XmlElement and XmlArray
 * names fix the tag names in the file, so renaming them stops files already written from reading
 * back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using ObdeVio;

namespace ZalneBex{
  ///////////////////////////////////////
  // 文件基类
  ///////////////////////////////////////
  public class BaseFileInfo : NotifyPropertyChanged
  {
    private string name;
    public string Name {
      get { return name; }
      set {
        // Notification is raised only when the value actually changes, so assigning the same name
        // twice raises one event.
        if (name != value) { name = value; base.OnPropertyChanged("Name"); }
      }
    }

    private string path;
    public string Path {
      get { return path; }
      set {
        if (path != value) { path=value; base.OnPropertyChanged("Path"); }
      }
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy: reference-type fields such as collections and arrays
    /// are shared with the original, not duplicated.
    /// </summary>
    public virtual BaseFileInfo Clone()
    {
      return base.MemberwiseClone() as BaseFileInfo;
    }
  }


	/// <summary>
	/// 模态参数结果文件
	/// </summary>
  [System.Serializable]
	public class ModelParamFileInfo : BaseFileInfo
	{
        /// <summary>
        /// The collection is created with the object and Params has no setter, so deserialization
        /// adds items into this existing instance and code holding the collection keeps the same
        /// instance.
        /// </summary>
        private ObservableCollection<ModelParam> modelParams = new ObservableCollection<ModelParam>();
        [XmlElement(ElementName = "Params")]
        public ObservableCollection<ModelParam> Params
        {
            get
            {
                return this.modelParams;
            }
        }

        [XmlElement(ElementName = "MEM")]
        public ModalMethod ModelExperMethod { get; set; }

        [XmlElement(ElementName = "Nm")]
        public int Nm { get; set; }
        [XmlElement(ElementName = "Noo")]
        public int Noo { get; set; }
        [XmlElement(ElementName = "Nii")]
        public int Nii { get; set; }

        
        /// <summary>
        /// Vec, FitData, Coord and the arrays start as null and stay null unless assigned or
        /// present in the XML, so readers must check them before use.
        /// </summary>
        private List<ItemKeyValue> vec = null;

        /// <summary>
        /// XmlElement on a list writes each item as a repeated Vec element with no wrapping
        /// element.
        /// </summary>
        [XmlElement(ElementName = "Vec")]
        public List<ItemKeyValue> Vec
        {
            get { return vec; }
            set { vec = value; }
        }

        private List<string> fitData = null; 
        [XmlElement(ElementName = "FitData")]
        public List<string> FitData
        {
            get { return fitData; }
            set { fitData = value; }
        }

        [XmlElement(ElementName = "Coord")]
        public List<int> Coord{get;set;}


        private double[] mac = null; 
        /// <summary>
        /// XmlArray, unlike XmlElement, writes the whole array inside one Mac element that holds
        /// one entry per value.
        /// </summary>
        [XmlArray(ElementName = "Mac")]
        public double[] Mac
        {
            get { return mac; }
            set { mac = value; }
        }


        private double[] msf = null;
        [XmlArray(ElementName = "Msf")]
        public double[] Msf
        {
            get { return msf; }
            set { msf= value; }
        }

        private double[] mov = null; 
        [XmlArray(ElementName = "Mov")]
        public double[] Mov
        {
            get { return mov; }
            set { mov = value; }
        }


        private List<ModeScfcPhase> scfcPhase = null;
        /// <summary>
        /// The property and its wrapping element share the ModeScfcPhase type name, and the items
        /// are written inside that one element.
        /// </summary>
        [XmlArray(ElementName = "ModeScfcPhase")]
        public List<ModeScfcPhase> ModeScfcPhase
        {
            get { return scfcPhase; }
            set { scfcPhase = value; }
        }

        /// <summary>
        /// Overridden so the copy comes back as a ModelParamFileInfo. It is still shallow, so the
        /// copy and the original share Params, Vec and the arrays.
        /// </summary>
        public override BaseFileInfo Clone()
        {
          return base.MemberwiseClone() as ModelParamFileInfo;
        }
	}


    /// <summary>
    /// 模态频率点参数
    /// </summary>
    [System.Serializable]
    public class ModelParam : NotifyPropertyChanged
    {
        private int model;
        [XmlElement(ElementName = "Model")]
        public int Model
        {
            get
            {
                return this.model;
            }
            set
            {
                // Same change check as in BaseFileInfo: an event is raised only when the stored
                // value differs.
                if (model != value)
                {
                    this.model = value;
                    OnPropertyChanged("Model");
                }

            }
        }

        private double frequency;

        [XmlElement(ElementName = "Frequency")]
        public double Frequency
        {
            get
            {
                return this.frequency;
            }
            set
            {
                // Exact floating-point comparison: any difference, however small, counts as a
                // change and raises the event.
                if (frequency != value)
                {
                    this.frequency = value;
                    OnPropertyChanged("Frequency");

                }
            }
        }


        private double dampingRatio;

        [XmlElement(ElementName = "DampingRatio")]
        public double DampingRatio
        {
            get
            {
                return this.dampingRatio;
            }
            set
            {
                if (dampingRatio != value)
                {
                    this.dampingRatio = value;
                    OnPropertyChanged("DampingRatio");

                }
            }
        }
    }


  /// <summary>
	/// 模态参数结果文件的读写
	/// </summary>
  public class ModelParamFile
  {
    
    /// <summary>
    /// write file
    /// </summary>
    /// <param name="path"></param>
    public static void Write(string path, ModelParamFileInfo file)
    {
      // FileMode.Create replaces any existing file at path, so an earlier result stored there is
      // overwritten in full.
      using (FileStream Ms = new FileStream(path, FileMode.Create, FileAccess.Write))
      {
          // A new XmlSerializer for ModelParamFileInfo is built on each call, and Load builds the
          // same kind, so both use one XML layout.
          XmlSerializer serializer = new XmlSerializer(typeof(ModelParamFileInfo));
          serializer.Serialize(Ms, file);
      }
    }
    /// <summary>
    /// load File
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static ModelParamFileInfo Load(string path)
    {
      ModelParamFileInfo file = null;
      using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
      {
          XmlSerializer serializer = new XmlSerializer(typeof(ModelParamFileInfo));
          file = serializer.Deserialize(fs) as ModelParamFileInfo;
          // Name and Path are not taken from the XML but set from the path that was opened, so a
          // moved or renamed file reports its new location. For example, results/run1.xml gives
          // Name run1.
          file.Name = System.IO.Path.GetFileNameWithoutExtension(path);
          file.Path = path;
      }
      return file;
    }
    
    

  }


    /// <summary>
    /// One row of mode result values, holding input, output and test identifiers plus a magnitude
    /// and phase. Each property raises a change event only when it receives a new value.
    /// </summary>
    [Serializable]
    public class ModeScfcPhase : NotifyPropertyChanged
    {
        private int sourceIndex;

        /// <summary>
        /// The XML element name SouceIndex is what written files contain, so changing it stops
        /// those files from reading back.
        /// </summary>
        [XmlElement(ElementName = "SouceIndex")]
        public int SouceIndex
        {
            get
            {
                return sourceIndex;
            }
            set
            {
                if (sourceIndex != value)
                {
                    sourceIndex = value;
                    OnPropertyChanged("SouceIndex");
                }
            }
        }

        private int inputTestNumber;

        [XmlElement(ElementName = "InputTestNumber")]
        public int InputTestNumber
        {
            get
            {
                return inputTestNumber;
            }
            set
            {
                if (inputTestNumber != value)
                {
                    inputTestNumber = value;
                    OnPropertyChanged("InputTestNumber");
                }
            }
        }
        private string inputDirection;

        [XmlElement(ElementName = "InputDirection")]
        public string InputDirection
        {
            get
            {
                return inputDirection;
            }
            set
            {
                if (inputDirection != value)
                {
                    inputDirection = value;
                    OnPropertyChanged("InputDirection");
                }
            }
        }

        private int outputTestNumber;

        [XmlElement(ElementName = "OutputTestNumber")]
        public int OutputTestNumber
        {
            get
            {
                return outputTestNumber;
            }
            set
            {
                if (outputTestNumber != value)
                {
                    outputTestNumber = value;
                    OnPropertyChanged("OutputTestNumber");
                }
            }
        }
        private string outputDirection;

        [XmlElement(ElementName = "OutputDirection")]
        public string OutputDirection
        {
            get
            {
                return outputDirection;
            }
            set
            {
                if (outputDirection != value)
                {
                    outputDirection = value;
                    OnPropertyChanged("OutputDirection");
                }
            }
        }

        private int testNumber;

        [XmlElement(ElementName = "TestNumber")]
        public int TestNumber
        {
            get
            {
                return testNumber;
            }
            set
            {
                if (testNumber != value)
                {
                    testNumber = value;
                    OnPropertyChanged("TestNumber");
                }
            }
        }
        private string direction;

        [XmlElement(ElementName = "Direction")]
        public string Direction
        {
            get
            {
                return direction;
            }
            set
            {
                if (direction != value)
                {
                    direction = value;
                    OnPropertyChanged("Direction");
                }
            }
        }
        private double scfcMag;

        [XmlElement(ElementName = "ScfcMag")]
        public double ScfcMag
        {
            get
            {
                return scfcMag;
            }
            set
            {
                if (scfcMag != value)
                {
                    scfcMag = value;
                    OnPropertyChanged("ScfcMag");
                }
            }
        }
        private double scfcPhase;

        [XmlElement(ElementName = "ScfcPhase")]
        public double ScfcPhase
        {
            get
            {
                return scfcPhase;
            }
            set
            {
                if (scfcPhase != value)
                {
                    scfcPhase = value;
                    OnPropertyChanged("ScfcPhase");
                }
            }
        }
    }
}
