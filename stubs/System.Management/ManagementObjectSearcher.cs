/*
 * Stand-in for System.Management (WMI), a Windows service that Mono does not have: only the members
 * Z1_CommUSB.DeviceAttached calls. The query for MSWmi_PnPInstanceNames lists the USB devices attached
 * to this machine, read from /sys/bus/usb/devices, as instance names holding Vid_xxxx&Pid_xxxx.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementObject
    {
        private string InstanceName;

        public ManagementObject(string tInstanceName)
        {
            InstanceName = tInstanceName;
        }

        public object this[string propertyName]
        {
            get
            {
                if (propertyName != "InstanceName")
                {
                    throw new ManagementException("Not found");
                }
                return InstanceName;
            }
        }
    }

    public class ManagementObjectSearcher
    {
        private const string UsbDevicesPath = "/sys/bus/usb/devices";
        private string Query;

        /// <summary>
        /// The scope argument is dropped here, whereas System.Management searches the WMI namespace
        /// that the scope names.
        /// </summary>
        public ManagementObjectSearcher(string scope, string queryString)
        {
            Query = queryString;
        }

        /// <summary>
        /// Returns a List, where System.Management's Get returns a ManagementObjectCollection.
        /// </summary>
        public List<ManagementObject> Get()
        {
            if (!Query.Contains("MSWmi_PnPInstanceNames"))
            {
                throw new ManagementException("Invalid class");
            }

            List<ManagementObject> tObjects = new List<ManagementObject>();
            if (!Directory.Exists(UsbDevicesPath))
            {
                return tObjects;
            }
            foreach (string tDevice in Directory.GetDirectories(UsbDevicesPath))
            {
                string tVendorFile = Path.Combine(tDevice, "idVendor");
                string tProductFile = Path.Combine(tDevice, "idProduct");
                if (File.Exists(tVendorFile) && File.Exists(tProductFile))
                {
                    string tVid = File.ReadAllText(tVendorFile).Trim().ToLowerInvariant();
                    string tPid = File.ReadAllText(tProductFile).Trim().ToLowerInvariant();
                    tObjects.Add(new ManagementObject("USB\\Vid_" + tVid + "&Pid_" + tPid + "\\" + Path.GetFileName(tDevice)));
                }
            }
            return tObjects;
        }
    }
}
