// Stand-in for the phone's application shell (Microsoft.Phone.Shell), which the desktop build
// does not have. Its life-cycle events are declared so the game can attach to them; on the
// desktop MonoGame's own Game.OnActivated and OnDeactivated carry the activation changes.
using System;

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        static readonly PhoneApplicationService s_current = new PhoneApplicationService();

        public static PhoneApplicationService Current
        {
            get { return s_current; }
        }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;
    }
}
