/*
 * CRC-16 over polynomial 0x1021, computed most significant bit first with no final XOR, so the CRC
 * of data followed by its own CRC (high byte first) is 0.
 */
namespace Z1_DatabaseHandler
{
    public class CRC16
    {
        public static ushort CalcCRC(byte[] data, int start, int length, ushort initial)
        {
            ushort crc = initial;

            for (int i = start; i < start + length; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }
    }
}
