/*
 * Serializable Exception subclass that adds nothing beyond the standard empty, message, and
 * message-with-inner-exception constructors.
 */
using System;

namespace DalteNo.Model.Exceptions
{
    [Serializable]
    class WrongInputException : Exception
    {
        public WrongInputException() { }
        public WrongInputException(string message) : base(message) { }
        public WrongInputException(string message, Exception inner) : base(message, inner) { }
    }
}
