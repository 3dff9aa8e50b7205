/*
 * Builds Intel HEX files record by record and checks how HexToBin turns them into an AppImage
 * under a small layout. The checks cover the 4-byte-per-word hex image with filler for unwritten
 * words, the 3-byte-per-word upgrade image ending in its CRC16, and the configuration words and
 * their address. Further facts round-trip the image through BinToHex, check the generated C# data
 * classes and the compiled-in sample, and show which inputs give a null upgrade image.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using FirmwareUpgrade;
using Xunit;
using Z1_DatabaseHandler;

namespace tests
{
    public class FirmwareTests : ScratchFolder
    {
        // A small image: 0x40 program words, the application from device address 0x20 (hex 0x40,
        // packed 0x30), two configuration words at device address 0x80 (hex 0x100).
        const long AppStart = 0x20;
        /// <summary>
        /// The hex image holds four bytes per word, 0x100 bytes here, and ParseFile's third
        /// argument is given as 2 * Words.
        /// </summary>
        const int Words = 0x40;
        const int ConfigStart = 0x80;
        static readonly byte[] Data = { 0x11, 0x22, 0x33, 0x00, 0x44, 0x55, 0x66, 0x00 };
        static readonly byte[] Config = { 0x7F, 0x3F, 0x00, 0x00, 0xCF, 0x07, 0x00, 0x00 };

        /// <summary>
        /// Builds one record from count, address high and low, type, data and a checksum that makes
        /// all bytes sum to 0 modulo 256. For example, Record(0, 1) gives bytes 00 00 00 01 with
        /// sum 1 and checksum 0xFF, so ":00000001FF".
        /// </summary>
        static string Record(int tAddress, int tType, params byte[] tData)
        {
            byte[] tBytes = new byte[] { (byte)tData.Length, (byte)(tAddress >> 8), (byte)tAddress, (byte)tType }.Concat(tData).ToArray();
            byte tSum = (byte)(-tBytes.Sum(b => b));
            return ":" + BitConverter.ToString(tBytes.Concat(new[] { tSum }).ToArray()).Replace("-", "");
        }

        static AppImage Parse(bool tKeepBoot, long tAppStart, params string[] tLines)
        {
            File.WriteAllLines("f.hex", tLines);
            return HexToBin.ParseFile("f.hex", tAppStart, 2 * Words, Words, ConfigStart, 2, tKeepBoot);
        }

        static AppImage Parse(params string[] tLines)
        {
            return Parse(false, AppStart, tLines);
        }

        static readonly string EOF = Record(0, 1);

        [Fact]
        public void ParseFilePlacesDataFillerConfigAndCrc()
        {
            // The type 4 record sets the upper address to 0; hex 0x48 lies two words past the
            // application start at hex 0x40.
            AppImage tImage = Parse(Record(0, 4, 0, 0), Record(0x48, 0, Data), Record(0x100, 0, Config), EOF);

            Assert.Equal(4 * Words, tImage.appDataForHex.Length);
            Assert.Equal(Data, tImage.appDataForHex.Skip(0x48).Take(8));
            Assert.Equal(new byte[] { 0x00, 0x00, 0xFE, 0x00 }, tImage.appDataForHex.Skip(0x40).Take(4));
            // 3 * 0x40 - 0x30 = 0x90, so 144 bytes counted from the application's packed start.
            Assert.Equal(3 * Words - 0x30, tImage.appDataForUpgrade.Length);
            // Each 4-byte word packs to 3 bytes as its third, first and second byte: filler 00 00
            // FE 00 gives FE 00 00, and 11 22 33 00 gives 33 11 22.
            Assert.Equal(new byte[] { 0xFE, 0x00, 0x00, 0xFE, 0x00, 0x00, 0x33, 0x11, 0x22, 0x66, 0x44, 0x55 }, tImage.appDataForUpgrade.Take(12));
            ushort tCrc = CRC16.CalcCRC(tImage.appDataForUpgrade, 0, tImage.appDataForUpgrade.Length - 2, 0);
            Assert.Equal((byte)(tCrc >> 8), tImage.appDataForUpgrade[tImage.appDataForUpgrade.Length - 2]);
            Assert.Equal((byte)tCrc, tImage.appDataForUpgrade[tImage.appDataForUpgrade.Length - 1]);
            Assert.Equal(0, CRC16.CalcCRC(tImage.appDataForUpgrade, 0, tImage.appDataForUpgrade.Length, 0));
            Assert.Equal(Config, tImage.configData);
            // The config address comes back in hex addressing: device address 0x80 doubled.
            Assert.Equal(0x100, tImage.configAddress);
        }

        [Fact]
        public void SavedHexParsesToTheSameImage()
        {
            AppImage tImage = Parse(Record(0x48, 0, Data), Record(0x104, 0, 0x12, 0x34), EOF);
            BinToHex.SaveToFile("back.hex", tImage.appDataForHex, tImage.configAddress, tImage.configData);
            AppImage tBack = HexToBin.ParseFile("back.hex", AppStart, 2 * Words, Words, ConfigStart, 2);

            Assert.Equal(tImage.appDataForHex, tBack.appDataForHex);
            Assert.Equal(tImage.appDataForUpgrade, tBack.appDataForUpgrade);
            Assert.Equal(tImage.configData, tBack.configData);

            // config in another 64K segment than the app data, off its boundary (hex 0x10100)
            BinToHex.SaveToFile("far.hex", tImage.appDataForHex, 0x10100, Config);
            // Device address 0x8080 doubles to hex 0x10100, past 0xFFFF, so the config parses back
            // only if the saved file moves it into the next 64K segment.
            Assert.Equal(Config, HexToBin.ParseFile("far.hex", AppStart, 2 * Words, Words, 0x8080, 2).configData);
        }

        [Fact]
        public void DataStructGivesTheImageOfABlankDevice()
        {
            // A blank device's image equals that of a hex file holding only the end-of-file
            // record.
            AppImage tBlank = HexToBin.ParseDataStruct(AppStart, 2 * Words, Words, ConfigStart, 2);
            AppImage tParsed = Parse(EOF);

            Assert.Equal(tParsed.appDataForHex, tBlank.appDataForHex);
            Assert.Equal(tParsed.appDataForUpgrade, tBlank.appDataForUpgrade);
            Assert.Equal(tParsed.configData, tBlank.configData);
        }

        [Fact]
        public void DataClassHoldsEveryByteOfTheThreeArrays()
        {
            AppImage tImage = new AppImage(new byte[] { 1, 2, 3 }, Enumerable.Range(0, 21).Select(i => (byte)i).ToArray(), Config, 0x400);
            // The version bytes joined by underscores name the class file,
            // FirmwareHexData_V1_2_0_15.cs, under Root's Upgrade_CSharp_DataFiles.
            HexToBin.CreateDataClassFromAppImage(tImage, new byte[] { 1, 2, 0, 15 });
            string tSource = File.ReadAllText(Path.Combine(Root, "Upgrade_CSharp_DataFiles", "FirmwareHexData_V1_2_0_15.cs"));

            Assert.Contains("public int configAddress = 0x00000400;", tSource);
            Assert.Equal(tImage.appDataForUpgrade, ArrayIn(tSource, "appDataForUpgrade"));
            Assert.Equal(tImage.appDataForHex, ArrayIn(tSource, "appDataForHex"));
            Assert.Equal(tImage.configData, ArrayIn(tSource, "configData"));
        }

        static byte[] ArrayIn(string tSource, string tName)
        {
            // Takes the text between the braces after "name = ", with newlines allowed, then reads
            // each 0x-prefixed pair; only uppercase hex digits are matched.
            string tBody = Regex.Match(tSource, tName + @" = \s*\{([^}]*)\}").Groups[1].Value;
            return Regex.Matches(tBody, "0x([0-9A-F]{2})").Cast<Match>().Select(m => Convert.ToByte(m.Groups[1].Value, 16)).ToArray();
        }

        [Fact]
        public void CompiledInImageIsTheShippedSample()
        {
            byte[] tVers;
            AppImage tShipped = HexToBin.CreateAppImageFromDataClass(out tVers);
            AppImage tParsed = HexToBin.ParseFile(Shipped("Firmware_Sample.hex"), 0x100, 0x200, 0x100, 0x200, 2);

            Assert.Equal(new byte[] { 1, 0, 0, 1 }, tVers);
            Assert.Equal(tParsed.appDataForHex, tShipped.appDataForHex);
            Assert.Equal(tParsed.appDataForUpgrade, tShipped.appDataForUpgrade);
            Assert.Equal(tParsed.configData, tShipped.configData);
            Assert.Equal(tParsed.configAddress, tShipped.configAddress);
        }

        [Fact]
        public void DataClassFile1WritesEachHexLineAsAString()
        {
            string[] tLines = { Record(0x48, 0, Data), EOF };
            File.WriteAllLines("f.hex", tLines);
            // The version string goes into the file name and into pVersion as given, and each hex
            // line is copied in as a quoted string.
            HexToBin.CreateDataClassFromHexFile("f.hex", "V9", AppStart, 2 * Words, Words, ConfigStart, 2);
            string tSource = File.ReadAllText(Path.Combine(Root, "Upgrade_CSharp_DataFiles", "FirmwareHexData_V9.cs"));

            Assert.Contains("public string pVersion = \"V9\";", tSource);
            Assert.Contains("\"" + tLines[0] + "\",", tSource);
            Assert.Contains("\"" + tLines[1] + "\",", tSource);
        }

        [Fact]
        public void BadLinesGiveAnEmptyImage()
        {
            // A line without its leading colon, and a record of 17 data bytes, each give a null
            // upgrade image.
            Assert.Null(Parse(Record(0x48, 0, Data).Substring(1), EOF).appDataForUpgrade);
            Assert.Null(Parse(Record(0x40, 0, new byte[17]), EOF).appDataForUpgrade);
        }

        [Fact]
        public void MissingEndOfFileGivesAnEmptyImage()
        {
            // Even with every line valid, a file with no end-of-file record is refused.
            Assert.Null(Parse(false, 0, Record(0x48, 0, Data)).appDataForUpgrade);
        }

        [Fact]
        public void ExtendedAddressAboveFiveIsSkipped()
        {
            // An upper address of 6 is ignored, so the data lands as if the upper address were 0.
            AppImage tImage = Parse(Record(0, 4, 0, 6), Record(0x48, 0, Data), EOF);
            Assert.Equal(Data, tImage.appDataForHex.Skip(0x48).Take(8));
        }

        [Fact]
        public void EachFileStartsAtUpperAddressZero()
        {
            Parse(Record(0, 4, 0, 1), Record(0x48, 0, Data), EOF);
            // The upper address 1 from the previous parse does not carry over to this file.
            AppImage tImage = Parse(Record(0x48, 0, Data), EOF);
            Assert.Equal(Data, tImage.appDataForHex.Skip(0x48).Take(8));
        }

        [Fact]
        public void BootDataIsDroppedUnlessKept()
        {
            // hex 0x20 lies between 2/3 and 2 times the application start
            string tBoot = Record(0x20, 0, Data);
            Assert.Equal(new byte[] { 0x00, 0x00, 0xFE, 0x00 }, Parse(tBoot, EOF).appDataForHex.Skip(0x20).Take(4));
            // With keepBoot true, the boot-range data is kept instead of being replaced by filler.
            Assert.Equal(Data, Parse(true, AppStart, tBoot, EOF).appDataForHex.Skip(0x20).Take(8));
        }
    }
}
