/*
 * Extension methods that send any object or string to a single redactor, held in a static field
 * for the whole process. Call SetRedactor before either RedactPii overload; until then, the
 * PiiRedactor getter throws InvalidOperationException.
 */
using System;
using System.Runtime.CompilerServices;
using Intel.IntelConnect.Utils.Logging.Types;

namespace Intel.IntelConnect.Utils.Logging;

public static class PiiExtensions
{
    private static IPiiRedactor? _redactor;

    private static IPiiRedactor PiiRedactor
    {
        get
        {
            if (_redactor is null) throw new InvalidOperationException("RedactPii failed: PiiRedactor is not set, call SetRedactor first.");
            return _redactor;
        }
    }

    public static void SetRedactor(IPiiRedactor redactor)
    {
        _redactor = redactor;
    }

    public static string RedactPii(this object input)
    {
        return PiiRedactor.RedactPii(input);
    }
    
    /// <summary>
    /// String arguments bind to this overload, so they reach the redactor's string version rather
    /// than its object version.
    /// </summary>
    public static string RedactPii(this string input)
    {
        return PiiRedactor.RedactPii(input);
    }
}
