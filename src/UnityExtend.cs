/*
 * Adds helpers on GameObject and Transform: delayed callbacks through a temporary component,
 * recursive name lookup, and prefab instancing under a parent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class UnityExtend
{
    /// <summary>
    /// Runs action after delay seconds of frame time, while the GameObject lives and is active.
    /// </summary>
    public static void Invoke(this GameObject go, float delay, Action action)
    {
        // Each call adds its own component, so several delays on one object run independently, and
        // destroying the object drops them all.
        DelayedAction delayed = go.AddComponent<DelayedAction>();
        delayed.delay = delay;
        delayed.action = action;
    }

    /// <summary>
    /// A name or a path ("a/b"), looked up below each level from the top down.
    /// </summary>
    public static Transform GetChildByName(this Transform tr, string name)
    {
        // Transform.Find only follows the given path from this level. When that fails, each
        // child's subtree is searched in turn, so the first depth-first match wins.
        Transform found = tr.Find(name);
        for (int i = 0; found == null && i < tr.childCount; i++)
        {
            found = tr.GetChild(i).GetChildByName(name);
        }
        return found;
    }

    public static Text GetTextByName(this Transform tr, string name)
    {
        return tr.GetChildByName(name).GetComponent<Text>();
    }

    public static Image GetImageByName(this Transform tr, string name)
    {
        return tr.GetChildByName(name).GetComponent<Image>();
    }

    public static void HideAllChild(this GameObject go)
    {
        for (int i = 0; i < go.transform.childCount; i++)
        {
            go.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public static GameObject CreateLocalChild(this GameObject parent, GameObject prefab)
    {
        // Instantiate with a parent keeps the prefab's local values; position and scale are then
        // reset, and rotation stays as in the prefab.
        GameObject obj = Object.Instantiate(prefab, parent.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        return obj;
    }

    private class DelayedAction : MonoBehaviour
    {
        public float delay;
        public Action action;
        private float _elapsed;

        private void Update()
        {
            _elapsed += Time.deltaTime;
            if (_elapsed >= delay)
            {
                // The component is removed before the action runs, so the action fires once even
                // if it throws. Destroy is deferred, so the action still runs in this frame.
                Destroy(this);
                action();
            }
        }
    }
}
