/*
 * Named list type for Signal objects, adding no members beyond List.
 */
using System.Collections.Generic;
using Algorithm;

namespace ZalneBex
{
    public class SigList : List<Signal>
    {
        public SigList()
        {
        }
    }
}
