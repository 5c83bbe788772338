/*
 * Lazily finds the scene's T component and caches it in a static field. If none exists, it creates
 * a GameObject named after T plus Container that holds a new T.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T:MonoBehaviour
{
    protected static T instance;
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));

                if (instance == null){
                    instance = new GameObject
                    {
                        name =typeof(T)+"Container"
                    }.AddComponent(typeof(T)) as T;
               }
            }
            return instance;
        }
    }

}
