// Stand-in for NVelocity (not served): the engine's error.
using System;

namespace NVelocity.Runtime
{
    public class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message)
        {
        }
    }
}
