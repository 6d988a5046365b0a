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

namespace WorkOrder.iOS.Helpers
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

        
    }
}
