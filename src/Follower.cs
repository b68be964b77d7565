/*
 * A crowd member with two modes. While it has no target, its NavMeshAgent wanders between random
 * navmesh points. Touching a leader, or a follower that a leader owns, recruits it. After that the
 * agent is turned off and the rigidbody steers along a computed navmesh path toward the leader. A
 * free member ("Follower" tag) joins any leader. An owned member takes its leader's tag and only
 * switches to a leader with strictly more followers. OnUpdate is driven from outside through Role
 * rather than by Unity's Update.
 */
using UnityEngine;
using UnityEngine.AI;

public class Follower : Role
{
    public float speed = 1f;
    public float rotateSpeed = 10f;
    public float waypointDistance = 1f;

    public float speedMultiple = 2;
    public float maxSpeed = 5;

    public float behindDistance = 1;
    public float aheadDistance = 2;

    public Transform target;
    public Transform child;
    public GameObject vfx;

    /// <summary>
    /// Ring buffer of the last ten flattened move directions, written at _avgIndex by
    /// AddLocalAvoidance.
    /// </summary>
    private Vector3[] _avgMove = new Vector3[10];

    public NavMeshAgent agent;

    public Rigidbody rigidbody;

    private Renderer _renderer;
    private NavMeshPath _path;
    private bool _inTargetRange;
    private Vector3 _currentDest;
    private int _walkArea;
    private float _pathLength;

    private Transform _transform;

    private const string _LEADER_NAME = "Leader";
    private const string _FOLLOWER_NAME = "Follower";

    public bool pause;
    public FollowerGenerator belongFG;

    public Leader targetLeader;
    public bool isFlocking;

    private int _avgIndex;


    private void Awake()
    {
        _renderer = GetComponent<Renderer>();
        _transform = GetComponent<Transform>();
        rigidbody = GetComponent<Rigidbody>();
        agent = GetComponent<NavMeshAgent>();
        // Facing is turned by hand with Slerp in OnUpdate, so the agent must not rotate the body
        // as well.
        agent.updateRotation = false;
        _path = new NavMeshPath();
        // GetAreaFromName returns an area index, and the shift turns it into the bitmask that
        // NavMesh.CalculatePath expects.
        _walkArea = 1 << NavMesh.GetAreaFromName("Walkable");
        ChangeGoal();
    }

    private void OnCollisionEnter(Collision other)
    {
        // Solid contacts take the same recruiting path as trigger contacts.
        OnTriggerEnter(other.collider);
    }

    private void OnTriggerEnter(Collider other)
    {
        // A recruited follower takes its leader's tag, so this tag matches both real leaders and
        // their followers. allLeaderTransforms tells the two apart.
        if (other.gameObject.CompareTag(_LEADER_NAME))
        {
            var allLeaderTransforms = GameManager.Instance.allLeaderTransforms;
            if (allLeaderTransforms.Contains(other.transform))
            {
                // Already following this leader, so there is nothing to change.
                if (target == other.transform)
                {
                    return;
                }

                var leader = GetLeaderScript(other.transform);
                // A free member joins unconditionally, and its old model goes back to the
                // generator's pool before the leader supplies a new one.
                if (_transform.CompareTag(_FOLLOWER_NAME))
                {
                    PlayVFX();
                    if (child && belongFG)
                    {
                        belongFG.AddToObjectPool(child);
                    }

                    _transform.tag = other.gameObject.tag;
                    target = other.transform;
                    targetLeader = leader;

                    leader.SpawnChildFormObjectPool(this);
                    leader.AddFollower(this);

                    pause = false;
                }
                else if (_transform.CompareTag(_LEADER_NAME))
                {
                    var oldLeader = GetLeaderScript(target);
                    if (oldLeader.followers.Count < leader.followers.Count)
                    {
                        PlayVFX();
                        oldLeader.RemoveFollower(this);
                        if (child)
                        {
                            oldLeader.AddToObjectPool(child);
                        }

                        _transform.tag = other.gameObject.tag;
                        target = other.transform;
                        targetLeader = leader;

                        leader.SpawnChildFormObjectPool(this);
                        leader.AddFollower(this);

                        pause = false;
                    }
                }
            }
            else
            {
                // The touched object is another leader's follower, so that leader is reached
                // through its targetLeader.
                var follower = GetFollowerScript(other.transform);
                var leader = follower.targetLeader;
                if (target == leader.transform)
                {
                    return;
                }

                if (_transform.CompareTag(_LEADER_NAME))
                {
                    if (targetLeader.followers.Count < leader.followers.Count)
                    {
                        PlayVFX();
                        targetLeader.RemoveFollower(this);
                        if (child)
                        {
                            targetLeader.AddToObjectPool(child);
                        }

                        _transform.tag = leader.tag;
                        target = leader.transform;
                        targetLeader = leader;

                        leader.SpawnChildFormObjectPool(this);
                        leader.AddFollower(this);

                        pause = false;
                    }
                }
                else if (_transform.CompareTag(_FOLLOWER_NAME))
                {
                    PlayVFX();
                    if (child && belongFG)
                    {
                        belongFG.AddToObjectPool(child);
                    }

                    _transform.tag = leader.tag;
                    target = leader.transform;
                    targetLeader = leader;

                    leader.SpawnChildFormObjectPool(this);
                    leader.AddFollower(this);

                    pause = false;
                }
            }
        }
    }

