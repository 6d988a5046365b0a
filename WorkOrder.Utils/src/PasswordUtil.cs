namespace WorkOrder.Utils;

public class PasswordUtil
{
    /// <summary>
    /// pwd_read 固定 8为长度 00+ASCII码值
    /// pwd_write 固定 8为长度  01+ ASCII码值
    /// </summary>
    /// <param name="pwd_read">读取密码</param>
    /// <param name="pwd_write">写成密码</param>
    /// <param name="IsRead">是否读取密码</param>
    /// <returns></returns>
    public static string GetPwd(string pwd_read, string pwd_write, bool IsRead)
    {
        pwd_read = pwd_read is null ? string.Empty : pwd_read;
        pwd_write = pwd_write is null ? string.Empty : pwd_write;
        string pwd = "";
        if (IsRead)
        {
            pwd = "00" + DataConvertUtil.ASCIItoHEX(pwd_read).PadRight(16, '0');
        }
        else
        {
            pwd = "01" + DataConvertUtil.ASCIItoHEX(pwd_write).PadRight(16, '0');
        }

        return pwd
            ;
    }

    /// <summary>
    /// 读取密码为空时的握手密码
    /// </summary>
    public static string GetPwd()
    {
        return GetPwd(string.Empty, string.Empty, true);
    }
}
