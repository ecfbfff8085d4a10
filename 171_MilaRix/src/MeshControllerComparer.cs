/*
 * Keeps one shared set of 3D view settings (display toggles, view orientation, color axis range,
 * amplitude and animation state) and applies it to a list of Mesh3DControllerObserver instances so
 * they show the same state side by side. Each property setter acts only on a real change: it
 * stores the field, calls a protected virtual hook or a command, and then raises property-changed.
 * The hooks here are empty except BeginAnimation, so a subclass overrides them to forward each
 * change to the controllers. SynchControllers copies the whole current state onto every controller
 * whenever one is added. Each controller's ViewTypeChanged event feeds back into the view flags
 * here, so the flag that matches the controller's new view is the one left checked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using ObdeVio;
using JalneTec.Wpf3D.Core;
using JalneTec.Wpf3D.Presentation;
using FenbeVel;

namespace MilaRix
{
    public class MeshControllerComparer : NotifyPropertyChanged
    {
        /// <summary>
        /// Raised by BeginAnimation, which runs through BeginAnimationCommand, for example when
        /// IsAnimationing turns true.
        /// </summary>
        public event Action AnimationBegined;

        /// <summary>
        /// Controllers are kept in insertion order, and GetController indexes by that order;
        /// AddController keeps duplicates out.
        /// </summary>
        protected List<Mesh3DControllerObserver> controllers = new List<Mesh3DControllerObserver>();

        /// <summary>
        /// Passed unchanged to each controller's AnimationSeconds in SynchControllers; nothing in
        /// this class changes it.
        /// </summary>
        protected double animationSeconds = 40;

        /// <summary>
        /// The color axis range starts as 0 to 1. The setters below do not check that min stays
        /// below max.
        /// </summary>
        protected double colorAxisMin;

        protected double colorAxisMax = 1;

        /// <summary>
        /// Amplitude factor; ReturnAnimationDefaults puts it back to 1 when an animation ends.
        /// </summary>
        protected double amplitude = 1;

        /// <summary>
        /// Only forwarded to each controller's RotateSpeed in SynchControllers; no setter here
        /// changes it.
        /// </summary>
        protected double rotateSpeed = 1;

        /// <summary>
        /// Defaults to 0.1. Its setter calls SetColorAxisStep, but SynchControllers copies max and
        /// min and not the step.
        /// </summary>
        protected double colorAxisStep = 0.1;

        protected bool isComparing;

        protected bool isInContour;

        protected bool isInIndicated;

        protected bool isColorAxisVisible;

        /// <summary>
        /// Only read here, when SynchControllers copies it to each controller's IsRotateLeft.
        /// </summary>
        protected bool isRotateLeft;

        protected bool isStaticModelVisible;

        protected bool isFreezingFrame;

        /// <summary>
        /// Backing field for IsAnimationing. SynchControllers reads it to decide whether to restart
        /// or only end each controller's animation.
        /// </summary>
        protected bool isAnimationing;

        /// <summary>
        /// The view flag setters act only when a flag turns true, and only
        /// MeshController_ViewTypeChanged clears the other flags.
        /// </summary>
        protected bool inPerspectiveView;

        protected bool inTopView;

        protected bool inRightView;

        protected bool inFrontView;

        protected bool inFourView;

        protected bool isVertexVaried;

        protected bool isZoomRect;

        protected bool isMovePan;

        protected bool helmVisible;

        protected bool vertexAxisVisible;

        protected bool vertexVisible;

        protected bool lineVisible;

        protected bool faceVisible;

        /// <summary>
        /// This flag and the next are kept mutually exclusive by their setters: turning one on
        /// turns the other off.
        /// </summary>
        protected bool nodeIndexVisible;

        protected bool measureNodeIndexVisible;

        /// <summary>
        /// The command fields are filled once by InitializeAnimationCommands, and each one wraps
        /// one of the protected virtual methods below.
        /// </summary>
        protected ICommand rotateLeftCommand;

        protected ICommand rotateRightCommand;

        protected ICommand stopRotateCommand;

        protected ICommand zoomInCommand;

        protected ICommand zoomOutCommand;

        protected ICommand resetCameraCommand;

        protected ICommand zoomExtentsCommand;

        protected ICommand upAmplitudeCommand;

        protected ICommand downAmplitudeCommand;

        protected ICommand previousFrameCommand;

        protected ICommand nextFrameCommand;

        protected ICommand beginAnimationCommand;

        protected ICommand endAnimationCommand;

        protected ICommand accelerateCommand;

        protected ICommand defaultSpeedCommand;

        protected ICommand decelerateCommand;

        /// <summary>
        /// Builds the command objects first and then applies the defaults through the property
        /// setters.
        /// </summary>
        public MeshControllerComparer()
        {
            InitializeAnimationCommands();
            // The defaults go through the setters, so the virtual hooks for each changed value run
            // inside this base constructor, before any subclass constructor body runs and while no
            // controller has been added yet.
            InitializeDefaultValues();
        }

        /// <summary>
        /// Adds a controller only once. A controller already in the list is ignored, so its
        /// ViewTypeChanged handler is never attached twice.
        /// </summary>
        public void AddController(Mesh3DControllerObserver ctrl)
        {
            if (!controllers.Contains(ctrl))
            {
                controllers.Add(ctrl);

                // Reapplies the full current state to every controller in the list, not just the
                // new one. Controllers already present therefore also have their animation ended,
                // and restarted if one is running.
                SynchControllers();
                // Attached after the sync, so a ViewTypeChanged that the new controller raises
                // during the sync does not reach this handler.
                ctrl.MeshController.ViewTypeChanged += MeshController_ViewTypeChanged;
            }
        }

        /// <summary>
        /// Mirrors a controller's new view type into the flags. All five flags are cleared first so
        /// only the matching one ends up true, and clearing calls no hook. For example, if
        /// InTopView is true and Top arrives, the flag goes false and then true again, so
        /// ShowTopView runs again. A type outside the five cases leaves all flags false.
        /// </summary>
        private void MeshController_ViewTypeChanged(ViewType type)
        {
            UncheckViewTypes();
            switch (type)
            {
                case ViewType.Four:
                    InFourView = true;
                    break;
                case ViewType.Front:
                    InFrontView = true;
                    break;
                case ViewType.Perspective:
                    InPerspectiveView = true;
                    break;
                case ViewType.Right:
                    InRightView = true;
                    break;
                case ViewType.Top:
                    InTopView = true;
                    break;
            }
        }

        /// <summary>
        /// Raises a change notification for each flag that was true, but calls no Show hook,
        /// because the view setters act only on true.
        /// </summary>
        private void UncheckViewTypes()
        {
            InFourView = false;
            InFrontView = false;
            InPerspectiveView = false;
            InRightView = false;
            InTopView = false;
        }

        /// <summary>
        /// Does nothing for a controller that is not in the list. Otherwise the controller is
        /// stopped and hidden first: its animation is ended, its static model, color axis and
        /// indicated display are turned off, its rotation is stopped and its meshes are cleared.
        /// The handler is then detached so the controller no longer drives the view flags, and it
        /// is removed from the list.
        /// </summary>
        public void RemoveController(Mesh3DControllerObserver ctrl)
        {
            if (controllers.Contains(ctrl))
            {
                ctrl.EndAnimationCommand.Execute(null);
                ctrl.IsStaticModelVisible = false;
                ctrl.IsColorAxisVisible = false;
                ctrl.IsInIndicated = false;
                ctrl.StopRotateCommand.Execute(null);
                ctrl.ClearMeshesCommand.Execute(null);
                ctrl.MeshController.ViewTypeChanged -= MeshController_ViewTypeChanged;
                controllers.Remove(ctrl);
            }
        }

        public void ClearControllers()
        {
            // Iterates over a copy because RemoveController removes from the list, and changing a
            // List<T> during a foreach over it throws InvalidOperationException.
            foreach (var item in controllers.ToArray())
            {
                RemoveController(item);
            }
        }

        /// <summary>
        /// Each command wraps one protected virtual method, so overriding that method changes what
        /// the bound command does.
        /// </summary>
        private void InitializeAnimationCommands()
        {
            beginAnimationCommand = new RelayCmd(BeginAnimation);
            endAnimationCommand = new RelayCmd(EndAnimation);
            accelerateCommand = new RelayCmd(Accelerate);
            defaultSpeedCommand = new RelayCmd(DefaultSpeed);
            decelerateCommand = new RelayCmd(Decelerate);
            upAmplitudeCommand = new RelayCmd(UpAmplitude);
            downAmplitudeCommand = new RelayCmd(DownAmplitude);
            previousFrameCommand = new RelayCmd(PreviousFrame);
            nextFrameCommand = new RelayCmd(NextFrame);
            rotateLeftCommand = new RelayCmd(RotateLeft);
            rotateRightCommand = new RelayCmd(RotateRight);
            stopRotateCommand = new RelayCmd(StopRotate);
            zoomInCommand = new RelayCmd(ZoomIn);
            zoomOutCommand = new RelayCmd(ZoomOut);
            resetCameraCommand = new RelayCmd(ResetCamera);
            zoomExtentsCommand = new RelayCmd(ZoomExtents);
        }

        #region commands
        /// <summary>
        /// These properties return the instances made in the constructor; each call returns the
        /// same object.
        /// </summary>
        public ICommand BeginAnimationCommand
        {
            get
            {
                return beginAnimationCommand;
            }
        }

        public ICommand EndAnimationCommand
        {
            get
            {
                return endAnimationCommand;
            }
        }

        public ICommand AccelerateCommand
        {
            get
            {
                return accelerateCommand;
            }
        }

        public ICommand DefaultSpeedCommand
        {
            get
            {
                return defaultSpeedCommand;
            }
        }

        public ICommand DecelerateCommand
        {
            get
            {
                return decelerateCommand;
            }
        }

        public ICommand UpAmplitudeCommand
        {
            get
            {
                return upAmplitudeCommand;
            }
        }

        public ICommand DownAmplitudeCommand
        {
            get
            {
                return downAmplitudeCommand;
            }
        }

        public ICommand PreviousFrameCommand
        {
            get
            {
                return previousFrameCommand;
            }
        }

        public ICommand NextFrameCommand
        {
            get
            {
                return nextFrameCommand;
            }
        }

        public ICommand RotateLeftCommand
        {
            get
            {
                return rotateLeftCommand;
            }
        }

        public ICommand RotateRightCommand
        {
            get
            {
                return rotateRightCommand;
            }
        }

        public ICommand StopRotateCommand
        {
            get
            {
                return stopRotateCommand;
            }
        }

        public ICommand ZoomInCommand
        {
            get
            {
                return zoomInCommand;
            }
        }

        public ICommand ZoomOutCommand
        {
            get
            {
                return zoomOutCommand;
            }
        }

        public ICommand ResetCameraCommand
        {
            get
            {
                return resetCameraCommand;
            }
        }

        public ICommand ZoomExtentsCommand
        {
            get
            {
                return zoomExtentsCommand;
            }
        }

        #endregion

        /// <summary>
        /// 是否比较
        /// </summary>
        public bool IsComparing
        {
            get
            {
                return isComparing;
            }
            set
            {
                if (isComparing != value)
                {
                    isComparing = value;

                    // Changing comparison mode in either direction turns frame freezing off, which
                    // calls UnFreezeFrame only if freezing was on.
                    IsFreezingFrame = false;

                    OnPropertyChanged("IsComparing");
                }
            }
        }

        /// <summary>
        /// All the flags start as false, so only the assignments of true have any effect.
        /// IsInContour, IsColorAxisVisible, InPerspectiveView, VertexVisible, LineVisible and
        /// FaceVisible call their Show hooks and raise notifications, while the assignments of
        /// false do nothing. HelmVisible is not set, so it stays false with no hook run.
        /// </summary>
        private void InitializeDefaultValues()
        {
            IsInContour = true;

            IsInIndicated = false;

            IsColorAxisVisible = true;

            IsStaticModelVisible = false;

            IsFreezingFrame = false;

            InPerspectiveView = true;

            VertexAxisVisible = false;

            VertexVisible = true;

            LineVisible = true;

            FaceVisible = true;

            NodeIndexVisible = false;

            MeasureNodeIndexVisible = false;

            IsVertexVaried = false;

            IsZoomRect = false;

            IsMovePan = false;
        }

        /// <summary>
        /// Runs when IsAnimationing turns false, before EndAnimationCommand. It turns contour and
        /// color axis off, unlike the constructor defaults that turn them on. It also resets
        /// amplitude to 1 and runs the stop-rotate and default-speed commands, which must already
        /// exist; the constructor builds them before anything else.
        /// </summary>
        private void ReturnAnimationDefaults()
        {
            IsInContour = false;

            IsColorAxisVisible = false;

            Amplitude = 1;

            StopRotateCommand.Execute(null);

            DefaultSpeedCommand.Execute(null);

            IsFreezingFrame = false;

            IsStaticModelVisible = false;

            IsInIndicated = false;
        }

        /// <summary>
        /// 是否显示动画云图
        /// </summary>
        public bool IsInContour
        {
            get
            {
                return isInContour;
            }
            // As with the other toggles, the hook runs only when the value actually changes;
            // assigning the current value again calls neither ShowContour nor UnshowContour.
            set
            {
                if (isInContour != value)
                {
                    isInContour = value;

                    if (value)
                    {
                        ShowContour();
                    }
                    else
                    {
                        UnshowContour();
                    }

                    OnPropertyChanged("IsInContour");
                }
            }
        }

        public bool IsInIndicated
        {
            get
            {
                return isInIndicated;
            }
            set
            {
                if (isInIndicated != value)
                {
                    isInIndicated = value;

                    if (value)
                    {
                        ShowIndicated();
                    }
                    else
                    {
                        UnshowIndicated();
                    }

                    OnPropertyChanged("IsInIndicated");
                }
            }
        }

        /// <summary>
        /// 颜色值是否显示
        /// </summary>
        public bool IsColorAxisVisible
        {
            get
            {
                return isColorAxisVisible;
            }
            set
            {
                if (isColorAxisVisible != value)
                {
                    isColorAxisVisible = value;

                    if (value)
                    {
                        ShowColorAxis();
                    }
                    else
                    {
                        UnshowColorAxis();
                    }

                    OnPropertyChanged("IsColorAxisVisible");
                }
            }
        }

        /// <summary>
        /// Returns the static brush held by Mesh3DControllerObserver, so every comparer shows the
        /// same scheme. There is no setter.
        /// </summary>
        public Brush ColorScheme
        {
            get
            {
                return Mesh3DControllerObserver.ColorSchemes;
            }
        }

        /// <summary>
        /// 变化值 1
        /// </summary>
        public double ColorAxisMax
        {
            get
            {
                return colorAxisMax;
            }
            set
            {
                // Uses exact double comparison: SetColorAxisMax runs only when the stored value
                // differs, and there is no check against ColorAxisMin.
                if (colorAxisMax != value)
                {
                    colorAxisMax = value;

                    SetColorAxisMax(value);

                    OnPropertyChanged("ColorAxisMax");
                }
            }
        }

        /// <summary>
        /// 变化值 2
        /// </summary>
        public double ColorAxisMin
        {
            get
            {
                return colorAxisMin;
            }
            set
            {
                if (colorAxisMin != value)
                {
                    colorAxisMin = value;

                    SetColorAxisMin(value);

                    OnPropertyChanged("ColorAxisMin");
                }
            }
        }

        /// <summary>
        /// 色彩步长
        /// </summary>
        public double ColorAxisStep
        {
            get
            {
                return colorAxisStep;
            }
            set
            {
                if (colorAxisStep != value)
                {
                    colorAxisStep = value;

                    SetColorAxisStep(value);

                    OnPropertyChanged("ColorAxisStep");
                }
            }
        }

        /// <summary>
        /// 振幅因子
        /// </summary>
        public double Amplitude
        {
            get
            {
                return amplitude;
            }
            set
            {
                // SetAmplitude runs only on a change. The UpAmplitude and DownAmplitude commands
                // call their own hooks and do not go through this property or its field.
                if (amplitude != value)
                {
                    amplitude = value;

                    SetAmplitude(value);

                    OnPropertyChanged("Amplitude");
                }
            }
        }

        public bool IsStaticModelVisible
        {
            get
            {
                return isStaticModelVisible;
            }
            set
            {
                if (isStaticModelVisible != value)
                {
                    isStaticModelVisible = value;

                    if (value)
                    {
                        ShowStaticModel();
                    }
                    else
                    {
                        UnshowStaticModel();
                    }

                    OnPropertyChanged("IsStaticModelVisible");
                }
            }
        }

        public bool IsFreezingFrame
        {
            get
            {
                return isFreezingFrame;
            }
            set
            {
                // Also cleared by IsComparing changes and by ReturnAnimationDefaults;
                // UnFreezeFrame runs only if the flag was true.
                if (isFreezingFrame != value)
                {
                    isFreezingFrame = value;

                    if (value)
                    {
                        FreezeFrame();
                    }
                    else
                    {
                        UnFreezeFrame();
                    }

                    OnPropertyChanged("IsFreezingFrame");
                }
            }
        }

        public bool IsAnimationing
        {
            get
            {
                return isAnimationing;
            }
            set
            {
                // Turning this on runs BeginAnimationCommand, which raises AnimationBegined.
                // Turning it off resets the animation settings first and then ends the animation.
                // The notification is raised last, after all of that work.
                if (isAnimationing != value)
                {
                    isAnimationing = value;

                    if (value)
                    {
                        BeginAnimationCommand.Execute(null);
                    }
                    else
                    {
                        ReturnAnimationDefaults();
                        EndAnimationCommand.Execute(null);
                    }

                    OnPropertyChanged("IsAnimationing");
                }
            }
        }

        /// <summary>
        /// 透视视图
        /// </summary>
        public bool InPerspectiveView
        {
            get
            {
                return inPerspectiveView;
            }
            set
            {
                // Only a change to true calls ShowPerspectiveView; setting false just clears the
                // flag. Setting this true does not clear the other view flags.
                if (inPerspectiveView != value)
                {
                    inPerspectiveView = value;

                    if (value)
                    {
                        ShowPerspectiveView();
                    }
                    OnPropertyChanged("InPerspectiveView");
                }
            }
        }

        public bool InTopView
        {
            get
            {
                return inTopView;
            }
            set
            {
                if (inTopView != value)
                {
                    inTopView = value;
                    if (value)
                    {
                        ShowTopView();
                    }
                    OnPropertyChanged("InTopView");
                }
            }
        }

        public bool InRightView
        {
            get
            {
                return inRightView;
            }
            set
            {
                if (inRightView != value)
                {
                    inRightView = value;
                    if (value)
                    {
                        ShowRightView();
                    }
                    OnPropertyChanged("InRightView");
                }
            }
        }

        public bool InFrontView
        {
            get
            {
                return inFrontView;
            }
            set
            {
                if (inFrontView != value)
                {
                    inFrontView = value;
                    if (value)
                    {
                        ShowFrontView();
                    }
                    OnPropertyChanged("InFrontView");
                }
            }
        }

        public bool InFourView
        {
            get
            {
                return inFourView;
            }
            set
            {
                if (inFourView != value)
                {
                    inFourView = value;
                    if (value)
                    {
                        ShowFourViews();
                    }
                    OnPropertyChanged("InFourView");
                }
            }
        }

        public bool HelmVisible
        {
            get
            {
                return helmVisible;
            }
            set
            {
                // Not set by InitializeDefaultValues, so it starts false and no hook runs for it
                // at construction; SynchControllers still toggles it on each controller.
                if (helmVisible != value)
                {
                    helmVisible = value;

                    if (value)
                    {
                        ShowHelm();
                    }
                    else
                    {
                        UnshowHelm();
                    }

                    OnPropertyChanged("HelmVisible");
                }
            }
        }

        public bool VertexAxisVisible
        {
            get
            {
                return vertexAxisVisible;
            }
            set
            {
                if (vertexAxisVisible != value)
                {
                    vertexAxisVisible = value;

                    if (value)
                    {
                        ShowVertexAxises();
                    }
                    else
                    {
                        UnshowVertexAxises();
                    }

                    OnPropertyChanged("VertexAxisVisible");
                }
            }
        }

        public bool VertexVisible
        {
            get
            {
                return vertexVisible;
            }
            set
            {
                if (vertexVisible != value)
                {
                    vertexVisible = value;

                    if (value)
                    {
                        ShowVertexes();
                    }
                    else
                    {
                        UnshowVertexes();
                    }

                    OnPropertyChanged("VertexVisible");
                }
            }
        }

        public bool LineVisible
        {
            get
            {
                return lineVisible;
            }
            set
            {
                if (lineVisible != value)
                {
                    lineVisible = value;

                    if (value)
                    {
                        ShowLines();
                    }
                    else
                    {
                        UnshowLines();
                    }

                    OnPropertyChanged("LineVisible");
                }
            }
        }

        public bool FaceVisible
        {
            get
            {
                return faceVisible;
            }
            set
            {
                if (faceVisible != value)
                {
                    faceVisible = value;

                    if (value)
                    {
                        ShowFaces();
                    }
                    else
                    {
                        UnshowFaces();
                    }

                    OnPropertyChanged("FaceVisible");
                }
            }
        }

        public bool NodeIndexVisible
        {
            get
            {
                return nodeIndexVisible;
            }
            set
            {
                if (nodeIndexVisible != value)
                {
                    nodeIndexVisible = value;

                    // The field is stored before MeasureNodeIndexVisible is cleared, so the nested
                    // setter, which sees false, does not call back here. Trace: with measure
                    // indexes on, setting this true stores true, then runs
                    // UnshowMeasureNodeIndexes through the other setter, then ShowNodeIndexes.
                    if (value)
                    {
                        MeasureNodeIndexVisible = false;
                        ShowNodeIndexes();
                    }
                    else
                    {
                        UnshowNodeIndexes();
                    }

                    OnPropertyChanged("NodeIndexVisible");
                }
            }
        }

        public bool MeasureNodeIndexVisible
        {
            get
            {
                return measureNodeIndexVisible;
            }
            set
            {
                if (measureNodeIndexVisible != value)
                {
                    measureNodeIndexVisible = value;

                    // Mirrors the node index case: the other flag is cleared first, which runs
                    // UnshowNodeIndexes if it was on, and then ShowMeasureNodeIndexes runs.
                    if (value)
                    {
                        NodeIndexVisible = false;
                        ShowMeasureNodeIndexes();
                    }
                    else
                    {
                        UnshowMeasureNodeIndexes();
                    }

                    OnPropertyChanged("MeasureNodeIndexVisible");
                    // Also raises a change notification named "Comparer", so bindings on that name
                    // refresh whenever this flag changes.
                    OnPropertyChanged("Comparer");
                }
            }
        }

        public bool IsVertexVaried
        {
            get
            {
                return isVertexVaried;
            }
            set
            {
                if (isVertexVaried != value)
                {
                    isVertexVaried = value;

                    if (value)
                    {
                        ShowVertexVaried();
                    }
                    else
                    {
                        UnshowVertexVaried();
                    }

                    OnPropertyChanged("IsVertexVaried");
                }
            }
        }

        public bool IsZoomRect
        {
            get
            {
                return isZoomRect;
            }
            set
            {
                // Zoom-rectangle mode and pan mode are independent flags here; turning one on does
                // not turn the other off.
                if (isZoomRect != value)
                {
                    isZoomRect = value;

                    if (value)
                    {
                        BeginZoomRect();
                    }
                    else
                    {
                        EndZoomRect();
                    }

                    OnPropertyChanged("IsZoomRect");
                }
            }
        }

        public bool IsMovePan
        {
            get
            {
                return isMovePan;
            }
            set
            {
                if (isMovePan != value)
                {
                    isMovePan = value;

                    if (value)
                    {
                        BeginMovePan();
                    }
                    else
                    {
                        EndMovePan();
                    }

                    OnPropertyChanged("IsMovePan");
                }
            }
        }

        #region protected functions

        /// <summary>
        /// Raises AnimationBegined; the null check skips the call when nothing is subscribed. An
        /// override keeps the event only if it calls this base method.
        /// </summary>
        protected virtual void BeginAnimation()
        {
            if (null != AnimationBegined)
            {
                AnimationBegined();
            }
        }

        /// <summary>
        /// The remaining hooks do nothing in this class. Each one is reached from a property setter
        /// or a command above, and a subclass overrides it to act on the controllers.
        /// </summary>
        protected virtual void EndAnimation() { }

        protected virtual void Accelerate() { }

        protected virtual void DefaultSpeed() { }

        protected virtual void Decelerate() { }

        protected virtual void ShowContour() { }

        protected virtual void UnshowContour() { }

        protected virtual void ShowIndicated() { }

        protected virtual void UnshowIndicated() { }

        protected virtual void ShowColorAxis() { }

        protected virtual void UnshowColorAxis() { }

        protected virtual void SetAmplitude(double am) { }

        protected virtual void ShowStaticModel() { }

        protected virtual void UnshowStaticModel() { }

        protected virtual void FreezeFrame() { }

        protected virtual void UnFreezeFrame() { }

        protected virtual void StopRotate() { }

        protected virtual void RotateRight() { }

        protected virtual void RotateLeft() { }

        protected virtual void NextFrame() { }

        protected virtual void PreviousFrame() { }

        protected virtual void DownAmplitude() { }

        protected virtual void UpAmplitude() { }

        protected virtual void ShowPerspectiveView() { }

        protected virtual void ShowTopView() { }

        protected virtual void ShowFrontView() { }

        protected virtual void ShowRightView() { }

        protected virtual void ShowFourViews() { }

        protected virtual void UnshowHelm() { }

        protected virtual void ShowHelm() { }

        protected virtual void UnshowVertexes() { }

        protected virtual void ShowVertexes() { }

        protected virtual void UnshowVertexAxises() { }

        protected virtual void ShowVertexAxises() { }

        protected virtual void UnshowLines() { }

        protected virtual void ShowLines() { }

        protected virtual void UnshowFaces() { }

        protected virtual void ShowFaces() { }

        protected virtual void UnshowNodeIndexes() { }

        protected virtual void ShowNodeIndexes() { }

        protected virtual void UnshowMeasureNodeIndexes() { }

        protected virtual void ShowMeasureNodeIndexes() { }

        protected virtual void UnshowVertexVaried() { }

        protected virtual void ShowVertexVaried() { }

        protected virtual void EndZoomRect() { }

        protected virtual void BeginZoomRect() { }

        protected virtual void EndMovePan() { }

        protected virtual void BeginMovePan() { }

        protected virtual void ZoomExtents() { }

        protected virtual void ResetCamera() { }

        protected virtual void ZoomOut() { }

        protected virtual void ZoomIn() { }

        protected virtual void CancelComparing() { }

        protected virtual void SetColorAxisMax(double value) { }

        protected virtual void SetColorAxisMin(double value) { }

        protected virtual void SetColorAxisStep(double value) { }
        #endregion

        /// <summary>
        /// Loads a file into one controller, which need not be in the list; a null controller is
        /// ignored.
        /// </summary>
        public void LoadFile(Mesh3DControllerObserver ctrl, string filename)
        {
            if (null != ctrl)
            {
                ctrl.LoadMesh(filename);
            }
        }

        /// <summary>
        /// Loads the same file into every controller in list order. The null check matters only if
        /// a subclass sets the protected list to null.
        /// </summary>
        public void LoadFile(string filename)
        {
            if (null != controllers)
            {
                foreach (var item in controllers)
                {
                    item.LoadMesh(filename);
                }
            }
        }

        /// <summary>
        /// Returns null when the index is not below Count. A negative index passes the check, and
        /// the list indexer then throws ArgumentOutOfRangeException. With two controllers, 2 gives
        /// null and -1 throws.
        /// </summary>
        public Mesh3DControllerObserver GetController(int index)
        {
            if (controllers.Count > index)
            {
                return controllers[index];
            }

            return null;
        }

        /// <summary>
        /// Copies every shared setting onto every controller in the list, one controller at a time.
        /// </summary>
        protected virtual void SynchControllers()
        {
            foreach (var item in controllers)
            {
                // Assigning the opposite value first makes the second assignment differ from the
                // controller's current value, so a setter that acts only on a change reruns its
                // show or unshow work. For example, a controller already showing contour gets
                // false and then true. Properties assigned only once take effect only where the
                // controller's value differs.
                item.IsInContour = !isInContour;
                item.IsInContour = isInContour;
                item.IsInIndicated = !isInIndicated;
                item.IsInIndicated = isInIndicated;
                item.IsColorAxisVisible = !isColorAxisVisible;
                item.IsColorAxisVisible = isColorAxisVisible;
                item.Amplitude = amplitude;
                item.IsStaticModelVisible = !isStaticModelVisible;
                item.IsStaticModelVisible = isStaticModelVisible;
                item.IsFreezingFrame = isFreezingFrame;
                // Each controller receives all five view flags in this order, not just the one
                // that is true.
                item.InPerspectiveView = inPerspectiveView;
                item.InTopView = inTopView;
                item.InRightView = inRightView;
                item.InFrontView = inFrontView;
                item.InFourView = inFourView;
                item.HelmVisible = !helmVisible;
                item.HelmVisible = helmVisible;
                item.VertexAxisVisible = vertexAxisVisible;
                item.VertexVisible = vertexVisible;
                item.LineVisible = lineVisible;
                item.FaceVisible = faceVisible;
                item.NodeIndexVisible = nodeIndexVisible;
                item.MeasureNodeIndexVisible = measureNodeIndexVisible;
                item.IsVertexVaried = !isVertexVaried;
                item.IsVertexVaried = isVertexVaried;
                item.IsZoomRect = !isZoomRect;
                item.IsZoomRect = isZoomRect;
                item.IsMovePan = !isMovePan;
                item.IsMovePan = isMovePan;
                item.IsRotateLeft = isRotateLeft;
                item.RotateSpeed = rotateSpeed;
                // Reads the public properties, which return the same fields as the other lines
                // use.
                item.ColorAxisMax = ColorAxisMax;
                item.ColorAxisMin = ColorAxisMin;
                item.AnimationSeconds = animationSeconds;

                // When animation is on, each controller is ended and started again, so it restarts
                // even if it was already running; otherwise each controller is only ended.
                if (isAnimationing)
                {
                    item.EndAnimationCommand.Execute(null);
                    item.BeginAnimationCommand.Execute(null);
                }
                else
                {
                    item.EndAnimationCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Disposes each controller in turn. The controllers stay in the list, and their
        /// ViewTypeChanged handlers stay attached.
        /// </summary>
        public void Dispose()
        {
            foreach (var ctrl in controllers)
            {
                ctrl.Dispose();
            }
        }
    }
}
