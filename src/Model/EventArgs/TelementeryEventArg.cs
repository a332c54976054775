/*
 * Telemetry values as event data. Latitude, Longitude, Sats, Heading, Roll, Pitch and Yaw are
 * ints, while Supply, Altitude, Speed and VoltageSensor are doubles.
 */
using System;

namespace DalteNo.Model.EventArgs
{
    class TelementeryEventArg : System.EventArgs
    {
        public double Supply { get; set; }
        public int Latitude { get; set; }
        public int Longitude { get; set; }
        public double Altitude { get; set; }
        public double Speed { get; set; }
        public int Sats { get; set; }
        public int Heading { get; set; }
        public double VoltageSensor { get; set; }
        public int Roll { get; set; }
        public int Pitch { get; set; }
        public int Yaw { get; set; }
    }
}
