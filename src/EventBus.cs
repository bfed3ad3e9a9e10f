using System;
using System.Collections.Generic;

/// <summary>
/// 事件总线: string keys, listeners called in the order they were added.
/// Emit works on a copy of the list, so a listener added or removed during an emit does not
/// change that emit.
/// </summary>
public class EventBus
{
    private static EventBus _instance;
    private readonly Dictionary<string, List<Action<object>>> _listeners = new Dictionary<string, List<Action<object>>>();

    public static EventBus GetInstance()
    {
        if (_instance == null)
        {
            _instance = new EventBus();
        }
        return _instance;
    }

    /// <summary>添加监听; adding the same listener twice registers it twice.</summary>
    public void AddListener(string key, Action<object> listener)
    {
        if (key == null || listener == null) return;
        if (!_listeners.TryGetValue(key, out List<Action<object>> list))
        {
            list = new List<Action<object>>();
            _listeners.Add(key, list);
        }
        list.Add(listener);
    }

    /// <summary>移除监听: removes one registration (the earliest) of an equal delegate.</summary>
    public void RemoveListener(string key, Action<object> listener)
    {
        if (key == null || listener == null) return;
        if (_listeners.TryGetValue(key, out List<Action<object>> list))
        {
            list.Remove(listener);
            if (list.Count == 0) _listeners.Remove(key);
        }
    }

    /// <summary>派发事件 to the listeners registered when the emit starts.</summary>
    public void Emit(string key, object data = null)
    {
        if (key == null || !_listeners.TryGetValue(key, out List<Action<object>> list)) return;
        Action<object>[] snapshot = list.ToArray();
        for (int i = 0; i < snapshot.Length; i++)
        {
            snapshot[i](data);
        }
    }
}
