/*
 * Backs the transmitter channel-mixing view with twelve output selections and twelve slider
 * values, all bindable properties that notify on change. The constructor builds the list of
 * selectable inputs, using the serial port's hardware ID to decide whether to add two extra
 * entries. It then looks up the TX device registered under the port name and subscribes two
 * handlers. TxChOut fills the twelve output selections and enables their combo boxes, and RSSI
 * fills the twelve slider values. Cleanup looks up the same device by the same key and removes
 * both handlers.
 */
using System;
using System.Collections.ObjectModel;
using DalteNo.Model;
using DalteNo.Model.Hardware;
using GalaSoft.MvvmLight.Ioc;

namespace DalteNo.ViewModel
{
    public class TXChannelMixing : ViewModelBase
    {
	    /// <summary>
	    /// Port name read from the serial port in the constructor. It is the SimpleIoc key both
	    /// when subscribing and in Cleanup, so both reach the same TX instance.
	    /// </summary>
	    private string portName;

      public bool errors = false;
	    /// <summary>
	    /// Inputs each output can select: 26 entries for every device, plus two more when the
	    /// hardware ID is 65.
	    /// </summary>
	    public ObservableCollection<string> OutputCmbContent { get; private set; }
	  
	    /// <summary>
	    /// Stays false until the first TxChOut event fills the output selections. OutputUpdate sets
	    /// it only after all twelve values have been assigned.
	    /// </summary>
	    private bool _OutputCmbEnabled;
	    public bool OutputCmbEnabled {
		    get { return _OutputCmbEnabled; }
		    set {
			    if (_OutputCmbEnabled != value) {
				    _OutputCmbEnabled = value;
				    OnPropertyChanged("OutputCmbEnabled");
			    }
		    }
	    }

	    /// <summary>
	    /// First of twelve output selections. OutputUpdate copies ChNOut into OutputNComboBoxValue
	    /// for N from 1 to 12.
	    /// </summary>
	    private string _Output1ComboBoxValue;
	    public string Output1ComboBoxValue {
		    get { return _Output1ComboBoxValue; }
		    set {
			    // Notifies only on a real change, so a TxChOut event repeating the current
			    // selections causes no view update. Every property in this class uses the same
			    // guard.
			    if (_Output1ComboBoxValue != value) {
				    _Output1ComboBoxValue = value;
				    OnPropertyChanged("Output1ComboBoxValue");
			    }
		    }
	    }
	    private string _Output2ComboBoxValue;
	    public string Output2ComboBoxValue {
		    get { return _Output2ComboBoxValue; }
		    set {
			    if (_Output2ComboBoxValue != value) {
				    _Output2ComboBoxValue = value;
				    OnPropertyChanged("Output2ComboBoxValue");
			    }
		    }
	    }
	    private string _Output3ComboBoxValue;
	    public string Output3ComboBoxValue {
		    get { return _Output3ComboBoxValue; }
		    set {
			    if (_Output3ComboBoxValue != value) {
				    _Output3ComboBoxValue = value;
				    OnPropertyChanged("Output3ComboBoxValue");
			    }
		    }
	    }
	    private string _Output4ComboBoxValue;
	    public string Output4ComboBoxValue {
		    get { return _Output4ComboBoxValue; }
		    set {
			    if (_Output4ComboBoxValue != value) {
				    _Output4ComboBoxValue = value;
				    OnPropertyChanged("Output4ComboBoxValue");
			    }
		    }
	    }
	    private string _Output5ComboBoxValue;
	    public string Output5ComboBoxValue {
		    get { return _Output5ComboBoxValue; }
		    set {
			    if (_Output5ComboBoxValue != value) {
				    _Output5ComboBoxValue = value;
				    OnPropertyChanged("Output5ComboBoxValue");
			    }
		    }
	    }
	    private string _Output6ComboBoxValue;
	    public string Output6ComboBoxValue {
		    get { return _Output6ComboBoxValue; }
		    set {
			    if (_Output6ComboBoxValue != value) {
				    _Output6ComboBoxValue = value;
				    OnPropertyChanged("Output6ComboBoxValue");
			    }
		    }
	    }
	    private string _Output7ComboBoxValue;
	    public string Output7ComboBoxValue {
		    get { return _Output7ComboBoxValue; }
		    set {
			    if (_Output7ComboBoxValue != value) {
				    _Output7ComboBoxValue = value;
				    OnPropertyChanged("Output7ComboBoxValue");
			    }
		    }
	    }
	    private string _Output8ComboBoxValue;
	    public string Output8ComboBoxValue {
		    get { return _Output8ComboBoxValue; }
		    set {
			    if (_Output8ComboBoxValue != value) {
				    _Output8ComboBoxValue = value;
				    OnPropertyChanged("Output8ComboBoxValue");
			    }
		    }
	    }
	    private string _Output9ComboBoxValue;
	    public string Output9ComboBoxValue {
		    get { return _Output9ComboBoxValue; }
		    set {
			    if (_Output9ComboBoxValue != value) {
				    _Output9ComboBoxValue = value;
				    OnPropertyChanged("Output9ComboBoxValue");
			    }
		    }
	    }
	    private string _Output10ComboBoxValue;
	    public string Output10ComboBoxValue {
		    get { return _Output10ComboBoxValue; }
		    set {
			    if (_Output10ComboBoxValue != value) {
				    _Output10ComboBoxValue = value;
				    OnPropertyChanged("Output10ComboBoxValue");
			    }
		    }
	    }
	    private string _Output11ComboBoxValue;
	    public string Output11ComboBoxValue {
		    get { return _Output11ComboBoxValue; }
		    set {
			    if (_Output11ComboBoxValue != value) {
				    _Output11ComboBoxValue = value;
				    OnPropertyChanged("Output11ComboBoxValue");
			    }
		    }
	    }
	    private string _Output12ComboBoxValue;
	    public string Output12ComboBoxValue {
		    get { return _Output12ComboBoxValue; }
		    set {
			    if (_Output12ComboBoxValue != value) {
				    _Output12ComboBoxValue = value;
				    OnPropertyChanged("Output12ComboBoxValue");
			    }
		    }
	    }

