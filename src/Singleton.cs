/*
 * Generic holder that creates one T in its static constructor, on first use of Singleton<T>.
 */
using UnityEngine;


public class Singleton<T> where T : new()
{
    private static T instance;
    public static T Instance
    {
        get { return instance; }
    }

    static Singleton()
    {
        instance = instance == null ? new T() : default(T);
    }

    protected Singleton()
    {
    }
}
