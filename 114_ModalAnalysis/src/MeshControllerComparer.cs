/*
 * Holds one shared set of display, camera and animation settings for a group of
 * Mesh3DControllerObserver instances, and pushes that set onto each controller when it joins the
 * group. Each bindable property compares the new value with its field, stores it, calls an
 * overridable hook such as ShowContour or SetAmplitude, and only then raises its change
 * notification. In this class the hooks are empty, except BeginAnimation, which raises
 * AnimationBegined. The exposed ICommand objects are built from those same hooks. Each
 * controller's ViewTypeChanged event is mapped back onto the five view flags. Controllers join
 * through AddController, which synchronises them, and leave through RemoveController or
 * ClearControllers, which reset their display state and detach the view handler.
 */
using System;
using System.Collections.Generic;
using JalneTec.Wpf3D.Presentation;
using System.Windows;
using ObdeVio;
using FenbeVel;
using System.Windows.Input;
using JalneTec.Wpf3D.Core;


namespace ModalAnalysis
{
    /// <summary>
    /// A comparer of meshes in different controllers.
    /// </summary>
    public class MeshControllerComparer: NotifyPropertyChanged
    {
        /// <summary>
        /// These field values are only the starting state. The constructor then assigns several
        /// flags through their properties, so once construction ends, contour, colour axis,
        /// perspective view, vertexes, lines and faces are all true.
        /// </summary>
        protected double colorAxisMin = 0.0;
        protected bool isComparing = false;
        protected bool isInContour = false;
        protected bool isInIndicated = false;
        protected bool isColorAxisVisible = false;
        /// <summary>
        /// No property on this class exposes this flag. SynchControllers copies it unchanged into
        /// each controller's IsRotateLeft.
        /// </summary>
        protected bool isRotateLeft = false;
        protected bool isStaticModelVisible = false;
        protected bool isFreezingFrame = false;
        protected bool isAnimationing = false;
        protected bool inPerspectiveView = false;
        protected bool inTopView = false;
        protected bool inRightView = false;
        protected bool inFrontView = false;
        protected bool inFourView = false;
        protected bool isVertexVaried = false;
        protected bool isZoomRect = false;
        protected bool isMovePan = false;
        protected bool helmVisible = false;
        protected bool vertexAxisVisible = false;
        protected bool vertexVisible = false;
        protected bool lineVisible = false;
        protected bool faceVisible = false;
        protected bool nodeIndexVisible = false;
        protected bool measureNodeIndexVisible = false;
        /// <summary>
        /// Holds the compared controllers in the order they were added. AddController keeps it free
        /// of duplicates, GetController indexes into this order, and SynchControllers, LoadFile and
        /// Dispose all walk it from first to last.
        /// </summary>
        protected List<Mesh3DControllerObserver> controllers = new List<Mesh3DControllerObserver>();
        /// <summary>
        /// Like rotateSpeed, this value has no property here and reaches the controllers only
        /// through SynchControllers, which assigns it to each controller's AnimationSeconds.
        /// </summary>
        protected double animationSeconds = 40;
        /// <summary>
        /// Starts at 1.0 and is set back to 1 by ReturnAnimationDefaults whenever IsAnimationing
        /// turns false.
        /// </summary>
        protected double amplitude = 1.0;
        protected double rotateSpeed = 1.0;
        protected double colorAxisMax = 1.0;
        protected double colorAxisStep = 0.1;
        /// <summary>
        /// Backing delegate for AnimationBegined. The custom accessors below replace it with a new
        /// combined delegate rather than changing it in place, and BeginAnimation invokes it
        /// directly.
        /// </summary>
        private Action animationBegined;
        public event Action AnimationBegined
        {
            // Lock-free subscribe. The accessor reads the current delegate, combines the handler
            // into it, and swaps the result in only if the field still holds what was read. For
            // example, if another thread adds handler B between the read and the exchange,
            // CompareExchange returns the newer delegate, the comparison fails, and the loop
            // recombines on top of it, so B is not lost.
            add
            {
                Action action = this.animationBegined;
                Action action2;
                do
                {
                    action2 = action;
                    Action value2 = (Action)Delegate.Combine(action2, value);
                    action = System.Threading.Interlocked.CompareExchange<Action>(ref this.animationBegined, value2, action2);
                }
                while (action != action2);
            }
            // Mirror of add. Delegate.Remove drops the last occurrence of the handler, and the
            // same compare-and-retry loop keeps a concurrent add or remove from being overwritten.
            // Removing a handler that was never added leaves the delegate unchanged.
            remove
            {
                Action action = this.animationBegined;
                Action action2;
                do
                {
                    action2 = action;
                    Action value2 = (Action)Delegate.Remove(action2, value);
                    action = System.Threading.Interlocked.CompareExchange<Action>(ref this.animationBegined, value2, action2);
                }
                while (action != action2);
            }
        }
        #region construction
        /// <summary>
        /// The commands are created first so they already exist when the defaults are applied.
        /// Because each property setter calls a virtual hook, the overrides of a derived class run
        /// during this base constructor, before that class's own constructor body has run.
        /// </summary>
        public MeshControllerComparer()
        {
            this.InitializeAnimationCommands();
            this.InitializeDefaultValues();
        }
        /// <summary>
        /// Adds a controller to the comparing list.
        /// </summary>
        public void AddController(Mesh3DControllerObserver ctrl)
        {
            // A controller already in the list is ignored completely. It is not re-synchronised
            // and does not get a second ViewTypeChanged subscription.
            if (!this.controllers.Contains(ctrl))
            {
                this.controllers.Add(ctrl);
                // SynchControllers walks the whole list, so adding one controller also re-applies
                // every setting to the controllers already present, and restarts their animation
                // if IsAnimationing is true.
                this.SynchControllers();
                // With this subscription, a view change made on any member controller updates the
                // shared view flags through MeshController_ViewTypeChanged.
                ctrl.MeshController.ViewTypeChanged += MeshController_ViewTypeChanged;
            }
        }
        /// <summary>
        /// After removed from the comparing list, 
        /// its original settings will be set to be default.
        /// </summary>
        public void RemoveController(Mesh3DControllerObserver ctrl)
        {
            // Passing a controller that is not in the list does nothing, so calling this twice for
            // the same controller is harmless.
            if (this.controllers.Contains(ctrl))
            {
                // Animation is ended before the display flags are cleared and the meshes are
                // removed. The controller therefore leaves with no running animation, no static
                // model, colour axis or indication, no rotation and no meshes.
                ctrl.EndAnimationCommand.Execute(null);

                ctrl.IsStaticModelVisible = false;
                ctrl.IsColorAxisVisible = false;
                ctrl.IsInIndicated = false;
                ctrl.StopRotateCommand.Execute(null);
                ctrl.ClearMeshesCommand.Execute(null);

                // This handler is attached in AddController and detached here before the
                // controller leaves the list.
                ctrl.MeshController.ViewTypeChanged -= MeshController_ViewTypeChanged;

                // The controller is removed from the list last, after its state has been reset and
                // its handler detached.
                this.controllers.Remove(ctrl);
            }
        }

