/*
 * Reports whether every named Windows service is currently running. Names are matched without
 * regard to case.
 */
using System;
using System.Linq;
using System.ServiceProcess;

namespace Intel.IntelConnect.Utils.Services;

public static class ServiceStateProvider
{
    public static bool AreServicesRunning(string[] serviceNames)
    {
        ServiceController[]? services;
        try
        {
            services = ServiceController.GetServices();
        }
        catch (Exception)
        {
            // If the services cannot be listed, the answer is false.
            return false;
        }

        // This filter is lazy and runs again for each name; an empty name array returns true.
        var runningServices = services.Where(s => s.Status == ServiceControllerStatus.Running);
        return serviceNames.All(name =>
        {
            return runningServices.Any(s => 
                s.ServiceName.Equals(name, StringComparison.OrdinalIgnoreCase));
        });
    }
}
