/*
 * Event data for the on-screen display configuration. Almost every setting, flags included, is an
 * int, while useMultiScreen is a bool and channelForMultiScreen and callSign are text.
 */
using System;

using System.Windows;
using System.Windows.Controls;

namespace DalteNo.Model.EventArgs
{
    /// <summary>
    /// It has no access modifier, so it is internal and usable only inside this assembly.
    /// </summary>
    class OSDConfigEventArgs : System.EventArgs
    {
        public int versionNumber { get; set; }
        public int whiteBrightness { get; set; }
        public int blackBrightness { get; set; }
        public int uexp1Out { get; set; }
        public int uexp2Out { get; set; }
        public int useAltitudeOffset { get; set; }
        public int currentSensor { get; set; }
        public int gpsBaudrate { get; set; }
        public int altitudeFrom { get; set; }
        public int debugPixelOutput { get; set; }
        public int units { get; set; }
        public int boardOrientation { get; set; }
        public int videoFormat { get; set; }
        public int SatsAutoHide { get; set; }
        public int osdPreset { get; set; }
        public int useAutoPos { get; set; }
        public int useMavlinkSensor { get; set; }
        public int gpsTypeUsed { get; set; }
        public int swapTxRxPins { get; set; }
        public int useAltitudeGraph { get; set; }
        public int useCustomPos { get; set; }
        public int speedLadderSpacing { get; set; }
        public int speedLadderNumberSpacing { get; set; }
        public int speedLadderHeight { get; set; }
        public int altLadderSpacing { get; set; }
        public int altLadderNumberSpacing { get; set; }
        public int altLadderHeight { get; set; }
        /// <summary>
        /// This is the only bool in the class; the other use-prefixed settings are ints, so code
        /// reading them compares numbers, not true and false.
        /// </summary>
        public bool useMultiScreen { get; set; }
        public string channelForMultiScreen { get; set; }
        /// <summary>
        /// Two separate integer timeouts, one for showing and one for hiding; no relation between
        /// them is enforced.
        /// </summary>
        public int callSigntimeoutShow { get; set; }
        public int callSigntimeoutHide { get; set; }
        public String callSign { get; set; }

    }
}
