/*
 * Stand-in for the outside sensor vendor's arguments of the mapping library's "done" signal: the
 * result of the finished mapping run.
 */
using System;
using MagFieldMapper;

namespace Xsens
{
    public class MfmDoneEventArgs : EventArgs
    {
        public MfmDoneEventArgs(XsMfmResultValue result)
        {
            Result = result;
        }

        public XsMfmResultValue Result { get; }
    }
}
