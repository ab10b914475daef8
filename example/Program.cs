/*
 * Exercises each utility once and prints what it returns: PII redaction, a two-item buffer pool,
 * this process's image path, string values under a registry key, service state, and the process
 * ids at both ends of a local named pipe. The first argument is the registry key and every later
 * argument is a service name.
 */
using System;
using System.IO.Pipes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Intel.IntelConnect.Utils;
using Intel.IntelConnect.Utils.BufferAllocation;
using Intel.IntelConnect.Utils.Logging;
using Intel.IntelConnect.Utils.Logging.Types;
using Intel.IntelConnect.Utils.Services;

// Usage: Example <key under HKEY_LOCAL_MACHINE> <service name>...
PiiExtensions.SetRedactor(new EmailRedactor());
Console.WriteLine("RedactPii(text): " + "Mail jane@example.com".RedactPii());
Console.WriteLine("RedactPii(object): " + new Uri("mailto:jane@example.com").RedactPii());

var pool = new BufferPool<PooledBuffer>(2, returnItem => new PooledBuffer(returnItem));
var first = pool.Allocate()!;
pool.Allocate();
// The cap is 2 and both items are still out, so this third call yields null.
Console.WriteLine("Allocate past the cap of 2: " + (pool.Allocate()?.ToString() ?? "null"));
first.Dispose();
Console.WriteLine("Allocate after Dispose reuses the item: " + ReferenceEquals(first, pool.Allocate()));

Console.WriteLine("CurrentExePath: " + ProcessUtils.CurrentExePath());
Console.WriteLine("GetProcessFile: " + ProcessUtils.GetProcessFile(Environment.ProcessId)?.FullName);

foreach (var value in RegistryUtils.GetKeySubStringValues(args[0]))
    Console.WriteLine("Registry value: " + value);
Console.WriteLine($"AreServicesRunning({string.Join(", ", args[1..])}): "
    + ServiceStateProvider.AreServicesRunning(args[1..]));

using var server = new NamedPipeServerStream("ExamplePipe");
using var client = new NamedPipeClientStream("ExamplePipe");
// WaitForConnection blocks, so it runs on another task while this thread connects. Both ends are
// in this process, so both printed ids equal its own.
var connecting = Task.Run(() => server.WaitForConnection());
client.Connect();
connecting.Wait();
Win32Api.GetNamedPipeClientProcessId(server.SafePipeHandle.DangerousGetHandle(), out var clientId);
Win32Api.GetNamedPipeServerProcessId(client.SafePipeHandle.DangerousGetHandle(), out var serverId);
Console.WriteLine($"Pipe client process id: {clientId}, server process id: {serverId}, "
    + $"this process: {Environment.ProcessId}");

class EmailRedactor : IPiiRedactor
{
    public string RedactPii(object input) => RedactPii(input.ToString() ?? "");

    public string RedactPii(string input) => Regex.Replace(input, @"[^\s:]+@\S+", "<email>");
}

class PooledBuffer(Action<BaseBufferItem> returnItem) : BaseBufferItem(returnItem)
{
    public byte[] Data = new byte[16];

    /// <summary>
    /// Zeroes the bytes when the item is handed back, so a reused buffer holds no earlier data.
    /// </summary>
    protected override void ResetItem() => Array.Clear(Data);
}
