/*
 * Creates or opens a named system mutex, and closes it.
 */
using System;
using System.Threading;

namespace Garrino.DALVOBEX.Aggregator.Utilites
{
    public static class MutexHelper
    {
        public static bool InitMutex(ref Mutex mutex, string mutexName)
        {
            if (string.IsNullOrEmpty(mutexName))
            {
                throw new ArgumentNullException("mutexName");
            }

            bool isNew = true;
            // Requests initial ownership. isNew comes back false when the name already exists, and
            // in that case the calling thread does not own the mutex.
            mutex = new Mutex(true, mutexName, out isNew);
            return isNew;
        }

        public static void CloseMutex(Mutex mutex)
        {
            if (mutex == null)
            {
                throw new ArgumentNullException("mutex");
            }

            // Releases the handle only; ReleaseMutex is not called.
            mutex.Close();
        }
    }
}
