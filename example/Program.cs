/*
 * The start: looks for the Z1 CPAP device over USB and, where none is attached, goes on in demo mode
 * on the project's own simulator (the TESTFILE bus). Runs the device jobs, then converts the firmware
 * hex given as the argument and sends it over the link.
 */
using System;
using FirmwareUpgrade;
using Z1_DeviceClass;

namespace example
{
    class Program
    {
        // Layout of the shipped sample: 0x100 program words, the application from device address
        // 0x100, two configuration words right after program memory.
        const long AppStart = 0x100;
        /// <summary>
        /// Passed as ParseFile's third argument; it is twice ProgramWords, the same relation the
        /// tests keep by passing 2 * Words there.
        /// </summary>
        const long AppStop = 0x200;
        const int ProgramWords = 0x100;
        const int ConfigStart = 0x200;
        const int ConfigWords = 2;
        const int PacketSize = 32;

        static void OnDeviceFound(bool isFound)
        {
            Console.WriteLine("USB device found: " + isFound);
        }

        static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: example.exe FIRMWARE.hex");
                return;
            }

            Z1_Device tDevice = new Z1_Device(Z1_Comm.Z1_CommBuses.USB);
            tDevice.Comm.USB_Link.DeviceFoundEvent += OnDeviceFound;
            // FindDevice returns false where no device with these ids is attached; the tests show
            // it also starts a polling timer and raises DeviceFoundEvent with false at once.
            if (!tDevice.Comm.USB_Link.FindDevice(Z1_CommUSB.VALVIVO_VendorID, Z1_CommUSB.VALVIVO_Z1CPAP_ProductID))
            {
                tDevice.Comm.USB_Link.DeviceFoundEvent -= OnDeviceFound;
                Console.WriteLine("No device attached: demo mode on the simulator.");
                // The TESTFILE simulator keeps its state in files in the current folder, so every
                // job below reads and writes there.
                tDevice = new Z1_Device(Z1_Comm.Z1_CommBuses.TESTFILE);
            }

            string tID;
            // Each ID here is eight characters; the tests show shorter ones come back padded with
            // spaces to eight.
            tDevice.Z1_SetDeviceID("DEV00042");
            tDevice.Z1_GetDeviceID(out tID);
            Console.WriteLine("Device ID:     " + tID);
            tDevice.Z1_SetPhysiciansID("PHY00007");
            tDevice.Z1_GetPhysiciansID(out tID);
            Console.WriteLine("Physicians ID: " + tID);
            tDevice.Z1_SetPatientsID("PAT01234");
            tDevice.Z1_GetPatientsID(out tID);
            Console.WriteLine("Patients ID:   " + tID);

            Z1_Recipe tRecipe = new Z1_Recipe();
            // The recipe setters clamp each value to the Z1_Recipe limits, so what is sent may
            // differ from what is assigned.
            tRecipe.TreatmentPressure = 10.5;
            tRecipe.RampTime = 20;
            tRecipe.RampMinPressure = 5.0;
            Console.WriteLine("Recipe sent: " + tDevice.SendRecipeToDevice(tRecipe));
            // tRecipe is replaced by the device's copy, so the line below prints what the device
            // holds, not what was set above.
            tDevice.GetRecipeFromDevice(out tRecipe);
            Console.WriteLine("Recipe read: pressure " + tRecipe.TreatmentPressure + ", ramp time " + tRecipe.RampTime + ", ramp min pressure " + tRecipe.RampMinPressure + ", ramp enabled " + tRecipe.RampEnabled + ", patient override " + tRecipe.AllowPatientOverride);

            DateTime tDateTime;
            tDevice.SendDateToDevice(DateTime.Now);
            tDevice.GetDateTimeFromDevice(out tDateTime);
            Console.WriteLine("Date/time: " + tDateTime.ToString("yyyy-MM-dd HH:mm:ss"));

            byte[] tVersion;
            tDevice.GetFirmwareVersion(out tVersion);
            Console.WriteLine("Firmware version: " + string.Join(".", tVersion));

            // The upload fills DB.Entries; the tests show it returns false when the simulator has
            // no Z1_DABSE.ZDB.
            Console.WriteLine("Event upload: " + tDevice.UploadDatabaseFromDevice(DateTime.Now));
            foreach (Z1_DatabaseHandler.Z1_DatabaseRecord tRec in tDevice.DB.Entries)
            {
                Console.WriteLine("  " + tRec.Type + " #" + tRec.Number + ": " + BitConverter.ToString(tRec.DataByte));
            }
            Console.WriteLine("Events saved to Z1_Events.ZDB: " + tDevice.DB.WriteToFile("Z1_Events.ZDB"));

            AppImage tImage = HexToBin.ParseFile(args[0], AppStart, AppStop, ProgramWords, ConfigStart, ConfigWords);
            // ParseFile leaves appDataForUpgrade null when the hex cannot be converted, for
            // instance a line without its colon or a file with no end-of-file record.
            if (tImage.appDataForUpgrade == null)
            {
                Console.WriteLine("Firmware " + args[0] + " not converted.");
                return;
            }
            // The last two upgrade bytes are the CRC16, high byte first, so bytes 0x1A and 0x2B
            // would print as CRC 0x1A2B.
            Console.WriteLine("Firmware: " + tImage.appDataForHex.Length + " hex bytes, " + tImage.appDataForUpgrade.Length + " upgrade bytes, CRC 0x" + tImage.appDataForUpgrade[tImage.appDataForUpgrade.Length - 2].ToString("X2") + tImage.appDataForUpgrade[tImage.appDataForUpgrade.Length - 1].ToString("X2"));
            BinToHex.SaveToFile("Firmware_Out.hex", tImage.appDataForHex, tImage.configAddress, tImage.configData);
            Console.WriteLine("Written back to Firmware_Out.hex");
            byte[] tVers;
            // Only the version of the compiled-in image is used: it names the C# class written for
            // the parsed image in Upgrade_CSharp_DataFiles, four folders above the current one.
            HexToBin.CreateAppImageFromDataClass(out tVers);
            HexToBin.CreateDataClassFromAppImage(tImage, tVers);
            Console.WriteLine("Data class written to Upgrade_CSharp_DataFiles/FirmwareHexData_V" + string.Join("_", tVers) + ".cs");

            byte[] tRetMessage;
            int tPackets = 0;
            Console.WriteLine("Firmware upgrade start: " + tDevice.Z1_FirmwareUpgrade_Start());
            // For 144 upgrade bytes, i takes 0, 32, 64, 96 and 128, giving four 32-byte packets
            // and a last one of Math.Min(32, 16) = 16 bytes.
            for (int i = 0; i < tImage.appDataForUpgrade.Length; i += PacketSize)
            {
                byte[] tPacket = new byte[Math.Min(PacketSize, tImage.appDataForUpgrade.Length - i)];
                Array.Copy(tImage.appDataForUpgrade, i, tPacket, 0, tPacket.Length);
                // The first refused packet stops the loop, so tPackets counts only packets
                // accepted before it; Complete is still called afterwards.
                if (!tDevice.Z1_FirmwareUpgrade_SendPacket(tPacket, out tRetMessage))
                {
                    break;
                }
                tPackets++;
            }
            Console.WriteLine("Firmware packets sent: " + tPackets);
            Console.WriteLine("Firmware upgrade complete: " + tDevice.Z1_FirmwareUpgrade_Complete(out tRetMessage) + ", status " + tRetMessage[0]);
        }
    }
}
