namespace WorkOrder.Utils;

/// <summary>
/// Frame checksum of the device protocol: CRC-16/ARC (polynomial 0x8005 reflected, initial value
/// 0, no final xor) over the first <c>length</c> bytes of a hex string, returned as hex text.
/// </summary>
public static class CRCUtil
{
    /// <summary>
    /// Low byte first, as the RDTP frames carry it.
    /// </summary>
    public static string CalculateCRC16(string hexData, short length, int crcLength)
    {
        ushort crc = Crc16(hexData, length);
        return ((byte)crc).ToString("X2") + ((byte)(crc >> 8)).ToString("X2");
    }

    /// <summary>
    /// High byte first, as the BDTP frames carry it.
    /// </summary>
    public static string CalculateCRC16_BigEndian(string hexData, short length, int crcLength)
    {
        return Crc16(hexData, length).ToString("X4");
    }

    private static ushort Crc16(string hexData, short length)
    {
        ushort crc = 0;
        for (int i = 0; i < length; i++)
        {
            crc ^= Convert.ToByte(hexData.Substring(i * 2, 2), 16);
            for (int bit = 0; bit < 8; bit++)
            {
                crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
        }
        return crc;
    }
}
