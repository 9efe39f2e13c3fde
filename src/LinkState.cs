/*
 * Static catalog of link state names: six string constants from unlink to link5, icon name fields
 * that hold the same strings, and a States list of the constants.
 */
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    public static class LinkState
    {
        /// <summary>
        /// Filled by the static constructor in the order Unlink, Red, Orange, Green, Blue, Purple.
        /// </summary>
        public static List<string> States;
        public static string UnlinkIconName;
        public static string RedIconName;
        public static string OrangeIconName;
        public static string GreenIconName;
        public static string BlueIconName;
        public static string PurpleIconName;
        public const string Unlink = "unlink";
        public const string Red = "link1";
        public const string Orange = "link2";
        public const string Green = "link3";
        public const string Blue = "link4";
        public const string Purple = "link5";


        /// <summary>
        /// Each icon name field starts equal to the constant of the same color, so RedIconName
        /// holds link1.
        /// </summary>
        static LinkState()
        {
            UnlinkIconName = "unlink";
            RedIconName = "link1";
            OrangeIconName = "link2";
            GreenIconName = "link3";
            BlueIconName = "link4";
            PurpleIconName = "link5";
            States = new List<string>
            {
                Unlink,
                Red,
                Orange,
                Green,
                Blue,
                Purple
            };
        }
    }
}
