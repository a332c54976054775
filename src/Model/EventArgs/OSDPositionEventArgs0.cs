/*
 * Position data for the first fourteen display items, one Coordinate each. Every property starts
 * null, and any one left unassigned stays null, so a handler must check each before use.
 */
using System;

namespace DalteNo.Model.EventArgs
{
    /// <summary>
    /// Public, unlike the other position and style classes.
    /// </summary>
    public class OSDPositionEventArgs0 : System.EventArgs
    {
        public Coordinate Voltage { get; set; } = null;
        public Coordinate Current { get; set; } = null;
        public Coordinate Los { get; set; } = null;
        public Coordinate Speed { get; set; } = null;
        public Coordinate Altitude { get; set; } = null;
        public Coordinate Mah { get; set; } = null;
        public Coordinate AirSpeed { get; set; } = null;
        public Coordinate Heading { get; set; } = null;
        public Coordinate Sats { get; set; } = null;
        public Coordinate Longitude { get; set; } = null;
        public Coordinate Latitude { get; set; } = null;
        public Coordinate Timer { get; set; } = null;
        public Coordinate RSSI { get; set; } = null;
        public Coordinate TxPower { get; set; } = null;

    }
}
