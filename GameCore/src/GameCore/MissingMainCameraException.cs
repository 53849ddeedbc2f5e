/*
 * Exception that carries only a message and no other data.
 */
using System;

namespace GameCore
{
    public class MissingMainCameraException : Exception
    {
        public MissingMainCameraException(string message) : base(message)
        {
        }
    }
}
