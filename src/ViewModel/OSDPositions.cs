/*
 * Backs an OSD layout editor. It keeps one OSDInformation per on-screen element and keeps these in
 * step with an OSD device, which it resolves from SimpleIoc by the port name. Device events push
 * positions, styles, video format, screen number and firmware version into the elements and into
 * this view model's properties. User choices flow the other way: a preset is applied locally, a
 * screen switch is sent to the device, and a JSON file can be saved or loaded. The Name strings
 * set in setupInformations are the key that ties all of this together, since reflection over
 * event-argument property names, the preset and file loading all look elements up by Name. Cleanup
 * detaches the eight event handlers that the constructor attaches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DalteNo.Model;
using DalteNo.Model.EventArgs;
using DalteNo.Model.Hardware;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.Win32;
using Newtonsoft.Json;
using MessageBox = DalteNo.Other.MessageBox;

namespace DalteNo.ViewModel
{
    /// <summary>
    /// Derives from MvvmLight's ViewModelBase. Each setter raises OnPropertyChanged with the
    /// property's name as a string, so renaming a property means changing that string too.
    /// </summary>
    public class OSDPositions : ViewModelBase
    {
        /// <summary>
        /// Key under which the OSD instance is resolved from SimpleIoc.Default. The constructor,
        /// switchScreen, loadPositions and Cleanup each look the instance up again by this key
        /// instead of holding a reference.
        /// </summary>
        private string portName;
        private string _VideoFormat;
        private string _PresetContent;
        private string _ScreenContent;
        /// <summary>
        /// _X and _Y hold the grid width and height of the current video format, not the position
        /// of any element; only updatePositionsToVideFormat assigns them.
        /// </summary>
        private int _X, _Y;

        /// <summary>
        /// Every element the editor knows, filled once by setupInformations. Elements are found by
        /// Name with First, which throws when no element has that name, so names used in lookups
        /// must match these exactly.
        /// </summary>
        public ObservableCollection<OSDInformation> informations { get; set; }
        /// <summary>
        /// Offers only Pal and NTSC, while Usb_OSDConfig can also set VideoFormat to Auto, a value
        /// absent from this list.
        /// </summary>
        public ObservableCollection<string> VideoFormatContent { get; private set; }
        public ObservableCollection<string> Presets { get; private set; }
        /// <summary>
        /// These strings are compared literally in switchScreen and Usb_ScreenNumber, so they must
        /// stay identical in all three places.
        /// </summary>
        public ObservableCollection<string> Screens { get; private set; }
        public string VideoFormat
        {
            get { return _VideoFormat; }
            set
            {
                // The equality check means a repeated report of the same format from the device
                // does not run the clamp in updatePositionsToVideFormat again.
                if (_VideoFormat != value)
                {
                    _VideoFormat = value;
                    OnPropertyChanged("VideoFormat");
                    updatePositionsToVideFormat();
                }
            }
        }

        public string PresetContent
        {
            get { return _PresetContent; }
            set
            {
                // No equality check here, so choosing the same preset again re-applies it and
                // overwrites any position edited since.
                _PresetContent = value;
                OnPropertyChanged("PresetContent");
                usePreset();
            }
        }
        public string ScreenContent
        {
            get { return _ScreenContent; }
            set
            {
                // The equality check keeps a re-selection of the current screen from sending
                // another switch command to the device.
                if (value != _ScreenContent)
                {
                    _ScreenContent = value;
                    OnPropertyChanged("ScreenContent");
                    switchScreen();
                }
            }
        }
        public int X
        {
            get { return _X; }
            set
            {
                if (_X != value)
                {
                    _X = value;
                    OnPropertyChanged("X");
                }
            }
        }
        public int Y
        {
            get { return _Y; }
            set
            {
                if (_Y != value)
                {
                    _Y = value;
                    OnPropertyChanged("Y");
                }
            }
        }

        private double firmwareVersion = 0.6;

        /// <summary>
        /// setupInformations runs before the handlers are attached, so informations exists before
        /// any device event can arrive. The keyed GetInstance call returns the OSD that SimpleIoc
        /// holds under this port name.
        /// </summary>
        public OSDPositions(string portName)
        {
            this.portName = portName;

            setupInformations();

            VideoFormatContent = new ObservableCollection<string> { "Pal", "NTSC" };
            Screens = new ObservableCollection<string> { "Screen 1", "Screen 2", "Screen 3" };
            Presets = new ObservableCollection<string>() { "Normal", "Racer" };

            OSD pOSD = SimpleIoc.Default.GetInstance<OSD>(this.portName);
            pOSD.OSDConfig += Usb_OSDConfig;
            pOSD.OSDPosition0 += Usb_OSDPosition0;
            pOSD.OSDPosition1 += Usb_OSDPosition1;
            pOSD.OSDPosition2 += Usb_OSDPosition2;
            pOSD.OSDStyle0 += Usb_OSDStyle0;
            pOSD.OSDStyle1 += Usb_OSDStyle1;
            pOSD.FirmwareVersion += Usb_FirmwareVersion;
            pOSD.ScreenNumber += Usb_ScreenNumber;
        }

        /// <summary>
        /// Writes the backing field rather than the ScreenContent property, so a screen number
        /// reported by the device updates the selection without calling switchScreen and sending
        /// that number back. Any value other than 0, 1 or 2 leaves the field unchanged, yet the
        /// notification is still raised.
        /// </summary>
        private void Usb_ScreenNumber(object sender, int e)
        {
            if (e == 0)
                _ScreenContent = "Screen 1";
            else if (e == 1)
                _ScreenContent = "Screen 2";
            else if (e == 2)
                _ScreenContent = "Screen 3";
            OnPropertyChanged("ScreenContent");
        }

        private void Usb_FirmwareVersion(object sender, double e)
        {
            firmwareVersion = e;
        }

        /// <summary>
        /// Hides every element first, so only those the preset names end up visible. Only "Normal"
        /// has a layout here, so any other preset, Racer included, leaves every element hidden.
        /// Under Normal the left column sits at X 0 with Align Left and the right column at X 336
        /// with Align Right, stacked by Y from 10 down to 254.
        /// </summary>
        private void usePreset()
        {
            foreach (OSDInformation o in informations)
                o.Visibil = Visibility.Hidden;

            if (PresetContent == "Normal")
            {
                // Each assignment looks the element up again with First; if an element is renamed
                // in setupInformations without changing these lines, First throws here.
                informations.First(c => c.Name == "Speed").Visibil = Visibility.Visible; informations.First(c => c.Name == "Speed").X = 0; informations.First(c => c.Name == "Speed").Y = 10; informations.First(c => c.Name == "Speed").FontSize = "Medium"; informations.First(c => c.Name == "Speed").Align = "Left"; informations.First(c => c.Name == "Speed").Design = "Expression";
                informations.First(c => c.Name == "Longitude").Visibil = Visibility.Visible; informations.First(c => c.Name == "Longitude").X = 0; informations.First(c => c.Name == "Longitude").Y = 30; informations.First(c => c.Name == "Longitude").FontSize = "Medium"; informations.First(c => c.Name == "Longitude").Align = "Left"; informations.First(c => c.Name == "Longitude").Design = "Expression";
                informations.First(c => c.Name == "Sats").Visibil = Visibility.Visible; informations.First(c => c.Name == "Sats").X = 0; informations.First(c => c.Name == "Sats").Y = 50; informations.First(c => c.Name == "Sats").FontSize = "Medium"; informations.First(c => c.Name == "Sats").Align = "Left"; informations.First(c => c.Name == "Sats").Design = "Expression";
                // Image elements such as the ladders, HomeArrow and CompassLadder get only
                // visibility and coordinates; their FontSize, Align and Design keep their current
                // values.
                informations.First(c => c.Name == "SpeedLadder").Visibil = Visibility.Visible; informations.First(c => c.Name == "SpeedLadder").X = 0; informations.First(c => c.Name == "SpeedLadder").Y = 80;
                informations.First(c => c.Name == "Timer").Visibil = Visibility.Visible; informations.First(c => c.Name == "Timer").X = 0; informations.First(c => c.Name == "Timer").Y = 235; informations.First(c => c.Name == "Timer").FontSize = "Medium"; informations.First(c => c.Name == "Timer").Align = "Left"; informations.First(c => c.Name == "Timer").Design = "Expression";
                informations.First(c => c.Name == "Current").Visibil = Visibility.Visible; informations.First(c => c.Name == "Current").X = 0; informations.First(c => c.Name == "Current").Y = 254; informations.First(c => c.Name == "Current").FontSize = "Medium"; informations.First(c => c.Name == "Current").Align = "Left"; informations.First(c => c.Name == "Current").Design = "Expression";
                informations.First(c => c.Name == "Los").Visibil = Visibility.Visible; informations.First(c => c.Name == "Los").X = 128; informations.First(c => c.Name == "Los").Y = 10; informations.First(c => c.Name == "Los").FontSize = "Medium"; informations.First(c => c.Name == "Los").Align = "Left"; informations.First(c => c.Name == "Los").Design = "Expression";
                informations.First(c => c.Name == "HomeArrow").Visibil = Visibility.Visible; informations.First(c => c.Name == "HomeArrow").X = 160; informations.First(c => c.Name == "HomeArrow").Y = 30;
                // ArtificialHorizon gets only X, so it keeps whatever Y it currently has.
                informations.First(c => c.Name == "ArtificialHorizon").Visibil = Visibility.Visible; informations.First(c => c.Name == "ArtificialHorizon").X = 128;
                informations.First(c => c.Name == "CompassLadder").Visibil = Visibility.Visible; informations.First(c => c.Name == "CompassLadder").X = 72; informations.First(c => c.Name == "CompassLadder").Y = 210;
                informations.First(c => c.Name == "Voltage").Visibil = Visibility.Visible; informations.First(c => c.Name == "Voltage").X = 128; informations.First(c => c.Name == "Voltage").Y = 254; informations.First(c => c.Name == "Voltage").FontSize = "Medium"; informations.First(c => c.Name == "Voltage").Align = "Left"; informations.First(c => c.Name == "Voltage").Design = "Expression";
                // The right-column entries set Align Right, which replaces the Left alignment
                // given to Altitude in setupInformations.
                informations.First(c => c.Name == "Altitude").Visibil = Visibility.Visible; informations.First(c => c.Name == "Altitude").X = 336; informations.First(c => c.Name == "Altitude").Y = 10; informations.First(c => c.Name == "Altitude").FontSize = "Medium"; informations.First(c => c.Name == "Altitude").Align = "Right"; informations.First(c => c.Name == "Altitude").Design = "Expression";
                informations.First(c => c.Name == "Latitude").Visibil = Visibility.Visible; informations.First(c => c.Name == "Latitude").X = 336; informations.First(c => c.Name == "Latitude").Y = 30; informations.First(c => c.Name == "Latitude").FontSize = "Medium"; informations.First(c => c.Name == "Latitude").Align = "Right"; informations.First(c => c.Name == "Latitude").Design = "Expression";
                informations.First(c => c.Name == "Temperatur").Visibil = Visibility.Visible; informations.First(c => c.Name == "Temperatur").X = 336; informations.First(c => c.Name == "Temperatur").Y = 43; informations.First(c => c.Name == "Temperatur").FontSize = "Medium"; informations.First(c => c.Name == "Temperatur").Align = "Right"; informations.First(c => c.Name == "Temperatur").Design = "Expression";
                informations.First(c => c.Name == "AltitudeLadder").Visibil = Visibility.Visible; informations.First(c => c.Name == "AltitudeLadder").X = 350; informations.First(c => c.Name == "AltitudeLadder").Y = 80;
                informations.First(c => c.Name == "RxPower").Visibil = Visibility.Visible; informations.First(c => c.Name == "RxPower").X = 336; informations.First(c => c.Name == "RxPower").Y = 180; informations.First(c => c.Name == "RxPower").FontSize = "Medium"; informations.First(c => c.Name == "RxPower").Align = "Right"; informations.First(c => c.Name == "RxPower").Design = "Expression";
                informations.First(c => c.Name == "TxRssi").Visibil = Visibility.Visible; informations.First(c => c.Name == "TxRssi").X = 336; informations.First(c => c.Name == "TxRssi").Y = 205; informations.First(c => c.Name == "TxRssi").FontSize = "Medium"; informations.First(c => c.Name == "TxRssi").Align = "Right"; informations.First(c => c.Name == "TxRssi").Design = "Expression";
                informations.First(c => c.Name == "TxPower").Visibil = Visibility.Visible; informations.First(c => c.Name == "TxPower").X = 336; informations.First(c => c.Name == "TxPower").Y = 220; informations.First(c => c.Name == "TxPower").FontSize = "Medium"; informations.First(c => c.Name == "TxPower").Align = "Right"; informations.First(c => c.Name == "TxPower").Design = "Expression";
                informations.First(c => c.Name == "RSSI").Visibil = Visibility.Visible; informations.First(c => c.Name == "RSSI").X = 336; informations.First(c => c.Name == "RSSI").Y = 235; informations.First(c => c.Name == "RSSI").FontSize = "Medium"; informations.First(c => c.Name == "RSSI").Align = "Right"; informations.First(c => c.Name == "RSSI").Design = "Expression";
                informations.First(c => c.Name == "Mah").Visibil = Visibility.Visible; informations.First(c => c.Name == "Mah").X = 336; informations.First(c => c.Name == "Mah").Y = 254; informations.First(c => c.Name == "Mah").FontSize = "Medium"; informations.First(c => c.Name == "Mah").Align = "Right"; informations.First(c => c.Name == "Mah").Design = "Expression";
            }
        }

        private void switchScreen()
        {
            // firmwareVersion starts at 0.6 and changes only when the device reports a firmware
            // version. Until a version other than 0.6 arrives, switching is refused, and the
            // screen shown goes back to Screen 1, the one layout of that firmware.
            if (firmwareVersion == 0.6)
            {
                MessageBox box = new MessageBox("Multiple screen layout from firmware version 2.8 and above. Please update firmware to use this feature.") { WindowStartupLocation = WindowStartupLocation.CenterScreen };
                box.ShowDialog();
                _ScreenContent = "Screen 1";
                OnPropertyChanged("ScreenContent");
                return;
            }
            // Screen 2 maps to 1 and Screen 3 to 2; any other text, Screen 1 included, sends 0.
            // This is the same numbering that Usb_ScreenNumber reads back from the device.
            OSD pOSD = SimpleIoc.Default.GetInstance<OSD>(this.portName);
            if (_ScreenContent == "Screen 2")
                pOSD.switchScreen(1);
            else if (_ScreenContent == "Screen 3")
                pOSD.switchScreen(2);
            else
                pOSD.switchScreen(0);
        }

        /// <summary>
        /// Any format other than NTSC, including Auto and null, takes the Pal grid size. Only Y is
        /// clamped: an element whose Y lies beyond the new grid height is pulled back to it, so on
        /// a grid of height 240 an element at Y 254 becomes 240, while X is left unchanged.
        /// </summary>
        private void updatePositionsToVideFormat()
        {
            if (VideoFormat == "NTSC")
            {
                X = GlobalVariables.GridWidthNTSC;
                Y = GlobalVariables.GridHeightNTSC;
            }
            else
            {
                X = GlobalVariables.GridWidthPal;
                Y = GlobalVariables.GridHeightPal;
            }

            foreach (OSDInformation inf in informations)
            {
                // GridHeight is set on every element, whether or not its Y needs clamping.
                inf.GridHeight = Y;
                if (inf.Y > Y)
                {
                    inf.Y = Y;
                }
                else
                {
                    inf.Y = inf.Y; //Preview does not update this otherwise
                }
            }
        }

        /// <summary>
        /// Reads the public properties of the event-argument type by reflection. Each property
        /// whose name equals an element's Name is cast to Coordinate and copied into that element;
        /// properties with no matching element are skipped. Position events change only X and Y,
        /// never visibility or style. For example, a property named Speed holding X 0, Y 10 moves
        /// the Speed element there.
        /// </summary>
        private void Usb_OSDPosition0(object sender, OSDPositionEventArgs0 e)
        {
            var properties = typeof(OSDPositionEventArgs0).GetProperties();
            foreach (PropertyInfo prop in properties)
            {
                // The FirstOrDefault check guards the First calls below, which would throw for a
                // name with no element.
                if (informations.FirstOrDefault(c => c.Name == prop.Name) != null)
                {
                    // GetValue is called once for each axis, so the property getter runs twice per
                    // element.
                    informations.First(c => c.Name == prop.Name).X = ((Coordinate)prop.GetValue(e)).X;
                    informations.First(c => c.Name == prop.Name).Y = ((Coordinate)prop.GetValue(e)).Y;
                }
            }
        }
        /// <summary>
        /// Same reflection mapping as Usb_OSDPosition0, applied to the properties of
        /// OSDPositionEventArgs1.
        /// </summary>
        private void Usb_OSDPosition1(object sender, OSDPositionEventArgs1 e)
        {
            var properties = typeof(OSDPositionEventArgs1).GetProperties();
            foreach (PropertyInfo prop in properties)
            {
                if (informations.FirstOrDefault(c => c.Name == prop.Name) != null)
                {
                    informations.First(c => c.Name == prop.Name).X = ((Coordinate)prop.GetValue(e)).X;
                    informations.First(c => c.Name == prop.Name).Y = ((Coordinate)prop.GetValue(e)).Y;
                }
            }
        }
        /// <summary>
        /// Same reflection mapping as Usb_OSDPosition0, applied to the properties of
        /// OSDPositionEventArgs2.
        /// </summary>
        private void Usb_OSDPosition2(object sender, OSDPositionEventArgs2 e)
        {
            var properties = typeof(OSDPositionEventArgs2).GetProperties();
            foreach (PropertyInfo prop in properties)
            {
                if (informations.FirstOrDefault(c => c.Name == prop.Name) != null)
                {
                    informations.First(c => c.Name == prop.Name).X = ((Coordinate)prop.GetValue(e)).X;
                    informations.First(c => c.Name == prop.Name).Y = ((Coordinate)prop.GetValue(e)).Y;
                }
            }
        }
        /// <summary>
        /// Each matching property holds an OSDStyle. Its Size also encodes visibility: 0 collapses
        /// the element and resets its font to Medium; 1 is Small, 2 is Medium and any other value
        /// is Large, all of them visible. Aligned 0 gives Left and any other value gives Right.
        /// Expression 0, 1 and 2 give Plain number, Expression and Units, and any other value falls
        /// back to Plain number.
        /// </summary>
        private void Usb_OSDStyle0(object sender, OSDStyleEventArgs0 e)
        {
            var properties = typeof(OSDStyleEventArgs0).GetProperties();
            foreach (PropertyInfo prop in properties)
            {
                if (informations.FirstOrDefault(c => c.Name == prop.Name) != null)
                {
                    OSDStyle data = (OSDStyle)prop.GetValue(e);
                    if (data.Size == 0)
                    {
                        // Size 0 uses Collapsed, whereas usePreset and loadFile hide elements with
                        // Hidden.
                        informations.First(c => c.Name == prop.Name).Visibil = Visibility.Collapsed;
                        informations.First(c => c.Name == prop.Name).FontSize = "Medium";
                    }
                    else if (data.Size == 1)
                    {
                        informations.First(c => c.Name == prop.Name).FontSize = "Small";
                        informations.First(c => c.Name == prop.Name).Visibil = Visibility.Visible;
                    }
                    else if (data.Size == 2)
                    {
                        informations.First(c => c.Name == prop.Name).FontSize = "Medium";
                        informations.First(c => c.Name == prop.Name).Visibil = Visibility.Visible;
                    }
                    else
                    {
                        informations.First(c => c.Name == prop.Name).FontSize = "Large";
                        informations.First(c => c.Name == prop.Name).Visibil = Visibility.Visible;
                    }

                    if (data.Aligned == 0)
                        informations.First(c => c.Name == prop.Name).Align = "Left";
                    else
                        informations.First(c => c.Name == prop.Name).Align = "Right";

                    if (data.Expression == 0)
                        informations.First(c => c.Name == prop.Name).Design = "Plain number";
                    else if (data.Expression == 1)
                        informations.First(c => c.Name == prop.Name).Design = "Expression";
                    else if (data.Expression == 2)
                        informations.First(c => c.Name == prop.Name).Design = "Units";
                    else
                        informations.First(c => c.Name == prop.Name).Design = "Plain number";
                }
            }
        }
        /// <summary>
        /// Same decoding as Usb_OSDStyle0, applied to the properties of OSDStyleEventArgs1; a
        /// change to one mapping has to be repeated in the other.
        /// </summary>
        private void Usb_OSDStyle1(object sender, OSDStyleEventArgs1 e)
        {
            var properties = typeof(OSDStyleEventArgs1).GetProperties();
            foreach (PropertyInfo prop in properties)
            {
                if (informations.FirstOrDefault(c => c.Name == prop.Name) != null)
                {
                    OSDStyle data = (OSDStyle)prop.GetValue(e);
                    if (data.Size == 0)
                    {
                        informations.First(c => c.Name == prop.Name).Visibil = Visibility.Collapsed;
                        informations.First(c => c.Name == prop.Name).FontSize = "Medium";
                    }
                    else if (data.Size == 1)
                    {
                        informations.First(c => c.Name == prop.Name).FontSize = "Small";
                        informations.First(c => c.Name == prop.Name).Visibil = Visibility.Visible;
                    }
                    else if (data.Size == 2)
                    {
                        informations.First(c => c.Name == prop.Name).FontSize = "Medium";
                        informations.First(c => c.Name == prop.Name).Visibil = Visibility.Visible;
                    }
                    else
                    {
                        informations.First(c => c.Name == prop.Name).FontSize = "Large";
                        informations.First(c => c.Name == prop.Name).Visibil = Visibility.Visible;
                    }

                    if (data.Aligned == 0)
                        informations.First(c => c.Name == prop.Name).Align = "Left";
                    else
                        informations.First(c => c.Name == prop.Name).Align = "Right";

                    if (data.Expression == 0)
                        informations.First(c => c.Name == prop.Name).Design = "Plain number";
                    else if (data.Expression == 1)
                        informations.First(c => c.Name == prop.Name).Design = "Expression";
                    else if (data.Expression == 2)
                        informations.First(c => c.Name == prop.Name).Design = "Units";
                    else
                        informations.First(c => c.Name == prop.Name).Design = "Plain number";
                }
            }
        }
        /// <summary>
        /// Device code 0 becomes Auto, 1 becomes NTSC and any other value becomes Pal. Assigning
        /// through the VideoFormat property runs updatePositionsToVideFormat when the value
        /// changes, and Auto gets the Pal grid there.
        /// </summary>
        private void Usb_OSDConfig(object sender, OSDConfigEventArgs e)
        {
            if (e.videoFormat == 0)
                VideoFormat = "Auto";
            else if (e.videoFormat == 1)
                VideoFormat = "NTSC";
            else
                VideoFormat = "Pal";
        }

        /// <summary>
        /// Builds the fixed element list in this order. The first constructor argument is the Name
        /// that every lookup in this class matches on; the second is a display string for labels
        /// and a BitmapImage for images.
        /// </summary>
        private void setupInformations()
        {
            informations = new ObservableCollection<OSDInformation>();
            informations.Add(new OSDInformationLabel("Speed", "SPD  0"));
            informations.Add(new OSDInformationLabel("Altitude", "ALT      0.4", align: "Left"));
            informations.Add(new OSDInformationLabel("Voltage", "VLT  0.0"));
            informations.Add(new OSDInformationLabel("Temperatur", "0.0"));
            informations.Add(new OSDInformationLabel("TxRssi", "0 %", align: "Left"));
            informations.Add(new OSDInformationLabel("RxPower", "RxPower"));
            informations.Add(new OSDInformationLabel("RSSI", "0 %", align: "Left"));
            informations.Add(new OSDInformationLabel("TxPower", "0 mW", align: "Left"));
            informations.Add(new OSDInformationLabel("Timer", "38.50"));
            informations.Add(new OSDInformationLabel("Mah", "MA  7600", align: "Left"));
            informations.Add(new OSDInformationLabel("Sats", "Sats"));
            informations.Add(new OSDInformationLabel("Current", "Cur 10.5"));
            informations.Add(new OSDInformationLabel("Los", "Los"));
            informations.Add(new OSDInformationLabel("FlightMode", "FlightMode", true));
            informations.Add(new OSDInformationLabel("MavLinkThrottle", "0%"));
            informations.Add(new OSDInformationLabel("MavLinkWaypoint", "WP 0"));
            informations.Add(new OSDInformationLabel("MavLinkWaypointDistance", "0 M"));
            informations.Add(new OSDInformationLabel("Climbrate", "0.0m/s"));
            informations.Add(new OSDInformationLabel("MavLinkWindSpeed", "0.0m/s"));
            informations.Add(new OSDInformationLabel("Power", "Power"));
            informations.Add(new OSDInformationLabel("FlightEfficiency", "0mah"));
            informations.Add(new OSDInformationLabel("TripCounter", "TripCounter"));
            informations.Add(new OSDInformationLabel("CallSign", "CallSign", true));
            // Three image elements share the same HomeArrow.png bitmap.
            informations.Add(new OSDInformationImage("MavLinkWindDirection", new BitmapImage(new Uri("../Style/Resource/HomeArrow.png", UriKind.Relative))));
            informations.Add(new OSDInformationImage("MavLinkTargetBearing", new BitmapImage(new Uri("../Style/Resource/HomeArrow.png", UriKind.Relative))));
            informations.Add(new OSDInformationImage("HomeArrow", new BitmapImage(new Uri("../Style/Resource/HomeArrow.png", UriKind.Relative))));
            informations.Add(new OSDInformationImage("CompassLadder", new BitmapImage(new Uri("../Style/Resource/CompasBar.png", UriKind.Relative))));
            informations.Add(new OSDInformationImage("varioGraph", new BitmapImage(new Uri("../Style/Resource/varioGraph.png", UriKind.Relative)), align: "Left", centerable: true));
            informations.Add(new OSDInformationImage("ArtificialHorizon", new BitmapImage(new Uri("../Style/Resource/ArtificialHorizon.png", UriKind.Relative)), x: 120, y: 190, align: "Left", centerable: true));
            informations.Add(new OSDInformationLabel("Latitude", "00.000000", align: "Right"));
            informations.Add(new OSDInformationLabel("Longitude", "00.000000"));
            informations.Add(new OSDInformationImage("AltitudeLadder", new BitmapImage(new Uri("../Style/Resource/height.png", UriKind.Relative)), x: 350, align: "Right", centerable: true, height: 120));
            informations.Add(new OSDInformationImage("SpeedLadder", new BitmapImage(new Uri("../Style/Resource/Speed.png", UriKind.Relative)), x: 0, align: "Left", centerable: true, height: 120));
        }

        /// <summary>
        /// Gets the LoadPositions command.
        /// </summary>
        private ICommand _LoadPositions;
        /// <summary>
        /// Created on first read and cached in _LoadPositions, so every binding gets the same
        /// command instance.
        /// </summary>
        public ICommand LoadPositions
        {
            get
            {
                return _LoadPositions ?? (_LoadPositions = new CommandHandler(() => loadPositions(), true));
            }
        }
        /// <summary>
        /// Gets the SavePositionsToFile command.
        /// </summary>
        private ICommand _SavePositionsToFile;
        /// <summary>
        /// Lazily created and cached like LoadPositions.
        /// </summary>
        public ICommand SavePositionsToFile
        {
            get
            {
                return _SavePositionsToFile ?? (_SavePositionsToFile = new CommandHandler(() => savePositionsToFile(), true));
            }
        }
        /// <summary>
        /// Gets the LoadPositionsFromFile command.
        /// </summary>
        private ICommand _LoadPositionsFromFile;
        /// <summary>
        /// Lazily created and cached like LoadPositions.
        /// </summary>
        public ICommand LoadPositionsFromFile
        {
            get
            {
                return _LoadPositionsFromFile ?? (_LoadPositionsFromFile = new CommandHandler(() => loadPositionsFromFile(), true));
            }
        }

        /// <summary>
        /// Only forwards the request to the OSD instance for this port and changes no element
        /// itself; elements are updated only by the handlers attached in the constructor.
        /// </summary>
        private void loadPositions()
        {
            OSD pOSD = SimpleIoc.Default.GetInstance<OSD>(this.portName);
            pOSD.loadPositions();
        }
        /// <summary>
        /// Nothing is written unless the dialog returns true. If a file already exists at the
        /// chosen path, WriteAllText overwrites it.
        /// </summary>
        private void savePositionsToFile()
        {
            //Specify the filename
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = ".json";
            dlg.FileName = "OSD_Positions";
            var result = dlg.ShowDialog();
            if (result == true)
            {
                // Copies the collection into a List, tagged with the GUI version and the hardware
                // type OSD, so the file holds a plain array of elements.
                JsonWrapper wrapper = new JsonWrapper { GUIVersion = MainViewModel.AssemblyVersionString, HardwareType = "OSD", informations = new List<OSDInformation>(informations) };
                string output = JsonConvert.SerializeObject(wrapper);
                File.WriteAllText(dlg.FileName, output);
            }
        }
        /// <summary>
        /// pos starts as a fresh wrapper so the finally block always has a value to pass on. A read
        /// or parse failure shows a message and leaves that initial wrapper in place. Either way
        /// loadFile runs, and it changes nothing unless the wrapper carries a non-empty
        /// informations list. JSON text that deserialises to null is ignored by loadFile as well.
        /// </summary>
        private void loadPositionsFromFile()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".json";
            openFileDialog.Filter = "Dalteno json fil (*.json)|*.json";
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.Multiselect = false;
            openFileDialog.Title = "Select file to load positions";
            var result = openFileDialog.ShowDialog();
            if (result == true)
            {
                JsonWrapper pos = new JsonWrapper();
                try
                {
                    string text = File.ReadAllText(openFileDialog.FileName);
                    pos = JsonConvert.DeserializeObject<JsonWrapper>(text);
                }
                catch (Exception)
                {
                    MessageBox box = new MessageBox("Can not load file - File corrupted!");
                    box.ShowDialog();
                }
                finally
                {
                    // Runs after a failure too, which is why loadFile checks for null and empty
                    // input itself.
                    loadFile(pos);
                }
            }
        }
        /// <summary>
        /// Hides every element first, so any element the file does not list stays hidden. Entries
        /// whose Name matches no element are skipped, and when a name appears twice the last entry
        /// wins. Loaded Y values are not clamped to the current grid height.
        /// </summary>
        private void loadFile(JsonWrapper pos)
        {
            if (pos != null && pos.informations != null && pos.informations.Count > 0)
            {
                foreach (OSDInformation o in informations)
                    o.Visibil = Visibility.Hidden;
                foreach (OSDInformation inf in pos.informations)
                {
                    if (informations.Any(c => c.Name == inf.Name))
                    {
                        OSDInformation osdinf = informations.First(c => c.Name == inf.Name);
                        osdinf.X = inf.X;
                        osdinf.Y = inf.Y;
                        // X, Y and Visibil are copied exactly as stored, while FontSize, Design
                        // and Align keep their current values when the file has null for them.
                        osdinf.FontSize = inf.FontSize ?? osdinf.FontSize;
                        osdinf.Design = inf.Design ?? osdinf.Design;
                        osdinf.Align = inf.Align ?? osdinf.Align;
                        osdinf.Visibil = inf.Visibil;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the OSD by the same port key and detaches the same eight handlers. A -= only
        /// removes a handler from the instance it was added to, and while the handlers stay
        /// attached the OSD keeps this view model reachable and keeps updating it.
        /// </summary>
        public override void Cleanup()
        {
            OSD pOSD = SimpleIoc.Default.GetInstance<OSD>(this.portName);
            pOSD.OSDConfig -= Usb_OSDConfig;
            pOSD.OSDPosition0 -= Usb_OSDPosition0;
            pOSD.OSDPosition1 -= Usb_OSDPosition1;
            pOSD.OSDPosition2 -= Usb_OSDPosition2;
            pOSD.OSDStyle0 -= Usb_OSDStyle0;
            pOSD.OSDStyle1 -= Usb_OSDStyle1;
            pOSD.FirmwareVersion -= Usb_FirmwareVersion;
            pOSD.ScreenNumber -= Usb_ScreenNumber;
            base.Cleanup();
        }

        /// <summary>
        /// A fixed caption that does not depend on the port.
        /// </summary>
        public string Name
        {
            get
            {
                return "OSD Setup";
            }
        }
    }
}
