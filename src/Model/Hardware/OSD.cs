/*
 * Talks to an on-screen display board over a serial port using short ASCII-tagged messages.
 * Requests start with '$' and a four-letter tag, replies start with the bare tag, and most replies
 * carry a page byte at index 4. Loading runs as a chain of replies. $GECO returns the settings,
 * each position page requests the next one, position page 2 starts the style pages, and style page
 * 1 marks the load complete and asks for the screen number. Saving runs the same way on
 * acknowledgements: SAPO replies step through position pages 1 and 2 and then the settings, SACO
 * starts the style pages, and the last SAST signals that saving has finished. The steps share the
 * per-port OSDPositions and OSDSettings from SimpleIoc and the ConfigurationLoaded flag.
 */
using DalteNo.Model.Exceptions;
using System.Linq;
using System.Reflection;
using System.Windows;
using DalteNo.ViewModel;
using System.IO.Ports;
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Ioc;
using System.Text;

namespace DalteNo.Model.Hardware {


    /// <summary>
    /// There is one instance per serial port. Every OSDPositions and OSDSettings lookup in this
    /// class uses the port's name as the SimpleIoc key, so all steps of a load or save read and
    /// write the same objects.
    /// </summary>
    class OSD : BaseHardware {
        /*
        * Events
        */
        public event EventHandler<EventArgs.OSDPositionEventArgs0> OSDPosition0;
        /// <summary>
        /// Each page event carries one block of decoded coordinates. The events are raised on
        /// whatever thread ran the handler, which is the serial receive thread when a reply
        /// triggered it.
        /// </summary>
        public event EventHandler<EventArgs.OSDPositionEventArgs1> OSDPosition1;
        public event EventHandler<EventArgs.OSDPositionEventArgs2> OSDPosition2;
        public event EventHandler<EventArgs.OSDConfigEventArgs> OSDConfig;
        public event EventHandler<EventArgs.OSDStyleEventArgs0> OSDStyle0;
        public event EventHandler<EventArgs.OSDStyleEventArgs1> OSDStyle1;
        /// <summary>
        /// Raised with false when a load begins (getConfig or a LOSC reply). Raised with true from
        /// handleStyle1, once the last style page has been decoded.
        /// </summary>
        public event EventHandler<bool> Available;
        /// <summary>
        /// Raised by handleConfig with the decoded version. It is raised even when the version
        /// matched neither compatible value and a firmware reboot was requested.
        /// </summary>
        public event EventHandler<double> FirmwareVersion;
        /// <summary>
        /// Raised with byte 4 of a GESC reply. That reply is the final step of the load chain.
        /// </summary>
        public event EventHandler<int> ScreenNumber;

        /// <summary>
        /// Routes every chunk the underlying port receives through SerialPortDataReceived. The
        /// constructor sends nothing; loading starts with getConfig.
        /// </summary>
        public OSD(CustomSerialPort serialPort) {
            this.serialPort = serialPort;
            this.serialPort._serialPort.DataReceived += new SerialDataReceivedEventHandler(this.SerialPortDataReceived);
            Available?.Invoke(this, false);
        }

        /// <summary>
        /// Starts a full load. The first $GECO is repeated by TimerForFirstUse on each tick until
        /// ConfigurationLoaded is true. After the first reply arrives, the rest of the chain is
        /// driven by replies, not by the timer.
        /// </summary>
        public void getConfig() {
            Available?.Invoke(this, false);
            // A reload after LOFA keeps the one Tick handler.
            TimerForFirstUse.Tick -= TimerForFirstUse_Tick;
            TimerForFirstUse.Tick += TimerForFirstUse_Tick;
            serialPort.SendData("$GECO");
            TimerForFirstUse.Start();
        }

        /// <summary>
        /// Only the first request of the chain is re-sent here. If ConfigurationLoaded is already
        /// true from an earlier load, the first tick stops the timer straight away.
        /// </summary>
        private void TimerForFirstUse_Tick(object sender, System.EventArgs e) {
            if (!ConfigurationLoaded) {
                serialPort.SendData("$GECO");
                return;
            }
            TimerForFirstUse.Stop();
        }

        /// <summary>
        /// Entry point of the save chain. The video format check repeats the one in saveConfig, so
        /// a missing format is reported before any position page is written, instead of after pages
        /// 0 to 2 have already gone out.
        /// </summary>
        public void SaveSettings() {
            OSDPositions positions = SimpleIoc.Default.GetInstance<OSDPositions>(serialPort.getPortName());
            if (positions.VideoFormat == null || positions.VideoFormat == "Auto") {
                new Other.MessageBox("Video format is not set. Please set this under Settings -> OSD setup in the dropdown just above the large picture.").ShowDialog();
                return;
            }
            // Only page 0 is sent here. Every later save step is started by the device's
            // acknowledgement, in SerialPortDataReceived.
            savePositions();
        }

