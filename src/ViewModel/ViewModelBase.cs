/*
 * Common base for the view models. It adds a public Name field and its own PropertyChanged event,
 * which OnPropertyChanged raises only when a handler is subscribed.
 */
using System;
using GalaSoft.MvvmLight;
using System.ComponentModel;

namespace DalteNo.ViewModel
{
    public class ViewModelBase : GalaSoft.MvvmLight.ViewModelBase, INotifyPropertyChanged
    {
        #region

        public String Name;
        #endregion

        #region PropertyChange

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
