// Stand-in for NDde's DdeException (the Windows DDE client library is not available here): thrown
// by the stand-in DdeClient when a topic or an item is not served.
using System;

namespace NDde
{
    public class DdeException : Exception
    {
        public DdeException(string message) : base(message)
        {
        }
    }
}
