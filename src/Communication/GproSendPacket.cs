using System;

namespace Norremex.Communication
{
    /// <summary>
    /// One command in the layout GproReturnPacket checks: 0x48 0x54 0x50, command, 1-byte payload
    /// length, payload, then the sum of all bytes before it, mod 256.
    /// </summary>
    class GproSendPacket
    {
        private static readonly byte[] header = { 0x48, 0x54, 0x50 };

        private readonly byte[] packet;

        public byte[] Packet { get { return packet; } }

        public GproSendPacket(Command command, byte[] tData, int offset, int count)
        {
            packet = new byte[count + 6];
            Array.Copy(header, 0, packet, 0, header.Length);
            packet[3] = (byte)command;
            packet[4] = (byte)count;
            Array.Copy(tData, offset, packet, 5, count);

            byte checksum = 0;
            for (int i = 0; i < packet.Length - 1; i++) checksum += packet[i];
            packet[packet.Length - 1] = checksum;
        }

        public override string ToString()
        {
            string ret = "";
            foreach (byte b in packet)
                ret = ret + string.Format("0x{0:X}", b) + " ";
            return ret;
        }
    }
}
