/*
 * Continues the item positions with fourteen more Coordinate properties. All of them start null,
 * so each must be null-checked before use.
 */
using System;

namespace DalteNo.Model.EventArgs
{
    /// <summary>
    /// Internal by default, unlike the public OSDPositionEventArgs0; the three position classes
    /// together cover 37 items.
    /// </summary>
    class OSDPositionEventArgs1 : System.EventArgs
    {
        public Coordinate TxRssi { get; set; } = null;
        public Coordinate RxPower { get; set; } = null;
        public Coordinate HomeArrow { get; set; } = null;
        public Coordinate Temperatur { get; set; } = null;
        public Coordinate Pressure { get; set; } = null;
        public Coordinate AltitudePres { get; set; } = null;
        public Coordinate SpeedLadder { get; set; } = null;
        public Coordinate AltitudeLadder { get; set; } = null;
        public Coordinate CompassLadder { get; set; } = null;
        public Coordinate FlightMode { get; set; } = null;
        public Coordinate MavLinkThrottle { get; set; } = null;
        public Coordinate MavLinkWaypoint { get; set; } = null;
        public Coordinate MavLinkWaypointDistance { get; set; } = null;
        public Coordinate MavLinkTargetBearing { get; set; } = null;

    }
}
