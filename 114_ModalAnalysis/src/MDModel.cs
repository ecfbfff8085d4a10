/*
 * Holds the analysis module's current recognition mode and passes that model's events on to
 * outside listeners through its own Action fields. The two modes are the measuring MAModel and the
 * non-measuring OMAModel. Setting IsMeasurePressure or IsNotMeasurePressure to true assigns
 * RecognizeModel. That setter saves the mode to the project config file in the background, hooks
 * the model's experiment, tunnel and data-file events, and calls Load on it. ReadConfigFile runs
 * in the constructor and in ReloadConfig and picks the mode from that file, so every read also
 * triggers a rewrite of the same file. SelectedRecognizeMethod follows the model's selected
 * experiment method and the selection events of each experiment method.
 */
using System;
using ObdeVio;
using System.IO;
using Display;
using QUANOFEN;
using System.Windows.Media.Media3D;
using System.Windows;


namespace ModalAnalysis
{
    /// <summary>
    /// 分析模块的Model对象
    /// </summary>
    public class MDModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Cached mode instances. Within this class at most one is non-null at a time, because
        /// selecting one mode sets the other to null. Switching back therefore builds a new
        /// instance rather than reusing the old one.
        /// </summary>
        MAModel measurePressure;
        OMAModel noMeasurePressure;

        /// <summary>
        /// 构造方法
        /// </summary>
        public MDModel()
        {
            // Always ends with a mode selected. With no project path, no config file or unreadable
            // content it falls back to the measuring mode, so RecognizeModel is set once
            // construction finishes.
            ReadConfigFile();
        }

        /// <summary>
        /// If the stored mode matches the current one, the cached instance is assigned again and
        /// Load runs on it again; it is not replaced.
        /// </summary>
        public void ReloadConfig()
        {
            ReadConfigFile();
        }


        private BaseModel recognizeModel;
        /// <summary>
        /// 当前选择的识别模式对象：测力算法或者不测力算法
        /// </summary>
        public BaseModel RecognizeModel
        {
            get { return recognizeModel; }
            set
            {
                // The field is set first because every step below reads recognizeModel. A null
                // value would throw in SetRecognizeMethod. Within this class only the two mode
                // setters assign it, and always with a non-null model.
                this.recognizeModel = value;
                //保存配置文件
                SaveConfigFile();

                //绑定当前模式的试验识别方法改变的事件
                SetRecognizeMethod();

                //绑定当前模式的文件修改的事件
                SetDataFileEvents();

                //模块切换时，初始化当前方法下的所有试验的视图和结果
                recognizeModel.Load();

                OnPropertyChanged("RecognizeModel");
            }
        }

        /// <summary>
        /// Callbacks that pass events from the current model and its data file to outside
        /// listeners. Each stays null until someone assigns it, and every raise in this class
        /// checks for null first.
        /// </summary>
        public Action<RecognizeMethod> SelectedRecognizeMethodChanged;
        public Action SelectedRecognizeModelChanged;
        public Action TunnelCleared;
        public Action<Tunnel> TunnelSelectedChanged;
        public Action<DataFileInfo> DataFileSaved;
        public Action<DataFileInfo> DataFileSaveAsed;
        public Action<DataFileInfo> SelectedDataFileChanged;

        protected RecognizeMethod selectedRecognizeMethod;
        /// <summary>
        /// 选中的识别方法
        /// </summary>
        public RecognizeMethod SelectedRecognizeMethod
        {
            get { return selectedRecognizeMethod; }
            set
            {
                // Listeners are told only when the reference changes, so choosing the same method
                // again raises nothing.
                if (selectedRecognizeMethod != value)
                {
                    selectedRecognizeMethod = value;
                    if (SelectedRecognizeMethodChanged != null) 
                        SelectedRecognizeMethodChanged(selectedRecognizeMethod);
                    OnPropertyChanged("SelectedRecognizeMethod");
                }
            }
        }

