/*
 * Describes what a receiver page can ask of a receiver and hear back from it. None of the requests
 * return a value, so anything a page learns from the device reaches it through one of the events.
 * Each event has its own payload type, so a page subscribes only to the replies it shows.
 */
using DalteNo.Model.EventArgs;
using System;

namespace DalteNo.Model.Hardware
{
    /// <summary>
    /// What the receiver pages use of a receiver: the events its replies raise and the requests
    /// they send. Registered in SimpleIoc under the port name.
    /// </summary>
    internal interface IRX
    {
        event EventHandler<bool> Available;
        event EventHandler SettingsSaved;
        event EventHandler<int> Id;
        event EventHandler<double> FirmwareVersion;
        event EventHandler<double> MinorFirmwareVersion;
        event EventHandler<int> VoltCal;
        event EventHandler<string> RfSelBand;
        event EventHandler<PowerRx> Power;
        event EventHandler<GpsData> GpsData;
        event EventHandler<int> BaudRate;
        event EventHandler<LogInformation> LogInfo;
        event EventHandler<bool> LogDisabled;
        event EventHandler<bool> LogEnabled;
        event EventHandler<bool> LogDeleted;
        event EventHandler<bool> LogDone;
        event EventHandler<RSSIEventArg> RSSI;
        event EventHandler<int> ReciverBaud;
        event EventHandler<RadioStatusEventArg> RadioStatus;
        event EventHandler<bool> MavLinkDecoding;
        event EventHandler<PhysicalOutput> PhysicalOutput;
        event EventHandler<ExpMixCon> ExpMixCon;
        event EventHandler<PpmOutput> PpmOutput;
        event EventHandler<string> FailSafe;
        event EventHandler<Uexp3> UEXP3;
        /// <summary>
        /// Each raise carries a whole array of readings rather than a single value.
        /// </summary>
        event EventHandler<int[]> SpectrumAnalyzerData;
        event EventHandler<StabilizationEventArgs> Stabilization;
        event EventHandler<BeaconEventArg> Beacon;

        void getConfig();
        void Cleanup();
        void saveSettings();
        void resetHardware();
        void setHardwareId(char value);
        /// <summary>
        /// Paired with stopGpsDataStream; the interface keeps no state, so whether a stream is
        /// running is left to the implementation.
        /// </summary>
        void startGpsDataStream();
        void stopGpsDataStream();
        void saveGPSB();
        void getLogSize();
        /// <summary>
        /// The file name is the only argument; any result comes back through the events.
        /// </summary>
        void getLog(string filename);
        void disableLog();
        void enableLog();
        void deleteLog();
        void setReciverBaud(int rate);
        void getRadioStatus();
        /// <summary>
        /// Paired with stopSpectrumAnalyzer; the readings arrive through SpectrumAnalyzerData.
        /// </summary>
        void startSpectrumAnalyzer();
        void stopSpectrumAnalyzer();
        void saveStabilization();
    }
}