        public void ClearControllers()
        {
            // The list is copied first because RemoveController calls List.Remove. Removing items
            // while enumerating the list itself would make the foreach throw
            // InvalidOperationException.
            Mesh3DControllerObserver[] array = this.controllers.ToArray();
            foreach (Mesh3DControllerObserver ctrl in array)
            {
                this.RemoveController(ctrl);
            }
        }
        #endregion
        #region commands
        protected ICommand beginAnimationCommand;
        protected ICommand endAnimationCommand;
        protected ICommand accelerateCommand;
        protected ICommand defaultSpeedCommand;
        protected ICommand decelerateCommand;
        protected ICommand upAmplitudeCommand;
        protected ICommand downAmplitudeCommand;
        protected ICommand previousFrameCommand;
        protected ICommand nextFrameCommand;
        protected ICommand rotateLeftCommand;
        protected ICommand rotateRightCommand;
        protected ICommand stopRotateCommand;
        protected ICommand zoomInCommand;
        protected ICommand zoomOutCommand;
        protected ICommand resetCameraCommand;
        protected ICommand zoomExtentsCommand;
        private void InitializeAnimationCommands()
        {
            // Each command is built from the virtual method with the same purpose, so an override
            // of, for example, ZoomIn changes what ZoomInCommand runs. Other code in this class
            // also runs these commands, for instance ReturnAnimationDefaults executes
            // StopRotateCommand and DefaultSpeedCommand.
            this.beginAnimationCommand = new RelayCmd(new Action(this.BeginAnimation));
            this.endAnimationCommand = new RelayCmd(new Action(this.EndAnimation));
            this.accelerateCommand = new RelayCmd(new Action(this.Accelerate));
            this.defaultSpeedCommand = new RelayCmd(new Action(this.DefaultSpeed));
            this.decelerateCommand = new RelayCmd(new Action(this.Decelerate));
            this.upAmplitudeCommand = new RelayCmd(new Action(this.UpAmplitude));
            this.downAmplitudeCommand = new RelayCmd(new Action(this.DownAmplitude));
            this.previousFrameCommand = new RelayCmd(new Action(this.PreviousFrame));
            this.nextFrameCommand = new RelayCmd(new Action(this.NextFrame));
            this.rotateLeftCommand = new RelayCmd(new Action(this.RotateLeft));
            this.rotateRightCommand = new RelayCmd(new Action(this.RotateRight));
            this.stopRotateCommand = new RelayCmd(new Action(this.StopRotate));
            this.zoomInCommand = new RelayCmd(new Action(this.ZoomIn));
            this.zoomOutCommand = new RelayCmd(new Action(this.ZoomOut));
            this.resetCameraCommand = new RelayCmd(new Action(this.ResetCamera));
            this.zoomExtentsCommand = new RelayCmd(new Action(this.ZoomExtents));
        }

