/*
 * Contract for turning an object or a string into a redacted string.
 */
namespace Intel.IntelConnect.Utils.Logging.Types;

public interface IPiiRedactor
{
    string RedactPii(object input);

    string RedactPii(string input);
}