        /// <summary>
        /// 获取或设置 是否测压
        /// </summary>
        public bool IsMeasurePressure
        {
            get
            {
                // Worked out from the runtime type of RecognizeModel rather than stored in a
                // field.
                return this.RecognizeModel is MAModel;
            }
            set
            {
                // Assigning false is ignored: the mode changes only when the other property is set
                // to true. Both change names are raised because the two flags move together.
                if (value)
                {
                    this.noMeasurePressure = null;
                    if (this.measurePressure == null)
                    {
                        this.measurePressure = new MAModel();
                    }
                    this.RecognizeModel = this.measurePressure;
                    if (SelectedRecognizeModelChanged != null)
                        SelectedRecognizeModelChanged();
                    OnPropertyChanged("IsNotMeasurePressure");
                    OnPropertyChanged("IsMeasurePressure");
                }
            }
        }

        /// <summary>
        /// 获取或设置 是否不测压
        /// </summary>
        public bool IsNotMeasurePressure
        {
            get
            {
                return this.RecognizeModel is OMAModel;
            }
            set
            {
                if (value)
                {
                    this.measurePressure = null;
                    if (this.noMeasurePressure == null)
                    {
                        this.noMeasurePressure = new OMAModel();
                    }
                    this.RecognizeModel = this.noMeasurePressure;
                    if (SelectedRecognizeModelChanged != null)
                        SelectedRecognizeModelChanged();

                    OnPropertyChanged("IsNotMeasurePressure");
                    OnPropertyChanged("IsMeasurePressure");
                }
            }
        }

        /// <summary>
        /// Copies the recognize method of the selected experiment method, or null when there is
        /// none. Each -= before += keeps a single subscription when the same instance is assigned
        /// again, as on ReloadConfig. This works because delegates built from the same method and
        /// target compare equal.
        /// </summary>
        private void SetRecognizeMethod()
        {
            if (this.recognizeModel.SelectedExperimentMethod != null)
                this.SelectedRecognizeMethod = this.recognizeModel.SelectedExperimentMethod.SelectedRecognizeMethod;    //设置方法
            else
                this.SelectedRecognizeMethod = null;

            this.recognizeModel.SelectedExperimentMethodChanged -= new Action<ExperimentMethod>(ChangedSelectedExperimentMethod);
            this.recognizeModel.SelectedExperimentMethodChanged += new Action<ExperimentMethod>(ChangedSelectedExperimentMethod);

            this.recognizeModel.TunnelSelectedChanged -= new Action<Tunnel>(SelectedTunnelChanged);
            this.recognizeModel.TunnelSelectedChanged += new Action<Tunnel>(SelectedTunnelChanged);

            this.recognizeModel.TunnelCleared -= new Action(ClearedTunnel);
            this.recognizeModel.TunnelCleared += new Action(ClearedTunnel);

            // Hooks the selection event of each experiment method present now, so picking a
            // recognize method in any of them updates SelectedRecognizeMethod.
            foreach (ExperimentMethod em in this.recognizeModel.ExperimentMethods)
            {
                em.RecognizeMethodSelected -= new Action<RecognizeMethod>(RecognizeMethodSelected);
                em.RecognizeMethodSelected += new Action<RecognizeMethod>(RecognizeMethodSelected);
            }
        }
        /// <summary>
        /// 试验方法变化事件,当试验方法变化时,设置识别算法
        /// </summary>
        /// <param name="e"></param>
        private void ChangedSelectedExperimentMethod(ExperimentMethod e)
        {
            // Takes over the current recognize method of the newly selected experiment method. The
            // setter's equality check suppresses a repeat notification.
            this.SelectedRecognizeMethod = e.SelectedRecognizeMethod;
        }

        /// <summary>
        /// 选中的识别算法变化时，触发识别算法变化事件
        /// </summary>
        /// <param name="r"></param>
        private void RecognizeMethodSelected(RecognizeMethod r)
        {
            this.SelectedRecognizeMethod = r;
        }

