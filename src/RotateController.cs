/*
 * Rotates the object by the fixed eulers angles on each managed update, without scaling by
 * deltaTime.
 */
using UnityEngine;

public class RotateController : UpdateBehaviour
{
    public Vector3 eulers;
    private Transform _transform;

    private void Awake()
    {
        _transform = GetComponent<Transform>();
    }

    public override void OnUpdate(float deltaTime)
    {
        base.OnUpdate(deltaTime);
        _transform.Rotate(eulers);
    }
}
