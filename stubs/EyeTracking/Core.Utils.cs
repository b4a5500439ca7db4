// Engine client library helper, written for the program: runs an action once a quiet time has
// passed.
using System;
using System.Threading;

namespace Tobii.EyeX.Interaction.Core.Utils
{
    public class ThrottledInvoker : IDisposable
    {
        private readonly Timer _timer;
        private Action _action;

        public ThrottledInvoker()
        {
            _timer = new Timer(state => _action());
        }

        /// <summary>
        /// Runs the action once, the given milliseconds after the latest call, unless Reset comes
        /// first.
        /// </summary>
        public void Trigger(Action action, int milliseconds)
        {
            _action = action;
            _timer.Change(milliseconds, Timeout.Infinite);
        }

        /// <summary>
        /// Cancels the pending action.
        /// </summary>
        public void Reset()
        {
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
