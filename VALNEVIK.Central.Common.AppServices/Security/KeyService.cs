/*
 * Wraps a native library that is loaded at runtime from a file path and exposes three exported
 * functions, which store, read and remove strings by integer index. The constructor loads the
 * library and resolves the function addresses. Each public method turns its address into a typed
 * delegate on every call and marshals strings as wide-character buffers sized by MaxStringLength.
 * Errors, including an unresolved function, are rethrown with added context. Dispose or the
 * finalizer frees the library once and zeroes every pointer, after which each public method
 * throws.
 */
#region
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
#endregion

namespace VALNEVIK.Central.Common.AppServices.Security
{
    public class KeyService : IDisposable
    {
        /// <summary>
        /// Sizes the StringBuilder buffers that are handed to the native functions, both for keys
        /// sent in and for keys read back.
        /// </summary>
        public const int MaxStringLength = 130;
        private bool _disposed;

        #region Load dll and fetch process address

        [DllImport("kernel32.dll")]
        internal static extern IntPtr LoadLibrary(string dllname);

        [DllImport("kernel32.dll")]
        internal static extern IntPtr GetProcAddress(IntPtr hModule, string procname);

        [DllImport("kernel32.dll")]
        internal static extern bool FreeLibrary(IntPtr hModule);

        #endregion

        private IntPtr _ptrDataStore = IntPtr.Zero;
        private IntPtr _ptrAddData = IntPtr.Zero;
        private IntPtr _ptrGetData = IntPtr.Zero;
        private IntPtr _ptrDeleteData = IntPtr.Zero;

        public KeyService(string dllPath)
        {
            // A missing or empty path returns without throwing, so the object exists with every
            // pointer still zero and each public method throws later on its zero check.
            if (string.IsNullOrEmpty(dllPath) || !File.Exists(dllPath))
            {
                return;
            }

            // LoadLibrary and GetProcAddress report failure by returning IntPtr.Zero rather than
            // throwing, so a bad library or a missing export usually leaves a field at zero
            // instead of reaching this catch.
            try
            {
                // load dll
                _ptrDataStore = LoadLibrary(dllPath);

                // fetch dll function delegate
                _ptrAddData = GetProcAddress(_ptrDataStore, "AddData");
                _ptrGetData = GetProcAddress(_ptrDataStore, "GetData");
                _ptrDeleteData = GetProcAddress(_ptrDataStore, "DeleteData");
            }
            catch (Exception ex)
            {
                // HandleExceptionError throws, so the constructor fails here instead of returning
                // a half-built object.
                this.HandleExceptionError("Fail to get process address of dll fucntion", ex);
            }
        }

        #region Delegate

        /// <summary>
        /// Each delegate must match the native signature exactly. I1 reads the return as a one-byte
        /// boolean, and LPWStr passes the builder as a UTF-16 buffer the native side can read or
        /// write.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool FTypeAddData(
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder newkey, int index);

        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool FTypeDeleteData(int index);

        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool FTypeGetData(int index,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder key);

        #endregion

        #region Public Methods

        public bool AddData(string key, int index)
        {
            bool result = false;

            try
            {
                if (_ptrAddData == IntPtr.Zero)
                {
                    throw new Exception("The function : AddData is not founded.");
                }

                // The key is copied into a builder so it marshals as a wide-character buffer with
                // at least MaxStringLength of capacity.
                var keyBuilder = new StringBuilder(key, MaxStringLength);
                var fx = (FTypeAddData)
                         Marshal.GetDelegateForFunctionPointer(
                             _ptrAddData,
                             typeof(FTypeAddData));

                // The native boolean is returned as is. On any exception nothing is returned,
                // because the catch rethrows.
                result = fx(keyBuilder, index);
            }
            catch (Exception ex)
            {
                this.HandleExceptionError("An error occured when trying to add data to data store.", ex);
            }

            return result;
        }

        public bool DeleteData(int index)
        {
            bool result = false;

            try
            {
                if (_ptrDeleteData == IntPtr.Zero)
                {
                    throw new Exception("The function : DeleteData is not founded.");
                }

                var fx = (FTypeDeleteData)
                         Marshal.GetDelegateForFunctionPointer(
                             _ptrDeleteData,
                             typeof(FTypeDeleteData));

                result = fx(index);
            }
            catch (Exception ex)
            {
                this.HandleExceptionError("An error occured whilst trying to delete data from data store", ex);
            }

            return result;
        }

        public string GetData(int index)
        {
            var result = string.Empty;

            try
            {
                if (_ptrGetData == IntPtr.Zero)
                {
                    throw new Exception("The function : GetData is not founded.");
                }

                // Capacity and maximum capacity are both 130, so the native function gets a fixed
                // 130-character buffer to fill.
                StringBuilder outKey = new StringBuilder(MaxStringLength, MaxStringLength);
                var fx = (FTypeGetData)
                         Marshal.GetDelegateForFunctionPointer(
                             _ptrGetData, typeof(FTypeGetData));

                // The native return value is ignored. If nothing is written, the builder stays
                // empty and the method returns an empty string.
                fx(index, outKey);

                // Trim strips surrounding whitespace from the returned key.
                result = outKey.ToString().Trim();
            }
            catch (Exception ex)
            {
                this.HandleExceptionError("An error occured whilst trying to get data from data store.", ex);
            }

            return result;
        }

        #endregion

        #region IDisposal member

        public void Dispose()
        {
            this.Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // The library is freed only when LoadLibrary produced a handle.
                if (_ptrDataStore != IntPtr.Zero)
                {
                    try
                    {
                        // Any exception is discarded so that the fields below are still cleared
                        // and _disposed is set.
                        FreeLibrary(_ptrDataStore);
                    }
                    catch
                    {
                    }
                }
                //  Release resources
                _ptrDataStore = IntPtr.Zero;
                _ptrAddData = IntPtr.Zero;
                _ptrGetData = IntPtr.Zero;
                _ptrDeleteData = IntPtr.Zero;
                // The flag makes repeated Dispose calls, or a later finalizer run, skip
                // FreeLibrary on a handle that has already been released.
                _disposed = true;
            }
        }

        /// <summary>
        /// This frees the library when Dispose was never called. Dispose suppresses it otherwise.
        /// </summary>
        ~KeyService()
        {
            this.Dispose(disposing: false);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This always throws, so each caller's return after its catch is reached only when the
        /// native call completed. The message reads "&lt;extraMessage&gt;&lt;newline&gt;Reason:
        /// &lt;inner message&gt;", and ex is kept as the inner exception.
        /// </summary>
        internal void HandleExceptionError(string extraMessage, Exception ex)
        {
            const string mask = "{0}{1}Reason: {2}";
            var message = string.Format(mask, extraMessage, Environment.NewLine, ex.Message);

            throw new Exception(message, ex);
        }

        #endregion
    }
}
