/*
 * Holds string constants: a "y=" prefix and two format patterns that join values with a literal
 * "x".
 */
namespace ParamSetup
{
    /// <summary>
    /// 常量定义类
    /// </summary>
    public class ConstantDefine
    {
        public const string YEQUAL = "y=";
        public const string ZERO_X_ONE = "{0}x{1}";
        public const string ZERO_X = "{0}x";
        public ConstantDefine()
        {
        }
    }
}