        /// <summary>
        /// This command and the getters below return the instances created in
        /// InitializeAnimationCommands, so bindings always see the same objects.
        /// </summary>
        public ICommand BeginAnimationCommand
        {
            get { return this.beginAnimationCommand; }
        }
        public ICommand EndAnimationCommand
        {
            get { return this.endAnimationCommand; }
        }
        public ICommand AccelerateCommand
        {
            get { return this.accelerateCommand; }
        }

        public ICommand DefaultSpeedCommand
        {
            get { return this.defaultSpeedCommand; }
        }

        public ICommand DecelerateCommand
        {
            get { return this.decelerateCommand; }
        }

        public ICommand UpAmplitudeCommand
        {
            get { return this.upAmplitudeCommand; }
        }

        public ICommand DownAmplitudeCommand
        {
            get { return this.downAmplitudeCommand; }
        }

        public ICommand PreviousFrameCommand
        {
            get { return this.previousFrameCommand; }
        }

        public ICommand NextFrameCommand
        {
            get { return this.nextFrameCommand; }
        }

        public ICommand RotateLeftCommand
        {
            get { return this.rotateLeftCommand; }
        }

        public ICommand RotateRightCommand
        {
            get { return this.rotateRightCommand; }
        }

        public ICommand StopRotateCommand
        {
            get { return this.stopRotateCommand; }
        }

        public ICommand ZoomInCommand
        {
            get { return this.zoomInCommand; }
        }

        public ICommand ZoomOutCommand
        {
            get { return this.zoomOutCommand; }
        }


        public ICommand ResetCameraCommand
        {
            get { return this.resetCameraCommand; }
        }

        public ICommand ZoomExtentsCommand
        {
            get { return this.zoomExtentsCommand; }
        }
        #endregion
        #region properties
        public bool IsComparing
        {
            get { return this.isComparing; }
            set
            {
                // Assigning the current value is ignored. Only a real change updates the field and
                // raises IsComparing.
                if (this.isComparing != value)
                {
                    this.isComparing = value;
                    // Any change of comparing mode, on or off, also clears IsFreezingFrame. If a
                    // frame was frozen, this runs UnFreezeFrame and raises IsFreezingFrame before
                    // IsComparing is raised.
                    this.IsFreezingFrame = false;
                    this.OnPropertyChanged("IsComparing");
                }
            }
        }

        private void InitializeDefaultValues()
        {
            // Only assignments that differ from the field defaults take effect. For example,
            // IsInContour goes from false to true and calls ShowContour, while IsInIndicated =
            // false equals the default and runs neither hook nor notification. Here that means
            // contour, colour axis, perspective view, vertexes, lines and faces fire their Show
            // hooks.
            this.IsInContour = true;
            this.IsInIndicated = false;
            this.IsColorAxisVisible = true;
            this.IsStaticModelVisible = false;
            this.IsFreezingFrame = false;
            this.InPerspectiveView = true;
            this.VertexAxisVisible = false;
            this.VertexVisible = true;
            this.LineVisible = true;
            this.FaceVisible = true;
            this.NodeIndexVisible = false;
            this.MeasureNodeIndexVisible = false;
            this.IsVertexVaried = false;
            this.IsZoomRect = false;
            this.IsMovePan = false;
            
        }