	    /// <summary>
	    /// First of twelve slider values. Usb_RSSI copies pwmIndiChN into ChNSlider for N from 1 to
	    /// 12.
	    /// </summary>
	    private int _Ch1Slider;
	    public int Ch1Slider {
		    get { return _Ch1Slider; }
		    set {
			    if (_Ch1Slider != value) {
				    _Ch1Slider = value;
				    OnPropertyChanged("Ch1Slider");
			    }
		    }
	    }
	    private int _Ch2Slider;
	    public int Ch2Slider {
		    get { return _Ch2Slider; }
		    set {
			    if (_Ch2Slider != value) {
				    _Ch2Slider = value;
				    OnPropertyChanged("Ch2Slider");
			    }
		    }
	    }
	    private int _Ch3Slider;
	    public int Ch3Slider {
		    get { return _Ch3Slider; }
		    set {
			    if (_Ch3Slider != value) {
				    _Ch3Slider = value;
				    OnPropertyChanged("Ch3Slider");
			    }
		    }
	    }
	    private int _Ch4Slider;
	    public int Ch4Slider {
		    get { return _Ch4Slider; }
		    set {
			    if (_Ch4Slider != value) {
				    _Ch4Slider = value;
				    OnPropertyChanged("Ch4Slider");
			    }
		    }
	    }
	    private int _Ch5Slider;
	    public int Ch5Slider {
		    get { return _Ch5Slider; }
		    set {
			    if (_Ch5Slider != value) {
				    _Ch5Slider = value;
				    OnPropertyChanged("Ch5Slider");
			    }
		    }
	    }
	    private int _Ch6Slider;
	    public int Ch6Slider {
		    get { return _Ch6Slider; }
		    set {
			    if (_Ch6Slider != value) {
				    _Ch6Slider = value;
				    OnPropertyChanged("Ch6Slider");
			    }
		    }
	    }
	    private int _Ch7Slider;
	    public int Ch7Slider {
		    get { return _Ch7Slider; }
		    set {
			    if (_Ch7Slider != value) {
				    _Ch7Slider = value;
				    OnPropertyChanged("Ch7Slider");
			    }
		    }
	    }
	    private int _Ch8Slider;
	    public int Ch8Slider {
		    get { return _Ch8Slider; }
		    set {
			    if (_Ch8Slider != value) {
				    _Ch8Slider = value;
				    OnPropertyChanged("Ch8Slider");
			    }
		    }
	    }
	    private int _Ch9Slider;
	    public int Ch9Slider {
		    get { return _Ch9Slider; }
		    set {
			    if (_Ch9Slider != value) {
				    _Ch9Slider = value;
				    OnPropertyChanged("Ch9Slider");
			    }
		    }
	    }
	    private int _Ch10Slider;
	    public int Ch10Slider {
		    get { return _Ch10Slider; }
		    set {
			    if (_Ch10Slider != value) {
				    _Ch10Slider = value;
				    OnPropertyChanged("Ch10Slider");
			    }
		    }
	    }
	    private int _Ch11Slider;
	    public int Ch11Slider {
		    get { return _Ch11Slider; }
		    set {
			    if (_Ch11Slider != value) {
				    _Ch11Slider = value;
				    OnPropertyChanged("Ch11Slider");
			    }
		    }
	    }
	    private int _Ch12Slider;
	    public int Ch12Slider {
		    get { return _Ch12Slider; }
		    set {
			    if (_Ch12Slider != value) {
				    _Ch12Slider = value;
				    OnPropertyChanged("Ch12Slider");
			    }
		    }
	    }


