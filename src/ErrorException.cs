/*
 * Exception whose message is an Error's Description and which carries that Error; only this
 * assembly can create it.
 */
using System;

namespace FendaLin.Basic
{
    public class ErrorException : Exception
    {
        Error _error;

        public FendaLin.Basic.Error Error
        {
            get
            {
                return _error;
            }
        }

        /// <summary>
        /// Takes the Error's own inner exception as the cause.
        /// </summary>
        internal ErrorException(Error error)
            : base(error.Description, error.InnerException)
        {
            _error = error;
        }
        internal ErrorException(Error error, Exception innerException)
            : base(error.Description, innerException)
        {
            _error = error;
        }
    }
}
