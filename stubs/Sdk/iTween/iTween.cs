/*
 * Stands in for iTween (tweening library), only ValueTo and Hash. There are no frames to animate
 * over, so ValueTo ends the tween at once: it calls the named "onupdate" method with the "to"
 * value, then the named "oncomplete" method, on the components of their target objects.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;

public static class iTween
{
    public static Hashtable Hash(params object[] args)
    {
        var hashtable = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hashtable[args[i]] = args[i + 1];
        }

        return hashtable;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        CallByName((args["onupdatetarget"] as GameObject) ?? target, args["onupdate"] as string, args["to"]);
        CallByName((args["oncompletetarget"] as GameObject) ?? target, args["oncomplete"] as string, null);
    }

    private static void CallByName(GameObject target, string methodName, object value)
    {
        if (target == null || string.IsNullOrEmpty(methodName))
        {
            return;
        }

        foreach (MonoBehaviour component in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }
}
