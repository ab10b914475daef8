/*
 * Reads the values under one subkey of HKEY_LOCAL_MACHINE and returns only the ones stored as
 * single strings.
 */
using Microsoft.Win32;
using System.Collections.Generic;

namespace Intel.IntelConnect.Utils;


public class RegistryUtils
{
    public static List<string> GetKeySubStringValues(string key)
    {
        var list =  new List<string>();
        using (RegistryKey? localKey = Registry.LocalMachine.OpenSubKey(key))
        {
            // A missing subkey gives an empty list instead of an error.
            if (localKey != null)
            {
                foreach (var valueName in localKey.GetValueNames())
                {
                    var value = localKey.GetValue(valueName);
                    // Other value kinds, such as DWORD, binary or multi-string, are skipped.
                    if (value is string text)
                        list.Add(text);
                }
            }
        }

        return list;
    }
}
