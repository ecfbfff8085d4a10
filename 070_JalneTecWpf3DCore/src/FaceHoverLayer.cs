/*
 * Draws a hover highlight for one mesh face in every viewport of a shared collection. HoverFace
 * puts a single face into a private mesh domain. RebuildFacelayer then removes the previous
 * highlight visuals, has the constructor-created face task build geometry from that domain, and
 * adds one FaceHoverObserverVisual3D per viewport. It records each one in hoverVisuals so that
 * ClearVisuals can take it out again. Task must be set before the vertex-index lookups are used,
 * and nothing is drawn while Viewports is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Domain;
using JalneTec.Wpf3D.Tasks;
using JalneTec.Wpf3D.Framework;
using System.Collections.ObjectModel;

namespace JalneTec.Wpf3D.Core
{
    class FaceHoverLayer:IDisposable
    {
        protected IFaceTask task;
        /// <summary>
        /// Builds the highlight geometry; the Task property is used only for vertex lookups
        /// (HoverFace, GetFaceByVertex).
        /// </summary>
        private IFaceTask faceTask;
        Mesh3DDomain meshDomain = new Mesh3DDomain();
        protected ObservableCollection<Viewport3D> viewports;
        /// <summary>
        /// Maps each viewport to the highlight visual added to it, so the visual is later removed
        /// from exactly that viewport.
        /// </summary>
        public Dictionary<Viewport3D, Visual3D> hoverVisuals = new Dictionary<Viewport3D, Visual3D>();
        public FaceHoverLayer()
        {
            faceTask = IocCreator.GetInstance().CreateTaskFactory().CreateFaceTask();
            faceTask.SelectedFaceColor = MaterialManager.MeshFaceSelectedColor;
        }

        public void HoverFace(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            Face3D face = task.GetFaceByVertex(vertexIndex1, vertexIndex2, vertexIndex3);
            HoverFace(face);
        }

        public void HoverFace(Face3D f)
        {
            // Clearing first keeps at most one face in the domain, so each call replaces the
            // previous hover instead of adding to it.
            ClearFaces();
            meshDomain.Face.Faces.Add(f);
            RebuildFacelayer(faceTask);
        }

        private void RebuildFacelayer(IFaceTask faceTask)
        {
            if (Viewports != null)
            {
                ClearVisuals();
                // The builder reads faces from the private domain, so it is pointed at that domain
                // on every rebuild.
                faceTask.Domain = meshDomain;
                if (meshDomain.Face.Faces.Count > 0)
                {
                    // One geometry and one material are shared by the visuals of all viewports.
                    // Front and back both use the hover material, so the face shows from either
                    // side.
                    Geometry3D geo = faceTask.Build();
                    Material material = MaterialManager.FaceHoverMaterial;
                    Viewports.ForEach(F =>
                    {
                        FaceHoverObserverVisual3D visual3D = new FaceHoverObserverVisual3D();
                        visual3D.Id = Id;
                        GeometryModel3D geometry3D = new GeometryModel3D();
                        geometry3D.Geometry = geo;
                        geometry3D.Material = material;
                        geometry3D.BackMaterial = material;
                        visual3D.Content = geometry3D;
                        F.Children.Add(visual3D);
                        hoverVisuals[F] = visual3D;
                    });
                }
            }
        }

        public IFaceTask Task
        {
            get { return task; }
            set { task = value; }
        }

        public Mesh3DDomain MeshDomain
        {
            get
            {
                return meshDomain;
            }
            set
            {
                if (meshDomain != value)
                {
                    // The domain is cloned and its face list emptied, so no face is hovered until
                    // HoverFace is called. Positions and PositionDict are taken from the source
                    // object itself. The check is by reference, so assigning the same instance
                    // again keeps the current copy and its hovered face.
                    meshDomain = value.Clone() as Mesh3DDomain;
                    meshDomain.Positions = value.Positions;
                    meshDomain.PositionDict = value.PositionDict;
                    meshDomain.Face.Faces.Clear();
                }
            }
        }

        public string Id { get; set; }

        public ObservableCollection<Viewport3D> Viewports
        {
            get { return viewports; }
            set { viewports = value; }
        }

        public Face3D GetFaceByVertex(int vertexIndex1, int vertexIndex2, int vertexIndex3)
        {
            return task.GetFaceByVertex(vertexIndex1, vertexIndex2, vertexIndex3);
        }

        public void ClearVisuals()
        {
            if (hoverVisuals != null)
            {
                foreach (var item in hoverVisuals)
                {
                    // A visual is removed only if the viewport still holds it, since the
                    // viewport's children may have changed after it was added.
                    if (item.Key.Children.Contains(item.Value))
                        item.Key.Children.Remove(item.Value);
                }
                hoverVisuals.Clear();
            }
        }

        public void ClearHoverFaces()
        {
            ClearVisuals();
            ClearFaces();
        }

        private void ClearFaces()
        {
            meshDomain.Face.Faces.Clear();
        }

        public void Dispose()
        {
            ClearHoverFaces();
        }

        /// <summary>
        /// Hands the changed face to the builder, then redraws from whatever faces the private
        /// domain currently holds.
        /// </summary>
        public void Update(Face3D face)
        {
            faceTask.Update(face);
            RebuildFacelayer(faceTask);
        }
    }
}
