/*
 * Emulates the device for the test-file bus: each request is dispatched on its first byte, and the
 * device's state lives in two files. Identifiers, recipe, date/time and firmware version are kept
 * as DeviceSim strings in a settings file reopened on every call, so a value written by a set
 * request is what the matching get request returns. Event upload reads a separate database file 16
 * bytes at a time, with the open reader kept in fields between requests, so upload start must come
 * before any upload next. Replies go into a 64-byte buffer laid out as Ack, length, request code,
 * then payload.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.XPath;
using System.IO;
using ConfigSettings;

namespace Z1_DeviceClass
{
    //
    //--
    //  __FILE:     Z1_DeviceClass/Z1_CommTestFile.cs
    //  __DESC.:    ____  
    //      Extracted from Z1_Comm.cs and make a variation for TESTFILE support.
    // 
    //      The messages are assumed to be as specified in the  
    //      Z1 Interfaces by message.
    //>
    //
    //++
    //  __REV:
    //
    //--
    //  __Date:     02/12/2013
    //  __DESC.:    Added to Project as separate file.
    //<
    //
    class Z1_CommTestFile
    {
        /// <summary>
        /// Reader over the event database, opened by upload start and kept between calls so each
        /// upload next continues where the previous one stopped.
        /// </summary>
        FileStream fs;
        BinaryReader br;
        public const string DefaultDeviceFileName = "Z1_CommTestFile.xml";
        private string DeviceFileName = DefaultDeviceFileName;
        /// <summary>
        /// Event database file, resolved against the working directory; upload reads it and reset
        /// database deletes it.
        /// </summary>
        private string DeviceDBFileName = "Z1_DABSE.ZDB";

        public Z1_CommTestFile(string tDeviceFileName)
        {
            // Only the settings file can be chosen; the database file name stays fixed.
            DeviceFileName = tDeviceFileName;
        }


        // Simulate (Emulate) the Device itself.
        public bool SendMessage(byte[] tMsg, out byte[] tRetMsg)
        {
            // A fresh zeroed reply on each call, so set requests, empty branches and unknown codes
            // all return true with an all-zero reply.
            tRetMsg = new byte[64];
            byte[] msg;
            string s = "";
            String[] fields;
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            byte[] b;
            byte[] mybytes = new byte[16];
            // Settings are reloaded from file on every request rather than cached, so edits made
            // to the file between calls take effect.
            Settings settings = new Settings(DeviceFileName);

            byte TopType = tMsg[0];
            switch (TopType)
            {
                #region Update Recipe
                case Z1_Messages.MSG_UpdateRecipe:
                    msg = new byte[8];
                    msg[0] = tMsg[2];
                    msg[1] = tMsg[3];
                    msg[2] = tMsg[4];
                    msg[3] = tMsg[5];
                    msg[4] = tMsg[3];
                    msg[5] = tMsg[4];
                    msg[6] = tMsg[6];
                    // Stored as comma-separated decimal text, the form the get-recipe branch below
                    // parses back.
                    s = msg[0].ToString() + "," + msg[1].ToString() + "," + msg[2].ToString() + "," + msg[3].ToString() + "," + msg[4].ToString() + "," + msg[5].ToString() + "," + msg[6].ToString();
                    settings.WriteString("DeviceSim", "Recipe", s);
                    settings.Save();
                    break;
                #endregion
                #region Show recipe
                case Z1_Messages.MSG_GetRecipeFromDevice:
                    s = settings.ReadString("DeviceSim", "Recipe", "");
                    fields = s.Split(',');
                    // A short or empty setting is padded with null entries, and byte.TryParse
                    // fails on null, so a stored "10,12" replies 10,12,0,0,0,0,0.
                    if (fields.Length < 7)
                    {
                        Array.Resize(ref fields, 7);
                    }
                    tRetMsg[0] = Z1_Messages.MSG_Ack;
                    tRetMsg[1] = 0x0C;
                    tRetMsg[2] = Z1_Messages.MSG_GetRecipeFromDevice;
                    if (!byte.TryParse(fields[0], out tRetMsg[3])) { tRetMsg[3] = 0; }
                    if (!byte.TryParse(fields[1], out tRetMsg[4])) { tRetMsg[4] = 0; }
                    if (!byte.TryParse(fields[2], out tRetMsg[5])) { tRetMsg[5] = 0; }
                    if (!byte.TryParse(fields[3], out tRetMsg[6])) { tRetMsg[6] = 0; }
                    if (!byte.TryParse(fields[4], out tRetMsg[7])) { tRetMsg[7] = 0; }
                    if (!byte.TryParse(fields[5], out tRetMsg[8])) { tRetMsg[8] = 0; }
                    if (!byte.TryParse(fields[6], out tRetMsg[9])) { tRetMsg[9] = 0; }
                    tRetMsg[10] = 0;
                    break;
                #endregion
                #region Show DevID
                case Z1_Messages.MSG_GetDeviceID:
                    tRetMsg[0] = Z1_Messages.MSG_Ack;
                    tRetMsg[1] = 0x0C;
                    tRetMsg[2] = Z1_Messages.MSG_GetDeviceID;
                    s = settings.ReadString("DeviceSim", "DeviceID", "");
                    // Padding with spaces and copying exactly eight bytes gives a fixed eight-byte
                    // field: a shorter ID is space-filled and a longer one is cut to its first
                    // eight bytes.
                    b = encoding.GetBytes(s.PadRight(8, ' '));
                    Array.Copy(b, 0, tRetMsg, 3, 8);
                    break;
                #endregion
                #region Update DevID
                case Z1_Messages.MSG_UpdateDeviceID:
                    // The eight ID bytes after the two header bytes are decoded as UTF-8 and
                    // stored as they are, trailing spaces included.
                    s = encoding.GetString(tMsg, 2, 8);
                    settings.WriteString("DeviceSim", "DeviceID", s);
                    settings.Save();
                    break;
                #endregion
                #region Show PhyID
                case Z1_Messages.MSG_GetPhysiciansID:
                    tRetMsg[0] = Z1_Messages.MSG_Ack;
                    tRetMsg[1] = 0x0C;
                    tRetMsg[2] = Z1_Messages.MSG_GetPhysiciansID;
                    s = settings.ReadString("DeviceSim", "PhysiciansID", "");
                    b = encoding.GetBytes(s.PadRight(8, ' '));
                    Array.Copy(b, 0, tRetMsg, 3, 8);
                    break;
                #endregion
                #region Update PhyID
                case Z1_Messages.MSG_SetPhysiciansID:
                    s = encoding.GetString(tMsg, 2, 8);
                    settings.WriteString("DeviceSim", "PhysiciansID", s);
                    settings.Save();
                    break;
                #endregion
                #region Show PID
                case Z1_Messages.MSG_GetPatientID:
                    tRetMsg[0] = Z1_Messages.MSG_Ack;
                    tRetMsg[1] = 0x0C;
                    tRetMsg[2] = Z1_Messages.MSG_GetPatientID;
                    s = settings.ReadString("DeviceSim", "PatientsID", "");
                    b = encoding.GetBytes(s.PadRight(8, ' '));
                    Array.Copy(b, 0, tRetMsg, 3, 8);
                    break;
                #endregion
                #region Update PID
                case Z1_Messages.MSG_SetPatientID:
                    s = encoding.GetString(tMsg, 2, 8);
                    settings.WriteString("DeviceSim", "PatientsID", s);
                    settings.Save();
                    break;
                #endregion
                #region Upload Start
                case Z1_Messages.MSG_EventsUpload_Start:
                    if (!System.IO.File.Exists(DeviceDBFileName))
                    {
                        // Without a database file the request fails, returning false with a zeroed
                        // reply.
                        return false;
                    }
                    // Closes any reader left by an earlier upload before a new one is opened.
                    if (br != null)
                    {
                        br.Close();
                    }
                    fs = new FileStream(DeviceDBFileName, FileMode.Open, FileAccess.Read);
                    br = new BinaryReader(fs);
                    tRetMsg[0] = Z1_Messages.MSG_Ack;
                    tRetMsg[1] = 0x05;
                    tRetMsg[2] = Z1_Messages.MSG_EventsUpload_Start;
                    tRetMsg[3] = Convert.ToByte(true);
                    break;
                #endregion
                #region Next
                case Z1_Messages.MSG_EventsUpload_Next:
                    // A new zeroed array each time, so after a short read the unfilled tail of the
                    // 16-byte payload is zero.
                    mybytes = new byte[16];
                    tRetMsg[0] = Z1_Messages.MSG_Ack;
                    tRetMsg[1] = 0x15;
                    tRetMsg[2] = Z1_Messages.MSG_GetRecipeFromDevice;
                    int counter = br.Read(mybytes, 0, 16);
                    // The status byte is 1 only for a full 16-byte record; a shorter read marks
                    // the end and closes the reader, so a 40-byte file gives statuses 1, 1, then 0
                    // with 8 data bytes.
                    tRetMsg[3] = Convert.ToByte(counter == 16);
                    if (counter != 16)
                    {
                        br.Close();
                    }
                    Array.Copy(mybytes, 0, tRetMsg, 4, 16);
                    break;
                #endregion
                #region Update Device Parameters
                // These codes are accepted with no state change and an all-zero reply.
                case Z1_Messages.MSG_UpdateDeviceParameters:
                    break;
                #endregion
                #region Get Pressure
                case Z1_Messages.MSG_GetPressure:
                    break;
                #endregion
                #region Get PCB Temperature
                case Z1_Messages.MSG_GetPCBTemp:
                    break;
                #endregion
                #region Get Motor Temperature
                case Z1_Messages.MSG_GetMotorTemp:
                    break;
                #endregion
                #region Update Date/Time
                case Z1_Messages.MSG_UpdateDateTime:
                    // Six request bytes after the header are stored as comma-separated text, which
                    // the date/time get branch reads back as six fields.
                    s = tMsg[2].ToString() + "," + tMsg[3].ToString() + "," + tMsg[4].ToString() + "," + tMsg[5].ToString() + "," + tMsg[6].ToString() + "," + tMsg[7].ToString();
                    settings.WriteString("DeviceSim", "DateTime", s);
                    settings.Save();
                    break;
                #endregion
                #region Show Date/Time
                case Z1_Messages.MSG_GetDateTime:
                    // Six bytes, so the length byte is 10.
                    ReplyWithSettingBytes(settings, "DateTime", 6, tMsg[0], tRetMsg);
                    break;
                #endregion
                #region Show Firmware Version
                case Z1_Messages.MSG_GetFirmwareVersion:
                    // Four bytes, so the length byte is 8.
                    ReplyWithSettingBytes(settings, "FirmwareVersion", 4, tMsg[0], tRetMsg);
                    break;
                #endregion
                #region Reset Database
                case Z1_Messages.MSG_ResetDatabase:
                    // File.Delete does not throw when the file is absent, so a second reset also
                    // succeeds.
                    File.Delete(DeviceDBFileName);
                    break;
                #endregion
            }
            return true;
        }

        // Acks a request with the first tCount comma-separated bytes of a DeviceSim setting, a missing
        // or unreadable one as 0; the length counts Ack, length, request code, the bytes and the checksum.
        private static void ReplyWithSettingBytes(Settings settings, string tKey, int tCount, byte tRequest, byte[] tRetMsg)
        {
            String[] fields = settings.ReadString("DeviceSim", tKey, "").Split(',');
            if (fields.Length < tCount)
            {
                Array.Resize(ref fields, tCount);
            }
            tRetMsg[0] = Z1_Messages.MSG_Ack;
            tRetMsg[1] = (byte)(tCount + 4);
            tRetMsg[2] = tRequest;
            // With a stored "12,30" and tCount 6, this writes 12,30,0,0,0,0 at offsets 3 to 8.
            for (int i = 0; i < tCount; i++)
            {
                if (!byte.TryParse(fields[i], out tRetMsg[3 + i])) { tRetMsg[3 + i] = 0; }
            }
        }

        /// <summary>
        /// UTF-8 conversion helpers; decoding invalid bytes gives replacement characters rather
        /// than throwing.
        /// </summary>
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
