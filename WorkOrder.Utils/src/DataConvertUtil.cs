/*
 * Static helpers that convert between byte arrays, hex text, ASCII and UTF-8 text, binary digit
 * strings and numbers, used to build and read device command frames. The class has no fields, so
 * no call depends on an earlier one. SetBits on arrays, StrToBytes and CopyModifyToTotal write
 * into an array that is passed in and return that same array. The other methods build new values.
 * Some helpers call each other: BytesToPassword decodes through HEXtoString, and StrToBytes parses
 * through HexStrTobyte.
 */
using System.Text;

namespace WorkOrder.Utils;

public static class DataConvertUtil
{
    /// <summary>
    /// Writes uppercase hex pairs, each followed by a space, the last one included: {0x0A, 0xFF}
    /// gives "0A FF ". Null gives "".
    /// </summary>
    public static string ByteToHexStr(this byte[] bytes)
    {
        var returnStr = "";
        if (bytes != null)
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                returnStr += bytes[i].ToString("X2") + " ";
            }
        }

        return returnStr;
    }

    public static string ASCIItoHEX(string data)
    {
        string returnstr = "";
        var strdata = data;
        for (int i = 0; i < strdata.Length; i++)
        {
            var char1 = strdata[i];
            // Each char is encoded on its own and its byte is written as two lowercase digits, so
            // "AB" gives "4142". A char outside ASCII becomes the encoder's replacement '?',
            // written as 3f.
            var strStyle = System.Text.Encoding.ASCII.GetBytes(char1+"")[0].ToString("x2");
            returnstr += strStyle;
        }

        return returnstr;
    }

    /// <summary>
    /// Truncates or pads to exactly length bytes: "AB" with length 4 gives 41 42 FF FF. A longer
    /// string keeps only its first length bytes.
    /// </summary>
    public static byte[] ASCIItoBytes(string data,int length,byte fillstr=0xFF)
    {
        var asciiStrData = System.Text.Encoding.ASCII.GetBytes(data);

        var newbytes = new byte[length];
        for (int i = 0; i < length; i++)
        {
            if (i < asciiStrData.Length)
            {
                newbytes[i] = asciiStrData[i];
            }
            else
            {
                newbytes[i] = fillstr;
            }
        }

        return newbytes;
    }

    public static string BytesToASCII(byte[] data, int startIndex, int len)
    {
        // Skip and Take clamp to the array, so a start or length past the end gives a shorter or
        // empty slice rather than an exception.
        var newdata = data.Skip(startIndex).Take(len).ToArray();
        //去除0xff
        if (newdata == null || newdata.Length == 0)
        {
            return string.Empty;
        }
        //遍历newData去除0xff
        int index1 = Array.IndexOf(newdata, (byte)0xff);
        if (index1 == -1)
        {
            index1 = newdata.Length;
        }

        // Decoding stops before the first 0xFF, so 41 42 FF 43 reads "AB". With no 0xFF the whole
        // slice is decoded.
        return System.Text.Encoding.ASCII.GetString(newdata, 0, index1);
    }

    public static string BytesToStr(byte[] data, int startIndex, int length)
    {
        var newdata = data.Skip(startIndex).Take(length).ToArray();
        // Every control char is dropped after UTF-8 decoding, NUL included, so zero padding
        // disappears from the text.
        return new string(System.Text.Encoding.UTF8.GetString(newdata).Where(c => !char.IsControl(c)).ToArray());
    }


    public static byte[] HexStrTobyte(string hexString)
    {
        hexString = hexString.Replace(" ", "");
        // Spaces are removed first. An odd digit count gets a space appended, which Trim then
        // strips from the last pair, so "ABC" gives AB 0C.
        if ((hexString.Length % 2) != 0)
            hexString += " ";


        byte[] returnBytes = new byte[hexString.Length / 2];
        for (int i = 0; i < returnBytes.Length; i++)
            returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2).Trim(), 16);
        return returnBytes;
    }

    /// <summary>
    /// 16进制转字符串
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string HEXtoString(string str)
    {
        var result = string.Empty;
        str = str.Replace(" ", "");
        char[] arr = str.ToCharArray();
        for (int i = 0; i < arr.Length / 2; i++)
        {
            // Each pair of hex digits becomes one char with that code (0-255), so "41 42" gives
            // "AB". An odd last digit is dropped.
            char c = (char)(uint.Parse(arr[2 * i] + "" + arr[2 * i + 1], System.Globalization.NumberStyles.AllowHexSpecifier));
            result += c;
        }

        return result;
    }

    public static string Str16toStr10(string str)
    {
        // Parses as a signed 32-bit value, so "FF" gives "255" and "FFFFFFFF" gives "-1". More
        // than eight digits overflows.
        return int.Parse(str, System.Globalization.NumberStyles.AllowHexSpecifier).ToString();
    }
    
    public static string Str16toStr10_BigInt(string str)
    {
        // Leading zeros are trimmed first, so all-zero or empty input returns "0". The rest is
        // read as unsigned 64-bit, up to sixteen digits.
        str = str.TrimStart('0');
        return string.IsNullOrEmpty(str)?"0": Convert.ToUInt64(str, 16).ToString();
    }

    public static string Str10toStr16(int num)
    {
        // Writes uppercase hex without padding, so 255 gives "FF" and -1 gives "FFFFFFFF".
        return num.ToString("X");
    }


    /// <summary>
    /// utf16编码
    /// </summary>
    /// <param name="hexString"></param>
    /// <returns></returns>
    public static byte[] ToUTF16(string hexString)
    {
        // Uses the same hex-pair parsing as HexStrTobyte: "0041" gives 00 41, and an odd last
        // digit becomes a byte of its own.
        hexString = hexString.Replace(" ", "");
        if ((hexString.Length % 2) != 0)
            hexString += " ";


        byte[] returnBytes = new byte[hexString.Length / 2];
        for (int i = 0; i < returnBytes.Length; i++)
            returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2).Replace(" ", ""), 16);
        return returnBytes;
    }

    /// <summary>
    ///  字符串UTF-8编码转码
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static byte[] StringToUTF8(string str)
    {
        return Encoding.GetEncoding("UTF-8").GetBytes(str);
    }

    /// <summary>
    /// 字符串UTF-8解码转码
    /// </summary>
    /// <returns></returns>
    public static string UTF8ToString(byte[] buffer)
    {
        return Encoding.GetEncoding("UTF-8").GetString(buffer);
    }

    /// <summary>
    /// 校验和方法（校验和仅分析88XX状态下从组首"."至指令码位置的所有字符，将从组首"."至指令码位置的所有字符转换为
    /// 对应的ASCII码值按照顺序进行累加和运算，舍弃全部的进位。）
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string CheckDigit(string str)
    {
        //十进制和
        int sumint = 0;
        // The input is hex text with two digits per byte. An odd last digit is ignored.
        byte[] bytes = new byte[str.Length / 2];
        for (int i = 0; i < str.Length / 2; i++)
        {
            //将数据转为16进制, 如果数据大于FF，则有溢出 
            bytes[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);
            // 将数据转为10进制
            sumint += bytes[i];
        }

        // 舍弃进位
        sumint = sumint % 256;
        // The sum modulo 256 is written in decimal digits, not hex. "0102" sums to 3 and gives
        // "03". "C864" sums to 300, keeps 44 and gives "44".
        return sumint.ToString("00");
    }

    public static string Int64ToDoubleStr(Int64 data, int length = 2)
    {
        //16进制
        var idNum16 = Convert.ToInt64(data).ToString("x").ToUpper();
        // Produces uppercase hex left-padded with zeros to length and never cut. 10 with length 4
        // gives "000A", while 0x12345 with length 2 stays "12345".
        return LimitLength(idNum16, length);
    }

    public static string LongToDoubleStr(long data, int length = 2)
    {
        //16进制
        var idNum16 = data.ToString("x").ToUpper();
        return LimitLength(idNum16, length);
    }

    public static string Int32ToDoubleStr(int data, int length = 2)
    {
        //16进制
        var idNum16 = data.ToString("x").ToUpper();
        // Negative values give two's-complement digits, so -1 gives "FFFFFFFF".
        return LimitLength(idNum16, length);
    }

    public static string DecimalToDoubleStr(decimal data, int length = 2, bool IsExchange = false)
    {
        //16进制
        var dataStr = Convert.ToInt32(data).ToString("X").ToUpper();
        dataStr = LimitLength(dataStr, length);
        if (IsExchange)
        {
            
            //前后交换
            dataStr = dataStr.Substring(length / 2, dataStr.Length / 2) + dataStr.Substring(0, dataStr.Length / 2);
        }
        return dataStr;
    }
    
    /// <summary>
    /// 数字转小端模式的16进制字符串
    /// </summary>
    /// <param name="resultIndex">输入的数据报长度</param>
    /// <returns></returns>
    public static string IntToLEStr(int index, int resultLength)
    {
        var str = index.ToString("X").PadLeft(resultLength*2, '0');
        if (str.Length > 2)
        {
            var sb = new StringBuilder();
            // Pairs are taken from the end of the padded text, so 0x1234 with resultLength 3 pads
            // to "001234" and returns "341200".
            for (int i = str.Length; i > 0; i -= 2)
            {
                sb.Append(str.Substring(Math.Max(i - 2, 0), Math.Min(2, i)));
            }
            str = sb.ToString();
        }
        return str;
    }

    public static string LimitLength(string str, int len = 2)
    {
        // Only pads; a string already longer than len is returned unchanged.
        while (len > str.Length)
        {
            str = "0" + str;
        }
        return str;
    }

    /// <summary>
    /// 整数每位反转方向,并返回16进制字符串
    /// 0-9.9F
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static byte[] NumToDoubleBytes(int num, bool IsFirstLow = true)
    {
        // The low byte comes first by default: 300 gives {0x2C, 0x01}, and with IsFirstLow false
        // it gives {0x01, 0x2C}. For 0 to 65535 the pair holds the value exactly.
        var quotient = num / 256;
        var remainder = num % 256;
        if (IsFirstLow)
        {
            return new byte[] { (byte)remainder, (byte)quotient };
        }
        else
        {
            return new byte[] { (byte)quotient, (byte)remainder };
        }
    }

    /// <summary>
    /// 高位在前，低位在后
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public static int NumToBytes(byte[] bytes)
    {
        int num = 0;
        var length = bytes.Length;
        // Reads the bytes big-endian, so {0x01, 0x2C} gives 300. Past four bytes the high ones
        // wrap out of the int.
        for (int i = 0; i < length; i++)
        {
            num *= 256;
            num += bytes[i];
        }
        return num;
    }

    /// <summary>
    /// 二进制转10进制
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public static int BytesToInt(byte bytesArray)
    {
        // Round-trips the byte through two hex digits, so the result equals the byte's value: 0xFF
        // gives 255.
        return int.Parse(bytesArray.ToString("X2"), System.Globalization.NumberStyles.AllowHexSpecifier);
    }

    /// <summary>
    /// 读取一个bytes，指定startBit和endBit
    /// 读取 一个字节的数字位
    /// </summary>
    /// <param name="startBit"></param>
    /// <param name="endBit"></param>
    /// <returns></returns>
    public static byte GetBits(byte data, int startBit, int endBit)
    {
        if (startBit > 7 || endBit > 7 || startBit < endBit) //如果传入的参数有问题，返回0
            return 0;
        // startBit is the high bit and endBit the low one. This keeps bits 0 to startBit, then
        // shifts down by endBit: 0xB6 with bits 5..2 becomes 0x36, then 13.
        data = (byte)((data) & (0xff >> (7 - startBit))); //屏蔽起始位前的数据
        data >>= endBit; //屏蔽结束位后的数据
        return data;
    }

    /// <summary>
    /// 改一个BYTES 数字，startBit和endBit
    /// </summary>
    /// <param name="data">byte</param>
    /// <param name="startBit"></param>
    /// <param name="endBit"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static byte SetBits(byte data, int startBit, int endBit, byte value)
    {
        if (startBit > 7 || endBit > 7 || startBit < endBit) //如果传入的参数有问题，返回0
            return 0;
        // The mask has ones on bits endBit through startBit: bits 5..2 give 0x3C, which is then
        // inverted to 0xC3 to clear that field.
        byte tmp = (byte)((byte)(0xff >> (7 - startBit)) & (byte)((0xff) << (endBit))); //取反,将源数据待设置位清0
        tmp = (byte)~tmp;
        data &= tmp;
        // value is cut to the field's width and shifted into place. Setting bits 5..2 of 0xFF to 5
        // gives 0xC3 | 0x14 = 0xD7.
        value = (byte)(value & (0xff >> (7 - startBit + endBit))); //屏蔽掉形参设置位后多余的位，防止"1"覆盖设置区域后面的位
        value <<= endBit; //左移endBit格，使value的可设置位处在指定区域
        data |= value; //将已经处理的value数据装入源数据
        return data;
    }

    /// <summary>
    /// 操作数组某位
    /// </summary>
    /// <param name="data"></param>
    /// <param name="startBit"></param>
    /// <param name="endBit"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static byte[] SetBits(byte[] data, int startBit, int endBit, int value)
    {
        // 检查数组是否为空
        if (data == null || data.Length == 0 || startBit < 0 || startBit >= 8 * data.Length || endBit < 0 || endBit > startBit) //如果传入的参数有问题，返回null
            return null;

        // 遍历数组，设置每一位
        int startByteIndex = startBit / 8;
        // Bit b lives in byte b/8 at position b%8, so byte 0 holds bits 0-7. data is changed in
        // place and also returned.
        int endByteIndex = endBit / 8;
        int startIndex = startBit % 8;
        int endIndex = endBit % 8;

        for (int i = startByteIndex; i >= endByteIndex; i--)
        {
            int sIndex = 7, eIndex = 0;
            if (i == startByteIndex)
            {
                sIndex = startIndex;
            }
            if (i == endByteIndex)
            {
                eIndex = endIndex;
            }

            for (int j = sIndex; j >= eIndex; j--)
            {
                // Bit j of byte i takes bit (i*8+j-endBit) of value. Setting bits 11..4 to 0xAB
                // puts B in the high half of byte 0 and A in the low half of byte 1.
                data[i] = (byte)((data[i] & ~(1 << j)) | (((value >> (i * 8 + j - endBit)) & 1) << j));
            }
        }

        return data;
    }

    /// <summary>
    /// bytes 数组中取２个或者８个，然后连接
    /// </summary>
    /// <param name="data">数组</param>
    /// <param name="startIndex">开始位置</param>
    /// <param name="length">长度</param>
    /// <returns></returns>
    public static string GetAllBits(byte[] data, int startIndex, int length)
    {
        var bytes = data.Skip(startIndex).Take(length).ToArray();
        var returnStr = string.Empty;
        foreach (var item in bytes)
        {
            // Each byte becomes eight binary digits and later bytes are prepended, so the string
            // reads last byte first: {0x01, 0x80} gives "1000000000000001".
            returnStr = $"{Convert.ToString(GetBits(item, 7, 0), 2).PadLeft(8, '0')}{returnStr}";
        }


        return returnStr;
    }

    /// <summary>
    /// bytes8位转64
    /// </summary>
    /// <param name="data"></param>
    /// <param name="startIndex"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public static Int64 BytesToInt64(byte[] data, int startIndex, int length)
    {
        // BitConverter reads the slice in the machine's byte order. The slice must hold at least 8
        // bytes here, and 4 and 2 below, or the call throws.
        return BitConverter.ToInt64(data.Skip(startIndex).Take(length).ToArray(), 0);
    }

    public static Int32 BytesToInt32(byte[] data, int startIndex, int length)
    {
        return BitConverter.ToInt32(data.Skip(startIndex).Take(length).ToArray(), 0);
    }

    public static Int32 BytesToInt16(byte[] data, int startIndex, int length)
    {
        // The Int16 is sign-extended, so FF FF gives -1.
        return BitConverter.ToInt16(data.Skip(startIndex).Take(length).ToArray(), 0);
    }


    //把字符串按照字节存入字节数组
    public static byte[] StrToBytes(byte[] bytes1, string data, int startIndex)
    {
        // Parses data as hex and writes it into bytes1 at startIndex. The bytes must fit, or
        // CopyTo throws.
        var bytes2 = HexStrTobyte(data);
        bytes2.CopyTo(bytes1, startIndex);
        return bytes1;
    }

    /// <summary>
    /// 二进制
    /// </summary>
    /// <param name="str"></param>
    /// <param name="len"></param>
    /// <returns></returns>
    public static string StrToInt2(string str, int len)
    {
        string Int2 = string.Empty;
        // Text that is not a decimal int leaves Int2 empty, so the result is len zeros. Negative
        // numbers give 32 two's-complement digits.
        if (int.TryParse(str, out int value))
        {
            Int2 = Convert.ToString(value, 2);
        }

        while (Int2.Length < len)
        {
            Int2 = "0" + Int2;
        }

        return Int2;
    }

    /// <summary>
    /// 若密码内容中
    /// 使用空格(0x20)进行流程控制,则需要写入的密码中含有空格字符时需使用代
    /// 笱[0x1F]替代其中的空格字符发送.该规则不作用于其他指令类型
    /// </summary>
    /// <param name="data"></param>
    /// <param name="startIndex"></param>
    /// <param name="len"></param>
    /// <returns></returns>
    public static string BytesToPassword(byte[] data, int startIndex, int len, int pwdLen)
    {
        var str = BitConverter.ToString(data.Skip(startIndex).Take(len).ToArray()).Replace("-", "");
        // pwdLen counts hex digits, not chars. {0x31, 0x32, 0x00, 0x00} with pwdLen 8 gives
        // "31320000", which decodes to "12" once NULs are removed. Shorter hex is left-padded with
        // '0', and longer hex keeps its first pwdLen digits.
        if (pwdLen > str.Length)
        {
            while (str.Length < pwdLen)
            {
                str = "0" + str;
            }
        }
        else if (pwdLen < str.Length)
        {
            str = str.Substring(0, pwdLen) ;
        }
        
        return DataConvertUtil.HEXtoString(str).Replace("\0", "");
    }

    /// <summary>
    /// 十进制转2进制
    /// </summary>
    /// <param name="str"></param>
    /// <param name="len"></param>
    /// <returns></returns>
    public static string Int10ToInt2(int value, int len)
    {
        string Int2 = Convert.ToString((value), 2).Replace(" ", "");
        while (Int2.Length < len)
        {
            Int2 = "0" + Int2;
        }

        return Int2;
    }

    /// <summary>
    /// 8进制转2进制
    /// </summary>
    /// <param name="str"></param>
    /// <param name="len"></param>
    /// <returns></returns>
    public static string Int8ToInt2(string str, int len)
    {
        // str is read as octal: "17" is 15, which becomes "1111" before padding.
        string Int2 = Convert.ToString(Convert.ToInt32(str, 8), 2); ;
        while (Int2.Length < len)
        {
            Int2 = "0" + Int2;
        }

        return Int2;
    }


    //修改命令报文
    public static byte[] CopyModifyToTotal(byte[] totalBytes, byte[] modifyBytes, int len, int startIndex)
    {
        // Resize truncates modifyBytes to len or extends it with zero bytes, so {0xAA} with len 3
        // writes AA 00 00 into totalBytes at startIndex.
        Array.Resize(ref modifyBytes, len);
        for (var i = modifyBytes.Length - 1; i >= modifyBytes.Length - (len - modifyBytes.Length); i--)
        {
            modifyBytes[i] = 0x00;
        }

        modifyBytes.CopyTo(totalBytes, startIndex);
        return totalBytes;
    }

    /// <summary>
    /// 处理Unix时间戳
    /// 秒的时间戳
    /// </summary>
    /// <param name="date"></param>
    /// <returns></returns>
    public static long DisposeUnixStr(DateTime date)
    {
        // Utc values use offset zero. Local and Unspecified values are taken as local time with
        // the zone's offset at that moment, so the same clock time gives different seconds in
        // different zones.
        TimeSpan cha = date.Kind == DateTimeKind.Utc ? TimeSpan.Zero : TimeZoneInfo.Local.GetUtcOffset(date);
        return new DateTimeOffset(date, cha).ToUnixTimeSeconds();
    }
}
