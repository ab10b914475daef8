/*
 * Tests the utilities against the live machine: a capped buffer pool, the PII redactor, process
 * image lookup, registry reads, service state and named-pipe process ids. Several tests need
 * Windows and rights to write HKEY_LOCAL_MACHINE and to start the Spooler service. The redaction
 * test also expects that no redactor was set earlier in the same process.
 */
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.ServiceProcess;
using System.Threading.Tasks;
using Intel.IntelConnect.Utils.BufferAllocation;
using Intel.IntelConnect.Utils.Logging;
using Intel.IntelConnect.Utils.Logging.Types;
using Intel.IntelConnect.Utils.Services;
using Microsoft.Win32;
using Xunit;

namespace Intel.IntelConnect.Utils.Tests;

public class UtilsTests
{
    /// <summary>
    /// Records whether the pool called ResetItem, which the pool test checks after Dispose.
    /// </summary>
    private class Item(Action<BaseBufferItem> returnItem) : BaseBufferItem(returnItem)
    {
        public bool WasReset;
        protected override void ResetItem() => WasReset = true;
    }

    private class UpperRedactor : IPiiRedactor
    {
        public string RedactPii(object input) => "object:" + input;
        public string RedactPii(string input) => input.ToUpperInvariant();
    }

    [Fact]
    public void BufferPoolCapsCreationAndReusesDisposedItems()
    {
        var pool = new BufferPool<Item>(2, returnItem => new Item(returnItem));
        var first = pool.Allocate()!;
        Assert.NotNull(pool.Allocate());
        // Two items exist and neither has been returned, so the cap of 2 makes this call return
        // null.
        Assert.Null(pool.Allocate());

        // Dispose hands the item back: the pool resets it, and the next Allocate returns that same
        // instance instead of creating a third.
        first.Dispose();
        Assert.True(first.WasReset);
        Assert.Same(first, pool.Allocate());
    }

    [Fact]
    public void RedactPiiNeedsARedactorThenUsesIt()
    {
        // Runs before SetRedactor, and with no redactor set RedactPii throws.
        Assert.Throws<InvalidOperationException>(() => "secret".RedactPii());
        PiiExtensions.SetRedactor(new UpperRedactor());
        Assert.Equal("SECRET", "secret".RedactPii());
        // The cast to object selects the object overload, which this redactor marks with a prefix.
        Assert.Equal("object:42", ((object)42).RedactPii());
    }

    [Fact]
    public void GetProcessFileGivesTheImageOfAProcess()
    {
        Assert.Equal(ProcessUtils.CurrentExePath(), ProcessUtils.GetProcessFile(Environment.ProcessId)!.FullName);

        // Redirecting standard input keeps cmd.exe waiting for input, so it stays alive until the
        // Kill in finally.
        using var child = Process.Start(new ProcessStartInfo("cmd.exe") { RedirectStandardInput = true })!;
        try
        {
            Assert.Equal(@"C:\windows\system32\cmd.exe", ProcessUtils.GetProcessFile(child.Id)!.FullName,
                ignoreCase: true);
        }
        finally
        {
            child.Kill();
        }

        // No process has id int.MaxValue, so the lookup throws ArgumentException.
        Assert.Throws<ArgumentException>(() => ProcessUtils.GetProcessFile(int.MaxValue));
    }

    [Fact]
    public void GetKeySubStringValuesReadsTheKeysStrings()
    {
        const string key = @"SOFTWARE\UtilsTests";
        using (var written = Registry.LocalMachine.CreateSubKey(key))
        {
            written.SetValue("First", "one");
            // This is a DWORD value, which GetKeySubStringValues skips; only the string values
            // come back, in the order they were written.
            written.SetValue("Count", 3);
            written.SetValue("Second", "two");
        }

        Assert.Equal(["one", "two"], RegistryUtils.GetKeySubStringValues(key));
        // A missing key yields an empty result rather than an exception.
        Assert.Empty(RegistryUtils.GetKeySubStringValues(@"SOFTWARE\NoSuchKeyForUtilsTests"));
    }

    [Fact]
    public void AreServicesRunningMatchesRunningServicesOnly()
    {
        using var spooler = new ServiceController("Spooler");
        // Starts the print spooler if needed and waits up to 30 seconds, so the checks below see
        // it running.
        if (spooler.Status != ServiceControllerStatus.Running)
            spooler.Start();
        spooler.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));

        // Service name matching ignores case.
        Assert.True(ServiceStateProvider.AreServicesRunning(["sPOOLER"]));
        // A single unknown name makes the result false even though Spooler is running.
        Assert.False(ServiceStateProvider.AreServicesRunning(["Spooler", "NoSuchServiceForUtilsTests"]));
    }

    [Fact]
    public async Task PipeAndProcessIdsComeFromKernel32()
    {
        using var server = new NamedPipeServerStream("UtilsTestsPipe");
        using var client = new NamedPipeClientStream("UtilsTestsPipe");
        // The client connect starts before the server waits, because each call completes only once
        // the other side is present. Both ends are in this process, so both ids equal its own.
        var connecting = client.ConnectAsync(TestContext.Current.CancellationToken);
        await server.WaitForConnectionAsync(TestContext.Current.CancellationToken);
        await connecting;

        Assert.True(Win32Api.GetNamedPipeClientProcessId(server.SafePipeHandle.DangerousGetHandle(), out var clientId));
        Assert.Equal(Environment.ProcessId, clientId);
        Assert.True(Win32Api.GetNamedPipeServerProcessId(client.SafePipeHandle.DangerousGetHandle(), out var serverId));
        Assert.Equal(Environment.ProcessId, serverId);
        using var current = Process.GetCurrentProcess();
        // GetProcessId maps a process handle back to its id.
        Assert.Equal(current.Id, Win32Api.GetProcessId(current.Handle));
    }
}
