/*
 * Draws one hovered line in several 3D viewports. A hovered line is placed as the only line in a
 * private copy of the mesh domain. An internally created line task builds that line in the hover
 * color. A new wrapper visual holding a clone of the build is added to each viewport and recorded,
 * so the next rebuild or clear can remove it. Viewports must be set before hovering, or nothing is
 * drawn.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Domain;
using JalneTec.Wpf3D.Framework;
using JalneTec.Wpf3D.Tasks;

namespace JalneTec.Wpf3D.Core {
  internal class LineHoverLayer : IDisposable {
    #region 成员变量
    protected ILineTask task;
    Mesh3DDomain meshDomain = new Mesh3DDomain();
    private ILineTask lineTask;
    public Dictionary<Viewport3D, Visual3D> hoverVisuals = new Dictionary<Viewport3D, Visual3D>();
    protected ObservableCollection<Viewport3D> viewports;
    #endregion
    #region 构造方法
    public LineHoverLayer() {
      lineTask = IocCreator.GetInstance().CreateTaskFactory().CreateLineTask();
      lineTask.IsHovered = true;
    }
    #endregion
    #region 属性
    public ILineTask Task {
      get { return task; }
      set { task = value; }
    }
    /// <summary>
    /// 获取或设置网格的领域模型
    /// </summary>
    public Mesh3DDomain MeshDomain {
      get { return meshDomain; }
      set {
        if(meshDomain != value) {
          // Clones the assigned domain but shares its position data, then empties the clone's line
          // list so it holds only the hovered line.
          meshDomain = value.Clone() as Mesh3DDomain;
          meshDomain.Positions = value.Positions;
          meshDomain.PositionDict = value.PositionDict;
          meshDomain.Line.Lines.Clear();
        }
      }
    }
    /// <summary>
    /// 获取或设置该图层的Id编号
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// 获取或设置三维场景下的面板对象
    /// </summary>
    public ObservableCollection<Viewport3D> Viewports {
      get { return viewports; }
      set { viewports = value; }
    }
    #endregion
    #region 公有方法
    public void HoverLine(Int32 vertexIndex1, Int32 vertexIndex2, Int32 vertexIndex3) {
      // Looks the line up through the assigned Task, which must be set first; GetLineByVertex
      // below uses the internal task instead.
      var l = task.GetLineByVertex(vertexIndex1, vertexIndex2, vertexIndex3);
      HoverLine(l);
    }
    public void HoverLine(Line3D l) {
      // Clearing first keeps exactly one line in the domain, so each hover replaces the previous
      // one.
      ClearLines();
      meshDomain.Line.Lines.Add(l);
      RebuildLinelayer(lineTask);
    }
    private void RebuildLinelayer(ILineTask lineTask) {
      //清除以前的显示
      ClearVisuals();
      //创建新的可视化图层
      if(Viewports != null) {
        lineTask.Domain = meshDomain;
        // Built once; each viewport then gets its own clone, since a WPF Visual3D can have only
        // one parent.
        var vBuild = lineTask.Build2(MaterialManager.LineHoverColor);
        Viewports.ForEach(f => {
          LineHoverObserverVisual3D v3D = new LineHoverObserverVisual3D();
          v3D.Id = this.Id;
          var vBuild1 = vBuild as IMeshVisual3D;
          vBuild1.ParentVisual = v3D;
          v3D.Children.Clear();
          v3D.Children.Add(vBuild1.Clone());
          f.Children.Add(v3D);
          // Recorded per viewport so ClearVisuals can remove it before the next rebuild.
          hoverVisuals[f] = v3D;
        });
      }
    }
    /// <summary>
    /// 获取指定三个顶点所定义的线段对象
    /// </summary>
    public Line3D GetLineByVertex(Int32 vertexIndex1, Int32 vertexIndex2, Int32 vertexIndex3) {
      return lineTask.GetLineByVertex(vertexIndex1, vertexIndex2, vertexIndex3);
    }

    /// <summary>
    /// 清除现有的视觉呈现
    /// </summary>
    public void ClearVisuals() {
      if(hoverVisuals != null) {
        foreach(var item in hoverVisuals) {
          // Skips visuals already removed from the viewport by other code.
          if(item.Key.Children.Contains(item.Value)) {
            item.Key.Children.Remove(item.Value);
          }
        }
        hoverVisuals.Clear();
      }
    }
    public void Dispose() {
      ClearHoverLines();
    }
    #endregion
    #region 内部方法
    /// <summary>
    /// 清除鼠标悬浮线的显示
    /// </summary>
    public void ClearHoverLines() {
      ClearVisuals();
      ClearLines();
    }
    private void ClearLines() {
      meshDomain.Line.Lines.Clear();
    }
    public void Update(Line3D line) {
      // Passes the line to the internal task, then redraws the hover visuals in every viewport.
      lineTask.Update(line);
      RebuildLinelayer(lineTask);
    }
    #endregion
  }
}
