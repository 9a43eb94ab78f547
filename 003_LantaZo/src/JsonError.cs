using System;

namespace LantaZo
{
    /// <summary>
    /// The service's JSON interface answered without success; the message is its error text.
    /// </summary>
    public class JsonError : Exception
    {
        public JsonError(string error)
            : base(error)
        {
        }
    }
}