      /// <summary>
      /// The choice list is filled before the handlers are subscribed, so it is complete before
      /// either handler is attached.
      /// </summary>
      public TXChannelMixing(CustomSerialPort serialPort)
	    {
		    portName = serialPort.getPortName();
		    OutputCmbEnabled = false;
		    // Twelve "Input 1" entries, twelve "Input 2" entries, then "Switch 1" and "Voltage",
		    // for 26 in total. The order here is the order offered in every output selection.
		    OutputCmbContent = new ObservableCollection<string> {
			    "Input 1 ch 1",
			    "Input 1 ch 2",
			    "Input 1 ch 3",
			    "Input 1 ch 4",
			    "Input 1 ch 5",
			    "Input 1 ch 6",
			    "Input 1 ch 7",
			    "Input 1 ch 8",
			    "Input 1 ch 9",
			    "Input 1 ch 10",
			    "Input 1 ch 11",
			    "Input 1 ch 12",
			    "Input 2 ch 1",
			    "Input 2 ch 2",
			    "Input 2 ch 3",
			    "Input 2 ch 4",
			    "Input 2 ch 5",
			    "Input 2 ch 6",
			    "Input 2 ch 7",
			    "Input 2 ch 8",
			    "Input 2 ch 9",
			    "Input 2 ch 10",
			    "Input 2 ch 11",
			    "Input 2 ch 12",
		      "Switch 1",
			    "Voltage"
		    };
		    // Hardware ID 65 gets two extra entries appended after "Voltage", giving 28 choices,
		    // while any other ID keeps 26. Because the extras are appended, the first 26 positions
		    // are the same in both cases.
		    if (serialPort.getHardwareID() == 65) {
			    OutputCmbContent.Add("Switch 2");
			    OutputCmbContent.Add("Rotary pot");
		    }
		    // Looked up as TX by portName. Both the TxChOut and RSSI events are taken from this
		    // one instance.
		    TX usb = SimpleIoc.Default.GetInstance<TX>(portName);
		    usb.TxChOut += OutputUpdate;
        usb.RSSI += Usb_RSSI;
	    }

    /// <summary>
    /// Copies the twelve pwmIndiChN values from an RSSI report into Ch1Slider to Ch12Slider. Only
    /// the values that changed notify the view.
    /// </summary>
    private void Usb_RSSI(object sender, Model.EventArgs.RSSIEventArg e)
    {
        Ch1Slider = e.pwmIndiCh1;
        Ch2Slider = e.pwmIndiCh2;
        Ch3Slider = e.pwmIndiCh3;
        Ch4Slider = e.pwmIndiCh4;
        Ch5Slider = e.pwmIndiCh5;
        Ch6Slider = e.pwmIndiCh6;
        Ch7Slider = e.pwmIndiCh7;
        Ch8Slider = e.pwmIndiCh8;
            Ch9Slider = e.pwmIndiCh9;
            Ch10Slider = e.pwmIndiCh10;
            Ch11Slider = e.pwmIndiCh11;
            Ch12Slider = e.pwmIndiCh12;
    }

    /// <summary>
    /// Copies the device's twelve output assignments, Ch1Out to Ch12Out, into the matching
    /// OutputNComboBoxValue properties.
    /// </summary>
    private void OutputUpdate(object sender, Model.EventArgs.TXChOut e)
	    {
		    Output1ComboBoxValue = e.Ch1Out;
		    Output2ComboBoxValue = e.Ch2Out;
		    Output3ComboBoxValue = e.Ch3Out;
		    Output4ComboBoxValue = e.Ch4Out;
		    Output5ComboBoxValue = e.Ch5Out;
		    Output6ComboBoxValue = e.Ch6Out;
		    Output7ComboBoxValue = e.Ch7Out;
		    Output8ComboBoxValue = e.Ch8Out;
            Output9ComboBoxValue = e.Ch9Out;
            Output10ComboBoxValue = e.Ch10Out;
            Output11ComboBoxValue = e.Ch11Out;
            Output12ComboBoxValue = e.Ch12Out;
            // Enabling comes last, after all twelve selections hold device values. Once set to
            // true it stays true, because nothing after construction sets it back to false.
            OutputCmbEnabled = true;
	    }

	    /// <summary>
	    /// Removes both handlers from the TX instance under the same portName key the constructor
	    /// used. Leaving either one attached would let the device keep this view model alive and
	    /// keep updating it after the view is gone.
	    /// </summary>
	    public override void Cleanup()
	    {
		    TX usb = SimpleIoc.Default.GetInstance<TX>(portName);
		    usb.TxChOut -= OutputUpdate;
        usb.RSSI -= Usb_RSSI;
        base.Cleanup();
	
	    }

	    /// <summary>
	    /// Constant display title for this page.
	    /// </summary>
	    public string Name
	    {
	      get
	      {
	        return "Channel Mixing";
	      }
	    }
    }

    
}