        private void ReturnAnimationDefaults()
        {
            
            // Called only from the IsAnimationing setter when it turns false, and before
            // EndAnimationCommand. Each line below goes through a property or command, so every
            // value that actually changes calls its Unshow, UnFreeze or Set hook and raises its
            // notification.
            this.IsInContour = false;
            this.IsColorAxisVisible = false;
            // If the amplitude was 2.5, this calls SetAmplitude(1) and raises Amplitude. If it was
            // already 1, nothing happens.
            this.Amplitude = 1;
            this.StopRotateCommand.Execute(null);
            this.DefaultSpeedCommand.Execute(null);
            this.IsFreezingFrame = false;
            this.IsStaticModelVisible = false;
            this.IsInIndicated = false;
        }

        public bool IsInContour
        {
            get { return this.isInContour; }
            set
            {
                // The same guard-store-hook-notify pattern is used by the other boolean display
                // properties below. True calls the Show hook and false calls the Unshow hook,
                // always before the notification, so handlers see the hook's effects.
                if (this.isInContour != value)
                {
                    this.isInContour = value;
                    if (value)
                    {
                        this.ShowContour();
                    }
                    else
                    {
                        this.UnshowContour();
                    }

                    this.OnPropertyChanged("IsInContour");
                }
            }
        }

        public bool IsInIndicated
        {
            get { return this.isInIndicated; }
            set
            {
                if (this.isInIndicated != value)
                {
                    this.isInIndicated = value;
                    if (value)
                    {
                        this.ShowIndicated();
                    }
                    else
                    {
                        this.UnshowIndicated();
                    }

                    this.OnPropertyChanged("IsInIndicated");
                }
            }
        }

        public bool IsColorAxisVisible
        {
            get { return this.isColorAxisVisible; }
            set
            {
                if (this.isColorAxisVisible != value)
                {
                    this.isColorAxisVisible = value;
                    if (value)
                    {
                        this.ShowColorAxis();
                    }
                    else
                    {
                        this.UnshowColorAxis();
                    }

                    this.OnPropertyChanged("IsColorAxisVisible");
                }
            }
        }

        /// <summary>
        /// Returns a static brush shared by Mesh3DControllerObserver, so every comparer returns the
        /// same brush instance.
        /// </summary>
        public System.Windows.Media.Brush ColorScheme
        {
            get { return Mesh3DControllerObserver.ColorSchemes; }
        }

        public double ColorAxisMax
        {
            get { return colorAxisMax; }
            set 
            {
                // Plain double inequality is used here. Setting NaN always counts as a change,
                // because NaN is never equal to itself, and each such assignment calls
                // SetColorAxisMax and raises the notification again.
                if (colorAxisMax != value)
                {
                    this.colorAxisMax = value;
                    this.SetColorAxisMax(value);

                    this.OnPropertyChanged("ColorAxisMax");
                }
            }
        }

        public double ColorAxisMin
        {
            get { return colorAxisMin; }
            set 
            {
                if (this.colorAxisMin != value)
                {
                    this.colorAxisMin = value;
                    // The field is written before the hook is called, so an override of
                    // SetColorAxisMin that reads ColorAxisMin sees the new value.
                    this.SetColorAxisMin(value);
                    this.OnPropertyChanged("ColorAxisMin");
                }
            }
        }

        public double ColorAxisStep
        {
            get { return colorAxisStep; }
            set 
            {
                if (this.colorAxisStep != value)
                {
                    this.colorAxisStep = value;
                    this.SetColorAxisStep(value);
                    this.OnPropertyChanged("ColorAxisStep");
                }
            }
        }

        public double Amplitude
        {
            get { return this.amplitude; }
            set
            {
                // The hook receives the value just stored. Amplitude reaches a controller directly
                // only in SynchControllers; later changes go through the SetAmplitude override.
                if (this.amplitude != value)
                {
                    this.amplitude = value;
                    this.SetAmplitude(value);
                    this.OnPropertyChanged("Amplitude");
                }
            }
        }

        public bool IsStaticModelVisible
        {
            get { return this.isStaticModelVisible; }
            set
            {
                if (this.isStaticModelVisible != value)
                {
                    this.isStaticModelVisible = value;
                    if (value)
                    {
                        this.ShowStaticModel();
                    }
                    else
                    {
                        this.UnshowStaticModel();
                    }

                    this.OnPropertyChanged("IsStaticModelVisible");
                }
            }
        }

