/*
 * Styles for the last nine items, with the same names and order as OSDPositionEventArgs2; every
 * property starts null until assigned.
 */
using System;

namespace DalteNo.Model.EventArgs
{
    /// <summary>
    /// Internal, as no access modifier is given.
    /// </summary>
    class OSDStyleEventArgs1 : System.EventArgs
    {
        public OSDStyle Climbrate { get; set; } = null;
        public OSDStyle MavLinkWindDirection { get; set; } = null;
        public OSDStyle MavLinkWindSpeed { get; set; } = null;
        public OSDStyle Power { get; set; } = null;
        public OSDStyle FlightEfficiency { get; set; } = null;
        public OSDStyle TripCounter { get; set; } = null;
        public OSDStyle varioGraph { get; set; } = null;
        public OSDStyle ArtificialHorizon { get; set; } = null;
        public OSDStyle CallSign { get; set; } = null;
    }
}
