/*
 * Event argument classes that carry radio settings and readings as plain values, one class per
 * group. Apart from the two computed properties of LogInformation, none of them holds logic or
 * checks its values. Most are settable auto-properties, and many numeric-looking values are kept
 * as strings; RSSIEventArg exposes public fields instead.
 */
using System;

namespace DalteNo.Model.EventArgs
{
        /// <summary>
        /// Eight on/off alarm flags plus two integer limits; no range is enforced on the limits.
        /// </summary>
        public class AlarmEventArg : System.EventArgs
        {
            public bool bindMode { get; set; }
            public bool flightVoltage { get; set; }
            public bool powerLevel { get; set; }
            public bool lowRxRssi { get; set; }
            public bool ppm { get; set; }
            public bool TxVoltage { get; set; }
            public bool microPowerMode { get; set; }
            public bool servoTestMode { get; set; }
            public int TxVoltageAlarmLimit { get; set; }
            public int AlarmLowRssi { get; set; }
        }

        /// <summary>
        /// Beacon settings: freq is a double and mode is free text, and neither is checked here.
        /// </summary>
        public class BeaconEventArg : System.EventArgs
        {
            public bool enabled { get; set; }
            public int timeoutValue { get; set; }
            public double freq { get; set; }
            public string mode { get; set; }

        }
    /// <summary>
    /// Two text values, one per pin; any string, null included, is accepted.
    /// </summary>
    public class ExpMixCon : System.EventArgs
    {
        public string ExpMixConPin1 { get; set; }
        public string ExpMixConPin2 { get; set; }
    }
    /// <summary>
    /// Mixes text selections, an integer baud rate and two flags; baudrate is not checked against
    /// any set of rates.
    /// </summary>
    public class ExternalConnectionsEventArg : System.EventArgs
        {
            public string bluetooth { get; set; }
            public string expansionCon { get; set; }
            public int baudrate { get; set; }
            public string usbProtocol { get; set; }
            public bool bluetoothDetRxIdle { get; set; }
            public bool mavLinkEnableTxDecode { get; set; }
        }

    /// <summary>
    /// Every reading, the numeric ones included, is held as a string, so a subscriber parses or
    /// shows it as text; nothing here validates the format.
    /// </summary>
    public class GpsData : System.EventArgs
    {
        public string sats { get; set; }
        public string fix { get; set; }
        public string speed { get; set; }
        public string alt { get; set; }
        public string head { get; set; }
        public string lat { get; set; }
        public string lon { get; set; }
        public string voltage { get; set; }
        public string current { get; set; }
        public string temp { get; set; }
        public string roll { get; set; }
        public string pitch { get; set; }
        public string yaw { get; set; }

    }
    /// <summary>
    /// Twelve independent text values, output1 to output12; none depends on another.
    /// </summary>
    public class PhysicalOutput : System.EventArgs
        {
            public string output1ComboBox { get; set; }
            public string output2ComboBox { get; set; }
            public string output3ComboBox { get; set; }
            public string output4ComboBox { get; set; }
            public string output5ComboBox { get; set; }
            public string output6ComboBox { get; set; }
            public string output7ComboBox { get; set; }
            public string output8ComboBox { get; set; }
            public string output9ComboBox { get; set; }
            public string output10ComboBox { get; set; }
            public string output11ComboBox { get; set; }
            public string output12ComboBox { get; set; }
        }

    /// <summary>
    /// Only size is stored; lines and transferTime are computed again from it on every read.
    /// </summary>
    public class LogInformation : System.EventArgs
    {
        public int size { get; set; }
        /// <summary>
        /// Integer division drops any partial 32-byte record, so a size of 100 gives 3.
        /// </summary>
        public int lines => size / 32;
        /// <summary>
        /// Multiplies the whole line count by a fixed factor, so size 100 gives 3 × 0.003862564564
        /// ≈ 0.0116, and any size below 32 gives 0.
        /// </summary>
        public double transferTime => (size / 32) * 0.003862564564;
    }


    /// <summary>
    /// Four text values; nothing ties low, mid and high to any order.
    /// </summary>
    public class PowerEventArg : System.EventArgs
        {
            public string low { get; set; }
            public string mid { get; set; }
            public string high { get; set; }
            public string powerSwitch { get; set; }
        }

