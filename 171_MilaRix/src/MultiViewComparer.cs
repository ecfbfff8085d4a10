using System;
using JalneTec.Wpf3D.Presentation;

namespace MilaRix
{
    /// <summary>
    /// 多视图对比：把每个操作分发给 controllers 中的每个视图，使对比的振型同步显示；
    /// 需要回读的速度、幅值、旋转状态取第一个视图执行后的值(与 114、123 的同名类相同)
    /// </summary>
    public class MultiViewComparer : MeshControllerComparer
    {
        private void ForAll(Action<Mesh3DControllerObserver> act)
        {
            for (int c = 0; c < controllers.Count; c++)
            {
                act(controllers[c]);
            }
        }

        /// <summary>
        /// 第一个视图先执行，回读其结果，再让其余视图执行
        /// </summary>
        private void FirstThenRest(Action<Mesh3DControllerObserver> act, Action<Mesh3DControllerObserver> readBack)
        {
            if (controllers.Count > 0)
            {
                act(controllers[0]);
                readBack(controllers[0]);
                for (int c = 1; c < controllers.Count; c++)
                {
                    act(controllers[c]);
                }
            }
        }

        protected override void BeginAnimation()
        {
            ForAll(m => m.BeginAnimationCommand.Execute(null));
            base.BeginAnimation();
        }
        protected override void EndAnimation() { ForAll(m => m.EndAnimationCommand.Execute(null)); }
        protected override void Accelerate() { FirstThenRest(m => m.AccelerateCommand.Execute(null), m => animationSeconds = m.AnimationSeconds); }
        protected override void DefaultSpeed() { FirstThenRest(m => m.DefaultSpeedCommand.Execute(null), m => animationSeconds = m.AnimationSeconds); }
        protected override void Decelerate() { FirstThenRest(m => m.DecelerateCommand.Execute(null), m => animationSeconds = m.AnimationSeconds); }
        /// <summary>
        /// 先置 false 再置 true，轮廓已开启时也会重新着色
        /// </summary>
        protected override void ShowContour() { ForAll(m => { m.IsInContour = false; m.IsInContour = true; }); }
        protected override void UnshowContour() { ForAll(m => m.IsInContour = false); }
        protected override void ShowIndicated() { ForAll(m => m.IsInIndicated = true); }
        protected override void UnshowIndicated() { ForAll(m => m.IsInIndicated = false); }
        protected override void ShowColorAxis() { ForAll(m => m.IsColorAxisVisible = true); }
        protected override void UnshowColorAxis() { ForAll(m => m.IsColorAxisVisible = false); }
        protected override void SetAmplitude(double am) { FirstThenRest(m => m.Amplitude = am, m => amplitude = m.Amplitude); }
        protected override void ShowStaticModel() { ForAll(m => m.IsStaticModelVisible = true); }
        protected override void UnshowStaticModel() { ForAll(m => m.IsStaticModelVisible = false); }
        protected override void FreezeFrame() { ForAll(m => m.IsFreezingFrame = true); }
        protected override void UnFreezeFrame() { ForAll(m => m.IsFreezingFrame = false); }
        protected override void StopRotate() { FirstThenRest(m => m.StopRotateCommand.Execute(null), ReadRotate); }
        protected override void RotateRight() { FirstThenRest(m => m.RotateRightCommand.Execute(null), ReadRotate); }
        protected override void RotateLeft() { FirstThenRest(m => m.RotateLeftCommand.Execute(null), ReadRotate); }
        protected override void NextFrame() { ForAll(m => m.NextFrameCommand.Execute(null)); }
        protected override void PreviousFrame() { ForAll(m => m.PreviousFrameCommand.Execute(null)); }
        protected override void DownAmplitude() { FirstThenRest(m => m.DownAmplitudeCommand.Execute(null), m => amplitude = m.Amplitude); }
        protected override void UpAmplitude() { FirstThenRest(m => m.UpAmplitudeCommand.Execute(null), m => amplitude = m.Amplitude); }
        protected override void ShowPerspectiveView() { ForAll(m => m.InPerspectiveView = true); }
        protected override void ShowTopView() { ForAll(m => m.InTopView = true); }
        protected override void ShowFrontView() { ForAll(m => m.InFrontView = true); }
        protected override void ShowRightView() { ForAll(m => m.InRightView = true); }
        protected override void ShowFourViews() { ForAll(m => m.InFourView = true); }
        protected override void UnshowHelm() { ForAll(m => m.HelmVisible = false); }
        protected override void ShowHelm() { ForAll(m => m.HelmVisible = true); }
        protected override void UnshowVertexes() { ForAll(m => m.VertexVisible = false); }
        protected override void ShowVertexes() { ForAll(m => m.VertexVisible = true); }
        protected override void UnshowVertexAxises() { ForAll(m => m.VertexAxisVisible = false); }
        protected override void ShowVertexAxises() { ForAll(m => m.VertexAxisVisible = true); }
        protected override void UnshowLines() { ForAll(m => m.LineVisible = false); }
        protected override void ShowLines() { ForAll(m => m.LineVisible = true); }
        protected override void UnshowFaces() { ForAll(m => m.FaceVisible = false); }
        protected override void ShowFaces() { ForAll(m => m.FaceVisible = true); }
        protected override void UnshowNodeIndexes() { ForAll(m => m.NodeIndexVisible = false); }
        protected override void ShowNodeIndexes() { ForAll(m => m.NodeIndexVisible = true); }
        protected override void UnshowMeasureNodeIndexes() { ForAll(m => m.MeasureNodeIndexVisible = false); }
        protected override void ShowMeasureNodeIndexes() { ForAll(m => m.MeasureNodeIndexVisible = true); }
        protected override void UnshowVertexVaried() { ForAll(m => m.IsVertexVaried = false); }
        protected override void ShowVertexVaried() { ForAll(m => m.IsVertexVaried = true); }
        protected override void EndZoomRect() { ForAll(m => m.IsZoomRect = false); }
        protected override void BeginZoomRect() { ForAll(m => m.IsZoomRect = true); }
        protected override void EndMovePan() { ForAll(m => m.IsMovePan = false); }
        protected override void BeginMovePan() { ForAll(m => m.IsMovePan = true); }
        protected override void ZoomExtents() { ForAll(m => m.ZoomExtentsCommand.Execute(null)); }
        protected override void ResetCamera() { ForAll(m => m.ResetCameraCommand.Execute(null)); }
        protected override void ZoomOut() { ForAll(m => m.ZoomOutCommand.Execute(null)); }
        protected override void ZoomIn() { ForAll(m => m.ZoomInCommand.Execute(null)); }
        /// <summary>
        /// 取消对比时第一个视图继续动画，其余视图在动画中则停止
        /// </summary>
        protected override void CancelComparing()
        {
            for (int c = 1; c < controllers.Count; c++)
            {
                if (isAnimationing)
                {
                    controllers[c].EndAnimationCommand.Execute(null);
                }
            }
        }
        protected override void SetColorAxisMax(double value) { ForAll(m => m.ColorAxisMax = value); }
        protected override void SetColorAxisMin(double value) { ForAll(m => m.ColorAxisMin = value); }
        protected override void SetColorAxisStep(double value) { ForAll(m => m.ColorAxisStep = value); }

        private void ReadRotate(Mesh3DControllerObserver m)
        {
            isRotateLeft = m.IsRotateLeft;
            rotateSpeed = m.RotateSpeed;
        }
    }
}
