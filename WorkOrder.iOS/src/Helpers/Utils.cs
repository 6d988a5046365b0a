using CoreGraphics;
using LiteDB;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using UIKit;
using WorkOrder.Constants;
using WorkOrder.Models.ServerResponses;
using WorkOrder.Services.Workorder;
using static WorkOrder.Constants.AppConstants;

namespace WorkOrder.iOS
{
    public static class Utils
    {
        /// <summary>
        /// Setter-only from outside; the values can be read only inside Utils.
        /// </summary>
        public static nfloat Width { private get; set; }
        public static nfloat Height { private get; set; }
        static bool clicked;

        public static class Constants
        {
            /// <summary>
            /// Shown under a category that is charged to the tenant.
            /// </summary>
            public const string CHARGABLE_CATEGORY = "Chargeable category";
        }

        /// <summary>
        /// The view's frame with the size given, and the origin given or else its own.
        /// </summary>
        public static CGRect GetModifiedFrame(UIView view, nfloat? x, nfloat? y, nfloat width, nfloat height)
        {
            return new CGRect(x ?? view.Frame.X, y ?? view.Frame.Y, width, height);
        }

        public static class Logger
        {
            /// <summary>
            /// Writes a failure, where it happened, to the device's error output.
            /// </summary>
            public static void Log(string where, string message, string stackTrace)
            {
                Console.Error.WriteLine(where + ": " + message + Environment.NewLine + stackTrace);
            }
        }

        
    }
}
