using System.Collections.Generic;
using UnityEngine;

public class UpdateManager : MonoSingleton<UpdateManager>
{
    private List<IUpdate> _updateList = new List<IUpdate>();
    private int _index;

    /// <summary>
    /// Duplicates are ignored, so each item updates at most once per frame.
    /// </summary>
    public void Add(IUpdate item)
    {
        if (!_updateList.Contains(item))
        {
            _updateList.Add(item);
        }
    }

    public void Remove(IUpdate item)
    {
        if (_updateList.Contains(item))
        {
            // Keeps a running Update on the item after the current one.
            if (_updateList.IndexOf(item) <= _index)
            {
                _index--;
            }

            _updateList.Remove(item);
        }
    }

    private void Update()
    {
        // Count is read on every pass, so items added during the loop run this frame.
        for (_index = 0; _index < _updateList.Count; _index++)
        {
            _updateList[_index].OnUpdate(Time.deltaTime);
        }
    }
}
