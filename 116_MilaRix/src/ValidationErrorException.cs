/*
 * Exception that carries its text in a separate settable ErrorMessage property rather than in
 * Message.
 */
using System;

namespace MilaRix
{
    public class ValidationErrorException : Exception
    {
        public ValidationErrorException(string errorMessage)
        {
            this.ErrorMessage = errorMessage;
        }

        public string ErrorMessage
        {
            get;
            set;
        }
    }
}
