using System;
using System.Collections.Generic;
using System.Linq;

//
//--
//  __FILE:     Z1_DeviceClass/Z1_Message.Cs
//  __DESC.:    ____  
//		Routines and functions to support the Z1 CPAP Communications.  
//      These Messages can used with the Z1 PCON CPAP device or with
//      a PC Communications simulator and see the message's processing consequences.
//>
//
//++
//  __REV:      002
//
//--
//  __Date:     03/01/2013
//  __DESC.:    Add Diagnostics capability
//<
//
//  __REV:      001
//
//--
//  __Date:     02/12/2013
//<
//

namespace Z1_DeviceClass
{
    public class Z1_Messages
    {
        //================ Message Handler tokens =============
        // Message Handlers for Getting Device Information (these were prior modified)
        //      #defined in <<<hardware.h>>> as MSG_ 
        //--
        // Acknowledge Reception of 'request' Message Indicating a successful Message Processing
        public const byte MSG_Ack = 0x06;   //  6
        // Acknowledge Reception of 'request' Message Indicating something wrong with Message Processing
        public const byte MSG_Nak = 0x15;   //  21

        //======================================================
        // This following are abbreviations for CONTROL Messages
        //======================================================
        // Control the Device:  such as Resetting device
        public const byte MSG_ResetDevice = 0x01;   //  1
        // Control the Device:  such as Halting device
        public const byte MSG_HaltDevice = 0x02;   //  2
        // Control the Device:  Reset Detected Fault Flags
        public const byte MSG_ResetFaults = 0x03;   //  3
        // Control the Device:  Reset the CPAP Operations Database
        public const byte MSG_ResetDatabase = 0x04;   //  4
        // Control the Device:  Reset the CPAP Factory Settings Database
        public const byte MSG_ResetSettings = 0x05;   //  5

        //======================================================
        // This following are abbreviations for DEVICE INFORMATION Requests
        //      Message with Name indicating what is to be returned in Message.
        //      The following return a Device Status Report.
        //      (NOTE:  These are all same;  same response to all.)
        //======================================================
        // Get Device Unit General Status
        public const byte MSG_GetDeviceStatus = 0x07;   //  7

        //======================================================
        // This following are abbreviations for CONFIGURATION Messages
        //======================================================
        // CPAP:  Get a Recipe of Pressures from Pressure (aka Bead) Change Numbers
        public const byte MSG_GetRecipeFromDevice = 0x1F;    //  31
        // CPAP:  Update a Device Operational Parameters (Enables, Max, Min, EPR, Time Arm, Resets)
        public const byte MSG_UpdateDeviceParameters = 0x20;    //  32
        // CPAP:  Update a Recipe of Pressures from Pressure (aka Bead) Change Numbers
        public const byte MSG_UpdateRecipe = 0x21;    //  33
        // CPAP:  Update a Device Time of Day and Device Date
        public const byte MSG_UpdateDateTime = 0x22;    //  34
        // CPAP:  Update a Device Identification (aka SN)
        public const byte MSG_UpdateDeviceID = 0x23;    //  35
        // CPAP:  Clear a Recipe of Pressures from Pressure (aka Bead) Change Numbers
        public const byte MSG_ClearRecipe = 0x24;    //  36
        // CPAP:  Clear a Maintenance Filters dates/hours to reminders in Recipe of Pressures from Pressure (aka Bead) Change Numbers
        public const byte MSG_ClearReminders = 0x25;    //  37
        // CPAP:  Set a Device Pressue into a unterpolation list of Pressure Tags
        public const byte MSG_SetPressureToPWMEntry = 0x26;    //  38
        // CPAP:  Get a Device Pressue from the unterpolation list of Pressure Tags
        public const byte MSG_GetPressureToPWMEntry = 0x27;    //  39
        // CPAP Get the device's Operational On-Time and Motor On-Time Odometer Readings
        public const byte MSG_GetOdometers = 0x28;    //  40
        // CPAP Clear ('reset') the device's Operational On-Time Odometer Reading (Clock Time Elapsed)
        public const byte MSG_ResetOdometer_DeviceOnTime = 0x29;    //  41
        // CPAP Clear ('reset') the device's Motor On-Time Odometer Reading (Motor Time Elapsed)
        public const byte MSG_ResetOdometer_MotorRunTime = 0x2A;    //  42

