// 程序自身缺失的程序集 DHwf3Dmdl(命名空间 DHModel3D)：网格编辑视图，按调用方(114 ModelEditView、122 EditWindow)所用成员写出

using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using JalneTec.Wpf3D.Core;
using JalneTec.Wpf3D.Controls;
using JalneTec.Wpf3D.Domain;

namespace DHModel3D
{
    /// <summary>
    /// 三维模型编辑视图：上方为文件菜单(新建、打开、保存、另存、导入、删除、退出)与宿主放入的文件管理控件，
    /// 下方为透视、前、顶、右四个视口。视口交给 EventsBinder(编辑模式)，由它创建网格控制器并作为本视图的 DataContext；
    /// 菜单项绑定控制器的文件命令，控制器再经 EventsBinder 向宿主要文件名。
    /// 顶点插值公式自上次新建、载入、导入或保存以来被改动时 IsFormulaChanged 为 true
    /// </summary>
    public class MeshEditorView : UserControl
    {
        public static readonly DependencyProperty DisplayMenusProperty = DependencyProperty.Register("DisplayMenus", typeof(bool), typeof(MeshEditorView),
            new PropertyMetadata(true, (d, e) => ((MeshEditorView)d).menuBar.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public bool DisplayMenus { get { return (bool)GetValue(DisplayMenusProperty); } set { SetValue(DisplayMenusProperty, value); } }

        /// <summary>
        /// 菜单“退出”
        /// </summary>
        public event Action Exit;

        private readonly ObserverViewBinder viewBinder = new ObserverViewBinder();
        private readonly ViewEventsBinder eventsBinder = new ViewEventsBinder();
        private readonly Grid viewGrid = new Grid();
        private readonly DockPanel menuBar = new DockPanel();
        private readonly ContentControl fileManagerHost = new ContentControl { VerticalAlignment = VerticalAlignment.Center };
        private bool isFormulaChanged;

        public MeshEditorView()
        {
            viewGrid.RowDefinitions.Add(new RowDefinition());
            viewGrid.RowDefinitions.Add(new RowDefinition());
            viewGrid.ColumnDefinitions.Add(new ColumnDefinition());
            viewGrid.ColumnDefinitions.Add(new ColumnDefinition());
            AddViewport(ViewType.Perspective, 0, 0);
            AddViewport(ViewType.Front, 0, 1);
            AddViewport(ViewType.Top, 1, 0);
            AddViewport(ViewType.Right, 1, 1);

            Menu menu = new Menu();
            MenuItem file = new MenuItem { Header = "File" };
            file.Items.Add(CommandItem("New", "NewFileCommand"));
            file.Items.Add(CommandItem("Open", "LoadFileCommand"));
            file.Items.Add(CommandItem("Save", "SaveFileCommand"));
            file.Items.Add(CommandItem("Save As", "SaveAsFileCommand"));
            file.Items.Add(CommandItem("Import", "ImportFileCommand"));
            file.Items.Add(CommandItem("Delete", "DeleteFileCommand"));
            file.Items.Add(new Separator());
            MenuItem exit = new MenuItem { Header = "Exit" };
            exit.Click += (s, e) => { if (Exit != null) Exit(); };
            file.Items.Add(exit);
            menu.Items.Add(file);
            MenuItem view = new MenuItem { Header = "View" };
            view.Items.Add(CommandItem("Zoom Extents", "ZoomExtentsCommand"));
            view.Items.Add(CommandItem("Reset Camera", "ResetCameraCommand"));
            view.Items.Add(CommandItem("Clear", "ClearMeshesCommand"));
            menu.Items.Add(view);
            DockPanel.SetDock(menu, Dock.Left);
            menuBar.Children.Add(menu);
            menuBar.Children.Add(fileManagerHost);

            DockPanel root = new DockPanel();
            DockPanel.SetDock(menuBar, Dock.Top);
            root.Children.Add(menuBar);
            root.Children.Add(viewGrid);
            Content = root;

            // 编辑模式：控制器在此创建并成为 DataContext，菜单命令由绑定取得
            eventsBinder.SetBinder(this, viewBinder);
            eventsBinder.GetMesh3DController().Meshes.CollectionChanged += Meshes_CollectionChanged;
            eventsBinder.NewFileFinished += f => ResetFormulaChanged(f);
            eventsBinder.LoadFileFinished += f => ResetFormulaChanged(f);
            eventsBinder.ImportFileFinished += f => ResetFormulaChanged(f);
            eventsBinder.SaveFileFinished += f => ResetFormulaChanged(f);
        }

        /// <summary>
        /// 文件操作、视图切换与鼠标拾取的绑定器；宿主从它接文件事件，并直接载入、保存网格
        /// </summary>
        public ViewEventsBinder EventsBinder
        {
            get { return eventsBinder; }
        }

        /// <summary>
        /// 网格顶点的插值公式自上次新建、载入、导入或保存以来是否被修改
        /// </summary>
        public bool IsFormulaChanged
        {
            get { return isFormulaChanged; }
        }

        /// <summary>
        /// 把宿主的文件管理控件(如模型文件列表)放到菜单右侧；null 时清空
        /// </summary>
        public void ChangedFileManagerControl(UIElement control)
        {
            fileManagerHost.Content = control;
        }

        private void ResetFormulaChanged(string fileName)
        {
            if (!string.IsNullOrWhiteSpace(fileName))
                isFormulaChanged = false;
        }

        /// <summary>
        /// 新加入的网格：其每个顶点的公式改动都记为修改
        /// </summary>
        private void Meshes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null)
                return;
            foreach (MeshElement mesh in e.NewItems)
            {
                if (mesh == null || mesh.MeshDomain == null || mesh.MeshDomain.Vertex == null)
                    continue;
                foreach (Vertex3D vertex in mesh.MeshDomain.Vertex.Vertexes)
                {
                    vertex.ExpressionChanged = () => isFormulaChanged = true;
                }
            }
        }

        private static MenuItem CommandItem(string header, string commandPath)
        {
            MenuItem item = new MenuItem { Header = header };
            item.SetBinding(MenuItem.CommandProperty, new Binding(commandPath));
            return item;
        }

        private void AddViewport(ViewType type, int row, int column)
        {
            TextBlock label;
            MeshObserverView.AddViewport(viewGrid, viewBinder, type, row, column, out label);
        }
    }
}
