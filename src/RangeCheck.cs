/*
 * Steers a Follower's NavMeshAgent on each managed update. A fan of horizontal raycasts from
 * origin looks for a collider sharing this object's tag, and the agent heads to it if one is
 * found, otherwise to the follower's target. A line cast toward the target then sends the agent
 * back to the target whenever the first collider in the way has another tag or lies beyond the ray
 * length. Awake fills origin and npc from this object when unset.
 */
using UnityEngine;
using UnityEngine.AI;

public class RangeCheck : UpdateBehaviour
{
    [Range(0, 1800)] public float rotatePerSecond;
    public bool rotateCheck = false;
    [HideInInspector] public Transform origin;
    public Follower npc;

    // 搜索角度
    [Range(0.1f, 360)] public float angle = 225.0f;
    // 射线的数量
    [Range(1, 60)] public int accuracy = 5;
    // 射线的长度
    [Range(0.1f, 100)] public float distance = 2.0f;
    public float height = 1.0f;
    private float _savedSpeed;
    private Transform _transform;

    private float _subAngle;
    private float _rotY;
    private Vector3 _startPos;

    private void Awake()
    {
        if (origin == null)
        {
            origin = transform;
        }

        if (npc == null)
        {
            npc = GetComponent<Follower>();
        }

        _savedSpeed = npc.agent.speed;
        _transform = transform;
    }

    public override void OnUpdate(float deltaTime)
    {
        if (CheckAround(out var hit) && hit.collider && hit.collider.CompareTag(tag))
        {
            npc.agent.destination = hit.transform.position;
        }
        else if (npc.agent.enabled && npc.target)
        {
            npc.agent.destination = npc.target.position;
        }

        // Both line ends are raised one unit; if nothing is hit, the destination chosen above
        // stands.
        if (npc.target && Physics.Linecast(_transform.position + Vector3.up, npc.target.position + Vector3.up, out var hit1))
        {
            if (!hit1.collider.CompareTag(tag) || hit1.distance > distance)
            {
                npc.agent.destination = npc.target.position;
            }
        }
    }

    /// <summary>
    /// Returns the first ray in fan order that hits any collider; the tag test is left to the
    /// caller.
    /// </summary>
    public bool CheckAround(out RaycastHit hit)
    {
        _subAngle = angle / accuracy;
        for (var i = 0; i < accuracy; i++)
        {
            if (rotateCheck)
            {
                // Starts at -angle/2 and adds an offset that cycles through 0..subAngle over time,
                // so the fan sweeps instead of casting the same rays each frame.
                _rotY = -angle * 0.5f + i * _subAngle +
                        Mathf.Repeat(rotatePerSecond * Time.time, _subAngle);
            }
            else
            {
                // Integer division centres the fan: angle 225 with accuracy 5 gives subAngle 45
                // and rays at -90, -45, 0, 45, 90; with accuracy 4, subAngle 56.25 and the
                // half-step shift give -84.375, -28.125, 28.125, 84.375.
                _rotY = -_subAngle * (accuracy / 2) + i * _subAngle;
                if (accuracy % 2 == 0)
                {
                    _rotY += _subAngle * 0.5f;
                }
            }

            if (RayCheck(origin, Quaternion.Euler(0, _rotY, 0), distance, out hit)) return true;
        }

        hit = new RaycastHit();
        return false;
    }

    private bool RayCheck(Transform orgin, Quaternion eulerAngle, float distance, out RaycastHit hit)
    {
        _startPos = orgin.position + Vector3.up * height;
        // 绘制射线
        Debug.DrawRay(_startPos, eulerAngle * orgin.forward.normalized * distance, Color.green);
        if (Physics.Raycast(_startPos, eulerAngle * orgin.forward, out hit, distance))
        {
            return true;
        }

        return false;
    }
}
