using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FirmwareUpgrade
{
	class BinToHex
	{
		public static void SaveToFile(string filename, byte[] appData, int configAddress, byte[] configData)
		{
			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < appData.Length; i += 16)
			{
				if (i % 65536 == 0)
				{
					//we are on top (or bottom) of an extended address - write the extended address line
					ushort extendedOffset = (ushort)((i >> 16) & 0xFFFF);
					sb.AppendLine(GenerateExtendedAddressLine(extendedOffset));
				}
				byte length = 16;
				if (i + 16 > appData.Length)
				{
					length = (byte)(appData.Length - i);
				}
				sb.AppendLine(GenerateHexDataLine(appData, i, (ushort)(i & 0xFFFF), length));
			}

			//Append configData
			for (int i = 0; i < configData.Length; i += 16)
			{
				int trueAddress = i + configAddress;
				if (trueAddress % 65536 == 0 || (i == 0 && (trueAddress >> 16) != ((appData.Length - 1) >> 16)))
				{
					//we are on top (or bottom) of an extended address, or the config starts outside the segment the app data ended in - write the extended address line
					ushort extendedOffset = (ushort)((trueAddress >> 16) & 0xFFFF);
					sb.AppendLine(GenerateExtendedAddressLine(extendedOffset));
				}
				byte length = 16;
				if (i + 16 > configData.Length)
				{
					length = (byte)(configData.Length - i);
				}
				sb.AppendLine(GenerateHexDataLine(configData, i, (ushort)(trueAddress & 0xFFFF), length));
			}

			//append end of file
			sb.AppendLine(GenerateEndOfFile());
			System.IO.File.WriteAllText(filename, sb.ToString());
		}

		//:0D04000000488961088989830988CB860188E0435C89C15F03 //example
		//Extended Address has it's own hex format
		//:02 0000 04 FFF8 DF
		private static string GenerateExtendedAddressLine(ushort extendedAddress)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(":");

			List<byte> temp = new List<byte>();
			temp.Add(2); //length of data
			temp.Add(0); //address high byte
			temp.Add(0); //address low byte
			temp.Add(4); //record type (4 means extended linear address)
			temp.Add((byte)((extendedAddress >> 8) & 0xFF));
			temp.Add((byte)(extendedAddress & 0xFF));
			byte checksum = CalculateChecksum(temp.ToArray());
			temp.Add(checksum);
			foreach (byte b in temp)
			{
				sb.AppendFormat("{0:X2}", b);
			}
			return sb.ToString();
		}
		private static string GenerateEndOfFile()
		{
			return ":00000001FF";
		}

		private static string GenerateHexDataLine(byte[] data, int startInArray, ushort address, byte length)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(":");

			List<byte> temp = new List<byte>();
			temp.Add(length); //length of data
			temp.Add((byte)((address >> 8) & 0xFF));//adddress high byte
			temp.Add((byte)(address & 0xFF)); // address low byte
			temp.Add(0); //record type (0 means data record) note: if low address byte overflow past 0xFFFF use an extended address line
			for (int i = startInArray; i < startInArray + length; i++)
			{
				temp.Add(data[i]);
			}
			byte checksum = CalculateChecksum(temp.ToArray());
			temp.Add(checksum);
			foreach (byte b in temp)
			{
				sb.AppendFormat("{0:X2}", b);
			}
			return sb.ToString();
		}
		private static byte CalculateChecksum(byte[] data)
		{
			byte result = 0x00;
			for (int i = 0; i < data.Length; i++)
			{
				result += data[i];
			}
			result = (byte)((result ^ 0xFF) + 1);
			return result;
		}
	}
}
