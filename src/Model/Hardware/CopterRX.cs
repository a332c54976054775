/*
 * Talks to a receiver over a serial port. Requests are short "$"-prefixed ASCII commands, queued
 * through the dispatcher. Each complete reply is routed by its first four bytes to a parser that
 * turns fixed byte positions into event arguments. Startup is a chain: getConfig sends $GetC and
 * repeats it on TimerForFirstUse, the CONF reply is parsed and answered with $GEST, and the GEST
 * reply marks the configuration loaded, raises Available(true) and starts polling $RSSI every 50
 * ms. The save methods read view models from the container, keyed by port name, and pack their
 * values byte by byte into $MIXX, $SAST, $GPSB or $TPSB messages. A log download is a request and
 * reply loop in which every LOGG frame adds up to four CSV rows and asks for the next frame with
 * $NEXL.
 */
using DalteNo.Model.EventArgs;
using DalteNo.Model.Exceptions;
using DalteNo.Other;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using DalteNo.ViewModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Collections;
using System.Globalization;

namespace DalteNo.Model.Hardware
{
    class CopterRX : BaseHardware,IRX
    {
        /// <summary>
        /// Set only in the constructor and only for a port not named DummyPort, so for DummyPort it
        /// stays null. cleanup checks the port name before stopping it for that reason.
        /// handleStabilization can only run once data has arrived, which needs a real port.
        /// </summary>
        private DispatcherTimer TimerForRSSI { get; set; }

        private const byte USB_TRANSFER_SHAKE = 144;

        /// <summary>
        /// An en-US number format, so every decimal written to the CSV uses a point whatever the
        /// machine's culture. A comma decimal separator would otherwise break the comma-separated
        /// columns.
        /// </summary>
        private NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;
        /// <summary>
        /// The row being assembled for the current log entry. It is cleared at the start of each
        /// ordinary entry and written once all 24 columns are appended.
        /// </summary>
        private string csvLine = "";
        /// <summary>
        /// The base path from which numbered follow-on files are derived. getLog replaces it with
        /// the caller's path, and handleLog only reads it.
        /// </summary>
        private string filenameOriginal = @"C:\Users\user01\Desktop\MicroRx_Logfile_.csv";
        /// <summary>
        /// The path rows are currently appended to. It starts equal to filenameOriginal and
        /// switches to a numbered name each time a new-logfile marker splits the log.
        /// </summary>
        private string filename = @"C:\Users\user01\Desktop\MicroRx_Logfile_.csv";

        /// <summary>
        /// Becomes true after any ordinary row. A marker entry only starts a new file while this is
        /// true, so a marker at the very start, or straight after another marker, is written as an
        /// ordinary row.
        /// </summary>
        private bool startedOnNewLogfile;
        /// <summary>
        /// Counts every entry seen in the current download. The header of the first file is written
        /// only while this is 0, which is on the first LOGG frame after getLog.
        /// </summary>
        private int logLineCount;
        /// <summary>
        /// The suffix for follow-on files. It is incremented before use, so the first split
        /// produces name1.csv.
        /// </summary>
        private int fileNumber;
        /// <summary>
        /// Set to 1 once a valid date and time has been read from the log. From then on, every row
        /// advances the logging clock by 0.2 s.
        /// </summary>
        private int dateTimeDetected;
        private int dateStamp;
        private double timeStamp;
        /// <summary>
        /// Rows written since the current file began. Date and time detection only starts after 25
        /// of them.
        /// </summary>
        private int newLogLineCount;
        private uint dateStampdetNum;
        /// <summary>
        /// One element, so the header is a single CSV line. Its 24 names match, in order, the
        /// columns handleLog appends; each data row additionally ends with a trailing comma.
        /// </summary>
        private string[] headerString = new string[] { "Minimum voltage, RSSI, CH1, CH2, CH3, CH4, CH5, CH6, CH7, CH8, CH9, CH10, CH11, CH12, Internal debug, Latitude, Longitude, Altitude, Speed, Satellites, Fix quality, Heading, Date stamp, Time Stamp" };
        /// <summary>
        /// Together with loggingMinutes and loggingHours, this is the clock behind the Time Stamp
        /// column. It is seeded from a valid stored time and then advanced by 0.2 s per row,
        /// wrapping at 60 s, 60 min and 24 h.
        /// </summary>
        private double loggingSeconds;
        private int loggingMinutes;
        private int loggingHours;

        /// <summary>
        /// Raises Available(false) at once, because the device is not usable until the
        /// configuration chain reaches handleStabilization. For a port named DummyPort neither the
        /// data handler nor the RSSI timer is set up, so no reply is ever parsed.
        /// </summary>
        public CopterRX(CustomSerialPort serialPort)
        {
            this.serialPort = serialPort;
            if (serialPort.getPortName() != "DummyPort")
            {
                OnAvailable(false);
                this.serialPort._serialPort.DataReceived += SerialPortDataReceived;
                TimerForRSSI = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(50) };
                TimerForRSSI.Tick += TimerForRSSI_Tick;
            }
        }

