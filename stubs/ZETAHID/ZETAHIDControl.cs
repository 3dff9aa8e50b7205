/*
 * Stand-in for the ZETAHID USB HID library, which cannot be had: only the members Z1_CommUSB calls.
 * The work is handed to the HidSharp package (hidraw on Linux): the device is opened by vendor and
 * product id, a report is written and the device's reply read back.
 */
using System;
using System.Linq;
using HidSharp;

namespace ZETAHID
{
    public class ZETAHIDControl
    {
        private int BufferSize;
        private HidStream Stream = null;

        public ZETAHIDControl(int tBufferSize)
        {
            BufferSize = tBufferSize;
        }

        public bool Connected { get { return Stream != null; } }

        public bool DeviceAttached(ushort tVID, ushort tPID)
        {
            return DeviceList.Local.GetHidDevices(tVID, tPID).Any();
        }

        // Throws where no such device is attached.
        public void Connect(ushort tVID, ushort tPID)
        {
            Disconnect();
            Stream = DeviceList.Local.GetHidDevices(tVID, tPID).First().Open();
        }

        public void Disconnect()
        {
            if (Stream != null)
            {
                Stream.Close();
                Stream = null;
            }
        }

        // The report goes out behind report id 0; the reply comes back without its report id.
        public byte[] WriteRead(byte[] tReport)
        {
            byte[] tOut = new byte[Stream.Device.GetMaxOutputReportLength()];
            Array.Copy(tReport, 0, tOut, 1, Math.Min(tReport.Length, tOut.Length - 1));
            Stream.Write(tOut);

            byte[] tIn = Stream.Read();
            byte[] tRet = new byte[BufferSize];
            Array.Copy(tIn, 1, tRet, 0, Math.Min(BufferSize, tIn.Length - 1));
            return tRet;
        }
    }
}
