/*
 * Value-type record of a module's ID, name, DLL name and class name.
 */
namespace MilaRix
{
    public struct ModuleInfo
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string DllName { get; set; }
        public string ClassName { get; set; }
    }
}
