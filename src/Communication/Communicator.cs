/*
 * Wraps one serial port for request-and-reply exchanges with a device. A command is packed into a
 * packet and written, then the reply is read byte by byte into a return packet until its Add
 * returns false. There are two families of calls: Gpro_CMD makes up to 3 attempts with a 1 s read
 * timeout, and CMD makes up to 4 with a 2 s read timeout, and both share the port, the retry
 * handling and DiscardBuffer. A WMI watcher built in the constructor reports removal of the
 * matching Plug and Play device; Open starts it and Close stops it, so Open must come before any
 * command. findSerialDevices lists the COM ports whose device entries match given ID fragments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Ports;
using System.Diagnostics;
using System.Management;

/// <summary>
/// Communication包含的類別與method主要處理PC與單板之間的通訊，因為PC與單板間的通訊是透過RS232C，因此主要需要將訊息封裝成封包才能透過
/// RS232C Serial Port的方式通訊，因此Communication內容主要需要做兩件事情:
/// 1.) 定義封包的格式
/// 2.) 根據封包格式實作封包傳送以及擷取回應的類別
/// </summary>
namespace Norremex.Communication
{
    class Communicator
    {
        public delegate void CommunicatorDelegateDefine();
        /// <summary>
        /// Called on every failed exchange, whether from a port error or from running out of
        /// attempts, before null is returned; it is invoked without a null check, so it must be
        /// set.
        /// </summary>
        public CommunicatorDelegateDefine commDelegateObj;

        public bool IsOpen
        {
            get
            {
                return Comport.IsOpen;
            }
        }

        /// <summary>
        /// Setting it forwards to the underlying SerialPort, which refuses a new name while open;
        /// the removal watcher keeps the name captured at construction.
        /// </summary>
        public string PortName
        {
            set
            {
                Comport.PortName = value;
            }
            get
            {
                return Comport.PortName;
            }
        }


        /// <summary>
        /// 定義Header
        /// </summary>
        public readonly static byte Header = 0x3F;
        /// <summary>
        /// 定義Checksum
        /// </summary>
        public readonly static byte Checksum = 0x47;
        /// <summary>
        /// 定義DeviceID
        /// </summary>        
        public readonly static byte DeviceID = 0x98;

        /// <summary>
        /// Replaced in the constructor by the port passed in, so all reads and writes go through
        /// that instance.
        /// </summary>
        private SerialPort Comport = new SerialPort();
        /// <summary>
        /// 設定指定Comport As Communicator 的物件來源
        /// </summary>
        public Communicator(string PortName, CommunicatorDelegateDefine commDelegateObj, EventArrivedEventHandler DeviceRemoveEvent)
            : this(new SerialPort(PortName),commDelegateObj,DeviceRemoveEvent)
        {
            
        }

        /// <summary>
        /// Takes over the given port and forces 115200 baud and 8 data bits, leaving its other
        /// settings as they were; it builds the removal watcher for this port's name but does not
        /// start it.
        /// </summary>
        public Communicator(SerialPort Comport,CommunicatorDelegateDefine commDelegateObj, EventArrivedEventHandler DeviceRemoveEvent)
        {
            this.Comport = Comport;
            this.Comport.BaudRate = 115200;
            this.Comport.DataBits = 8;
            this.commDelegateObj = commDelegateObj;


            // The query fires when a Win32_PnPEntity whose Name ends with the port name in
            // parentheses is deleted, polled every 2 seconds; for port COM3 the pattern is
            // '%(COM3)'.
            WqlEventQuery q = new WqlEventQuery("__InstanceDeletionEvent",
                new TimeSpan(0, 0, 2), "TargetInstance ISA 'Win32_PnPEntity' AND TargetInstance.Name LIKE '%(" + EscapeWql(Comport.PortName) + ")'");

            removal = new ManagementEventWatcher(q);
            removal.EventArrived += new EventArrivedEventHandler(DeviceRemoveEvent);

        }

        /// <summary>
        /// Makes a value usable inside a single-quoted WQL literal by doubling backslashes and
        /// backslash-escaping quotes; backslashes are handled first so the escapes added for quotes
        /// are not doubled again. Null becomes an empty string.
        /// </summary>
        private static string EscapeWql(string value)
        {
            if (value == null) return "";
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        public static SerialDevice[] findSerialDevices()
        {
            return findSerialDevices(new string[] { "" });
        }

        /// <summary>
        /// deviceIDs must hold at least one entry, since element 0 is read unconditionally. For
        /// {"A","B"} the filter becomes DeviceID LIKE '%A%' OR DeviceID LIKE '%B%', and it is
        /// combined with a Name that contains '(COM' and ends with ')'.
        /// </summary>
        public static SerialDevice[] findSerialDevices(String[] deviceIDs)
        {
            List<SerialDevice> SerialList = new List<SerialDevice>();



            string[] portnames = SerialPort.GetPortNames();

            ManagementScope theScope = new ManagementScope(@"\\.\ROOT\cimv2");

            string QueryString = "DeviceID LIKE '%" + EscapeWql(deviceIDs[0]) + "%'";

            for (int i = 1; i < deviceIDs.Length; ++i)
            {
                QueryString += " OR DeviceID LIKE '%" + EscapeWql(deviceIDs[i]) + "%'";
            }

            ObjectQuery theQuery = new ObjectQuery("SELECT * FROM Win32_PnPEntity WHERE Name LIKE '%(COM%)' AND ( " + QueryString + " )");

            ManagementObjectSearcher theSearcher = new ManagementObjectSearcher(theScope, theQuery);            

            ManagementObjectCollection theCollection = theSearcher.Get();

            // Entities whose Name carries none of the port names currently reported by
            // GetPortNames are dropped.
            if (portnames != null && theCollection != null)
            {
                foreach (ManagementObject mo in theCollection)
                {
                    if (mo["Name"] != null)
                    {
                        foreach (string portname in portnames)
                        {
                            // Each entity is paired with the first port whose parenthesised name
                            // it contains, giving at most one SerialDevice per entity; the
                            // parentheses keep COM1 from matching an entity named with (COM10).
                            if (mo["Name"].ToString().Contains("(" + portname + ")"))
                            {
                                Log.ToConsole(LogMsgType.Normal, " portName " + mo["Name"] + " " + portname + " >>  " + mo["DeviceID"]);
                                SerialList.Add(new SerialDevice(portname, mo["Name"].ToString()));
                                break;
                            }
                        }
                    }
                }
            }

            return SerialList.ToArray();
        }               

        /// <summary>
        /// Created in the constructor; Open starts it and Close stops it.
        /// </summary>
        ManagementEventWatcher removal;

        /// <summary>
        /// Returns true only when the port opened and the watcher started; a port that is already
        /// open returns false without touching the watcher. Buffers are discarded after opening so
        /// stale bytes are not read as part of a reply.
        /// </summary>
        public bool Open()
        {

            Log.ToConsole(LogMsgType.Normal,"***** 開啟comport *****");

            if (Comport.IsOpen == true)
            {
                Log.ToConsole(LogMsgType.Warning,"開啟comport: 早已開啟!!!!");
                return false;
            }
            try
            {
                Comport.Open();

                Log.ToConsole(LogMsgType.Normal,"開始啟用偵測裝置移除事件");

                removal.Start();

                Log.ToConsole(LogMsgType.Normal,"啟用偵測裝置移除事件");

                DiscardBuffer();



                Log.ToConsole(LogMsgType.Normal,"***** 開啟comport完成 *****");

                return true;
            }
            catch (Exception ex)
            {
                Log.ToConsole(LogMsgType.Error,"開啟comport失敗: " + ex.Message + "\n" + ex.StackTrace);
                
                // Rolls back a partial open, such as a port that opened but a watcher that failed
                // to start; exceptions other than IOException that escape Close are logged here.
                try
                {
                    Close();
                }
                catch (Exception)
                {
                    Log.ToConsole(LogMsgType.Normal,"Exception at Communicator.Open()");
                }

            }

            return false;
        }

        /// <summary>
        /// Stops the watcher before checking whether the port is open, so the watcher is stopped
        /// even when the port never opened; only IOException is caught, and other exceptions reach
        /// the caller.
        /// </summary>
        public void Close()
        {
            Log.ToConsole(LogMsgType.Normal, "***** 關閉comport *****");


            try
            {


                removal.Stop();

                Log.ToConsole(LogMsgType.Normal, "停用偵測裝置移除事件");

                if (Comport.IsOpen == false)
                {
                    Log.ToConsole(LogMsgType.Warning, "關閉comport: 根本沒開啟!!!!");
                    return;
                }

                Comport.Close();

                Log.ToConsole(LogMsgType.Normal,"***** 關閉comport完成 *****");
            }
            catch (IOException ex)
            {
                Log.ToConsole(LogMsgType.Error,"關閉comport失敗: " + ex.Message);
            }


        }


        public byte[] Gpro_CMD(Command command)
        {
            return Gpro_CMD(command, new byte[0]);
        }


        /// <summary>
        /// tData must not be null because its Length is read here; the whole array is sent.
        /// </summary>
        public byte[] Gpro_CMD(Command command, byte[] tData)
        {
            return Gpro_CMD(command, tData, 0, tData.Length);
        }


        /// <summary>
        /// Up to 3 attempts. IOException and InvalidOperationException mean the port is gone:
        /// notify and return null at once. Format errors and timeouts clear the buffers and try
        /// again; any other exception tries again without clearing them. Null always means
        /// failure, and commDelegateObj has then already been called.
        /// </summary>
        public byte[] Gpro_CMD(Command command, byte[] tData, int offset, int count)
        {
            byte[] data = null;

            int retry;
            // retry reaches 3 only when every attempt ended in continue; a break leaves it at 0, 1
            // or 2. For example, a timeout followed by a good reply exits with retry 1 and returns
            // that reply's data.
            for (retry = 0; retry < 3; ++retry)
            {

                try
                {

                    // 產生封包

                    GproSendPacket p = new GproSendPacket(command, tData, offset, count);
                    Log.ToConsole(LogMsgType.Outgoing, "傳送 " + command + " >> " + p);

                    // 傳送封包

                    this.Gpro_SendThroughSerialPort(p);
                    Log.ToConsole(LogMsgType.Outgoing, "完成", false);


                    // 1s 內若沒收到回應，則會傳送 TimeoutException

                    ResponseCommand r_command = (ResponseCommand)Enum.Parse(typeof(ResponseCommand), command.ToString());

                    // The expected reply is the ResponseCommand member with the same name as the
                    // command. A name missing from ResponseCommand makes Enum.Parse throw
                    // ArgumentException, which lands in the general catch and is retried without
                    // clearing the buffers.
                    GproReturnPacket r = this.Gpro_ReceiveThroughSerialPort(r_command);

                    Log.ToConsole(LogMsgType.Outgoing, "回應 " + r_command + " >> " + r);
                    Log.ToConsole(LogMsgType.Outgoing, "-------------------------------------------------------------------");
                    data = r.Data;


                    // 若沒有錯誤，則離開 FOR LOOP

                    break;
                }
                catch (IOException ex)
                {
                    Log.ToConsole(LogMsgType.Error, "傳送詢問: " + command + " 時，返回IOException: " + ex.Message);
                    commDelegateObj();
                    return null;
                }
                catch (InvalidOperationException ex) //port closed
                {
                    Log.ToConsole(LogMsgType.Error, "傳送詢問: " + command + " 時，返回InvalidOperationException: " + ex.Message);
                    commDelegateObj();
                    return null;
                }
                catch (PacketFormatException ex)
                {
                    Log.ToConsole(LogMsgType.Error, "傳送詢問: " + command + " 時，返回PacketFormatException: " + ex.Message);
                    DiscardBuffer();
                    continue;
                }
                catch (TimeoutException ex)
                {
                    Log.ToConsole(LogMsgType.Error, "傳送詢問: " + command + " 時，返回TimeoutException: " + ex.Message);
                    DiscardBuffer();
                    continue;
                }
                catch (Exception ex)
                {
                    Log.ToConsole(LogMsgType.Error, "傳送詢問: " + command + " 時，返回 Exception: " + ex.Message);
                    continue;
                }
            }

            if(retry >= 3)
            { 
                commDelegateObj();
                return null;
            }

            return data;
        }

       
        /// <summary>
        /// A write may block up to 1 s before SerialPort throws TimeoutException, which the caller
        /// treats as a retryable failure.
        /// </summary>
        private void Gpro_SendThroughSerialPort(GproSendPacket sendPacket)
        {
            // 設定傳送等待時間(單位為毫秒)
            Comport.WriteTimeout = 1000;
            byte[] data = sendPacket.Packet;

            // 透過 Serial port 傳送協定封包
            Comport.Write(data, 0, data.Length);
        }

        /// <summary>
        /// ReadTimeout applies to each ReadByte call, so the 1 s limit is per byte rather than for
        /// the whole reply.
        /// </summary>
        private GproReturnPacket Gpro_ReceiveThroughSerialPort(ResponseCommand r_command)
        {
            // 設定接收等待時間(單位為毫秒)
            Comport.ReadTimeout = 1000;

            GproReturnPacket r = new GproReturnPacket(r_command);

            while (r.Add((Byte)Comport.ReadByte()));

            return r;
        }


        public byte[] CMD(Command command)
        {
            return CMD(command, new byte[0]);
        }

        /// <summary>
        /// tData must not be null because its Length is read here; the whole array is sent.
        /// </summary>
        public byte[] CMD(Command command, byte[] tData)
        {
            return CMD(command, tData, 0, tData.Length);
        }

        /// <summary>
        /// Same flow and exception handling as Gpro_CMD, but it uses SendPacket and ReturnPacket,
        /// expects the sent Command itself as the reply type and allows up to 4 attempts. Null
        /// always means failure, after commDelegateObj has been called.
        /// </summary>
        public byte[] CMD(Command command, byte[] tData, int offset, int count)
        {
            byte[] data = null;

            int retry;
            for (retry = 0; retry < 4; ++retry)
            {

                try
                {

                    // 產生封包

                    SendPacket p = new SendPacket(command, tData, offset, count);
                    Log.ToConsole(LogMsgType.Outgoing,"傳送 "+command+" >> " + p);

                    // 傳送封包

                    this.SendThroughSerialPort(p);
                    Log.ToConsole(LogMsgType.Outgoing, "完成", false);


                    // 2s 內若沒收到回應，則會傳送 TimeoutException

                    ReturnPacket r = this.ReceiveThroughSerialPort(command);

                    Log.ToConsole(LogMsgType.Outgoing, "回應 " + command + " >> " + r);
                    Log.ToConsole(LogMsgType.Outgoing, "-------------------------------------------------------------------");
                    

                    data = r.Data;


                    // 若沒有錯誤，則離開 FOR LOOP

                    break;
                }
                catch (IOException ex)
                {
                    Log.ToConsole(LogMsgType.Error, "傳送詢問: " + command + " 時，返回IOException: " + ex.Message);
                    commDelegateObj();
                    return null;
                }
                catch (InvalidOperationException ex) //port closed
                {
                    Log.ToConsole(LogMsgType.Error, "傳送詢問: " + command + " 時，返回InvalidOperationException: " + ex.Message);
                    commDelegateObj();
                    return null;
                }
                catch (PacketFormatException ex)
                {
                    Log.ToConsole(LogMsgType.Error, "傳送詢問: " + command + " 時，返回PacketFormatException: " + ex.Message);
                    DiscardBuffer();
                    continue;
                }
                catch (TimeoutException ex)
                {
                    Log.ToConsole(LogMsgType.Error, "傳送詢問: " + command + " 時，返回TimeoutException: " + ex.Message);
                    DiscardBuffer();
                    continue;
                }
                catch (Exception ex)
                {
                    Log.ToConsole(LogMsgType.Error, "傳送詢問: " + command + " 時，返回 Exception: " + ex.Message);
                    continue;
                }
            }

            if (retry >= 4)
            {
                commDelegateObj();
                return null;
            }


            return data;
        }

        /// <summary>
        /// Clears both directions so a retry starts without leftover bytes from the failed
        /// exchange; every exception is swallowed, so it can also run on a closed or removed port.
        /// </summary>
        private void DiscardBuffer()
        {
            try
            {

                Comport.DiscardOutBuffer();
                Comport.DiscardInBuffer();
            }
            catch (Exception)
            {
            }
            
        }


        private void SendThroughSerialPort(SendPacket sendPacket)
        {
            // 設定傳送等待時間(單位為毫秒)
            Comport.WriteTimeout = 1000;
            byte[] data = sendPacket.Packet;

            // 透過 Serial port 傳送協定封包
            Comport.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Unlike the Gpro path, the reply packet is keyed by the sent Command and each byte may
        /// take up to 2 s to arrive.
        /// </summary>
        private ReturnPacket ReceiveThroughSerialPort(Command command)
        {
            // 設定接收等待時間(單位為毫秒)
            Comport.ReadTimeout = 2000;

            ReturnPacket r = new ReturnPacket(command);

            while (r.Add((Byte)Comport.ReadByte())) ;

            return r;
        }

    }
}