        public bool IsFreezingFrame
        {
            get { return this.isFreezingFrame; }
            set
            {
                if (this.isFreezingFrame != value)
                {
                    this.isFreezingFrame = value;
                    // FreezeFrame or UnFreezeFrame runs here, and IsComparing also drives this
                    // property by resetting it to false.
                    if (value)
                    {
                        this.FreezeFrame();
                    }
                    else
                    {
                        this.UnFreezeFrame();
                    }

                    this.OnPropertyChanged("IsFreezingFrame");
                }
            }
        }

        public bool IsAnimationing
        {
            get { return this.isAnimationing; }
            set
            {
                // Turning animation on only executes BeginAnimationCommand, which in this class
                // raises AnimationBegined. The flag is already true at that point, so a handler
                // reading IsAnimationing sees true.
                if (this.isAnimationing != value)
                {
                    this.isAnimationing = value;
                    if (value)
                    {
                        this.BeginAnimationCommand.Execute(null);
                    }
                    else
                    {
                        // Turning animation off first restores the display defaults and then ends
                        // the animation. The IsAnimationing notification is raised last, after
                        // both steps.
                        ReturnAnimationDefaults();
                        this.EndAnimationCommand.Execute(null);
                    }

                    this.OnPropertyChanged("IsAnimationing");
                }
            }
        }

        public bool InPerspectiveView
        {
            get { return this.inPerspectiveView; }
            set
            {
                if (this.inPerspectiveView != value)
                {
                    this.inPerspectiveView = value;
                    // The view flags only act on true. Setting one to false changes the field and
                    // notification but calls no hook, and setting one to true does not clear the
                    // others; MeshController_ViewTypeChanged is what keeps just one true.
                    if (value)
                    {
                        this.ShowPerspectiveView();
                    }

                    this.OnPropertyChanged("InPerspectiveView");
                }
            }
        }

        public bool InTopView
        {
            get { return this.inTopView; }
            set
            {
                if (this.inTopView != value)
                {
                    this.inTopView = value;
                    if (value)
                    {
                        this.ShowTopView();
                    }

                    this.OnPropertyChanged("InTopView");
                }
            }
        }

        public bool InRightView
        {
            get { return this.inRightView; }
            set
            {
                if (this.inRightView != value)
                {
                    this.inRightView = value;
                    if (value)
                    {
                        this.ShowRightView();
                    }

                    this.OnPropertyChanged("InRightView");
                }
            }
        }

        public bool InFrontView
        {
            get { return this.inFrontView; }
            set
            {
                if (this.inFrontView != value)
                {
                    this.inFrontView = value;
                    if (value)
                    {
                        this.ShowFrontView();
                    }

                    this.OnPropertyChanged("InFrontView");
                }
            }
        }

