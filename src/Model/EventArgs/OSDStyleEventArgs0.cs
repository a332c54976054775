/*
 * Style data for 28 display items, one OSDStyle each, every one starting null. The names are the
 * fourteen of OSDPositionEventArgs0 followed by the fourteen of OSDPositionEventArgs1, in the same
 * order, so styles split into two classes where positions split into three.
 */
using System;

namespace DalteNo.Model.EventArgs
{
    /// <summary>
    /// Internal; any property left unassigned stays null, so a handler checks each before use.
    /// </summary>
    class OSDStyleEventArgs0 : System.EventArgs
    {
        public OSDStyle Voltage { get; set; } = null;
        public OSDStyle Current { get; set; } = null;
        public OSDStyle Los { get; set; } = null;
        public OSDStyle Speed { get; set; } = null;
        public OSDStyle Altitude { get; set; } = null;
        public OSDStyle Mah { get; set; } = null;
        public OSDStyle AirSpeed { get; set; } = null;
        public OSDStyle Heading { get; set; } = null;
        public OSDStyle Sats { get; set; } = null;
        public OSDStyle Longitude { get; set; } = null;
        public OSDStyle Latitude { get; set; } = null;
        public OSDStyle Timer { get; set; } = null;
        public OSDStyle RSSI { get; set; } = null;
        public OSDStyle TxPower { get; set; } = null;
        /// <summary>
        /// From here on the items match OSDPositionEventArgs1.
        /// </summary>
        public OSDStyle TxRssi { get; set; } = null;
        public OSDStyle RxPower { get; set; } = null;
        public OSDStyle HomeArrow { get; set; } = null;
        public OSDStyle Temperatur { get; set; } = null;
        public OSDStyle Pressure { get; set; } = null;
        public OSDStyle AltitudePres { get; set; } = null;
        public OSDStyle SpeedLadder { get; set; } = null;
        public OSDStyle AltitudeLadder { get; set; } = null;
        public OSDStyle CompassLadder { get; set; } = null;
        public OSDStyle FlightMode { get; set; } = null;
        public OSDStyle MavLinkThrottle { get; set; } = null;
        public OSDStyle MavLinkWaypoint { get; set; } = null;
        public OSDStyle MavLinkWaypointDistance { get; set; } = null;
        public OSDStyle MavLinkTargetBearing { get; set; } = null;

    }
}
