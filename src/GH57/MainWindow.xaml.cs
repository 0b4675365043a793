/*
 * Finds the device, shows its versions and loads a firmware image into it, with the window's texts
 * taken from a language file and its panels bound to the shared Global.Config, Global.Informations
 * and Global.UpdateInfo objects. StartSearching runs on the UI thread and starts Search on a pool
 * thread, which opens each matching serial port until one answers and then hands it to Connected
 * through the Dispatcher. An update snapshots the connection, runs LoadFirmware on a pool thread
 * and reports through Updated on the UI thread. Failure and removal callbacks from the
 * Communicator restart the search unless the flag resetting is set during the update's own resets.
 */
using System;
using System.IO;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml;
using Microsoft.Win32;
using Norremex.Communication;
using Norremex.Controls;
using Norremex.Converters;
using Norremex.GH57.Struct;
using Norremex.GH57.Updater.Properties;
using Norremex.Languages;

namespace Norremex.GH57
{
    /// <summary>
    /// Searches for the device, shows its versions and loads a firmware image into it.
    /// </summary>
    public partial class MainWindow : Window
    {
        private Communicator comm;
        /// <summary>
        /// Volatile because LoadFirmware writes it on the update's pool thread while
        /// UpdateButton_Click reads it on the UI thread.
        /// </summary>
        private volatile BootState bootState = BootState.NULL;
        /// <summary>
        /// Only read and written on the UI thread. Set by StartSearching and cleared only by
        /// Connected, so repeated failure callbacks start no second Search loop.
        /// </summary>
        private bool searching;
        /// <summary>
        /// Set while an update's own reset has closed the port, so that the failure and removal
        /// that follow do not start a new search.
        /// </summary>
        private volatile bool resetting;

        public MainWindow()
        {
            InitializeComponent();

            // Must be set before ChangeCulture, which writes this provider's Source.
            Global.xmlDocument = (XmlDataProvider)this.FindResource("Lang");
            Global.CulturesHelper = new CulturesHelper();
            LanguageComboBox.ItemsSource = LanguageInfo.SuportLanguages.Values;
            // ChangeCulture falls back to en-US for an empty or unknown saved name, so an item is
            // always selected. The handler is attached afterwards, so this first selection does
            // not save the settings again.
            LanguageComboBox.SelectedItem = Global.CulturesHelper.ChangeCulture(Settings.Default.DefaultLanguage);
            LanguageComboBox.SelectionChanged += LanguageComboBox_SelectionChanged;

            Global.setBinding(SearchingPanel, VisibilityProperty, Global.Config, "SearchingPanelVisibility");
            Global.setBinding(FwVersionPanel, VisibilityProperty, Global.Config, "FwVersionPanelVisibility");
            Global.setBinding(UpdatingPanel, VisibilityProperty, Global.Config, "UpdatingPanelVisibility");
            Global.setBinding(UpdateButton, VisibilityProperty, Global.Config, "OnConnected", new VisibilityConverter(true));
            Global.setBinding(FwVersionText, TextBlock.TextProperty, Global.Informations, "FwVersion", new ToVersionConverter("V", 3));
            Global.setBinding(BLVersionText, TextBlock.TextProperty, Global.Informations, "BLVersion", new ToVersionConverter("V", 3));
            Global.setBinding(SwVersionText, TextBlock.TextProperty, Global.Informations, "SwVersion", new ToVersionConverter("V", 3));
            Global.setBinding(OnUpdatingText, TextBlock.TextProperty, Global.UpdateInfo, "OnUpdating");
            Global.setBinding(StateTextBlock, TextBlock.TextProperty, Global.UpdateInfo, "StateText");
            Global.setBinding(PercentLabel, ContentProperty, Global.UpdateInfo, "StatePercent");
            // The same percentage drives both the label's content and its FlagLabel value.
            Global.setBinding(PercentLabel, FlagLabel.ValueProperty, Global.UpdateInfo, "StatePercent");

            StartSearching();
        }

        protected override void OnClosed(EventArgs e)
        {
            // comm stays null until the first Connected.
            if (comm != null)
                comm.Close();
            base.OnClosed(e);
        }

        private void LanguageComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The name saved is that of the language actually loaded, so an unknown choice is
            // stored as en-US.
            LanguageInfo language = Global.CulturesHelper.ChangeCulture(((LanguageInfo)LanguageComboBox.SelectedItem).Name);
            Settings.Default.DefaultLanguage = language.Name;
            Settings.Default.Save();
        }