    public void DelayPlayVFX(float delay)
    {
        // Drops any pending PlayVFX or StopVFX on this component before scheduling.
        CancelInvoke();
        Invoke("PlayVFX", delay);
    }

    public void PlayVFX()
    {
        // Cancelling first restarts the one-second StopVFX timer when effects overlap.
        CancelInvoke();
        if (vfx == null)
        {
            vfx = _transform.Find("VFX").gameObject;
        }

        if (vfx)
        {
            vfx.SetActive(true);
            Invoke("StopVFX", 1);
        }
    }

    private void StopVFX()
    {
        vfx.SetActive(false);
    }

    private Leader GetLeaderScript(Transform t)
    {
        return t.GetComponent<Leader>();
    }

    private Follower GetFollowerScript(Transform t)
    {
        return t.GetComponent<Follower>();
    }

    public void ChangeGoal()
    {
        Vector3 rnd = Vector3.zero;
        // With no manager or no waypoints the destination falls back to the world origin.
        if (GameManager.HasInstance() && GameManager.Instance.allPoints.Count > 0)
        {
            var waypoints = GameManager.Instance.allPoints;
            rnd = waypoints[Random.Range(0, waypoints.Count)];
        }

        if (agent.enabled)
        {
            agent.destination = rnd;
        }
    }

    public override void OnUpdate(float deltaTime)
    {
        if (pause)
        {
            return;
        }

        if (target == null)
        {
            // Picks a new waypoint on arrival within 1 unit. Flocking members skip this because
            // GameManager.Update sets their destination.
            if (agent && agent.enabled && agent.remainingDistance < 1 && !isFlocking)
            {
                ChangeGoal();
            }

            if (_transform)
            {
                var dir = agent.steeringTarget - _transform.position;
                // Keeping the current forward's y keeps the turn close to horizontal. Velocity is
                // then forced along the facing, so the agent moves where the body points.
                dir.y = _transform.forward.y;
                if (dir != Vector3.zero)
                {
                    _transform.forward =
                        Vector3.Slerp(_transform.forward, dir, rotateSpeed * Time.deltaTime);
                }

                if (agent.enabled)
                {
                    agent.velocity = _transform.forward.normalized * speed;
                }
            }

            return;
        }

        // From here on physics moves the body. Velocity is zeroed every frame, so it stops when in
        // range.
        agent.enabled = false;
        rigidbody.isKinematic = false;

        Vector3 velocity = Vector3.zero;
        rigidbody.velocity = velocity;

        _currentDest = target.position;
        Vector3 toTarget = _transform.position - target.position;
        // When the follower is in front of the leader (positive dot) and nearer than
        // aheadDistance, the goal is pushed out along that same line. With aheadDistance 2 and the
        // follower 1 unit ahead, the goal becomes 2 units ahead, snapped to the navmesh within 2
        // units.
        if (Vector3.Dot(target.forward, toTarget) > 0
            && toTarget.sqrMagnitude < aheadDistance * aheadDistance)
        {
            Vector3 targetPos = target.position + toTarget.normalized * aheadDistance;
            NavMeshHit hit;
            if (NavMesh.SamplePosition(targetPos, out hit, aheadDistance, NavMesh.AllAreas))
            {
                _currentDest = hit.position;
            }
        }

        CalculateTargetRange();
        if (!_inTargetRange)
        {
            CalculatePath(ref velocity);
            velocity *= CalculateCurrentSpeed();
            rigidbody.velocity = velocity;
        }

        // Always faces the leader's heading, whatever direction it is moving.
        _transform.forward = target.forward;
    }