        public bool InFourView
        {
            get { return this.inFourView; }
            set
            {
                if (this.inFourView != value)
                {
                    this.inFourView = value;
                    if (value)
                    {
                        this.ShowFourViews();
                    }

                    this.OnPropertyChanged("InFourView");
                }
            }
        }
        public bool HelmVisible
        {
            get { return this.helmVisible; }
            set
            {
                if (this.helmVisible != value)
                {
                    this.helmVisible = value;

                    // HelmVisible starts false and is not set in InitializeDefaultValues, so
                    // ShowHelm runs only when it is explicitly turned on.
                    if (value)
                    {
                        this.ShowHelm();
                       
                    }
                    else
                    {
                        this.UnshowHelm();
                    }

                    this.OnPropertyChanged("HelmVisible");
                }
            }
        }
        public bool VertexAxisVisible
        {
            get { return this.vertexAxisVisible; }
            set
            {
                if (this.vertexAxisVisible != value)
                {
                    this.vertexAxisVisible = value;
                    if (value)
                    {
                        this.ShowVertexAxises();
                    }
                    else
                    {
                        this.UnshowVertexAxises();
                    }

                    this.OnPropertyChanged("VertexAxisVisible");
                }
            }
        }
        public bool VertexVisible
        {
            get { return this.vertexVisible; }
            set
            {
                if (this.vertexVisible != value)
                {
                    this.vertexVisible = value;
                    if (value)
                    {
                        this.ShowVertexes();
                    }
                    else
                    {
                        this.UnshowVertexes();
                    }

                    this.OnPropertyChanged("VertexVisible");
                }
            }
        }
        public bool LineVisible
        {
            get { return this.lineVisible; }
            set
            {
                if (this.lineVisible != value)
                {
                    this.lineVisible = value;
                    if (value)
                    {
                        this.ShowLines();
                    }
                    else
                    {
                        this.UnshowLines();
                    }

                    this.OnPropertyChanged("LineVisible");
                }
            }
        }
        public bool FaceVisible
        {
            get { return this.faceVisible; }
            set
            {
                if (this.faceVisible != value)
                {
                    this.faceVisible = value;
                    if (value)
                    {
                        this.ShowFaces();
                    }
                    else
                    {
                        this.UnshowFaces();
                    }

                    this.OnPropertyChanged("FaceVisible");
                }
            }
        }
        public bool NodeIndexVisible
        {
            get { return this.nodeIndexVisible; }
            set
            {
                if (this.nodeIndexVisible != value)
                {
                    this.nodeIndexVisible = value;
                    if (value)
                    {
                        this.ShowNodeIndexes();
                    }
                    else
                    {
                        this.UnshowNodeIndexes();
                    }

                    this.OnPropertyChanged("NodeIndexVisible");
                }
            }
        }
        public bool MeasureNodeIndexVisible
        {
            get { return this.measureNodeIndexVisible; }
            set
            {
                if (this.measureNodeIndexVisible != value)
                {
                    this.measureNodeIndexVisible = value;
                    if (value)
                    {
                        this.ShowMeasureNodeIndexes();
                    }
                    else
                    {
                        this.UnshowMeasureNodeIndexes();
                    }

                    this.OnPropertyChanged("MeasureNodeIndexVisible");
                }
            }
        }
        public bool IsVertexVaried
        {
            get { return this.isVertexVaried; }
            set
            {
                if (this.isVertexVaried != value)
                {
                    this.isVertexVaried = value;
                    if (value)
                    {
                        this.ShowVertexVaried();
                    }
                    else
                    {
                        this.UnshowVertexVaried();
                    }

                    this.OnPropertyChanged("IsVertexVaried");
                }
            }
        }

        public bool IsZoomRect
        {
            get { return this.isZoomRect; }
            set
            {
                if (this.isZoomRect != value)
                {
                    // IsZoomRect and IsMovePan start false and begin or end their interaction
                    // through paired hooks. Nothing in this class turns one off when the other is
                    // turned on.
                    this.isZoomRect = value;
                    if (value)
                    {
                        this.BeginZoomRect();
                    }
                    else
                    {
                        this.EndZoomRect();
                    }

                    this.OnPropertyChanged("IsZoomRect");
                }
            }
        }

        public bool IsMovePan
        {
            get { return this.isMovePan; }
            set
            {
                if (this.isMovePan != value)
                {
                    this.isMovePan = value;
                    if (value)
                    {
                        this.BeginMovePan();
                    }
                    else
                    {
                        this.EndMovePan();
                    }

                    this.OnPropertyChanged("IsMovePan");
                }
            }
        }
        #endregion
        #region command methods
        /// <summary>
        /// The base version raises AnimationBegined when a handler is attached. An override that
        /// does not call base.BeginAnimation stops that event from firing through
        /// BeginAnimationCommand.
        /// </summary>
        protected virtual void BeginAnimation()
        {
            if (this.animationBegined != null)
            {
                this.animationBegined();
            }
        }

        /// <summary>
        /// This hook and the others below have empty bodies in this class, so commands and property
        /// changes here only update fields and raise notifications until a derived class overrides
        /// them.
        /// </summary>
        protected virtual void EndAnimation()
        {

        }

        protected virtual void Accelerate()
        {

        }

        protected virtual void DefaultSpeed()
        {

        }

        protected virtual void Decelerate()
        {

        }

        protected virtual void ShowContour()
        {

        }

        protected virtual void UnshowContour()
        {

        }

        protected virtual void ShowIndicated()
        {

        }

        protected virtual void UnshowIndicated()
        {

        }

        protected virtual void ShowColorAxis()
        {

        }

        protected virtual void UnshowColorAxis()
        {

        }

        /// <summary>
        /// Receives the value already stored in the amplitude field by the Amplitude setter.
        /// </summary>
        protected virtual void SetAmplitude(double am)
        {

        }

        protected virtual void ShowStaticModel()
        {

        }

        protected virtual void UnshowStaticModel()
        {

        }

        protected virtual void FreezeFrame()
        {

        }

        protected virtual void UnFreezeFrame()
        {

        }

        protected virtual void StopRotate()
        {

        }

        protected virtual void RotateRight()
        {

        }

        protected virtual void RotateLeft()
        {

        }
        
