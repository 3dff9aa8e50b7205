/*
 * Checks Z1_Device against the TESTFILE simulator, one fact per device job: IDs, recipe, date,
 * firmware version, event upload and reset, plus message checksums, the event and recipe file
 * formats, recipe limits and the absence of a USB device. Each test runs in its own scratch folder
 * from ScratchFolder, where the simulator's state file and Z1_DABSE.ZDB live. xUnit builds a new
 * instance per fact, so no device or file carries over between tests.
 */
using System;
using System.IO;
using System.Linq;
using ConfigSettings;
using Xunit;
using Z1_DatabaseHandler;
using Z1_DeviceClass;

namespace tests
{
    public class DeviceTests : ScratchFolder
    {
        /// <summary>
        /// C# runs this initializer before the ScratchFolder constructor switches folders;
        /// FirmwareVersionComesFromTheStateFile shows the device still reads its state from the
        /// current folder at each call.
        /// </summary>
        private Z1_Device Device = new Z1_Device(Z1_Comm.Z1_CommBuses.TESTFILE);

        [Fact]
        public void IDsAreSetAndReadBack()
        {
            string tDeviceID, tPhysiciansID, tPatientsID;
            Assert.True(Device.Z1_SetDeviceID("DEV1"));
            Assert.True(Device.Z1_SetPhysiciansID("PHY00002"));
            Assert.True(Device.Z1_SetPatientsID("PAT3"));

            Assert.True(Device.Z1_GetDeviceID(out tDeviceID));
            Assert.True(Device.Z1_GetPhysiciansID(out tPhysiciansID));
            Assert.True(Device.Z1_GetPatientsID(out tPatientsID));
            // IDs shorter than eight characters come back padded with spaces: "DEV1" reads as
            // "DEV1" followed by four spaces.
            Assert.Equal("DEV1    ", tDeviceID);
            Assert.Equal("PHY00002", tPhysiciansID);
            Assert.Equal("PAT3    ", tPatientsID);
        }

        [Fact]
        public void RecipeIsKeptInTheGivenStateFile()
        {
            Z1_Recipe tSent = new Z1_Recipe();
            tSent.TreatmentPressure = 12.5;
            tSent.RampTime = 30;
            tSent.RampMinPressure = 6.0;
            tSent.AllowPatientOverride = false;
            // The second argument names the state file; the two separate device objects share the
            // recipe only through Other.xml, and the default file is never created.
            Assert.True(new Z1_Device(Z1_Comm.Z1_CommBuses.TESTFILE, "Other.xml").SendRecipeToDevice(tSent));
            Assert.True(File.Exists("Other.xml"));
            Assert.False(File.Exists(Z1_CommTestFile.DefaultDeviceFileName));

            Z1_Recipe tRead;
            Assert.True(new Z1_Device(Z1_Comm.Z1_CommBuses.TESTFILE, "Other.xml").GetRecipeFromDevice(out tRead));
            Assert.Equal(12.5, tRead.TreatmentPressure);
            Assert.Equal(30, tRead.RampTime);
            Assert.Equal(6.0, tRead.RampMinPressure);
            // RampEnabled was never set, yet it reads back true.
            Assert.True(tRead.RampEnabled);
            Assert.False(tRead.AllowPatientOverride);
        }

        [Fact]
        public void DateTimeIsSetAndReadBack()
        {
            DateTime tSent = new DateTime(2026, 12, 18, 21, 5, 59);
            DateTime tRead;
            Assert.True(Device.SendDateToDevice(tSent));
            Assert.True(Device.GetDateTimeFromDevice(out tRead));
            Assert.Equal(tSent, tRead);
        }

        [Fact]
        public void FirmwareVersionComesFromTheStateFile()
        {
            byte[] tVersion;
            Assert.True(Device.GetFirmwareVersion(out tVersion));
            // With no FirmwareVersion entry, the simulator reports four zero bytes.
            Assert.Equal(new byte[] { 0, 0, 0, 0 }, tVersion);

            Settings tState = new Settings(Z1_CommTestFile.DefaultDeviceFileName);
            // The version is stored as comma-separated decimal bytes under section DeviceSim; the
            // same Device picks it up on its next call.
            tState.WriteString("DeviceSim", "FirmwareVersion", "1,2,0,15");
            tState.Save();
            Assert.True(Device.GetFirmwareVersion(out tVersion));
            Assert.Equal(new byte[] { 1, 2, 0, 15 }, tVersion);
        }

        [Fact]
        public void EventUploadGivesTheDatabaseFileRecordByRecord()
        {
            // The simulator uploads from Z1_DABSE.ZDB in the current folder, here a copy of the
            // shipped sample, so the upload must match a plain ReadFromFile of it record by
            // record.
            File.Copy(Shipped("Z1_DABSE.ZDB"), "Z1_DABSE.ZDB");
            Z1_Database tFile = new Z1_Database();
            Assert.True(tFile.ReadFromFile("Z1_DABSE.ZDB"));

            Assert.True(Device.UploadDatabaseFromDevice(DateTime.Now));
            Assert.Equal(tFile.Entries.Count, Device.DB.Entries.Count);
            for (int i = 0; i < tFile.Entries.Count; i++)
            {
                Assert.Equal(tFile.Entries[i].Type, Device.DB.Entries[i].Type);
                Assert.Equal(tFile.Entries[i].Number, Device.DB.Entries[i].Number);
                Assert.Equal(tFile.Entries[i].DataByte, Device.DB.Entries[i].DataByte);
            }
        }

