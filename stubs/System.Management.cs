// Stand-in for the parts of Windows' System.Management (WMI) that Communicator uses, for the
// tests on Linux only; the program on Windows uses the real assembly. This host has no PnP
// entities, so a searcher finds none. A watcher polls, at its query's interval, whether the port
// named in its condition ("... LIKE '%(<port>)'") still exists as a file, and raises EventArrived
// once when it is gone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace System.Management
{
    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class EventArrivedEventArgs : EventArgs
    {
    }

    public class WqlEventQuery
    {
        /// <summary>
        /// The event class name is ignored in this stub, whereas the real WqlEventQuery builds its
        /// WQL from it.
        /// </summary>
        public WqlEventQuery(string eventClassName, TimeSpan withinInterval, string condition)
        {
            WithinInterval = withinInterval;
            Condition = condition;
        }

        public TimeSpan WithinInterval { get; private set; }
        public string Condition { get; private set; }
    }

    public class ManagementEventWatcher
    {
        private readonly WqlEventQuery query;
        private readonly string portName;
        private Timer timer;

        public event EventArrivedEventHandler EventArrived;

        public ManagementEventWatcher(WqlEventQuery query)
        {
            this.query = query;
            string condition = query.Condition;
            int start = condition.LastIndexOf("LIKE '%(", StringComparison.Ordinal) + "LIKE '%(".Length;
            int end = condition.LastIndexOf(")'", StringComparison.Ordinal);
            portName = condition.Substring(start, end - start).Replace("\\'", "'").Replace("\\\\", "\\");
        }

        public void Start()
        {
            lock (this)
            {
                if (timer == null)
                    timer = new Timer(Poll, null, query.WithinInterval, query.WithinInterval);
            }
        }

        public void Stop()
        {
            lock (this)
            {
                if (timer != null)
                    timer.Dispose();
                timer = null;
            }
        }

        private void Poll(object state)
        {
            lock (this)
            {
                if (timer == null || File.Exists(portName))
                    return;
                timer.Dispose();
                timer = null;
            }
            EventArrivedEventHandler handler = EventArrived;
            if (handler != null)
                handler(this, new EventArrivedEventArgs());
        }
    }

    public class ManagementScope
    {
        public ManagementScope(string path)
        {
        }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string queryString)
        {
        }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get
            {
                object value;
                // The dictionary is never filled, so every property gives null in this stub,
                // whereas real WMI throws ManagementException for an unknown property.
                return properties.TryGetValue(propertyName, out value) ? value : null;
            }
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects = new List<ManagementObject>();

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementObjectSearcher
    {
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
        }

        public ManagementObjectCollection Get()
        {
            // This always gives an empty collection in this stub, whereas the real searcher runs
            // the query against WMI.
            return new ManagementObjectCollection();
        }
    }
}