        /// <summary>
        /// A text of the current language file, by its element name.
        /// </summary>
        private static string Text(string name)
        {
            XmlDocument document = Global.xmlDocument.Document;
            XmlNode node = document == null ? null : document.SelectSingleNode("Texts/" + name);
            // Falls back to the element name itself, so Text("Ready") shows "Ready" if no file is
            // loaded or it has no Texts/Ready.
            return node == null ? name : node.InnerText;
        }

        private void OnFailure()
        {
            // Runs on whatever thread raised the failure, so StartSearching is posted to the UI
            // thread. During an update's reset it is skipped, because LoadFirmware reopens the
            // same port itself.
            if (!resetting)
                Dispatcher.BeginInvoke(new Action(StartSearching));
        }

        private void OnRemoved(object sender, EventArrivedEventArgs e)
        {
            Log.ToConsole(LogMsgType.Warning, "Norremex.GH57.MainWindow: device removed");
            OnFailure();
        }

        private void StartSearching()
        {
            if (searching)
                return;
            searching = true;
            if (comm != null)
                comm.Close();
            Global.Config.OnConnected = false;
            Global.Config.SearchingPanelVisibility = Visibility.Visible;
            Global.Config.FwVersionPanelVisibility = Visibility.Collapsed;
            // While an update runs, its panel stays visible so the progress and result remain
            // shown.
            if (!UpdateButton.IsInUse)
                Global.Config.UpdatingPanelVisibility = Visibility.Collapsed;
            // Search blocks and loops, so it runs off the UI thread.
            Task.Run(new Action(Search));
        }

        /// <summary>
        /// Runs off the UI thread until a device opens and answers its boot state and version.
        /// </summary>
        private void Search()
        {
            while (true)
            {
                foreach (SerialDevice device in Communicator.findSerialDevices(Global.Informations.UsbID))
                {
                    Communicator found = new Communicator(device.PortName, OnFailure, OnRemoved);
                    // A port that cannot be opened is skipped for this pass.
                    if (!found.Open())
                        continue;
                    CommunicationProcess process = new CommunicationProcess(found);
                    BootState state = process.AskBootState();
                    // A device in application mode must answer AskVersion, and one in bootloader
                    // mode must answer AskBLVersion. Any other state or failed reply closes the
                    // port and moves on.
                    if ((state == BootState.Application && process.AskVersion()) || (state == BootState.BootLoader && process.AskBLVersion()))
                    {
                        // The return ends the loop, so only the first device that answers is
                        // connected.
                        Dispatcher.BeginInvoke(new Action(() => Connected(found, process, state)));
                        return;
                    }
                    found.Close();
                }
                // When no port answers, it waits a second and scans again; the loop has no other
                // exit.
                Thread.Sleep(1000);
            }
        }

        private void Connected(Communicator found, CommunicationProcess process, BootState state)
        {
            comm = found;
            Global.commProcess = process;
            bootState = state;
            searching = false;
            Log.ToConsole(LogMsgType.Normal, "Norremex.GH57.MainWindow: connected to " + found.PortName + " in " + state);

            Global.Config.OnConnected = true;
            Global.Config.SearchingPanelVisibility = Visibility.Collapsed;
            Global.Config.FwVersionPanelVisibility = Visibility.Visible;
            Global.Config.UpdatingPanelVisibility = Visibility.Visible;
            // Only the first connection turns Init into Ready, so a reconnect after an update
            // keeps its Success or Failed text.
            if (Global.UpdateInfo.UpdateState == UpdateState.Init)
            {
                Global.UpdateInfo.UpdateState = UpdateState.Ready;
                Global.UpdateInfo.StateText = Text("Ready");
            }
        }

        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            if (UpdateButton.IsInUse || !Global.Config.OnConnected)
                return;
            OpenFileDialog dialog = new OpenFileDialog() { Filter = "*.bin|*.bin|*.*|*.*" };
            if (dialog.ShowDialog(this) != true)
                return;
            // The file is read before any state changes, so a cancelled dialog leaves the window
            // untouched.
            byte[] image = File.ReadAllBytes(dialog.FileName);

