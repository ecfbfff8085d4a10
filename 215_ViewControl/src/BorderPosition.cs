/*
 * Declares an internal enum with two members, Innner and Out.
 */
namespace ViewControl
{
    #region Border
    internal enum BorderPosition
    {
        /// <summary>
        /// Innner has value zero, so it is the default for any unassigned BorderPosition.
        /// </summary>
        Innner,
        Out
    }
    #endregion
}
