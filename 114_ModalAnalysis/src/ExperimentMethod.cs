/*
 * Base model for a modal test method that holds the recognition algorithms it offers and tracks
 * which one is selected. The constructor fills the algorithm list through the virtual
 * Initialization, attaches a selection callback to each algorithm and then marks the default one.
 * When an algorithm reports selection, that callback sets SelectedRecognizeMethod, which leaves it
 * as the only selected entry, and then forwards it to RecognizeMethodSelected. The Method setter
 * assigns the localized name, and property changes raise notifications for binding.
 */
using ZalneBex;
using TalveDor;
using ObdeVio;
using System;
using System.Collections.ObjectModel;

namespace ModalAnalysis
{
    /// <summary>
    /// 试验方法基类
    /// </summary>
    public class ExperimentMethod : NotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Invoked only when IsSelected changes from false to true.
        /// </summary>
        public Action<ExperimentMethod> Selected;
        /// <summary>
        /// Invoked after SelectedRecognizeMethod has been updated to the algorithm that reported
        /// selection.
        /// </summary>
        public Action<RecognizeMethod> RecognizeMethodSelected;

        protected bool isSelected;
        protected bool hasRecognizeMethods;
        /// <summary>
        /// The first entry added by Initialization, and the one that InitializeDefaultValues marks
        /// as selected.
        /// </summary>
        protected RecognizeMethod defaultMethod;
        protected RecognizeMethod currentMethod;
        /// <summary>
        /// Initialized at declaration so that Initialization can add to it while the base
        /// constructor is still running.
        /// </summary>
        protected ObservableCollection<RecognizeMethod> recognizeMethods = new ObservableCollection<RecognizeMethod>();
        protected bool isVisible = true;
        private string name;
        private ModalMethod method;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// The order matters: the list must be filled before callbacks can be attached to it, and
        /// the default can only be marked once the list exists.
        /// </summary>
        public ExperimentMethod()
        {
            Initialization();
            AttachSelectedEvents();
            InitializeDefaultValues();
        }
        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// 算法列表
        /// </summary>
        public virtual ObservableCollection<RecognizeMethod> RecognizeMethods
        {
            get { return recognizeMethods; }
            set
            {
                // This compares references. Items in a newly assigned list do not get the
                // selection callbacks that AttachSelectedEvents attaches.
                if (recognizeMethods != value)
                {
                    recognizeMethods = value;
                    OnPropertyChanged("RecognizeMethods");
                }
            }
        }
        /// <summary>
        /// 手段名称
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        /// <summary>
        /// 实验手段
        /// </summary>
        public ModalMethod Method
        {
            get { return method; }
            set
            {
                // Setting Method writes the name field directly, so no Name change notification is
                // raised; OMA leaves the name null.
                method = value;

                switch (value)
                {
                    case ModalMethod.SineSweep:
                        name = MultiLanguage.GetText(19018);
                        break;
                    case ModalMethod.RandomExcitation:
                        name = MultiLanguage.GetText(19017);
                        break;
                    case ModalMethod.OMA:
                        name = null;
                        break;
                    default:
                        name = MultiLanguage.GetText(19016);
                        break;
                }
            }
        }
        /// <summary>
        /// 算法当前选择项
        /// </summary>
        public RecognizeMethod SelectedRecognizeMethod
        {
            get
            {
                return currentMethod;
            }
            set
            {
                if (currentMethod != value)
                {
                    currentMethod = value;
                    // Deselects every other algorithm; a null value deselects all of them.
                    // IsSelected is then set again, so a value not in the list is still flagged as
                    // selected.
                    DefaultSelectedValue(currentMethod);
                    if (currentMethod != null)
                        currentMethod.IsSelected = true;
                    OnPropertyChanged("SelectedRecognizeMethod");
                }
            }
        }
        /// <summary>
        /// 是否设置推荐算法
        /// </summary>
        public bool HasRecognizeMethods
        {
            get { return hasRecognizeMethods; }
            set
            {
                // Raises a notification even when the value is unchanged.
                hasRecognizeMethods = value;
                OnPropertyChanged("HasRecognizeMethods");
            }
        }
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    // Deselecting raises only the property notification and does not invoke
                    // Selected.
                    if (value && Selected != null)
                        Selected(this);
                    OnPropertyChanged("IsSelected");
                }
            }
        }
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                if (isVisible != value)
                {
                    isVisible = value;
                    OnPropertyChanged("IsVisible");
                }
            }
        }
        #endregion Public Properties

        #region Private Functions
        /// <summary>
        /// The base constructor calls this before any subclass field initializer body runs, so
        /// Method is still its default here unless an override sets it first; only ModalMethod.OMA
        /// gets the operational algorithm list.
        /// </summary>
        protected virtual void Initialization()
        {
            if (Method == ModalMethod.OMA)
            {
                defaultMethod = new AutoCrossSpectrum();
                recognizeMethods.Add(defaultMethod);
                recognizeMethods.Add(new OPPolyLSCF());
                recognizeMethods.Add(new PipelineSpectrum());
                recognizeMethods.Add(new EFDD());
            }
            else
            {
                defaultMethod = new PolyLSCF();
                recognizeMethods.Add(defaultMethod);
                recognizeMethods.Add(new PolyFD());
            }
            HasRecognizeMethods = true;
        }
        /// <summary>
        /// The callback is assigned rather than added, so it replaces any Selected handler already
        /// set on an algorithm.
        /// </summary>
        protected void AttachSelectedEvents()
        {
            if (RecognizeMethods != null)
                foreach (RecognizeMethod method in RecognizeMethods)
                    method.Selected = RecognizeMethod =>
                            {
                                SelectedRecognizeMethod = RecognizeMethod;
                                if (RecognizeMethodSelected != null)
                                    RecognizeMethodSelected(RecognizeMethod);
                            };
        }
        #endregion Private Functions

        #region Internal Functions
        /// <summary>
        /// Subclasses can override this to select a different algorithm at construction.
        /// </summary>
        protected internal virtual void InitializeDefaultValues()
        {
            DefaultSelectedValue(defaultMethod);
        }
        /// <summary>
        /// Selects only the entry that is reference-equal to exceptMethod. If that argument is null
        /// or not in the list, every entry ends up deselected.
        /// </summary>
        internal void DefaultSelectedValue(RecognizeMethod exceptMethod)
        {
            foreach (var method in RecognizeMethods)
            {
                if (method == exceptMethod)
                    method.IsSelected = true;
                else
                    method.IsSelected = false;
            }
        }
        #endregion Internal Functions

        #region Public Functions
        /// <summary>
        /// 验证文件是否符合算法
        /// </summary>
        /// <param name="datafile"></param>
        /// <returns></returns>
        public virtual bool ValidateFile(DataFileInfo datafile)
        {
            // The base class accepts every file, and CanValidateFile reports true.
            return true;
        }
        /// <summary>
        /// 是否可以验证符合算法
        /// </summary>
        public virtual bool CanValidateFile
        {
            get
            {
                return true;
            }
        }
        #endregion Public Functions
    }
}