        /// <summary>
        /// 选中测点，触发方法选择测点事件
        /// </summary>
        /// <param name="t"></param>
        private void SelectedTunnelChanged(Tunnel t)
        {
            if (TunnelSelectedChanged != null)
                this.TunnelSelectedChanged(t);
        }

        /// <summary>
        ///取消选中的测点，触发方法取消测点事件
        /// </summary>
        private void ClearedTunnel()
        {
            if (TunnelCleared != null)
                TunnelCleared();
        }

        /// <summary>
        /// Passes the data file's save, save-as and selection events on through DataFileSaved,
        /// DataFileSaveAsed and SelectedDataFileChanged, using the same remove-then-add pattern.
        /// </summary>
        private void SetDataFileEvents()
        {
            this.recognizeModel.DataFile.SelectedFileSaved -= new Action<DataFileInfo>(SaveDataFile);
            this.recognizeModel.DataFile.SelectedFileSaved += new Action<DataFileInfo>(SaveDataFile);

            this.recognizeModel.DataFile.SelectedFileSaveAsed -= new Action<DataFileInfo>(SaveAsDataFile);
            this.recognizeModel.DataFile.SelectedFileSaveAsed += new Action<DataFileInfo>(SaveAsDataFile);

            this.recognizeModel.DataFile.SelectedFileChanged -= new Action<DataFileInfo>(SelectedFileChanged);
            this.recognizeModel.DataFile.SelectedFileChanged += new Action<DataFileInfo>(SelectedFileChanged);
        }

        private void SaveDataFile(DataFileInfo i)
        {
            if (DataFileSaved != null)
                this.DataFileSaved(i);
        }
        private void SaveAsDataFile(DataFileInfo i)
        {
            if (DataFileSaveAsed != null)
                this.DataFileSaveAsed(i);
        }
        private void SelectedFileChanged(DataFileInfo i)
        {
            if (SelectedDataFileChanged != null)
                this.SelectedDataFileChanged(i);
        }

        private string GetCfgFilePath()
        {
            // With no project open there is no config path, and callers then skip both reading and
            // writing.
            if (MAGlobal.ST.ProjectPath == null)
                return null;

            string cfgFilePath = System.IO.Path.Combine(MAGlobal.ST.ProjectPath, "Model", "ProjectMA.dhcfg");
            return cfgFilePath;
        }

        /// <summary>
        /// 保存配置文件
        /// </summary>
        private void SaveConfigFile()
        {
            // The write runs on a thread-pool thread through BeginInvoke, and any exception is
            // swallowed. A missing Model folder or a locked file therefore leaves the old setting
            // with no error. The model type is checked when the delegate runs, so the file records
            // the mode current at that moment: "0" for MAModel and "1" for any other model.
            Action a = new Action(() =>
            {
                try
                {
                    string cfgFilePath = GetCfgFilePath();
                    if (cfgFilePath == null)
                        return;

                    if (this.recognizeModel is MAModel)
                        System.IO.File.WriteAllText(cfgFilePath,"0");
                    else
                        System.IO.File.WriteAllText(cfgFilePath, "1");
                }
                catch
                {
                }
            });
            a.BeginInvoke(null,null);
        }

        /// <summary>
        /// 读取配置文件
        /// </summary>
        private void ReadConfigFile()
        {
            string cfgFilePath = GetCfgFilePath();
            // Only content exactly equal to "1" selects the non-measuring mode. A file holding
            // "0", a file holding "1" followed by a line break, or a read failure that leaves str
            // null all lead to IsMeasurePressure = true.
            if (cfgFilePath != null && File.Exists(cfgFilePath))
            {
                string str = null;
                try
                {
                    str = File.ReadAllText(cfgFilePath);
                }
                catch
                {
                }

                if (str == "1")
                {
                    this.IsNotMeasurePressure = true;
                }
                else
                {
                    this.IsMeasurePressure = true; 
                }
                return;
            }
            // Reached when there is no project path or no file, and the measuring mode becomes the
            // default.
            this.IsMeasurePressure = true;   
        }


    }
}
