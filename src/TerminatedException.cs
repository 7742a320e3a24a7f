/*
 * Thrown with a fixed message and the original error as cause when script execution is terminated.
 */
using System;

namespace FendaLin.Basic
{
    public class TerminatedException : Exception
    {
        internal TerminatedException(Exception e)
            : base("Basic execution terminated.",e)
        { }
    }
}
