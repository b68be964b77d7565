/*
 * Keeps this object at a fixed offset from the player's first child, and pushes it further out as
 * the player leader gathers followers. Awake records the starting offset and resolves the target.
 * Game_Start turns per-frame following on and Game_Over turns it off.
 */
using UnityEngine;

using SoulEngine;

public class FollowTarget : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;

    private Vector3 curOffset;

    /// <summary>
    /// Scale applied to offset each frame, between distanceMin and distanceMax.
    /// </summary>
    float distance = 1;
    private float distanceMin = 1;
    private float distanceMax = 2.5f;

    public int MaxFollowers = 300;

    private float rate;
    private Transform _transform;
    private void Awake()
    {
        _transform = GetComponent<Transform>();
        if (target == null)
            target = GameObject.Find("Player").transform.GetChild(0);


        offset = transform.position - target.position;

        // Distance gained per follower, e.g. (2.5 - 1) / 300 = 0.005.
        rate = (distanceMax - distanceMin) / MaxFollowers;


        EventControl.AddListener(this, MesgEvent.Game_Start, GameStart);
        EventControl.AddListener(this, MesgEvent.Game_Over, GameOver);
    }
    private void GameStart()
    {
       
        if (target == null)
            target = GameObject.Find("Player").transform.GetChild(0);
        enabled = true;
    }
    private void GameOver()
    {
        
        enabled = false;
    }

    public void RefreshOffset()
    {
        offset = transform.position - target.position;
    }

    public void Update()
    {
        if (target)
        {
            // The count is clamped to 0..MaxFollowers, e.g. 100 followers gives 1 + 0.005 * 100 =
            // 1.5, so the offset is stretched by half.
            if (GameManager.Instance.playerLeader.followers.Count <= 0)
            {
                distance = distanceMin;
            }
            else if (GameManager.Instance.playerLeader.followers.Count >= MaxFollowers)
            {
                distance = distanceMax;
            }
            else
            {
                distance = distanceMin + rate * (GameManager.Instance.playerLeader.followers.Count);
            }

            curOffset = offset * distance;

            _transform.position = target.position + curOffset;
        }
    }

    private void OnDestroy()
    {
        EventControl.RemvoeListener(this);
    }
}