    /// <summary>
    /// Slows on approach. With the defaults, 1.5 units away gives 3, and 4 units away gives 8,
    /// capped at 5.
    /// </summary>
    float CalculateCurrentSpeed()
    {
        float distance = Vector3.Distance(_transform.position, _currentDest);
        return Mathf.Min(distance * speedMultiple, maxSpeed);
    }

    /// <summary>
    /// Straight-line test, so no path is computed when already close.
    /// </summary>
    void CalculateTargetRange()
    {
        float distance = Vector3.Distance(_transform.position, _currentDest);
        _inTargetRange = distance < waypointDistance;
    }

    bool CalculatePath(ref Vector3 moveDirection)
    {
        // Any of the three failures puts the body near the leader instead of moving it.
        if (!NavMesh.CalculatePath(_transform.position, _currentDest, _walkArea, _path))
        {
            _inTargetRange = false;
            ResetPosition();
            return false;
        }

        if (_path.status != NavMeshPathStatus.PathComplete)
        {
            _inTargetRange = false;
            ResetPosition();
            return false;
        }

        if (_path.corners.Length < 2)
        {
            _inTargetRange = false;
            ResetPosition();
            return false;
        }

        // corners[0] is the start position, so corners[1] is the first turn. Its unit direction is
        // scaled by the speed afterwards.
        moveDirection += (_path.corners[1] - _transform.position).normalized;
        _pathLength = 0f;
        for (int i = 0; i < _path.corners.Length - 1; ++i)
        {
            // Sums the segment lengths, so the walking distance counts rather than the
            // straight-line gap.
            _pathLength += Vector3.Distance(_path.corners[i], _path.corners[i + 1]);
        }

        _inTargetRange = _pathLength < waypointDistance;
        return true;
    }

    void ResetPosition()
    {
        if (GameManager.HasInstance())
        {
            for (int i = 0; i < GameManager.Instance.allPoints.Count; ++i)
            {
                Vector3 pos = GameManager.Instance.allPoints[i];
                // 25 is 5 squared, so the body jumps to the first stored point within 5 units of
                // the leader. If there is none it stays where it is.
                if ((pos - target.position).sqrMagnitude <= 25)
                {
                    rigidbody.MovePosition(pos);
                    break;
                }
            }
        }
    }


    void AddLocalAvoidance(ref Vector3 move)
    {
        move.y = 0;
        move.Normalize();


        _avgMove[_avgIndex] = move;
        _avgIndex++;
        if (_avgIndex >= _avgMove.Length)
        {
            _avgIndex = 0;
        }

        move = GetAVG();
    }

    /// <summary>
    /// Divides by all ten slots, so slots not yet written count as zero: after one entry the result
    /// is that move divided by 10.
    /// </summary>
    Vector3 GetAVG()
    {
        int length = _avgMove.Length;
        Vector3 moveDir = Vector3.zero;
        for (int i = 0; i < length; ++i)
        {
            moveDir += _avgMove[i];
        }

        moveDir /= length;

        return moveDir;
    }
}
