using System.Collections.Generic;
using UnityEngine;

public class UpdateManager : MonoSingleton<UpdateManager>
{
    private List<IUpdate> _updateList = new List<IUpdate>();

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
            _updateList.Remove(item);
        }
    }

    private void Update()
    {
        // Count is read on every pass, so items added during the loop run this frame. A removal
        // shifts later items down one slot.
        for (var i = 0; i < _updateList.Count; i++)
        {
            _updateList[i].OnUpdate(Time.deltaTime);
        }
    }
}
