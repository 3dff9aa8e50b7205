using System;
using System.Linq;

namespace Z1_DeviceClass
{
    //
    //--
    //  __FILE:     Z1_DeviceClass/Z1_Comm.cs
    //  __DESC.:    ____  
    //		Module to handle the Z1 Bus communications messaging.  Mostly used
    //      for simulating Z1 CPAP communications.  
    //      These Comm functions can used with the Z1 PCON CPAP device, with
    //      with a PC Communications simulator, or for a unit testing to
    //      to validate CPAP messages.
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

    // The various means of communication
    // -----------------
    class Z1_Comm
    {
        // Defaul MEssage Lengths  
        public const byte MSGLEN_RequestingData = 3;
        public const byte MSGLEN_UpdateRecipe = 8;
        public const byte MSGLEN_GetRecipe = (1 + 7);

        // --
        //  Communcations supportted Buses
        // --
        public enum Z1_CommBuses
        {
            USB, RS232, BLUETOOTH, TESTFILE
        };

        // --
        //  Commands sent to the device, by their Z1_Messages tokens
        // --
        public enum Z1_CommCommands : byte
        {
            ResetDevice = Z1_Messages.MSG_ResetDevice,
            GetFirmware = Z1_Messages.MSG_GetFirmwareVersion,
            SetRecipe = Z1_Messages.MSG_UpdateRecipe,
            GetRecipe = Z1_Messages.MSG_GetRecipeFromDevice,
            GetDeviceID = Z1_Messages.MSG_GetDeviceID,
            SetDeviceID = Z1_Messages.MSG_UpdateDeviceID,
            GetPhysiciansID = Z1_Messages.MSG_GetPhysiciansID,
            SetPhysiciansID = Z1_Messages.MSG_SetPhysiciansID,
            GetPatientsID = Z1_Messages.MSG_GetPatientID,
            SetPatientsID = Z1_Messages.MSG_SetPatientID,
            GetDateTime = Z1_Messages.MSG_GetDateTime,
            SetDateTime = Z1_Messages.MSG_UpdateDateTime,
            DeleteEvents = Z1_Messages.MSG_ResetDatabase,
            EventUploadStart = Z1_Messages.MSG_EventsUpload_Start,
            EventUploadNext = Z1_Messages.MSG_EventsUpload_Next,
            FirmwareUpgradeStart = Z1_Messages.MSG_FirmwareUpgrade_Start,
            FirmwareUpgradeData = Z1_Messages.MSG_FirmwareUpgrade_NextPacket,
            FirmwareUpgradeComplete = Z1_Messages.MSG_FirmwareUpgrade_Complete
        };

        // --
        //  Event Called for Z1_SendMessage
        public delegate bool Z1_CommLink_SendMessage(byte[] tMsg, out byte[] tRetMsg);
        public event Z1_CommLink_SendMessage Z1_SendMessage;
        // --

        Z1_CommTestFile TestFile;
        public Z1_CommUSB USB_Link = null; // since this IS a device reference it must be initialized, and all references tested for Null (!!!return as an error!!!!)
        public Z1_CommBuses Bus;

        // Construct (Initialize) Communications Link
        public Z1_Comm(Z1_CommBuses tBus)
        {
            Bus = tBus;
            switch (tBus)
            {
                case Z1_CommBuses.USB: SetBus_USB(); break;
                case Z1_CommBuses.RS232: break;
                case Z1_CommBuses.BLUETOOTH: break;
                case Z1_CommBuses.TESTFILE: SetBus_Testfile(tBus, Z1_CommTestFile.DefaultDeviceFileName); break;
            }
        }


        // Construct (Initialize) Communications Link with a Settings file for data
        public Z1_Comm(Z1_CommBuses tBus, string tTestFileName)
        {
            Bus = tBus;
            SetBus_Testfile(tBus, tTestFileName);
        }


        private void SetBus_Testfile(Z1_CommBuses tBus, string tTestFileName)
        {
            TestFile = new Z1_CommTestFile(tTestFileName);
            Z1_SendMessage = null;  // remove previuos back(s)
            Z1_SendMessage += TestFile.SendMessage;
        }


        private void SetBus_USB()
        {
            USB_Link = new Z1_CommUSB();
            Z1_SendMessage = null;  // remove previuos back(s)
            Z1_SendMessage += USB_Link.SendMessage;

        }

        // --
        // SendMessage function takes the highest level of Control
        public bool SendMessage(byte[] tMsg, out byte[] tRetMsg)
        {
            // Calculate CheckSum of Byte Stream
            byte CheckSum = 0;
            for (int i = 0; i < tMsg.Count() - 1; i++)
            {
                CheckSum -= tMsg[i];
            }
            tMsg[tMsg.Count() - 1] = CheckSum;
            // End of CheckSum

            if (Z1_SendMessage == null)
            {
                tRetMsg = new byte[1] { 0 };
                return false;
            }
            return Z1_SendMessage(tMsg, out tRetMsg);
        }
        // --
    }
}