        /// <summary>
        /// Twelve per-channel text selections plus ppmComboBox, which alone is an int.
        /// </summary>
        public class PpmOutput : System.EventArgs
        {
            public string ppmCh1ComboBox { get; set; }
            public string ppmCh2ComboBox { get; set; }
            public string ppmCh3ComboBox { get; set; }
            public string ppmCh4ComboBox { get; set; }
            public string ppmCh5ComboBox { get; set; }
            public string ppmCh6ComboBox { get; set; }
            public string ppmCh7ComboBox { get; set; }
            public string ppmCh8ComboBox { get; set; }
            public string ppmCh9ComboBox { get; set; }
            public string ppmCh10ComboBox { get; set; }
            public string ppmCh11ComboBox { get; set; }
            public string ppmCh12ComboBox { get; set; }
            public int ppmComboBox { get; set; }
        }

        /// <summary>
        /// Two integer counters, each set on its own.
        /// </summary>
        public class RadioStatusEventArg : System.EventArgs
        {
            public int avgRadioModemBytes { get; set; }
            public int byteCapability { get; set; }
        }

        /// <summary>
        /// Eight channel outputs and the failsafe are kept as text, next to one integer voltage
        /// limit.
        /// </summary>
        public class RemoteOutputsEventArg : System.EventArgs
        {
            public string RxCh1Out { get; set; }
            public string RxCh2Out { get; set; }
            public string RxCh3Out { get; set; }
            public string RxCh4Out { get; set; }
            public string RxCh5Out { get; set; }
            public string RxCh6Out { get; set; }
            public string RxCh7Out { get; set; }
            public string RxCh8Out { get; set; }
            public string RxFailsafe { get; set; }
            public int VoltageAlarmLimit { get; set; }

        }


        /// <summary>
        /// Mixes text choices, flags and two integers; uplinkBaud and channelsTransmitted are not
        /// range-checked.
        /// </summary>
        public class RfEventArg : System.EventArgs
        {
            public string protocol { get; set; }
            public string selBand { get; set; }
            public bool useBidir { get; set; }
            public int channelsTransmitted { get; set; }
            public string bidirBandwidth { get; set; }
            public int uplinkBaud { get; set; }
            public bool useNarrowBand { get; set; }
        }

        /// <summary>
        /// Holds public fields, not properties; every field starts at 0, pwmIndiCh12 through the
        /// int default rather than an initializer.
        /// </summary>
        public class RSSIEventArg : System.EventArgs
        {
            public int voltage = 0;
            public int signalStrength = 0;
            public int pwmIndiCh1 = 0;
            public int pwmIndiCh2 = 0;
            public int pwmIndiCh3 = 0;
            public int pwmIndiCh4 = 0;
            public int pwmIndiCh5 = 0;
            public int pwmIndiCh6 = 0;
            public int pwmIndiCh7 = 0;
            public int pwmIndiCh8 = 0;
            public int pwmIndiCh9 = 0;
            public int pwmIndiCh10 = 0;
            public int pwmIndiCh11 = 0;
            public int pwmIndiCh12;
        }


        /// <summary>
        /// Fourteen integer properties, each set on its own; none is derived from another here, so
        /// clusterSize and the first-sector values must be filled in separately to stay consistent
        /// with the rest.
        /// </summary>
        public class SDInfoEventArg : System.EventArgs
        {
            public int bytesPerSector { get; set; }
            public int bootDirAddress { get; set; }
            public int sectorsPerCluster { get; set; }
            public int reservedSectors { get; set; }
            public int numberOfFats { get; set; }
            public int sectorsPerFat { get; set; }
            public int signature { get; set; }
            public int totalSectors { get; set; }

            public int clusterSize { get; set; }
            public int firstFatSector { get; set; }
            public int firstRootSector { get; set; }
            public int firstDataSector { get; set; }
            public int debugLognumber { get; set; }
            public int debugSectorsWritten { get; set; }

        }

        /// <summary>
        /// Twelve text outputs, Ch1Out to Ch12Out.
        /// </summary>
        public class TXChOut : System.EventArgs
        {
            public string Ch1Out { get; set; }
            public string Ch2Out { get; set; }
            public string Ch3Out { get; set; }
            public string Ch4Out { get; set; }
            public string Ch5Out { get; set; }
            public string Ch6Out { get; set; }
            public string Ch7Out { get; set; }
            public string Ch8Out { get; set; }
            public string Ch9Out { get; set; }
            public string Ch10Out { get; set; }
            public string Ch11Out { get; set; }
            public string Ch12Out { get; set; }
        }
}
