/*
 * Rebuilds one reply packet from the serial stream: feed each received byte to Add until it
 * returns false, then read Data. Byte 0 must match Communicator.Header and byte 2
 * Communicator.DeviceID, bytes 4 and 5 give the payload length low byte first, and the payload
 * fills bytes 6 onward. Every byte is XORed into a running checksum that is checked when the last
 * byte arrives.
 */
using System.IO.Ports; 

namespace Norremex.Communication
{
    class ReturnPacket
    {
        private readonly byte Header;
        private readonly byte Checksum;        
        private readonly byte DeviceID;
        private readonly Command command;

        /// <summary>
        /// The XOR of 0x3F and all packet bytes must equal Communicator.Checksum.
        /// </summary>
        private byte checksum = 0x3F;
        private int dataLength = 0;

        private byte[] data = null;
        private int idx = 0;

        /// <summary>
        /// Example: length bytes 0x03, 0x00 give dataLength 3 and a nine-byte packet.
        /// </summary>
        private int packageLength { get { return dataLength + 6; } }

        public Command Command { get { return command; } }
        public byte[] Data { get { return data; } }
        public ReturnPacket(Command command)
        {
            this.command = command;
            Header   = Communicator.Header;
            Checksum = Communicator.Checksum;            
            DeviceID = Communicator.DeviceID;
        }

        public bool Add(byte buff)
        {
            checksum ^= buff;
            
            switch (idx)
            {
                case 0x00: 
                    if ( buff != Header) throw new PacketFormatException("Header 錯誤");
                    break;

                case 0x02: 
                    if (buff != DeviceID) throw new PacketFormatException("DeviceID 錯誤");
                    break;

                case 0x04:
                    dataLength += buff;
                    break;

                case 0x05:
                    dataLength += buff<<8;
                    data = new byte[dataLength];
                    break;

                case 0x01:
                case 0x03:
                    break;

                default:
                    data[idx-6] = buff;
                    break;
            }

            idx++;

            // packageLength is at least 6, so this cannot match before the length bytes are read;
            // an empty payload ends at byte 6.
            if (idx == packageLength)
            {
                if (checksum != Checksum) throw new PacketFormatException("Checksum 錯誤");
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            string str = "";
            foreach (var i in data) str += string.Format("0x{0:X}",i) + " ";
            return str;
        }
    }
}
