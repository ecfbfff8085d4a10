using System;

namespace ParamCommonControl
{
  
    internal interface IRefreshStoreRule
    {
        /// <summary>
        /// Raised so that listeners redraw their UI after the store rule changes.
        /// </summary>
        event Action RefreshUIEvent;
    }
}
