/*
 * Thrown by the back services for unknown entity types or document ids.
 */
using System;

namespace BlazorParameter.Commons.Exceptions
{
    public class ParametrableException : Exception
    {
        public ParametrableException(string message) : base(message)
        {
        }
    }
}
