/*
 * Exception type carrying a message plus the inner exception that caused it.
 */
using System;

namespace LantaZo
{
    public class UnableToResolveFilenameException : Exception
    {
        /// <summary>
        /// The only constructor; both arguments go straight to Exception's constructor.
        /// </summary>
        public UnableToResolveFilenameException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
