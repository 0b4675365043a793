/*
 * Exception for received bytes that do not form a valid packet; ReturnPacket throws it when the
 * header, device ID or final checksum does not match.
 */
using System;

namespace Norremex.Communication
{
    [Serializable]
    public class PacketFormatException : System.Exception
    {
        public PacketFormatException() : base("Packet IsNot Format."){ }
        public PacketFormatException(string message) : base(message) { }
        public PacketFormatException(string message, Exception inner) : base(message, inner) { }
        protected PacketFormatException(
        System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
