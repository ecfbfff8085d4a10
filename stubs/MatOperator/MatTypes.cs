// Stand-in for MatOperator.IO.Types (MatChar, MatArrayType) of the MatOperator library, which no
// registry serves. Values of MatArrayType are the MAT-file (level 5) array class numbers.
namespace MatOperator.IO.Types
{
    public enum MatArrayType
    {
        mxDOUBLE_CLASS = 6,
    }

    /// <summary>
    /// A named text variable of a .mat file
    /// </summary>
    public class MatChar
    {
        public string Name { get; private set; }
        public string Value { get; private set; }

        public MatChar(string name, string value)
        {
            Name = name;
            Value = value ?? "";
        }
    }
}
