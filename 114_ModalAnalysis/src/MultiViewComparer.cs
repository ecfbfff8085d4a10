/*
 * Sends every display and animation request from the base comparer to each mesh controller in the
 * inherited controllers list, so several views of modal results stay in step. Every override first
 * checks the list. It then either sets the same property on each controller or runs the same
 * command on each. Where the base keeps its own copy of a setting (animation seconds, amplitude,
 * rotation direction and speed), the first controller is driven before the others and its
 * resulting value is copied back. That makes controllers[0] the reference for shared state. When
 * each override runs is decided by the base class, and this class adds no fields of its own.
 */
namespace ModalAnalysis
{
    /// <summary>
    /// Works only through inherited members: the controllers list plus the animationSeconds,
    /// amplitude, isRotateLeft, rotateSpeed and isAnimationing fields. Any controller placed in
    /// that list follows every override below in list order.
    /// </summary>
    public class MultiViewComparer : MeshControllerComparer
    {
        #region protected

        // 开始动画
        protected override void BeginAnimation()
        {
            // Every controller is started before base.BeginAnimation runs. With an empty list,
            // only the base call happens.
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].BeginAnimationCommand.Execute(null);
                }
            }
            base.BeginAnimation();
        }

        // 结束动画
        protected override void EndAnimation()
        {
            // Unlike BeginAnimation, there is no base call here, so ending the animation only
            // sends EndAnimationCommand to the controllers.
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].EndAnimationCommand.Execute(null);
                }
            }
        }

        // 加快动画
        protected override void Accelerate()
        {
            // This guard matters because controllers[0] is indexed directly below, and indexing an
            // empty list would throw. The plain loops elsewhere would just run zero times.
            if (this.controllers.Count > 0)
            {
                // The first controller is accelerated before its AnimationSeconds is read, so the
                // base field takes the value after the change. For example, with three
                // controllers, [0] runs, its seconds are copied, and then [1] and [2] run. Their
                // own AnimationSeconds are never read, so if they started at a different speed,
                // the field still reflects only [0].
                this.controllers[0].AccelerateCommand.Execute(null);
                this.animationSeconds = this.controllers[0].AnimationSeconds;
                // The loop starts at 1 so the first controller, already handled above, is not
                // accelerated a second time.
                for (int i = 1; i < this.controllers.Count; i++)
                {
                    this.controllers[i].AccelerateCommand.Execute(null);
                }
            }
        }

        // 默认动画速度
        protected override void DefaultSpeed()
        {
            if (this.controllers.Count > 0)
            {
                // This uses the same first-then-copy order as Accelerate. After the reset,
                // animationSeconds mirrors controllers[0] alone.
                this.controllers[0].DefaultSpeedCommand.Execute(null);
                this.animationSeconds = this.controllers[0].AnimationSeconds;
                for (int i = 1; i < this.controllers.Count; i++)
                {
                    this.controllers[i].DefaultSpeedCommand.Execute(null);
                }
            }
        }

        // 减慢动画
        protected override void Decelerate()
        {
            if (this.controllers.Count > 0)
            {
                // This is also first-then-copy. Reading AnimationSeconds before executing the
                // command would store the speed from before the slowdown.
                this.controllers[0].DecelerateCommand.Execute(null);
                this.animationSeconds = this.controllers[0].AnimationSeconds;
                for (int i = 1; i < this.controllers.Count; i++)
                {
                    this.controllers[i].DecelerateCommand.Execute(null);
                }
            }
        }

        // 显示云图
        protected override void ShowContour()
        {
            if (this.controllers.Count > 0)
            {
                // Each controller's contour flag goes to false and then to true. Even a controller
                // already in contour mode therefore sees the flag change, so any setter that
                // reacts only to a changed value runs again.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].IsInContour = false;
                    this.controllers[i].IsInContour = true;
                }
            }
        }

        // 关闭云图
        protected override void UnshowContour()
        {
            if (this.controllers.Count > 0)
            {
                // Only false is written here, so controllers not in contour mode get the same
                // value again.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].IsInContour = false;
                }
            }
        }

        // 显示震型演示
        protected override void ShowIndicated()
        {
            if (this.controllers.Count > 0)
            {
                // The ShowIndicated and UnshowIndicated pair sets one bool on all controllers in
                // list order, and neither touches base state.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].IsInIndicated = true;
                }
            }
        }

        // 关闭震型演示
        protected override void UnshowIndicated()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].IsInIndicated = false;
                }
            }
        }

        // 显示色标条
        protected override void ShowColorAxis()
        {
            if (this.controllers.Count > 0)
            {
                // The colour-axis visibility flag is set per controller. The axis range is handled
                // separately by the SetColorAxis methods at the end.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].IsColorAxisVisible = true;
                }
            }
        }

        // 关闭色标条
        protected override void UnshowColorAxis()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].IsColorAxisVisible = false;
                }
            }
        }

        // 设置振幅值
        protected override void SetAmplitude(double am)
        {
            // This needs at least one controller, since controllers[0] is written and read
            // directly.
            if (this.controllers.Count > 0)
            {
                this.controllers[0].Amplitude = am;
                // The stored amplitude is read back from controllers[0] rather than taken from am.
                // If the controller's setter alters the value, the base field follows the
                // controller. The others still receive am unchanged, not the read-back value.
                this.amplitude = this.controllers[0].Amplitude;
                for (int i = 1; i < this.controllers.Count; i++)
                {
                    this.controllers[i].Amplitude = am;
                }
            }
        }

        // 显示静态模型
        protected override void ShowStaticModel()
        {
            if (this.controllers.Count > 0)
            {
                // Static-model visibility is a plain per-controller flag, with Show and Unshow as
                // an exact pair.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].IsStaticModelVisible = true;
                }
            }
        }

        // 关闭静态模型
        protected override void UnshowStaticModel()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].IsStaticModelVisible = false;
                }
            }
        }

        // 冻结画面
        protected override void FreezeFrame()
        {
            if (this.controllers.Count > 0)
            {
                // Freezing only sets IsFreezingFrame on each controller. UnFreezeFrame is the sole
                // place here that clears it again.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].IsFreezingFrame = true;
                }
            }
        }

        // 解除冻结
        protected override void UnFreezeFrame()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].IsFreezingFrame = false;
                }
            }
        }

        // 增大震型缩放
        protected override void UpAmplitude()
        {
            if (this.controllers.Count > 0)
            {
                // The command picks the new amplitude inside the first controller, and only then
                // is amplitude copied from it. The remaining controllers run the same command from
                // their own current amplitude.
                this.controllers[0].UpAmplitudeCommand.Execute(null);
                this.amplitude = this.controllers[0].Amplitude;
                for (int i = 1; i < this.controllers.Count; i++)
                {
                    this.controllers[i].UpAmplitudeCommand.Execute(null);
                }
            }
        }

        // 减小震型缩放
        protected override void DownAmplitude()
        {
            if (this.controllers.Count > 0)
            {
                // This mirrors UpAmplitude. The base field is refreshed from controllers[0]
                // between its command and the rest.
                this.controllers[0].DownAmplitudeCommand.Execute(null);
                this.amplitude = this.controllers[0].Amplitude;
                for (int i = 1; i < this.controllers.Count; i++)
                {
                    this.controllers[i].DownAmplitudeCommand.Execute(null);
                }
            }
        }

        // 上一桢
        protected override void PreviousFrame()
        {
            if (this.controllers.Count > 0)
            {
                // Each controller steps one frame from its own current frame, and nothing here
                // aligns their frame positions. Controllers that started on different frames stay
                // offset by the same amount.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].PreviousFrameCommand.Execute(null);
                }
            }
        }

        // 下一桢
        protected override void NextFrame()
        {
            if (this.controllers.Count > 0)
            {
                // This is the forward counterpart of PreviousFrame, with the same per-controller
                // stepping and no shared frame counter.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].NextFrameCommand.Execute(null);
                }
            }
        }

        // 向左旋转
        protected override void RotateLeft()
        {
            if (this.controllers.Count > 0)
            {
                // Two base fields, direction and speed, are copied from the first controller after
                // its command runs, so the base reflects whatever the command did to that
                // controller's rotation.
                this.controllers[0].RotateLeftCommand.Execute(null);
                this.isRotateLeft = this.controllers[0].IsRotateLeft;
                this.rotateSpeed = this.controllers[0].RotateSpeed;
                for (int i = 1; i < this.controllers.Count; i++)
                {
                    this.controllers[i].RotateLeftCommand.Execute(null);
                }
            }
        }

        // 向右旋转
        protected override void RotateRight()
        {
            if (this.controllers.Count > 0)
            {
                // This follows the same order as RotateLeft. The command on [0], then the copy of
                // IsRotateLeft and RotateSpeed, then the commands on [1] onward.
                this.controllers[0].RotateRightCommand.Execute(null);
                this.isRotateLeft = this.controllers[0].IsRotateLeft;
                this.rotateSpeed = this.controllers[0].RotateSpeed;
                for (int i = 1; i < this.controllers.Count; i++)
                {
                    this.controllers[i].RotateRightCommand.Execute(null);
                }
            }
        }

        // 停止旋转
        protected override void StopRotate()
        {
            if (this.controllers.Count > 0)
            {
                // Stopping also copies direction and speed back, so the base fields show the
                // stopped state reported by controllers[0] rather than keeping the last rotating
                // values.
                this.controllers[0].StopRotateCommand.Execute(null);
                this.isRotateLeft = this.controllers[0].IsRotateLeft;
                this.rotateSpeed = this.controllers[0].RotateSpeed;
                for (int i = 1; i < this.controllers.Count; i++)
                {
                    this.controllers[i].StopRotateCommand.Execute(null);
                }
            }
        }

        // 显示透视图
        protected override void ShowPerspectiveView()
        {
            if (this.controllers.Count > 0)
            {
                // Only the chosen view flag is set to true. No other view flag is set to false in
                // this class, so clearing any others is left to the controllers.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].InPerspectiveView = true;
                }
            }
        }

        // 显示前视图
        protected override void ShowFrontView()
        {
            if (this.controllers.Count > 0)
            {
                // This works like ShowPerspectiveView, setting one view flag on every controller.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].InFrontView = true;
                }
            }
        }

        // 显示俯视图
        protected override void ShowTopView()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].InTopView = true;
                }
            }
        }

        // 显示右视图
        protected override void ShowRightView()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].InRightView = true;
                }
            }
        }

        // 显示四视图
        protected override void ShowFourViews()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].InFourView = true;
                }
            }
        }

        // 显示舵杆
        protected override void ShowHelm()
        {
            if (this.controllers.Count > 0)
            {
                // Helm visibility is a plain per-controller flag, paired with UnshowHelm.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].HelmVisible = true;
                }
            }
        }

        // 关闭舵杆
        protected override void UnshowHelm()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].HelmVisible = false;
                }
            }
        }

        // 显示网格面
        protected override void ShowFaces()
        {
            if (this.controllers.Count > 0)
            {
                // Faces, lines, vertexes, node indexes, measure node indexes and vertex axes each
                // have a Show/Unshow pair that writes one bool to every controller.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].FaceVisible = true;
                }
            }
        }

        // 关闭网格面
        protected override void UnshowFaces()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].FaceVisible = false;
                }
            }
        }

        // 显示网格线
        protected override void ShowLines()
        {
            if (this.controllers.Count > 0)
            {
                // Line visibility is independent of face visibility here, since each pair writes
                // only its own flag.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].LineVisible = true;
                }
            }
        }

        // 关闭网格线
        protected override void UnshowLines()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].LineVisible = false;
                }
            }
        }

        // 显示节点
        protected override void ShowVertexes()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].VertexVisible = true;
                }
            }
        }

        // 关闭节点
        protected override void UnshowVertexes()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].VertexVisible = false;
                }
            }
        }

        // 显示节点编号
        protected override void ShowNodeIndexes()
        {
            if (this.controllers.Count > 0)
            {
                // Node-index and measure-node-index labels are separate flags, so turning one on
                // leaves the other as it was.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].NodeIndexVisible = true;
                }
            }
        }

        // 关闭节点编号
        protected override void UnshowNodeIndexes()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].NodeIndexVisible = false;
                }
            }
        }

        // 显示测量节点编号
        protected override void ShowMeasureNodeIndexes()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].MeasureNodeIndexVisible = true;
                }
            }
        }

        // 关闭测量节点编号
        protected override void UnshowMeasureNodeIndexes()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].MeasureNodeIndexVisible = false;
                }
            }
        }

        // 显示节点坐标轴
        protected override void ShowVertexAxises()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].VertexAxisVisible = true;
                }
            }
        }

        // 关闭节点坐标轴
        protected override void UnshowVertexAxises()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].VertexAxisVisible = false;
                }
            }
        }

        // 增加节点的变化
        protected override void ShowVertexVaried()
        {
            if (this.controllers.Count > 0)
            {
                // The vertex-variation flag is set per controller. Show writes true and Unshow
                // writes false, with no read-back into base state.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].IsVertexVaried = true;
                }
            }
        }

        // 删除节点的变化
        protected override void UnshowVertexVaried()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].IsVertexVaried = false;
                }
            }
        }

        // 区域缩放开始
        protected override void BeginZoomRect()
        {
            if (this.controllers.Count > 0)
            {
                // Rectangle-zoom mode is switched on in every controller together. EndZoomRect is
                // the only place here that sets IsZoomRect back to false.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].IsZoomRect = true;
                }
            }
        }

        // 区域缩放结束
        protected override void EndZoomRect()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].IsZoomRect = false;
                }
            }
        }

        // 拖动开始
        protected override void BeginMovePan()
        {
            if (this.controllers.Count > 0)
            {
                // Pan mode works like zoom-rect mode. It is enabled on all controllers and cleared
                // only by EndMovePan.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].IsMovePan = true;
                }
            }
        }

        // 拖动结束
        protected override void EndMovePan()
        {
            if (this.controllers.Count > 0)
            {
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].IsMovePan = false;
                }
            }
        }

        // 放大
        protected override void ZoomIn()
        {
            if (this.controllers.Count > 0)
            {
                // Each controller zooms its own camera through its command. No camera values are
                // copied between controllers or into the base.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].ZoomInCommand.Execute(null);
                }
            }
        }

        // 缩小
        protected override void ZoomOut()
        {
            if (this.controllers.Count > 0)
            {
                // This is the counterpart of ZoomIn. Each controller's camera changes
                // independently.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].ZoomOutCommand.Execute(null);
                }
            }
        }

        // 还原默认视图
        protected override void ResetCamera()
        {
            if (this.controllers.Count > 0)
            {
                // Every controller's camera is reset by its own command, so the views line up only
                // as far as each controller's default camera does.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].ResetCameraCommand.Execute(null);
                }
            }
        }

        // 显示全部模型
        protected override void ZoomExtents()
        {
            if (this.controllers.Count > 0)
            {
                // Each controller fits its own model. Controllers showing differently sized meshes
                // can end up with different camera distances.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].ZoomExtentsCommand.Execute(null);
                }
            }
        }

        // 取消模态比较
        protected override void CancelComparing()
        {
            // This requires at least two controllers and starts at index 1, so controllers[0] is
            // never touched. For example, with three controllers and isAnimationing true,
            // EndAnimationCommand runs on [1] and [2] while [0] keeps animating. With one
            // controller, nothing happens.
            if (this.controllers.Count > 1)
            {
                for (int i = 1; i < this.controllers.Count; i++)
                {
                    // 取消动画
                    if (this.isAnimationing)
                    {
                        this.controllers[i].EndAnimationCommand.Execute(null);
                    }
                }
            }
        }

        // 设置色标栏最大值
        protected override void SetColorAxisMax(double value)
        {
            if (this.controllers.Count > 0)
            {
                // The same value is passed unchanged to every controller. Any range check against
                // ColorAxisMin or ColorAxisStep would have to be in the controllers' setters,
                // since none happens here.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].ColorAxisMax = value;
                }
            }
        }

        // 设置色标栏最小值
        protected override void SetColorAxisMin(double value)
        {
            if (this.controllers.Count > 0)
            {
                // The minimum is set the same way as the maximum, with no comparison between the
                // two in this class.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].ColorAxisMin = value;
                }
            }
        }

        // 设置色标栏步长
        protected override void SetColorAxisStep(double value)
        {
            if (this.controllers.Count > 0)
            {
                // The step is written directly to each controller. Nothing here checks it against
                // zero or against the max-minus-min range.
                for (int i = 0; i < this.controllers.Count; i++)
                {
                    this.controllers[i].ColorAxisStep = value;
                }
            }
        }

        #endregion
    }
}