        //======================================================
        // This following are abbreviations for CONFIGURATION Messages
        //      Messages dealing with the Patienct and Physician IDs
        //======================================================
        // CPAP Get the Patient ID Bytes {res'verd byte, and Patient ID ASCII Bytes}
        public const byte MSG_GetPatientID = 0x2B;    //  43
        // CPAP Set the Patient ID Bytes {Patient ID ASCII Bytes}
        public const byte MSG_SetPatientID = 0x2C;    //  44
        // CPAP Get the Physicians ID Bytes {res'verd byte, and Phys ID ASCII Bytes}
        public const byte MSG_GetPhysiciansID = 0x2D;    //  45
        // CPAP Set the Physicians ID Bytes {Phys ID ASCII Bytes}
        public const byte MSG_SetPhysiciansID = 0x2E;    //  46

        //======================================================
        // This following are abbreviations for DEVICE INFORMATION Requests
        //      Messages Getting different Measured Values
        //      NOTE:  These are all individually different;  used for individual unit debugging.
        //======================================================
        // CPAP Get Device Pressure Measurement
        public const byte MSG_GetPressure = 0x30;    //  48
        // CPAP Get Device PCB Temperature Measurement
        public const byte MSG_GetPCBTemp = 0x31;    //  49
        // CPAP Get Device Motor Temperature Measurement
        public const byte MSG_GetMotorTemp = 0x32;    //  50
        // CPAP Get Device Identification
        public const byte MSG_GetDeviceID = 0x33;    //  51
        // CPAP Get Device Ambient (Room) Light Intensity (Brightness) Measurement
        public const byte MSG_GetAmbientLight = 0x34;    //  52
        // CPAP Get Device Motor-Current Consumption Measurement
        public const byte MSG_GetMotorCurrent = 0x35;    //  53
        // CPAP Get Device Accelerometer X,Y,Z Axis Measurements
        public const byte MSG_GetAccelerometer = 0x36;    //  54
        // CPAP Get Device Fireware Version
        public const byte MSG_GetFirmwareVersion = 0x37;    //  55
        // CPAP Get Device SD Memory Card Info
        public const byte MSG_GetSDCard = 0x38;    //  56
        // CPAP Get Device Battery Detect Value
        public const byte MSG_GetBatDetect = 0x39;    //  57
        // CPAP Get Device Motor Status Value
        public const byte MSG_GetMotorStatusLatch = 0x3A;    //  58
        // CPAP Get Device Measured Air Leak Value
        //          NOT BEING USED/IMPLEMENTED
        public const byte MSG_GetAirLeak = 0x3B;    //  59
        // CPAP Get Device EPROM Model Number
        public const byte MSG_GetModelName = 0x3C;    //  60
        // CPAP Get Device Motor Current Speed in RPM
        public const byte MSG_GetMotorSpeed_RPM = 0x3D;    //  61
        // CPAP Get Device Power On Self Test (POST)
        // CPAP Get Device Fireware POST Flags Value
        public const byte MSG_GetPOSTStatus = 0x3E;    //  62
        // CPAP Get Device/Unit Date/Time
        public const byte MSG_GetDateTime = 0x3F;    //  63

