/// <summary>
/// 单例基类
/// </summary>
/// <typeparam name="T"></typeparam>
public class XSingleton<T> where T : class, new()
{
    public static T Instance
    {
        get
        {
            if (_instance != null)
                return _instance;

            // The unlocked check above is the fast path; rechecking under the lock stops two
            // racing threads from both constructing T.
            lock (_lock)
            {
                if (_instance != null)
                    return _instance;

                _instance = new T();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Clears the reference, so the next Instance access builds a fresh T.
    /// </summary>
    public static void Destroy()
    {
        _instance = default(T);
    }

    protected static T _instance = default(T);
    private static object _lock = new object();
}
