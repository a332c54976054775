using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DalteNo.Model
{
    /// <summary>
    /// One element of the OSD screen: where it is, how it is drawn and whether it is shown. The
    /// preview shows its control; layout files store the rest, with ObjType telling BaseConverter
    /// which kind to make (1 image, 2 label).
    /// </summary>
    [JsonConverter(typeof(BaseConverter))]
    public abstract class OSDInformation : INotifyPropertyChanged
    {
        private int _X;
        private int _Y;
        private string _FontSize = "Medium";
        private string _Align;
        private string _Design = "Expression";
        private Visibility _Visibil = Visibility.Visible;
        private ICommand _CenterVertically;

        protected OSDInformation(string name, string align, bool centerable, int height)
        {
            Name = name;
            _Align = align;
            PossibleToCenterVerticaly = centerable;
            Height = height;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public abstract int ObjType { get; }

        public string Name { get; set; }

        public int X
        {
            get { return _X; }
            set { _X = value; OnPropertyChanged("X"); }
        }

        public int Y
        {
            get { return _Y; }
            set { _Y = value; OnPropertyChanged("Y"); }
        }

        /// <summary>
        /// Height of the grid the element is placed on, for centring it.
        /// </summary>
        [JsonIgnore]
        public int GridHeight { get; set; } = GlobalVariables.GridHeightPal;

        public string FontSize
        {
            get { return _FontSize; }
            set { _FontSize = value; OnPropertyChanged("FontSize"); }
        }

        public string Align
        {
            get { return _Align; }
            set { _Align = value; OnPropertyChanged("Align"); }
        }

        public string Design
        {
            get { return _Design; }
            set { _Design = value; OnPropertyChanged("Design"); }
        }

        public Visibility Visibil
        {
            get { return _Visibil; }
            set { _Visibil = value; OnPropertyChanged("Visibil"); }
        }

        [JsonIgnore]
        public bool canXChange { get { return true; } }

        [JsonIgnore]
        public bool canYChange { get { return true; } }

        [JsonIgnore]
        public abstract bool canSizeChange { get; }

        [JsonIgnore]
        public ObservableCollection<string> FontSizes { get; } = new ObservableCollection<string> { "Small", "Medium", "Large" };

        [JsonIgnore]
        public ObservableCollection<string> Aligns { get; } = new ObservableCollection<string> { "Left", "Right" };

        [JsonIgnore]
        public ObservableCollection<string> Designs { get; } = new ObservableCollection<string> { "Plain number", "Expression", "Units" };

        [JsonIgnore]
        public abstract string Description { get; }

        [JsonIgnore]
        public bool PossibleToCenterVerticaly { get; private set; }

        /// <summary>
        /// Height the element takes on the grid; centring puts its middle on the grid's.
        /// </summary>
        [JsonIgnore]
        public int Height { get; private set; }

        /// <summary>
        /// The preview element: a ContentControl holding a TextBlock or an Image.
        /// </summary>
        [JsonIgnore]
        public ContentControl control { get; protected set; }

        [JsonIgnore]
        public ICommand CenterVertically
        {
            get
            {
                return _CenterVertically ?? (_CenterVertically = new CommandHandler(() => Y = (GridHeight - Height) / 2, true));
            }
        }
    }
}
