using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out returned objects before cloning the template; a pooled object that was destroyed
/// (e.g. by a scene load) is dropped.
/// </summary>
public class ObjectPool<T> where T : MonoBehaviour, IPoolObject
{
    public T m_template;

    List<T> m_free = new List<T>();

    public T Get()
    {
        T obj = null;
        while (obj == null && m_free.Count > 0)
        {
            obj = m_free[m_free.Count - 1];
            m_free.RemoveAt(m_free.Count - 1);
        }
        if (obj == null)
        {
            obj = Object.Instantiate(m_template, m_template.transform.parent);
        }
        obj.gameObject.SetActive(true);
        return obj;
    }

    public void Return(T obj)
    {
        obj.Reset();
        m_free.Add(obj);
    }
}
