/*
 * Pairs a COM port name with the Plug and Play device name it was found under; ToString gives, for
 * example, "COM3 : USB Serial Port (COM3)".
 */
using System.IO.Ports;
using System.Management;

namespace Norremex.Communication
{
    class SerialDevice
    {
        public string PortName
        {
            set;
            get;
        }

        public string Describe
        {
            set;
            get;
        }

        public SerialDevice(string portName, string describe)
        {
            PortName = portName;
            Describe = describe;
        }

        public override string ToString()
        {
            return PortName + " : " + Describe;
        }
    }

}
