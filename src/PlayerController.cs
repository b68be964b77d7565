using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Steers the player's leader: a pointer drag moves it on the ground in the drag's direction
/// (screen x to world x, screen y to world z).
/// </summary>
public class PlayerController : MonoBehaviour
{
    public bool pause = true;
    // Near the followers' top speed of 5, so the crowd keeps up.
    public float speed = 4.5f;

    private NavMeshAgent _agent;
    private Vector3 _dragStart;

    private void Awake()
    {
        _agent = GetComponent<NavMeshAgent>();
    }

    private void Update()
    {
        // The press is recorded even while paused: the drag that unpauses began before.
        if (Input.GetMouseButtonDown(0))
        {
            _dragStart = Input.mousePosition;
        }

        if (pause || !_agent.enabled)
        {
            return;
        }

        if (Input.GetMouseButton(0))
        {
            var drag = Input.mousePosition - _dragStart;
            var dir = new Vector3(drag.x, 0, drag.y);
            if (dir.sqrMagnitude > 1)
            {
                dir.Normalize();
                transform.forward = dir;
                _agent.velocity = dir * speed;
                return;
            }
        }

        _agent.destination = transform.position;
    }
}
