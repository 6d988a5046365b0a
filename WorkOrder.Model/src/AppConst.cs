/*
 * String constants that code can store or compare by name, grouped into connection and login
 * state, operation results and progress, and password handling. Each value is the same text as its
 * constant name except RecentDevice, whose value is "UserRecentDevice", so code writing the
 * literal must use that text.
 */
using System;

namespace WorkOrder.Model
{
    public class AppConst
    {
        public const string IsConnected = "IsConnected";
        public const string IsLoginSuccess = "IsLoginSuccess";
        public const string Spec = "Spec";
        public const string Com = "Com";
        public const string RecentDevice = "UserRecentDevice";
        public const string ReturnUrl = "ReturnUrl";

        public const string Success = "Success";
        public const string CancelSuccess = "CancelSuccess";
        public const string Fail = "Fail";
        public const string Progress = "Progress";
        public const string Analyzing = "Analyzing";
        public const string ReturnStatus = "ReturnStatus";

        public const string IsNeedPwd = "IsNeedPwd";
        public const string Pwd_FreqRead = "Pwd_FreqRead";
        public const string Pwd_FreqWrite = "Pwd_FreqWrite";
        public const string Handle_IsErrorPwd = "Handle_IsErrorPwd";
    }
}
