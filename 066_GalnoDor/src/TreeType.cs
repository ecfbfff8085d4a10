/*
 * Tree display modes, numbered explicitly from Tree at 1 to Single at 3.
 */
using System;
using System.Collections.Generic;

namespace GalnoDor
{
    public enum TreeType
    {
        Tree = 1,
        List = 2,
        Single=3
    }
}
