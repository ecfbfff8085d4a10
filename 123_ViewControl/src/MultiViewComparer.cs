/*
 * Fans each comparison command out to every mesh controller in the controllers list, so all
 * compared views animate, rotate, zoom and change display options together. Most methods either
 * set one flag on each controller or execute one of its commands. For animation speed, amplitude
 * and rotation, the command runs on controllers[0] first. The resulting value is then copied into
 * the comparer's own field, and only after that do the remaining controllers follow, so the
 * comparer's state mirrors the first view. With an empty list, no controller is touched.
 */
using System.Windows;

namespace ViewControl
{
    public class MultiViewComparer : MilaRix.MeshControllerComparer
    {
        /// <summary>
        /// Every controller is started before the base method runs; the base call happens even when
        /// there are no controllers.
        /// </summary>
        protected override void BeginAnimation()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].BeginAnimationCommand.Execute(null);
                }
            }
            base.BeginAnimation();
        }

        protected override void EndAnimation()
        {
            // Stops every controller; unlike BeginAnimation, the base method is not called here.
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].EndAnimationCommand.Execute(null);
                }
            }
        }

        protected override void Accelerate()
        {
            // The guard matters here because controllers[0] is indexed directly; the loop alone
            // would not protect that access on an empty list.
            if (controllers.Count > 0)
            {
                controllers[0].AccelerateCommand.Execute(null);
                // Example with three views: view 0 accelerates, its new duration is stored in
                // animationSeconds, and then views 1 and 2 accelerate.
                animationSeconds = controllers[0].AnimationSeconds;
                for (int c = 1; c < controllers.Count; c++)
                {
                    controllers[c].AccelerateCommand.Execute(null);
                }
            }
        }

        protected override void DefaultSpeed()
        {
            if (controllers.Count > 0)
            {
                controllers[0].DefaultSpeedCommand.Execute(null);
                // Same order as Accelerate: after the reset, the first controller's duration
                // becomes animationSeconds.
                animationSeconds = controllers[0].AnimationSeconds;
                for (int c = 1; c < controllers.Count; c++)
                {
                    controllers[c].DefaultSpeedCommand.Execute(null);
                }
            }
        }

        protected override void Decelerate()
        {
            if (controllers.Count > 0)
            {
                controllers[0].DecelerateCommand.Execute(null);
                // Only the first controller is read back, so if another view ends with a different
                // duration, the stored value does not show it.
                animationSeconds = controllers[0].AnimationSeconds;
                for (int c = 1; c < controllers.Count; c++)
                {
                    controllers[c].DecelerateCommand.Execute(null);
                }
            }
        }

        protected override void ShowContour()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    // Clearing the flag before setting it makes the value change on each
                    // controller even when it was already true, so a setter that acts only on a
                    // change runs again.
                    controllers[c].IsInContour = false;
                    controllers[c].IsInContour = true;
                }
            }
        }

        protected override void UnshowContour()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].IsInContour = false;
                }
            }
        }

        protected override void ShowIndicated()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].IsInIndicated = true;
                }
            }
        }

        protected override void UnshowIndicated()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].IsInIndicated = false;
                }
            }
        }

        protected override void ShowColorAxis()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].IsColorAxisVisible = true;
                }
            }
        }

        protected override void UnshowColorAxis()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].IsColorAxisVisible = false;
                }
            }
        }

        protected override void SetAmplitude(double am)
        {
            if (controllers.Count > 0)
            {
                // The first controller is set and read back, so amplitude holds whatever that
                // controller kept rather than am itself.
                controllers[0].Amplitude = am;
                amplitude = controllers[0].Amplitude;
                for (int c = 1; c < controllers.Count; c++)
                {
                    // The remaining controllers receive am, not the value read back from the
                    // first.
                    controllers[c].Amplitude = am;
                }
            }
        }

        protected override void ShowStaticModel()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].IsStaticModelVisible = true;
                }
            }
        }

        protected override void UnshowStaticModel()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].IsStaticModelVisible = false;
                }
            }
        }

        protected override void FreezeFrame()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].IsFreezingFrame = true;
                }
            }
        }

        protected override void UnFreezeFrame()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].IsFreezingFrame = false;
                }
            }
        }

        protected override void UpAmplitude()
        {
            if (controllers.Count > 0)
            {
                // Each controller runs its own step command instead of copying the first one's
                // value, and only the first's resulting amplitude is stored.
                controllers[0].UpAmplitudeCommand.Execute(null);
                amplitude = controllers[0].Amplitude;
                for (int c = 1; c < controllers.Count; c++)
                {
                    controllers[c].UpAmplitudeCommand.Execute(null);
                }
            }
        }

        protected override void DownAmplitude()
        {
            if (controllers.Count > 0)
            {
                controllers[0].DownAmplitudeCommand.Execute(null);
                // Mirrors UpAmplitude: the stored amplitude is the first controller's value after
                // its step down.
                amplitude = controllers[0].Amplitude;
                for (int c = 1; c < controllers.Count; c++)
                {
                    controllers[c].DownAmplitudeCommand.Execute(null);
                }
            }
        }

        protected override void PreviousFrame()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    // No value is read back for frame stepping, so every controller, the first
                    // included, simply steps in turn.
                    controllers[c].PreviousFrameCommand.Execute(null);
                }
            }
        }

        protected override void NextFrame()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].NextFrameCommand.Execute(null);
                }
            }
        }

        protected override void RotateLeft()
        {
            if (controllers.Count > 0)
            {
                // Both the direction and the speed are read back from the first controller after
                // its command runs.
                controllers[0].RotateLeftCommand.Execute(null);
                isRotateLeft = controllers[0].IsRotateLeft;
                rotateSpeed = controllers[0].RotateSpeed;
                for (int c = 1; c < controllers.Count; c++)
                {
                    controllers[c].RotateLeftCommand.Execute(null);
                }
            }
        }

        protected override void RotateRight()
        {
            if (controllers.Count > 0)
            {
                controllers[0].RotateRightCommand.Execute(null);
                // Same read-back as RotateLeft.
                isRotateLeft = controllers[0].IsRotateLeft;
                rotateSpeed = controllers[0].RotateSpeed;
                for (int c = 1; c < controllers.Count; c++)
                {
                    controllers[c].RotateRightCommand.Execute(null);
                }
            }
        }

        protected override void StopRotate()
        {
            if (controllers.Count > 0)
            {
                // After stopping, isRotateLeft and rotateSpeed again take the first controller's
                // values.
                controllers[0].StopRotateCommand.Execute(null);
                isRotateLeft = controllers[0].IsRotateLeft;
                rotateSpeed = controllers[0].RotateSpeed;
                for (int c = 1; c < controllers.Count; c++)
                {
                    controllers[c].StopRotateCommand.Execute(null);
                }
            }
        }

        protected override void ShowPerspectiveView()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    // Each view method only sets its own flag to true; none of them clears the
                    // other view flags here.
                    controllers[c].InPerspectiveView = true;
                }
            }
        }

        protected override void ShowFrontView()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].InFrontView = true;
                }
            }
        }

        protected override void ShowTopView()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].InTopView = true;
                }
            }
        }

        protected override void ShowRightView()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].InRightView = true;
                }
            }
        }

        protected override void ShowFourViews()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].InFourView = true;
                }
            }
        }

        /// <summary>
        /// Each show and unshow pair below writes one boolean to every controller, so a pair must
        /// use the same property to keep the views in step.
        /// </summary>
        protected override void ShowHelm()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].HelmVisible = true;
                }
            }
        }

        protected override void UnshowHelm()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].HelmVisible = false;
                }
            }
        }

        protected override void ShowFaces()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].FaceVisible = true;
                }
            }
        }

        protected override void UnshowFaces()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].FaceVisible = false;
                }
            }
        }

        protected override void ShowLines()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].LineVisible = true;
                }
            }
        }

        protected override void UnshowLines()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].LineVisible = false;
                }
            }
        }

        protected override void ShowVertexes()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].VertexVisible = true;
                }
            }
        }

        protected override void UnshowVertexes()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].VertexVisible = false;
                }
            }
        }

        protected override void ShowNodeIndexes()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].NodeIndexVisible = true;
                }
            }
        }

        protected override void UnshowNodeIndexes()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].NodeIndexVisible = false;
                }
            }
        }

        protected override void ShowMeasureNodeIndexes()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].MeasureNodeIndexVisible = true;
                }
            }
        }

        protected override void UnshowMeasureNodeIndexes()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].MeasureNodeIndexVisible = false;
                }
            }
        }

        protected override void ShowVertexAxises()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].VertexAxisVisible = true;
                }
            }
        }

        protected override void UnshowVertexAxises()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].VertexAxisVisible = false;
                }
            }
        }

        protected override void ShowVertexVaried()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].IsVertexVaried = true;
                }
            }
        }

        protected override void UnshowVertexVaried()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].IsVertexVaried = false;
                }
            }
        }

        protected override void BeginZoomRect()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    // Zoom-rectangle mode and pan mode are separate flags on each controller, so
                    // ending one mode does not touch the other.
                    controllers[c].IsZoomRect = true;
                }
            }
        }

        protected override void EndZoomRect()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].IsZoomRect = false;
                }
            }
        }

        protected override void BeginMovePan()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].IsMovePan = true;
                }
            }
        }

        protected override void EndMovePan()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].IsMovePan = false;
                }
            }
        }

        protected override void ZoomIn()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    // Zoom and camera commands run on each controller, and no value is copied back
                    // into the comparer.
                    controllers[c].ZoomInCommand.Execute(null);
                }
            }
        }

        protected override void ZoomOut()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].ZoomOutCommand.Execute(null);
                }
            }
        }

        protected override void ResetCamera()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].ResetCameraCommand.Execute(null);
                }
            }
        }

        protected override void ZoomExtents()
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].ZoomExtentsCommand.Execute(null);
                }
            }
        }

        protected override void CancelComparing()
        {
            // Only controllers from index 1 on are handled, so controllers[0] is left as it is;
            // with one controller or none, nothing happens.
            if (controllers.Count > 1)
            {
                for (int c = 1; c < controllers.Count; c++)
                {
                    // When no animation is running, the loop ends no animations.
                    if (isAnimationing)
                    {
                        controllers[c].EndAnimationCommand.Execute(null);
                    }
                }
            }
        }

        protected override void SetColorAxisMax(double value)
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    // The value is passed unchanged to each controller; the minimum, maximum and
                    // step setters work independently of one another.
                    controllers[c].ColorAxisMax = value;
                }
            }
        }

        protected override void SetColorAxisMin(double value)
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].ColorAxisMin = value;
                }
            }
        }

        protected override void SetColorAxisStep(double value)
        {
            if (controllers.Count > 0)
            {
                for (int c = 0; c < controllers.Count; c++)
                {
                    controllers[c].ColorAxisStep = value;
                }
            }
        }
    }
}
