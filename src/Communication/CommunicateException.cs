using System;

namespace Norremex.Communication
{
    [Serializable]
    public class CommunicateException : System.Exception
    {
        /// <summary>
        /// Without a message, the exception carries a fixed text.
        /// </summary>
        public CommunicateException() : base("Packet IsNot Format."){ }
        public CommunicateException(string message) : base(message) { }
        public CommunicateException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Serialization constructor required for the [Serializable] exception to round-trip.
        /// </summary>
        protected CommunicateException(
        System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