        protected virtual void NextFrame()
        {

        }

        protected virtual void PreviousFrame()
        {

        }

        /// <summary>
        /// Reached only through DownAmplitudeCommand and UpAmplitudeCommand. The Amplitude property
        /// is not changed by these commands here.
        /// </summary>
        protected virtual void DownAmplitude()
        {
            
        }

        protected virtual void UpAmplitude()
        {
            
        }

        /// <summary>
        /// Called only when the matching view flag turns true.
        /// </summary>
        protected virtual void ShowPerspectiveView()
        {
            
        }

        protected virtual void ShowTopView()
        {
            
        }

        protected virtual void ShowFrontView()
        {
            
        }

        protected virtual void ShowRightView()
        {
            
        }

        protected virtual void ShowFourViews()
        {
            
        }
        
        protected virtual void UnshowHelm()
        {
            
        }

        protected virtual void ShowHelm()
        {
            
        }

        protected virtual void UnshowVertexes()
        {

        }

        protected virtual void ShowVertexes()
        {

        }

        protected virtual void UnshowVertexAxises()
        {

        }

        protected virtual void ShowVertexAxises()
        {

        }

        protected virtual void UnshowLines()
        {

        }

        protected virtual void ShowLines()
        {

        }

        protected virtual void UnshowFaces()
        {

        }

        protected virtual void ShowFaces()
        {

        }

        protected virtual void UnshowNodeIndexes()
        {

        }

        protected virtual void ShowNodeIndexes()
        {

        }

        protected virtual void UnshowMeasureNodeIndexes()
        {

        }

        protected virtual void ShowMeasureNodeIndexes()
        {

        }

        protected virtual void UnshowVertexVaried()
        {

        }

        protected virtual void ShowVertexVaried()
        {

        }

        protected virtual void EndZoomRect()
        {

        }

        protected virtual void BeginZoomRect()
        {

        }

        protected virtual void EndMovePan()
        {

        }

        protected virtual void BeginMovePan()
        {

        }

        protected virtual void ZoomExtents()
        {

        }

        protected virtual void ResetCamera()
        {

        }

        protected virtual void ZoomOut()
        {

        }

        protected virtual void ZoomIn()
        {

        }

        protected virtual void CancelComparing()
        {
        }

        /// <summary>
        /// Called by the ColorAxisMax setter after the field has changed. The colour axis setters
        /// do not compare the minimum with the maximum.
        /// </summary>
        protected virtual void SetColorAxisMax(double value)
        {

        }

        protected virtual void SetColorAxisMin(double value)
        { 
            
        }

        protected virtual void SetColorAxisStep(double value)
        { 
        
        }
        #endregion
        #region public methods
        /// <summary>
        /// Loads a file into a single controller, which need not be in the comparing list. A null
        /// controller is ignored.
        /// </summary>
        public void LoadFile(Mesh3DControllerObserver ctrl, string filename)
        {
            if (ctrl != null)
            {
                ctrl.LoadMesh(filename);
            }

        }

        /// <summary>
        /// Each controller in the list loads the same file, in list order. With an empty list
        /// nothing is loaded.
        /// </summary>
        public void LoadFile(string filename)
        {
            if(this.controllers != null)
            {
                foreach (Mesh3DControllerObserver ctrl in this.controllers)
                {
                    ctrl.LoadMesh(filename);
                }
            }
        }
        /// <summary>
        /// Example: with two controllers, index 1 returns the second and index 2 returns null. A
        /// negative index passes the Count check, and indexing the list then throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Mesh3DControllerObserver GetController(int index)
        {
            if (this.controllers.Count > index)
            {
                return this.controllers[index];
            }
            return null;
        }

