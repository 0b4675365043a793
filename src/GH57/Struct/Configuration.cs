/*
 * Holds the connection flag and the visibility of three panels as a bindable object, and raises
 * PropertyChanged with the property's name on every assignment, even when the value does not
 * change. The constructor writes the fields directly, so the starting state produces no
 * notifications: not connected, searching and updating panels shown, firmware version panel
 * collapsed.
 */
using Norremex.Communication;
using System.ComponentModel;
using System.Windows;

namespace Norremex.GH57.Struct
 {
    internal class Configuration : INotifyPropertyChanged
    {
        /// <summary>
        /// The backing fields are written directly only in the constructor; every later change goes
        /// through a setter so that bindings see it.
        /// </summary>
        private bool onConnected;
        private Visibility searchingPanelVisibility;
        private Visibility fwVersionPanelVisibility;
        private Visibility updatingPanelVisibility;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool OnConnected
        {

            set
            {
                onConnected = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("OnConnected"));
            }
            get
            {
                return onConnected;
            }
        }

        public Visibility SearchingPanelVisibility
        {

            set
            {
                searchingPanelVisibility = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("SearchingPanelVisibility"));
            }
            get
            {
                return searchingPanelVisibility;
            }
        }

        public Visibility FwVersionPanelVisibility
        {

            set
            {
                fwVersionPanelVisibility = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("FwVersionPanelVisibility"));
            }
            get
            {
                return fwVersionPanelVisibility;
            }
        }

        public Visibility UpdatingPanelVisibility
        {
            set
            {
                updatingPanelVisibility = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("UpdatingPanelVisibility"));
            }
            get
            {
                return updatingPanelVisibility;
            }
        }

        public Configuration()
        {
            onConnected = false;
            searchingPanelVisibility = Visibility.Visible;
            fwVersionPanelVisibility = Visibility.Collapsed;
            updatingPanelVisibility = Visibility.Visible;
        }
    }
}
