/*
 * Detects a second running copy of a named application through a named system mutex. MutexExists
 * tries to create and own the mutex, and the instance keeps it until CloseMutex or Dispose.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using JetBrains.Annotations;

namespace TelnoVik.LIT.ReportsSender.Applications
{
    public class MutexWrapper : IDisposable
    {
        public MutexWrapper(string appName)
        {
            this.appName = appName;
        }

        public void Dispose()
        {
            CloseMutex();
        }

        public bool MutexExists()
        {
            var mutexText = GetMutexText();
            var mutex = new Mutex(initiallyOwned: true, name: mutexText, out var createdNew);
            // createdNew is false when another holder already created this name; the local handle
            // is closed and nothing is kept.
            if (!createdNew)
            {
                mutex.Close();
                return true;
            }

            this.mutex = mutex;
            return false;
        }

        public void CloseMutex()
        {
            if (mutex != null)
                mutex.Close();
        }

        private string GetMutexText()
        {
            // The path is upper-cased before hashing, so case differences in one path give the
            // same name, while copies in different folders get different mutexes.
            var path = System.Windows.Forms.Application.ExecutablePath.ToUpper();
            return $"{appName} mutex, location = {path.GetHashCode()}";
        }

        private readonly string appName;

        [CanBeNull]
        private Mutex mutex;
    }
}
