/*
 * Converts an Intel HEX firmware file into padded binary images with a CRC16, and can also write
 * firmware as C# source that defines a ProgramData class. ParseFile sets shared static sizes and
 * offsets from its address arguments. readHexFile then loads the lines, and parseLines fills a
 * filler-padded buffer with 4 bytes per word. At the end-of-file record, parseLines repacks that
 * buffer to 3 bytes per word and stores and checks a CRC in its last two bytes. All working state
 * is static and only partly reset per call, so calls must not run concurrently.
 * CreateDataClassFromAppImage writes an AppImage as ProgramData source, and
 * CreateAppImageFromDataClass reads the compiled-in ProgramData back into an AppImage.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace FirmwareUpgrade
{
    using Z1_DatabaseHandler;

    class HexToBin
    {
        const double VERSION = 1.0;
        /// <summary>
        /// Intel HEX record type codes, read from characters 7–8 of each line; parseLines acts on
        /// data (0), end-of-file (1) and extended linear address (4).
        /// </summary>
        const byte TYPE_DATA = 0;
        const byte TYPE_EOF = 1;
        const byte TYPE_SETEXT = 2;
        const byte TYPE_OTHER = 3;
        const byte TYPE_UPPER_ADDRESS = 4;
        /// <summary>
        /// Byte sizes and offsets are set by ParseFile or ParseDataStruct and read by parseLines.
        /// The ACTUAL_ values are device word addresses and sizes, and the others are offsets into
        /// the packed 3-byte-per-word buffer.
        /// </summary>
        private static long DEST_FILE_SIZE = 0;
        private static long ACTUAL_DEST_FILE_SIZE = 0;
        private static long APP_OFFSET = 0;
        private static long ACTUAL_APP_OFFSET = 0;
        private static long ACTUAL_APP_STOP = 0;
        private static long APP_STOP = 0;
        private static bool useFiller = true;
        private static string hexPath = "";
        private static string picType = "";
        /// <summary>
        /// Set by type-04 records and cleared by ParseFile, so each file starts at upper address 0.
        /// </summary>
        private static byte upperAddress = 0;
        /// <summary>
        /// Bytes per program word in file_data; the filler pattern and the config-byte loop both
        /// assume it matches the selected picType.
        /// </summary>
        private static int wordSize = 1;
        private static int numWords;
        private static int configWordStartAddress;
        private static int configWordStopAddress;
        private static bool keepBoot = true;
        /// <summary>
        /// file_data mirrors the hex file's own byte addressing, 4 bytes per 24-bit word.
        /// actualFileBuffer is the repacked 3-bytes-per-word image that the CRC and the upgrade
        /// data are taken from.
        /// </summary>
        private static List<byte> file_data = new List<byte>();
        private static List<byte> actualFileBuffer = new List<byte>();
        /// <summary>
        /// Pattern written into every word of file_data before any hex data is placed, so addresses
        /// the hex file never mentions keep this value.
        /// </summary>
        private static byte[] filler;
        /// <summary>
        /// Default configuration image, overwritten by hex records whose address falls between
        /// configWordStartAddress and configWordStopAddress.
        /// </summary>
        private static byte[] configBytes;
        private static string CRLF = "\r\n";

        /// <summary>
        /// Returns a new AppImage whose arrays are all null and whose configAddress is 0.
        /// </summary>
        public static AppImage GetFileImage()
        {
            AppImage bits = new AppImage();

            return (bits);
        }

        /// <summary>
        /// Performs the same setup as ParseFile but reads no hex file: parseLines is given only an
        /// end-of-file record, so the AppImage is that of a blank device, every word the filler,
        /// the config words at their defaults, and the CRC stored and checked as in ParseFile.
        /// </summary>
        public static AppImage ParseDataStruct(long appStartAddress, long appStopAddress, int programMemoryWordCount, int configStartAddress, int configWords, bool keepDataBeforeStartOfApp = false)
        {
            AppImage bits = new AppImage();

            file_data.Clear();
            actualFileBuffer.Clear();

            try
            {
                // picType is fixed here, so only the "24" branch of the switch below runs.
                picType = "24";
                ACTUAL_APP_OFFSET = appStartAddress;
                ACTUAL_APP_STOP = appStopAddress;
                numWords = programMemoryWordCount;
                useFiller = true;
                keepBoot = keepDataBeforeStartOfApp;
                // Converts device addresses into hex-file byte addresses, which count 2 per
                // address unit. For example, configStartAddress 0x100 with configWords 2 gives a
                // start of 0x200 and a stop of (0x100 + 4) * 2 = 0x208.
                configWordStartAddress = configStartAddress * 2;
                configWordStopAddress = (configStartAddress + configWords * 2) * 2;

                switch (picType)
                {
                    case "12":
                        filler = new byte[2] { 0x00, 0x28 };
                        wordSize = 2;
                        break;
                    case "16":
                        filler = new byte[2] { 0x01, 0x00 };
                        wordSize = 2;
                        break;
                    case "18":
                        filler = new byte[2] { 0xFF, 0x00 };
                        wordSize = 2;
                        break;
                    case "24":
                        filler = new byte[4] { 0x00, 0x00, 0xFE, 0x00 };
                        wordSize = 4;
                        break;
                    case "30":
                        filler = new byte[4] { 0x00, 0x00, 0xFE, 0x00 };
                        wordSize = 4;
                        break;
                    case "33":
                        filler = new byte[4] { 0x00, 0x00, 0xFE, 0x00 };
                        wordSize = 4;
                        break;
                    case "18j":
                        filler = new byte[4] { 0x00, 0x00, 0xFE, 0x00 };
                        wordSize = 4;
                        break;
                }

                configBytes = new byte[configWords * wordSize];
                // The loop steps by 4 and writes four bytes at a time, so it needs
                // configBytes.Length to be a multiple of 4, which holds while wordSize is 4.
                for (int i = 0; i < configBytes.Length; i += 4)
                {
                    configBytes[i] = 0xFF;
                    configBytes[i + 1] = 0xFF;
                    configBytes[i + 2] = 0x00;
                    configBytes[i + 3] = 0x00;
                }

                // Size of the 4-byte-per-word image; for example, numWords 0x1000 gives 0x4000
                // bytes.
                ACTUAL_DEST_FILE_SIZE = wordSize * numWords;
                if (picType == "33" || picType == "30" ||
                                        picType == "24" || picType == "18j")
                {
                    //looks like MPASM formats the 24bit address space into 32bit space, skipping every 4th byte,
                    //so we need to compensate for converting to a 24bit/word space to save bits
                    //bits to fit the correct memory layout.  compare the memory layouts in the SDCC vs MPASM files

                    DEST_FILE_SIZE = ACTUAL_DEST_FILE_SIZE;

                    //account for the 4byte/word formatting
                    APP_OFFSET = (ACTUAL_APP_OFFSET * 3) / 2;
                    // A device address counts 2 per word and the packed buffer holds 3 bytes per
                    // word, so address * 3 / 2 is the byte index; for example, start 0x1000
                    // becomes offset 0x1800.
                    APP_STOP = ((ACTUAL_APP_STOP) * 3) / 2;
                }
                else
                {
                    DEST_FILE_SIZE = ACTUAL_DEST_FILE_SIZE;
                    APP_OFFSET = ACTUAL_APP_OFFSET;
                    APP_STOP = ACTUAL_APP_STOP;
                }

                ErrorCodes exit_code = parseLines(new string[] { ":00000001FF" });
                if (exit_code == ErrorCodes.EXITGOOD)
                {
                    byte[] file = actualFileBuffer.ToArray();

                    byte[] comp_file = new byte[file.Length - APP_OFFSET];     //strip off the boot data prior to uploading.  Then the CRC Dest will start at 0x0000
                    Array.Copy(file, APP_OFFSET, comp_file, 0, comp_file.Length);

                    bits = new AppImage(file_data.ToArray(), comp_file, configBytes, configWordStartAddress);
                }
                else if (exit_code == ErrorCodes.BADCRC)
                {
                    Console.WriteLine("Error: Bad CRC.");
                }
            }
            catch (Exception ex)
            {
                Console.Write("\r\nERROR: " + ex.Message);
            }

            return (bits);
        }

        /// <summary>
        /// Builds an AppImage from the ProgramData class compiled into the program, and returns
        /// that class's tVers array through the out parameter.
        /// </summary>
        public static AppImage CreateAppImageFromDataClass(out byte[] tVers)
        {
            AppImage bits = new AppImage();
            ProgramData tData = new ProgramData();

            tVers = tData.tVers;

            bits.appDataForHex = tData.appDataForHex;
            bits.appDataForUpgrade = tData.appDataForUpgrade;
            bits.configAddress = tData.configAddress;
            bits.configData = tData.configData;

            return (bits);
        }

        /// <summary>
        /// Writes a C# source file that declares ProgramData with the fields
        /// CreateAppImageFromDataClass reads back: pVersion, tVers, configAddress and the three
        /// byte arrays.
        /// </summary>
        public static void CreateDataClassFromAppImage(AppImage tAppImage, byte[] tVers)
        {
            string tString;
            string tPath;
            StreamWriter tOut;
            string tVersion;

            // Version bytes are written in decimal, so { 1, 2, 0, 15 } gives "V1_2_0_15" and the
            // file name FirmwareHexData_V1_2_0_15.cs.
            tVersion = "V" + tVers[0].ToString() + "_" + tVers[1].ToString() + "_" + tVers[2].ToString() + "_" + tVers[3].ToString();

            // The relative path is resolved against the process's current directory.
            tPath = "..\\..\\..\\..\\Upgrade_CSharp_DataFiles\\FirmwareHexData_" + tVersion + ".cs";

            tOut = new StreamWriter(tPath);

            tOut.WriteLine("public class ProgramData");
            tOut.WriteLine("{");
            tOut.WriteLine("    public string pVersion = " + "\"" + tVersion + "\";" + CRLF);

            tOut.Write(CRLF);

            tOut.WriteLine("    public byte[] tVers = ");
            tOut.WriteLine("    {");
            tString = "    0x" + tVers[0].ToString("X2") + ", 0x" + tVers[1].ToString("X2") + ", 0x" + tVers[2].ToString("X2") + ", 0x" + tVers[3].ToString("X2");
            tOut.WriteLine(tString);
            tOut.WriteLine("    };" + CRLF);

            // Written as eight hex digits so the int literal compiles as C#.
            tOut.WriteLine("    public int configAddress = " + "0x" + tAppImage.configAddress.ToString("X8") + ";" + CRLF);

            tOut.WriteLine("    public byte[] appDataForUpgrade = ");
            tOut.WriteLine("    {");

            tString = "    ";
            // Each byte is emitted as "0xNN," and a line is written after every 16th byte (iDex
            // 15, 31, …) and after the last; CRLF is appended on top of WriteLine's own line end,
            // which leaves a blank line between groups.
            for (int iDex = 0; iDex < tAppImage.appDataForUpgrade.Count(); iDex++)
            {
                tString += "0x" + tAppImage.appDataForUpgrade[iDex].ToString("X2") + ",";

                if (iDex % 16 == 15)
                {
                    tOut.WriteLine(tString + CRLF);

                    tString = "    ";
                }
            }
            if (tString != "    ")
            {
                tOut.WriteLine(tString + CRLF);
            }

            tOut.WriteLine("    };" + CRLF);

            tOut.WriteLine("    public byte[] appDataForHex = ");
            tOut.WriteLine("    {");

            tString = "    ";
            for (int iDex = 0; iDex < tAppImage.appDataForHex.Count(); iDex++)
            {
                tString += "0x" + tAppImage.appDataForHex[iDex].ToString("X2") + ",";

                if (iDex % 16 == 15)
                {
                    tOut.WriteLine(tString + CRLF);

                    tString = "    ";
                }
            }
            if (tString != "    ")
            {
                tOut.WriteLine(tString + CRLF);
            }

            tOut.WriteLine("    };" + CRLF);

            tOut.WriteLine("    public byte[] configData = ");
            tOut.WriteLine("    {");

            tString = "    ";
            for (int iDex = 0; iDex < tAppImage.configData.Count(); iDex++)
            {
                tString += "0x" + tAppImage.configData[iDex].ToString("X2") + ",";

                if (iDex % 16 == 15)
                {
                    tOut.WriteLine(tString + CRLF);

                    tString = "    ";
                }
            }
            if (tString != "    ")
            {
                tOut.WriteLine(tString + CRLF);
            }

            tOut.WriteLine("    };" + CRLF);

            tOut.WriteLine("}");

            tOut.Flush();
            tOut.Close();
        }

        /// <summary>
        /// Copies the hex file's raw lines, unparsed, into a ProgramData source file as a string
        /// array pData, and returns a new AppImage with null arrays.
        /// </summary>
        public static AppImage CreateDataClassFromHexFile(string filename, string tVersion, long appStartAddress, long appStopAddress, int programMemoryWordCount, int configStartAddress, int configWords, bool keepDataBeforeStartOfApp = false)
        {
            AppImage bits = new AppImage();

            file_data.Clear();
            actualFileBuffer.Clear();

            try
            {
                List<string> hexData = new List<string>();

                hexPath = filename;

                using (StreamReader tSR = new StreamReader(hexPath))
                {
                    while (!tSR.EndOfStream)
                    {
                        hexData.Add(tSR.ReadLine());
                    }
                }

                {
                    string tLine;
                    StreamWriter tOut;

                    tOut = new StreamWriter("..\\..\\..\\..\\Upgrade_CSharp_DataFiles\\FirmwareHexData_" + tVersion + ".cs");

                    tOut.WriteLine("public class ProgramData");
                    tOut.WriteLine("{");
                    tOut.WriteLine("    public string pVersion = " + "\"" + tVersion + "\";" + CRLF);

                    tOut.WriteLine("    public string[] pData = ");
                    tOut.WriteLine("    {");

                    foreach (string tData in hexData)
                    {
                        tLine = "    \"";

                        // Each hex line is wrapped in quotes as a string literal; the trailing
                        // comma after the last entry is legal in a C# array initializer.
                        tOut.Write(tLine + tData + "\"," + CRLF);
                    }

                    tOut.WriteLine("    };");

                    tOut.WriteLine("}");

                    tOut.Flush();
                    tOut.Close();
                }
            }
            catch (Exception ex)
            {
                Console.Write("\r\nERROR: " + ex.Message);
            }

            return (bits);
        }

        public static AppImage ParseFile(string filename, long appStartAddress, long appStopAddress, int programMemoryWordCount, int configStartAddress, int configWords, bool keepDataBeforeStartOfApp = false)
        {
            AppImage bits = new AppImage();

            file_data.Clear();
            actualFileBuffer.Clear();

            try
            {
                hexPath = filename;
                upperAddress = 0;
                // From here through the switch, the setup is identical to ParseDataStruct;
                // parseLines depends on every static assigned here.
                picType = "24";
                ACTUAL_APP_OFFSET = appStartAddress;
                ACTUAL_APP_STOP = appStopAddress;
                numWords = programMemoryWordCount;
                useFiller = true;
                keepBoot = keepDataBeforeStartOfApp;
                configWordStartAddress = configStartAddress * 2;
                configWordStopAddress = (configStartAddress + configWords * 2) * 2;

                switch (picType)
                {
                    case "12":
                        filler = new byte[2] { 0x00, 0x28 };
                        wordSize = 2;
                        break;
                    case "16":
                        filler = new byte[2] { 0x01, 0x00 };
                        wordSize = 2;
                        break;
                    case "18":
                        filler = new byte[2] { 0xFF, 0x00 };
                        wordSize = 2;
                        break;
                    case "24":
                        filler = new byte[4] { 0x00, 0x00, 0xFE, 0x00 };
                        wordSize = 4;
                        break;
                    case "30":
                        filler = new byte[4] { 0x00, 0x00, 0xFE, 0x00 };
                        wordSize = 4;
                        break;
                    case "33":
                        filler = new byte[4] { 0x00, 0x00, 0xFE, 0x00 };
                        wordSize = 4;
                        break;
                    case "18j":
                        filler = new byte[4] { 0x00, 0x00, 0xFE, 0x00 };
                        wordSize = 4;
                        break;
                }

                configBytes = new byte[configWords * wordSize];
                for (int i = 0; i < configBytes.Length; i += 4)
                {
                    configBytes[i] = 0xFF;
                    configBytes[i + 1] = 0xFF;
                    configBytes[i + 2] = 0x00;
                    configBytes[i + 3] = 0x00;
                }

                ACTUAL_DEST_FILE_SIZE = wordSize * numWords;
                if (picType == "33" || picType == "30" ||
                                        picType == "24" || picType == "18j")
                {
                    //looks like MPASM formats the 24bit address space into 32bit space, skipping every 4th byte,
                    //so we need to compensate for converting to a 24bit/word space to save bits
                    //bits to fit the correct memory layout.  compare the memory layouts in the SDCC vs MPASM files

                    DEST_FILE_SIZE = ACTUAL_DEST_FILE_SIZE;

                    //account for the 4byte/word formatting
                    APP_OFFSET = (ACTUAL_APP_OFFSET * 3) / 2;
                    APP_STOP = ((ACTUAL_APP_STOP) * 3) / 2;
                }
                else
                {
                    DEST_FILE_SIZE = ACTUAL_DEST_FILE_SIZE;
                    APP_OFFSET = ACTUAL_APP_OFFSET;
                    APP_STOP = ACTUAL_APP_STOP;
                }

                // readHexFile reads hexPath, which must be assigned first, as it is above.
                string[] lines = readHexFile();
                ErrorCodes exit_code = parseLines(lines);
                if (exit_code == ErrorCodes.EXITGOOD)
                {
                    byte[] file = actualFileBuffer.ToArray();
                    byte[] comp_file = new byte[file.Length - APP_OFFSET];     //strip off the boot data prior to uploading.  Then the CRC Dest will start at 0x0000
                    Array.Copy(file, APP_OFFSET, comp_file, 0, comp_file.Length); 
                    // Combines the full 4-byte-per-word image for hex output, the packed image
                    // from the application start onward for upgrading, and the config bytes with
                    // their hex-file start address.
                    bits = new AppImage(file_data.ToArray(), comp_file, configBytes, configWordStartAddress);
                }
                else if (exit_code == ErrorCodes.BADCRC)
                {
                    Console.WriteLine("Error: Bad CRC.");
                }
            }
            catch (Exception ex)
            {
                Console.Write("\r\nERROR: " + ex.Message);
            }

            return (bits);
        }

        /// <summary>
        /// Returns at the first bad line, or at the end-of-file record after building and checking
        /// the CRC. Returns NOEOF if the lines run out first.
        /// </summary>
        private static ErrorCodes parseLines(string[] lines)
        {


            Console.Write("Processing Lines. . .");

            List<byte> current_line;

            int bytecount;
            int counter;
            int address;
            int type;

            ushort crcCalculated = 0;
            byte[] currentData = new byte[16];
            byte numBytes = 0;

            //fill with the filler word - default state of binary
            //this should provide the filler bytes at the end of our 
            // address space in the hex file where no more data exists in the hex file
            if (useFiller)
            {
                // Pre-fills DEST_FILE_SIZE bytes one filler word at a time, so file_data can be
                // indexed directly by any hex byte address below that size.
                for (address = 0; address < DEST_FILE_SIZE; address += wordSize)
                {
                    file_data.AddRange(filler);
                }
            }

            int lineNumber = 1;

            Console.WriteLine();
            foreach (string line in lines)
            {
                current_line = new List<byte>();
                // readHexFile appends CRLF to every line, so a blank line arrives as "\r\n" and
                // stops parsing here with LINE_NOCOLON.
                if (line[0] != ':')
                {
                    Console.WriteLine("Error: Line missing (:).");
                    return ErrorCodes.LINE_NOCOLON;
                }
                

                bytecount = byte.Parse(line.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);

                // Limits a data record to 16 bytes, the size of one hex line this parser accepts.
                if (bytecount > 16)
                {
                    Console.WriteLine("Error: Too many bytes on line: " + bytecount );
                    return ErrorCodes.LINE_BADBYTEVAL;
                }

                address = (byte.Parse(line.Substring(3, 2), System.Globalization.NumberStyles.HexNumber)) << 8;
                address += (byte.Parse(line.Substring(5, 2), System.Globalization.NumberStyles.HexNumber));
                // The 16-bit address from characters 3–6 is extended by the current upper address.
                // For example, offset 0x0120 with upperAddress 1 gives 0x10120.
                address += (upperAddress << 16);
                

                type = byte.Parse(line.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);

                if (type == TYPE_DATA)
                {
                    for (counter = 0; counter < bytecount; counter++)
                    {
                        current_line.Add(byte.Parse(line.Substring(counter * 2 + 9, 2), System.Globalization.NumberStyles.HexNumber));
                    }

                    numBytes = (byte)bytecount;
                }
                else if (type == TYPE_EOF)
                {
                    address = -1;
                }
                else if (type == TYPE_UPPER_ADDRESS)
                {
                    // Only the low byte of the record's two data bytes (characters 11–12) is read.
                    // For example, ":020000040001F9" sets upperAddress to 1.
                    int upper = byte.Parse(line.Substring(11, 2), System.Globalization.NumberStyles.HexNumber);

                    //enforce valid upper address value as if an unknown upper address 
                    //modifies the hex address, we could end up with unexpectedly placed data
                    if (upper > 5)
                    {
                        // -2 makes the loop skip this record entirely, leaving the previous upper
                        // address in force.
                        address = -2;
                    }
                    else
                    {
                        upperAddress = (byte)upper;
                    }
                    // Clears the byte count so the type-04 record is not also copied as data.
                    numBytes = 0;
                }

                currentData = current_line.ToArray();


                if (address == -1)   //end of file (the last address is the CRC)
                {
                    if (picType == "33" || picType == "30" ||
                                        picType == "24" || picType == "18j")
                    {
                        lineNumber = 0;
                        // Repacks each 4-byte word into 3 bytes in the order [2], [0], [1]. For
                        // example, 11 22 33 00 becomes 33 11 22, so DEST_FILE_SIZE 0x4000 yields
                        // 0xC00 bytes.
                        while (lineNumber < DEST_FILE_SIZE)
                        {
                            actualFileBuffer.Add(file_data[lineNumber + 2]);
                            actualFileBuffer.Add(file_data[lineNumber]);
                            actualFileBuffer.Add(file_data[lineNumber + 1]);
                            lineNumber += 4;
                        }
                    }
                    else
                    {
                        actualFileBuffer = file_data;
                    }
                    //calculate CRC over all app code from OFFSET
                    crcCalculated = CRC16.CalcCRC(actualFileBuffer.ToArray(), (int)APP_OFFSET, actualFileBuffer.Count - 2 - (int)APP_OFFSET, 0);


                    // The CRC is stored high byte first in the last two bytes of the packed image.
                    actualFileBuffer[actualFileBuffer.Count - 2] = (byte)(crcCalculated >> 8);
                    actualFileBuffer[actualFileBuffer.Count - 1] = (byte)(crcCalculated);
                    // These file_data positions feed the last two packed bytes in the repacking
                    // order above: packed Count-2 comes from file_data Count-4 and packed Count-1
                    // from file_data Count-3. Writing here keeps the hex image consistent with the
                    // packed one.
                    file_data[file_data.Count - 4] = (byte)(crcCalculated >> 8);
                    file_data[file_data.Count - 3] = (byte)(crcCalculated);



                    //return CRC of file data from the offset of app
                    bool matchCRC = (CRC16.CalcCRC(actualFileBuffer.ToArray(), (int)APP_OFFSET, actualFileBuffer.Count - (int)APP_OFFSET, 0) == 0);

                    if (!matchCRC)
                    {
                        return ErrorCodes.BADCRC;
                    }
                    else
                    {
                        return ErrorCodes.EXITGOOD;
                    }
                }
                else if (address != -2)
                {
                    // save the program to global variable to be committed after CRC validation
                    if (address < DEST_FILE_SIZE)
                    {
                        // Unless keepBoot is set, data records below the application start's hex
                        // address ACTUAL_APP_OFFSET * 2 are dropped, so that region keeps the
                        // filler; records with no bytes are not affected.
                        if (!keepBoot && address < (ACTUAL_APP_OFFSET * 2) && numBytes > 0)
                        {
                            lineNumber = (int)(ACTUAL_APP_OFFSET * 2);
                        }
                        else
                        {
                            for (int i = 0; i < numBytes; i++)
                            {
                                // The hex byte address indexes file_data directly because both use
                                // 4 bytes per word.
                                file_data[address + i] = currentData[i];
                            }
                        }
                    }
                    else if (address >= configWordStartAddress && address < configWordStopAddress)
                    {
                        // configuration bits 
                        for (int i = 0; i < numBytes; i++)
                        {
                            // Config bytes are placed relative to the range start; for example,
                            // with the start 0x200, a record at 0x204 fills configBytes[4] onward.
                            // Data above DEST_FILE_SIZE outside this range is ignored.
                            configBytes[address - configWordStartAddress + i] = currentData[i];
                        }
                    }
                }
                lineNumber++;
            }

            // Reached only when no end-of-file record appears; actualFileBuffer is then still
            // empty and no CRC has been written.
            Console.WriteLine("Error: No end of file record.");
            return ErrorCodes.NOEOF;
        }

        /*
         * READ THE FILE INTO AN ARRAY
         */
        static private string[] readHexFile()
        {
            // Reads every line of hexPath and appends CRLF to each. parseLines reads only fixed
            // character offsets, so the suffix affects nothing except blank lines.
            List<string> hexData = new List<string>();

            using (StreamReader tSR = new StreamReader(hexPath))
            {
                while (!tSR.EndOfStream)
                {
                    hexData.Add(tSR.ReadLine() + CRLF);
                }
            }
            return hexData.ToArray();
        }
    }
}