        //======================================================
        // This following are abbreviations for TEST Messages
        //      These messages will allow the forcing of values under DEBUG/TEST
        //======================================================
        // CPAP Set BackLight ON per <BOOL>
        public const byte MSG_SetBackLight_On = 0x50;    //  80
        // CPAP Get Raw Acceleration Axis Values Measured
        public const byte MSG_GetACCAxisData = 0x51;    //  81
        // CPAP Get the Raw ADC Values of ALL Analog Measured Values
        public const byte MSG_GetADC_All = 0x52;    //  82
        // CPAP Get Status Value of ALL Buttons
        public const byte MSG_GetButtons = 0x53;    //  83
        // CPAP Set Value to make Indicator LEDs Visible/Invisible
        public const byte MSG_SetLEDs = 0x54;    //  84
        // CPAP Get Current Calibration Values
        public const byte MSG_GetSensorCalibValue = 0x55;    //  85
        // CPAP Set the Calibration Value and Range
        public const byte MSG_SetSensorCalibValue = 0x56;    //  86
        // CPAP Set Device ON per <BOOL>
        public const byte MSG_SetPowerEnable = 0x57;    //  87
        // Upload Events from CPAP to (PCON, PC Simulator, etc.)
        // CPAP Analog Voltage Control status bits
        public const byte MSG_ToggleLatchReset = 0x58;    //  88
        // CPAP Analog Voltage Control Get status values
        public const byte MSG_GetLatchAndRelayStatuse = 0x59;    //  89
        // CPAP Get Analog Voltage Control reset values
        public const byte MSG_GetLatchStatusResetValue = 0x5A;    //  90
        // CPAP Analog Voltage Control test status bits
        public const byte MSG_SetLatchStatusTest = 0x5B;    //  91

        //============================================================================
        // ******************************************************************
        // MSG ID OVERRIDE: 
        //      Override flags to turn off bits used to verify port usage by 
        //      specific sensor
        public const byte MSG_Override_UpArrowButton = 0x81;    //  129
        public const byte MSG_Override_DownArrowButton = 0x82;    //  130
        public const byte MSG_Override_StartStopButton = 0x83;    //  131
        public const byte MSG_Override_Pressure = 0x84;    //  132
        public const byte MSG_Override_PCBTemp = 0x85;    //  133
        public const byte MSG_Override_MotorTemp = 0x86;    //  134
        public const byte MSG_Override_AmbientLight = 0x87;    //  135
        public const byte MSG_Override_MotorCurrent = 0x88;    //  136
        public const byte MSG_Override_Accelerometer = 0x89;    //  137
        public const byte MSG_Override_SDCard = 0x8A;    //  138
        public const byte MSG_Override_BatDetect = 0x8B;    //  139
        public const byte MSG_Override_StatusLatch = 0x8C;    //  140
        public const byte MSG_Override_AirLeak = 0x8D;    //  141
        public const byte MSG_Override_MotorSpeed_RPM = 0x8F;    //  143
        public const byte MSG_Override_POSTStatus = 0x90;    //  144

        //============================================================================
        // This following are abbreviations for UPLOAD/DOWNLOAD Messages
        //      Messages dealing with the Event Queue
        //============================================================================
        // Start Sending Event Records from CPAP to Uploader
        public const byte MSG_EventsUpload_Start = 0x98;    //  152
        // Send Next Event Record from CPAP to Uploader
        public const byte MSG_EventsUpload_Next = 0x99;    //  153
        // (NOT USED)  Start Receiving Event Records from Uploader to CPAP
        public const byte MSG_EventsDownload_Start = 0x9A;    //  154
        // (NOT USED)  Receive Next Event Record from Uploader to CPAP
        public const byte MSG_EventsDownload_Next = 0x9B;    //  155
        // (NOT USED)  Upload complete acknowledgement
        public const byte MSG_EventsDownload_Done = 0x9C;    //  156

        // ******************************************************************
        // This following are abbreviations for FIRMWARE UPGRADE STREAM Messages
        //      Messages dealing with the Event Queue
        //      (NOTE:  the Event Queue command tokens used not in Firmware code
        //              they are used in the Host PC SpreadSheet.
        //              302.0292-AM0.0.xlxs -- Sheet:  Batch_ErrorCheck)
        //
        //============================================================================
        // (NOT USED)  Start Firmware Install Message
        //      Message used to indicate what is to be expected
        //      RESPONSE:   MSG_Ack
        //                      42               Status
        //      with 1 param Byte Status (where Negative means Denial of receipt):
        //          Status = Start_Status     
        //          -1           = Start_Busy
        //          -2           = Start_Failed
        public const byte MSG_FirmwareUpgrade_Start = 0x9D;    //  157

