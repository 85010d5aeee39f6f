using System;

namespace WorkSystem
{
    /// <summary>
    /// Facts about the running program that decide which dialogs are used.
    /// </summary>
    internal static class VersionInfo
    {
        /// <summary>
        /// True in a 64-bit process, where the file dialogs use the plain OpenFileDialog instead of
        /// OpenFileDialogEx.
        /// </summary>
        public static bool Is64bit()
        {
            return Environment.Is64BitProcess;
        }
    }
}