        [Fact]
        public void ResetDatabaseLeavesNothingToUpload()
        {
            File.Copy(Shipped("Z1_DABSE.ZDB"), "Z1_DABSE.ZDB");
            Assert.True(Device.UploadDatabaseFromDevice(DateTime.Now));
            Assert.True(Device.Z1_ResetDB());
            // Reset deletes the simulator's database file, so the next upload has nothing and
            // returns false.
            Assert.False(File.Exists("Z1_DABSE.ZDB"));
            Assert.False(Device.UploadDatabaseFromDevice(DateTime.Now));
        }

        [Fact]
        public void SendMessageWritesTheChecksumAndFailsWithNoLink()
        {
            byte[] tMsg = { Z1_Messages.MSG_GetDeviceID, 0x3, 0x77 };
            byte[] tRetMsg;
            Assert.False(new Z1_Comm(Z1_Comm.Z1_CommBuses.RS232).SendMessage(tMsg, out tRetMsg));
            // SendMessage changes tMsg in place so that its bytes sum to 0 modulo 256, even though
            // the send fails with no RS232 link.
            Assert.Equal(0, tMsg.Sum(b => b) % 256);
        }

        [Fact]
        public void EventDatabaseFileIsWrittenAndReadBack()
        {
            Z1_Database tWritten = new Z1_Database();
            Z1_DatabaseRecord tRec = new Z1_DatabaseRecord(Z1_DatabaseRecordTypes.APNEA);
            tRec.Number = 7;
            tRec.DataByte[0] = 0xA1;
            tRec.DataByte[13] = 0xB2;
            tWritten.AddRecord(tRec);
            tWritten.AddRecord(new Z1_DatabaseRecord(Z1_DatabaseRecordTypes.STP_ACTION));
            Assert.True(tWritten.WriteToFile("events.zdb"));
            // The file is exactly two records long, with no header.
            Assert.Equal(2 * Z1_DatabaseRecord.RecordSize, new FileInfo("events.zdb").Length);

            Z1_Database tRead = new Z1_Database();
            Assert.True(tRead.ReadFromFile("events.zdb"));
            Assert.Equal(2, tRead.Entries.Count);
            Assert.Equal(Z1_DatabaseRecordTypes.APNEA, tRead.Entries[0].Type);
            Assert.Equal(7, tRead.Entries[0].Number);
            Assert.Equal(tRec.DataByte, tRead.Entries[0].DataByte);
            Assert.Equal(Z1_DatabaseRecordTypes.STP_ACTION, tRead.Entries[1].Type);
        }

        [Fact]
        public void RecipeFileIsReadBackAndABadChecksumRefused()
        {
            Z1_Recipe tRecipe = new Z1_Recipe();
            tRecipe.TreatmentPressure = 15.5;
            tRecipe.PatientRampTime = 12;
            tRecipe.WriteRecipeToFile("r.rcp");
            Z1_Recipe tRead = new Z1_Recipe();
            Assert.True(tRead.ReadRecipeFromFile("r.rcp"));
            Assert.Equal(15.5, tRead.TreatmentPressure);
            Assert.Equal(12, tRead.PatientRampTime);

            byte[] tBytes = File.ReadAllBytes("r.rcp");
            // Raising any one stored byte breaks the file's checksum, so ReadRecipeFromFile
            // refuses the file.
            tBytes[7]++;
            File.WriteAllBytes("r.rcp", tBytes);
            Assert.False(tRead.ReadRecipeFromFile("r.rcp"));
        }

        [Fact]
        public void RecipeValuesAreClampedToTheLimits()
        {
            Z1_Recipe tRecipe = new Z1_Recipe();
            tRecipe.TreatmentPressure = 25;
            tRecipe.RampMinPressure = 1;
            tRecipe.RampTime = 1;
            Assert.Equal(Z1_Recipe.Max_TreatmentPressure, tRecipe.TreatmentPressure);
            // A RampMinPressure below range clamps to Min_TreatmentPressure, not to a ramp limit.
            Assert.Equal(Z1_Recipe.Min_TreatmentPressure, tRecipe.RampMinPressure);
            Assert.Equal(Z1_Recipe.Min_RampTime, tRecipe.RampTime);
            tRecipe.RampTime = 200;
            Assert.Equal(Z1_Recipe.Max_RampTime, tRecipe.RampTime);
        }

        [Fact]
        public void NoUsbDeviceIsFound()
        {
            Z1_CommUSB tUSB = new Z1_CommUSB();
            // Null until the event fires, so the test can tell "not raised" from "raised with
            // false".
            bool? tFound = null;
            tUSB.DeviceFoundEvent += isFound => tFound = isFound;
            Assert.False(tUSB.DeviceAttached(Z1_CommUSB.VALVIVO_VendorID, Z1_CommUSB.VALVIVO_Z1CPAP_ProductID));
            Assert.False(tUSB.FindDevice(Z1_CommUSB.VALVIVO_VendorID, Z1_CommUSB.VALVIVO_Z1CPAP_ProductID));
            Assert.False(tFound);

            // the polling timer that FindDevice started stops at Disconnect
            tUSB.Disconnect();
            // A tick already under way may still set tFound during this first sleep, which is why
            // tFound is cleared only afterwards.
            System.Threading.Thread.Sleep(100);
            tFound = null;
            System.Threading.Thread.Sleep(600);
            Assert.Null(tFound);
        }
    }
}
