/*
 * Reuses instances from a stack: Get pops one or constructs one through new() and then calls
 * onGet, and Release calls onRelease before pushing.
 */
using System.Collections.Generic;

/// <summary>
/// 对象池：Get 取出一个对象（池空时新建），Release 放回池中以便复用。
/// onGet / onRelease 在取出 / 放回时调用，可为空。
/// </summary>
public class ObjectPool<T> where T : class, new()
{
    private readonly Stack<T> _pool = new Stack<T>();
    private readonly Callback<T> _onGet;
    private readonly Callback<T> _onRelease;

    public ObjectPool(Callback<T> onGet = null, Callback<T> onRelease = null)
    {
        _onGet = onGet;
        _onRelease = onRelease;
    }

    public T Get()
    {
        T element = _pool.Count > 0 ? _pool.Pop() : new T();
        if (_onGet != null) {
            _onGet(element);
        }
        return element;
    }

    public void Release(T element)
    {
        // Null and an object already pooled are ignored, so a double release never hands out one
        // object twice; Contains scans the whole stack.
        if (element == null || _pool.Contains(element)) {
            return;
        }
        if (_onRelease != null) {
            _onRelease(element);
        }
        _pool.Push(element);
    }
}
