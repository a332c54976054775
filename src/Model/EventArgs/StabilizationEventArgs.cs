/*
 * Stabilization settings as event data: five integer values, then eight mix slots, each made of a
 * text selection, a reverse flag and a text channel.
 */
using System;


namespace DalteNo.Model.EventArgs
{
    public class StabilizationEventArgs :System.EventArgs
    {
        /// <summary>
        /// The two enable settings are ints, not bools, so a reader compares them as numbers.
        /// </summary>
        public int EnableStabilization { get; set; }
        public int StabGain { get; set; }
        public int StabBleed { get; set; }
        public int EnableChannelControl { get; set; }
        public int Channel { get; set; }
        /// <summary>
        /// Numbered like MixNReverse and MixNChannel below; nothing but the shared number links the
        /// three groups of eight.
        /// </summary>
        public string Mix1 { get; set; }
        public string Mix2 { get; set; }
        public string Mix3 { get; set; }
        public string Mix4 { get; set; }
        public string Mix5 { get; set; }
        public string Mix6 { get; set; }
        public string Mix7 { get; set; }
        public string Mix8 { get; set; }
        public bool Mix1Reverse { get; set; }
        public bool Mix2Reverse { get; set; }
        public bool Mix3Reverse { get; set; }
        public bool Mix4Reverse { get; set; }
        public bool Mix5Reverse { get; set; }
        public bool Mix6Reverse { get; set; }
        public bool Mix7Reverse { get; set; }
        public bool Mix8Reverse { get; set; }
        public string Mix1Channel { get; set; }
        public string Mix2Channel { get; set; }
        public string Mix3Channel { get; set; }
        public string Mix4Channel { get; set; }
        public string Mix5Channel { get; set; }
        public string Mix6Channel { get; set; }
        public string Mix7Channel { get; set; }
        public string Mix8Channel { get; set; }

    }
}
