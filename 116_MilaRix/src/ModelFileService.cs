/*
 * Supplies model file paths from the shared ModelService registry and builds WPF 3D viewer
 * controls for a given mesh file. LoadModelFiles returns every registered path, and
 * LoadCurrentModelFiles narrows them to entries whose Name matches the current model name.
 * CreateModelControl turns one path into a bordered 3D view. The project is not stored; it is
 * fetched through the constructor's delegate each time Project is read.
 */
using PelviFen;
using JalneTec.Wpf3D;
using JalneTec.Wpf3D.Controls;
using JalneTec.Wpf3D.Presentation;
using Algorithm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ObdeVio;
using DHModel3D;

namespace MilaRix
{
    public class ModelFileService
    {
        /// <summary>
        /// Delegate that yields the current project; it may be null, in which case Project returns
        /// null.
        /// </summary>
        Func<IProject> m_GetProject;
        public ModelFileService(Func<IProject> getProject)
        {
            m_GetProject = getProject;
        }
        /// <summary>
        /// 加载所有的模型文件
        /// </summary>
        public List<string> LoadModelFiles()
        {
            List<PelviFen.ModalModel> files = ModelService.ST.ModalModel.GetAllModel();
            if (files != null)
            {
                return files.Select(r => r.Path).ToList();
            }
            return new List<string>();
        }
        /// <summary>
        /// 加载当前模型对应的模型文件
        /// </summary>
        public List<string> LoadCurrentModelFiles()
        {
            List<PelviFen.ModalModel> files = ModelService.ST.ModalModel.GetAllModel();
            string currentModelName = ModelService.ST.ModalModel.GetCurrentModel();
            if (files != null)
            {
                // Exact, case-sensitive match on Name; when nothing matches, an empty list is
                // returned rather than null.
                files = files.Where(F => F.Name == currentModelName).ToList();
                return files.Select(r => r.Path).ToList();
            }
            return new List<string>();
        }
        public Border CreateModelControl(string fileName)
        {
            ViewEventsBinder sub = new ViewEventsBinder();
            MeshObserverView observerView = new MeshObserverView();
            observerView.Hide3DLabel();
            // The controller is taken from the binder only after the binder is attached to this
            // view, and the mesh is then loaded through that controller.
            sub.SetBinder(observerView, observerView.ViewBinder);
            Mesh3DControllerObserver mesh = sub.GetMesh3DController();
            mesh.LoadMesh(fileName);
            // Only the right edge gets a 1-pixel black line, and SnapsToDevicePixels keeps that
            // line sharp.
            Border border = new Border
            {
                BorderThickness = new Thickness(0, 0, 1, 0),
                SnapsToDevicePixels = true,
                BorderBrush = Brushes.Black,
                Child = observerView
            };
            return border;
        }
        public IProject Project
        {
            get
            {
                // The delegate is called on every read, so the result always follows whatever
                // project it currently returns.
                if (m_GetProject != null)
                {
                    return m_GetProject();
                }
                return null;
            }
        }
    }
}
