/*
 * Holds the last nine item positions as Coordinate properties that start null; the names match
 * OSDStyleEventArgs1 one for one.
 */
using System;

namespace DalteNo.Model.EventArgs
{
    /// <summary>
    /// Internal, as no access modifier is given.
    /// </summary>
    class OSDPositionEventArgs2 : System.EventArgs
    {
        public Coordinate Climbrate { get; set; } = null;
        public Coordinate MavLinkWindDirection { get; set; } = null;
        public Coordinate MavLinkWindSpeed { get; set; } = null;
        public Coordinate Power { get; set; } = null;
        public Coordinate FlightEfficiency { get; set; } = null;
        public Coordinate TripCounter { get; set; } = null;
        public Coordinate varioGraph { get; set; } = null;
        public Coordinate ArtificialHorizon { get; set; } = null;
        public Coordinate CallSign { get; set; } = null;

    }
}
