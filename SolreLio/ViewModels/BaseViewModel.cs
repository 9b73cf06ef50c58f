/*
 * Gives view models a change-notification event for data binding and a busy flag that only
 * subclasses can set.
 */
using System.ComponentModel;


namespace SolreLio.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsBusy
{
            get;
            protected set;
        }

        /// <summary>
        /// Subclasses pass the changed property's name; nothing happens when no handler is
        /// subscribed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
