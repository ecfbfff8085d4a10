/*
 * Keeps the set of selected lines of a mesh and shows them, in the line-selected colour, in every
 * viewport of a shared collection. Lines are resolved from three vertex indices, mostly by the
 * externally assigned Task, and stored in Line.Lines of a private copy of the mesh domain. Each
 * change rebuilds the display: all earlier visuals are removed, one visual is built by an internal
 * line task, and a wrapped clone of it is added to each viewport and recorded per viewport so it
 * can be taken out later. Nothing is drawn while Viewports is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Tasks;
using JalneTec.Wpf3D.Domain;
using JalneTec.Wpf3D.Framework;
using System.Collections.ObjectModel;

namespace JalneTec.Wpf3D.Core
{
    internal class LineSelectedLayer : IDisposable
    {
        /// <summary>
        /// Assigned from outside through Task; SelectLine uses it to resolve lines from vertex
        /// indices, while the internal lineTask builds the visuals.
        /// </summary>
        protected ILineTask task;
        /// <summary>
        /// 线任务
        /// </summary>
        private ILineTask lineTask;
        /// <summary>
        /// viewport 集合
        /// </summary>
        protected ObservableCollection<Viewport3D> viewports;
        /// <summary>
        /// Maps each viewport to the wrapper visual last added to it, so ClearVisuals can remove
        /// exactly those; it holds at most one entry per viewport.
        /// </summary>
        public Dictionary<Viewport3D, Visual3D> selectedVisuals = new Dictionary<Viewport3D, Visual3D>();
        /// <summary>
        /// Holds the current selection in Line.Lines; it is replaced by a cleared copy whenever
        /// MeshDomain is assigned a different domain.
        /// </summary>
        protected Mesh3DDomain meshDomain = new Mesh3DDomain();
        #region constructor
        public LineSelectedLayer()
        {
            // The internal task builds the selection display and resolves lines for
            // GetLineByVertex and CancelSelectedLine.
            lineTask = IocCreator.GetInstance().CreateTaskFactory().CreateLineTask();
            lineTask.IsSelected = true;
        }
        #endregion
        #region ILineLayer members
        /// <summary>
        /// 线构件
        /// </summary>
        public ILineTask Task
        {
            get
            {
                return task;
            }
            set
            {
                task = value;
            }
        }
        public Mesh3DDomain MeshDomain
        {
            get
            {
                return meshDomain;
            }
            set
            {
                // Assigning the same instance again does nothing, so the selection survives; a
                // different domain yields a clone that takes the given Positions and PositionDict
                // and starts with no selected lines.
                if (meshDomain != value)
                {
                    meshDomain = value.Clone() as Mesh3DDomain;
                    meshDomain.Positions = value.Positions;
                    meshDomain.PositionDict = value.PositionDict;
                    meshDomain.Line.Lines.Clear();
                }
            }
        }
        public string Id
        {
            get;
            set;
        }
        /// <summary>
        /// viewport list
        /// </summary>
        public ObservableCollection<Viewport3D> Viewports
        {
            get
            {
                return viewports;
            }
            set
            {
                viewports = value;
            }
        }
        /// <summary>
        /// 构造线
        /// </summary>
        public Line3D GetLineByVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            return lineTask.GetLineByVertex(vertexIndex1, vertexIndex2, vertexIndex3);
        }
        /// <summary>
        /// 新增选中线
        /// </summary>
        public Line3D SelectLine(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            // Without Task nothing can be resolved and without Viewports nothing can be shown, so
            // the call returns null and leaves the selection unchanged.
            if (this.task != null && Viewports != null)
            {
                Line3D line = task.GetLineByVertex(vertexIndex1, vertexIndex2, vertexIndex3);

                // The line is marked active even when already selected; only a line not yet in the
                // selection is added and triggers a rebuild.
                line.IsActive = true;
                if (!meshDomain.Line.Lines.Contains(line))
                {
                    meshDomain.Line.Lines.Add(line);
                    RebuildLinelayer(lineTask);
                }
                return line;
            }
            return null;
        }
        public void SelectLine(Line3D line)
        {
            // Unlike the index overload, this makes no Task or Viewports check; with Viewports
            // null the line is still recorded and appears on a later rebuild such as Show.
            line.IsActive = true;
            if (!meshDomain.Line.Lines.Contains(line))
            {
                meshDomain.Line.Lines.Add(line);
                RebuildLinelayer(lineTask);
            }
        }
        /// <summary>
        /// 重建线
        /// </summary>
        private void RebuildLinelayer(ILineTask lineTask)
        {
            // Every rebuild first removes all earlier visuals, so each viewport ends up with one
            // current wrapper; the visual is built even when Lines is empty.
            ClearVisuals();
            lineTask.Domain = meshDomain;
            if (Viewports != null)
            {
                lineTask.Domain = meshDomain;
                // One visual is built per rebuild and each viewport gets its own clone, since a
                // WPF Visual3D can have only one parent at a time.
                Visual3D vBuild = lineTask.Build2(MaterialManager.LineSelectedColor);
                Viewports.ForEach(F =>
                {
                    LineSelectedObserverVisual3D v = new LineSelectedObserverVisual3D();
                    v.Id = Id;
                    var meshView = vBuild as IMeshVisual3D;
                    meshView.ParentVisual = v;
                    v.Children.Clear();
                    v.Children.Add(meshView.Clone());
                    F.Children.Add(v);
                    selectedVisuals[F] = v;
                });
            }
        }
        /// <summary>
        /// 清除线出现
        /// </summary>
        public void ClearVisuals()
        {
            if (selectedVisuals != null)
            {
                // A wrapper is removed only if its viewport still contains it, and the map is
                // emptied either way.
                foreach (var v in selectedVisuals)
                {
                    if (v.Key.Children.Contains(v.Value))
                    {
                        v.Key.Children.Remove(v.Value);
                    }
                }
                selectedVisuals.Clear();
            }
        }
        /// <summary>
        /// dispose
        /// </summary>
        public void Dispose()
        {
            // ClearSelectedLines rebuilds, which adds fresh visuals even with no lines left, so
            // ClearVisuals runs afterwards to leave no visual behind.
            ClearSelectedLines();
            ClearVisuals();
        }
        /// <summary>
        /// 取消选线
        /// </summary>
        /// <param name="line"></param>
        public void UnselectLine(Line3D line)
        {
            // Deactivates the line even if it was not selected; the rebuild happens only when it
            // was actually removed.
            line.IsActive = false;
            if (meshDomain.Line.Lines.Contains(line))
            {
                meshDomain.Line.Lines.Remove(line);
                RebuildLinelayer(lineTask);
            }
        }
        public void ClearSelectedLines(IEnumerable<Line3D> lines)
        {
            // A null sequence is ignored without a rebuild; otherwise all given lines are removed
            // first and the display is rebuilt once.
            if (lines != null)
            {
                foreach (var v in lines)
                {
                    if (meshDomain.Line.Lines.Contains(v))
                    {
                        meshDomain.Line.Lines.Remove(v);
                    }
                }
                RebuildLinelayer(lineTask);
            }
        }
        public void ClearSelectedLines()
        {
            ClearVisuals();
            // The selection is copied into a new list because the overload removes from Line.Lines
            // and must not enumerate the list it changes.
            ClearSelectedLines(new List<Line3D>(meshDomain.Line.Lines));
        }
        private void ClearSelectedLineCollection()
        {
            meshDomain.Line.Lines.Clear();
        }
        #endregion

        #region Mesh3DInnerObserver members
        public void Update(Line3D line)
        {
            RebuildLinelayer(lineTask);
        }
        public void Show()
        {
            RebuildLinelayer(lineTask);
        }
        public void Hidden()
        {
            // Hides the display only; the selection in meshDomain is kept, so Show draws it again.
            ClearVisuals();
        }
        #endregion

        public void ChangeViewType()
        {
            // Entries whose viewport is no longer in Viewports are gathered here and removed after
            // the loop, because a Dictionary cannot change while it is enumerated.
            List<KeyValuePair<Viewport3D, Visual3D>> tempList = new List<KeyValuePair<Viewport3D, Visual3D>>();
            if (Viewports != null && selectedVisuals != null)
            {
                foreach (var item in selectedVisuals)
                {
                    if (!Viewports.Contains(item.Key))
                    {
                        if (item.Key.Children.Contains(item.Value))
                        {
                            item.Key.Children.Remove(item.Value);
                        }
                        tempList.Add(item);
                    }
                }
                foreach (var item in tempList)
                {
                    if (selectedVisuals.ContainsKey(item.Key))
                    {
                        selectedVisuals.Remove(item.Key);
                    }
                }
            }
            // The rebuild clears what remains and draws again on the current Viewports; with
            // Viewports null it only clears.
            RebuildLinelayer(lineTask);
        }

        public void CancelSelectedLine(int vertex1, int vertex2, int vertex3)
        {
            // Resolved with the internal lineTask rather than Task; the line is deselected only if
            // Contains finds it in the selection.
            Line3D line = lineTask.GetLineByVertex(vertex1, vertex2, vertex3);
            UnselectLine(line);
        }


        public void Update(Position3D p)
        {
            RebuildLinelayer(lineTask);
        }
    }
}
