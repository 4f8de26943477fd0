using System;
using RestSharp;

namespace DorraVex.Core.Exceptions
{
    /// <summary>
    /// The server answered with an error; its message is the server's, and the exchange that
    /// gave it is kept for the caller.
    /// </summary>
    public class BadResponceException : Exception
    {
        public BadResponceException(string message) : base(message)
        {
        }

        public IRestRequest Request { get; set; }

        public IRestResponse Response { get; set; }
    }
}