        // (NOT USED)  Next Firmware Install Packet bytes Message
        //              with payload bytes (0 to 32):  Respond with Packet_Status value:
        //          Packet_Status    Meaning     
        //          -1               = Packet_Failed
        //           0               = Packet_SendNext
        //          +1               = Packet_Done
        public const byte MSG_FirmwareUpgrade_NextPacket = 0x9E;    //  158

        // (NOT USED)  Completed Firmware Install Packet stream Message Processing
        //      with 0 param Bytes
        public const byte MSG_FirmwareUpgrade_Complete = 0x9F;    //  159

        // ******************************************************************
        // This following are abbreviations for Battery Charger Status Messages
        // BATTERY CHARGER STATUS:  MESSAGES DEALING WITH GETTING DIAG INFO
        // ******************************************************************
        // Get Battery Charger State Variables
        public const byte MSG_Charger_GetStateVars = 0xA0;    //  160
        // ******************************************************************
        //          MSG ID OVERRIDE: 
        //              Override flags to turn off bits used to verify port usage by 
        //              specific battery charger sensor
        public const byte MSG_Override_ACDetect = 0xA1;    //  161
        public const byte MSG_Override_CurrrentIn = 0xA2;    //  162
        public const byte MSG_Override_ChargerPCBTemp = 0xA3;    //  163
        // ******************************************************************
        // MESSAGE ID OVERRIDE: TEST MESSAGE
        //              Alarm hysteresis test -- specify new test thresholds
        public const byte MSG_SetTestThresholds = 0xA4;    //  164

        // ******************************************************************
        // This following are abbreviations for MISC Messages
        // ******************************************************************
        // CPAP Set a putput Pressue Value
        //          Set the Device Pressue by <WORD>
        public const byte MSG_SetPressure = 0xDC;    //  220
        // CPAP Set a Recipe of Pressures from Pressure (aka Bead) Change Numbers
        //          Set the Device Pressue by <WORD>
        public const byte MSG_StartMotor_Controlled = 0xDD;    //  221
        // CPAP Set a Recipe of Pressures from Pressure (aka Bead) Change Numbers
        //          Motor Turned ON/Stop PCON control and set direct PWM
        public const byte MSG_StopMotor_Controlled = 0xDE;    //  222
        // CPAP Set a Recipe of Pressures from Pressure (aka Bead) Change Numbers
        //          Motor Runs/PCON control already set and direct PWM
        public const byte MSG_SetPressure_Controlled = 0xDF;    //  223
        // CPAP Set a Direct PWM Value as Pressure Output
        //          Set Direct PWM Value to Pressure Output
        public const byte MSG_SetMotorPWM = 0xE0;    //  224
        // CPAP Stop PWM
        public const byte MSG_StopMotorPWM = 0xE1;    //  225

        // CPAP Start PCON Real Time Logging
        public const byte MSG_StartPCONLogging = 0xE4;    //  228
        // CPAP Stop PCON Real Time Logging
        public const byte MSG_StopPCONLogging = 0xE5;    //  229
        // Upload Events from CPAP to (PCON)
        // Upload Datebase record byConfigdex, ResImmediateDbudex & RecipDbudex, and fMirroredFlag
        public const byte MSG_DBUpload_Start = 0xE6;    //  230
        // Upload Events from CPAP to (PCON)
        // Upload Next byConfigdex, ResImmediateDbudex & RecipDbudex, and fMirroredFlag
        public const byte MSG_DBUpload_Next = 0xE7;    //  231
        // (NOTIMPLEMENTED)
        // CPAP Set Arm Time to Force a Normal Motor StartUp
        public const byte MSG_SetArmTime = 0xE8;    //  232
        // Save a Burn-In Cell Number to Device (if Burn-In is running)
        public const byte MSG_SetBurnInCellNumber = 0xE9;    //  233
        // Get a Burn-In Cell Number from Device (if Burn-In is running)
        public const byte MSG_GetBurnInCellNumber = 0xEA;    //  234
        // Start a Test X-R/W of a SD data Payload of 8 bytes
        public const byte MSG_TestSDCard = 0xEB;    //  235
        // Get Test Test X-R/W of a SD data Payload of 8 bytes :
        // ResetCountIndex/ TestPayload[0] of data Read/ 8 bytes of Data Read
        public const byte MSG_TestSDCardResults = 0xEC;    //  236