        /// <summary>
        /// Runs on the thread SerialPort raises DataReceived on, not the UI thread. A message is
        /// taken once it has arrived in full (readReply), starting with its four-letter id.
        /// </summary>
        protected override void SerialPortDataReceived(object sender, SerialDataReceivedEventArgs e) {
            int[] reply = readReply();

            // Until then nothing is handled; the bytes wait for the rest of the message.
            if (reply == null) {
                return;
            }

            // Each int in the reply is one received byte, so four casts to char rebuild the ASCII
            // tag.
            string tag = (((char)reply[0]).ToString() + ((char)reply[1]).ToString() + ((char)reply[2]).ToString() + ((char)reply[3]).ToString());
            // GEPO and GEPE are decoded the same way, with byte 4 choosing the page handler. A
            // page value other than 0, 1 or 2 falls through and the reply is dropped.
            if (tag == "GEPO" || tag == "GEPE") {
                if (reply[4] == 0) {
                    handlePositions0(reply);
                    return;
                } else if (reply[4] == 1) {
                    handlePositions1(reply);
                    return;
                } else if (reply[4] == 2) {
                    handlePositions2(reply);
                    return;
                }
            } else if (tag == "GECO") {
                handleConfig(reply);
                return;
            } else if (tag == "LOFA") {
                getConfig();
                return;
            } else if (tag == "GEST") {
                if (reply[4] == 0) {
                    handleStyle0(reply);
                    return;
                } else if (reply[4] == 1) {
                    handleStyle1(reply);
                    return;
                }
            } else if (tag == "SAPO") {
                // Byte 4 is compared with the position page that was just sent, and the next step
                // goes out. Page 0 leads to page 1, page 1 to page 2, and page 2 to the settings.
                if (reply[4] == 0) {
                    savePositions1();
                    return;
                } else if (reply[4] == 1) {
                    savePositions2();
                    return;
                } else if (reply[4] == 2) {
                    // saveConfig throws WrongInputException before sending anything when the video
                    // format is unset, "Auto" or unknown. The chain then ends here without a SACO,
                    // so no style page is saved and no settings-saved signal is raised. The box is
                    // shown through the dispatcher because this code runs on the receive thread
                    // and WPF windows need the UI thread.
                    try {
                        saveConfig();
                    } catch (WrongInputException) {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => { new Other.MessageBox("Something went wrong when trying to save positions").Show(); }));
                    }
                    return;
                }
            } else if (tag == "SACO") {
                // The settings acknowledgement has no page byte (replyLength gives it 4 bytes). It
                // leads straight into style page 0.
                saveStyle0();
                return;
            } else if (tag == "SAST") {
                // Style page 0 being stored sends page 1, and page 1 being stored ends the save.
                if (reply[4] == 0) {
                    saveStyle1();
                    return;
                } else if (reply[4] == 1) {
                    EmitSettingsSaved();
                    return;
                }
            } else if (tag == "LOSC") {
                // After switchScreen, the whole configuration is reloaded starting from $GECO. The
                // retry timer is not restarted on this path, and Available stays false until
                // handleStyle1 runs.
                Available?.Invoke(this, false);
                serialPort.SendData("$GECO");
                return;
            } else if (tag == "GESC") {
                ScreenNumber?.Invoke(this, reply[4]);
                return;
            }
        }

        /// <summary>
        /// The bytes each handler reads: the settings up to the call sign's last byte at 50, a
        /// position page 14 items of 4 bytes from 5 (page 2: 9 items), a style page 28 items of 2
        /// bytes from 5 (page 1: 9 items), and the page or screen byte 4 of SAPO, SAST and GESC.
        /// </summary>
        protected override int replyLength(string tag, int[] reply) {
            // While only the four tag bytes have arrived, page is -1. GEPO, GEPE and GEST then
            // take their longer 61-byte length until byte 4 shows page 2 or page 1.
            int page = reply.Length > 4 ? reply[4] : -1;
            if (tag == "GECO") {
                return 51;
            } else if (tag == "GEPO" || tag == "GEPE") {
                return page == 2 ? 41 : 61;
            } else if (tag == "GEST") {
                return page == 1 ? 23 : 61;
            } else if (tag == "SAPO" || tag == "SAST" || tag == "GESC") {
                return 5;
            }
            // SACO, LOFA, LOSC and any unknown tag are treated as the four tag bytes only.
            return 4;
        }

        /// <summary>
        /// Sends $SAST page 0 with one style byte and one zero byte per property of
        /// OSDStyleEventArgs0, matched by name to positions.informations. An item with no entry
        /// gets two zeros, so later items keep their offsets. With the 28 items handleStyle0 reads,
        /// 6 header bytes plus 28 pairs fill the 62-byte buffer exactly. Items go out in
        /// GetProperties order, which has to match the order handleStyle0 reads them.
        /// </summary>
        private void saveStyle0() {
            byte[] buffer = new byte[62];
            int i = 0;
            OSDPositions positions = SimpleIoc.Default.GetInstance<OSDPositions>(serialPort.getPortName());
            buffer[i++] = (byte)'$';
            buffer[i++] = (byte)'S';
            buffer[i++] = (byte)'A';
            buffer[i++] = (byte)'S';
            buffer[i++] = (byte)'T';
            buffer[i++] = 0;
            PropertyInfo[] properties = typeof(EventArgs.OSDStyleEventArgs0).GetProperties();
            for (int j = 0; j < properties.Length; j++) {
                PropertyInfo prop = properties[j];
                if (positions.informations.FirstOrDefault(c => c.Name == prop.Name) != null) {
                    OSDInformation info = positions.informations.FirstOrDefault(c => c.Name == prop.Name);
                    int size = 0;
                    // A hidden item is sent with size 0, but its alignment and design bits are
                    // still set.
                    if (info.Visibil != Visibility.Visible) {
                        size = 0;
                    } else {
                        // Any font size other than Small or Medium is sent as 3 on this page.
                        if (info.FontSize == "Small") size = 1;
                        else if (info.FontSize == "Medium") size = 2;
                        else size = 3;
                    }
                    int align = 0;
                    if (info.Align == "Right") align = 1;
                    int exp = 1;
                    // Any design text other than the three listed is sent as 2, the same value as
                    // "Units".
                    if (info.Design == "Plain number") exp = 0;
                    else if (info.Design == "Expression") exp = 1;
                    else if (info.Design == "Units") exp = 2;
                    else exp = 2;

                    buffer[i++] = SetStyle(size, align, exp);
                    buffer[i++] = 0;
                } else {
                    buffer[i++] = 0;
                    buffer[i++] = 0;
                }
            }
            // Code page 437 maps each byte to one character, so the string carries all 62 byte
            // values, zeros included, to SendData.
            string message = Encoding.GetEncoding(437).GetString(buffer);
            serialPort.SendData(message);
        }

        /// <summary>
        /// Same encoding as saveStyle0 but for page 1, which is sent after the device stores page
        /// 0. Its nine items use 6 + 18 = 24 bytes, and the rest of the 62-byte buffer is sent as
        /// zeros.
        /// </summary>
        private void saveStyle1() {
            byte[] buffer = new byte[62];
            int i = 0;
            OSDPositions positions = SimpleIoc.Default.GetInstance<OSDPositions>(serialPort.getPortName());
            buffer[i++] = (byte)'$';
            buffer[i++] = (byte)'S';
            buffer[i++] = (byte)'A';
            buffer[i++] = (byte)'S';
            buffer[i++] = (byte)'T';
            buffer[i++] = 1;
            PropertyInfo[] properties = typeof(EventArgs.OSDStyleEventArgs1).GetProperties();
            for (int j = 0; j < properties.Length; j++) {
                PropertyInfo prop = properties[j];
                if (positions.informations.FirstOrDefault(c => c.Name == prop.Name) != null) {
                    OSDInformation info = positions.informations.FirstOrDefault(c => c.Name == prop.Name);
                    int size = 0;
                    if (info.Visibil != Visibility.Visible) {
                        size = 0;
                    } else {
                        // Unlike page 0, an unrecognized font size on this page is sent as 1.
                        if (info.FontSize == "Small") size = 1;
                        else if (info.FontSize == "Medium") size = 2;
                        else if (info.FontSize == "Large") size = 3;
                        else size = 1;
                    }
                    int align = 0;
                    if (info.Align == "Right") {
                        align = 1;
                    }
                    int exp = 1;
                    if (info.Design == "Plain number") exp = 0;
                    else if (info.Design == "Expression") exp = 1;
                    else if (info.Design == "Units") exp = 2;
                    else exp = 2;

                    buffer[i++] = SetStyle(size, align, exp);
                    buffer[i++] = 0;
                }else {
                    buffer[i++] = 0;
                    buffer[i++] = 0;
                }
            }
            string message = Encoding.GetEncoding(437).GetString(buffer);
            serialPort.SendData(message);
        }

        /// <summary>
        /// Packs one style byte: size in bits 0–1 (0 means hidden), alignment in bit 3, and design
        /// in bits 5–6. Example: Medium, Right, Units gives 2 + 1×8 + 2×32 = 74.
        /// </summary>
        private byte SetStyle(int size,int align,int exp) {
            //align is left by default 
            return (byte)(size + align * 8 + exp * 32);
        }

        /// <summary>
        /// Sends $SAPO page 0 with four bytes per property of OSDPositionEventArgs0: X then Y, each
        /// low byte first. For example, X = 300 goes out as 44, 1. Properties are taken in
        /// GetProperties order, which has to match the order handlePositions0 reads them. An item
        /// with no matching entry gets four zeros, so later items keep their offsets.
        /// </summary>
        private void savePositions() {
            OSDPositions positions = SimpleIoc.Default.GetInstance<OSDPositions>(serialPort.getPortName());

            byte[] buffer = new byte[62]; //Save 3 * 20 bytes OSD informations and 2 extra at the end
            int i = 0;
            buffer[i++] = (byte)'$';
            buffer[i++] = (byte)'S';
            buffer[i++] = (byte)'A';
            buffer[i++] = (byte)'P';
            buffer[i++] = (byte)'O';
            buffer[i++] = (byte)Convert.ToChar(0);
            PropertyInfo[] properties = typeof(EventArgs.OSDPositionEventArgs0).GetProperties();
            for (int j = 0; j < properties.Length; j++) {
                PropertyInfo prop = properties[j];
                if (positions.informations.FirstOrDefault(c => c.Name == prop.Name) != null) {
                    buffer[i++] = (byte)(positions.informations.First(c => c.Name == prop.Name).X % 256);
                    buffer[i++] = (byte)(positions.informations.First(c => c.Name == prop.Name).X / 256);
                    buffer[i++] = (byte)(positions.informations.First(c => c.Name == prop.Name).Y % 256);
                    buffer[i++] = (byte)(positions.informations.First(c => c.Name == prop.Name).Y / 256);
                } else {
                    buffer[i++] = 0;
                    buffer[i++] = 0;
                    buffer[i++] = 0;
                    buffer[i++] = 0;
                }
            }

            string message = Encoding.GetEncoding(437).GetString(buffer);
            serialPort.SendData(message); //Send 3 * 20 bytes OSD coordinates + 2 extra
        }

        /// <summary>
        /// Same layout for position page 1. It is sent when the device acknowledges page 0.
        /// </summary>
        private void savePositions1() {
            OSDPositions positions = SimpleIoc.Default.GetInstance<OSDPositions>(serialPort.getPortName());

            byte[] buffer = new byte[62]; //Save 3 * 20 bytes OSD informations and 2 extra at the end
            int i = 0;
            buffer[i++] = (byte)'$';
            buffer[i++] = (byte)'S';
            buffer[i++] = (byte)'A';
            buffer[i++] = (byte)'P';
            buffer[i++] = (byte)'O';
            buffer[i++] = (byte)Convert.ToChar(1);
            PropertyInfo[] properties = typeof(EventArgs.OSDPositionEventArgs1).GetProperties();
            for (int j = 0; j < properties.Length; j++) {
                PropertyInfo prop = properties[j];
                if (positions.informations.FirstOrDefault(c => c.Name == prop.Name) != null) {
                    buffer[i++] = (byte)(positions.informations.First(c => c.Name == prop.Name).X % 256);
                    buffer[i++] = (byte)(positions.informations.First(c => c.Name == prop.Name).X / 256);
                    buffer[i++] = (byte)(positions.informations.First(c => c.Name == prop.Name).Y % 256);
                    buffer[i++] = (byte)(positions.informations.First(c => c.Name == prop.Name).Y / 256);
                } else {
                    buffer[i++] = 0;
                    buffer[i++] = 0;
                    buffer[i++] = 0;
                    buffer[i++] = 0;
                }
            }

            string message = Encoding.GetEncoding(437).GetString(buffer);
            serialPort.SendData(message); //Send 3 * 20 bytes OSD coordinates + 2 extra
        }

        /// <summary>
        /// Same layout for position page 2. The nine items handlePositions2 reads use 6 + 36 = 42
        /// bytes, and the remaining bytes go out as zeros.
        /// </summary>
        private void savePositions2() {
            OSDPositions positions = SimpleIoc.Default.GetInstance<OSDPositions>(serialPort.getPortName());

            byte[] buffer = new byte[62]; //Save 3 * 20 bytes OSD informations and 2 extra at the end
            int i = 0;
            buffer[i++] = (byte)'$';
            buffer[i++] = (byte)'S';
            buffer[i++] = (byte)'A';
            buffer[i++] = (byte)'P';
            buffer[i++] = (byte)'O';
            buffer[i++] = (byte)Convert.ToChar(2);
            PropertyInfo[] properties = typeof(EventArgs.OSDPositionEventArgs2).GetProperties();
            for (int j = 0; j < properties.Length; j++) {
                PropertyInfo prop = properties[j];
                if (positions.informations.FirstOrDefault(c => c.Name == prop.Name) != null) {
                    buffer[i++] = (byte)(positions.informations.First(c => c.Name == prop.Name).X % 256);
                    buffer[i++] = (byte)(positions.informations.First(c => c.Name == prop.Name).X / 256);
                    buffer[i++] = (byte)(positions.informations.First(c => c.Name == prop.Name).Y % 256);
                    buffer[i++] = (byte)(positions.informations.First(c => c.Name == prop.Name).Y / 256);
                } else {
                    buffer[i++] = 0;
                    buffer[i++] = 0;
                    buffer[i++] = 0;
                    buffer[i++] = 0;
                }
            }

            string message = Encoding.GetEncoding(437).GetString(buffer);
            serialPort.SendData(message);   //Send 3 * 20 bytes OSD coordinates + 2 extra
        }

        /// <summary>
        /// Writes the settings in the order handleConfig reads them, each field one index later
        /// because of the leading '$'. For example, white brightness is at 7–8 here and at 6–7 in
        /// the reply. It runs after position page 2 is acknowledged, and its SACO reply starts the
        /// style pages.
        /// </summary>
        private void saveConfig() {
            OSDPositions positions = SimpleIoc.Default.GetInstance<OSDPositions>(serialPort.getPortName());
            OSDSettings settings = SimpleIoc.Default.GetInstance<OSDSettings>(serialPort.getPortName());
            if (positions.VideoFormat == null || positions.VideoFormat == "Auto") {
                throw new WrongInputException("Videoformat not set");
            }

            // The baud rate goes out as four bytes, least significant first. On a big-endian
            // machine GetBytes returns the reverse order, hence the swap. Example: 57600 gives 0,
            // 225, 0, 0, and handleConfig rebuilds 0 + 225×256 = 57600.
            byte[] gpsBaudRateArray = BitConverter.GetBytes(settings.GpsBaudrate);

            if (!BitConverter.IsLittleEndian) {
                Array.Reverse(gpsBaudRateArray);
            }

            byte[] buffer = new byte[121];
            int i = 0;
            buffer[i++] = (byte)'$';
            buffer[i++] = (byte)'S';
            buffer[i++] = (byte)'A';
            buffer[i++] = (byte)'C';
            buffer[i++] = (byte)'O';
            // These two bytes fill the slot handleConfig reads as versionNumber. Fixed values are
            // written here, not the board's version.
            buffer[i++] = 3;
            buffer[i++] = 0;
            // Brightness is sent low byte first. Example: 300 becomes 44, 1.
            buffer[i++] = (byte)(settings.WhiteBrightness % 256);
            buffer[i++] = (byte)(settings.WhiteBrightness / 256);
            buffer[i++] = (byte)(settings.BlackBrightness % 256);
            buffer[i++] = (byte)(settings.BlackBrightness / 256);
            buffer[i++] = (byte)(UEXPStringToChar(settings.UEXP1));
            buffer[i++] = (byte)(UEXPStringToChar(settings.UEXP2));
            buffer[i++] = (byte)(settings.UseAltitudeOffset);
            buffer[i++] = (byte)(CurrentSensorStringToChar(settings.CurrentSensor));
            buffer[i++] = gpsBaudRateArray[0];
            buffer[i++] = gpsBaudRateArray[1];
            buffer[i++] = gpsBaudRateArray[2];
            buffer[i++] = gpsBaudRateArray[3];
            buffer[i++] = (byte)(altitudeFromStringToChar(settings.AltitudeFrom));
            // Zero goes into the slot handleConfig reads as debugPixelOutput.
            buffer[i++] = 0;
            buffer[i++] = (byte)(unitsStringToChar(settings.Units));
            buffer[i++] = (byte)(boardOrientationStringToChar(settings.BoardOrientation));
            buffer[i++] = (byte)(videoFormatStringToChar(positions.VideoFormat));
            // Zero goes into the slot handleConfig reads as osdPreset.
            buffer[i++] = 0;
            buffer[i++] = 0;  //is autoposition enabled, / is always disabled
            buffer[i++] = (byte)(settings.UseMavlinkSensor);
            buffer[i++] = (byte)(gpsTypeUsedStringToChar(settings.GpsTypeUsed));
            buffer[i++] = (byte)(settings.SwapTxRxPins);
            // From here through the altitude ladder height, the slots hold fixed values in
            // handleConfig's order: useAltitudeGraph 0, useCustomPos 1, the speed ladder 3, 10,
            // 120, and the altitude ladder 1, 20, 120. OSDSettings cannot change them.
            buffer[i++] = 0;
            buffer[i++] = 1;
            buffer[i++] = 3;
            buffer[i++] = 10;
            buffer[i++] = 120;
            buffer[i++] = 1;
            buffer[i++] = 20;
            buffer[i++] = 120;
            if (settings.AutoHideSats) {
                buffer[i++] = 1;
            } else {
                buffer[i++] = 0;
            }
            // Bit 0 is the multi-screen flag, and the channel code from pwmStringToChar sits one
            // bit higher. Example: multi-screen on with "Channel 5" gives 1 + 4×2 = 9, which
            // handleConfig splits back into 9 % 2 = 1 and 9 >> 1 = 4.
            byte PWMSettings = 0;
            if (settings.UseMultiScreen) {
                PWMSettings = 1;
            }
            PWMSettings += (byte)(pwmStringToChar(settings.ChannelToSwitchScreenContent) * 2);
            buffer[i++] = PWMSettings;
            // This is the byte handleConfig skips between the switch channel and the call sign
            // timeouts.
            buffer[i++] = Convert.ToByte(0);

            buffer[i++] = (byte)(settings.CallSignTimeoutShow);
            buffer[i++] = (byte)(settings.CallSignTimeoutHide);

            int callsignSize = 0;
            string CallSign = settings.CallSign;
            // Pads the call sign with '_' to the ten bytes handleConfig reads. For example, "AB"
            // is sent as "AB________".
            for (int j = 0; j < (10 - settings.CallSign.Length); j++) {
                CallSign += "_";
            }

            for (int index = 0; index < CallSign.Length; index++) {
                // Casting a char to byte keeps only its low 8 bits.
                buffer[i++] = (byte)CallSign[index];
            }
            // Only the first 52 bytes of the 121-byte buffer are filled, and the zeros after them
            // are sent as well.
            string msg = Encoding.GetEncoding(437).GetString(buffer);
            serialPort.SendData(msg);
        }

        /// <summary>
        /// saveConfig rejects "Auto" before calling this, so on that path only NTSC (1) and Pal (2)
        /// reach the buffer. Any other text throws WrongInputException, which
        /// SerialPortDataReceived catches on the SAPO page 2 step.
        /// </summary>
        private char videoFormatStringToChar(string format) {
            if (format == "Auto") return (char)0;
            else if (format == "NTSC") return (char)1;
            else if (format == "Pal") return (char)2;
            else throw new WrongInputException("Videoformat not set");
        }

        /// <summary>
        /// Any value not listed, including null, gives 1.
        /// </summary>
        private char UEXPStringToChar(string val) {
            if (val == "MicroRx") return (char)0;
            else if (val == "GPS") return (char)2;
            else if (val == "Mavlink") return (char)3;
            return (char)1;
        }
        /// <summary>
        /// Any value other than "25A" or "50A" gives 2.
        /// </summary>
        private char CurrentSensorStringToChar(string val) {
            if (val == "25A") return (char)0;
            else if (val == "50A") return (char)1;
            return (char)2;
        }
        /// <summary>
        /// Matching is case-sensitive, and anything other than "auto" or "GPS" gives 2.
        /// </summary>
        private char altitudeFromStringToChar(string val) {
            if (val == "auto") return (char)0;
            else if (val == "GPS") return (char)1;
            return (char)2;
        }
        /// <summary>
        /// Only the exact text "metric" gives 0; every other value gives 1.
        /// </summary>
        private char unitsStringToChar(string val) {
            if (val == "metric") return (char)0;
            return (char)1;
        }
        /// <summary>
        /// Any orientation not listed gives 3.
        /// </summary>
        private char boardOrientationStringToChar(string val) {
            if (val == "USB left") return (char)0;
            else if (val == "USB back") return (char)1;
            else if (val == "USB right") return (char)2;
            return (char)3;
        }
        /// <summary>
        /// Any text other than the two listed gives 2.
        /// </summary>
        private char showUnitsStringToChar(string val) {
            if (val == "Plain numbers") return (char)0;
            else if (val == "Expression") return (char)1;
            return (char)2;
        }
        /// <summary>
        /// Any GPS type not listed gives 2.
        /// </summary>
        private char gpsTypeUsedStringToChar(string val) {
            if (val == "Custom GPS") return (char)0;
            else if (val == "DalteNo Nano GPS") return (char)1;
            return (char)2;
        }

        /// <summary>
        /// Uses the same size codes as the style byte: 0 when the item is absent or not Visible,
        /// 1–3 for Small, Medium and Large, and 1 for any other font size.
        /// </summary>
        private char fontsizeToChar(string name) {
            OSDPositions positions = SimpleIoc.Default.GetInstance<OSDPositions>(serialPort.getPortName());
            if (positions.informations.FirstOrDefault(c => c.Name == name) != null) {
                if (positions.informations.First(c => c.Name == name).Visibil == Visibility.Visible) {
                    if (positions.informations.First(c => c.Name == name).FontSize == "Small") return (char)1;
                    else if (positions.informations.First(c => c.Name == name).FontSize == "Medium") return (char)2;
                    else if (positions.informations.First(c => c.Name == name).FontSize == "Large") return (char)3;
                    return (char)1;
                } else {
                    return (char)0;
                }
            } else {
                return (char)0;
            }
        }
        /// <summary>
        /// "Channel N" maps to N − 1, so "Channel 5" gives 4. Int32.Parse throws if the text after
        /// the prefix is not a number. The named sources map to 55–68, and an unknown label gives
        /// 0, the same code as "Channel 1". getPwmString reverses this mapping.
        /// </summary>
        private char pwmStringToChar(string label) {
            char sendChar = (char)0;
            if (label.StartsWith("Channel ")) {
                sendChar = (char)(Int32.Parse((label).Remove(0, "Channel ".Length)) - 1);
            } else {
                switch (label) {
                    case "GPS RX":
                        sendChar = (char)59;      //59
                        break;
                    case "PPM":
                        sendChar = (char)57;  //57,  '9'
                        break;
                    case "Analog RSSI":
                        sendChar = (char)55;       //55, '7'
                        break;
                    case "S-BUS":
                        sendChar = (char)58;  //58, ':'
                        break;
                    case "Digital RSSI":
                        sendChar = (char)56;    //56, '8'
                        break;
                    case "Spectrum":
                        sendChar = (char)60;   //60, '<'
                        break;
                    case "Voltage sensor":
                        sendChar = (char)61;   //61, '='
                        break;
                    case "Serial in":
                        sendChar = (char)62;   //62, '>'
                        break;
                    case "Serial out":
                        sendChar = (char)63;   //63, '?'
                        break;
                    case "S-BUS inv":
                        sendChar = (char)64;   //64, '@'
                        break;
                    case "Vector Open Telm":
                        sendChar = (char)65;   //65, 'A'
                        break;
                    case "Not connected":
                        sendChar = (char)66;   //66, 'B'
                        break;
                    case "DalteNo OSD":
                        sendChar = (char)67;   //67, 'C'
                        break;
                    case "MavLink decode":
                        sendChar = (char)68;   //68, 'D'
                        break;
                }
            }
            return sendChar;
        }

        /// <summary>
        /// Reads two ints per item from index 5 in initializer order. C# evaluates the arguments
        /// left to right, so each pair is taken in sequence. The 28 items end at index 60, the last
        /// byte of the 61 that replyLength allows. The method then asks for style page 1.
        /// </summary>
        private void handleStyle0(int[] message) {
            	//0,1,2,3 is the message info
	            //4 is the screen
	            int i = 5;
                EventArgs.OSDStyleEventArgs0 newStyles = new EventArgs.OSDStyleEventArgs0() {
                    Voltage = new OSDStyle(message[i++], message[i++]),
                    Current = new OSDStyle(message[i++], message[i++]),
                    Los = new OSDStyle(message[i++], message[i++]),
                    Speed = new OSDStyle(message[i++], message[i++]),
                    Altitude = new OSDStyle(message[i++], message[i++]),
                    Mah = new OSDStyle(message[i++], message[i++]),
                    AirSpeed = new OSDStyle(message[i++], message[i++]),
                    Heading = new OSDStyle(message[i++], message[i++]),
                    Sats = new OSDStyle(message[i++], message[i++]),
                    Longitude = new OSDStyle(message[i++], message[i++]),
                    Latitude = new OSDStyle(message[i++], message[i++]),
                    Timer = new OSDStyle(message[i++], message[i++]),
                    RSSI = new OSDStyle(message[i++], message[i++]),
                    TxPower = new OSDStyle(message[i++], message[i++]),
                    TxRssi = new OSDStyle(message[i++], message[i++]),
                    RxPower = new OSDStyle(message[i++], message[i++]),
                    HomeArrow = new OSDStyle(message[i++], message[i++]),
                    Temperatur = new OSDStyle(message[i++], message[i++]),
                    Pressure = new OSDStyle(message[i++], message[i++]),
                    AltitudePres = new OSDStyle(message[i++], message[i++]),
                    SpeedLadder = new OSDStyle(message[i++], message[i++]),
                    AltitudeLadder = new OSDStyle(message[i++], message[i++]),
                    CompassLadder = new OSDStyle(message[i++], message[i++]),
                    FlightMode = new OSDStyle(message[i++], message[i++]),
                    MavLinkThrottle = new OSDStyle(message[i++], message[i++]),
                    MavLinkWaypoint = new OSDStyle(message[i++], message[i++]),
                    MavLinkWaypointDistance = new OSDStyle(message[i++], message[i++]),
                    MavLinkTargetBearing = new OSDStyle(message[i++], message[i++])
                };
                
                OSDStyle0?.Invoke(this, newStyles);
                serialPort.SendData("$GEST" + Convert.ToChar(0x01));
        }
        /// <summary>
        /// Last decoding step of the load. Its nine items end at index 22. Setting
        /// ConfigurationLoaded lets the retry timer stop on its next tick, Available becomes true,
        /// and $GESC asks for the current screen number.
        /// </summary>
        private void handleStyle1(int[] message) {
            //0,1,2,3 is the message info
            //4 is the screen
            int i = 5;
            EventArgs.OSDStyleEventArgs1 newStyles = new EventArgs.OSDStyleEventArgs1() {
                Climbrate = new OSDStyle(message[i++], message[i++]),
                MavLinkWindDirection = new OSDStyle(message[i++], message[i++]),
                MavLinkWindSpeed = new OSDStyle(message[i++], message[i++]),
                Power = new OSDStyle(message[i++], message[i++]),
                FlightEfficiency = new OSDStyle(message[i++], message[i++]),
                TripCounter = new OSDStyle(message[i++], message[i++]),
                varioGraph = new OSDStyle(message[i++], message[i++]),
                ArtificialHorizon = new OSDStyle(message[i++], message[i++]),
                CallSign = new OSDStyle(message[i++], message[i++])                 
            };
            OSDStyle1?.Invoke(this, newStyles);
            ConfigurationLoaded = true;
            Available?.Invoke(this, true);
            serialPort.SendData("$GESC");
        }

        /// <summary>
        /// Each coordinate is two little-endian 16-bit values. Example: bytes 44, 1 give X = 44 +
        /// 1×256 = 300. The 14 items read indices 5 to 60, in the same order savePositions writes
        /// them. The method then requests position page 1.
        /// </summary>
        private void handlePositions0(int[] message) {
            EventArgs.OSDPositionEventArgs0 newPositions = new EventArgs.OSDPositionEventArgs0();
            int messageIndex = 5;
            newPositions.Voltage = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.Current = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.Los = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.Speed = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.Altitude = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.Mah = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.AirSpeed = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.Heading = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.Sats = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.Longitude = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.Latitude = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.Timer = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.RSSI = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.TxPower = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            OSDPosition0?.Invoke(this, newPositions);
            serialPort.SendData("$GEPO" + Convert.ToChar(0x01));
        }

        /// <summary>
        /// Decodes the 14 items of page 1 in the same way and then requests page 2.
        /// </summary>
        private void handlePositions1(int[] message) {
            EventArgs.OSDPositionEventArgs1 newPositions = new EventArgs.OSDPositionEventArgs1();
            int messageIndex = 5;
            newPositions.TxRssi = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.RxPower = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.HomeArrow = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.Temperatur = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.Pressure = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.AltitudePres = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.SpeedLadder = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.AltitudeLadder = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.CompassLadder = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.FlightMode = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.MavLinkThrottle = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.MavLinkWaypoint = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.MavLinkWaypointDistance = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.MavLinkTargetBearing = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            OSDPosition1?.Invoke(this, newPositions);
            serialPort.SendData("$GEPO" + Convert.ToChar(0x02));  //0x02 is the last screen on board, 3
        }

        /// <summary>
        /// Page 2 has nine items (indices 5 to 40). After it, the chain moves on to the styles by
        /// requesting style page 0.
        /// </summary>
        private void handlePositions2(int[] message) {
            EventArgs.OSDPositionEventArgs2 newPositions = new EventArgs.OSDPositionEventArgs2();
            int messageIndex = 5;
            newPositions.Climbrate = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.MavLinkWindDirection = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.MavLinkWindSpeed = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.Power = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.FlightEfficiency = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.TripCounter = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.varioGraph = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.ArtificialHorizon = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            newPositions.CallSign = new Coordinate() {
                X = message[messageIndex++] + message[messageIndex++] * 256,
                Y = message[messageIndex++] + message[messageIndex++] * 256
            };
            OSDPosition2?.Invoke(this, newPositions);

            serialPort.SendData("$GEST" + Convert.ToChar(0x00));  
        }

        /// <summary>
        /// Starts the load chain from the settings reply. A raw value below 10 is divided by 10, so
        /// 9 gives 0.9. Otherwise, integer division by 10 happens first and then division by 10.0,
        /// so 123 gives 12 and then 1.2.
        /// </summary>
        private void handleConfig(int[] message) {
            double version = 0;
            if ((Convert.ToInt32(message[4]) + Convert.ToInt32(message[5]) * 256) < 10) {
                version = (Convert.ToInt32(message[4]) + Convert.ToInt32(message[5]) * 256) / 10.0;
            } else {
                version = (Convert.ToInt32(message[4]) + Convert.ToInt32(message[5]) * 256) / 10 / 10.0;
            }
            // When the version matches neither compatible value, USBConnector is asked to reboot
            // this port's board for a firmware update. Decoding still continues below.
            if (version != GlobalVariables.CompatibleOSDVersionBeta && version != GlobalVariables.CompatibleOSDVersionStable) {
                USBConnector connector = SimpleIoc.Default.GetInstance<USBConnector>();
                connector.rebootForFirmwareUpdate(serialPort.getPortName());
            }
            FirmwareVersion?.Invoke(this, version);

            int messageIndex = 4;
            // Initializer members are assigned in the listed order, which keeps messageIndex in
            // step with the byte layout. The multi-screen flag is bit 0 of byte 37 and the switch
            // channel code its upper bits, as saveConfig packs them; byte 38 is skipped. The call
            // sign is ten raw bytes, each taken as one character.
            EventArgs.OSDConfigEventArgs parameters = new EventArgs.OSDConfigEventArgs() {
                versionNumber = message[messageIndex++] + message[messageIndex++] * 256,
                whiteBrightness = message[messageIndex++] + message[messageIndex++] * 256,
                blackBrightness = message[messageIndex++] + message[messageIndex++] * 256,
                uexp1Out = message[messageIndex++],
                uexp2Out = message[messageIndex++],
                useAltitudeOffset = message[messageIndex++],
                currentSensor = message[messageIndex++],
                gpsBaudrate = message[messageIndex++] + message[messageIndex++] * 256 + message[messageIndex++] * 256 * 256 + message[messageIndex++] * 256 * 256 * 256,
                altitudeFrom = message[messageIndex++],
                debugPixelOutput = message[messageIndex++],
                units = message[messageIndex++],
                boardOrientation = message[messageIndex++],
                videoFormat = message[messageIndex++],
                osdPreset = message[messageIndex++],
                useAutoPos = message[messageIndex++],
                useMavlinkSensor = message[messageIndex++],
                gpsTypeUsed = message[messageIndex++],
                swapTxRxPins = message[messageIndex++],
                useAltitudeGraph = message[messageIndex++],
                useCustomPos = message[messageIndex++],
                speedLadderSpacing = message[messageIndex++],
                speedLadderNumberSpacing = message[messageIndex++],
                speedLadderHeight = message[messageIndex++],
                altLadderSpacing = message[messageIndex++],
                altLadderNumberSpacing = message[messageIndex++],
                altLadderHeight = message[messageIndex++],
                SatsAutoHide = message[messageIndex++],
                useMultiScreen = Convert.ToBoolean(message[messageIndex] % 2),
                channelForMultiScreen = getPwmString(message[(messageIndex += 2) - 2] >> 1),
                callSigntimeoutShow = message[messageIndex++],
                callSigntimeoutHide = message[messageIndex++],
                callSign = ((char)message[messageIndex++]).ToString() +
                     ((char)message[messageIndex++]).ToString() +
                     ((char)message[messageIndex++]).ToString() +
                     ((char)message[messageIndex++]).ToString() +
                     ((char)message[messageIndex++]).ToString() +
                     ((char)message[messageIndex++]).ToString() +
                     ((char)message[messageIndex++]).ToString() +
                     ((char)message[messageIndex++]).ToString() +
                     ((char)message[messageIndex++]).ToString() +
                     ((char)message[messageIndex++]).ToString()
            };
            OSDConfig?.Invoke(this, parameters);
            // Asking for position page 0 moves the load chain on to the positions and styles.
            loadPositions();
        }

        /// <summary>
        /// Reverses pwmStringToChar. Codes below 50 become "Channel " plus code + 1, so 4 gives
        /// "Channel 5". Codes 50–54 and anything above 68 give "nothing".
        /// </summary>
        private string getPwmString(int ReceivedData) {
            string strReceivedData = "nothing";
            if (ReceivedData < 50) {
                strReceivedData = "Channel " + Convert.ToString(ReceivedData + 1);
            } else {
                switch (ReceivedData) {
                    case 59:
                        strReceivedData = "GPS RX";//ascii 59
                        break;
                    case 57:
                        strReceivedData = "PPM";   //57
                        break;
                    case 55:
                        strReceivedData = "Analog RSSI";  //55
                        break;
                    case 58:
                        strReceivedData = "S-BUS";     //58
                        break;
                    case 56:
                        strReceivedData = "Digital RSSI"; //56
                        break;
                    case 60:
                        strReceivedData = "Spectrum";  //60
                        break;
                    case 61:
                        strReceivedData = "Voltage sensor"; //61
                        break;
                    case 62:
                        strReceivedData = "Serial in"; //62
                        break;
                    case 63:
                        strReceivedData = "Serial out"; //63
                        break;
                    case 64:
                        strReceivedData = "S-BUS inv"; //64
                        break;
                    case 65:
                        strReceivedData = "Vector Open Telm"; //65
                        break;
                    case 66:
                        strReceivedData = "Not connected"; //66
                        break;
                    case 67:
                        strReceivedData = "DalteNo OSD"; //67
                        break;
                    case 68:
                        strReceivedData = "MavLink decode"; //68
                        break;
                }
            }
            return strReceivedData;
        }

        /// <summary>
        /// The board's LOSC reply makes SerialPortDataReceived reload the whole configuration for
        /// the new screen. Convert.ToChar throws for a negative screen.
        /// </summary>
        public void switchScreen(int screen) {
            serialPort.SendData("$LOSC" + Convert.ToChar(screen));
        }


        /// <summary>
        /// Requests position page 0. From there each reply requests the next page, continuing
        /// through both style pages and ending with GESC.
        /// </summary>
        public void loadPositions() {
            serialPort.SendData("$GEPO" + Convert.ToChar(0x00));
        }

        /// <summary>
        /// The send is queued on the UI dispatcher, so this returns before $LOFA is written. The
        /// LOFA reply then restarts the full load.
        /// </summary>
        public void resetHardware() {
            Application.Current.Dispatcher.BeginInvoke((Action)(() => { serialPort.SendData("$LOFA"); }), new object[] { });
        }

        /// <summary>
        /// Drops the subscribers of the position, config, style and Available events.
        /// </summary>
        protected override void cleanup() {
            this.OSDPosition0 = null;
            this.OSDPosition1 = null;
            this.OSDPosition2 = null;
            this.OSDConfig = null;
            this.OSDStyle0 = null;
            this.OSDStyle1 = null;
            this.Available = null;
        }
    }
}
