/*
 * Holds two password strings as public fields, each starting empty, not null.
 */
namespace WorkOrder.Model.Password
{
    public class Password
    {
        public string Pwd_FreqRead = string.Empty;
        public string Pwd_FreqWrite = string.Empty;
    }
}