        /// <summary>
        /// Copies every shared setting onto each controller in turn. Called from AddController, so
        /// a newly added controller takes on the comparer's current state rather than keeping its
        /// own.
        /// </summary>
        protected virtual void SynchControllers()
        {
            foreach (Mesh3DControllerObserver ctrl in this.controllers)
            {
                // Assigning the opposite value first means the final assignment always follows a
                // different value. A controller that already held the target value still goes
                // through the transition into it. Only contour, indicated, colour axis, static
                // model, helm, vertex varied, zoom rectangle and move pan get this double
                // assignment.
                ctrl.IsInContour = !this.isInContour;
                ctrl.IsInContour = this.isInContour;
                ctrl.IsInIndicated = !this.isInIndicated;
                ctrl.IsInIndicated = this.isInIndicated;
                ctrl.IsColorAxisVisible = !this.isColorAxisVisible;
                ctrl.IsColorAxisVisible = this.isColorAxisVisible;
                // Amplitude and the other settings below are assigned once, so a controller that
                // already holds the same value sees no transition.
                ctrl.Amplitude = this.amplitude;
                ctrl.IsStaticModelVisible = !this.isStaticModelVisible;
                ctrl.IsStaticModelVisible = this.isStaticModelVisible;
                ctrl.IsFreezingFrame = this.isFreezingFrame;
                // All five view flags are copied as they are. Setting them in this order means a
                // controller receives each one in sequence, even though only one is normally true
                // here.
                ctrl.InPerspectiveView = this.inPerspectiveView;
                ctrl.InTopView = this.inTopView;
                ctrl.InRightView = this.inRightView;
                ctrl.InFrontView = this.inFrontView;
                ctrl.InFourView = this.inFourView;
                ctrl.HelmVisible = !this.helmVisible;
                ctrl.HelmVisible = this.helmVisible;
                ctrl.VertexAxisVisible = this.vertexAxisVisible;
                ctrl.VertexVisible = this.vertexVisible;
                ctrl.LineVisible = this.lineVisible;
                ctrl.FaceVisible = this.faceVisible;
                ctrl.NodeIndexVisible = this.nodeIndexVisible;
                ctrl.MeasureNodeIndexVisible = this.measureNodeIndexVisible;
                ctrl.IsVertexVaried = !this.isVertexVaried;
                ctrl.IsVertexVaried = this.isVertexVaried;
                ctrl.IsZoomRect = !this.isZoomRect;
                ctrl.IsZoomRect = this.isZoomRect;
                ctrl.IsMovePan = !this.isMovePan;
                ctrl.IsMovePan = this.isMovePan;
                ctrl.IsRotateLeft = this.isRotateLeft;
                ctrl.RotateSpeed = this.rotateSpeed;
                // Maximum is assigned before minimum. Both are read through their properties,
                // which return the same fields.
                ctrl.ColorAxisMax = this.ColorAxisMax;
                ctrl.ColorAxisMin = this.ColorAxisMin;
                ctrl.AnimationSeconds = this.animationSeconds;
                // While animating, the controller's animation is ended and begun again, so every
                // controller restarts together. Otherwise it is only ended. Either way
                // EndAnimationCommand runs on every synchronised controller.
                if (this.isAnimationing)
                {
                    ctrl.EndAnimationCommand.Execute(null);
                    ctrl.BeginAnimationCommand.Execute(null);
                }
                else
                {
                    ctrl.EndAnimationCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Handles ViewTypeChanged from any member controller. The five flags are cleared first, so
        /// afterwards only the flag matching the new view type is true.
        /// </summary>
        private void MeshController_ViewTypeChanged(ViewType type)
        {
            // Clearing raises a notification for the previously set flag but calls no hook,
            // because the view setters act only on true.
            this.UncheckViewTypes();
            switch (type)
            {
                // A view type not listed below leaves all five flags false and calls no Show hook.
                default:
                    return;
                // Example: Front clears all flags, then sets InFrontView, which calls
                // ShowFrontView and raises InFrontView. A derived override of that hook will
                // therefore run in response to a change that came from a controller.
                case ViewType.Four:
                    this.InFourView = true;
                    break;
                case ViewType.Front:
                    this.InFrontView = true;
                    break;
                case ViewType.Perspective:
                    this.InPerspectiveView = true;
                    break;
                case ViewType.Right:
                    this.InRightView = true;
                    break;
                case ViewType.Top:
                    this.InTopView = true;
                    break;
            }
        }

        /// <summary>
        /// Assigning false through the properties raises notifications only for flags that were
        /// true. Flags already false are skipped by their guards.
        /// </summary>
        private void UncheckViewTypes()
        {
            this.InFourView = false;
            this.InFrontView = false;
            this.InPerspectiveView = false;
            this.InRightView = false;
            this.InTopView = false;
        }
        #endregion
        #region dispose

        /// <summary>
        /// Calls Dispose on each controller in list order. The controllers stay in the list and
        /// keep their ViewTypeChanged subscription, because this method neither removes them nor
        /// detaches the handler.
        /// </summary>
        public void Dispose()
        {
            foreach (Mesh3DControllerObserver ctrl in this.controllers)
            {
                ctrl.Dispose();
            }
        }

        #endregion
    }
}
