/*
 * Connects to the device as a USB HID and exchanges 64-byte reports with it. FindDevice records
 * the vendor and product IDs, tries to connect and starts a 250 ms timer that keeps checking
 * attachment and reconnects when the device is gone, raising DeviceFoundEvent on each outcome.
 * SendMessage pads a request to one report and returns what the HID write-read gives back;
 * Disconnect stops the polling before releasing the device.
 */
using System;
using System.Linq;
using System.Text;
using System.Timers;
using System.Management;

using ZETAHID;

namespace Z1_DeviceClass
{
    class Z1_CommUSB
    {
        public const ushort VALVIVO_VendorID = 0x2954;
        public const ushort VALVIVO_Z1CPAP_ProductID = 0x0100;

        private const int HID_BUF_SIZE = 64;

        public delegate void DeviceFoundDelegate(bool isFound);
        public event DeviceFoundDelegate DeviceFoundEvent;

        public delegate void UpdateInteger(int val);
        public event UpdateInteger ProgressUpdateEvent;

        public delegate void UpdateString(string str);
        public event UpdateString Z1_StatusUpdateEvent;

        public event UpdateString USB_StatusUpdateEvent;

        private bool mConnected = false;
        private ZETAHID.ZETAHIDControl hid = new ZETAHIDControl(HID_BUF_SIZE);
        private System.Timers.Timer deviceConnectionTimer;

        /// <summary>
        /// Set by FindDevice, which is the only place the timer starts, so they hold valid IDs
        /// before the first tick.
        /// </summary>
        private UInt16 VID, PID;

        public Z1_CommUSB()
        {
            deviceConnectionTimer = new System.Timers.Timer(250);
            deviceConnectionTimer.AutoReset = true;
            deviceConnectionTimer.Elapsed += new ElapsedEventHandler(deviceConnectionTimer_Elapsed);
        }
        /// <summary>
        /// Runs on a thread-pool thread, so handlers raised from here run off the caller's thread.
        /// While connected and still attached it does nothing; otherwise it calls FindDevice, which
        /// raises DeviceFoundEvent(false) on every tick while the device is absent.
        /// </summary>
        private void deviceConnectionTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            bool isAttached = hid.DeviceAttached(VID, PID);

            //so we can alert if device goes from connected to disconnected quickly
            if (mConnected == true)
            {
                if (isAttached)
                {
                    mConnected = true;
                    return;
                }
            }
            FindDevice(VID, PID);
        }

        public bool FindDevice(ushort VID, ushort PID)
        {
            this.VID = VID;
            this.PID = PID;
            if (!deviceConnectionTimer.Enabled)
            {
                deviceConnectionTimer.Start();
            }
            try
            {
                hid.Connect(VID, PID);
                // True is reported only on a change from disconnected, so repeated successful
                // ticks do not raise it again.
                if (mConnected != true)
                {
                    mConnected = true;
                    if (DeviceFoundEvent != null)
                    {
                        DeviceFoundEvent(true);
                    }
                }
                return hid.Connected;
            }
            catch
            {
                if (DeviceFoundEvent != null)
                {
                    DeviceFoundEvent(false);
                }
                mConnected = false;
                return false;
            }
        }
        public bool DeviceAttached(UInt16 VendorID, UInt16 ProductID)
        {
            //WMI method
            string searchString = "Vid_" + VendorID.ToString("x4") + "&Pid_" + ProductID.ToString("x4");
            // The class constants give "Vid_2954&Pid_0100", matched as a substring of PnP instance
            // names; a WMI failure is logged and counted as not attached.
            try
            {
                ManagementObjectSearcher search = new ManagementObjectSearcher("root\\WMI", "SELECT * FROM MSWmi_PnPInstanceNames");
                foreach (ManagementObject obj in search.Get())
                {
                    String DevPath = (String)obj["InstanceName"];
                    if (DevPath.Contains(searchString))
                    {
                        return true;
                    }
                }
            }
            catch (ManagementException e)
            {
                Console.WriteLine("An error occurred while querying for WMI data: " + e.Message);
            }
            return false;
        }
        
        public void Disconnect()
        {
            // The timer is stopped first so a tick cannot reconnect after the release.
            deviceConnectionTimer.Stop();
            hid.Disconnect();
            mConnected = false;
        }

        public bool Connected { get { return mConnected; } }
        
        public bool SendMessage(byte[] tMsg, out byte[] tRetMsg)
        {
            // Zero-filled to one report; tMsg must be at most 64 bytes, since this copy runs
            // outside the try.
            byte[] myMsg = new byte[HID_BUF_SIZE];
            for (int i = 0; i < tMsg.Count(); i++ )
            {
                myMsg[i] = tMsg[i];
            }

            try
            {
                tRetMsg = hid.WriteRead(myMsg);
                return true;
            }
            catch
            {
                // Any HID failure yields null and false, so callers must check the result before
                // reading the reply.
                tRetMsg = null;
                return false;
            }
        }
        public static byte[] StringToByteArray(String str)
        {
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            return encoding.GetBytes(str);
        }
        public String ByteArrayToString(byte[] input)
        {
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            String result = encoding.GetString(input);
            return result;
        }
    }

}