        /// <summary>
        /// Each tick queues one $RSSI request; the RSSI reply is parsed by handleRSSI. The timer is
        /// started by handleStabilization and stopped only by cleanup.
        /// </summary>
        void TimerForRSSI_Tick(object sender, System.EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData("$RSSI"); }));
        }

        /// <summary>
        /// Starts the configuration chain and marks the device busy. TimerForFirstUse resends $GetC
        /// until ConfigurationLoaded is set, so a request lost before the receiver answers is
        /// retried. Nothing happens for DummyPort.
        /// </summary>
        public void getConfig()
        {
            if (serialPort.getPortName() != "DummyPort")
            {
                OnAvailable(false);
                TimerForFirstUse.Tick += TimerForFirstUse_Tick;
                serialPort.SendData("$GetC");
                TimerForFirstUse.Start();
            }
        }

        /// <summary>
        /// ConfigurationLoaded is set only in handleStabilization, at the end of the chain: $GetC,
        /// then CONF, then $GEST, then GEST. The timer therefore keeps resending $GetC until the
        /// GEST reply has been parsed, not just until CONF arrives.
        /// </summary>
        void TimerForFirstUse_Tick(object sender, System.EventArgs e)
        {
            if (ConfigurationLoaded)
            {
                TimerForFirstUse.Stop();
            }
            else
            {
                serialPort.SendData("$GetC");
            }
        }


        #region Events

        public event EventHandler<DalteNo.Model.EventArgs.PhysicalOutput> PhysicalOutput;
        public event EventHandler<DalteNo.Model.EventArgs.GpsData> GpsData;
        public event EventHandler<DalteNo.Model.EventArgs.PpmOutput> PpmOutput;
        public event EventHandler<int> Id;
        public event EventHandler<double> FirmwareVersion;
        public event EventHandler<double> MinorFirmwareVersion;
        public event EventHandler<string> FailSafe;
        public event EventHandler<BeaconEventArg> Beacon;
        public event EventHandler<int[]> SpectrumAnalyzerData;
        public event EventHandler<bool> HardwareConnected;
        public event EventHandler<DalteNo.Model.EventArgs.ExpMixCon> ExpMixCon;
        public event EventHandler<DalteNo.Model.EventArgs.Uexp3> UEXP3;
        public event EventHandler<Int32> BaudRate;
        public event EventHandler<Int32> ReciverBaud;
        public event EventHandler<LogInformation> LogInfo;
        public event EventHandler<bool> LogDisabled;
        public event EventHandler<bool> LogEnabled;
        public event EventHandler<bool> LogDeleted;
        public event EventHandler<bool> LogDone;
        public event EventHandler<RadioStatusEventArg> RadioStatus;
        public event EventHandler<bool> Available;
        public event EventHandler<bool> MavLinkDecoding;
        public event EventHandler<int> VoltCal;
        public event EventHandler<RSSIEventArg> RSSI;
        public event EventHandler<string> RfSelBand;
        public event EventHandler<StabilizationEventArgs> Stabilization;

        public event EventHandler<PowerRx> Power;

        /// <summary>
        /// Each On... raiser below copies the delegate to a local before the null check. An
        /// unsubscribe between the check and the call, from another thread, then cannot leave a
        /// null delegate to invoke. Replies are parsed on the serial port's DataReceived thread, so
        /// subscribers are called on that thread too.
        /// </summary>
        protected virtual void OnStabilization(StabilizationEventArgs arg)
        {
            var handler = Stabilization;
            if (handler != null) handler(this, arg);
        }

        protected virtual void OnRfSelBand(string arg)
        {
            var handler = RfSelBand;
            if (handler != null) handler(this, arg);
        }

        protected virtual void OnRSSI(RSSIEventArg rssi)
        {
            var handler = RSSI;
            if (handler != null) handler(this, rssi);
        }

        protected virtual void OnVoltCal(int value)
        {
            var handler = VoltCal;
            if (handler != null) handler(this, value);
        }

        protected virtual void OnMavLinkDecoding(bool value)
        {
            var handler = MavLinkDecoding;
            if (handler != null) handler(this, value);
        }

        /// <summary>
        /// false marks the device busy: at construction, in getConfig, getLog and deleteLog. true
        /// is raised by handleStabilization at the end of the configuration chain and by
        /// OnLogDeleted after a DEFL reply.
        /// </summary>
        protected virtual void OnAvailable(bool available)
        {
            var handler = Available;
            if (handler != null) handler(this, available);
        }

        protected virtual void OnRadioStatus(RadioStatusEventArg args)
        {
            var handler = RadioStatus;
            if (handler != null) handler(this, args);
        }

        protected virtual void OnLogDisabled()
        {
            var handler = LogDisabled;
            if (handler != null) handler(this, true);
        }

        protected virtual void OnReciverBaud(int baud)
        {
            var handler = ReciverBaud;
            if (handler != null) handler(this, baud);
        }

        protected virtual void OnLogEnabled()
        {
            var handler = LogEnabled;
            if (handler != null) handler(this, true);
        }

        /// <summary>
        /// Raises Available(true) before LogDeleted, ending the busy state that deleteLog began
        /// when it sent $FLDE.
        /// </summary>
        protected virtual void OnLogDeleted()
        {
            OnAvailable(true);
            var handler = LogDeleted;
            if (handler != null) handler(this, true);
        }

        protected virtual void OnLogDone()
        {
            var handler = LogDone;
            if (handler != null) handler(this, true);
        }

        protected virtual void OnLogInfo(LogInformation info)
        {
            var handler = LogInfo;
            if (handler != null) handler(this, info);
        }

        protected virtual void OnBaudRate(int baudRate)
        {
            var handler = BaudRate;
            if (handler != null) handler(this, baudRate);
        }

        protected virtual void OnExpMixCon(ExpMixCon expMixCon)
        {
            var handler = ExpMixCon;
            if (handler != null) handler(this, expMixCon);
        }

        protected virtual void OnUexp3(Uexp3 uexp3)
        {
            var handler = UEXP3;
            if (handler != null) handler(this, uexp3);
        }

        protected virtual void OnGpsData(GpsData gpsData)
        {
            var handler = GpsData;
            if (handler != null) handler(this, gpsData);
        }

        protected virtual void OnPhysicalOutput(PhysicalOutput physicalOutput)
        {
            var handler = PhysicalOutput;
            if (handler != null) handler(this, physicalOutput);
        }

        protected virtual void OnPpmOutput(PpmOutput ppmOutput)
        {
            var handler = PpmOutput;
            if (handler != null) handler(this, ppmOutput);
        }

        protected virtual void OnId(int id)
        {
            var handler = Id;
            if (handler != null) handler(this, id);
        }

        protected virtual void OnFirmwareVersion(double version)
        {
            var handler = FirmwareVersion;
            if (handler != null) handler(this, version);
        }

 
        protected virtual void OnFailsafe(string failsafe)
        {
            var handler = FailSafe;
            if (handler != null) handler(this, failsafe);
        }

        protected virtual void OnBeacon(BeaconEventArg beacon)
        {
            var handler = Beacon;
            if (handler != null) handler(this, beacon);
        }

        protected virtual void OnSpectrumAnalyzerData(int[] spectrumAnalyzer)
        {
            var handler = SpectrumAnalyzerData;
            if (handler != null) handler(this, spectrumAnalyzer);
        }

        protected virtual void OnHardwareConnected(bool connected)
        {
            var handler = HardwareConnected;
            if (handler != null) handler(this, connected);
        }

        protected virtual void OnMinorFirmwareVersion(double version)
        {
            var handler = MinorFirmwareVersion;
            if (handler != null) handler(this, version);
        }

        protected virtual void OnPower(PowerRx val)
        {
            var handler = Power;
            if (handler != null) handler(this, val);
        }

