namespace Pelbedor.Core
{
    /// <summary>
    /// A flag that one caller at a time can hold, so a second tap or command is dropped while the
    /// first one runs.
    /// </summary>
    public class AVLockObject
    {
        private int _held;

        /// <summary>
        /// Takes the lock. Returns true when it was already held, and the caller backs off.
        /// </summary>
        public bool Lock()
        {
            return Interlocked.Exchange(ref _held, 1) == 1;
        }

        public void Unlock()
        {
            Interlocked.Exchange(ref _held, 0);
        }
    }
}
