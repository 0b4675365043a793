// Stand-in for the device, for the tests on Linux only. It opens a pseudo-terminal whose slave
// path is its PortName, reads framed commands from the master side on a thread of its own and
// answers each from its own state, in ReturnPacket's layout, or in GproReturnPacket's for a
// command that came in the 0x48 0x54 0x50 framing. It serves the commands that
// CommunicationProcess and Communicator.Gpro_CMD send; any other command gets no answer.
// GarbledReplies spoils the header of that many next replies. Unplug closes the master side,
// so the slave path disappears.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Norremex.Communication;

namespace Norremex.Stubs
{
    class StandInDevice
    {
        private const int O_RDWR = 2;
        private const int O_NOCTTY = 0x100;
        private const short POLLIN = 1;

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] private static extern int close(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int poll(PollFd[] fds, uint nfds, int timeout);

        private readonly int master;
        private readonly Thread thread;
        private volatile bool plugged = true;
        private readonly object state = new object();

        private byte[] updateKey;
        private byte[] password;
        private int binarySize;
        private readonly List<byte> image = new List<byte>();
        private readonly Dictionary<Command, byte[]> kept = new Dictionary<Command, byte[]>();

        public string PortName { get; private set; }
        public BootState BootState { get; private set; }
        public int[] FwVersion = { 2, 3, 517 };
        public int[] BLVersion = { 1, 4, 9 };
        public short PacketSize = 64;
        public int GarbledReplies;
        public readonly ushort[] Radios = new ushort[12];
        public readonly float[] SetupDatas = new float[62];
        public readonly float[] ParamDatas = new float[62];

        public StandInDevice()
        {
            master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new IOException("No pseudo-terminal: errno " + Marshal.GetLastWin32Error());
            PortName = Marshal.PtrToStringAnsi(ptsname(master));
            BootState = BootState.Application;
            for (int i = 0; i < 62; i++)
            {
                SetupDatas[i] = i;
                ParamDatas[i] = i * 1.5f + 0.25f;
            }
            for (int i = 0; i < 12; i++)
                Radios[i] = (ushort)(1000 + i);

            thread = new Thread(Run) { IsBackground = true };
            thread.Start();
        }

        public void SetUpdateKey(byte version, byte[] key)
        {
            lock (state)
            {
                updateKey = new byte[key.Length + 1];
                updateKey[0] = version;
                Array.Copy(key, 0, updateKey, 1, key.Length);
            }
        }

        public int BinarySize { get { lock (state) return binarySize; } }

        public byte[] Image { get { lock (state) return image.ToArray(); } }

        /// <summary>
        /// The payload last sent with a command that the device keeps, or null.
        /// </summary>
        public byte[] Kept(Command command)
        {
            lock (state)
            {
                byte[] payload;
                return kept.TryGetValue(command, out payload) ? payload : null;
            }
        }

        public void Unplug()
        {
            if (!plugged)
                return;
            plugged = false;
            thread.Join();
            close(master);
        }

        /// <summary>
        /// Blocks until one byte is read. While the program has the port closed, reading the master
        /// fails: it waits and reads again.
        /// </summary>
        private byte ReadByte()
        {
            byte[] one = new byte[1];
            PollFd[] fds = { new PollFd { fd = master, events = POLLIN } };
            while (plugged)
            {
                if (poll(fds, 1, 100) > 0 && (long)read(master, one, (IntPtr)1) == 1)
                    return one[0];
                if (fds[0].revents != 0)
                    Thread.Sleep(20);
            }
            throw new OperationCanceledException();
        }

        private byte[] ReadBytes(int count)
        {
            byte[] bytes = new byte[count];
            for (int i = 0; i < count; i++)
                bytes[i] = ReadByte();
            return bytes;
        }

        private void Write(byte[] packet)
        {
            if (GarbledReplies > 0)
            {
                GarbledReplies--;
                packet[0] ^= 0xFF;
            }
            int done = 0;
            while (done < packet.Length)
            {
                byte[] rest = new byte[packet.Length - done];
                Array.Copy(packet, done, rest, 0, rest.Length);
                long n = (long)write(master, rest, (IntPtr)rest.Length);
                if (n <= 0)
                    return;
                done += (int)n;
            }
        }

        private void Run()
        {
            try
            {
                while (plugged)
                {
                    byte first = ReadByte();
                    if (first == Communicator.Header)
                    {
                        byte[] head = ReadBytes(5);
                        byte[] payload = ReadBytes(head[3] | head[4] << 8);
                        byte[] answer = Answer((Command)head[2], payload);
                        if (head[1] == Communicator.DeviceID && answer != null)
                            Write(new SendPacket((Command)head[2], answer, 0, answer.Length).Packet);
                    }
                    else if (first == 0x48 && ReadByte() == 0x54 && ReadByte() == 0x50)
                    {
                        byte[] head = ReadBytes(2);
                        byte[] payload = ReadBytes(head[1]);
                        ReadByte();
                        byte[] answer = GproAnswer((Command)head[0], payload);
                        if (answer != null)
                            Write(new GproSendPacket((Command)head[0], answer, 0, answer.Length).Packet);
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        private static byte[] VersionBytes(int[] version)
        {
            byte[] low = BitConverter.GetBytes((short)version[2]);
            return new byte[] { low[0], low[1], (byte)version[1], (byte)version[0] };
        }

        private static bool SameBytes(byte[] a, byte[] b)
        {
            if (a == null || b == null || a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
                if (a[i] != b[i])
                    return false;
            return true;
        }

        private byte[] Answer(Command command, byte[] payload)
        {
            lock (state)
            {
                switch (command)
                {
                    case Command.AskBootState:
                        return new byte[] { (byte)BootState };
                    case Command.AskAppVersion:
                        return VersionBytes(FwVersion);
                    case Command.AskBLVersion:
                        return VersionBytes(BLVersion);
                    case Command.SendReset:
                        BootState = (BootState)payload[0];
                        return new byte[] { 1 };
                    case Command.CheckUpdateKey:
                        return new byte[] { (byte)(SameBytes(payload, updateKey) ? 0 : 1) };
                    case Command.SetBirarySize:
                        binarySize = BitConverter.ToInt32(payload, 0);
                        image.Clear();
                        return new byte[] { 1 };
                    case Command.AskPacketSize:
                        return BitConverter.GetBytes(PacketSize);
                    case Command.SendBirary:
                        image.AddRange(payload);
                        return new byte[] { 1 };
                    case Command.SendUISource:
                    case Command.SendBinding:
                    case Command.SendCustomFailSafe:
                        kept[command] = payload;
                        return new byte[] { 1 };
                    case Command.SetPassword:
                        password = payload;
                        return new byte[] { 1 };
                    case Command.CheckPassword:
                        return new byte[] { (byte)(SameBytes(payload, password) ? 1 : 0) };
                    default:
                        return null;
                }
            }
        }

        private byte[] GproAnswer(Command command, byte[] payload)
        {
            lock (state)
            {
                switch (command)
                {
                    case Command.AskRadio:
                        byte[] radios = new byte[Radios.Length * 2];
                        for (int i = 0; i < Radios.Length; i++)
                            BitConverter.GetBytes(Radios[i]).CopyTo(radios, i * 2);
                        return radios;
                    case Command.AskSetupDatas:
                        return Converter.FloatArrayToByteArray(SetupDatas);
                    case Command.AskParamDatas:
                        return Converter.FloatArrayToByteArray(ParamDatas);
                    case Command.UpdateSetupDatas:
                        Converter.ByteArrayToFloatArray(payload).CopyTo(SetupDatas, 0);
                        return new byte[] { 1 };
                    case Command.UpdateParamDatas:
                        Converter.ByteArrayToFloatArray(payload).CopyTo(ParamDatas, 0);
                        return new byte[] { 1 };
                    default:
                        return null;
                }
            }
        }
    }
}
