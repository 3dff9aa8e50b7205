/*
 * Wraps a device link in byte-array commands and keeps the recipe model stored on the device and
 * on disk. Z1_Device builds each request with the command code at index 0, a length byte at index
 * 1 and any payload from index 2, passes it to Comm.SendMessage, and reads reply fields from index
 * 3 onward. Event upload is a start request followed by repeated next requests until the reply
 * flags no more records. Z1_Recipe clamps pressures and ramp time in its setters, scales pressures
 * by ten into single bytes, and checks an eight-byte file image with a checksum so that all eight
 * bytes sum to zero modulo 256.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace Z1_DeviceClass
{
    /// <summary>
    /// Owns one Comm link plus the recipes, ID strings and event database that the command methods
    /// fill or send; each method returns false when SendMessage reports failure.
    /// </summary>
    class Z1_Device
    {
        public const string NewRecipeFileName = "Rec_New.rcp";
        public const string CurrentRecipeFileName = "Rec_Curr.rcp";

        public Z1_Comm Comm;
        /// <summary>
        /// Both recipes start from Z1_Recipe's default constructor, so each reads the default
        /// recipe file if it exists and passes its checksum, else takes the built-in defaults.
        /// </summary>
        public Z1_Recipe CurrentRecipeFromDevice = new Z1_Recipe();
        public Z1_Recipe PrescriptionRecipe = new Z1_Recipe();
        public string DeviceID = "";
        public string PhysiciansID = "";
        public string PatientsID = "";
        private string ConnectionStatusString = "Unknown";

        public Z1_DatabaseHandler.Z1_Database DB = new Z1_DatabaseHandler.Z1_Database();

        public Z1_Device(Z1_Comm.Z1_CommBuses tBus)
        {
            //we are searching for usb hid communication devices.
            Comm = new Z1_Comm(tBus);
        }

        public Z1_Device(Z1_Comm.Z1_CommBuses tBus, string tTestFileName)
        {
            //this is for demo mode, do not connect the device. 
            Comm = new Z1_Comm(tBus, tTestFileName);
        }

        /// <summary>
        /// Only a report for the bus this device's Comm uses replaces the stored status; a report
        /// for any other bus leaves it and returns the status already held.
        /// </summary>
        public string UpdateConnectionStatus(Z1_Comm.Z1_CommBuses tBus, string tStr)
        {
            string ret = ConnectionStatusString;

            if (tBus != Comm.Bus)
            {
                return ret;
            }

            ConnectionStatusString = tStr;
            
            return ConnectionStatusString;
        }

        /// <summary>
        /// Clears the database, asks for events from tDT on, then pulls one record per next
        /// request; returns false on any send failure, and records added before it stay in
        /// DB.Entries.
        /// </summary>
        public bool UploadDatabaseFromDevice(DateTime tDT)
        {
            DB.Init();
            byte[] tRetMessage;

            // start download
            if(!Z1_EventsUpload_Start(tDT, out tRetMessage))
            {
                return false;
            }

            // Reply byte 3 nonzero means at least one record is ready; zero ends the upload with
            // false and an empty database.
            bool bRecordValid = Convert.ToBoolean(tRetMessage[3]);
            if (!bRecordValid)
            {
                return false;
            }

            // get the events one by one
            bool bBrowseDB = true;
            DB.Entries.Clear();

            // Each next reply repeats the flag at byte 3; a zero flag carries no record and ends
            // the loop with true.
            while (bBrowseDB)
            {
                if (!Z1_EventsUpload_Next(out tRetMessage))
                {
                    return false;
                }

                bBrowseDB = Convert.ToBoolean(tRetMessage[3]);
                if (bBrowseDB)
                {
                    Z1_DatabaseHandler.Z1_DatabaseRecord tRec = new Z1_DatabaseHandler.Z1_DatabaseRecord();
                    // A record reply holds type at byte 4, number at byte 5 and 14 data bytes at 6
                    // through 19.
                    tRec.Type = (Z1_DatabaseHandler.Z1_DatabaseRecordTypes)tRetMessage[4];
                    tRec.Number = tRetMessage[5];

                    for (int i = 0; i < 14; i++)
                    {
                        tRec.DataByte[i] = tRetMessage[6 + i];
                    }

                    DB.AddRecord(tRec);
                }

            } // end of bBrowseDB
            return true;
        }

        private bool ReadDatabaseFromFile(string tFilename)
        {
            DB.Init();
            return DB.ReadFromFile(tFilename);
        }
        
        private bool WriteDatabaseToFile(string tFilename)
        {
            return DB.WriteToFile(tFilename);
        }

        

        /// <summary>
        /// Returns true whatever SendMessage reports, so a caller cannot detect a failed reset
        /// through this value.
        /// </summary>
        public bool Z1_ResetDevice()
        {
            byte[] tRetMessage;
            // Plain requests are three bytes; byte 2 is never written here and stays zero.
            byte[] tMsgBuff = new byte[3];

            tMsgBuff[0] = (byte)Z1_Comm.Z1_CommCommands.ResetDevice;
            tMsgBuff[1] = Z1_Comm.MSGLEN_RequestingData;
            Comm.SendMessage(tMsgBuff, out tRetMessage);
            
            return true;
        }

        //receive: return the 4 firmware version bytes
        public bool GetFirmwareVersion(out byte[] tVal)
        {
            bool bRes = false;
            byte[] tMsgBuff = new byte[3];
            byte[] tRetMessage;

            tVal = new byte[4];

            tMsgBuff[0] = (byte)Z1_Comm.Z1_CommCommands.GetFirmware;
            tMsgBuff[1] = Z1_Comm.MSGLEN_RequestingData;

            // On success the four version bytes are copied from reply bytes 3 to 6; on failure
            // tVal stays four zero bytes.
            if (Comm.SendMessage(tMsgBuff, out tRetMessage))
            {
                tVal[0] = tRetMessage[3];
                tVal[1] = tRetMessage[4];
                tVal[2] = tRetMessage[5];
                tVal[3] = tRetMessage[6];
                bRes = true;
            }
            else
            {
                bRes = false;
            }
            return bRes;
        }

        /// <summary>
        /// Sends five recipe fields in bytes 2 to 6; the patient ramp fields are not part of this
        /// message and byte 7 stays zero.
        /// </summary>
        public bool SendRecipeToDevice(Z1_Recipe tToSend)
        {
            byte[] tMsgBuff = new byte[8];
            byte[] tRetMessage;

            tMsgBuff[0] = (byte)Z1_Comm.Z1_CommCommands.SetRecipe;
            tMsgBuff[1] = Z1_Comm.MSGLEN_UpdateRecipe;

            // Pressure goes as tenths in one byte: 8.0 becomes 80, and the clamped range 4.0 to
            // 20.0 gives 40 to 200, which fits.
            tMsgBuff[2] = Convert.ToByte(tToSend.TreatmentPressure * 10);
            tMsgBuff[3] = tToSend.RampTime;
            tMsgBuff[4] = Convert.ToByte(tToSend.RampMinPressure * 10);  
            tMsgBuff[5] = Convert.ToByte(tToSend.RampEnabled);
            tMsgBuff[6] = Convert.ToByte(tToSend.AllowPatientOverride);
            return Comm.SendMessage(tMsgBuff, out tRetMessage);
        }

        public bool GetRecipeFromDevice(out Z1_Recipe tToSend)
        {
            byte[] tMsgBuff = new byte[3];
            byte[] tRetMessage;
            bool ret = false;
            tToSend = new Z1_Recipe();

            tMsgBuff[0] = (byte)Z1_Comm.Z1_CommCommands.GetRecipe;
            tMsgBuff[1] = Z1_Comm.MSGLEN_RequestingData;
            // The reply carries seven fields, including the patient ramp values that the set
            // command does not send.
            if (Comm.SendMessage(tMsgBuff, out tRetMessage))
            {
                // Dividing by ten undoes the scaling, and the setter then clamps, so a zero byte
                // reads back as 4.0 rather than 0.0.
                tToSend.TreatmentPressure = Convert.ToDouble( tRetMessage[3]) / 10;
                tToSend.RampTime =  tRetMessage[4];
                tToSend.RampMinPressure = Convert.ToDouble( tRetMessage[5]) / 10;
                tToSend.RampEnabled =Convert.ToBoolean(tRetMessage[6]);
                tToSend.PatientRampTime = tRetMessage[7];
                tToSend.PatientRampMinPressure = Convert.ToDouble(tRetMessage[8]) / 10;
                tToSend.AllowPatientOverride = Convert.ToBoolean(tRetMessage[9]);
                ret = true;
            }
            return ret;
        }
        
        public bool Z1_GetDeviceID(out string tDeviceID)
        {
            bool ret = false;
            byte[] tMsgBuff = new byte[3];
            tDeviceID = "";

            byte[] tRetMessage;

            tMsgBuff[0] = (byte)Z1_Comm.Z1_CommCommands.GetDeviceID;
            tMsgBuff[1] = Z1_Comm.MSGLEN_RequestingData;
            if (Comm.SendMessage(tMsgBuff, out tRetMessage))
            {
                UTF8Encoding enc = new UTF8Encoding();
                // The ID is always eight bytes from reply index 3 decoded as UTF-8; space padding
                // written by the set methods is kept in the string.
                tDeviceID = enc.GetString(tRetMessage, 3, 8);
                ret = true;
            }

            return ret;    
        }

        public bool Z1_SetDeviceID(string tDeviceID)
        {
            bool ret = false;
            // Set messages for the IDs are 11 bytes: command, length 0xB, then eight ID bytes,
            // with byte 10 left zero.
            byte[] tMsgBuff = new byte[11];
            tMsgBuff[0] = (byte)Z1_Comm.Z1_CommCommands.SetDeviceID;
            tMsgBuff[1] = 0xB;

            byte[] tRetMessage;

            byte[] tS;
            UTF8Encoding tEnc = new UTF8Encoding();
            // Padding to eight characters guarantees at least eight encoded bytes; only the first
            // eight are copied, so longer IDs are cut and a multi-byte character may be split.
            tS = tEnc.GetBytes(tDeviceID.PadRight(8,' '));
            Array.Copy(tS, 0, tMsgBuff, 2, 8);
            
            

            if (Comm.SendMessage(tMsgBuff, out tRetMessage))
            {
                ret = true;
            }

            return ret;
        }
        
        public bool Z1_GetPhysiciansID(out string tPhysiciansID)
        {
            bool ret = false;
            byte[] tMsgBuff = new byte[3];
            tPhysiciansID = "";

            byte[] tRetMessage;

            tMsgBuff[0] = (byte)Z1_Comm.Z1_CommCommands.GetPhysiciansID;
            tMsgBuff[1] = Z1_Comm.MSGLEN_RequestingData;
            if (Comm.SendMessage(tMsgBuff, out tRetMessage))
            {
                UTF8Encoding enc = new UTF8Encoding();
                tPhysiciansID = enc.GetString(tRetMessage, 3, 8);
                ret = true;
            }

            return ret;
        }

        public bool Z1_SetPhysiciansID(string tPhysiciansID)
        {
            bool ret = false;
            byte[] tMsgBuff = new byte[11];
            tMsgBuff[0] = (byte)Z1_Comm.Z1_CommCommands.SetPhysiciansID;
            tMsgBuff[1] = 0xB;

            byte[] tRetMessage;

            byte[] tS;
            UTF8Encoding tEnc = new UTF8Encoding();
            // Same eight-byte padding and truncation as the device ID.
            tS = tEnc.GetBytes(tPhysiciansID.PadRight(8, ' '));
            Array.Copy(tS, 0, tMsgBuff, 2, 8);



            if (Comm.SendMessage(tMsgBuff, out tRetMessage))
            {
                ret = true;
            }

            return ret;
        }


        public bool Z1_GetPatientsID(out string tPatientsID)
        {
            bool ret = false;
            byte[] tMsgBuff = new byte[3];
            tPatientsID = "";

            byte[] tRetMessage;

            tMsgBuff[0] = (byte)Z1_Comm.Z1_CommCommands.GetPatientsID;
            tMsgBuff[1] = Z1_Comm.MSGLEN_RequestingData;
            if (Comm.SendMessage(tMsgBuff, out tRetMessage))
            {
                UTF8Encoding enc = new UTF8Encoding();
                tPatientsID = enc.GetString(tRetMessage, 3, 8);
                ret = true;
            }

            return ret;
        }

        public bool Z1_SetPatientsID(string tPatientsID)
        {
            bool ret = false;
            byte[] tMsgBuff = new byte[11];
            tMsgBuff[0] = (byte)Z1_Comm.Z1_CommCommands.SetPatientsID;
            tMsgBuff[1] = 0xB;

            byte[] tRetMessage;

            byte[] tS;
            UTF8Encoding tEnc = new UTF8Encoding();
            // Same eight-byte padding and truncation as the device ID.
            tS = tEnc.GetBytes(tPatientsID.PadRight(8, ' '));
            Array.Copy(tS, 0, tMsgBuff, 2, 8);



            if (Comm.SendMessage(tMsgBuff, out tRetMessage))
            {
                ret = true;
            }

            return ret;
        }

        
        public bool GetDateTimeFromDevice(out DateTime tDateTime)
        {
            bool ret = false;
            byte[] tMsgBuff = new byte[3];
            byte[] tRetMessage;
            tDateTime = new DateTime();

            tMsgBuff[0] = (byte)Z1_Comm.Z1_CommCommands.GetDateTime;
            tMsgBuff[1] = Z1_Comm.MSGLEN_RequestingData;

            if (Comm.SendMessage(tMsgBuff, out tRetMessage))
            {
                try
                {
                    // The device year byte is an offset from 2000; an invalid month, day or time
                    // makes the DateTime constructor throw, which is caught and returned as false
                    // with a default DateTime.
                    tDateTime = new DateTime(2000 + tRetMessage[3], tRetMessage[4],tRetMessage[5], tRetMessage[6], tRetMessage[7], tRetMessage[8]);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    tDateTime = new DateTime();
                    return false;
                }

                ret = true;
            }
            else
            {
                tDateTime = new DateTime();
            }

            return ret;
        }

        public bool SendDateToDevice(DateTime tToSend)
        {
            byte[] tMsgBuff = new byte[9];
            byte[] tRetMessage;

            tMsgBuff[0] = (byte)Z1_Comm.Z1_CommCommands.SetDateTime;
            tMsgBuff[1] = 0x9;

            // The year goes as Year % 1000; a remainder above 255 makes Convert.ToByte throw
            // OverflowException before anything is sent.
            tMsgBuff[2] = Convert.ToByte(tToSend.Year % 1000);
            tMsgBuff[3] = Convert.ToByte(tToSend.Month);
            tMsgBuff[4] = Convert.ToByte(tToSend.Day);
            tMsgBuff[5] = Convert.ToByte(tToSend.Hour);
            tMsgBuff[6] = Convert.ToByte(tToSend.Minute);
            tMsgBuff[7] = Convert.ToByte(tToSend.Second);
            return Comm.SendMessage(tMsgBuff, out tRetMessage);
        }
        
        public bool Z1_ResetDB()
        {
            byte[] tMsgBuff = new byte[3];
            byte[] tRetMessage;

            tMsgBuff[0] = (byte)Z1_Comm.Z1_CommCommands.DeleteEvents;
            tMsgBuff[1] = Z1_Comm.MSGLEN_RequestingData;
            
            return Comm.SendMessage(tMsgBuff, out tRetMessage);
         }

        #region Event Upload Commands

        /// <summary>
        /// Uses the same six-field date layout as SendDateToDevice; the caller reads the
        /// record-ready flag from the returned reply.
        /// </summary>
        public bool Z1_EventsUpload_Start(DateTime tDT, out byte[] tRetMessage)
        {
            byte[] tMsgBuff = new byte[9];

            tMsgBuff[0] = (byte)Z1_Comm.Z1_CommCommands.EventUploadStart;
            tMsgBuff[1] = 0x9;
            tMsgBuff[2] = Convert.ToByte(tDT.Year % 1000);
            tMsgBuff[3] = Convert.ToByte(tDT.Month);
            tMsgBuff[4] = Convert.ToByte(tDT.Day);
            tMsgBuff[5] = Convert.ToByte(tDT.Hour);
            tMsgBuff[6] = Convert.ToByte(tDT.Minute);
            tMsgBuff[7] = Convert.ToByte(tDT.Second);

            return Comm.SendMessage(tMsgBuff, out tRetMessage);
        }

        /// <summary>
        /// Each call asks for one more event record; UploadDatabaseFromDevice calls it until the
        /// reply flag at byte 3 is zero.
        /// </summary>
        public bool Z1_EventsUpload_Next(out byte[] tRetMessage)
        {
            byte[] tMsgBuff = new byte[3];

            tMsgBuff[0] = (byte)Z1_Comm.Z1_CommCommands.EventUploadNext;
            tMsgBuff[1] = Z1_Comm.MSGLEN_RequestingData;
            
            return Comm.SendMessage(tMsgBuff, out tRetMessage);
        }

        #endregion

        #region Firmware Upgrade Commands

        /// <summary>
        /// The upgrade order is one start call, then one SendPacket call per chunk, then Complete.
        /// </summary>
        public bool Z1_FirmwareUpgrade_Start()
        {
            byte[] tMsgBuff = new byte[3];
            byte[] tRetMessage;

            tMsgBuff[0] = (byte)Z1_Comm.Z1_CommCommands.FirmwareUpgradeStart;
            tMsgBuff[1] = Z1_Comm.MSGLEN_RequestingData;

            return Comm.SendMessage(tMsgBuff, out tRetMessage);
        }

        public bool Z1_FirmwareUpgrade_SendPacket(byte[] tData, out byte[] tRetMessage)
        {
            // The buffer is three bytes longer than the data, but only command, length and data
            // are filled, so its last byte stays zero.
            byte[] tMsgBuff = new byte[tData.Length + 3];
            int i = 0;

            tMsgBuff[i++] = (byte)Z1_Comm.Z1_CommCommands.FirmwareUpgradeData;
            // The length byte is data length plus 3, cast to byte, so it counts modulo 256.
            tMsgBuff[i++] = (byte)(tData.Length + 3);
            for (int j = 0; j < tData.Length; j++)
            {
                tMsgBuff[i++] = tData[j];
            }

            return Comm.SendMessage(tMsgBuff, out tRetMessage);
        }

        public bool Z1_FirmwareUpgrade_Complete(out byte[] tRetMessage)
        {
            byte[] tMsgBuff = new byte[3];

            tMsgBuff[0] = (byte)Z1_Comm.Z1_CommCommands.FirmwareUpgradeComplete;
            tMsgBuff[1] = Z1_Comm.MSGLEN_RequestingData;

            return Comm.SendMessage(tMsgBuff, out tRetMessage);
        }

        #endregion
    }

    /// <summary>
    /// A treatment recipe whose pressure and ramp time setters clamp input into fixed ranges; the
    /// patient ramp fields and flags are plain fields with no clamping.
    /// </summary>
    class Z1_Recipe
    {
        public const double Max_TreatmentPressure = 20.0;
        public const double Min_TreatmentPressure = 4.0;
        public const byte Max_RampTime = 45;
        public const byte Min_RampTime = 5;
        const string Z1_DefaultRecipeFilename = "Z1_DefaultRecipe.rcp";

        public double TreatmentPressure
        {
            get
            {
                return m_TreatmentPressure;
            }
            set
            {
                // Clamps to 4.0 through 20.0: 25.0 becomes 20.0 and 1.0 becomes 4.0.
                m_TreatmentPressure = Math.Min(value, Max_TreatmentPressure);
                m_TreatmentPressure = Math.Max(m_TreatmentPressure, Min_TreatmentPressure);
            }
        }

        public byte RampTime
        {
            get
            {
                return m_RampTime;
            }
            set
            {
                // Clamps to 5 through 45 minutes of ramp as stored, so 0 becomes 5 and 60 becomes
                // 45.
                m_RampTime = Math.Min(value, Max_RampTime);
                m_RampTime = Math.Max(m_RampTime, Min_RampTime);
            }
        }
        public double RampMinPressure
        {
            get
            {
                return m_RampMinPressure;
            }
            set
            {
                // Ramp minimum pressure shares the treatment pressure limits of 4.0 to 20.0.
                m_RampMinPressure = Math.Min(value, Max_TreatmentPressure);
                m_RampMinPressure = Math.Max(m_RampMinPressure, Min_TreatmentPressure);
            }
        }
        public byte PatientRampTime;
        /// <summary>
        /// Not clamped; ToByteArray scales it by ten, so a value above 25.5 makes Convert.ToByte
        /// throw OverflowException.
        /// </summary>
        public double PatientRampMinPressure;
        public bool RampEnabled;
        public bool AllowPatientOverride;
        public Byte Checksum;

        /// <summary>
        /// One byte per field plus the trailing checksum byte.
        /// </summary>
        public const short SizeOfRecipeFile = 8;


        //defaults
        public const double Default_TreatmentPressure = 8.0;
        public const byte Default_RampTime = 45;
        public const double Default_RampMinPressure = 4.0;
        public const byte Default_PatientRampTime = 45;
        public const double Default_PatientRampMinPressure = 4.0;
        public const bool Default_RampEnabled = true;
        public const bool Default_AllowPatientOverride = true;

        private double m_TreatmentPressure;
        private byte m_RampTime;
        private double m_RampMinPressure;
       
            
        
            
        

        /// <summary>
        /// The default file name is relative, so it is looked up in the process working directory;
        /// a missing, unreadable or checksum-failing file falls back to the constants below.
        /// </summary>
        public Z1_Recipe()
        {
            bool tRecFromFileSucceed = false;
            if (File.Exists(Z1_DefaultRecipeFilename))
            {
                tRecFromFileSucceed = ReadRecipeFromFile(Z1_DefaultRecipeFilename);
            }
            if (!tRecFromFileSucceed)
            {
                TreatmentPressure = Default_TreatmentPressure;
                RampTime = Default_RampTime;
                RampMinPressure = Default_RampMinPressure;
                PatientRampTime = Default_PatientRampTime;
                PatientRampMinPressure = Default_PatientRampMinPressure;
                RampEnabled = Default_RampEnabled;
                AllowPatientOverride = Default_AllowPatientOverride;
                Checksum = 0;
            }
        }

        /// <summary>
        /// Copies through the setters, which clamp again; values from another recipe are already in
        /// range, so they pass unchanged.
        /// </summary>
        public Z1_Recipe(Z1_Recipe tRecipe)
        {
            TreatmentPressure = tRecipe.TreatmentPressure;
            RampTime = tRecipe.RampTime;
            RampMinPressure = tRecipe.RampMinPressure;
            PatientRampTime = tRecipe.PatientRampTime;
            PatientRampMinPressure = tRecipe.PatientRampMinPressure;
            RampEnabled = tRecipe.RampEnabled;
            AllowPatientOverride = tRecipe.AllowPatientOverride;
            Checksum = tRecipe.Checksum;
        }

        /// <summary>
        /// Reads the whole file and hands it to FromByteArray; any I/O error, or a file shorter
        /// than eight bytes, is caught, printed and returned as false.
        /// </summary>
        public bool ReadRecipeFromFile(string tFileName)
        {
            byte[] FileBuffer = null;
            try
            {
                FileStream RecFile = new FileStream(tFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                BinaryReader br = new BinaryReader(RecFile);

                Int64 NumBytes = new FileInfo(tFileName).Length;
                // The whole file length is read, but FromByteArray looks only at the first eight
                // bytes, so extra trailing bytes are ignored.
                FileBuffer = br.ReadBytes((int)NumBytes);
                br.Close();

                return FromByteArray(FileBuffer);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Recipe File right now contains 8 bytes as follows:
        /// Index   Field
        /// 0       treat pressure
        /// 1       ramp time
        /// 2       ramp min pressure
        /// 3       patient ramp time
        /// 4       patient ramp min pressure
        /// 5       ramp enabled
        /// 6       allow patient override
        /// 7       check sum
        /// </summary>
        /// <param name="tFileName"></param>

        public void WriteRecipeToFile(string tFileName)
        {
            byte[] FileBuffer = ToByteArray();

            // FileMode.Create replaces any existing file with exactly the eight bytes from
            // ToByteArray.
            FileStream RecFile = new FileStream(tFileName, System.IO.FileMode.Create);
            using (BinaryWriter bw = new BinaryWriter(RecFile))
            {
                bw.Write(FileBuffer);
                bw.Flush();
                bw.Close();
            }
        }

        private byte[] ToByteArray()
        {
            byte[] FileBuffer = new byte[SizeOfRecipeFile];

            // Pressures are stored as tenths and rounded by Convert.ToByte, so 12.34 is written as
            // 123 and reads back as 12.3.
            FileBuffer[0] = Convert.ToByte(TreatmentPressure * 10);
            FileBuffer[1] = RampTime;
            FileBuffer[2] = Convert.ToByte(RampMinPressure * 10);
            FileBuffer[3] = PatientRampTime;
            FileBuffer[4] = Convert.ToByte(PatientRampMinPressure * 10);
            FileBuffer[5] = Convert.ToByte(RampEnabled);
            FileBuffer[6] = Convert.ToByte(AllowPatientOverride);
            FileBuffer[7] = 0;

            //calculate the check sum
            for (short i = 0; i < SizeOfRecipeFile - 1; i++)
            {
                FileBuffer[7] = (byte)(FileBuffer[7] - FileBuffer[i]);
            }

            return FileBuffer;
        }

        private bool FromByteArray(byte[] tBuff)
        {
            //calculate the checksum
            Byte Sum = 0;

            // Subtracting all eight bytes, checksum included, from zero leaves zero only when the
            // stored checksum matches, for example 256 total wraps to 0.
            for (short i = 0; i < SizeOfRecipeFile; i++)
            {
                Sum = (Byte)(Sum - tBuff[i]);
            }

            // A mismatch returns false before any field is changed, so the recipe keeps its
            // previous values.
            if (Sum != 0)
            {
                return false;
            }
            else
            {

                // Pressures are divided by ten and then clamped by the setters, so a stored 250
                // loads as 20.0.
                TreatmentPressure = tBuff[0] / 10.0;
                RampTime = tBuff[1];
                RampMinPressure = tBuff[2] / 10.0;
                PatientRampTime = tBuff[3];
                PatientRampMinPressure = tBuff[4] / 10.0;
                RampEnabled = Convert.ToBoolean(tBuff[5]);
                AllowPatientOverride = Convert.ToBoolean(tBuff[6]);

                return true;
            }
        }
    }

}
