/*
 * Finds the executable file of a process, either by its ID or for the current process. The lookup
 * by ID opens the process and asks the Win32 QueryFullProcessImageName call for the full image
 * path.
 */
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Intel.IntelConnect.Utils;

public static class ProcessUtils
{
    public static FileInfo? GetProcessFile(int processId)
    {
        using Process process = Process.GetProcessById(processId);
        return GetProcessFilePath(process);
    }

    private static FileInfo? GetProcessFilePath(Process process)
    {
        StringBuilder stringBuilder = new StringBuilder(2048);
        // The API reads size as the buffer length in characters and rewrites it with the length it
        // wrote.
        uint size = (uint)(stringBuilder.Capacity + 1);
        if (Win32Api.QueryFullProcessImageName(process.Handle, 0U, stringBuilder, ref size))
            return new FileInfo(stringBuilder.ToString());
        return null;
    }

    public static string CurrentExePath()
    {
        using Process process = Process.GetCurrentProcess();
        // When no main module file name is available, this returns fixed text instead of null.
        return process.MainModule?.FileName ?? "File not found";
    }
}
