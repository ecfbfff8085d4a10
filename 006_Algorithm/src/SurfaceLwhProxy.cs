/*
 * A box-shaped measurement surface whose three dimensions and five per-face point counts are
 * stored on Group. Changing a dimension calls UpdateAreaParameters. Changing a face count rebuilds
 * all input items from a list of (face, count) pairs via InternalResetInputItems, then calls
 * ChangeCollection. At initialization the items are built once without ChangeCollection.
 * UpdateArea is empty here for derived shapes to override, and GetPointCount gives them the count
 * for a face.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    public class SurfaceLwhProxy : BaseSurfaceProxy
    {
        #region 构造函数
        /// <summary>
        /// Faces 3 to 5 start enabled. These flags only raise notification when toggled.
        /// </summary>
        public SurfaceLwhProxy()
            : base()
        {
            IsFace3Enabled = true;
            IsFace4Enabled = true;
            IsFace5Enabled = true;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Base initialization runs first. Items are then built from the current face counts
        /// without calling ChangeCollection.
        /// </summary>
        public override void OnInitialization()
        {
            base.OnInitialization();
            InternalUpdateFaces();
        }
        #endregion

        #region 长宽高

        /// <summary>
        /// Length is stored in Group.SurfaceW, Width in SurfaceD and Height in SurfaceH. Each
        /// setter acts only on a real change and updates the area parameters before notifying.
        /// </summary>
        public double Length
        {
            get
            {
                return Group.SurfaceW;
            }
            set
            {
                if (Group.SurfaceW != value)
                {
                    Group.SurfaceW = value;
                    UpdateAreaParameters();
                    OnPropertyChanged("Length");
                }
            }
        }
        public double Width
        {
            get
            {
                return Group.SurfaceD;
            }
            set
            {
                if (Group.SurfaceD != value)
                {
                    Group.SurfaceD = value;
                    UpdateAreaParameters();
                    OnPropertyChanged("Width");
                }
            }
        }

        public double Height
        {
            get
            {
                return Group.SurfaceH;
            }
            set
            {
                if (Group.SurfaceH != value)
                {
                    Group.SurfaceH = value;
                    UpdateAreaParameters();
                    OnPropertyChanged("Height");
                }
            }
        }

        #endregion

        #region 每面测点数量

        /// <summary>
        /// Counts live in Group.Count1Of5 to Count5Of5. A change to any face rebuilds every input
        /// item, not just that face's.
        /// </summary>
        public int Face1
        {
            get
            {
                return Group.Count1Of5;
            }
            set
            {
                if (Group.Count1Of5 != value)
                {
                    Group.Count1Of5 = value;
                    UpdateFaces();
                    OnPropertyChanged("Face1");
                }
            }
        }
        public int Face2
        {
            get
            {
                return Group.Count2Of5;
            }
            set
            {
                if (Group.Count2Of5 != value)
                {
                    Group.Count2Of5 = value;
                    UpdateFaces();
                    OnPropertyChanged("Face2");
                }
            }
        }
        public int Face3
        {
            get
            {
                return Group.Count3Of5;
            }
            set
            {
                if (Group.Count3Of5 != value)
                {
                    Group.Count3Of5 = value;
                    UpdateFaces();
                    OnPropertyChanged("Face3");
                }
            }
        }
        public int Face4
        {
            get
            {
                return Group.Count4Of5;
            }
            set
            {
                if (Group.Count4Of5 != value)
                {
                    Group.Count4Of5 = value;
                    UpdateFaces();
                    OnPropertyChanged("Face4");
                }
            }
        }
        public int Face5
        {
            get
            {
                return Group.Count5Of5;
            }
            set
            {
                if (Group.Count5Of5 != value)
                {
                    Group.Count5Of5 = value;
                    UpdateFaces();
                    OnPropertyChanged("Face5");
                }
            }
        }

        #endregion
        /// <summary>
        /// Maps face indexes 1 to 5 to their counts. Any other index, including 0 from an unparsed
        /// face string, gives 0.
        /// </summary>
        protected int GetPointCount(int faceIndex)
        {
            int count = 0;
            switch (faceIndex)
            {
                case 1:
                    count = Face1;
                    break;
                case 2:
                    count = Face2;
                    break;
                case 3:
                    count = Face3;
                    break;
                case 4:
                    count = Face4;
                    break;
                case 5:
                    count = Face5;
                    break;
            }
            return count;
        }

        #region 是否增加面布点
        private bool isFace3Enabled;
        /// <summary>
        /// 获取或设置是否增加测试表面3
        /// </summary>
        public bool IsFace3Enabled
        {
            get
            {
                return isFace3Enabled;
            }
            set
            {
                if (isFace3Enabled != value)
                {
                    isFace3Enabled = value;
                    OnPropertyChanged("IsFace3Enabled");
                }
            }
        }
        private bool isFace4Enabled;
        /// <summary>
        /// 获取或设置是否增加测试表面4
        /// </summary>
        public bool IsFace4Enabled
        {
            get
            {
                return isFace4Enabled;
            }
            set
            {
                if (isFace4Enabled != value)
                {
                    isFace4Enabled = value;
                    OnPropertyChanged("IsFace4Enabled");
                }
            }
        } private bool isFace5Enabled;
        /// <summary>
        /// 获取或设置是否增加测试表面5
        /// </summary>
        public bool IsFace5Enabled
        {
            get
            {
                return isFace5Enabled;
            }
            set
            {
                if (isFace5Enabled != value)
                {
                    isFace5Enabled = value;
                    OnPropertyChanged("IsFace5Enabled");
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Rebuilds the items and then calls ChangeCollection; the face-count setters use this.
        /// </summary>
        private void UpdateFaces()
        {
            InternalUpdateFaces();
            ChangeCollection();
        }

        private void InternalUpdateFaces()
        {
            var faces = GetFaces();
            InternalResetInputItems(faces);
        }
        #endregion

        /// <summary>
        /// No area work at this level.
        /// </summary>
        protected override void UpdateArea()
        {

        }

        #region Private Methods
        /// <summary>
        /// Always yields five pairs in face order, faces with a count of 0 included. Example:
        /// counts 2,2,0,1,3 give (1,2),(2,2),(3,0),(4,1),(5,3).
        /// </summary>
        private List<Tuple<int, int>> GetFaces()
        {
            var faces = new List<Tuple<int, int>>();
            //面序号和个数
            AddFace(faces, 1, Face1);
            AddFace(faces, 2, Face2);
            AddFace(faces, 3, Face3);
            AddFace(faces, 4, Face4);
            AddFace(faces, 5, Face5);
            return faces;
        }

        private void AddFace(List<Tuple<int,int>> list, int num, int count)
        {
            list.Add(new Tuple<int, int>(num, count));
        }
        #endregion
    }
}
