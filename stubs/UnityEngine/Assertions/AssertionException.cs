// Stand-in for the assertion library's exception.
using System;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        readonly string _userMessage;

        public AssertionException(string message, string userMessage) : base(message) { _userMessage = userMessage; }

        public override string Message => string.IsNullOrEmpty(_userMessage) ? base.Message : _userMessage + "\n" + base.Message;
    }
}
