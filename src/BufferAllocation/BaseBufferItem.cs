/*
 * Base for pooled items: Dispose clears the item through the subclass hook, then passes it to the
 * return callback it was given at construction.
 */
using System;

namespace Intel.IntelConnect.Utils.BufferAllocation;

public abstract class BaseBufferItem : IDisposable
{
    private Action<BaseBufferItem> _returnItem;

    public BaseBufferItem(Action<BaseBufferItem> returnItem)
    {
        _returnItem = returnItem;        
    }

    public void Dispose()
    {
        // The reset runs before the item goes back, so it is already cleared when the next caller
        // receives it.
        ResetItem();
        _returnItem(this);
    }

    protected abstract void ResetItem();
}
