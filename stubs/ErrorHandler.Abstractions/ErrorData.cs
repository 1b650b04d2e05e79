// Stand-in for ErrorHandler.Abstractions (served by no registry): the body of an error answer.
using System;

namespace ErrorHandler.Abstractions
{
    public class ErrorData
    {
        public ErrorData(string message, bool isFunctional)
        {
            Message = message;
            IsFunctional = isFunctional;
        }

        public ErrorData(Exception exception) : this(exception.Message, false)
        {
        }

        public string Message { get; }

        public bool IsFunctional { get; }
    }
}
