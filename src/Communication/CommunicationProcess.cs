/*
 * Wraps a Communicator with one method per device command: each method builds a small payload,
 * sends it through comm.CMD, checks the reply length and reads the first reply byte as the
 * device's answer. The version queries decode their reply into Global.Informations, whose
 * FwVersion and BLVersion setters raise PropertyChanged. Several yes/no commands return a nullable
 * bool, where null means no reply or a reply of the wrong length and false means the device
 * answered with something other than the success byte. The methods share only the comm link, and
 * SendReset is the one method here that closes it.
 */
using Norremex.GH57.Struct;
using System;

namespace Norremex.Communication
{
    internal class CommunicationProcess
    {
        /// <summary>
        /// Optional callback of the nested DelegateDefine type, set only through the second
        /// constructor; it stays null when the one-argument constructor is used.
        /// </summary>
        public CommunicationProcess.DelegateDefine DelegateObj;
        /// <summary>
        /// Every command goes through this link, so it must be set before any method is called.
        /// </summary>
        private Communicator comm;

        public CommunicationProcess(Communicator comm)
        {
            this.comm = comm;
        }

        public CommunicationProcess(Communicator comm, CommunicationProcess.DelegateDefine DelegateObj)
        {
            this.comm = comm;
            this.DelegateObj = DelegateObj;
        }

        /// <summary>
        /// Casts the single reply byte straight to BootState, so a byte with no matching member
        /// still comes back as that numeric value; BootState.NULL marks no reply or a reply not
        /// exactly one byte long.
        /// </summary>
        public BootState AskBootState()
        {
            byte[] buffer = this.comm.CMD(Command.AskBootState);
            if (buffer == null || buffer.Length != 1)
                return BootState.NULL;
            return (BootState)buffer[0];
        }

        /// <summary>
        /// Expects exactly four reply bytes: bytes 3 and 2 become the first two version numbers,
        /// and bytes 0–1, read as a 16-bit integer in host byte order, become the third. On a
        /// little-endian host the reply 05 00 03 01 stores {1, 3, 5}. On a bad reply FwVersion is
        /// left untouched and false is returned.
        /// </summary>
        public bool AskVersion()
        {
            byte[] buffer = this.comm.CMD(Command.AskAppVersion);
            if (buffer == null || buffer.Length != 4)
                return false;
            Global.Informations.FwVersion = new int[3]
            {
                buffer[3],
                buffer[2],
                BitConverter.ToInt16(buffer, 0)
            };
            return true;
        }

        /// <summary>
        /// Sends the same command as AskVersion but returns only reply byte 3 and stores nothing; 0
        /// stands for no reply or a reply not four bytes long, so it cannot be told apart from a
        /// real byte value of 0.
        /// </summary>
        public int AskKeyVersion()
        {
            byte[] buffer = this.comm.CMD(Command.AskAppVersion);
            if (buffer == null || buffer.Length != 4)
                return 0;
            return buffer[3];
        }

        /// <summary>
        /// Sends the target BootState as one byte. A reply byte of 1 closes the link before true is
        /// returned, so later commands go through a link this method has closed; any other byte is
        /// logged and gives false, and a missing or wrong-length reply gives null without logging.
        /// </summary>
        public bool? SendReset(BootState bootState)
        {
            byte[] writeBuffer = new byte[1] { (byte)bootState };
            byte[] buffer = this.comm.CMD(Command.SendReset, writeBuffer);
            if (buffer == null || buffer.Length != 1)
                return null;
            if (buffer[0] == 1)
            {
                this.comm.Close();
                return true;
            }
            Log.ToConsole(LogMsgType.Error, "Failed for Reset To " + bootState + "; at Norremex.CommunicationProcess.SendReset");
            return false;
        }

        /// <summary>
        /// Decodes the reply exactly as AskVersion does but stores it in BLVersion, so the same
        /// four-byte layout and length rule apply.
        /// </summary>
        public bool AskBLVersion()
        {
            byte[] buffer = this.comm.CMD(Command.AskBLVersion);
            if (buffer == null || buffer.Length != 4)
                return false;
            Global.Informations.BLVersion = new int[3]
            {
                buffer[3],
                buffer[2],
                BitConverter.ToInt16(buffer, 0)
            };
            return true;
        }

        /// <summary>
        /// Builds the payload as the version byte followed by the whole key, so a 16-byte key makes
        /// a 17-byte payload; a null key throws at key.Length before anything is sent. Unlike most
        /// commands here, success is a reply byte of 0, and any nonzero byte is logged and returns
        /// false.
        /// </summary>
        public bool CheckUpdateKey(byte version, byte[] key)
        {
            byte[] payload = new byte[key.Length + 1];
            payload[0] = version;
            Array.Copy(key, 0, payload, 1, key.Length);
            byte[] buffer = this.comm.CMD(Command.CheckUpdateKey, payload);
            if (buffer == null)
                return false;
            // A wrong reply length is only logged; an empty reply is a failure.
            if (buffer.Length != 1)
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + buffer.Length + " ; at Norremex.Meditate.MA1.CommunicationProcess.CheckUpdateKey");
            if (buffer.Length == 0)
                return false;
            if (buffer[0] == 0)
                return true;
            Log.ToConsole(LogMsgType.Error, "Failed to set Binary Size; at Norremex.Meditate.MA1.CommunicationProcess.CheckUpdateKey");
            return false;
        }

