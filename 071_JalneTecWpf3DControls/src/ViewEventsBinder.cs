/*
 * Connects a WPF 3D editing view to a mesh controller and a viewport input manager, and passes
 * events between them. SetBinder builds a Mesh3DControllerObserver and a Viewport3DEventManager
 * over the binder's viewports, wraps the manager in an EventManagerCaller, subscribes to all
 * three, and makes the controller the DataContext of the hosting control. Viewport hits go through
 * the handlers to controller calls, keyed by the mesh Id and vertex indices. Controller state
 * changes go back to the caller's detector modes or to the view binder. File requests and
 * completions are re-raised as this class's own public events. Every member except the events, the
 * IsFreezable property and the SetBinder overloads reads a field that SetBinder assigns, so
 * SetBinder must run first.
 */
using System;
using JalneTec.Wpf3D.Core;
using JalneTec.Wpf3D.Presentation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace JalneTec.Wpf3D.Controls
{
    /// <summary>
    /// Relays between the view binder, the mesh controller and the viewport manager. It holds one
    /// controller, manager and caller at a time, all assigned by SetBinder.
    /// </summary>
    public class ViewEventsBinder
    {
        #region Events
        /// <summary>
        /// Re-raised from the controller with the same controller and queue arguments, so a
        /// subscriber can refill or inspect the queue without holding its own reference to the
        /// controller.
        /// </summary>
        public event Action<Mesh3DControllerObserver, AnimationQueue<AnimationData>> DataQueueEmptyed;
        /// <summary>
        /// Request events that return a file name to the controller. With several subscribers, the
        /// multicast Func returns only the last handler's result. With none, the forwarding handler
        /// returns null to the controller.
        /// </summary>
        public event Func<string> NewFile;
        public event Func<string> LoadFile;
        public event Func<string> SaveFile;
        public event Func<string> SaveAsFile;
        public event Func<string> ImportFile;
        public event Func<string> DeleteFile;
        
        /// <summary>
        /// Completion events that carry the file name back out. Only SaveFileFinished also changes
        /// controller state, by clearing IsControllerChanged.
        /// </summary>
        public event Action<string> NewFileFinished;
        public event Action<string> LoadFileFinished;
        public event Action<string> ImportFileFinished;
        public event Action<string> SaveFileFinished;
        public event Action<string> SaveAsFileFinished;
        public event Action<string> DeleteFileFinished;
        #endregion

        /// <summary>
        /// Source of the viewports, view-layout notifications and tooltip display. It is read by
        /// the view and tooltip handlers.
        /// </summary>
        ObserverViewBinder viewBinder;
        /// <summary>
        /// Wraps viewport3DManager. The editing-type, zoom, snapshot and animation handlers switch
        /// its detector modes on and off.
        /// </summary>
        EventManagerCaller managerCaller;
        /// <summary>
        /// Receives every forwarded viewport hit. It is null until SetBinder runs, which is why the
        /// viewport handlers check it.
        /// </summary>
        Mesh3DControllerObserver mesh3DController;
        /// <summary>
        /// Raises the hover, select, join and rectangle-select events that the viewportManager_
        /// handlers turn into controller calls.
        /// </summary>
        Viewport3DEventManager viewport3DManager;

        /// <summary>
        /// Each call adds another set of handlers to vb and replaces the controller, manager and
        /// caller fields with new instances. Handlers added to an earlier vb or controller are
        /// never removed here.
        /// </summary>
        public void SetBinder(ContentControl control, ObserverViewBinder vb)
        {
            viewBinder = vb;
            // The view-binder handlers push colour-axis limits and view-layout flags into the
            // controller, which must exist before any of them fires.
            viewBinder.MaxMinUpdated += new Action<double, double>(viewBinder_MaxMinUpdated);
            viewBinder.ViewToFour += new Action(viewBinder_ViewFour);
            viewBinder.ViewToFront += new Action(viewBinder_ViewFront);
            viewBinder.ViewToTop += new Action(viewBinder_ViewTop);
            viewBinder.ViewToRight += new Action(viewBinder_ViewRight);
            viewBinder.ViewToPerspective += new Action(viewBinder_ViewPerspective);

            // Both the controller and the manager are built over the same viewport collection, so
            // hits reported by the manager refer to the meshes the controller edits.
            mesh3DController = new Mesh3DControllerObserver(viewBinder.Viewports);
            mesh3DController.ViewTypeChanged += new ViewTypeChangedHandler(mesh3DController_ViewTypeChanged);
            mesh3DController.EditingTypeChanged += new EditingTypeChangedHandler(mesh3DController_EditingTypeChanged);
            mesh3DController.SnapshotVertexChanged += new Action<bool>(mesh3DController_SnapshotVertexChanged);
            mesh3DController.ZoomingRect += new Action<bool>(mesh3DController_ZoomingRect);
            // The animation-queue, file-request and completion events are forwarded one-to-one to
            // this class's public events of the same names.
            mesh3DController.DataQueueEmptyed += new Action<Mesh3DControllerObserver, AnimationQueue<AnimationData>>(mesh3DController_DataQueueEmptyed);
            // The controller asks for a file name through these Func events. The answer comes from
            // whoever subscribed to this class's matching event, or is null if nobody did.
            mesh3DController.NewFile += new Func<string>(mesh3DController_NewFile);
            mesh3DController.LoadFile += new Func<string>(mesh3DController_LoadFile);
            mesh3DController.SaveFile += new Func<string>(mesh3DController_SaveFile);
            mesh3DController.SaveAsFile += new Func<string>(mesh3DController_SaveAsFile);
            mesh3DController.ImportFile += new Func<string>(mesh3DController_ImportFile);
            mesh3DController.DeleteFile += new Func<string>(mesh3DController_DeleteFile);
            // The Finished events are forwarded as they arrive. Only SaveFileFinished adds a side
            // effect.
            mesh3DController.NewFileFinished += new Action<string>(mesh3DController_NewFileFinished);
            mesh3DController.LoadFileFinished += new Action<string>(mesh3DController_LoadFileFinished);
            mesh3DController.SaveFileFinished += new Action<string>(mesh3DController_SaveFileFinished);
            mesh3DController.SaveAsFileFinished += new Action<string>(mesh3DController_SaveAsFileFinished);
            mesh3DController.ImportFileFinished += new Action<string>(mesh3DController_ImportFileFinished);
            mesh3DController.DeleteFileFinished += new Action<string>(mesh3DController_DeleteFileFinished);
            // Binding uses the controller as the control's DataContext, so the control's bindings
            // read the controller's properties.
            control.DataContext = mesh3DController;

            // The caller wraps this manager, so detector-mode changes made through managerCaller
            // govern which manager events the handlers below receive.
            viewport3DManager = new Viewport3DEventManager(viewBinder.Viewports);
            // Tooltip requests from the caller are passed on to the view binder.
            managerCaller = new EventManagerCaller(viewport3DManager);
            managerCaller.ShowToolTip += new Action<Point, string>(managerCaller_ShowToolTip);
            managerCaller.HideToolTip += new Action(managerCaller_HideToolTip);
            // Each handler below first checks IsFreezable; the three snapshot handlers skip that
            // check.
            viewport3DManager.MeshSelected += new ViewportEventHandler(viewportManager_MeshSelected);
            viewport3DManager.PreviewMeshTranslated += new TranslationEventHandler(viewportManager_PreviewMeshTranslated);
            viewport3DManager.MeshTranslated += new TranslationEventHandler(viewportManager_MeshTranslated);
            viewport3DManager.PrepareRectSelect += new Action<ObserverViewport3D>(viewportManager_PrepareRectSelect);
            viewport3DManager.VertexHovered += new ViewportEventHandler(viewportManager_VertexHovered);
            viewport3DManager.MeshVertexHovered += new ViewportEventHandler(viewportManager_MeshVertexHovered);
            viewport3DManager.MeshVertexHoveredCancelled += new Action(viewportManager_MeshVertexHoveredCancelled);
            viewport3DManager.MeshLineHoveredCancelled += new Action(viewportManager_MeshLineHoveredCancelled);
            viewport3DManager.MeshFaceHoveredCancelled += new Action(viewportManager_MeshFaceHoveredCancelled);
            viewport3DManager.VertexSelected += new ViewportEventHandler(viewportManager_VertexSelected);
            viewport3DManager.JoinLineVertexSelected += new JoinVertexEventHandler(viewportManager_JoinLineVertexSelected);
            viewport3DManager.HoveredJoinLineVertexSelected += new JoinVertexEventHandler(viewportManager_HoveredJoinLineVertexSelected);
            viewport3DManager.UpdateJoinLine += new JoinVertexEventHandler(viewportManager_UpdateJoinLine);
            viewport3DManager.CancelJoinLine += new JoinVertexEventHandler(viewportManager_CancelJoinLine);
            viewport3DManager.LineHovered += new ViewportEventHandler(viewportManager_LineHovered);
            viewport3DManager.LineSelected += new ViewportEventHandler(viewportManager_LineSelected);
            viewport3DManager.HoveredLineSelected += new ViewportEventHandler(viewportManager_HoveredLineSelected);
            viewport3DManager.SelectLinesByRect += new RectSelectEventHandler(viewportManager_SelectLinesByRect);
            viewport3DManager.FaceHovered += new ViewportEventHandler(viewportManager_FaceHovered);
            viewport3DManager.FaceSelected += new ViewportEventHandler(viewportManager_FaceSelected);
            viewport3DManager.HoveredFaceSelected += new ViewportEventHandler(viewportManager_HoveredFaceSelected);
            viewport3DManager.SelectedFaceCanceled += new ViewportEventHandler(viewportManager_SelectedFaceCanceled);
            viewport3DManager.SelectedLineCanceled += new ViewportEventHandler(viewportManager_SelectedLineCanceled);
            viewport3DManager.HoveredVertexSelected += new ViewportEventHandler(viewportManager_HoveredVertexSelected);
            viewport3DManager.SnapshotVertexSelected += new ViewportEventHandler(viewportManager_SnapshotVertexSelected);
            viewport3DManager.SnapshotHoveredVertexSelected += new ViewportEventHandler(viewportManager_SnapshotHoveredVertexSelected);
            viewport3DManager.SnapshotSelectedVertexSelected += new ViewportEventHandler(viewportManager_SnapsshotSelectedVertexSelected);
            viewport3DManager.SelectedVertexCanceled += new ViewportEventHandler(viewportManager_SelectedVertexCanceled);
            viewport3DManager.SelectVertexesByRect += new RectSelectEventHandler(viewportManager_SelectVertexesByRect);
            viewport3DManager.JoinFaceVertexSelected += new JoinVertexEventHandler(viewportManager_JoinFaceVertexSelected);
            viewport3DManager.CancelSelectedFaces += new Action(viewportManager_CancelSelectedFaces);
            viewport3DManager.CancelSelectedLines += new Action(viewportManager_CancelSelectedLines);
            viewport3DManager.CancelSelectedVertexes += new Action(viewportManager_CancelSelectedVertexes);
            viewport3DManager.HoveredJoinFaceVertexSelected += new JoinVertexEventHandler(viewportManager_HoveredJoinFaceVertexSelected);
            viewport3DManager.UpdateJoinFace += new JoinVertexEventHandler(viewportManager_UpdateJoinFace);
            viewport3DManager.CancelJoinFace += new JoinVertexEventHandler(viewportManager_CancelJoinFace);
            viewport3DManager.SelectFacesByRect += new RectSelectEventHandler(viewportManager_SelectFacesByRect);

            // Runs only after every subscription above is in place, so any event it raises during
            // initialization already reaches these handlers.
            mesh3DController.Initialization();
        }

        /// <summary>
        /// Read-only mode runs the full setup, then stops editing-mode changes from switching
        /// detectors and keeps only tooltip detection active.
        /// </summary>
        public void SetBinder(ContentControl control, ObserverViewBinder vb, bool isReadonly)
        {
            SetBinder(control, vb);
            if (isReadonly)
            {
                // Removing a newly created delegate works because delegates compare equal by
                // target and method. It detaches the handler attached in SetBinder, after
                // Initialization has already run with it attached.
                mesh3DController.EditingTypeChanged -= new EditingTypeChangedHandler(mesh3DController_EditingTypeChanged);
                // Subscribed only on the read-only path, so animation start and stop change
                // tooltip detection only here.
                mesh3DController.AnimationStateChanged += new Action<bool>(mesh3DController_AnimationStateChanged);

                // Turns detection off, then resets tooltip detection by turning it off and on
                // again. This is the same off-then-on order the animation handler uses when an
                // animation stops.
                managerCaller.UnDetector();
                managerCaller.UnDetectorToolTip();
                managerCaller.DetectorToolTip();
            }
        }

        /// <summary>
        /// Null until SetBinder has run.
        /// </summary>
        public EventManagerCaller ManagerCaller
        {
            get { return managerCaller; }
        }

        /// <summary>
        /// These five handlers set the matching view flag on the controller, which is the reverse
        /// of the ViewTypeChanged handler that drives the view binder from the controller.
        /// </summary>
        void viewBinder_ViewPerspective()
        {
            mesh3DController.InPerspectiveView = true;

        }
        void viewBinder_ViewRight()
        {
            mesh3DController.InRightView = true;
        }
        void viewBinder_ViewTop()
        {
            mesh3DController.InTopView = true;
        }
        void viewBinder_ViewFront()
        {
            mesh3DController.InFrontView = true;
        }
        void viewBinder_ViewFour()
        {
            mesh3DController.InFourView = true;

        }

        /// <summary>
        /// Returns null before SetBinder.
        /// </summary>
        public Mesh3DControllerObserver GetMesh3DController()
        {
            return mesh3DController;            
        }
        /// <summary>
        /// Throws a NullReferenceException before SetBinder, because the controller is read without
        /// a null check.
        /// </summary>
        public bool IsControllerChanged() { return mesh3DController.IsControllerChanged; }



        /// <summary>
        /// Gates nearly every viewport handler. While the controller reports true, those handlers
        /// return at once, and the join handlers return false.
        /// </summary>
        public bool IsFreezable
        {
            get
            {
                // With no controller yet, this reports false rather than throwing, so the handlers
                // can reach their own null checks.
                if (mesh3DController != null)
                {
                    return mesh3DController.IsFreezable;
                }
                return false;
            }
        }


        /// <summary>
        /// Passes fileName unchanged to the controller and needs SetBinder to have run. SaveMesh
        /// below has the same precondition.
        /// </summary>
        public void LoadMesh(string fileName)
        {
            mesh3DController.LoadMesh(fileName);
        }
        public void SaveMesh(string fileName)
        {
            mesh3DController.SaveMesh(fileName);
        }

        #region View 3D Controller Event Handlere

        /// <summary>
        /// Stores the binder's range as the controller's colour-axis limits, maximum first and
        /// minimum second. For example, max 10 and min -2 set ColorAxisMax 10 and ColorAxisMin -2.
        /// </summary>
        void viewBinder_MaxMinUpdated(double max, double min)
        {
            mesh3DController.ColorAxisMax = max;
            mesh3DController.ColorAxisMin = min;
        }

      

        /// <summary>
        /// Forwards the controller's queue-empty notice only when this class's event has
        /// subscribers.
        /// </summary>
        void mesh3DController_DataQueueEmptyed(Mesh3DControllerObserver meshController, AnimationQueue<AnimationData> obj)
        {
            if (DataQueueEmptyed != null)
            {
                DataQueueEmptyed(meshController, obj);
            }
        }

        /// <summary>
        /// The six request handlers share one shape. If a subscriber exists, its returned string
        /// goes back to the controller; otherwise null does.
        /// </summary>
        string mesh3DController_NewFile()
        {
            if(NewFile!=null)
            {
               // With two subscribers returning "a" and then "b", the controller receives "b".
               return NewFile();
            }
            // Null tells the controller that no name was supplied.
            return null;
        }

        string mesh3DController_LoadFile()
        {
            if(LoadFile!=null)
            {
                return LoadFile();
            }
            return null;
        }

        string mesh3DController_SaveFile()
        {
            if (SaveFile != null)
            {
                return SaveFile();
            }
            return null;
        }
        string mesh3DController_SaveAsFile()
        {
            if (SaveAsFile != null)
            {
                return SaveAsFile();
            }
            return null;
        }
        string mesh3DController_DeleteFile()
        {
            if (DeleteFile != null)
            {
                return DeleteFile();
            }
            return null;
        }


        string mesh3DController_ImportFile()
        {
            if (ImportFile != null)
            {
                return ImportFile();
            }
            return null;
        }
        void mesh3DController_NewFileFinished(string filename)
        {
            if (NewFileFinished != null)
            {
                NewFileFinished(filename);
            }
        }


        void mesh3DController_LoadFileFinished(string filename)
        {
            if (LoadFileFinished != null)
            {
                LoadFileFinished(filename);
            }
        }

       
        /// <summary>
        /// Clears the controller's change flag after notifying subscribers. With no
        /// SaveFileFinished subscriber, the flag stays set.
        /// </summary>
        void mesh3DController_SaveFileFinished(string filename)
        {

            if (SaveFileFinished != null)
            {
                SaveFileFinished(filename);
                // Runs after the subscribers return, so a subscriber that reads
                // IsControllerChanged still sees true.
                mesh3DController.IsControllerChanged = false;

            }
        }

        /// <summary>
        /// Unlike SaveFileFinished, this handler leaves IsControllerChanged as it is.
        /// </summary>
        void mesh3DController_SaveAsFileFinished(string filename)
        {
            if (SaveAsFileFinished != null)
            {
                SaveAsFileFinished(filename);
            }
        }
        void mesh3DController_ImportFileFinished(string filename)
        {
            if (ImportFileFinished != null)
            {
                ImportFileFinished(filename);
            }
        }

        void mesh3DController_DeleteFileFinished(string filename)
        {
            if (DeleteFileFinished != null)
            {
                DeleteFileFinished(filename);
            }
        }
        

        /// <summary>
        /// Maps the controller's view type to the binder's layout call. A value with no case does
        /// nothing.
        /// </summary>
        void mesh3DController_ViewTypeChanged(ViewType viewType)
        {
            switch (viewType)
            {
                case ViewType.Four:
                    viewBinder.InFourView();
                    break;
                case ViewType.Top:
                    viewBinder.InTopView();
                    break;
                case ViewType.Perspective:
                    viewBinder.InPerspectiveView();
                    break;
                case ViewType.Front:
                    viewBinder.InFrontView();
                    break;
                case ViewType.Right:
                    viewBinder.InRightView();
                    break;
            }
        }

        #endregion

        #region Viewport3d Manager Event Handler

        /// <summary>
        /// The selection handlers share one pattern. They return early when frozen, need a
        /// controller, and need the sender to be a MeshObserverVisual3D and the args to be
        /// RayGeometryEventArgs; otherwise the event is dropped without a call.
        /// </summary>
        void viewportManager_SelectedVertexCanceled(object sender, ViewportEventArgs e)
        {
            // The freeze check comes before the controller check, and IsFreezable already yields
            // false when the controller is null.
            if(IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                // The mesh's Id identifies the hit mesh to the controller, with the three vertex
                // indices taken from the ray-hit args.
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null)
                {
                    // Base ViewportEventArgs carry no vertex indices, so only ray-hit args can be
                    // forwarded.
                    RayGeometryEventArgs args = e as RayGeometryEventArgs;
                    if (args != null)
                    {
                        mesh3DController.SelectedVertexCanceled(mesh.Id, args.VertexIndex1, args.VertexIndex2, args.VertexIndex3,args.IsMultiSelected);
                    }
                }
            }
        }

        /// <summary>
        /// Rectangle selection passes the viewport and its SelectRect straight through. Null args
        /// are ignored.
        /// </summary>
        void viewportManager_SelectVertexesByRect(Viewport3D vp, RectGeometryEventArgs e)
        {
            if (IsFreezable)
            {
                return ;
            }
            // The viewport is not null-checked here, unlike PrepareRectSelect.
            if (mesh3DController != null && e != null)
            {
                mesh3DController.SelectVertexesByRect(vp, e.SelectRect);
            }
        }

        /// <summary>
        /// Forwards a click selection together with the multi-select flag, so the controller can
        /// decide whether to add to the current selection or replace it.
        /// </summary>
        void viewportManager_VertexSelected(object sender, ViewportEventArgs e)
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null)
                {
                    RayGeometryEventArgs args = e as RayGeometryEventArgs;
                    if (args != null)
                    {
                        mesh3DController.OneVertexSelected(mesh.Id, args.VertexIndex1, args.VertexIndex2, args.VertexIndex3, args.IsMultiSelected);
                    }
                }
            }
        }

        /// <summary>
        /// Same as VertexSelected, but for a vertex that was already hovered.
        /// </summary>
        void viewportManager_HoveredVertexSelected(object sender, ViewportEventArgs e)
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null)
                {
                    RayGeometryEventArgs args = e as RayGeometryEventArgs;
                    if (args != null)
                    {
                        mesh3DController.OneHoveredVertexSelected(mesh.Id, args.VertexIndex1, args.VertexIndex2, args.VertexIndex3, args.IsMultiSelected);
                    }
                }
            }
        }

        /// <summary>
        /// The line handlers mirror the vertex ones, with the same three vertex indices and
        /// multi-select flag.
        /// </summary>
        void viewportManager_SelectedLineCanceled(object sender, ViewportEventArgs e)
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null)
                {
                    RayGeometryEventArgs args = e as RayGeometryEventArgs;
                    if (args != null)
                    {
                        mesh3DController.SelectedLineCanceled(mesh.Id, args.VertexIndex1, args.VertexIndex2, args.VertexIndex3, args.IsMultiSelected);
                    }
                }
            }
        }

        void viewportManager_LineSelected(object sender, ViewportEventArgs e)
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null)
                {
                    RayGeometryEventArgs args = e as RayGeometryEventArgs;
                    if (args != null)
                    {
                        mesh3DController.OneLineSelected(mesh.Id, args.VertexIndex1, args.VertexIndex2, args.VertexIndex3, args.IsMultiSelected);
                    }
                }
            }
        }

        void viewportManager_HoveredLineSelected(object sender, ViewportEventArgs e)
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null)
                {
                    RayGeometryEventArgs args = e as RayGeometryEventArgs;
                    if (args != null)
                    {
                        mesh3DController.OneHoveredLineSelected(mesh.Id, args.VertexIndex1, args.VertexIndex2, args.VertexIndex3, args.IsMultiSelected);
                    }
                }
            }
        }


        /// <summary>
        /// Hover calls carry no multi-select flag.
        /// </summary>
        void viewportManager_LineHovered(object sender, ViewportEventArgs e)
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null)
                {
                    RayGeometryEventArgs args = e as RayGeometryEventArgs;
                    if (args != null)
                    {
                        // Nothing is written back to the args here, unlike VertexHovered.
                        mesh3DController.LineHovered(mesh.Id, args.VertexIndex1, args.VertexIndex2, args.VertexIndex3);
                    }
                }
            }
        }

        /// <summary>
        /// Join handlers return the controller's bool to the manager. Being frozen, a wrong sender
        /// type or null args all yield false.
        /// </summary>
        bool viewportManager_JoinLineVertexSelected(object sender, JoinVertexEventArgs e)
        {
            if (IsFreezable)
            {
                return false;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null && e != null)
                {
                    return mesh3DController.JoinLineVertexSelected(mesh.Id, e.VertexIndex1, e.VertexIndex2, e.VertexIndex3);
                }
            }
            // Reached when there is no controller or when the sender and args checks fail.
            return false;
        }

        bool viewportManager_HoveredJoinLineVertexSelected(object sender, JoinVertexEventArgs e)
        {
            if (IsFreezable)
            {
                return false;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null && e != null)
                {
                    return mesh3DController.HoveredJoinLineVertexSelected(mesh.Id, e.VertexIndex1, e.VertexIndex2, e.VertexIndex3);
                }
            }
            return false;
        }

        /// <summary>
        /// Only the args' Position is used, so the sender need not be a mesh while a join line is
        /// being dragged.
        /// </summary>
        bool viewportManager_UpdateJoinLine(object sender, JoinVertexEventArgs e)
        {
            if (IsFreezable)
            {
                return false;
            }
            if (mesh3DController != null && e != null)
            {
                return mesh3DController.UpdateJoinLine(e.Position);
            }
            return false;
        }

        /// <summary>
        /// Neither the sender nor the args are examined. The cancel depends only on the freeze
        /// state and the controller.
        /// </summary>
        bool viewportManager_CancelJoinLine(object sender, JoinVertexEventArgs e)
        {
            if (IsFreezable)
            {
                return false;
            }
            if (mesh3DController != null)
            {
                return mesh3DController.CancelJoinLine();
            }
            return false;
        }

        void viewportManager_SelectLinesByRect(Viewport3D vp, RectGeometryEventArgs e)
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null && e != null)
            {
                mesh3DController.SelectLinesByRect(vp, e.SelectRect);
            }
        }

        /// <summary>
        /// The controller's result is stored in args.ReturnValue, so the code that raised the event
        /// can read it from the same args object after the handlers return.
        /// </summary>
        void viewportManager_VertexHovered(object sender, ViewportEventArgs e)
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null)
                {
                    RayGeometryEventArgs args = e as RayGeometryEventArgs;
                    if (args != null)
                    {
                        object returnValue = mesh3DController.VertexHovered(mesh.Id, args.VertexIndex1, args.VertexIndex2, args.VertexIndex3);
                        // Stored even when it is null, which replaces any earlier value on these
                        // args.
                        args.ReturnValue = returnValue;
                    }
                }
            }
        }

        /// <summary>
        /// Also passes the args' Tag as a string. A Tag that is not a string arrives as null.
        /// </summary>
        void viewportManager_MeshVertexHovered(object sender, ViewportEventArgs e)
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null)
                {
                    RayGeometryEventArgs args = e as RayGeometryEventArgs;
                    if (args != null)
                    {
                        // As with VertexHovered, the result goes back through the shared args
                        // object.
                        object returnValue = mesh3DController.MeshVertexHovered(mesh.Id, args.VertexIndex1, args.VertexIndex2, args.VertexIndex3, args.Tag as string);
                        args.ReturnValue = returnValue;
                    }
                }
            }
        }

        /// <summary>
        /// The three hover-cancel handlers take no arguments and only need the controller and a
        /// non-frozen state.
        /// </summary>
        void viewportManager_MeshVertexHoveredCancelled()
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                mesh3DController.MeshVertexHoveredCancelled();
            }
        }

        void viewportManager_MeshLineHoveredCancelled()
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                mesh3DController.MeshLineHoveredCancelled();
            }
        }

        void viewportManager_MeshFaceHoveredCancelled()
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                mesh3DController.MeshFaceHoveredCancelled();
            }
        }

        void viewportManager_MeshTranslated(object sender, TranslationEventArgs e)
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
            }

        }

        void viewportManager_PreviewMeshTranslated(object sender, TranslationEventArgs e)
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
            }
        }

        /// <summary>
        /// Mesh selection uses only the mesh Id and ignores the args' type.
        /// </summary>
        void viewportManager_MeshSelected(object sender, ViewportEventArgs e)
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null)
                {
                    mesh3DController.MeshSelected(mesh.Id);
                }
            }
        }


        /// <summary>
        /// The face handlers mirror the line and vertex handlers, with the same casts and freeze
        /// gate.
        /// </summary>
        void viewportManager_FaceHovered(object sender, ViewportEventArgs e)
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null)
                {
                    RayGeometryEventArgs args = e as RayGeometryEventArgs;
                    if (args != null)
                    {
                        mesh3DController.FaceHovered(mesh.Id, args.VertexIndex1, args.VertexIndex2, args.VertexIndex3);
                    }
                }
            }
        }

        void viewportManager_HoveredFaceSelected(object sender, ViewportEventArgs e)
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null)
                {
                    RayGeometryEventArgs args = e as RayGeometryEventArgs;
                    if (args != null)
                    {
                        mesh3DController.OneHoveredFaceSelected(mesh.Id, args.VertexIndex1, args.VertexIndex2, args.VertexIndex3, args.IsMultiSelected);
                    }
                }
            }
        }

        void viewportManager_FaceSelected(object sender, ViewportEventArgs e)
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null)
                {
                    RayGeometryEventArgs args = e as RayGeometryEventArgs;
                    if (args != null)
                    {
                        mesh3DController.OneFaceSelected(mesh.Id, args.VertexIndex1, args.VertexIndex2, args.VertexIndex3, args.IsMultiSelected);
                    }
                }
            }
        }

        void viewportManager_SelectedFaceCanceled(object sender, ViewportEventArgs e)
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null)
                {
                    RayGeometryEventArgs args = e as RayGeometryEventArgs;
                    if (args != null)
                    {
                        mesh3DController.SelectedFaceCanceled(mesh.Id, args.VertexIndex1, args.VertexIndex2, args.VertexIndex3, args.IsMultiSelected);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the controller's answer so the manager can tell whether the face-join vertex was
        /// accepted. It returns false when the checks fail.
        /// </summary>
        bool viewportManager_JoinFaceVertexSelected(object sender, JoinVertexEventArgs e)
        {
            if (IsFreezable)
            {
                return false;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null && e != null)
                {
                    return mesh3DController.JoinFaceVertexSelected(mesh.Id, e.VertexIndex1, e.VertexIndex2, e.VertexIndex3);
                }
            }
            return false;
        }

        /// <summary>
        /// The three bulk-cancel handlers clear every selected face, line or vertex through the
        /// controller. They take no per-mesh data.
        /// </summary>
        void viewportManager_CancelSelectedFaces()
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                mesh3DController.CancelSelectedFaces();
            }
        }

        void viewportManager_CancelSelectedLines()
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                mesh3DController.CancelSelectedLines();
            }
        }

        void viewportManager_CancelSelectedVertexes()
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null)
            {
                mesh3DController.CancelSelectedVertexes();
            }
        }

        /// <summary>
        /// Same contract as JoinFaceVertexSelected, for a vertex reached by hovering.
        /// </summary>
        bool viewportManager_HoveredJoinFaceVertexSelected(object sender, JoinVertexEventArgs e)
        {
            if (IsFreezable)
            {
                return false;
            }
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null && e != null)
                {
                    return mesh3DController.HoveredJoinFaceVertexSelected(mesh.Id, e.VertexIndex1, e.VertexIndex2, e.VertexIndex3);
                }
            }
            return false;
        }

        /// <summary>
        /// Like UpdateJoinLine, it depends only on the args' Position.
        /// </summary>
        bool viewportManager_UpdateJoinFace(object sender, JoinVertexEventArgs e)
        {
            if (IsFreezable)
            {
                return false;
            }
            if (mesh3DController != null && e != null)
            {
                return mesh3DController.UpdateJoinFace(e.Position);
            }
            return false;
        }

        bool viewportManager_CancelJoinFace(object sender, JoinVertexEventArgs e)
        {
            if (IsFreezable)
            {
                return false;
            }
            if (mesh3DController != null)
            {
                return mesh3DController.CancelJoinFace();
            }
            return false;
        }

        /// <summary>
        /// Passes the viewport and rectangle to the controller for face selection. Null args are
        /// ignored.
        /// </summary>
        void viewportManager_SelectFacesByRect(Viewport3D vp, RectGeometryEventArgs e)
        {
            if (IsFreezable)
            {
                return ;
            }
            if (mesh3DController != null && e != null)
            {
                mesh3DController.SelectFacesByRect(vp, e.SelectRect);
            }
        }


        /// <summary>
        /// The snapshot handlers have no IsFreezable check, so they forward hits even while the
        /// controller reports frozen.
        /// </summary>
        void viewportManager_SnapshotVertexSelected(object sender, ViewportEventArgs e)
        {
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null)
                {
                    RayGeometryEventArgs args = e as RayGeometryEventArgs;
                    if (args != null)
                    {
                        mesh3DController.SnapshotVertexSelected(mesh.Id, args.VertexIndex1, args.VertexIndex2, args.VertexIndex3);
                    }
                }
            }
        }
        /// <summary>
        /// The same unconditional forwarding as SnapshotVertexSelected, for a hovered vertex.
        /// </summary>
        void viewportManager_SnapshotHoveredVertexSelected(object sender, ViewportEventArgs e)
        {
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null)
                {
                    RayGeometryEventArgs args = e as RayGeometryEventArgs;
                    if (args != null)
                    {
                        mesh3DController.SnapshotHoveredVertexSelected(mesh.Id, args.VertexIndex1, args.VertexIndex2, args.VertexIndex3);
                    }
                }
            }
        }
        /// <summary>
        /// The handler name and the controller method share the same spelling, so a rename must
        /// change both the subscription and the call.
        /// </summary>
        void viewportManager_SnapsshotSelectedVertexSelected(object sender, ViewportEventArgs e)
        {
            if (mesh3DController != null)
            {
                MeshObserverVisual3D mesh = sender as MeshObserverVisual3D;
                if (mesh != null)
                {
                    RayGeometryEventArgs args = e as RayGeometryEventArgs;
                    if (args != null)
                    {
                        mesh3DController.SnapsshotSelectedVertexSelected(mesh.Id, args.VertexIndex1, args.VertexIndex2, args.VertexIndex3);
                    }
                }
            }
        }

        /// <summary>
        /// Also requires a non-null viewport before the controller prepares rectangle selection.
        /// </summary>
        void viewportManager_PrepareRectSelect(ObserverViewport3D vp)
        {
            if (IsFreezable)
            {
                return;
            }
            if (mesh3DController != null && vp != null)
            {
                mesh3DController.PrepareRectSelect(vp);
            }
        }

        #endregion

        #region 3D Controller Event Handler

        /// <summary>
        /// Switches the caller's detector to the editing type the controller reports, so manager
        /// events match the current mode. Types without a case leave the detector unchanged. This
        /// handler is removed in read-only mode.
        /// </summary>
        void mesh3DController_EditingTypeChanged(EditingType type)
        {
            switch (type)
            { 
                case EditingType.Mesh:
                    managerCaller.DetectorMesh();
                    break;  
                case EditingType.Face:
                    managerCaller.DetectorFace();
                    break;
                case  EditingType.Line :
                    managerCaller.DetectorLine();
                    break;
                case EditingType.Vertex:
                    managerCaller.DetectorVertex();
                    break;
            }
        }

        /// <summary>
        /// Detection is off while rectangle zooming is active and back on when it ends. The caller
        /// decides which detector mode Detector restores.
        /// </summary>
        void mesh3DController_ZoomingRect(bool isZooming)
        {
            if (isZooming)
            {
                managerCaller.UnDetector();
            }
            else
            {
                managerCaller.Detector();
            }
        }

        /// <summary>
        /// True switches detection to snapshot-vertex mode; false switches back to general
        /// 3D-object detection.
        /// </summary>
        void mesh3DController_SnapshotVertexChanged(bool obj)
        {
            if(obj)
            {
                managerCaller.DetectorSnapshotVertex();
            }
            else
            {
                managerCaller.DetectorObject3D();
            }
           
        }

        /// <summary>
        /// Both tooltip handlers do nothing when no view binder has been set.
        /// </summary>
        void managerCaller_ShowToolTip(Point arg1, string arg2)
        {
            if(viewBinder!=null)
            {
                viewBinder.ShowToolTip(arg1, arg2);
            }
        }

        void managerCaller_HideToolTip()
        {
            if(viewBinder!=null)
            {
                viewBinder.HideToolTip();
            }
        }

        /// <summary>
        /// Only subscribed in read-only mode. Tooltip detection is re-armed when an animation
        /// stops.
        /// </summary>
        void mesh3DController_AnimationStateChanged(bool obj)
        {
            // False means the animation has stopped, so detection is switched off and back on, the
            // same order used by the read-only setup.
            if(!obj)
            {
                managerCaller.UnDetectorToolTip();
                managerCaller.DetectorToolTip();
            }
            else
            {
                // While the animation runs, tooltip detection stays off until a false state
                // arrives.
                managerCaller.UnDetectorToolTip();

            }
        }

        #endregion
    }
}
