/*
 * Plain data holder for one software package entry: eight string properties naming the system
 * software, the package, the module and the menu that the entry belongs to. The class has no
 * logic; it only carries these values between the code that fills it and the code that reads it.
 */
using System.Runtime.CompilerServices;


namespace Algorithm
{
    /// <summary>
    /// 软件包信息
    /// </summary>
    public class SoftPackageInfo
    {   
        /// <summary>
        /// 系统软件类型
        /// </summary>
        public string SoftType
        {
            // The property is not given a value in the constructor, so it stays null until set;
            // every other string property here also starts as null.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// 系统软件名称
        /// </summary>
        public string SoftName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// 软件包类型
        /// </summary>
        public string PackageType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// 软件包名称
        /// </summary>
        public string PackageName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// 菜单路径
        /// </summary>
        public string MenuPath
        {
            // The string is kept exactly as given; this class neither splits it into parts nor
            // checks its form.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// 模块类型
        /// </summary>
        public string ModuleType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// 模块名称
        /// </summary>
        public string ModuleName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// 菜单名称
        /// </summary>
        public string MenuName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// 创建新的软件配置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SoftPackageInfo()
        {
        }
    }
}
