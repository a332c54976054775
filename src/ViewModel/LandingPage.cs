/*
 * Page model with a name and an Available event. OnAvailable copies the handler before testing it,
 * so an unsubscribe in between cannot cause a call on null.
 */
using GalaSoft.MvvmLight;
using System;

namespace DalteNo.ViewModel
{
    public class LandingPage : ViewModelBase
    {
        public event EventHandler<bool> Available;

        

        protected virtual void OnAvailable(bool available)
        {
            EventHandler<bool> handler = Available;
            if (handler != null)
                handler(this, available);
        }
        
        public string Name
        {
            get { return "General"; }
        }
    }
}