        // SPECIAL MISC MESSAGES

        // CPAP   Set of FW IGNORE Flag :    WriteToSDIgnoreFlag
        public const byte MSG_SetIgnoreFlag = 0xF0;    //  240
        // CPAP   Get of FW IGNORE Flag :    WriteToSDIgnoreFlag
        public const byte MSG_GetIgnoreFlag = 0xF1;    //  241

        // CPAP PCON   Get a PCON Debug variables
        public const byte MSG_PCON_GetDebugVars = 0xF2;    //  242
        // CPAP PCON   Set a PCON Debug variable
        public const byte MSG_PCON_SetDebugVars = 0xF3;    //  243
        // CPAP RAMP   Get the Ramp Manager status value
        public const byte MSG_Ramp_GetStatus = 0xF4;    //  244
        // CPAP FLASH Erase the API-Range FLASH segment 4KB 1-Time Flash Segment Programming Area
        public const byte MSG_Erase_FLASH_4KBlock = 0xF5;    //  245
        // CPAP FLASH Erase the 10-Range FLASH segment Database Area
        public const byte MSG_Erase_FLASH_DB = 0xF6;    //  246
        // CPAP FLASH Erase the b/0-Range FLASH segment ATASE AREA
        public const byte MSG_Erase_FLASH_ALL = 0xF7;    //  247


        //======================================================
        // This following are abbreviations for MISC Messages
        //      These messages will allow the reading of addresses of memory
        //======================================================
        // Read the Memory Locations  of  RAM (2 byte Address) (1 bytes)
        //      Set the Device Pressue by <WORD>
        public const byte MSG_Read_RAM = 0xF8;    //  248
        // Read the Memory Locations  of  SRAM (2 byte Address) (1 bytes)
        //      Set the Device Pressue by <WORD>
        public const byte MSG_Read_SRAM = 0xF9;    //  249
        // Read the Memory Locations  of  EEPROM (4 byte Address) (using 8 bytes - variable on address)
        //      Set the Device Pressue by <WORD>
        public const byte MSG_Read_EEPROM = 0xFA;    //  250
        // Read the Memory Locations  of  FLASH (4 byte Address) (using 64 bytes - max32 MCU read)
        //      Set the Device Pressue by <WORD>
        public const byte MSG_Read_FLASH = 0xFB;    //  251
        // Write the Memory Locations  of  RAM (2 byte Address) (1 byte)
        //      Set the Device Pressue by <WORD>
        public const byte MSG_Write_RAM = 0xFC;    //  252
        // Write the Memory Locations  of  SRAM (2 byte Address) (1 byte)
        //      Set the Device Pressue by <WORD>
        public const byte MSG_Write_SRAM = 0xFD;    //  253
        // Write the Memory Locations  of  EEPROM (4 byte Address) (using 8 bytes - variable on address)
        //      Set the Device Pressue by <WORD>
        public const byte MSG_Write_EEPROM = 0xFE;    //  254
        // Write the Memory Locations  of  FLASH (4 byte Address) (using 4 bytes - to a unique MCU programming write address)
        //      Set the Device Pressue by <WORD>
        public const byte MSG_Write_FLASH = 0xFF; //  255
    }
}
