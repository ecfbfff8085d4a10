/*
 * Holds the shared highlight palette for the 3D views as static values: fixed colours read through
 * getters, and two DiffuseMaterial instances created on first read. Static field initializers run
 * once per type, so AnonymousLineColor reflects AuthQuery.Is3DSupportConfigColor at that moment
 * and does not follow later changes. Colours made with alpha 0x77 (119 of 255, about 47% opacity)
 * are semi-transparent; the others are opaque. FaceSelectedLayer reads FaceSelectedMaterial for
 * its drawn highlight and MeshFaceSelectedColor for its face task.
 */
using System.Windows.Media;
using System.Windows.Media.Media3D;
using ObdeVio;
using JalneTec.Wpf3D.Domain;

namespace JalneTec.Wpf3D.Core
{
    /// <summary>
    /// LineHoverColor and AnonymousFaceColor hold the same semi-transparent yellow, and
    /// VertexHoverColor has the same opaque cyan ARGB value as FaceHoverMaterial.
    /// </summary>
    public class MaterialManager
    {
        /// <summary>
        /// 边高亮颜色
        /// </summary>
        static Color lineSelectedColor = Colors.Red;

        /// <summary>
        /// 顶点高亮颜色
        /// </summary>
        static Color vertexSelectedColor = Colors.Orange;

        /// <summary>
        /// 边的选择颜色
        /// </summary>
        static Color lineHoverColor = Color.FromArgb(0x77, 0xff, 0xff, 0x00);

        /// <summary>
        /// 点的选择颜色
        /// </summary>
        static Color vertexHoverColor = Color.FromArgb(0xff, 0x00, 0xff, 0xff);

        /// <summary>
        /// 面选择颜色
        /// </summary>
        static Color meshFaceSelectedColor = Colors.DeepSkyBlue;

        /// <summary>
        /// 边选择颜色
        /// </summary>
        static Color meshLineSelectedColor = Colors.Black;

        /// <summary>
        /// 顶点选择颜色
        /// </summary>
        static Color meshVertexSelectedColor = Colors.Red;

        /// <summary>
        /// 匿名面颜色
        /// </summary>
        static Color anonymousFaceColor = Color.FromArgb(0x77, 0xff, 0xff, 0x00);

        /// <summary>
        /// 匿名线颜色
        /// </summary>
        static Color anonymousLineColor = AuthQuery.Is3DSupportConfigColor ? Colors.Black : Colors.YellowGreen;

        /// <summary>
        /// 匿名顶点颜色
        /// </summary>
        static Color anonymousVertexColor = Colors.OrangeRed;

        /// <summary>
        /// 测量顶点颜色
        /// </summary>
        static Color vertexMeasureColor = Colors.Blue;

        /// <summary>
        /// 分析顶点颜色
        /// </summary>
        static Color vertexDataColor = Colors.Green;

        /// <summary>
        /// Stays null until FaceSelectedMaterial is first read, then holds the one instance every
        /// caller shares.
        /// </summary>
        static Material faceSelectedMaterial;

        /// <summary>
        /// Filled lazily by FaceHoverMaterial in the same way.
        /// </summary>
        static Material faceHoverMaterial;

        /// <summary>
        /// 选择面材质颜色
        /// </summary>
        public static Material FaceSelectedMaterial
        {
            get
            {
                // Built only on the first read; later reads return the same object, so all
                // highlight models share one material.
                if (faceSelectedMaterial == null)
                {
                    faceSelectedMaterial = new DiffuseMaterial(new SolidColorBrush(Colors.Yellow));
                    //偶尔会导致冻结异常
                    if (faceSelectedMaterial.CanFreeze)
                    {
                        // Freezing makes the material read-only, so one instance can be used by
                        // many models and across threads; CanFreeze is checked because Freeze
                        // throws when the object cannot be frozen.
                        faceSelectedMaterial.Freeze();
                    }
                }

                return MaterialManager.faceSelectedMaterial;
            }
        }
        /// <summary>
        /// 选择线颜色
        /// </summary>
        public static Color LineSelectedColor
        {
            get
            {
                return MaterialManager.lineSelectedColor;
            }
        }
        /// <summary>
        /// 选择顶点颜色
        /// </summary>
        public static Color VertexHoverColor
        {
            get
            {
                return MaterialManager.vertexHoverColor;
            }

        }
        /// <summary>
        /// 选择顶点颜色
        /// </summary>
        public static Color VertexSelectedColor
        {
            get
            {
                return MaterialManager.vertexSelectedColor;
            }
        }
        /// <summary>
        /// 高亮线颜色
        /// </summary>
        public static Color LineHoverColor
        {
            get
            {
                return MaterialManager.lineHoverColor;
            }

        }
        /// <summary>
        /// 高亮面材质颜色
        /// </summary>
        public static Material FaceHoverMaterial
        {
            get
            {
                if (faceHoverMaterial == null)
                {
                    // Opaque cyan: full alpha, no red, full green and blue.
                    faceHoverMaterial = new DiffuseMaterial(new SolidColorBrush(Color.FromArgb(0xFF, 0x00, 0xFF, 0xFF)));
                    //偶尔会导致冻结异常
                    if (faceHoverMaterial.CanFreeze)
                    {
                        // Frozen for the same sharing reason as FaceSelectedMaterial.
                        faceHoverMaterial.Freeze();
                    }

                }

                return MaterialManager.faceHoverMaterial;
            }
        }
        /// <summary>
        /// 选择面颜色
        /// </summary>
        public static Color MeshFaceSelectedColor
        {
            get
            {
                return MaterialManager.meshFaceSelectedColor;
            }
        }
        /// <summary>
        /// 选择线颜色
        /// </summary>
        public static Color MeshLineSelectedColor
        {
            get
            {
                return MaterialManager.meshLineSelectedColor;
            }
        }
        /// <summary>
        /// 选择顶点颜色
        /// </summary>
        public static Color MeshVertexSelectedColor
        {
            get
            {
                return MaterialManager.meshVertexSelectedColor;
            }
        }

        /// <summary>
        /// 匿名面颜色
        /// </summary>
        public static Color AnonymousFaceColor
        {
            get
            {
                return anonymousFaceColor;
            }
        }

        /// <summary>
        /// 匿名线颜色
        /// </summary>
        public static Color AnonymousLineColor
        {
            get
            {
                return anonymousLineColor;
            }
        }

        /// <summary>
        /// 匿名顶点颜色
        /// </summary>
        public static Color AnonymousVertexColor
        {
            get
            {
                return anonymousVertexColor;
            }
        }

        /// <summary>
        /// 测量顶点颜色
        /// </summary>
        public static Color VertexMeasureColor
        {
            get
            {
                return vertexMeasureColor;
            }
        }

        /// <summary>
        /// 分析顶点颜色
        /// </summary>
        public static Color VertexDataColor
        {
            get
            {
                return vertexDataColor;
            }
        }
    }
}
