using DalteNo.Model;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

namespace DalteNo.ViewModel
{
    /// <summary>
    /// Its static constructor points CommonServiceLocator at the default SimpleIoc container and
    /// registers MainViewModel and USBConnector once. Main resolves MainViewModel from that
    /// container, and Cleanup does nothing.
    /// </summary>
    public class ViewModelLocator
    {
        static ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<USBConnector>();
        }

        public MainViewModel Main
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        public static void Cleanup()
        {
            
        }
    }
}
