/*
 * Checks a reply frame byte by byte and keeps its payload. Callers feed bytes in order to Add,
 * which checks the header, then the expected command, reads a length byte, stores that many
 * payload bytes and then checks the closing checksum byte. It returns true while more bytes are
 * needed and false when the frame is done, and it throws PacketFormatException on the first
 * mismatch.
 */
namespace Norremex.Communication
{
    class GproReturnPacket
    {
        private static readonly byte[] header = { 0x48, 0x54, 0x50 };

        private static readonly byte Checksum = 0x00;
        private readonly ResponseCommand command;
        int dataLength;
        byte[] data;
        byte checksum;

        private int idx;
        /// <summary>
        /// Three header bytes, the command, the length and the checksum make the 6. A length byte
        /// of 2 gives 8, with the payload at indices 5 and 6 and the checksum at index 7.
        /// </summary>
        private int packageLength
        {
            get
            {
                return dataLength + 6;
            }
        }
        public ResponseCommand Command { get { return command; } }
        public byte[] Data { get { return data; } }

        public GproReturnPacket(ResponseCommand command)
        {
            this.command = command;
        }

        /// <summary>
        /// 將傳送過來的資料依序排列
        /// </summary>
        /// <param name="buff"></param>
        public bool Add(byte buff)
        {
            if (idx == packageLength - 1)
            {
                // The last byte must match the wrapping byte sum of all earlier bytes. That byte
                // is not added to the sum, and idx is not advanced past it.
                if (buff - checksum == Checksum)
                {
                    return false;
                }
                throw new PacketFormatException("Checksum 錯誤");
            }
            else
                switch (idx)
                {
                    case 0:
                    case 1:
                    case 2:
                        if (buff != header[idx])
                            throw new PacketFormatException("Header 錯誤");
                        break;
                    case 3:
                        if (buff != (byte)command)
                            throw new PacketFormatException("Command 錯誤");
                        break;
                    case 4:
                        // Until this byte is read, dataLength is 0, so index 5 would count as the
                        // checksum. A length of 0 leaves an empty payload and makes index 5 the
                        // checksum.
                        dataLength += buff;
                        data = new byte[buff];
                        break;
                    default:
                        data[idx - 5] = buff;
                        break;
                }
            checksum += buff;
            idx++;
            return true;
        }

        public override string ToString()
        {
            string ret = "";
            ret += "0x48 0x54 0x50 ";
            ret = ret + string.Format("0x{0:X}", (byte)command) + " ";
            ret = ret + string.Format("0x{0:X}", dataLength) + " ";
            foreach (byte b in data)
                ret = ret + string.Format("0x{0:X}", b) + " ";
            ret = ret + string.Format("0x{0:X}", checksum) + " ";

            return ret;
        }
    }
}
