/*
 * Drives a transmitter over a serial port. It sends commands as strings that start with '$', and
 * it parses replies by their four-character header into event-argument objects, which it raises as
 * events. Reading starts with getConfig, which resends $GetC on the base-class first-use timer
 * until loadConfiguration parses a CONF reply; that sets ConfigurationLoaded, raises
 * Available(true) and starts a 50 ms $RSSI poll. Writing starts with SaveExternalConnections: its
 * $TPSB is answered with TPSB, which triggers SaveSettings and its $MIXX, and the SAVE reply then
 * calls EmitSettingsSaved. Paired tables turn UI labels into byte codes and codes back into
 * labels, so a change to one table needs the matching change in its partner. The preset methods
 * only raise events with fixed values and send nothing.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows;
using DalteNo.Model.EventArgs;
using DalteNo.Other;
using DalteNo.ViewModel;
using GalaSoft.MvvmLight.Ioc;
using System.Windows.Threading;
using MessageBox = DalteNo.Other.MessageBox;

namespace DalteNo.Model.Hardware
{
    /// <summary>
    /// Each instance is bound to one CustomSerialPort, and every view model it reads comes from
    /// SimpleIoc under that port's name, so each connected port has its own set of settings
    /// objects. Outgoing messages are strings in which each char carries one value of the message,
    /// and they are passed to serialPort.SendData.
    /// </summary>
    class TX : BaseHardware
    {
        /// <summary>
        /// Created stopped in the constructor, started by loadConfiguration after a configuration
        /// has been parsed, and stopped again by cleanup.
        /// </summary>
        private DispatcherTimer TimerForRSSI { get; set; }
        /// <summary>
        /// Holds five blocks of 20 values, one block per SPEE message. The same array instance is
        /// handed to every SpectrumAnalyzerData subscriber and is overwritten in place by later
        /// messages.
        /// </summary>
        private int[] spectrumAnalyserData = new int[100];

        public TX(CustomSerialPort serialPort)
        {
            OnAvailable(false);
            this.serialPort = serialPort;
            // System.IO.Ports raises DataReceived on a worker thread, so the reply handlers and
            // every event raised from a parsed reply run off the UI thread. That is why the
            // dialogs shown while parsing are queued through Dispatcher.BeginInvoke.
            this.serialPort._serialPort.DataReceived += SerialPortDataReceived;

            // Fifty milliseconds means up to twenty $RSSI requests a second once the timer runs;
            // it is only configured here, not started.
            TimerForRSSI = new DispatcherTimer();
            TimerForRSSI.Interval = TimeSpan.FromMilliseconds(50);
            TimerForRSSI.Tick += TimerForRSSI_Tick;
        }

        /// <summary>
        /// Each tick queues one $RSSI request on the application dispatcher; the reply is parsed by
        /// handleRSSI once its 18 bytes have arrived.
        /// </summary>
        private void TimerForRSSI_Tick(object sender, System.EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    serialPort.SendData("$RSSI" );
                }));

        }



        /// <summary>
        /// Handlers run synchronously on the thread that raises the event. For values parsed from a
        /// reply, that is the serial receive thread, so a subscriber that touches WPF objects must
        /// marshal the call itself. cleanup sets each of these events to null.
        /// </summary>
        public event EventHandler<int[]> SpectrumAnalyzerData;
        public event EventHandler<TXChOut> TxChOut;
        public event EventHandler<RfEventArg> Rf;
        public event EventHandler<AlarmEventArg> Alarm;
        public event EventHandler<RemoteOutputsEventArg> RemoteOutputs;
        public event EventHandler<SDInfoEventArg> SDInfo;



        public event EventHandler<PowerEventArg> Power;
        public event EventHandler<ExternalConnectionsEventArg> ExternalConnections;
        public event EventHandler<int> Id;
        public event EventHandler<double> FirmwareVersion;
        public event EventHandler<double> MinorFirmwareVersion;
        public event EventHandler<RSSIEventArg> RSSI;
        public event EventHandler<bool> Available;
        public event EventHandler<string> Input1Type;

        public event EventHandler<string> ModelNameInput;
        public event EventHandler<bool> UseModelMemory;
        public event EventHandler<TelementeryEventArg> Telementery;
        /// <summary>
        /// The delegate is read once into a local and invoked through ?., so a subscriber removed
        /// on another thread between the test and the call cannot cause a NullReferenceException.
        /// Every On* method below follows the same pattern.
        /// </summary>
        protected virtual void OnTelementery(TelementeryEventArg val)
        {
            var handler = Telementery;
            handler?.Invoke(this, val);
        }


        protected virtual void OnUseModelMemory(bool val)
        {
            var handler = UseModelMemory;
            handler?.Invoke(this, val);
        }

        protected virtual void OnModelNameInput(string arg)
        {
            var handler = ModelNameInput;
            handler?.Invoke(this, arg);
        }

        protected virtual void OnInput1Type(string arg)
        {
            var handler = Input1Type;
            handler?.Invoke(this, arg);
        }

        /// <summary>
        /// Raised false by the constructor, getConfig and resetHardware, and true only at the end
        /// of loadConfiguration. Between a configuration request and a parsed CONF reply, Available
        /// is therefore false.
        /// </summary>
        protected virtual void OnAvailable(bool available)
        {
            var handler = Available;
            handler?.Invoke(this, available);
        }

        protected virtual void OnRSSI(RSSIEventArg rssi)
        {
            var handler = RSSI;
            handler?.Invoke(this, rssi);
        }
        /// <summary>
        /// Passes the shared spectrumAnalyserData array itself, not a copy, so a subscriber that
        /// keeps the reference will see later sweeps change it.
        /// </summary>
        protected virtual void OnSpectrumAnalyzerData(int[] spectrumAnalyzer)
        {
            var handler = SpectrumAnalyzerData;
            handler?.Invoke(this, spectrumAnalyzer);
        }

        protected virtual void OnChOut(TXChOut param)
        {
            var handler = TxChOut;
            handler?.Invoke(this, param);
        }

        protected virtual void OnRfProtocol(RfEventArg param)
        {
            var handler = Rf;
            handler?.Invoke(this, param);
        }

        protected virtual void OnAlarm(AlarmEventArg param)
        {
            var handler = Alarm;
            handler?.Invoke(this, param);
        }

        protected virtual void OnRemoteOutputs(RemoteOutputsEventArg arg)
        {
            var handler = RemoteOutputs;
            handler?.Invoke(this, arg);
        }

        protected virtual void OnSDInfo(SDInfoEventArg arg)
        {
            var handler = SDInfo;
            handler?.Invoke(this, arg);
        }


        protected virtual void OnPower(PowerEventArg arg)
        {
            var handler = Power;
            handler?.Invoke(this, arg);
        }

        protected virtual void OnExternalConnections(ExternalConnectionsEventArg arg)
        {
            var handler = ExternalConnections;
            handler?.Invoke(this, arg);
        }

        protected virtual void OnFirmwareVersion(double arg)
        {
            var handler = FirmwareVersion;
            handler?.Invoke(this, arg);
        }
        protected virtual void OnMinorFirmwareVersion(double arg)
        {
            var handler = MinorFirmwareVersion;
            handler?.Invoke(this, arg);

        }
        protected virtual void OnId(int arg)
        {
            var handler = Id;
            handler?.Invoke(this, arg);
        }

        protected override void SerialPortDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // A message is read once it has arrived in full (readReply), however many events bring
            // it, and keyed by its first four bytes, read as ASCII. Unknown headers are ignored.
            int[] ReceivedData = readReply();

            // Until then there is nothing to handle: each handler below reads up to the length
            // replyLength gives for its header.
            if (ReceivedData == null)
            {
                return;
            }

            // For example, header values 83, 68, 73 and 78 give "SDIN".
            string headerString = ((char)ReceivedData[0]).ToString() + ((char)ReceivedData[1]).ToString() +
                                  ((char)ReceivedData[2]).ToString() + ((char)ReceivedData[3]).ToString();
            switch (headerString)
            {

                // LOGG, SPER and GPSB end in a bare break, so these messages are recognised but
                // raise no event.
                case "LOGG":
                    break;

                case "BIPA":
                    handleTelementery(ReceivedData);
                    break;

                case "SPER":
                    break;

                case "SPEE":
                    handleSpectrumAnalyser(ReceivedData);
                    break;

                case "GPSB":
                    break;


                case "CONF":
                    loadConfiguration(ReceivedData);
                    break;

                case "MIRQ":
                    handleRemoteOutputs(ReceivedData);
                    break;

                case "SDIN":
                    handleSDInfo(ReceivedData);
                    break;


                case "RSSI":
                    handleRSSI(ReceivedData);

                    break;

                // A MOLO reply (after loadModel) or a REST reply (after resetHardware) restarts
                // the configuration fetch, so the pages are refilled from the transmitter.
                case "MOLO":
                    getConfig();
                    break;

                // The SAVE reply ends the save chain that SaveExternalConnections starts;
                // EmitSettingsSaved comes from the base class.
                case "SAVE":
                    EmitSettingsSaved();
                    break;

                case "REST":
                    getConfig();
                    break;
                // The TPSB reply acknowledges the $TPSB message from SaveExternalConnections and
                // triggers the second half of the save, the $MIXX message. It runs on the receive
                // thread, hence the dispatched dialog below.
                case "TPSB":
                    try
                    {
                        SaveSettings();
                    }
                    catch (FormatException)
                    {
                        // The ID on the general page is not a whole number; nothing is saved.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => { new MessageBox("Something wrong in Id").ShowDialog(); }));
                    }
                    break;



            }
        }

        /// <summary>
        /// The bytes each handler reads: BIPA up to yaw at 24, SPEE 20 values from 5, CONF up to
        /// the minor version at 65, MIRQ the voltage limit at 13 and 14, SDIN fifteen 32-bit values
        /// from 4, RSSI the signal strength at 17. The other messages are their header alone.
        /// </summary>
        protected override int replyLength(string tag, int[] reply)
        {
            // Each length is the highest index its handler reads plus one, counting the four
            // header bytes. RSSI reads up to index 17, so it needs 18; SDIN reads 4 through 59, so
            // it needs 60. The reply argument is not consulted, so the length is fixed per header.
            switch (tag)
            {
                case "BIPA": return 25;
                case "SPEE": return 25;
                case "CONF": return 66;
                case "MIRQ": return 15;
                case "SDIN": return 60;
                case "RSSI": return 18;
                default: return 4;
            }
        }

        /// <summary>
        /// Decodes a BIPA message into one TelementeryEventArg. Multi-byte fields are big-endian,
        /// with the first byte most significant, and the event is raised on the receive thread.
        /// </summary>
        private void handleTelementery(int[] message)
        {
           

            var telementeryEventArg = new TelementeryEventArg();

            // Each raw unit is 0.040, so a raw byte of 200 gives 8.0.
            telementeryEventArg.Supply =  (message[4]*0.040);

            // In an unchecked context the int arithmetic wraps, so the four bytes read as a signed
            // 32-bit value: bytes 255, 255, 255, 254 give -2, and 0, 1, 0, 0 give 65536.
            telementeryEventArg.Latitude = Convert.ToInt32(message[5] * 256 * 256 * 256 + message[6] * 256 * 256 + message[7] * 256 + message[8]);
            telementeryEventArg.Longitude = Convert.ToInt32(message[9] * 256 * 256 * 256 + message[10] * 256 * 256 + message[11] * 256 + message[12]);
            // Two bytes in tenths: 1 and 44 give 300, which becomes 30.0; speed uses the same
            // scale.
            telementeryEventArg.Altitude = (message[13] * 256 + message[14]) / 10.0;
            telementeryEventArg.Speed = (message[15] * 256 + message[16]) / 10.0;
            telementeryEventArg.Sats = message[17];
            telementeryEventArg.Heading = message[18] * 256 + message[19];


            telementeryEventArg.VoltageSensor = message[20] * 256 + message[21];
            // Each angle byte is offset by 180, so raw 180 reads as 0 and the byte range 0..255
            // covers -180..75.
            telementeryEventArg.Pitch = message[22]-180;
            telementeryEventArg.Roll = message[23]-180;
            telementeryEventArg.Yaw = message[24]-180;

            OnTelementery(telementeryEventArg);
        }
        /// <summary>
        /// Decodes an SDIN reply (requested by getSDInfo) into big-endian 32-bit values laid end to
        /// end from index 4, each field four bytes after the one before it. For example, bytes 0,
        /// 0, 2, 0 at indexes 4 to 7 give bytesPerSector 512. The same wrap to negative as the
        /// telemetry coordinates applies when a field's first byte is 128 or more.
        /// </summary>
        private void handleSDInfo(int[] message)
        {

            var sdInfoEventArg = new SDInfoEventArg();

   
            sdInfoEventArg.bytesPerSector = Convert.ToInt32(message[4] * 256 * 256 * 256 + message[5] * 256 * 256 + message[6] * 256 + message[7]);
            sdInfoEventArg.bootDirAddress = Convert.ToInt32(message[8] * 256 * 256 * 256 + message[9] * 256 * 256 + message[10] * 256 + message[11]);
            sdInfoEventArg.sectorsPerCluster = Convert.ToInt32(message[12] * 256 * 256 * 256 + message[13] * 256 * 256 + message[14] * 256 + message[15]);
            sdInfoEventArg.reservedSectors = Convert.ToInt32(message[16] * 256 * 256 * 256 + message[17] * 256 * 256 + message[18] * 256 + message[19]);
            sdInfoEventArg.numberOfFats = Convert.ToInt32(message[20] * 256 * 256 * 256 + message[21] * 256 * 256 + message[22] * 256 + message[23]);
            sdInfoEventArg.sectorsPerFat = Convert.ToInt32(message[24] * 256 * 256 * 256 + message[25] * 256 * 256 + message[26] * 256 + message[27]);
            sdInfoEventArg.signature = Convert.ToInt32(message[28] * 256 * 256 * 256 + message[29] * 256 * 256 + message[30] * 256 + message[31]);


            sdInfoEventArg.totalSectors = Convert.ToInt32(message[32] * 256 * 256 * 256 + message[33] * 256 * 256 + message[34] * 256 + message[35]);
            sdInfoEventArg.clusterSize = Convert.ToInt32(message[36] * 256 * 256 * 256 + message[37] * 256 * 256 + message[38] * 256 + message[39]);
            sdInfoEventArg.firstFatSector = Convert.ToInt32(message[40] * 256 * 256 * 256 + message[41] * 256 * 256 + message[42] * 256 + message[43]);
            sdInfoEventArg.firstRootSector = Convert.ToInt32(message[44] * 256 * 256 * 256 + message[45] * 256 * 256 + message[46] * 256 + message[47]);
            sdInfoEventArg.firstDataSector = Convert.ToInt32(message[48] * 256 * 256 * 256 + message[49] * 256 * 256 + message[50] * 256 + message[51]);

            sdInfoEventArg.debugLognumber = Convert.ToInt32(message[52] * 256 * 256 * 256 + message[53] * 256 * 256 + message[54] * 256 + message[55]);
            sdInfoEventArg.debugSectorsWritten = Convert.ToInt32(message[56] * 256 * 256 * 256 + message[57] * 256 * 256 + message[58] * 256 + message[59]);

            OnSDInfo(sdInfoEventArg);


        }

        /// <summary>
        /// Decodes the reply to each $RSSI poll. The voltage and signal strength are passed on raw,
        /// and the twelve channel-indicator bytes are scaled down.
        /// </summary>
        private void handleRSSI(int[] message)
        {
            var rssiEventArg = new RSSIEventArg();


            rssiEventArg.voltage = message[4];
            // Signal strength sits after the twelve indicator bytes at indexes 5 to 16, which is
            // why RSSI replies need 18 bytes.
            rssiEventArg.signalStrength = message[17];

            // The product is truncated, not rounded: 128 * 0.415 = 53.12 gives 53.
            rssiEventArg.pwmIndiCh1 = (int)(message[5]  * 0.415); // 255 -> 105
            rssiEventArg.pwmIndiCh2 = (int)(message[6]  * 0.415);
            rssiEventArg.pwmIndiCh3 = (int)(message[7]  * 0.415);
            rssiEventArg.pwmIndiCh4 = (int)(message[8]  * 0.415);
            rssiEventArg.pwmIndiCh5 = (int)(message[9]  * 0.415);
            rssiEventArg.pwmIndiCh6 = (int)(message[10] * 0.415);
            rssiEventArg.pwmIndiCh7 = (int)(message[11] * 0.415);
            rssiEventArg.pwmIndiCh8 = (int)(message[12] * 0.415);
            rssiEventArg.pwmIndiCh9 = (int)(message[13] * 0.415);
            rssiEventArg.pwmIndiCh10 = (int)(message[14] * 0.415);
            rssiEventArg.pwmIndiCh11 = (int)(message[15] * 0.415);
            rssiEventArg.pwmIndiCh12 = (int)(message[16] * 0.415);

            OnRSSI(rssiEventArg);
        }

        public void resetRemoteReceiver()
        {
            // No header in SerialPortDataReceived answers this command, so nothing is raised in
            // response.
            serialPort.SendData("$MIRE");
        }

        public void getSDInfo()
        {
            // The answer arrives as an SDIN message and is raised through SDInfo.
            serialPort.SendData("$SDIN");

        }
        /// <summary>
        /// Builds "$MICO" followed by eight output codes, one failsafe char and two voltage-limit
        /// chars, the layout that handleRemoteOutputs reads from a MIRQ reply. Labels are encoded
        /// with GetMixNumber, whose codes getPwmString turns back into the same labels.
        /// </summary>
        public void saveRemoteOutputs(RemoteOutputsEventArg arg)
        {
            string messageToSend = "$MICO";

            messageToSend += GetMixNumber(arg.RxCh1Out);
            messageToSend += GetMixNumber(arg.RxCh2Out);
            messageToSend += GetMixNumber(arg.RxCh3Out);
            messageToSend += GetMixNumber(arg.RxCh4Out);
            messageToSend += GetMixNumber(arg.RxCh5Out);
            messageToSend += GetMixNumber(arg.RxCh6Out);
            messageToSend += GetMixNumber(arg.RxCh7Out);
            messageToSend += GetMixNumber(arg.RxCh8Out);
      

            // Failsafe codes 0 to 2 match the switch in handleRemoteOutputs; an unrecognised label
            // is sent as 0, which reads back as "Normal".
            switch (arg.RxFailsafe)
            {
                case "Normal":
                    messageToSend += Convert.ToChar(0);
                    break;
                case "No output":
                    messageToSend += Convert.ToChar(1);
                    break;
                case "Keep position":
                    messageToSend += Convert.ToChar(2);
                    break;

                default:
                    messageToSend += Convert.ToChar(0);
                    break;
            }
            // The limit is split in base 100, not 256: 1234 is sent as 12 and 34, and
            // handleRemoteOutputs rebuilds it as 12 * 100 + 34.
            messageToSend += (char) (arg.VoltageAlarmLimit / 100);
            messageToSend += (char) (arg.VoltageAlarmLimit % 100);


            serialPort.SendData(messageToSend);
        }

        /// <summary>
        /// Sends "$TPSB" followed by eleven chars taken from the ExternalConnections view model for
        /// this port. The transmitter's TPSB reply then triggers SaveSettings, so this message is
        /// the first step of a full save.
        /// </summary>
        public void SaveExternalConnections()
        {
            string messageToSend = "$TPSB";

            var details = SimpleIoc.Default.GetInstance<ExternalConnections>(serialPort.getPortName());


            // A true result from ValidateSettings is handled as the failure case: a dialog is
            // shown and nothing is sent.
            if (details.ValidateSettings())
            {
                new MessageBox("Somethign wrong in External connections").ShowDialog();
                return;
            }

            // This warning does not stop the save; the message is still built and sent with the
            // selected USB function.
            if (details.UsbFunctionValue != "GUI config")
            {
                new MessageBox(
                    "IMPORTANT! Alternative USB function selected. GUI can't be used, until this mode is disabled on TX. Enter menu 5 to exit this mode and use GUI again")
                    .ShowDialog();
            }

            // The baud rate is sent as three decimal parts and the units digit is dropped: 57600
            // becomes 57, 6 and 0.
            var baudThousands = details.BaudrateValue / 1000;
            var baudHundreds = (details.BaudrateValue % 1000)/100;
            var baudTens = (details.BaudrateValue%1000)%100/10;

            messageToSend += Convert.ToChar(baudThousands);
            messageToSend += Convert.ToChar(baudHundreds);
            messageToSend += Convert.ToChar(baudTens);

            // A second baud rate, fixed at 9600, follows in the same three-part form as 9, 6 and
            // 0, whatever the page shows.
            baudThousands = 9600 / 1000;
            baudHundreds = (9600 % 1000) / 100;
            baudTens = (9600 % 1000) % 100 / 10;

            messageToSend += Convert.ToChar(baudThousands);
            messageToSend += Convert.ToChar(baudHundreds);
            messageToSend += Convert.ToChar(baudTens);





            // Each selector becomes one small code: Bluetooth is 1 for "Radio modem" and 0
            // otherwise. The expansion connector and USB function use 1, 2 or 0, matching the
            // values loadConfiguration decodes at CONF indexes 43, 44 and 48.
            if (details.BluetoothValue == "Radio modem")
            {
                messageToSend += Convert.ToChar(1);
            }
            else
            {
                messageToSend += Convert.ToChar(0);
            }

            if (details.ExpansionConValue == "Radio modem")
            {
                messageToSend += Convert.ToChar(1);
            }
            else if (details.ExpansionConValue == "Taranis telemetry")
            {
                messageToSend += Convert.ToChar(2);
            }
            else
            {
                messageToSend += Convert.ToChar(0);
            }

            if (details.UsbFunctionValue == "Radio modem")
            {
                messageToSend += Convert.ToChar(1);
            }
            else if (details.UsbFunctionValue == "DalteNo Mavlink")
            {
                messageToSend += Convert.ToChar(2);
            }
            else
            {
                messageToSend += Convert.ToChar(0);
            }


            // A fixed 0 occupies this position regardless of the page.
            messageToSend += Convert.ToChar(0);


            // Each checkbox is sent as a single 1 or 0 char.
            if (details.AutoDetectRXIdleChecked)
            {
                messageToSend += Convert.ToChar(1);
            }
            else
            {
                messageToSend += Convert.ToChar(0);
            }

            if (details.MavlinkDecodingChecked)
            {
                messageToSend += Convert.ToChar(1);
            }
            else
            {
                messageToSend += Convert.ToChar(0);
            }
            serialPort.SendData(messageToSend);
        }

        /// <summary>
        /// Sends "$MIXX" with the rest of the settings, gathered from the TXGeneral,
        /// TXChannelMixing, Power, Rf, Alarms and ExternalConnections view models for this port.
        /// The fields are appended in a fixed order: id, twelve channel codes, power switch, three
        /// power levels, protocol, bidirectional flag, channel count, two baud rates, band, two
        /// alarm flag bytes, two alarm limits, input type, bandwidth, narrowband flag, a zero,
        /// model memory flag, a ten-char name and the Mavlink decode flag. The SAVE reply to it is
        /// handled in SerialPortDataReceived.
        /// </summary>
        public void SaveSettings()
        {

            string messageToSend = "$MIXX";

            var txGeneral = SimpleIoc.Default.GetInstance<TXGeneral>(serialPort.getPortName());
            var id = txGeneral.IdTextBoxValue;
            // Int32.Parse throws FormatException for text that is not a whole number; the TPSB
            // case in SerialPortDataReceived catches it and shows a dialog, so no $MIXX is sent.
            int idValue = Int32.Parse(id);

            // Split in base 100: id 1234 is sent as 12 and 34.
            messageToSend += (char) (idValue/100);
            messageToSend += (char) (idValue%100);

            // Appends twelve chars, one per output combo box.
            messageToSend=channelsMixBuilder(messageToSend);


            var power = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Power>(serialPort.getPortName());

            // The power switch uses the same label table as the channel outputs, GetMixNumber_TX.
            messageToSend += GetMixNumber_TX(power.PowerSwitchValue);

            // Each power level becomes a number through GetAdcValueFromPowerString and is split in
            // base 100: "300 mW" gives 2933, sent as 29 and 33, which PowerStringFromAdcValue
            // turns back into "300 mW" after a CONF reply.
            var adcValue = Convert.ToInt32(GetAdcValueFromPowerString(power.LowPowerValue));
            messageToSend += (char) (adcValue/100);
            messageToSend += (char) (adcValue%100);
            adcValue = Convert.ToInt32(GetAdcValueFromPowerString(power.MidPowerValue));
            messageToSend += (char) (adcValue/100);
            messageToSend += (char) (adcValue%100);
            adcValue = Convert.ToInt32(GetAdcValueFromPowerString(power.HighPowerValue));
            messageToSend += (char) (adcValue/100);
            messageToSend += (char) (adcValue%100);

            var rfDetails = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Rf>(serialPort.getPortName());

            // The protocol byte is always 4, which loadConfiguration decodes as "Advanced", the
            // protocol every preset selects.
            messageToSend += Convert.ToChar(0x04); //advanced telemetry
            if (rfDetails.useBiDirChecked)
            {
                messageToSend += Convert.ToChar(0x01);
            }
            else
            {
                messageToSend += Convert.ToChar(0x00);
            }

            // The channel count is sent as a single char, so it is expected to fit in one byte.
            messageToSend += Convert.ToChar(Convert.ToInt32(rfDetails.transChannelsValue));

            int TempInt = 0;

            // The selected index picks a baud rate; an index outside 0 to 8 leaves TempInt at 0,
            // so two zero chars are sent.
            switch (rfDetails.rfPreferenceValue)
            {
                case 0:
                    TempInt = 2400;
                    break;
                case 1:
                    TempInt = 4800;
                    break;
                case 2:
                    TempInt = 9600;
                    break;
                case 3:
                    TempInt = 19200;
                    break;
                case 4:
                    TempInt = 38400;
                    break;
                case 5:
                    TempInt = 57600;
                    break;
                case 6:
                    TempInt = 80000;
                    break;

                case 7:
                    TempInt = 115200;
                    break;
                case 8:
                    TempInt = 200000;
                    break;
            }

            // The rate is sent as thousands and then tens within the thousand: 57600 gives 57 and
            // 60, 115200 gives 115 and 20, and 200000 gives 200 and 0.
            messageToSend += (char) (TempInt/1000);
            messageToSend += (char) Convert.ToByte((TempInt%1000)/10);

            // A second rate, fixed at 9600, follows as 9 and 60.
            TempInt = 9600;
            messageToSend += (char) (TempInt/1000);
            messageToSend += (char) Convert.ToByte((TempInt%1000)/10);


            // Band codes are Normal 1, Wideband 0 and Ultra wideband 2, with unknown text sent as
            // Normal; loadConfiguration reads any code other than 0 or 1 as "Ultra wideband".
            switch (rfDetails.bandValue)
            {

                case "Normal":
                    messageToSend += Convert.ToChar(1);
                    break;
                case "Wideband":
                    messageToSend += Convert.ToChar(0);
                    break;
                case "Ultra wideband":
                    messageToSend += Convert.ToChar(2);
                    break;
                default:
                    messageToSend += Convert.ToChar(1);
                    break;
            }

            var alarmDetails = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Alarms>(serialPort.getPortName());

            // Four alarm checkboxes are packed as bit values 1, 2, 4 and 8: bind mode plus power
            // level gives 5. loadConfiguration unpacks the byte at index 34 with the same weights.
            TempInt = 0;
            if (alarmDetails.BindModeChecked)
            {
                TempInt += 1;
            }
            if (alarmDetails.FlightVoltageChecked)
            {
                TempInt += 2;
            }
            if (alarmDetails.PowerLvlChecked)
            {
                TempInt += 4;
            }

            if (alarmDetails.LowRxRssiChecked)
            {
                TempInt += 8;
            }

            messageToSend += Convert.ToChar(TempInt);

            // The second flag byte packs PPM, TX voltage, micro power mode and servo test mode the
            // same way and is read back from index 35.
            TempInt = 0;
            if (alarmDetails.PPMChecked)
            {
                TempInt += 1;
            }

            if (alarmDetails.TxVoltageChecked)
            {
                TempInt += 2;
            }

            if (alarmDetails.MicroPowerModeChecked)
            {
                TempInt += 4;
            }

            if (alarmDetails.ServoTestModeChecked)
            {
                TempInt += 8;
            }

            messageToSend += Convert.ToChar(TempInt);

            // The limit is scaled by ten before the base-100 split: 7.4 becomes 74, sent as 0 and
            // 74. Convert.ToInt32 on a double rounds to the nearest integer instead of truncating.
            TempInt = Convert.ToInt32(alarmDetails.TxVoltageAlarmLimit*10);
            messageToSend += (char) (TempInt/100);
            messageToSend += (char) Convert.ToByte(TempInt%100);

            // The low-RSSI alarm level uses the same base-100 split without scaling: 105 is sent
            // as 1 and 5.
            TempInt = Convert.ToInt32(alarmDetails.AlarmLowRssi);
            messageToSend += (char) (TempInt/100);
            messageToSend += (char) Convert.ToByte(TempInt%100);





            // Input 1 types are coded 1 to 4, with 0 for anything else; loadConfiguration reads 0
            // or any unknown code as "PPM".
            if (txGeneral.Input1Type == "u-PPM")
            {
                messageToSend += Convert.ToChar(1);
            }else if (txGeneral.Input1Type == "S-bus")
            {
                messageToSend += Convert.ToChar(2);
            }
            else if (txGeneral.Input1Type == "CRSF")
            {
                messageToSend += Convert.ToChar(3);
            }
            else if (txGeneral.Input1Type == "u-PPM 14SG")
            {
                messageToSend += Convert.ToChar(4);
            }
            else
            {
                messageToSend += Convert.ToChar(0);
            }

            // Bandwidth is sent as 16, 32 or 50, with Low as the fallback; these are the only
            // three values loadConfiguration accepts at index 45.
            if (rfDetails.bandwidthValue == "Medium")
            {
                messageToSend += Convert.ToChar(32);
            }else if (rfDetails.bandwidthValue == "High")
            {
                messageToSend += Convert.ToChar(50);
            }
            else
            {
                messageToSend += Convert.ToChar(16);
            }


            if (rfDetails.narrowbandChecked)
            {
                messageToSend += Convert.ToChar(1);
            }
            else
            {
                messageToSend += Convert.ToChar(0);
            }

            // A fixed 0 occupies this position.
            messageToSend += Convert.ToChar(0);

            if (txGeneral.UseModelMemory)
            {
                messageToSend += Convert.ToChar(1);
            }
            else
            {
                messageToSend += Convert.ToChar(0);
            }

            // The name is padded with spaces to ten chars, and the padded text is stored back on
            // the view model. A name longer than ten makes padding negative, so the loop does not
            // run and the name is appended as it is.
            var a = 0;
            var padding = 10 - txGeneral.ModelName.Length;
            for (a = 0; a < padding; a++)
            {
                txGeneral.ModelName += " ";
            }
            messageToSend += txGeneral.ModelName;


            // The last char comes from the ExternalConnections view model rather than the general
            // settings.
            var externalConnections = SimpleIoc.Default.GetInstance<ExternalConnections>(serialPort.getPortName());
            if (externalConnections.MavlinkDecodingChecked)
            {
                messageToSend += Convert.ToChar(1);
            }
            else
            {
                messageToSend += Convert.ToChar(0);
            }

            serialPort.SendData(messageToSend);
        }

        /// <summary>
        /// Maps a power label to the number sent for it; PowerStringFromAdcValue holds the same
        /// pairs in reverse. "Auto" is 5000, the mW labels run from 2615 to 3400, and "Max" is
        /// 4000.
        /// </summary>
        private int GetAdcValueFromPowerString(string powerLevel)
        {
            if (powerLevel == "Auto")
            {
                return 5000;
            }
            if (powerLevel == "25 mW")
            {
                return 2615;
            }
            if (powerLevel == "50 mW")
            {
                return 2671;
            }
            if (powerLevel == "100 mW")
            {
                return 2750;
            }
            if (powerLevel == "200 mW")
            {
                return 2850;
            }
            if (powerLevel == "300 mW")
            {
                return 2933;
            }
            if (powerLevel == "400 mW")
            {
                return 3010;
            }
            if (powerLevel == "500 mW")
            {
                return 3090;
            }
            if (powerLevel == "600 mW")
            {
                return 3170;
            }
            if (powerLevel == "700 mW")
            {
                return 3255;
            }
            if (powerLevel == "800 mW")
            {
                return 3400;
            }
            if (powerLevel == "Max")
            {
                return 4000;
            }
            // Other text is used as a raw number if it parses and lies in 0 to 4049: "3100" gives
            // 3100. "4050", "5000" typed as a number, or text that does not parse all give 0,
            // because the FormatException is swallowed by the empty catch.
            try
            {
                if ((Convert.ToInt32(powerLevel) > -1) && (Convert.ToInt32(powerLevel) < 4050))
                {
                    return Convert.ToInt32(powerLevel);
                }
            }
            catch
            {
            }
            return 0;
        }

        /// <summary>
        /// Appends one GetMixNumber_TX code per output, Output1 to Output12 in order, matching the
        /// twelve channel bytes loadConfiguration reads at indexes 6 to 17.
        /// </summary>
        private string channelsMixBuilder(string messageToSend)
        {
            var details = SimpleIoc.Default.GetInstance<TXChannelMixing>(serialPort.getPortName());

            messageToSend += GetMixNumber_TX(details.Output1ComboBoxValue);
            messageToSend += GetMixNumber_TX(details.Output2ComboBoxValue);
            messageToSend += GetMixNumber_TX(details.Output3ComboBoxValue);
            messageToSend += GetMixNumber_TX(details.Output4ComboBoxValue);
            messageToSend += GetMixNumber_TX(details.Output5ComboBoxValue);
            messageToSend += GetMixNumber_TX(details.Output6ComboBoxValue);
            messageToSend += GetMixNumber_TX(details.Output7ComboBoxValue);
            messageToSend += GetMixNumber_TX(details.Output8ComboBoxValue);
            messageToSend += GetMixNumber_TX(details.Output9ComboBoxValue);
            messageToSend += GetMixNumber_TX(details.Output10ComboBoxValue);
            messageToSend += GetMixNumber_TX(details.Output11ComboBoxValue);
            messageToSend += GetMixNumber_TX(details.Output12ComboBoxValue);


            return messageToSend;
        }



        /// <summary>
        /// Maps a receiver output label to its code: "Channel n" becomes n - 1 for channels 1 to
        /// 24, and the special functions use 55 to 67. getPwmString turns these codes back into the
        /// same labels.
        /// </summary>
        private char GetMixNumber(string label)
        {
            switch (label)
            {
                case "Channel 1":
                    return (char) 0;
                case "Channel 2":
                    return (char) 1;
                case "Channel 3":
                    return (char) 2;
                case "Channel 4":
                    return (char) 3;
                case "Channel 5":
                    return (char) 4;
                case "Channel 6":
                    return (char) 5;
                case "Channel 7":
                    return (char) 6;
                case "Channel 8":
                    return (char) 7;
                case "Channel 9":
                    return (char) 8;
                case "Channel 10":
                    return (char) 9;
                case "Channel 11":
                    return (char) 10;
                case "Channel 12":
                    return (char) 11;
                case "Channel 13":
                    return (char) 12;
                case "Channel 14":
                    return (char) 13;
                case "Channel 15":
                    return (char) 14;
                case "Channel 16":
                    return (char) 15;
                case "Channel 17":
                    return (char)16;
                case "Channel 18":
                    return (char)17;
                case "Channel 19":
                    return (char)18;
                case "Channel 20":
                    return (char)19;
                case "Channel 21":
                    return (char)20;
                case "Channel 22":
                    return (char)21;
                case "Channel 23":
                    return (char)22;
                case "Channel 24":
                    return (char)23;
                case "Digital RSSI":
                    return (char) 56;
                case "S-BUS":
                    return (char) 58;
                case "S-BUS inv":
                    return (char) 64;
                case "PPM":
                    return (char) 57;
                case "Analog RSSI":
                    return (char) 55;
                case "GPS RX":
                    return (char) 59;
                case "Spectrum":
                    return (char) 60;
                case "Voltage sensor":
                    return (char) 61;
                case "Serial in":
                    return (char) 62;
                case "Serial out":
                    return (char) 63;
                case "Vector Open Telm":
                    return (char) 65;
                case "Not connected":
                    return (char) 66;
                case "DalteNo OSD":
                    return (char) 67;
                // Unknown labels encode as 0, the same code as "Channel 1".
                default:
                    return (char) 0;
            }
        }


        public void getConfig()
        {
            OnAvailable(false);
            // ConfigurationLoaded is not cleared here. The tick resends $GetC only while it is
            // false and stops the timer once it is true. A later call (after MOLO or REST) keeps
            // the one Tick handler.
            TimerForFirstUse.Tick -= TimerForFirstUse_Tick;
            TimerForFirstUse.Tick += TimerForFirstUse_Tick;
            // The first request goes out at once; the timer only repeats it until a CONF reply has
            // been parsed.
            serialPort.SendData("$GetC");
            TimerForFirstUse.Start();
        }

        private void TimerForFirstUse_Tick(object sender, System.EventArgs e)
        {
            if (!ConfigurationLoaded)
            {
                serialPort.SendData("$GetC");
            }
            else
            {
                TimerForFirstUse.Stop();
            }
        }

        public void getRemoteConfig()
        {
            // The answer arrives with the MIRQ header and is decoded by handleRemoteOutputs.
            serialPort.SendData("$MIRQ");
        }

        public void reboot()
        {
            // No header in SerialPortDataReceived answers a reboot.
            serialPort.SendData("$REBO");
        }

        public void resetHardware()
        {
            // Available drops at once; the REST reply then calls getConfig, and Available returns
            // to true only when the new configuration has been parsed.
            OnAvailable(false);
            serialPort.SendData("$REST");
        }

        public void bindHardware()
        {
            // No reply to a bind request is handled in SerialPortDataReceived.
            serialPort.SendData("$BIND");
        }

        public void loadModel(int val)
        {
            // The model number is appended as one char, so loadModel(3) sends "$MOLO" followed by
            // char 3; Convert.ToChar throws OverflowException for a negative value or one above
            // 65535.
            serialPort.SendData("$MOLO"+Convert.ToChar(val));
        }

        /// <summary>
        /// The byte at index 4 says which block of 20 this message holds; its values go to slots
        /// index * 20 to index * 20 + 19. An index above 4 would write past the 100 slots and
        /// throw.
        /// </summary>
        private void handleSpectrumAnalyser(int[] message)
        {
            var index = message[4];

            for (var i = 0; i < 20; i++)
            {
                spectrumAnalyserData[i + index * 20] = Convert.ToUInt16(message[i + 5]);
            }

            // The array is only raised when block 4, covering slots 80 to 99, arrives, so each
            // event follows the last block of a sweep; the earlier blocks hold whatever was last
            // written to them.
            if (index == 4)
            {
                OnSpectrumAnalyzerData(spectrumAnalyserData);
            }
        }

        /// <summary>
        /// Decodes a MIRQ reply into the labels saveRemoteOutputs encodes, so a page filled from
        /// this event can be written straight back.
        /// </summary>
        private void handleRemoteOutputs(int[] message)
        {
            var remoteOutputsEventArg = new RemoteOutputsEventArg();

            remoteOutputsEventArg.RxCh1Out = getPwmString(message[4]);
            remoteOutputsEventArg.RxCh2Out = getPwmString(message[5]);
            remoteOutputsEventArg.RxCh3Out = getPwmString(message[6]);
            remoteOutputsEventArg.RxCh4Out = getPwmString(message[7]);
            remoteOutputsEventArg.RxCh5Out = getPwmString(message[8]);
            remoteOutputsEventArg.RxCh6Out = getPwmString(message[9]);
            remoteOutputsEventArg.RxCh7Out = getPwmString(message[10]);
            remoteOutputsEventArg.RxCh8Out = getPwmString(message[11]);

            


            // A failsafe code other than 0, 1 or 2 leaves RxFailsafe at whatever
            // RemoteOutputsEventArg starts with.
            switch (message[12])
            {
                case 0:
                    remoteOutputsEventArg.RxFailsafe = "Normal";
                    break;
                case 1:
                    remoteOutputsEventArg.RxFailsafe = "No output";
                    break;
                case 2:
                    remoteOutputsEventArg.RxFailsafe = "Keep position";
                    break;
            }


            // Rebuilt in base 100, the reverse of the split in saveRemoteOutputs: 12 and 34 give
            // 1234.
            remoteOutputsEventArg.VoltageAlarmLimit = message[13] * 100 + message[14];


            OnRemoteOutputs(remoteOutputsEventArg);
        }

        /// <summary>
        /// Parses a 66-byte CONF reply on the receive thread. It raises FirmwareVersion, Id,
        /// TxChOut, Power, Input1Type, UseModelMemory, ModelNameInput, ExternalConnections,
        /// MinorFirmwareVersion, Alarm and Rf in that order, then marks the configuration loaded
        /// and raises Available(true). The RfEventArg is filled in two stages around the other
        /// events and raised last.
        /// </summary>
        private void loadConfiguration(int[] input)
        {
            // Unlike the other multi-byte fields, the version is little-endian and in tenths:
            // bytes 25 and 1 give 25 + 1 * 256 = 281, which becomes 28.1.
            double firmwareVersion = Convert.ToInt32(input[25]) + Convert.ToInt32(input[26]) * 256;
            firmwareVersion /= 10;

            // A version matching neither compatible value hands the port to the firmware-update
            // reboot and returns before anything else is parsed. ConfigurationLoaded stays false,
            // so the first-use timer keeps sending $GetC.
            if ((firmwareVersion != GlobalVariables.CompatibleTXVersionBeta)&&(firmwareVersion != GlobalVariables.CompatibleTXVersionStable))
            {

                var uSBConnector = SimpleIoc.Default.GetInstance<USBConnector>();
                uSBConnector.rebootForFirmwareUpdate(serialPort.getPortName());
                return;
            }

            OnFirmwareVersion(firmwareVersion);

            // The id is read big-endian from indexes 4 and 5: bytes 1 and 65 give 321.
            var id = Convert.ToInt32(input[4] * 256 + input[5]);
            OnId(id);

            // Id 321 is reported with a dialog, queued on the dispatcher because this code runs on
            // the receive thread.
            if (id == 321)
            {

                Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        new MessageBox("Default Id Used").ShowDialog();
                    }));
            }

            var TXChOutEventArg = new TXChOut();

            // Each of the twelve channel bytes is turned into a label by getPwmString_TX, the
            // reverse of GetMixNumber_TX used when saving.
            TXChOutEventArg.Ch1Out = getPwmString_TX(input[6]);
            TXChOutEventArg.Ch2Out = getPwmString_TX(input[7]);
            TXChOutEventArg.Ch3Out = getPwmString_TX(input[8]);
            TXChOutEventArg.Ch4Out = getPwmString_TX(input[9]);
            TXChOutEventArg.Ch5Out = getPwmString_TX(input[10]);
            TXChOutEventArg.Ch6Out = getPwmString_TX(input[11]);
            TXChOutEventArg.Ch7Out = getPwmString_TX(input[12]);
            TXChOutEventArg.Ch8Out = getPwmString_TX(input[13]);
            TXChOutEventArg.Ch9Out = getPwmString_TX(input[14]);
            TXChOutEventArg.Ch10Out = getPwmString_TX(input[15]);
            TXChOutEventArg.Ch11Out = getPwmString_TX(input[16]);
            TXChOutEventArg.Ch12Out = getPwmString_TX(input[17]);

            OnChOut(TXChOutEventArg);

            var powerEventArg = new PowerEventArg();

            powerEventArg.powerSwitch = getPwmString_TX(input[18]);
            // Each power level is rebuilt in base 100: 29 and 33 give 2933, shown as "300 mW".
            powerEventArg.low = PowerStringFromAdcValue(input[19] * 100 + input[20]);
            powerEventArg.mid = PowerStringFromAdcValue(input[21] * 100 + input[22]);
            powerEventArg.high = PowerStringFromAdcValue(input[23] * 100 + input[24]);



            OnPower(powerEventArg);

            var rfProtocolEventArg = new RfEventArg();



            // Codes 1 and 2 both read as "V2". Any other code outside 1 to 4 is reported with a
            // dialog, and the protocol is set to "Unexpected response".
            switch (Convert.ToInt32(input[27]))
            {
                case 1:
                    rfProtocolEventArg.protocol = "V2";
                    break;
                case 2:
                    rfProtocolEventArg.protocol = "V2";
                    break;
                case 3:
                    rfProtocolEventArg.protocol = "V3 bi-directional";
                    break;
                case 4:
                    rfProtocolEventArg.protocol = "Advanced";
                    break;
                default:
                    rfProtocolEventArg.protocol = "Unexpected response";

                    Application.Current.Dispatcher.BeginInvoke(new Action(() => { new MessageBox("Something wrong in recived rf protocol").ShowDialog(); }));
                    break;
            }

           
            rfProtocolEventArg.channelsTransmitted = input[28];
            // Two big-endian bytes in units of 10 baud: 3 and 192 give (768 + 192) * 10 = 9600.
            rfProtocolEventArg.uplinkBaud = (input[29] * 256 + input[30]) * 10;

           

            
            // Code 1 is Normal and 0 is Wideband; every other code is read as Ultra wideband.
            if (input[33] == 1)
            {
                rfProtocolEventArg.selBand = "Normal";
            }
            else if (input[33] == 0)
            {
                rfProtocolEventArg.selBand = "Wideband";
            }
            else
            {
                rfProtocolEventArg.selBand = "Ultra wideband";
            }

            // The external-connection values are gathered across the next several steps and raised
            // as one event further down, after the model fields.
            var externalConnectionsEventArg = new ExternalConnectionsEventArg();

            // Two big-endian bytes in units of 10 baud: 22 and 128 give (5632 + 128) * 10 = 57600.
            externalConnectionsEventArg.baudrate = ((input[40] * 256 + input[41]) * 10);






            // The input type is raised at once as a string rather than stored in the
            // external-connections object; code 0 and any unknown code both read as "PPM".
            if (input[42] == 1)
            {
                OnInput1Type("u-PPM");
            }
            else if (input[42] == 2)
            {
                OnInput1Type("S-bus");
            }
            else if (input[42] == 3)
            {
                OnInput1Type("CRSF");
            }
            else if (input[42] == 4)
            {
                OnInput1Type("u-PPM 14SG");
            }
            else
            {
                OnInput1Type("PPM");
            }

            // SaveExternalConnections writes 0 for anything but "Radio modem", so that comes back
            // as "DalteNo Mavlink".
            if (input[43] == 1)
            {
                externalConnectionsEventArg.bluetooth = "Radio modem";
            }
            else
            {
                externalConnectionsEventArg.bluetooth = "DalteNo Mavlink";
            }

            // Code 1 or 2 picks a named mode; 0 or any other code reads as "DalteNo Mavlink".
            if (input[44] == 1)
            {
                externalConnectionsEventArg.expansionCon = "Radio modem";
            }
            else if (input[44] == 2)
            {
                externalConnectionsEventArg.expansionCon = "Taranis telemetry";
            }
            else
            {
                externalConnectionsEventArg.expansionCon = "DalteNo Mavlink";
            }


            // Code 0 and any unknown code read as "GUI config", the one USB function that
            // SaveExternalConnections saves without a warning.
            if (input[48] == 1)
            {
                externalConnectionsEventArg.usbProtocol = "Radio modem";
            }
            else if (input[48] == 2)
            {
                externalConnectionsEventArg.usbProtocol = "DalteNo Mavlink";
            }
            else
            {
                externalConnectionsEventArg.usbProtocol = "GUI config";
            }

            // Any non-zero byte counts as enabled.
            if (input[50] == 0)
            {
                externalConnectionsEventArg.bluetoothDetRxIdle = false;
            }
            else
            {
                externalConnectionsEventArg.bluetoothDetRxIdle = true;
            }



            if (input[52] == 1)
            {
                OnUseModelMemory(true);
            }
            else
            {
                OnUseModelMemory(false);
            }

            // The name is always read as ten chars from indexes 53 to 62, so the trailing spaces
            // SaveSettings pads with come back as part of the name.
            var modelName = "";
            for (var i = 0; i < 10; i++)
            {
                modelName += Convert.ToChar(input[53 + i]);
            }
            OnModelNameInput(modelName);

            if (input[64] == 0)
            {
                externalConnectionsEventArg.mavLinkEnableTxDecode = false;
            }
            else
            {
                externalConnectionsEventArg.mavLinkEnableTxDecode = true;
            }

            OnExternalConnections(externalConnectionsEventArg);


            // The minor version is in thousandths: a byte of 5 gives 0.005.
            double firmwareVersionMinorValue = Convert.ToInt32(input[65]);
            firmwareVersionMinorValue /= 1000;
            OnMinorFirmwareVersion(firmwareVersionMinorValue);







            var alarmEventArg = new AlarmEventArg();

            // Each test isolates one bit of the flag byte: x % 2 > 0 tests value 1, x % 4 > 1
            // tests value 2, x % 8 > 3 tests 4 and x % 16 > 7 tests 8. For 5: 5 % 2 = 1, so bind
            // mode is on; 5 % 4 = 1, so flight voltage is off; 5 % 8 = 5, so power level is on; 5
            // % 16 = 5, so low RX RSSI is off.
            if ((input[34] % 2) > 0)
            {
                alarmEventArg.bindMode = true;
            }
            else
            {
                alarmEventArg.bindMode = false;
            }
            if ((input[34] % 4) > 1)
            {
                alarmEventArg.flightVoltage = true;
            }
            else
            {
                alarmEventArg.flightVoltage = false;
            }
            if ((input[34] % 8) > 3)
            {
                alarmEventArg.powerLevel = true;
            }
            else
            {
                alarmEventArg.powerLevel = false;
            }
            if ((input[34] % 16) > 7)
            {
                alarmEventArg.lowRxRssi = true;
            }
            else
            {
                alarmEventArg.lowRxRssi = false;
            }

            // The second flag byte is unpacked with the same four tests.
            if ((input[35] % 2) > 0)
            {
                alarmEventArg.ppm = true;
            }
            else
            {
                alarmEventArg.ppm = false;
            }

            if ((input[35] % 4) > 1)
            {
                alarmEventArg.TxVoltage = true;
            }
            else
            {
                alarmEventArg.TxVoltage = false;
            }

            if ((input[35] % 8) > 3)
            {
                alarmEventArg.microPowerMode = true;
            }
            else
            {
                alarmEventArg.microPowerMode = false;
            }

            if ((input[35] % 16) > 7)
            {
                alarmEventArg.servoTestMode = true;
            }
            else
            {
                alarmEventArg.servoTestMode = false;
            }

            // Both alarm limits are read big-endian from two bytes each.
            alarmEventArg.TxVoltageAlarmLimit = input[36] * 256 + input[37];
            alarmEventArg.AlarmLowRssi = input[38] * 256 + input[39];

            OnAlarm(alarmEventArg);


            // Bandwidth must be exactly 16, 32 or 50. Any other value shows a dialog and sets the
            // field to "Error..", but parsing carries on.
            if (input[45] == 16)
            {
                rfProtocolEventArg.bidirBandwidth = "Low";
            }
            else if (input[45] == 32)
            {
                rfProtocolEventArg.bidirBandwidth = "Medium";
            }
            else if (input[45] == 50)
            {
                rfProtocolEventArg.bidirBandwidth = "High";
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { new MessageBox("Something wrong in Bidir bandwidth").ShowDialog(); }));
                rfProtocolEventArg.bidirBandwidth = "Error..";
            }


            if (input[46] == 1)
            {
                rfProtocolEventArg.useNarrowBand = true;
            }
            else
            {
                rfProtocolEventArg.useNarrowBand = false;
            }

            if (input[47] == 1)
            {
                rfProtocolEventArg.useBidir = true;
            }
            else
            {
                rfProtocolEventArg.useBidir = false;
            }

            OnRfProtocol(rfProtocolEventArg);

            // Once this is set, the next first-use tick stops that timer instead of resending
            // $GetC.
            ConfigurationLoaded = true;

            OnAvailable(true);


            // The guard stops a later CONF reply, such as the one after MOLO or REST, from calling
            // Start again on a timer that is already running.
            if(!TimerForRSSI.IsEnabled)
                TimerForRSSI.Start();



        }

        /// <summary>
        /// Reverses GetAdcValueFromPowerString: each exact preset value gets its label. Any other
        /// value from 0 to 4049 is shown as its decimal text, which GetAdcValueFromPowerString
        /// parses back to the same number; anything else becomes "unknown response".
        /// </summary>
        private string PowerStringFromAdcValue(int AdcValue)
        {
            if (AdcValue == 5000)
            {
                return "Auto";
            }
            if (AdcValue == 2615)
            {
                return "25 mW";
            }
            if (AdcValue == 2671)
            {
                return "50 mW";
            }
            if (AdcValue == 2750)
            {
                return "100 mW";
            }
            if (AdcValue == 2850)
            {
                return "200 mW";
            }
            if (AdcValue == 2933)
            {
                return "300 mW";
            }
            if (AdcValue == 3010)
            {
                return "400 mW";
            }
            if (AdcValue == 3090)
            {
                return "500 mW";
            }
            if (AdcValue == 3170)
            {
                return "600 mW";
            }
            if (AdcValue == 3255)
            {
                return "700 mW";
            }
            if (AdcValue == 3400)
            {
                return "800 mW";
            }
            if (AdcValue == 4000)
            {
                return "Max";
            }
            if (AdcValue > -1 && AdcValue < 4050)
            {
                return Convert.ToString(AdcValue);
            }
            return "unknown response";
        }

        /// <summary>
        /// Turns a receiver output code into its label: codes below 50 are "Channel n + 1", so 0
        /// gives "Channel 1" and 23 gives "Channel 24". Codes 55 to 67 are named, and codes 50 to
        /// 54 or above 67 stay "nothing".
        /// </summary>
        private string getPwmString(int ReceivedData)
        {
            var pwmString = "nothing";

            if (ReceivedData < 50)
            {
                pwmString = "Channel " + Convert.ToString(ReceivedData + 1);
            }
            else
            {
                switch (ReceivedData)
                {
                    case 59:
                        pwmString = "GPS RX";
                        break;
                    case 57:
                        pwmString = "PPM";
                        break;
                    case 55:
                        pwmString = "Analog RSSI";
                        break;
                    case 58:
                        pwmString = "S-BUS";
                        break;
                    case 56:
                        pwmString = "Digital RSSI";
                        break;
                    case 60:
                        pwmString = "Spectrum";
                        break;
                    case 61:
                        pwmString = "Voltage sensor";
                        break;
                    case 62:
                        pwmString = "Serial in";
                        break;
                    case 63:
                        pwmString = "Serial out";
                        break;
                    case 64:
                        pwmString = "S-BUS inv";
                        break;
                    case 65:
                        pwmString = "Vector Open Telm";
                        break;
                    case 66:
                        pwmString = "Not connected";
                        break;
                     case 67:
                         pwmString = "DalteNo OSD";
                         break;
                    
                }
            }
            return pwmString;
        }


        /// <summary>
        /// Turns a transmitter channel code into its label: 0 to 24 are "Input 1 ch n + 1", and 25
        /// to 49 are "Input 2 ch n - 24", so 30 gives "Input 2 ch 6". Codes 50 to 53 are switches,
        /// the pot and voltage, and anything else is "Error..".
        /// </summary>
        public string getPwmString_TX(int ReceivedData)
        {
            var pwmString = "Error..";


            if (ReceivedData < 25)
            {
                pwmString = "Input 1 ch " + Convert.ToString(ReceivedData + 1);
            }
            else if (ReceivedData < 50)
            {
                pwmString = "Input 2 ch " + Convert.ToString((ReceivedData + 1) - 25);
            }
            else if (ReceivedData == 50 || ( (ReceivedData == 51) && (serialPort.getHardwareID()!=0x41)) )
            {
                pwmString = "Switch 1";
            }
            else if (ReceivedData == 51)
            {
                pwmString = "Switch 2";
            }
            else if (ReceivedData == 52)
            {
                pwmString = "Rotary pot";
            }
            else if (ReceivedData == 53)
            {
                pwmString = "Voltage";
            }

            return pwmString;
        }

        /// <summary>
        /// The reverse of getPwmString_TX: "Input 1 ch n" gives n - 1 for 1 to 24, and "Input 2 ch
        /// n" gives n + 24 (0x19 to 0x24) for 1 to 12. Unknown labels give 0, the same code as
        /// "Input 1 ch 1".
        /// </summary>
        private char GetMixNumber_TX(string label)
        {
            switch (label)
            {
                case "Input 1 ch 1":
                    return '\x0';
                case "Input 1 ch 2":
                    return '\x1';
                case "Input 1 ch 3":
                    return '\x2';
                case "Input 1 ch 4":
                    return '\x3';
                case "Input 1 ch 5":
                    return '\x4';
                case "Input 1 ch 6":
                    return '\x5';
                case "Input 1 ch 7":
                    return '\x6';
                case "Input 1 ch 8":
                    return '\x7';
                case "Input 1 ch 9":
                    return '\x8';
                case "Input 1 ch 10":
                    return '\x9';
                case "Input 1 ch 11":
                    return '\xA';
                case "Input 1 ch 12":
                    return '\xB';
                case "Input 1 ch 13":
                    return '\xC';
                case "Input 1 ch 14":
                    return '\xD';
                case "Input 1 ch 15":
                    return '\xE';
                case "Input 1 ch 16":
                    return '\xF';
                case "Input 1 ch 17":
                    return '\x10';
                case "Input 1 ch 18":
                    return '\x11';
                case "Input 1 ch 19":
                    return '\x12';
                case "Input 1 ch 20":
                    return '\x13';
                case "Input 1 ch 21":
                    return '\x14';
                case "Input 1 ch 22":
                    return '\x15';
                case "Input 1 ch 23":
                    return '\x16';
                case "Input 1 ch 24":
                    return '\x17';

                case "Input 2 ch 1":
                    return '\x19';
                case "Input 2 ch 2":
                    return '\x1A';
                case "Input 2 ch 3":
                    return '\x1B';
                case "Input 2 ch 4":
                    return '\x1C';
                case "Input 2 ch 5":
                    return '\x1D';
                case "Input 2 ch 6":
                    return '\x1E';
                case "Input 2 ch 7":
                    return '\x1F';
                case "Input 2 ch 8":
                    return '\x20';
                case "Input 2 ch 9":
                    return '\x21';
                case "Input 2 ch 10":
                    return '\x22';
                case "Input 2 ch 11":
                    return '\x23';
                case "Input 2 ch 12":
                    return '\x24';

                case "Switch 1":
                    // These are character literals, so '2' to '5' are codes 50 to 53. "Switch 1"
                    // becomes 51 unless the hardware ID is 0x41, where it becomes 50; each choice
                    // reads back as "Switch 1" through getPwmString_TX.
                    if (serialPort.getHardwareID() != 0x41)
                        return '3';
                    else
                    return '2';

                case "Switch 2":
                    return '3';

                case "Rotary pot":
                    return '4';


                case "Voltage":
                    return '5';

                default:
                    return '\x0';
            }
        }

        public void startSpectrumAnalyzer()
        {

            // Sends are queued on the application dispatcher like the RSSI poll; while the
            // analyser runs, its data arrives as SPEE messages handled by handleSpectrumAnalyser.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    serialPort.SendData("$SPEC");
                }));
        }

        public void stopSpectrumAnalyzer()
        {

            // Queued the same way as the start command; no reply header for stopping is handled
            // here.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    serialPort.SendData("$SPDI");
                }));

        }

        /// <summary>
        /// Stops the RSSI poll and drops every subscriber of this class's events, so later replies
        /// raise nothing.
        /// </summary>
        protected override void cleanup()
        {
            TimerForRSSI.Stop();
            //To avoid any memory leak or problem with multi thread safety, lets remove all event here.
            //This has to be paired with the WPF Items removal to work
            SpectrumAnalyzerData = null;
            TxChOut = null;
            Rf = null;
            Alarm = null;
            RemoteOutputs = null;
            SDInfo = null;
            Power = null;
            ExternalConnections = null;
            Id = null;
            FirmwareVersion = null;
            RSSI = null;
            Available = null;
            Input1Type = null;
            ModelNameInput = null;
            UseModelMemory = null;
            Telementery = null;
            MinorFirmwareVersion = null;
        }

        /// <summary>
        /// Fills the RF, power and external-connection pages by raising Rf, Power and
        /// ExternalConnections with fixed values; nothing is sent to the transmitter. Narrowband,
        /// the power switch and Mavlink decoding keep their current view-model values. This preset
        /// uses bidirectional mode, 12 channels, 9600 uplink baud and Auto at every power level.
        /// </summary>
        public void BasicTelemetryPreset()
        {
            var ViewModelRf = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Rf>(serialPort.getPortName());

            var rfArgs = new RfEventArg();
            rfArgs.protocol = "Advanced";
            rfArgs.selBand = "Normal";
            rfArgs.useBidir = true;
            rfArgs.channelsTransmitted = 12;
            rfArgs.bidirBandwidth = "Low";
            rfArgs.uplinkBaud = 9600;
            rfArgs.useNarrowBand = ViewModelRf.narrowbandChecked;
            OnRfProtocol(rfArgs);

            var ViewModelPower = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Power>(serialPort.getPortName());

            var rfPower = new PowerEventArg();
            rfPower.low = "Auto";
            rfPower.mid = "Auto";
            rfPower.high = "Auto";
            rfPower.powerSwitch = ViewModelPower.PowerSwitchValue;
            OnPower(rfPower);

            var ViewModelExternalConnections = SimpleIoc.Default.GetInstance<ExternalConnections>(serialPort.getPortName());

            var externalConnectionsArgs = new ExternalConnectionsEventArg();
            externalConnectionsArgs.bluetooth = "DalteNo Mavlink";
            externalConnectionsArgs.expansionCon = "Taranis telemetry";
            externalConnectionsArgs.usbProtocol = "GUI config";
            externalConnectionsArgs.bluetoothDetRxIdle = true;
            externalConnectionsArgs.baudrate = 57600;
            externalConnectionsArgs.mavLinkEnableTxDecode = ViewModelExternalConnections.MavlinkDecodingChecked;

            OnExternalConnections(externalConnectionsArgs);
        }

        /// <summary>
        /// The same as BasicTelemetryPreset except that bidirectional mode is off and the three
        /// power levels are fixed at 100, 300 and 800 mW instead of Auto.
        /// </summary>
        public void BasicNoTelemetryPreset()
        {
            var ViewModelRf = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Rf>(serialPort.getPortName());

            var rfArgs = new RfEventArg();
            rfArgs.protocol = "Advanced";
            rfArgs.selBand = "Normal";
            rfArgs.useBidir = false;
            rfArgs.channelsTransmitted = 12;
            rfArgs.bidirBandwidth = "Low";
            rfArgs.uplinkBaud = 9600;
            rfArgs.useNarrowBand = ViewModelRf.narrowbandChecked;
            OnRfProtocol(rfArgs);

            var ViewModelPower = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Power>(serialPort.getPortName());

            var rfPower = new PowerEventArg();
            rfPower.low = "100 mW";
            rfPower.mid = "300 mW";
            rfPower.high = "800 mW";
            rfPower.powerSwitch = ViewModelPower.PowerSwitchValue;
            OnPower(rfPower);

            var ViewModelExternalConnections = SimpleIoc.Default.GetInstance<ExternalConnections>(serialPort.getPortName());

            var externalConnectionsArgs = new ExternalConnectionsEventArg();
            externalConnectionsArgs.bluetooth = "DalteNo Mavlink";
            externalConnectionsArgs.expansionCon = "Taranis telemetry";
            externalConnectionsArgs.usbProtocol = "GUI config";
            externalConnectionsArgs.bluetoothDetRxIdle = true;
            externalConnectionsArgs.baudrate = 57600;
            externalConnectionsArgs.mavLinkEnableTxDecode = ViewModelExternalConnections.MavlinkDecodingChecked;

            OnExternalConnections(externalConnectionsArgs);

        }

        /// <summary>
        /// Like BasicTelemetryPreset with bidirectional mode on and Auto power, but the uplink baud
        /// drops to 4800.
        /// </summary>
        public void longRangeTelemetryPreset()
        {
            var ViewModelRf = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Rf>(serialPort.getPortName());

            var rfArgs = new RfEventArg();
            rfArgs.protocol = "Advanced";
            rfArgs.selBand = "Normal";
            rfArgs.useBidir = true;
            rfArgs.channelsTransmitted = 12;
            rfArgs.bidirBandwidth = "Low";
            rfArgs.uplinkBaud = 4800;
            rfArgs.useNarrowBand = ViewModelRf.narrowbandChecked;
            OnRfProtocol(rfArgs);

            var ViewModelPower = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Power>(serialPort.getPortName());

            var rfPower = new PowerEventArg();
            rfPower.low = "Auto";
            rfPower.mid = "Auto";
            rfPower.high = "Auto";
            rfPower.powerSwitch = ViewModelPower.PowerSwitchValue;
            OnPower(rfPower);

            var ViewModelExternalConnections = SimpleIoc.Default.GetInstance<ExternalConnections>(serialPort.getPortName());

            var externalConnectionsArgs = new ExternalConnectionsEventArg();
            externalConnectionsArgs.bluetooth = "DalteNo Mavlink";
            externalConnectionsArgs.expansionCon = "Taranis telemetry";
            externalConnectionsArgs.usbProtocol = "GUI config";
            externalConnectionsArgs.bluetoothDetRxIdle = true;
            externalConnectionsArgs.baudrate = 57600;
            externalConnectionsArgs.mavLinkEnableTxDecode = ViewModelExternalConnections.MavlinkDecodingChecked;

            OnExternalConnections(externalConnectionsArgs);
        }

        /// <summary>
        /// Uplink baud 4800 with bidirectional mode off and power levels of 100, 300 and 800 mW;
        /// the external-connection values are the same fixed set as in the basic presets.
        /// </summary>
        public void longRangeNoTelemetryPreset()
        {
            var ViewModelRf = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Rf>(serialPort.getPortName());

            var rfArgs = new RfEventArg();
            rfArgs.protocol = "Advanced";
            rfArgs.selBand = "Normal";
            rfArgs.useBidir = false;
            rfArgs.channelsTransmitted = 12;
            rfArgs.bidirBandwidth = "Low";
            rfArgs.uplinkBaud = 4800;
            rfArgs.useNarrowBand = ViewModelRf.narrowbandChecked;
            OnRfProtocol(rfArgs);

            var ViewModelPower = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Power>(serialPort.getPortName());

            var rfPower = new PowerEventArg();
            rfPower.low = "100 mW";
            rfPower.mid = "300 mW";
            rfPower.high = "800 mW";
            rfPower.powerSwitch = ViewModelPower.PowerSwitchValue;
            OnPower(rfPower);

            var ViewModelExternalConnections = SimpleIoc.Default.GetInstance<ExternalConnections>(serialPort.getPortName());

            var externalConnectionsArgs = new ExternalConnectionsEventArg();
            externalConnectionsArgs.bluetooth = "DalteNo Mavlink";
            externalConnectionsArgs.expansionCon = "Taranis telemetry";
            externalConnectionsArgs.usbProtocol = "GUI config";
            externalConnectionsArgs.bluetoothDetRxIdle = true;
            externalConnectionsArgs.baudrate = 57600;
            externalConnectionsArgs.mavLinkEnableTxDecode = ViewModelExternalConnections.MavlinkDecodingChecked;

            OnExternalConnections(externalConnectionsArgs);
        }

        /// <summary>
        /// Sends fewer channels at a higher uplink rate: 8 channels at 38400, with bidirectional
        /// mode on and Auto power.
        /// </summary>
        public void fastResponseTelemetryPreset()
        {
            var ViewModelRf = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Rf>(serialPort.getPortName());

            var rfArgs = new RfEventArg();
            rfArgs.protocol = "Advanced";
            rfArgs.selBand = "Normal";
            rfArgs.useBidir = true;
            rfArgs.channelsTransmitted = 8;
            rfArgs.bidirBandwidth = "Low";
            rfArgs.uplinkBaud = 38400;
            rfArgs.useNarrowBand = ViewModelRf.narrowbandChecked;
            OnRfProtocol(rfArgs);

            var ViewModelPower = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Power>(serialPort.getPortName());

            var rfPower = new PowerEventArg();
            rfPower.low = "Auto";
            rfPower.mid = "Auto";
            rfPower.high = "Auto";
            rfPower.powerSwitch = ViewModelPower.PowerSwitchValue;
            OnPower(rfPower);

            var ViewModelExternalConnections = SimpleIoc.Default.GetInstance<ExternalConnections>(serialPort.getPortName());

            var externalConnectionsArgs = new ExternalConnectionsEventArg();
            externalConnectionsArgs.bluetooth = "DalteNo Mavlink";
            externalConnectionsArgs.expansionCon = "Taranis telemetry";
            externalConnectionsArgs.usbProtocol = "GUI config";
            externalConnectionsArgs.bluetoothDetRxIdle = true;
            externalConnectionsArgs.baudrate = 57600;
            externalConnectionsArgs.mavLinkEnableTxDecode = ViewModelExternalConnections.MavlinkDecodingChecked;

            OnExternalConnections(externalConnectionsArgs);

        }

        /// <summary>
        /// Eight channels at 38400 with bidirectional mode off and power levels of 100, 300 and 800
        /// mW.
        /// </summary>
        public void fastResponseNoTelemetryPreset()
        {
            var ViewModelRf = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Rf>(serialPort.getPortName());

            var rfArgs = new RfEventArg();
            rfArgs.protocol = "Advanced";
            rfArgs.selBand = "Normal";
            rfArgs.useBidir = false;
            rfArgs.channelsTransmitted = 8;
            rfArgs.bidirBandwidth = "Low";
            rfArgs.uplinkBaud = 38400;
            rfArgs.useNarrowBand = ViewModelRf.narrowbandChecked;
            OnRfProtocol(rfArgs);

            var ViewModelPower = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Power>(serialPort.getPortName());

            var rfPower = new PowerEventArg();
            rfPower.low = "100 mW";
            rfPower.mid = "300 mW";
            rfPower.high = "800 mW";
            rfPower.powerSwitch = ViewModelPower.PowerSwitchValue;
            OnPower(rfPower);

            var ViewModelExternalConnections = SimpleIoc.Default.GetInstance<ExternalConnections>(serialPort.getPortName());

            var externalConnectionsArgs = new ExternalConnectionsEventArg();
            externalConnectionsArgs.bluetooth = "DalteNo Mavlink";
            externalConnectionsArgs.expansionCon = "Taranis telemetry";
            externalConnectionsArgs.usbProtocol = "GUI config";
            externalConnectionsArgs.bluetoothDetRxIdle = true;
            externalConnectionsArgs.baudrate = 57600;
            externalConnectionsArgs.mavLinkEnableTxDecode = ViewModelExternalConnections.MavlinkDecodingChecked;

            OnExternalConnections(externalConnectionsArgs);
        }

        /// <summary>
        /// Raises exactly the same values as BasicTelemetryPreset: bidirectional mode on, 12
        /// channels, 9600 uplink baud and Auto power.
        /// </summary>
        public void eagleTreePreset()
        {
            var ViewModelRf = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Rf>(serialPort.getPortName());

            var rfArgs = new RfEventArg();
            rfArgs.protocol = "Advanced";
            rfArgs.selBand = "Normal";
            rfArgs.useBidir = true;
            rfArgs.channelsTransmitted = 12;
            rfArgs.bidirBandwidth = "Low";
            rfArgs.uplinkBaud = 9600;
            rfArgs.useNarrowBand = ViewModelRf.narrowbandChecked;
            OnRfProtocol(rfArgs);

            var ViewModelPower = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Power>(serialPort.getPortName());

            var rfPower = new PowerEventArg();
            rfPower.low = "Auto";
            rfPower.mid = "Auto";
            rfPower.high = "Auto";
            rfPower.powerSwitch = ViewModelPower.PowerSwitchValue;
            OnPower(rfPower);

            var ViewModelExternalConnections = SimpleIoc.Default.GetInstance<ExternalConnections>(serialPort.getPortName());

            var externalConnectionsArgs = new ExternalConnectionsEventArg();
            externalConnectionsArgs.bluetooth = "DalteNo Mavlink";
            externalConnectionsArgs.expansionCon = "Taranis telemetry";
            externalConnectionsArgs.usbProtocol = "GUI config";
            externalConnectionsArgs.bluetoothDetRxIdle = true;
            externalConnectionsArgs.baudrate = 57600;
            externalConnectionsArgs.mavLinkEnableTxDecode = ViewModelExternalConnections.MavlinkDecodingChecked;

            OnExternalConnections(externalConnectionsArgs);
        }

        /// <summary>
        /// The only preset that selects "High" bidirectional bandwidth and sets Bluetooth to "Radio
        /// modem"; it runs 12 channels at 38400 with Auto power.
        /// </summary>
        public void mavlinkPreset()
        {
            var ViewModelRf = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Rf>(serialPort.getPortName());

            var rfArgs = new RfEventArg();
            rfArgs.protocol = "Advanced";
            rfArgs.selBand = "Normal";
            rfArgs.useBidir = true;
            rfArgs.channelsTransmitted = 12;
            rfArgs.bidirBandwidth = "High";
            rfArgs.uplinkBaud = 38400;
            rfArgs.useNarrowBand = ViewModelRf.narrowbandChecked;
            OnRfProtocol(rfArgs);

            var ViewModelPower = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Power>(serialPort.getPortName());

            var rfPower = new PowerEventArg();
            rfPower.low = "Auto";
            rfPower.mid = "Auto";
            rfPower.high = "Auto";
            rfPower.powerSwitch = ViewModelPower.PowerSwitchValue;
            OnPower(rfPower);

            var ViewModelExternalConnections = SimpleIoc.Default.GetInstance<ExternalConnections>(serialPort.getPortName());

            var externalConnectionsArgs = new ExternalConnectionsEventArg();
            externalConnectionsArgs.bluetooth = "Radio modem";
            externalConnectionsArgs.expansionCon = "Taranis telemetry";
            externalConnectionsArgs.usbProtocol = "GUI config";
            externalConnectionsArgs.bluetoothDetRxIdle = true;
            externalConnectionsArgs.baudrate = 57600;
            externalConnectionsArgs.mavLinkEnableTxDecode = ViewModelExternalConnections.MavlinkDecodingChecked;

            OnExternalConnections(externalConnectionsArgs);
        }

        /// <summary>
        /// Eight channels at 38400 with bidirectional mode on and Auto power. Unlike the earlier
        /// presets, it keeps the current USB function and RX-idle setting from the view model
        /// instead of forcing "GUI config" and true.
        /// </summary>
        public void chopterRaceTelemetryPreset()
        {
            var ViewModelRf = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Rf>(serialPort.getPortName());

            var rfArgs = new RfEventArg();
            rfArgs.protocol = "Advanced";
            rfArgs.selBand = "Normal";
            rfArgs.useBidir = true;
            rfArgs.channelsTransmitted = 8;
            rfArgs.bidirBandwidth = "Low";
            rfArgs.uplinkBaud = 38400;
            rfArgs.useNarrowBand = ViewModelRf.narrowbandChecked;
            OnRfProtocol(rfArgs);

            var ViewModelPower = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Power>(serialPort.getPortName());

            var rfPower = new PowerEventArg();
            rfPower.low = "Auto";
            rfPower.mid = "Auto";
            rfPower.high = "Auto";
            rfPower.powerSwitch = ViewModelPower.PowerSwitchValue;
            OnPower(rfPower);

            var ViewModelExternalConnections = SimpleIoc.Default.GetInstance<ExternalConnections>(serialPort.getPortName());

            var externalConnectionsArgs = new ExternalConnectionsEventArg();
            externalConnectionsArgs.bluetooth = "DalteNo Mavlink";
            externalConnectionsArgs.expansionCon = "Taranis telemetry";
            externalConnectionsArgs.usbProtocol = ViewModelExternalConnections.UsbFunctionValue;
            externalConnectionsArgs.bluetoothDetRxIdle = ViewModelExternalConnections.AutoDetectRXIdleChecked;
            externalConnectionsArgs.baudrate = 57600;
            externalConnectionsArgs.mavLinkEnableTxDecode = ViewModelExternalConnections.MavlinkDecodingChecked;

            OnExternalConnections(externalConnectionsArgs);
        }

        /// <summary>
        /// Eight channels at 38400 with bidirectional mode off and power levels of 300, 600 and 800
        /// mW. Like the telemetry race preset, it keeps the current USB function and RX-idle
        /// setting.
        /// </summary>
        public void chopterRaceNoTelemetryPreset()
        {
            var ViewModelRf = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Rf>(serialPort.getPortName());

            var rfArgs = new RfEventArg();
            rfArgs.protocol = "Advanced";
            rfArgs.selBand = "Normal";
            rfArgs.useBidir = false;
            rfArgs.channelsTransmitted = 8;
            rfArgs.bidirBandwidth = "Low";
            rfArgs.uplinkBaud = 38400;
            rfArgs.useNarrowBand = ViewModelRf.narrowbandChecked;
            OnRfProtocol(rfArgs);

            var ViewModelPower = SimpleIoc.Default.GetInstance<DalteNo.ViewModel.Power>(serialPort.getPortName());

            var rfPower = new PowerEventArg();
            rfPower.low = "300 mW";
            rfPower.mid = "600 mW";
            rfPower.high = "800 mW";
            rfPower.powerSwitch = ViewModelPower.PowerSwitchValue;
            OnPower(rfPower);

            var ViewModelExternalConnections = SimpleIoc.Default.GetInstance<ExternalConnections>(serialPort.getPortName());

            var externalConnectionsArgs = new ExternalConnectionsEventArg();
            externalConnectionsArgs.bluetooth = "DalteNo Mavlink";
            externalConnectionsArgs.expansionCon = "Taranis telemetry";
            externalConnectionsArgs.usbProtocol = ViewModelExternalConnections.UsbFunctionValue;
            externalConnectionsArgs.bluetoothDetRxIdle = ViewModelExternalConnections.AutoDetectRXIdleChecked;
            externalConnectionsArgs.baudrate = 57600;
            externalConnectionsArgs.mavLinkEnableTxDecode = ViewModelExternalConnections.MavlinkDecodingChecked;

            OnExternalConnections(externalConnectionsArgs);
        }
    }
}
