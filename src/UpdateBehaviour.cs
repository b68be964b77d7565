/*
 * Registers with UpdateManager while enabled and unregisters on disable, skipping removal once the
 * manager is gone; subclasses override OnUpdate.
 */
using UnityEngine;

public class UpdateBehaviour : MonoBehaviour, IUpdate
{
    private void OnEnable()
    {
        UpdateManager.Instance.Add(this);
    }

    private void OnDisable()
    {
        if (UpdateManager.HasInstance())
        {
            UpdateManager.Instance.Remove(this);
        }
    }

    public virtual void OnUpdate(float deltaTime)
    {
    }
}
