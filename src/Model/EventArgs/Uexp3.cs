/*
 * Four text values, one per Uexp3 pin, carried as event data without checks.
 */
using System;

namespace DalteNo.Model.EventArgs
{
    public class Uexp3: System.EventArgs
    {
        public string Uexp3Pin1 { get; set; }
        public string Uexp3Pin2 { get; set; }
        public string Uexp3Pin3 { get; set; }
        public string Uexp3Pin4 { get; set; }
    }
}
