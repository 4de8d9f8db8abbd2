using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// This clas show you how to get interface of you 1 gameobject have many script
/// </summary>
public static class GoExtensions
{

    /// <summary>
    /// Get all interface of 1 gameobject
    /// </summary>
    /// <typeparam name="T">Specific interface</typeparam>
    /// <param name="gObj"></param>
    /// <returns></returns>
    public static T[] GetInterfaces<T>(this GameObject gObj)
    {
        // The generic has no constraint, so a class type is rejected here at run time with
        // SystemException.
        if (!typeof(T).IsInterface)
            throw new SystemException("Specified type is not an interface!");
        // Only MonoBehaviour components are searched, so built-in components are never returned.
        var mObjs = gObj.GetComponents<MonoBehaviour>();
        // GetInterfaces also lists inherited interfaces, so a component implementing a derived
        // interface matches. The cast goes through object because T is unconstrained. The result
        // is an empty array when nothing matches.
        return mObjs.Where(a => a.GetType().GetInterfaces().Any(k => k == typeof(T))).Select(a => (T)(object)a).ToArray();
    }
    /// <summary>
    /// Get interface of 1 gameobject
    /// </summary>
    /// <typeparam name="T">Specific interface</typeparam>
    /// <param name="gObj"></param>
    /// <returns></returns>
    public static T GetInterface<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface)
            throw new SystemException("Specified type is not an interface!");

        // Returns null when no component implements T.
        return GetInterfaces<T>(gObj).FirstOrDefault();
    }
    /// <summary>
    /// Get interface in parent and children of 1 gameobject
    /// </summary>
    /// <typeparam name="T">Specific interface</typeparam>
    /// <param name="gObj"></param>
    /// <returns></returns>
    public static T GetInterfaceInChildren<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface)
            throw new SystemException("Specified type is not an interface!");

        return GetInterfacesInChildren<T>(gObj).FirstOrDefault();
    }
    /// <summary>
    /// Get all interfaces in parent and children of 1 gameobject
    /// </summary>
    /// <typeparam name="T">Specific interface</typeparam>
    /// <param name="gObj"></param>
    /// <returns></returns>
    public static T[] GetInterfacesInChildren<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface)
            throw new SystemException("Specified type is not an interface!");

        // Includes the object itself. Inactive children are left out by default.
        var mObjs = gObj.GetComponentsInChildren<MonoBehaviour>();
        return mObjs.Where(a => a.GetType().GetInterfaces().Any(k => k == typeof(T)))
            .Select(a => (T)(object)a).ToArray();
    }
}
