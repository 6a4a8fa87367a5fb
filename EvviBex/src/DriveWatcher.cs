using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Timers;

namespace EvviBex.Classes
{
    class DriveWatcher
    {
        private readonly Action<DriveInfo> OnOpticalDiskArrived;
        public int Interval = 1;
        private Timer _timer;
        private bool _enabled;
        public bool Enabled
        {
            get => _enabled;
            set
            {
                if (value) Start();
                else Stop();
            }
        }

        private readonly Dictionary<string, bool> _drives = new Dictionary<string, bool>();

        internal DriveWatcher(Action<DriveInfo> onOpticalDiskArrived)
        {
            OnOpticalDiskArrived = onOpticalDiskArrived;
        }

        public void Start()
        {
            // A timer already running is stopped first, so only one ever ticks.
            Stop();
            _enabled = true;
            lock (_drives)
            {
                _drives.Clear();
                // This takes a snapshot of each optical drive's ready state, so a disc already
                // present at start is not reported as new.
                var allDrives = DriveInfo.GetDrives().Where(drive => drive.DriveType.Equals(DriveType.CDRom));
                foreach (var drive in allDrives)
                {
                    _drives.Add(drive.Name, drive.IsReady);
                }
            }

            // Interval is in seconds and is read only here, so changing it takes effect at the
            // next Start.
            _timer = new Timer
            {
                Interval = Interval * 1000
            };
            _timer.Elapsed += DriveTimerOnElapsed;
            _timer.Start();
        }

        public void Stop()
        {
            _enabled = false;
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
            }
        }

        private void DriveTimerOnElapsed(object sender,
            ElapsedEventArgs elapsedEventArgs)
        {
            // Ticks may overlap and Start may run meanwhile, so the drive states are read and set
            // under a lock; the arrival is reported after it is released.
            DriveInfo arrived = null;
            lock (_drives)
            {
                var allDrives = DriveInfo.GetDrives().Where(drive => drive.DriveType.Equals(DriveType.CDRom));
                foreach (var drive in allDrives)
                {
                    // A drive counts as arriving when it was unseen and is ready, or when it was
                    // recorded as not ready and is now ready.
                    if ((!_drives.ContainsKey(drive.Name) && drive.IsReady) ||
                        (drive.IsReady && !_drives[drive.Name])) // just became ready
                    {
                        // The drive is recorded as ready, so a disc that stays in the drive is
                        // reported once.
                        _drives[drive.Name] = true;
                        arrived = drive;
                        break;
                    }
                    else if (!drive.IsReady)
                    {
                        if (!_drives.ContainsKey(drive.Name)) _drives.Add(drive.Name, false);
                        else _drives[drive.Name] = false;
                    }
                }
            }
            if (arrived != null)
                OnOpticalDiskArrived.Invoke(arrived);
        }
    }
}