#endregion Event

        #region Incomming data handling

        /// <summary>
        /// A reply is handled once it has arrived in full (readReply), however many DataReceived
        /// calls bring it; all bytes readable at that moment form the frame.
        /// </summary>
        protected override void SerialPortDataReceived(object sender, SerialDataReceivedEventArgs e)
        {

            // Null when no complete reply is buffered yet; then nothing is dispatched. The reply
            // is read before the IsOpen check, so a frame read from a port that is no longer open
            // is dropped.
            int[] data = readReply();
            if (serialPort._serialPort.IsOpen)
            {
                if (data != null)
                {
                    // The tag is the first four values taken as characters, for example
                    // 'C','O','N','F' giving "CONF". Each handler reads its fields from index 4
                    // onward.
                    switch (((char)(data[0])).ToString() + ((char)(data[1])).ToString() + ((char)(data[2])).ToString() + ((char)(data[3])).ToString())
                    {
                        case "LOGG":
                            handleLog(data);
                            break;
                        // BACA, GPSB, REPP, PPSA, SPEC and SAST replies are matched but ignored,
                        // so their bytes are consumed without raising any event.
                        case "BACA":
                            break;
                        case "SPEE":
                            handleSpectrumAnalyser(data);
                            break;
                        case "GPSB":
                        case "REPP":
                            break;
                        case "CONF":
                            loadConfiguration(data);
                            break;
                        case "RMGR":
                            handleRadioStatus(data);
                            break;
                        case "RSSI":
                            handleRSSI(data);
                            break;
                        case "REST":
                            // A REST reply, which follows resetHardware, reloads the configuration
                            // by sending $GetC. The send goes through the dispatcher because this
                            // handler runs on the serial port's worker thread.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData("$GetC"); }));
                            break;
                        case "PPSA":
                            break;
                        case "LODO":
                            OnLogDone();
                            break;
                        case "GPSS":
                            handleGps(data);
                            break;
                        case "LOGZ":
                            handleLogSize(data);
                            break;
                        case "DEFL":
                            OnLogDeleted();
                            break;
                        case "LODI":
                            OnLogDisabled();
                            break;
                        case "LOEN":
                            OnLogEnabled();
                            break;
                        case "SAVE":
                            EmitSettingsSaved();
                            break;
                        case "SPEC":
                        case "SAST":
                            break;
                        // The GEST reply is the answer to the $GEST that loadConfiguration sends
                        // last, and it completes the startup chain.
                        case "GEST":
                            handleStabilization(data);
                            break;
                    }
                }

            }
        }

        /// <summary>
        /// The bytes each handler reads: LOGG four 32-byte entries, CONF up to the power bytes 57
        /// and 58, GEST the mix bytes up to 15, RSSI the signal strength at 17, SPEE 20 bins from 5,
        /// GPSS up to the latitude at 20 (the sensor values are read only when 33 bytes came), LOGZ
        /// and RMGR their values at 4 to 6 and 4 to 7. The other replies are their tag alone.
        /// </summary>
        protected override int replyLength(string tag, int[] reply)
        {
            // Each length is the highest index its handler reads plus one. For example, LOGG reads
            // up to 35 + 3 × 32 = 131, so it needs 132. Changing the bytes a handler reads means
            // changing its length here, or the handler may index past the frame.
            switch (tag)
            {
                case "LOGG": return 132;
                case "CONF": return 59;
                case "GEST": return 16;
                case "RSSI": return 18;
                case "SPEE": return 25;
                case "GPSS": return 21;
                case "LOGZ": return 7;
                case "RMGR": return 8;
                default: return 4;
            }
        }

        /// <summary>
        /// Setting ConfigurationLoaded here is what stops the $GetC retries in
        /// TimerForFirstUse_Tick. Bytes 8 to 15 each pack one mix: bits 0–1 are the axis, bit 2 is
        /// reverse and bits 3–5 are the pin.
        /// </summary>
        private void handleStabilization(int[] input)
        {
            ConfigurationLoaded = true;
            // Byte 7 carries two nibbles: the low one is the channel minus 1 and the high one is
            // the channel-control flag. For example, 18 gives channel 18 % 16 + 1 = 3 and control
            // 18 >> 4 = 1, the same value saveStabilization builds from 3 and 1.
            StabilizationEventArgs args = new StabilizationEventArgs()
            {
                EnableStabilization = input[4],
                StabGain = input[5],
                StabBleed = input[6],
                Channel = (input[7] %16) +1,
                EnableChannelControl = input[7] >>4,

                Mix1 = intToRollPanTilt(input[8]),
                Mix1Reverse = intToReverse(input[8]),
                Mix1Channel = intToChannel(input[8]),

                Mix2 = intToRollPanTilt(input[9]),
                Mix2Reverse = intToReverse(input[9]),
                Mix2Channel = intToChannel(input[9]),

                Mix3 = intToRollPanTilt(input[10]),
                Mix3Reverse = intToReverse(input[10]),
                Mix3Channel = intToChannel(input[10]),

                Mix4 = intToRollPanTilt(input[11]),
                Mix4Reverse = intToReverse(input[11]),
                Mix4Channel = intToChannel(input[11]),

                Mix5 = intToRollPanTilt(input[12]),
                Mix5Reverse = intToReverse(input[12]),
                Mix5Channel = intToChannel(input[12]),

                Mix6 = intToRollPanTilt(input[13]),
                Mix6Reverse = intToReverse(input[13]),
                Mix6Channel = intToChannel(input[13]),

                Mix7 = intToRollPanTilt(input[14]),
                Mix7Reverse = intToReverse(input[14]),
                Mix7Channel = intToChannel(input[14]),

                Mix8 = intToRollPanTilt(input[15]),
                Mix8Reverse = intToReverse(input[15]),
                Mix8Channel = intToChannel(input[15]),
            };


            // The order matters. Subscribers get the stabilization values first, then
            // Available(true), and only then does RSSI polling begin. The IsEnabled check keeps a
            // repeated GEST reply, for example after a reset, from restarting a timer that is
            // already running.
            OnStabilization(args);
            OnAvailable(true);
            if (!TimerForRSSI.IsEnabled)
            {
                TimerForRSSI.Start();
            }

        }

        /// <summary>
        /// Takes bits 3–5 and adds one. For example, 30 gives (30 &gt;&gt; 3) &amp; 7 = 3, so "Pin
        /// 4". Three bits limit the result to "Pin 1" through "Pin 8", the names MixxToChar maps
        /// back.
        /// </summary>
        private string intToChannel(int numb)
        {
            numb >>=3;
            numb &= 0x07;
            return ("Pin " + (numb+1));
        }

        /// <summary>
        /// Bit 2 alone; for example, 30 gives (30 &gt;&gt; 2) &amp; 1 = 1, so true.
        /// </summary>
        private bool intToReverse(int numb)
        {
            numb >>=2;
            numb &= 0x01;
            if (numb==0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Bits 0–1 map 0 to Disable, 1 to Tilt, 2 to Roll and 3 to Pan. MixxToChar uses the same
        /// codes when saving, so 30 &amp; 3 = 2 reads back as "Roll".
        /// </summary>
        private string intToRollPanTilt(int numb)
        {
            numb &= 0x03;
            if (numb == 0)
            {
                return "Disable";
            }
            else if (numb == 2)
            {
                return "Roll";
            }
            else if (numb == 3)
            {
                return "Pan";
            }
            return "Tilt";
        }

        /// <summary>
        /// Each LOGG frame carries four 32-byte entries, with entry i's fields starting from index
        /// 5 + 32i. Every entry becomes either one CSV row or, for a marker, the switch to a new
        /// numbered file. The state fields carry over between frames, so a split or the date
        /// detection can span frames.
        /// </summary>
        void handleLog(int[] input)
        {
            //Create new file for input
            if (logLineCount == 0)
            {
                // WriteAllLines replaces any existing file, so a new download starts the file over
                // with just the header line.
                File.WriteAllLines(filename, headerString, Encoding.UTF8);
            }
            
            // Opened in append mode after the header is written, so rows follow the header rather
            // than replacing it.
            StreamWriter sw = new StreamWriter(filename, true, Encoding.UTF8);
            try
            {
                for (int i = 0; i < 4; i++) //4 entries per UART transfer
                {
                    logLineCount++;

                    // An entry whose bytes 6 and 7 are both 255 ends the current file, but only
                    // after at least one ordinary row. The marker entry itself is not written.
                    if (input[6 + (i * 32)] == 255 & input[7 + (i * 32)] == 255 & startedOnNewLogfile == true) //New logfile detected
                    {
                        fileNumber++;
                        startedOnNewLogfile = false;
                        string baseName;
                        // Drops the last four characters, expected to be ".csv", and appends the
                        // file number. For example, "log.csv" becomes "log1.csv", then "log2.csv".
                        baseName = filenameOriginal.Remove(filenameOriginal.Length - 4);
                        filename = baseName + Convert.ToString(fileNumber) + ".csv";
                        // The new file gets its own header and replaces any file of that name. The
                        // writer must then be reopened on it; otherwise the rest of the frame
                        // would go on appending to the previous file.
                        File.WriteAllLines(filename, headerString, Encoding.UTF8);
                        // The rest of this frame goes to the new file.
                        sw.Dispose();
                        sw = new StreamWriter(filename, true, Encoding.UTF8);

                    // Everything the new file's rows depend on is reset. Date detection waits
                    // another 25 rows, and the Date Stamp and Time Stamp columns read 0 until a
                    // valid time is found.
                    newLogLineCount = 0;
                    dateTimeDetected = 0;
                    timeStamp = 0;
                    dateStamp = 0;
                    dateStampdetNum = 0;
                    loggingSeconds = 0;
                    loggingMinutes = 0;
                    loggingHours = 0;
                    }
                    else
                    {
                        startedOnNewLogfile = true;
                        newLogLineCount++;

                        csvLine = "";


                        // Cleared on every ordinary row, so it never gets past 1.
                        dateStampdetNum = 0;

                        // Detection runs on every row after the 25th, not just once. Each valid
                        // stored time therefore re-seeds the clock, and the 0.2 s steps only fill
                        // the gaps between such rows.
                        if (newLogLineCount > 25) //try to find date and time
                        {
                            dateStampdetNum++;
                            int numberCheck = Convert.ToInt32(input[19 + (i * 32)]);
                            // Nonzero exactly when the bit of value 4 in byte 19 is set. For
                            // example, 6 gives 6 − 2 = 4 and the time is read, while 3 gives 3 − 3
                            // = 0 and it is not.
                            int numberCheckResult = numberCheck % 8 - numberCheck % 4;
                            if (numberCheckResult > 0)
                            {
                                // The time and the date are each four big-endian bytes, at 15–18
                                // and 11–14. These are the same bytes that are also written out as
                                // channel columns.
                                timeStamp = Convert.ToInt32(input[15 + (i * 32)]) * 256 * 256 * 256 + Convert.ToInt32(input[16 + (i * 32)]) * 256 * 256 + Convert.ToInt32(input[17 + (i * 32)]) * 256 + Convert.ToInt32(input[18 + (i * 32)]);
                                dateStamp = Convert.ToInt32(input[11 + (i * 32)]) * 256 * 256 * 256 + Convert.ToInt32(input[12 + (i * 32)]) * 256 * 256 + Convert.ToInt32(input[13 + (i * 32)]) * 256 + Convert.ToInt32(input[14 + (i * 32)]);
                                // A time over 250000 or a date over 330000 is discarded: both go
                                // back to 0 and dateTimeDetected stays as it was. An earlier valid
                                // time keeps the clock running.
                                if (timeStamp > 250000 || dateStamp > 330000) //last condition to check that the date only have 6 digits
                                {
                                    timeStamp = 0;
                                    dateStamp = 0;
                                }
                                else 
                                {
                                    // Splits a value packed as HHMMSS. For example, 123456 gives
                                    // 56 seconds, (3456) / 100 = 34 minutes and 12 / 1 = 12 hours.
                                    loggingSeconds = timeStamp % 100;
                                    loggingMinutes = (int)(timeStamp % 10000) / 100;
                                    loggingHours = (int)(timeStamp % 1000000) / 10000;
                                    dateTimeDetected = 1;
                                }

                            }
                        }

                        double minVoltage;
                        // Scales the raw byte; for example, 128 × 0.03912037037 ≈ 5.007, written
                        // as "5.0".
                        minVoltage = Convert.ToDouble(input[5 + (i * 32)]) * 0.03912037037;

                        csvLine = csvLine + minVoltage.ToString("0.0", nfi) + ",";
                        // j from 2 to 15 writes bytes 6 to 19 of the entry unchanged. These 14
                        // values fill the RSSI, CH1–CH12 and Internal debug columns.
                        for (int j = 2; j < 16; j++)
                        {
                            csvLine = csvLine + input[4 + j + (i * 32)];
                            csvLine = csvLine + ",";
                        }

                        //LAT
                        int lat;
                        // Latitude and longitude are four big-endian bytes each. The part above
                        // the last four decimal digits is regrouped below, and the last four
                        // digits become the fraction.
                        lat = input[20 + (i * 32)] * 256 * 256 * 256 + input[21 + (i * 32)] * 256 * 256 + input[22 + (i * 32)] * 256 + input[23 + (i * 32)];
                        int lattemp_gr;
                        int lattemp_min;
                        lattemp_gr = lat / 10000;
                        lattemp_min = Math.Abs(lat % 10000);

                        //LON
                        int lon;
                        lon = input[24 + (i * 32)] * 256 * 256 * 256 + input[25 + (i * 32)] * 256 * 256 + input[26 + (i * 32)] * 256 + input[27 + (i * 32)];
                        int lontemp_gr;
                        int lontemp_min;
                        lontemp_gr = lon / 10000;
                        lontemp_min = Math.Abs(lon % 10000);

                        int newlat;
                        int newlon;
                        // Splits the upper part by 600 and 60 into three digit groups. For
                        // example, 3725 gives 6 × 1000 + 2 × 100 + 5 = 6205, so 6205 followed by
                        // "." and the four-digit fraction.
                        newlat = (lattemp_gr / 600) * 1000 + (lattemp_gr % 600 / 60) * 100 + (lattemp_gr % 600) % 60;
                        newlon = (lontemp_gr / 600) * 1000 + (lontemp_gr % 600 / 60) * 100 + (lontemp_gr % 600) % 60;

                        csvLine = csvLine + Convert.ToString(newlat) + "." + lattemp_min.ToString("0000");
                        csvLine = csvLine + ",";
                        csvLine = csvLine + Convert.ToString(newlon) + "." + lontemp_min.ToString("0000");
                        csvLine = csvLine + ",";

                        double altitude;
                        int altitudeUnsigned;
                        // Altitude, speed and heading are each two big-endian bytes in tenths. For
                        // example, 1, 44 gives 300, written as "30.0".
                        altitudeUnsigned = input[28 + (i * 32)] * 256 + input[29 + (i * 32)];
                        altitude = (double)altitudeUnsigned / 10;

                        double speed;
                        int speedUnsigned;
                        speedUnsigned = input[30 + (i * 32)] * 256 + input[31 + (i * 32)];
                        speed = (double)speedUnsigned / 10;

                        int nrOfSattelites;
                        nrOfSattelites = input[32 + (i * 32)];

                        int fixQuality;
                        fixQuality = input[33 + (i * 32)];

                        double heading;
                        int headingUnsigned;
                        headingUnsigned = input[34 + (i * 32)] * 256 + input[35 + (i * 32)];
                        heading = (double)headingUnsigned / 10;
                        csvLine = csvLine + altitude.ToString("0.0", nfi) + ",";
                        csvLine = csvLine + speed.ToString("0.0", nfi) + ",";
                        csvLine = csvLine + Convert.ToString(nrOfSattelites) + ",";
                        csvLine = csvLine + Convert.ToString(fixQuality) + ",";
                        csvLine = csvLine + heading.ToString("0.0", nfi) + ",";

                        // Each row advances the clock by 0.2 s, including the row that just seeded
                        // it. For example, a stored 123459.8 becomes 60.0 seconds, so the seconds
                        // reset to 0 and the minutes move to 35.
                        if (dateTimeDetected == 1)//Add timestamp
                        {
                            loggingSeconds+=0.2;
                            if (loggingSeconds >= 60)
                            {
                                loggingSeconds = 0;
                                loggingMinutes++;

                                if (loggingMinutes >= 60)
                                {
                                    loggingMinutes = 0;
                                    loggingHours++;
                                    if (loggingHours >= 24)
                                    {
                                        loggingHours = 0;
                                    }
                                }
                            }
                        }

                        // The date is written as the raw number, 0 until a valid one is found.
                        csvLine = csvLine + Convert.ToString(dateStamp) + ",";
                        // Hours and minutes get two digits and seconds "00.0". For example, 12 h,
                        // 34 min and 56.2 s are written as "123456.2".
                        csvLine = csvLine + loggingHours.ToString("00") + loggingMinutes.ToString("00") + loggingSeconds.ToString("00.0", nfi) + ",";

                        sw.WriteLine(csvLine);
                    }

                }

                // Asking for the next frame only after all four entries are handled keeps the
                // download going one LOGG frame at a time. The request goes through the dispatcher
                // because this runs on the serial port's thread.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData("$NEXL"); }));
            }
            finally
            {
                // Disposes whichever writer is current: either the one opened at the top or the
                // one reopened for a new file.
                sw.Dispose();
            }
            
        }

        /// <summary>
        /// Both values are two decimal pairs, high byte times 100 plus low byte. For example, 12,
        /// 34 gives 1234.
        /// </summary>
        void handleRadioStatus(int[] input)
        {
            RadioStatusEventArg args = new RadioStatusEventArg();
            args.avgRadioModemBytes = Convert.ToInt32(input[4]) * 100 + Convert.ToInt32(input[5]);
            args.byteCapability = Convert.ToInt32(input[6]) * 100 + Convert.ToInt32(input[7]);
            OnRadioStatus(args);
        }

        void handleLogSize(int[] input)
        {
            // A 24-bit big-endian value minus 65280. For example, bytes 0, 255, 0 give 65280 and a
            // size of 0, and 1, 0, 0 gives 65536 − 65280 = 256.
            int size = Convert.ToInt32(input[4]) * 256 * 256 + Convert.ToInt32(input[5]) * 256 + Convert.ToInt32(input[6]);
            size = size - 65280;
            LogInformation info = new LogInformation();
            info.size = size;
            OnLogInfo(info);
       }

        void handleGps(int[] message)
        {
            // Altitude is 24-bit big-endian, speed and heading are 16-bit, all in tenths. For
            // example, 1234 becomes "123.4".
            double altitude = message[4] * 256 * 256 + message[5] * 256 + message[6];
            int satellites = message[7];
            int fixQuality = message[8];
            int speed = message[9] * 256 + message[10];
            int heading = message[11] * 256 + message[12];
            // Longitude comes first in the frame, at 13–16, and latitude after it, at 17–20. Both
            // are regrouped with the same 600/60 split that handleLog uses.
            int latTemp = message[17] * 256 * 256 * 256 + message[18] * 256 * 256 + message[19] * 256 + message[20];
            int lonTemp = message[13] * 256 * 256 * 256 + message[14] * 256 * 256 + message[15] * 256 + message[16];


            int lon_min = Math.Abs(lonTemp % 10000);
            int lat_min = Math.Abs(latTemp % 10000);
            int lonTempDeg = lonTemp / 10000;
            int latTempDeg = latTemp / 10000;
            int lon = lonTempDeg / 600 * 1000 + (lonTempDeg % 600 / 60) * 100 + (lonTempDeg % 600) % 60 ;
            int lat = latTempDeg / 600 * 1000 + (latTempDeg % 600 / 60) * 100 + (latTempDeg % 600) % 60;

            int battery = 0;
            int amp = 0;
            int temperature = 0;
            int roll = 0;
            int pitch = 0;
            int yaw = 0;

            // The sensor block at 21–32 is read only when the frame holds at least 33 values. With
            // the 21-value length from replyLength these fields stay 0.
            if (message.Length >= 33)
            {
                battery = message[21] * 256 + message[22];
                amp = message[23] * 256 + message[24];
                temperature = message[25] * 256 + message[26];
                // Each angle has 2700 subtracted and is then shown in tenths. For example, a raw
                // 3150 becomes 450, shown as "45".
                roll = message[27] * 256 + message[28] - 1800 - 900;
                pitch = message[29] * 256 + message[30] - 1800 - 900;
                yaw = message[31] * 256 + message[32] - 1800 - 900;
            }

            GpsData gpsData = new GpsData
            {
                speed = (speed / 10.0).ToString("0.0"),
                alt = Convert.ToString(altitude / 10),
                fix = Convert.ToString(fixQuality),
                lat = Convert.ToString(lat) + "." + lat_min.ToString("0000"),
                lon = Convert.ToString(lon) + "." + lon_min.ToString("0000"),
                sats = Convert.ToString(satellites),
                head = Convert.ToString(heading / 10.0),
                voltage = Convert.ToString(battery / 10.0),
                current = Convert.ToString(amp / 10.0),
                temp = Convert.ToString(temperature / 100.0),
                roll = Convert.ToString(roll / 10.0),
                pitch = Convert.ToString(pitch / 10.0),
                yaw = Convert.ToString(yaw / 10.0)
            };

            OnGpsData(gpsData);
            
        }

        /// <summary>
        /// Byte 4 is passed unchanged and byte 17 is the signal strength. Bytes 5–16 each become
        /// one channel indicator, scaled by 0.415 and truncated: 200 gives 83 and 255 gives 105.
        /// </summary>
        void handleRSSI(int[] message)
        {
            RSSIEventArg rssi = new RSSIEventArg();
            rssi.voltage = message[4];
            rssi.signalStrength = message[17];
            rssi.pwmIndiCh1 = (int)(Convert.ToInt32(message[5]) * 0.415);
            rssi.pwmIndiCh2 = (int)(Convert.ToInt32(message[6]) * 0.415);
            rssi.pwmIndiCh3 = (int)(Convert.ToInt32(message[7]) * 0.415);
            rssi.pwmIndiCh4 = (int)(Convert.ToInt32(message[8]) * 0.415);
            rssi.pwmIndiCh5 = (int)(Convert.ToInt32(message[9]) * 0.415);
            rssi.pwmIndiCh6 = (int)(Convert.ToInt32(message[10]) * 0.415);
            rssi.pwmIndiCh7 = (int)(Convert.ToInt32(message[11]) * 0.415);
            rssi.pwmIndiCh8 = (int)(Convert.ToInt32(message[12]) * 0.415);
            rssi.pwmIndiCh9 = (int)(Convert.ToInt32(message[13]) * 0.415);
            rssi.pwmIndiCh10 = (int)(Convert.ToInt32(message[14]) * 0.415);
            rssi.pwmIndiCh11 = (int)(Convert.ToInt32(message[15]) * 0.415);
            rssi.pwmIndiCh12 = (int)(Convert.ToInt32(message[16]) * 0.415);
            OnRSSI(rssi);
        }

        /// <summary>
        /// Holds 100 bins in five blocks of 20. The same array instance is passed with every event,
        /// so a subscriber that keeps it sees later frames overwrite it.
        /// </summary>
        int[] spectrumAnalyserData = new int[100];
        void handleSpectrumAnalyser(int[] message)
        {
            int startFrequency = message[4];
            for (int i = 0; i < 20; i++)
            {
                // Byte 4 selects the block, 0 to 4, so block 2 fills indices 40–59.
                spectrumAnalyserData[i + startFrequency * 20] = Convert.ToUInt16(message[5 + i]);
            }
            // The event fires only after block 4, the last one, so subscribers get a full sweep. A
            // sweep whose earlier blocks were lost still carries older values in those slots.
            if (startFrequency == 4)
            {
                OnSpectrumAnalyzerData(spectrumAnalyserData);
            }
        }

        /// <summary>
        /// Reads CONF fields in byte order and raises one event per group. A firmware version that
        /// matches neither compatible value stops everything: the device is rebooted for an update
        /// and no other field is reported. It ends by sending $GEST, the next step of the startup
        /// chain.
        /// </summary>
        void loadConfiguration(int[] input)
        {
            // Little-endian in tenths: byte 38 is low and byte 39 high. For example, 25, 0 gives
            // 2.5.
            double version = Convert.ToInt32(input[38]) + Convert.ToInt32(input[39]) * 256;
            version /= 10;

            if (version != GlobalVariables.CompatibleRXVersionStable && version != GlobalVariables.CompatibleRXVersionBeta)
            {
                var connector = SimpleIoc.Default.GetInstance<USBConnector>();
                connector.rebootForFirmwareUpdate(serialPort.getPortName());
                return;
            }

            OnFirmwareVersion(version);
            // Big-endian from bytes 4–5. Id 321 still gets reported, but first a message box is
            // queued on the dispatcher, because this runs on the serial port's thread.
            int id = Convert.ToInt32(input[4] * 256 + input[5]);
            if (id == 321)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { new Other.MessageBox("Default Id Used").ShowDialog(); }));
            }
            OnId(id);

            PhysicalOutput p = new PhysicalOutput();
            // Bytes 6–17 map the 12 outputs through getPwmString. For example, 0 gives "Channel 1"
            // and 57 gives "PPM".
            p.output1ComboBox = getPwmString(input[6]);
            p.output2ComboBox = getPwmString(input[7]);
            p.output3ComboBox = getPwmString(input[8]);
            p.output4ComboBox = getPwmString(input[9]);
            p.output5ComboBox = getPwmString(input[10]);
            p.output6ComboBox = getPwmString(input[11]);
            p.output7ComboBox = getPwmString(input[12]);
            p.output8ComboBox = getPwmString(input[13]);
            p.output9ComboBox = getPwmString(input[14]);
            p.output10ComboBox = getPwmString(input[15]);
            p.output11ComboBox = getPwmString(input[16]);
            p.output12ComboBox = getPwmString(input[17]);
            OnPhysicalOutput(p);

            // Only 0, 1 and 2 are known. Any other value raises no FailSafe event and only shows a
            // message box.
            int failsafe = input[18];
            if (failsafe == 0)
            {
                OnFailsafe("Normal");
            }
            else if (failsafe == 1)
            {
                OnFailsafe("No output");
            }
            else if (failsafe == 2)
            {
                OnFailsafe("Keep position");
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { new Other.MessageBox("Failsafe is of wrong value! Somethings wrong").ShowDialog(); }));
            }

            BeaconEventArg beacon = new BeaconEventArg();
            if (input[19] == 1)
            {
                beacon.enabled = true;
            }
            else
            {
                beacon.enabled = false;
            }
            // The timeout is big-endian. The frequency is in hundredths above 410: bytes 8, 252
            // give 2300, so 433.0.
            beacon.timeoutValue = Convert.ToInt32(input[20] * 256 + input[21]);
            beacon.freq = ((input[22] * 256 + input[23]) / 100.0) + 410;


            PpmOutput ppm = new PpmOutput();
            // Byte 24 is passed unchanged; bytes 25–36 are the 12 PPM channels.
            ppm.ppmComboBox = input[24];
            ppm.ppmCh1ComboBox = getPwmString(input[25]);
            ppm.ppmCh2ComboBox = getPwmString(input[26]);
            ppm.ppmCh3ComboBox = getPwmString(input[27]);
            ppm.ppmCh4ComboBox = getPwmString(input[28]);
            ppm.ppmCh5ComboBox = getPwmString(input[29]);
            ppm.ppmCh6ComboBox = getPwmString(input[30]);
            ppm.ppmCh7ComboBox = getPwmString(input[31]);
            ppm.ppmCh8ComboBox = getPwmString(input[32]);
            ppm.ppmCh9ComboBox = getPwmString(input[33]);
            ppm.ppmCh10ComboBox = getPwmString(input[34]);
            ppm.ppmCh11ComboBox = getPwmString(input[35]);
            ppm.ppmCh12ComboBox = getPwmString(input[36]);
            OnPpmOutput(ppm);

            // Byte 37 is only range-checked against 1 to 4 and raises no event.
            int rfProt =input[37];
            if (rfProt != 1 & rfProt != 2 &rfProt != 3 &rfProt != 4)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { new Other.MessageBox("Something wrong in rfProtocol. Value out of bounds").ShowDialog(); }));
            }

            // The beacon event is held back until its mode is read from byte 40. An unknown mode
            // leaves beacon.mode unset but still raises the event.
            int beaconMode = input[40];
            if (beaconMode == 0) { beacon.mode = "Unmodulated"; }
            else if (beaconMode == 1) { beacon.mode = "Modulated"; }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { new Other.MessageBox("Wrong value for beacon mode").ShowDialog(); }));
            }

            OnBeacon(beacon);

            // A 24-bit big-endian value; byte 41 is not read.
            int baudRate = (input[42] * 256 * 256 + input[43] * 256 + input[44]);
            OnBaudRate(baudRate);

            int rfSelBand = input[45];
            // 1 is Normal, 0 Wideband and 2 Ultra wideband. createMIXXMessage sends these same
            // codes back.
            if (rfSelBand == 1) { OnRfSelBand("Normal"); }
            else if (rfSelBand == 0) { OnRfSelBand("Wideband"); }
            else if (rfSelBand == 2) { OnRfSelBand("Ultra wideband"); }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { new Other.MessageBox("Something wrong in RfSelBand").ShowDialog(); }));
            }


            // Stored in tens: for example, 5760 becomes 57600.
            int ReciverBaudRate = input[46] * 256 + input[47];
            ReciverBaudRate = ReciverBaudRate * 10;
            OnReciverBaud(ReciverBaudRate);

            ExpMixCon ExpMixConValues = new ExpMixCon();
            ExpMixConValues.ExpMixConPin1 = getPwmString(input[48]);
            ExpMixConValues.ExpMixConPin2 = getPwmString(input[49]);
            OnExpMixCon(ExpMixConValues);

            // Byte 50 is reported unchanged.
            OnVoltCal(input[50]);

            // Any nonzero value counts as enabled.
            int mavLinkDecoding = input[51];
            if (mavLinkDecoding == 0) { OnMavLinkDecoding(false); }
            else { OnMavLinkDecoding(true); }

            // In thousandths: for example, 5 becomes 0.005.
            double minorFirmwareVersion = Convert.ToInt32(input[52]);
            minorFirmwareVersion = minorFirmwareVersion / 1000;
            OnMinorFirmwareVersion(minorFirmwareVersion);

            Uexp3 UEXP3Values = new Uexp3();
            UEXP3Values.Uexp3Pin1 = getPwmString(input[53]);
            UEXP3Values.Uexp3Pin2 = getPwmString(input[54]);
            UEXP3Values.Uexp3Pin3 = getPwmString(input[55]);
            UEXP3Values.Uexp3Pin4 = getPwmString(input[56]);
            OnUexp3(UEXP3Values);

            PowerRx powerOutput = new PowerRx();
            // Two decimal pairs, so 26, 15 gives 2615 and "25 mW". createMIXXMessage splits the
            // value the same way with /100 and %100.
            powerOutput.MAX = PowerStringFromAdcValue(input[57] * 100 + input[58]);
            OnPower(powerOutput);

            // Asks for the stabilization settings. Their GEST reply is what sets
            // ConfigurationLoaded and makes the device available.
            serialPort.SendData("$GEST");
           



        }

        /// <summary>
        /// Known levels match exactly, with "Auto" at 5000 tested before the range check. Any other
        /// value from 0 to 4049 is shown as its number, and anything else as "unknown response".
        /// GetAdcValueFromPowerString maps the same table back.
        /// </summary>
        private string PowerStringFromAdcValue(int AdcValue)
        {
            if (AdcValue == 5000)
            {
                return "Auto";
            }
            else if (AdcValue == 2615)
            {
                return "25 mW";
            }
            else if (AdcValue == 2671)
            {
                return "50 mW";
            }
            else if (AdcValue == 2750)
            {
                return "100 mW";
            }
            else if (AdcValue == 2850)
            {
                return "200 mW";
            }
            else if (AdcValue == 2933)
            {
                return "300 mW";
            }
            else if (AdcValue == 3010)
            {
                return "400 mW";
            }
            else if (AdcValue == 3090)
            {
                return "500 mW";
            }
            else if (AdcValue == 3170)
            {
                return "600 mW";
            }
            else if (AdcValue == 3255)
            {
                return "700 mW";
            }
            else if (AdcValue == 3400)
            {
                return "800 mW";
            }
            else if (AdcValue == 4000)
            {
                return "Max";
            }
            else if (AdcValue>-1 && AdcValue<4050)
            {
                // For example, 2700 matches no table entry and is shown as "2700", which
                // GetAdcValueFromPowerString parses back to 2700.
                return Convert.ToString(AdcValue);
            }
            else
            {
                return "unknown response";
            }
        }

        /// <summary>
        /// Values below 50 are channels, shown one-based, so 4 gives "Channel 5". 55 to 70 are
        /// named functions. Anything else, 50–54 or above 70, stays "nothing", which
        /// pwmStringToChar turns back into 0.
        /// </summary>
        private string getPwmString(int ReceivedData)
        {
            string PwmString = "nothing";

            if (ReceivedData < 50)
            {
                PwmString = "Channel " + Convert.ToString(ReceivedData + 1);
            }
            else
            {
                switch (ReceivedData)
                {
                    case 59:
                        PwmString = "GPS RX";
                        break;
                    case 57:
                        PwmString = "PPM";
                        break;
                    case 55:
                        PwmString = "Analog RSSI";
                        break;
                    case 58:
                        PwmString = "S-BUS";
                        break;
                    case 56:
                        PwmString = "Digital RSSI";
                        break;
                    case 60:
                        PwmString = "Spectrum";
                        break;
                    case 61:
                        PwmString = "Voltage sensor";
                        break;
                    case 62:
                        PwmString = "Serial in";
                        break;
                    case 63:
                        PwmString = "Serial out";
                        break;
                    case 64:
                        PwmString = "S-BUS inv";
                        break;
                    case 65:
                        PwmString = "Vector Open Telm";
                        break;
                    case 66:
                        PwmString = "Not connected";
                        break;
                    case 67:
                        PwmString = "DalteNo OSD";
                        break;
                    case 68:
                        PwmString = "MavLink decode";
                        break;
                    case 69:
                        PwmString = "RTS";
                        break;
                    case 70:
                        PwmString = "CTS";
                        break;
                }
            }
            return PwmString;
        }
        #endregion exterior calls

        #region Interface Public Features
        /// <summary>
        /// Send try to start spectrum analyser data stream.
        /// </summary>
        public void startSpectrumAnalyzer()
        {
            // The receiver then streams SPEE frames, each carrying one 20-bin block, and
            // handleSpectrumAnalyser collects them.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData("$SPEC"); }));
        }

        /// <summary>
        /// Send request to stop spectrum analyser data stream.
        /// </summary>
        public void stopSpectrumAnalyzer()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData("$SPDI"); }));
        }

        /// <summary>
        /// Send try to start GPS data stream.
        /// </summary>
        public void startGpsDataStream()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData("$GPSD1"); }));
        }

        /// <summary>
        /// Sends the id command twice and then $REBO. Dispatcher calls queued at the same priority
        /// run in the order queued, so the reboot always follows both copies.
        /// </summary>
        public void  setHardwareId(Char value)
        {
            String messageToSend = "$SEID" + value;
            // Also echoes the command to the console.
            System.Console.WriteLine(messageToSend);
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData(messageToSend); }));
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData(messageToSend); }));
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData("$REBO"); }));

        }

        /// <summary>
        /// Send request to stop GPS data stream.
        /// </summary>
        public void stopGpsDataStream()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData("$GPSD0"); }));
        }

        /// <summary>
        /// Save settings to RX/Flight controller
        /// </summary>
        public void saveSettings()
        {
            // Only WrongInputException is caught, from createMIXXMessage or channelsOutBuilder. It
            // is thrown before anything is queued for sending, so a rejected form sends nothing.
            try
            {
                createMIXXMessage();
            }
            catch (WrongInputException)
            {
                new Other.MessageBox("Somethign wrong in data").ShowDialog();
            }
        }

        /// <summary>
        /// Save stabilization settings to RX/Flight controller
        /// </summary>
        public void saveStabilization()
        {
            // Builds "$SAST" followed by 12 single-character values. The first four are the
            // slider, gain, bleed and packed channel byte, then one mix byte for each of the eight
            // mixes.
            String messageToSend = "$SAST";
            // Each view model is fetched from the container under the port name, so every
            // connected receiver reads its own instance.
            var stabilization = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Stabilization>(serialPort.getPortName());
            messageToSend += Convert.ToChar(stabilization.StabilizationSliderValue);
            messageToSend += Convert.ToChar(stabilization.GainValue);
            messageToSend += Convert.ToChar(stabilization.BleedValue);
            // Packs the channel into the low nibble and the control flag into the high one. For
            // example, channel 3 with control 1 gives 2 + 16 = 18, which handleStabilization reads
            // back.
            messageToSend += Convert.ToChar(stabilization.ChannelValue-1 + stabilization.ChannelControlSliderValue * 16);

            // Each mix becomes one byte from MixxToChar, laid out the way the intTo... readers
            // decode it.
            messageToSend += Convert.ToChar(MixxToChar(stabilization.XYZ1ComboBoxValue, stabilization.Reverse1, stabilization.Channel1ComboBoxValue));
            messageToSend += Convert.ToChar(MixxToChar(stabilization.XYZ2ComboBoxValue, stabilization.Reverse2, stabilization.Channel2ComboBoxValue));
            messageToSend += Convert.ToChar(MixxToChar(stabilization.XYZ3ComboBoxValue, stabilization.Reverse3, stabilization.Channel3ComboBoxValue));
            messageToSend += Convert.ToChar(MixxToChar(stabilization.XYZ4ComboBoxValue, stabilization.Reverse4, stabilization.Channel4ComboBoxValue));
            messageToSend += Convert.ToChar(MixxToChar(stabilization.XYZ5ComboBoxValue, stabilization.Reverse5, stabilization.Channel5ComboBoxValue));
            messageToSend += Convert.ToChar(MixxToChar(stabilization.XYZ6ComboBoxValue, stabilization.Reverse6, stabilization.Channel6ComboBoxValue));
            messageToSend += Convert.ToChar(MixxToChar(stabilization.XYZ7ComboBoxValue, stabilization.Reverse7, stabilization.Channel7ComboBoxValue));
            messageToSend += Convert.ToChar(MixxToChar(stabilization.XYZ8ComboBoxValue, stabilization.Reverse8, stabilization.Channel8ComboBoxValue));

            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData(messageToSend); }));
        }

        /// <summary>
        /// The inverse of intToRollPanTilt, intToReverse and intToChannel. Any text it does not
        /// recognise falls to 0, so an unknown axis is Disable and an unknown pin is "Pin 1".
        /// </summary>
        private int MixxToChar(string XYZValue, bool reverseValue, string ChannelValue)
        {
            int axis =0;
            if (XYZValue == "Roll")
            {
                axis = 2;
            }
            else if (XYZValue == "Pan")
            {
                axis = 3;
            }
            else if (XYZValue == "Tilt")
            {
                axis = 1;
            }
            else
            {
                axis =0;
            }

            int reverse =0;
            if (reverseValue)
            {
                reverse=1;
            }

            int channel;
            if (ChannelValue == "Pin 2")
            {
                channel = 1;
            }
            else if (ChannelValue == "Pin 3")
            {
                channel = 2;
            }
            else if (ChannelValue == "Pin 4")
            {
                channel = 3;
            }
            else if (ChannelValue == "Pin 5")
            {
                channel = 4;
            }
            else if (ChannelValue == "Pin 6")
            {
                channel = 5;
            }
            else if (ChannelValue == "Pin 7")
            {
                channel = 6;
            }
            else if (ChannelValue == "Pin 8") 
            {
                channel =7;
            }
            else
            {
                channel =0;
            }

            // For example, Roll, reversed, on "Pin 4" gives 2 + 4 + (3 << 3) = 30.
            return axis + (reverse<<2) +(channel<<3);
        }

        /// <summary>
        /// Save serial details to RX
        /// </summary>
        public void saveGPSB()
        {
            try
            {
                _saveGPSB();
            }
            catch (WrongInputException)
            {
                new Other.MessageBox("Somethign wrong in data").ShowDialog();
            }
        }

        /// <summary>
        /// Gets length of recorded log on NXT.
        /// </summary>
        public void getLogSize()
        {
            // The LOGZ reply is handled by handleLogSize.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData("$LOGZ"); }));
        }

        /// <summary>
        /// Tell NXT to start reset.
        /// </summary>
        public void resetHardware()
        {
            // The REST reply makes SerialPortDataReceived send $GetC, which reloads the
            // configuration.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData("$REST"); }));
        }

        /// <summary>
        /// Tell NXT to disable log
        /// </summary>
        public void disableLog()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData("$LODI"); }));
        }

        /// <summary>
        /// Tell NXT to enable log
        /// </summary>
        public void enableLog()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData("$LOEN"); }));
        }
        /// <summary>
        /// Tell NXT to delete log
        /// </summary>
        public void deleteLog()
        {
            // The device stays unavailable until the DEFL reply, whose OnLogDeleted raises
            // Available(true) again.
            OnAvailable(false);
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData("$FLDE"); }));
        }

        /// <summary>
        /// Save serial settings to RX
        /// </summary>
        private void _saveGPSB()
        {
            // Sends the baud rate as three single-character values, after rejecting a form whose
            // errors flag is set.
            String messageToSend = "$GPSB";
            DalteNo.ViewModel.Gps gpsData = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Gps>(serialPort.getPortName());
            if (gpsData.errors) throw new WrongInputException();
            int baud = Convert.ToInt32(gpsData.GpsBaudComboBoxValue);
            // Thousands, hundreds and tens, with the units digit dropped. For example, 57600 gives
            // 57, 6, 0 and 115200 gives 115, 2, 0.
            int baudThousands = baud / 1000;
            int baudHundreds = (baud % 1000) / 100;
            int baudTens = (baud % 1000) % 100 / 10;
            messageToSend += Convert.ToChar(baudThousands);
            messageToSend += Convert.ToChar(baudHundreds);
            messageToSend += Convert.ToChar(baudTens);

            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData(messageToSend); }));
        }

        /// <summary>
        /// Set the radio modules baud rate
        /// </summary>
        /// <param name="rate"></param>
        public void setReciverBaud(int rate)
        {
            // Uses the same three-digit-group split as _saveGPSB. For example, 38400 gives 38, 4,
            // 0.
            String messageToSend = "$TPSB";
            int baudThousands = (rate / 1000);
            int baudHundreds = (rate % 1000) / 100;
            int baudTens = (rate % 1000) % 100 / 10;
            messageToSend += Convert.ToChar(baudThousands);
            messageToSend += Convert.ToChar(baudHundreds);
            messageToSend += Convert.ToChar(baudTens);
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData(messageToSend); }));
        }

        /// <summary>
        /// Request radio status
        /// </summary>
        public void getRadioStatus()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData("$RMGR"); }));
        }


        /// <summary>
        /// Builds the whole "$MIXX" settings message in a fixed order, each value as one or two
        /// characters. A change to the order or width of any field shifts every field after it.
        /// Nothing is sent if an exception is thrown before the last line.
        /// </summary>
        void createMIXXMessage()
        {
            String messageToSend = "$MIXX";
            /******
             * Set general index value
             ******/

            var general = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.General>(serialPort.getPortName());
            // For example, 321 is sent as 3 and 21, the quotient and remainder by 100.
            String produktID = general.IdTextBoxValue;
            // IdTextBoxValue must parse as an int; other text is the WrongInputException that
            // saveSettings catches.
            int produktIDInt;
            if (!int.TryParse(produktID, out produktIDInt)) throw new WrongInputException("Id is not a number");
            messageToSend += (char)(produktIDInt / 100);
            messageToSend += (char)(produktIDInt % 100);
            /***
            * Set up all 12 outputs
            ***/
            messageToSend = channelsOutBuilder(messageToSend);
            // channelsOutBuilder, called just before, has already appended the 12 outputs, and it
            // throws when the outputs form reports errors.
            var ReceiverOutputs = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.ReceiverOutputs>(serialPort.getPortName());

            String failsafe = ReceiverOutputs.FailsafeComboBoxValue;
            // An unrecognised failsafe text shows a message box and appends no byte for this
            // field, so the rest of the message follows directly.
            if (failsafe == "Normal") { messageToSend += Convert.ToChar(0); }
            else if (failsafe == "No output") { messageToSend += Convert.ToChar(1); }
            else if (failsafe == "Keep position") { messageToSend += Convert.ToChar(2); }
            else { new Other.MessageBox("Failsafe is not in correct format. Data send to NXT is now corupted!").ShowDialog(); }

            var beacon = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Beacon>(serialPort.getPortName());
            if (beacon.BeaconSliderValue)
            {
                messageToSend += Convert.ToChar(1);
            }
            else
            {
                messageToSend += Convert.ToChar(0);
            }
            // The timeout is split by 100, so 250 is sent as 2 and 50.
            messageToSend += (char)(beacon.BeaconTimeoutValue / 100);
            messageToSend += (char)(beacon.BeaconTimeoutValue % 100);
            int BeaconFreqValue;
            try
            {
                // Stored in hundredths above 410. Convert.ToInt16 rounds to the nearest whole
                // number and throws when the value does not fit; in that case 2300 is used. For
                // example, 433.0 gives 2300.
                BeaconFreqValue = Convert.ToInt16(((beacon.BeaconFreqValue - 410.0) * 100.0));
            }
            catch
            {
                BeaconFreqValue = 2300;
            }
            // Values above 6900 fall back to 2300 as well.
            if (BeaconFreqValue > 6900)
            {
                BeaconFreqValue = 2300;
            }
            // Split by 128, so 2300 is sent as 17 and 124.
            messageToSend += (char)(BeaconFreqValue / 128);
            messageToSend += (char)(BeaconFreqValue % 128);

            // Appends the raw PPM selection followed by the 12 PPM channels.
            messageToSend = ppmOutBuilder(messageToSend);

            // This byte is always 3, whatever the form holds.
            messageToSend += Convert.ToChar(3);

            // Any mode other than "Modulated", including null, is sent as 0.
            switch (beacon.BeaconModeValue)
            {
                case "Unmodulated":
                    {
                        messageToSend += Convert.ToChar(0);
                        break;
                    }
                case "Modulated":
                    {
                        messageToSend += Convert.ToChar(1);
                        break;
                    }
                default:
                    {
                        messageToSend += Convert.ToChar(0);
                        break;
                    }
            }
            String rfband = general.RfbandValue;
            // The codes loadConfiguration reads: "Normal" is 1, "Ultra wideband" 2, and every
            // other band text is sent as 0.
            if (rfband == "Normal")
            {
                messageToSend += Convert.ToChar(1);
            }
            else if (rfband == "Ultra wideband")
            {
                messageToSend += Convert.ToChar(2);
            }
            else
            {
                messageToSend += Convert.ToChar(0);
            }

            // The two expansion pins use the same codes as the outputs.
            messageToSend += pwmStringToChar(ReceiverOutputs.UEXP1ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.UEXP2ComboBoxValue);

            // Split by 128: for example, 300 is sent as 2 and 44.
            messageToSend += (char)(general.VoltCalValue / 128);
            messageToSend += (char)(general.VoltCalValue % 128);

            var RadioModem = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.RadioModem>(serialPort.getPortName());
            if (RadioModem.MavLinkSliderValue)
            {
                messageToSend += Convert.ToChar(1);
            }
            else
            {
                messageToSend += Convert.ToChar(0);
            }

            messageToSend += pwmStringToChar(ReceiverOutputs.UEXP3Pin1ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.UEXP3Pin2ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.UEXP3Pin3ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.UEXP3Pin4ComboBoxValue);

            // Uses the ADC table that PowerStringFromAdcValue reads. The split by 100 matches the
            // way CONF bytes 57–58 are joined: 2615 is sent as 26 and 15.
            int powerValue = Convert.ToInt32(GetAdcValueFromPowerString(general.MaxPowerValue));
            messageToSend += (char)(powerValue / 100);
            messageToSend += (char)(powerValue % 100);

            //Send data to RX
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData(messageToSend); }));
        }

        /// <summary>
        /// Known level names map to their table values. Other text is taken as a number if it
        /// parses and lies from 0 to 4049; everything else gives 0.
        /// </summary>
        private int GetAdcValueFromPowerString(string powerLevel)
        {
            if (powerLevel == "Auto")
            {
                return 5000;
            }
            else if (powerLevel == "25 mW")
            {
                return 2615;
            }
            else if (powerLevel == "50 mW")
            {
                return 2671;
            }
            else if (powerLevel == "100 mW")
            {
                return 2750;
            }
            else if (powerLevel == "200 mW")
            {
                return 2850;
            }
            else if (powerLevel == "300 mW")
            {
                return 2933;
            }
            else if (powerLevel == "400 mW")
            {
                return 3010;
            }
            else if (powerLevel == "500 mW")
            {
                return 3090;
            }
            else if (powerLevel == "600 mW")
            {
                return 3170;
            }
            else if (powerLevel == "700 mW")
            {
                return 3255;
            }
            else if (powerLevel == "800 mW")
            {
                return 3400;
            }
            else if (powerLevel == "Max")
            {
                return 4000;
            }
            else
            {
                 // Unparseable text makes Convert.ToInt32 throw, which is caught here so the
                 // result falls through to 0.
                 try
                {
                    if (Convert.ToInt32(powerLevel)>-1 && Convert.ToInt32(powerLevel) <4050)
                    {
                        return Convert.ToInt32(powerLevel);
                    }
                }
                catch
                {
                }
                return 0;
            }

        }

        /// <summary>
        /// Start downloading the log from the RX.
        /// </summary>
        /// <param name="filename">Filename to save the log data to</param>
        public void getLog(String filename )
        {
            // Resets every piece of log state so a new download starts with a fresh header, file
            // number 0 and date detection waiting again. The given path becomes both the current
            // file and the base for numbered follow-on files.
            OnAvailable(false);
            this.filename = filename;
            filenameOriginal = filename;
            fileNumber = 0;
            logLineCount = 0;
            newLogLineCount = 0;
            startedOnNewLogfile = false;
            dateTimeDetected = 0;
            dateStamp = 0;
            timeStamp = 0;
            dateStampdetNum = 0;
            loggingSeconds = 0;
            loggingMinutes = 0;
            loggingHours = 0;
            // Both requests go through the dispatcher in order, so $LOGZ is sent before $FLAS. The
            // LOGG replies that follow drive the rest of the download.
            getLogSize();
            Application.Current.Dispatcher.BeginInvoke(new Action(() => { serialPort.SendData("$FLAS"); }));
        }

        /// <summary>
        /// Convert a string to a byte for pwm outputs
        /// </summary>
        /// <param name="label">String with pwm selction</param>
        /// <returns>Character representing the string</returns>
        private char pwmStringToChar(string label)
        {
            // Inverse of getPwmString. "Channel n" gives n − 1, and any unknown label gives 0, the
            // code that reads back as "Channel 1". label must not be null, because StartsWith is
            // called on it.
            char ret = (char)0;
            if (label.StartsWith("Channel "))
            {
                string channelNumber = label.Remove(0, 8);
                // Removes the eight characters of "Channel " and parses the rest. For example,
                // "Channel 12" gives 11; text that is not a number there throws.
                ret = (char)(int.Parse(channelNumber) - 1);
            }
            else
            {
                switch (label)
                {
                    case "GPS RX":
                        {
                            ret = (char)59;
                            break;
                        }
                    case "PPM":
                        {
                            ret = (char)57;
                            break;
                        }
                    case "Analog RSSI":
                        {
                            ret = (char)55;
                            break;
                        }
                    case "S-BUS":
                        {
                            ret = (char)58;
                            break;
                        }
                    case "Digital RSSI":
                        {
                            ret = (char)56;
                            break;
                        }
                    case "Spectrum":
                        {
                            ret = (char)60;
                            break;
                        }
                    case "Voltage sensor":
                        {
                            ret = (char)61;
                            break;
                        }
                    case "Serial in":
                        {
                            ret = (char)62;
                            break;
                        }
                    case "Serial out":
                        {
                            ret = (char)63;
                            break;
                        }
                    case "S-BUS inv":
                        {
                            ret = (char)64;
                            break;
                        }
                    case "Vector Open Telm":
                        {
                            ret = (char)65;
                            break;
                        }
                    case "Not connected":
                        {
                            ret = (char)66;
                            break;
                        }
                    case "DalteNo OSD":
                        {
                            ret = (char)67;
                            break;
                        }
                    case "MavLink decode":
                        {
                            ret = (char)68;
                            break;
                        }
                    case "RTS":
                        {
                            ret = (char)69;
                            break;
                        }
                    case "CTS":
                        {
                            ret = (char)70;
                            break;
                        }
                }
            }
            return ret;
        }

        /// <summary>
        /// Build up the message for sending pwm settings
        /// </summary>
        /// <returns>
        /// Message with all the pwm data needed to send to NXT
        /// </returns>
        private string channelsOutBuilder(string messageToSend)
        {
            // Appends the 12 outputs in order. It throws WrongInputException before appending
            // anything if the outputs form reports errors, and saveSettings catches that.
            var ReceiverOutputs = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.ReceiverOutputs>(serialPort.getPortName());
            if (ReceiverOutputs.errors) throw new WrongInputException();

            messageToSend += pwmStringToChar(ReceiverOutputs.Output1ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.Output2ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.Output3ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.Output4ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.Output5ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.Output6ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.Output7ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.Output8ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.Output9ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.Output10ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.Output11ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.Output12ComboBoxValue);

            return messageToSend;
        }

        /// <summary>
        /// Build up the PPM settings
        /// </summary>
        /// <returns>
        /// Message with all the ppm data needed to send to NXT
        /// </returns>
        private string ppmOutBuilder(string messageToSend)
        {
            var ReceiverOutputs = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.ReceiverOutputs>(serialPort.getPortName());
            // The PPM selection is sent as its raw number, then the 12 PPM channels follow in
            // order, matching CONF bytes 24–36.
            messageToSend += (char)ReceiverOutputs.ppmComboBoxValue;
            messageToSend += pwmStringToChar(ReceiverOutputs.ppmCh1ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.ppmCh2ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.ppmCh3ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.ppmCh4ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.ppmCh5ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.ppmCh6ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.ppmCh7ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.ppmCh8ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.ppmCh9ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.ppmCh10ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.ppmCh11ComboBoxValue);
            messageToSend += pwmStringToChar(ReceiverOutputs.ppmCh12ComboBoxValue);

            return messageToSend;
        }
        #endregion interface

        /// <summary>
        /// Stops the RSSI poll when the timer exists, that is, for a real port. It then drops every
        /// subscriber, so later replies from the port raise no events.
        /// </summary>
        protected override void cleanup()
        {
            if (serialPort.getPortName() != "DummyPort")
            {
                TimerForRSSI.Stop();
            }

            PhysicalOutput = null;
            GpsData =  null;
            PpmOutput =  null;
            Id =  null;
            FirmwareVersion =  null;
            FailSafe = null;
            Beacon =  null;
            SpectrumAnalyzerData =  null;
            HardwareConnected =  null;
            ExpMixCon =  null;
            BaudRate =  null;
            ReciverBaud =   null;
            LogInfo =  null;
            LogDisabled = null;
            LogEnabled = null;
            LogDeleted = null;
            LogDone = null;
            RadioStatus =  null;
            Available =  null;
            MavLinkDecoding =  null;
            VoltCal =  null;
            RSSI =  null;
            RfSelBand =  null;
            Stabilization =  null;
            MinorFirmwareVersion = null;
            UEXP3 = null;
            Power = null;

        }
    }
}
