/*
 * Opens a file for write-only access into the inherited stream, and rethrows any failure to open
 * as an IOException that keeps the original as its inner exception.
 */
using System;
using System.IO;

namespace App.Tagging
{
    internal sealed class SafeFileWriter : FileHandleBase
    {
        # region METHODS
        internal SafeFileWriter(string path) : this(path, false) { }
        /// <summary>
        /// Defaults to FileShare.None, so no other handle can open the file while this one holds
        /// it.
        /// </summary>
        internal SafeFileWriter(string path, bool append) : this(path, append, FileShare.None) { }
            
        internal SafeFileWriter(string path, bool append, FileShare share)
        {
            // Append keeps the existing content, while Create truncates an existing file; both
            // create the file if it is missing.
            try { this.stream = new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write, share); }
            catch (Exception ex) { throw new IOException(ex.Message, ex); }
        }
        #endregion
    }
}
