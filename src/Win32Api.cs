/*
 * P/Invoke declarations for kernel32 functions. They get a process image path, a process ID from a
 * handle, and the client or server process ID of a named pipe.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
 
namespace Intel.IntelConnect.Utils;


public static class Win32Api
{ 
    // Pinvoke 
    [DllImport("Kernel32.dll")] 
    public static extern bool QueryFullProcessImageName(
        [In] 
        IntPtr hProcess, 
        [In] 
        uint dwFlags, 
        [Out] 
        StringBuilder lpExeName, 
        [In, Out] 
        ref uint lpdwSize); 
    /// <summary>
    /// With SetLastError set, callers can read the Win32 error through Marshal.GetLastWin32Error
    /// after a failure.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true)] 
    public static extern int GetProcessId(IntPtr handle); 
    [DllImport("kernel32.dll", SetLastError = true)] 
    public static extern bool GetNamedPipeClientProcessId( 
        IntPtr pipe, out int clientProcessId); 
    /// <summary>
    /// The out value is only meaningful when the call returns true.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true)] 
    public static extern bool GetNamedPipeServerProcessId( 
        IntPtr pipe, out int serverProcessId); 
}
