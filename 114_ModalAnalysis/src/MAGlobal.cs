/*
 * Holds the modal analysis module's shared state in one instance reached through ST: the project
 * folder, style, run and export parameters, the query interface, the current project, flags,
 * ribbon tab callbacks, localized file extensions and model file lists. Hosts and views read and
 * fill these fields directly. It also lists files of a given extension as typed file-info objects,
 * copies PolyLSCF identification results into a ModelParamFileInfo, and builds a bordered 3D mesh
 * view from a file. ModelFile is a change-notifying item with a path and display name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ObdeVio;
using Display;
using ZalneBex;
using Algorithm;
using DH.CustomControls;

namespace ModalAnalysis
{
    /// <summary>
    /// 模态分析全局数据类
    /// </summary>
    public sealed class MAGlobal
    {
        #region 常量

        /// <summary>
        /// Identifier string for the modal analysis view panel. Being const, its value is compiled
        /// into every caller that reads it.
        /// </summary>
        public const string VIEWPANEL_MODALANALYSIS = "255FA355-6496-4272-BE47-9A57BC1FC960";

        #endregion

        #region 公共域

        public bool IsModeChanged; //是否属性编辑器中实模态选项改变
        public bool IsMeasureMethod;//是否单点测量

        /// <summary>
        /// 当前打开项目所在文件夹
        /// </summary>
        public string ProjectPath;

        #region 公共引用

        /// <summary>
        /// 风格参数
        /// </summary>
        public StyleParamter Style;
        /// <summary>
        /// 项目运行参数
        /// </summary>
        public ProjectRunParam ProjectParam;
        /// <summary>
        /// 导出参数
        /// </summary>
        public ExportParam Exportparam;
        /// <summary>
        /// 数据库操作接口
        /// </summary>
        public IQuery MemoryQuery;
        /// <summary>
        /// 当前项目
        /// </summary>
        public Project.DHProject CurProject;
        /// <summary>
        /// 是否采集中
        /// </summary>
        public bool IsSampling=false;

        #endregion

        #endregion

        #region 属性

        #region 公共属性

        /// <summary>
        /// 从主程序中获得系统参数
        /// </summary>
        public DHSystemParam SystemParam;

        /// <summary>
        /// 获取控制器接口
        /// </summary>
        public Common.IMainController MainController { get; set; }
        #endregion

        #endregion

        #region 事件

        /// <summary>
        /// Both callbacks stay null until the host assigns them. The second takes two tab items.
        /// </summary>
        public Action<RibbonTabItem> RemoveRibbonItem = null;
        public Action<RibbonTabItem, RibbonTabItem> InsertAfterModelAnalysisTab = null;
        #endregion

        #region 公共方法

        /// <summary>
        /// 获得path目录下的类型为ext的文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="ext"></param>
        /// <returns></returns>
        public IEnumerable<BaseFileInfo> GetFiles(string path, string ext)
        {
            // Because the method is an iterator, this check, the folder creation and the listing
            // run only when enumeration starts, not when GetFiles is called. A missing folder is
            // created and yields nothing.
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            string[] fileList = Directory.GetFiles(path, "*" + ext);

            BaseFileInfo targetFile = null;
            // Chooses the prototype by exact string comparison with the two localized extensions:
            // data files for MAExt or OMAExt, model parameter files for any other extension.
            if (ext == MAExt || ext == OMAExt)
            {
                targetFile = new DataFileInfo();
            }
            else
            {
                targetFile = new ModelParamFileInfo();
            }

            string stLocalName;
            BaseFileInfo cInfo;

            foreach (string s in fileList)
            {
                stLocalName = s;

                // Each file gets its own Clone of the prototype, so yielded items do not share
                // Name and Path. For example, a listed file run1 plus the extension gives Name
                // run1, with Path exactly as Directory.GetFiles returned it.
                cInfo = targetFile.Clone();
                cInfo.Name = Path.GetFileNameWithoutExtension(stLocalName);
                cInfo.Path = stLocalName;
                yield return cInfo;
            }
        }

        /// <summary>
        /// Created by the static field initializer when the type is first used; ST hands out this
        /// same instance everywhere.
        /// </summary>
        private static readonly MAGlobal singleton = new MAGlobal();
        public static MAGlobal ST
        {
            get { return MAGlobal.singleton; }
        }
        /// <summary>
        /// 计算模态，保存到模态参数文件信息中
        /// </summary>
        /// <param name="modelParam"></param>
        /// <param name="nii"></param>
        /// <param name="a2"></param>
        /// <param name="vectors"></param>
        /// <param name="freq"></param>
        /// <param name="damp"></param>
        /// <returns></returns>
        public bool IdentifyByPOLYLSCF2(ModelParamFileInfo modelParam, int nii, int[] a2, dcomplex[] vectors, double[] freq, double[] damp)
        {
            try
            {

                // Counts are written first. If a later step throws, the catch returns false and
                // modelParam keeps whatever was already assigned.
                modelParam.Nii = nii;
                // a2[2] is stored as Nm and a2[0] as Noo, and each Polylscf call below takes them
                // in that order.
                modelParam.Nm = a2[2];
                modelParam.Noo = a2[0];

                double[] mac, msf, mov;
                Polylscf.DH_MAC(a2[2], a2[0], vectors, out mac);
                int length = mac.Length;
                modelParam.Mac = new double[length];
                // Each result is copied into a fresh array owned by modelParam.
                Array.Copy(mac, modelParam.Mac, length);
                mac = null;
                Polylscf.DH_MSF(a2[2], a2[0], vectors, out msf);
                length = msf.Length;
                modelParam.Msf = new double[length];
                Array.Copy(msf, modelParam.Msf, length);
                msf = null;
                int c = 0;
                // c is 2 only when a2[0] exceeds 3, otherwise 0. For example, a2[0] = 4 gives c =
                // 2, while a2[0] = 3 gives 0.
                if (a2[0] > 3)
                { c = 2; }

                Polylscf.DH_MOV(a2[2], a2[0], c, vectors, freq, damp, out mov);
                length = mov.Length;
                modelParam.Mov = new double[length];
                Array.Copy(mov, modelParam.Mov, length);
                mov = null;

                // Params is rebuilt from scratch with one entry per frequency, numbered from 1, so
                // damp needs at least freq.Length items. For example, freq {12.5, 40.1} yields
                // modes 1 and 2.
                modelParam.Params.Clear();
                for (int i = 0; i < freq.Length; i++)
                {
                    ModelParam p = new ModelParam();
                    p.Model = i + 1;
                    p.Frequency = freq[i];
                    p.DampingRatio = damp[i];

                    modelParam.Params.Add(p);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 载入模型
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public Border LoadModel(string fileName)
        {
            // The binder connects a fresh viewer to its mesh controller before loading, so
            // LoadMesh draws into this view. Each call creates a new, independent view.
            JalneTec.Wpf3D.Controls.ViewEventsBinder binder = new JalneTec.Wpf3D.Controls.ViewEventsBinder();

            DHModel3D.MeshObserverView observerView = new DHModel3D.MeshObserverView();
            observerView.Hide3DLabel();

            binder.SetBinder(observerView, observerView.ViewBinder);
            JalneTec.Wpf3D.Presentation.Mesh3DControllerObserver meshControl =
                binder.GetMesh3DController();
            meshControl.LoadMesh(fileName);

            // Only the right edge gets a 1-unit black line.
            Border bd = new Border()
            {
                BorderThickness = new Thickness(0, 0, 1, 0),
                SnapsToDevicePixels = true,
                BorderBrush = Brushes.Black,
                Child = observerView
            };
            return bd;
        }

        #endregion

        #region 私有域

        /// <summary>
        /// These extensions are read from the localized text table when the singleton is
        /// constructed. GetFiles compares against MAExt and OMAExt by value.
        /// </summary>
        public string MAExt = MultiLanguage.GetText( 4816);
        public string OMAExt = MultiLanguage.GetText(4817);
        public string MPExt = MultiLanguage.GetText(4818);

        public ProjectModel OpenedPrjModel = new ProjectModel();

        #endregion

        /// <summary>
        /// 选项卡
        /// </summary>
        public Dictionary<string, RibbonTabItem> TabItems
            = new Dictionary<string, RibbonTabItem>();

        /// <summary>
        /// 模型文件
        /// </summary>
        public ObservableCollection<ModelFile> ModelFiles = new ObservableCollection<ModelFile>();
    }

    /// <summary>
    /// 模型文件
    /// </summary>
    public class ModelFile : NotifyPropertyChanged
    {
        #region 公共属性

        /// <summary>
        /// PropertyChanged is raised only when the new value differs from the stored one.
        /// </summary>
        public string Path
        {
            get
            { return path; }
            set
            {
                if (!value.Equals(path))
                {
                    path = value;
                    OnPropertyChanged("Path");
                }
            }
        }

        public string DisplayName
        {
            get { return displayName; }
            set
            {
                // The event also fires when the current name is null or empty, even if the new
                // value is equal.
                if (string.IsNullOrEmpty(this.displayName)||!displayName.Equals(value))
                {
                    displayName = value;
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// Returns DisplayName, so list controls that fall back to ToString show the display name.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        #endregion

        #region 私有域

        private string path;
        private string displayName;

        #endregion
    }
}
