/*
 * Declares PluginLoader, whose only member is an empty public constructor.
 */
namespace Intel.IntelConnect.Utils;
public class PluginLoader
{
    public PluginLoader()
    { 
    }


}