            UpdateButton.IsInUse = true;
            Global.UpdateInfo.OnUpdating = Path.GetFileName(dialog.FileName);
            Global.UpdateInfo.StatePercent = 0;
            Global.UpdateInfo.UpdateState = UpdateState.Updating;
            Global.UpdateInfo.StateText = Text("Updating");
            Global.Config.UpdatingPanelVisibility = Visibility.Visible;

            // Taken on the UI thread, so the task keeps working with this device even if a new
            // search later replaces comm and Global.commProcess.
            Communicator updating = comm;
            CommunicationProcess process = Global.commProcess;
            BootState state = bootState;
            Task.Run(() =>
            {
                string failedStep;
                try
                {
                    failedStep = LoadFirmware(updating, process, state, image);
                }
                finally
                {
                    // Cleared even when LoadFirmware returns during a reset, so later failures
                    // start searches again.
                    resetting = false;
                }
                Dispatcher.BeginInvoke(new Action(() => Updated(updating, failedStep)));
            });
        }

        /// <summary>
        /// Takes the device into its bootloader, loads the image in packets of the size it asks
        /// for and starts the new application. Gives the name of the step that failed, or null.
        /// </summary>
        private string LoadFirmware(Communicator updating, CommunicationProcess process, BootState state, byte[] image)
        {
            // An application must first be reset into its bootloader. resetting is set before the
            // reset because the reset closes the port, and the failure and removal that follow
            // would otherwise start a search.
            if (state == BootState.Application)
            {
                resetting = true;
                if (process.SendReset(BootState.BootLoader) != true)
                    return "SendReset";
                if (!Reopen(updating))
                    return "Open";
                resetting = false;
                bootState = BootState.BootLoader;
            }
            if (process.AskBootState() != BootState.BootLoader)
                return "AskBootState";
            if (!process.SetBinarySize(image.Length))
                return "SetBinarySize";
            short packetSize = process.AskPacketSize();
            // A size of zero or less would never advance the loop below, so it counts as a
            // failure.
            if (packetSize <= 0)
                return "AskPacketSize";
            // For example, with a 150-byte image and a packet size of 64, this sends 64 bytes at
            // 0, 64 at 64 and 22 at 128, giving 42, 85 and 100 percent.
            for (int offset = 0; offset < image.Length; offset += packetSize)
            {
                int count = Math.Min(packetSize, image.Length - offset);
                if (!process.SendBinary(image, offset, count))
                    return "SendBinary";
                // The long keeps (offset + count) * 100 from overflowing an int for images over
                // about 21 MB.
                Global.UpdateInfo.StatePercent = (int)((long)(offset + count) * 100 / image.Length);
            }
            // The second reset starts the new application, and the port is reopened just as after
            // the first.
            resetting = true;
            if (process.SendReset(BootState.Application) != true)
                return "SendReset";
            if (!Reopen(updating))
                return "Open";
            resetting = false;
            // A version reply confirms that the new application runs.
            if (!process.AskVersion())
                return "AskVersion";
            bootState = BootState.Application;
            return null;
        }

        /// <summary>
        /// The reset closes the port, and the device may need a moment to come back.
        /// </summary>
        private static bool Reopen(Communicator updating)
        {
            // Up to 20 tries 500 ms apart, about ten seconds. Each try waits first, which gives
            // the device time to come back.
            for (int i = 0; i < 20; ++i)
            {
                Thread.Sleep(500);
                if (updating.Open())
                    return true;
            }
            return false;
        }

        private void Updated(Communicator updating, string failedStep)
        {
            UpdateButton.IsInUse = false;
            if (failedStep == null)
            {
                // Set to 100 because the last progress value came from the worker thread.
                Global.UpdateInfo.StatePercent = 100;
                Global.UpdateInfo.UpdateState = UpdateState.Success;
                Global.UpdateInfo.StateText = Text("Success");
                return;
            }
            Log.ToConsole(LogMsgType.Error, "Norremex.GH57.MainWindow: update failed at " + failedStep);
            Global.UpdateInfo.UpdateState = UpdateState.Failed;
            // Names the failed step, for example "Failed: SendBinary".
            Global.UpdateInfo.StateText = Text("Failed") + ": " + failedStep;
            // Because resetting suppressed the failure callbacks, a port left closed here, for
            // example after Reopen failed, needs its search started here. A port still open keeps
            // the device connected so the update can be tried again.
            if (!updating.IsOpen)
                StartSearching();
        }
    }
}
