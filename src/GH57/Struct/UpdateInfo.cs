/*
 * Bindable progress state for an update: a state, status text, a percentage and an OnUpdating
 * string, with each setter raising PropertyChanged under its own name. Clear returns the first
 * three to their starting values through the setters, which raises three notifications, while
 * OnUpdating keeps its value.
 */
using System.ComponentModel;

namespace Norremex.GH57.Struct
{
    public class UpdateInfo : INotifyPropertyChanged
    {
        private UpdateState updateState;

        private string onUpdating;
        private string stateText;
        private int statePercent;

        public event PropertyChangedEventHandler PropertyChanged;

        public string OnUpdating
        {
            set
            {
                onUpdating = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("OnUpdating"));
            }
            get
            {
                return onUpdating;
            }
        }

        public UpdateState UpdateState
        {
            set
            {
                updateState = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("UpdateState"));
            }
            get
            {
                return updateState;
            }
        }

        public string StateText
        {
            set
            {
                stateText = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("StateText"));
            }
            get
            { 
                return stateText;
            }
        }

        public int StatePercent
        {
            set
            {
                statePercent = value;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("StatePercent"));
            }
            get
            {
                return statePercent;
            }
        }

        public UpdateInfo()
        {
            // UpdateState goes through its setter and the other two are set through their fields;
            // no listener can exist yet, so no notification is seen. onUpdating stays null.
            UpdateState = UpdateState.Init;
            stateText = "";
            statePercent = 0;
        }

        public void Clear()
        {
            UpdateState = UpdateState.Init;
            StateText = "";
            StatePercent = 0;
        }
    }
}