        /// <summary>
        /// Sends the size as four bytes in host order, so on a little-endian host 70000 goes out as
        /// 70 11 01 00. A reply that is not one byte long is logged, yet a longer reply is still
        /// judged by its first byte, where 1 means success.
        /// </summary>
        public bool SetBinarySize(int size)
        {
            byte[] buffer = this.comm.CMD(Command.SetBirarySize, BitConverter.GetBytes(size));
            if (buffer == null)
                return false;
            if (buffer.Length != 1)
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + buffer.Length + " ; at Norremex.GH57.CommunicationProcess.AskPacketSize");
            if (buffer.Length == 0)
                return false;
            if (buffer[0] == 1)
                return true;
            Log.ToConsole(LogMsgType.Error, "Failed to set Binary Size; at Norremex.GH57.CommunicationProcess.SetBinarySize");
            return false;
        }

        public short AskPacketSize()
        {
            byte[] buffer = this.comm.CMD(Command.AskPacketSize);
            // Returns -1 when there is no reply or fewer than two bytes. A longer reply is only
            // logged.
            if (buffer == null)
                return -1;
            if (buffer.Length != 2)
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + buffer.Length + " ; at Norremex.GH57.CommunicationProcess.AskPacketSize");
            if (buffer.Length < 2)
                return -1;
            // With a longer reply only the first two bytes are read, in host byte order; on a
            // little-endian host the reply 00 01 gives 256.
            return BitConverter.ToInt16(buffer, 0);
        }

        /// <summary>
        /// Passes tdata with offset and count to comm.CMD, so a slice of a larger buffer is sent
        /// without copying it here. Any reply not exactly one byte long is a failure, stricter than
        /// SetBinarySize and AskPacketSize, and only a byte of 1 counts as success.
        /// </summary>
        public bool SendBinary(byte[] tdata, int offset, int count)
        {
            byte[] buffer = this.comm.CMD(Command.SendBirary, tdata, offset, count);
            if (buffer == null)
                return false;
            if (buffer.Length != 1)
            {
                Log.ToConsole(LogMsgType.Error, "Return Data Length Failed : " + buffer.Length + " ; at Norremex.GH57.CommunicationProcess.SendBinary");
                return false;
            }
            if (buffer[0] == 1)
                return true;
            Log.ToConsole(LogMsgType.Error, "Failed to send firmware birary data; at Norremex.GH57.CommunicationProcess.SendBinary");
            return false;
        }

        /// <summary>
        /// Returns a plain bool: no reply, a wrong-length reply and every byte except 1 all give
        /// false, and nothing is logged.
        /// </summary>
        public bool SendUISource(byte UISource)
        {
            byte[] writeBuffer = new byte[1] { UISource };
            byte[] buffer = this.comm.CMD(Command.SendUISource, writeBuffer);
            if (buffer == null || buffer.Length != 1)
                return false;
            switch (buffer[0])
            {
                case 0:
                    return false;
                case 1:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The int goes out as four bytes in host order, so on a little-endian host 1234 is sent as
        /// D2 04 00 00. A missing or wrong-length reply gives null, a byte of 1 gives true, and any
        /// other byte is logged and gives false.
        /// </summary>
        public bool? SetPassword(int password)
        {
            byte[] writeBuffer = BitConverter.GetBytes(password);
            byte[] buffer = this.comm.CMD(Command.SetPassword, writeBuffer);
            if (buffer == null || buffer.Length != 1)
                return null;
            if (buffer[0] == 1)
                return true;
            Log.ToConsole(LogMsgType.Error, "Failed To SetPassword; at Norremex.CommunicationProcess.SetPassword");
            return false;
        }

        /// <summary>
        /// Sends the array as given, with no length check here, so the caller decides the byte
        /// layout; the reply is judged as in the int overload.
        /// </summary>
        public bool? SetPassword(byte[] password)
        {
            byte[] buffer = this.comm.CMD(Command.SetPassword, password);
            if (buffer == null || buffer.Length != 1)
                return null;
            if (buffer[0] == 1)
                return true;
            Log.ToConsole(LogMsgType.Error, "Failed To SetPassword : " + password + "; at Norremex.CommunicationProcess.SetPassword");
            return false;
        }

        /// <summary>
        /// Encodes the password like SetPassword(int) and uses the same three outcomes: null for no
        /// usable reply, true for 1, and false with a log entry otherwise.
        /// </summary>
        public bool? CheckPassword(int password)
        {
            byte[] writeBuffer = BitConverter.GetBytes(password);
            byte[] buffer = this.comm.CMD(Command.CheckPassword, writeBuffer);
            if (buffer == null || buffer.Length != 1)
                return null;
            if (buffer[0] == 1)
                return true;
            Log.ToConsole(LogMsgType.Error, "Failed To CheckPassword; at Norremex.CommunicationProcess.CheckPassword");
            return false;
        }

        /// <summary>
        /// Sends the command with no payload; null means no reply or not exactly one byte, and any
        /// byte other than 1 is logged and gives false.
        /// </summary>
        public bool? sendBinding()
        {
            byte[] buffer = this.comm.CMD(Command.SendBinding);
            if (buffer == null || buffer.Length != 1)
                return null;
            if (buffer[0] == 1)
                return true;
            Log.ToConsole(LogMsgType.Error, "Failed To sendBinding ; at Norremex.CommunicationProcess.sendBinding");
            return false;
        }

        /// <summary>
        /// Same payload-free pattern and three outcomes as sendBinding.
        /// </summary>
        public bool? sendCustomFailSafe()
        {
            byte[] buffer = this.comm.CMD(Command.SendCustomFailSafe);
            if (buffer == null || buffer.Length != 1)
                return null;
            if (buffer[0] == 1)
                return true;
            Log.ToConsole(LogMsgType.Error, "Failed To sendCustomFailSafe ; at Norremex.CommunicationProcess.sendCustomFailSafe");
            return false;
        }

        public delegate void DelegateDefine();
    }
}
