/*
 * Reuses instances of one prefab. Awake creates m_MinCapacity inactive copies under the pool's
 * transform. GetObjectFromPool pops one of them, or instantiates a new one when none are left.
 * RecycleObjectToPool deactivates returned objects and pushes them back. Each instance's
 * ObjectPoolObj flag m_IsPooled marks whether it belongs to the pool; instances made while the
 * pool was empty can be flagged as extra and destroyed on return.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    public GameObject m_ObjectPrefab;
    public int m_MinCapacity = 3;
    public int m_MaxCapacity = 15;

    public bool m_LimitCapacity = true;

    Stack<ObjectPoolObj> _AvaliableList = new Stack<ObjectPoolObj>();

    public void Awake()
    {
        for (var i = 0; i < m_MinCapacity; i++)
        {
            _AvaliableList.Push(NewObjectInstance());
        }
    }

    ObjectPoolObj NewObjectInstance()
    {
        var go = Object.Instantiate(m_ObjectPrefab);
        go.transform.SetParent(this.transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        var o = go.GetComponent<ObjectPoolObj>();
        if(o == null)
        {
            o = go.AddComponent<ObjectPoolObj>();
        }
        o.gameObject.SetActive(false);

        return o;
    }

    /// <summary>
    /// Returned objects are inactive, so the caller has to activate them.
    /// </summary>
    public GameObject GetObjectFromPool()
    {
        ObjectPoolObj o = null;
        if(_AvaliableList.Count == 0)
        {
            o = NewObjectInstance();
            if(m_LimitCapacity)
            {
                o.m_IsPooled = false;
            }

        }
        else
        {
            o = _AvaliableList.Pop();
        }

        return o.gameObject;
    }

    public void RecycleObjectToPool(GameObject go)
    {
        var objectPoolObj = go.GetComponent<ObjectPoolObj>();
        if (objectPoolObj != null)
        {
            if (objectPoolObj.m_IsPooled)
            {
                go.SetActive(false);
                _AvaliableList.Push(objectPoolObj);
            }
            else
            {
                // With the default cap of 15, an extra object is kept while 15 or fewer are
                // waiting and destroyed once 16 or more are.
                if (_AvaliableList.Count > m_MaxCapacity)
                {
                    GameObject.DestroyImmediate(go);
                }
                else
                {
                    objectPoolObj.m_IsPooled = true;
                    go.SetActive(false);
                    _AvaliableList.Push(objectPoolObj);
                }
            }

        }
        else
        {
            Debug.Log("GetObjectFromPool Destroy null");
                GameObject.Destroy(go);
        }
    }

}

public class ObjectPoolObj : MonoBehaviour
{
    public bool m_IsPooled = true;

}
