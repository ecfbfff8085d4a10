/*
 * Routed event arguments that carry a single integer index along with the standard routed event
 * data; handlers read it through Index.
 */
namespace Display{
    public class IndexRoutedEventArgs : System.Windows.RoutedEventArgs
    {
        /// <summary>
        /// Backing value for Index, which is zero until the setter runs.
        /// </summary>
        private int ap;

        public int Index
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ap;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                ap = value;
            }
        }
    }
}
