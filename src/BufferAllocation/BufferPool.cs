/*
 * Hands out pooled items. Items that were handed back are reused first; after that, the factory
 * creates new items until the size budget runs out. Each item the pool creates gets ReturnItem as
 * its callback, so disposing the item puts it back in the queue.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Threading;

namespace Intel.IntelConnect.Utils.BufferAllocation;

public class BufferPool<T> where T : BaseBufferItem
{
    private int _sizeToAllocate;
    private ConcurrentQueue<T> _items = new ConcurrentQueue<T>();
    private Func<Action<BaseBufferItem>, T> _factory;

    public BufferPool(int size, Func<Action<BaseBufferItem>, T> factory)
    {
        _sizeToAllocate = size;
        _factory = factory;
    }

    public void ReturnItem(BaseBufferItem buffer) 
    {
        _items.Enqueue((T) buffer);
    }

    public T? Allocate()
    {
        if(_items.TryDequeue(out T? buffer))
            return buffer;
        // The decrement is atomic. With a size of 2 and no items returned, two callers see 1 and 0
        // and create items, and the third sees -1 and gets null.
        if (Interlocked.Decrement(ref _sizeToAllocate) >= 0)
        {
            return _factory(ReturnItem);
        }

        return null;
    }
}
