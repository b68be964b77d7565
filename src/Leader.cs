using System.Collections.Generic;
using SoulEngine;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Head of a crowd: its followers wear its skin; it roams (AI) or obeys its PlayerController, and
/// is out when a larger crowd touches it while it has no followers.
/// </summary>
public class Leader : Role
{
    public List<Follower> followers = new List<Follower>();
    public List<Leader> killLeaders = new List<Leader>();
    public string userName;
    public Color color;
    public bool isDead;
    public bool isPlayerControll;
    public int attackIndex;
    public Transform child;

    // Set at game over, cleared when a match starts: while set, contacts add to no crowd.
    public static bool disableAddFollower;

    private const string _LEADER_NAME = "Leader";

    private NavMeshAgent _agent;
    private Collider _collider;
    private GameObject _crown;
    private int _skinId;
    private List<Transform> _objectPool = new List<Transform>();

    private void Awake()
    {
        _agent = GetComponent<NavMeshAgent>();
        _collider = GetComponent<Collider>();
        _crown = transform.Find("Crown").gameObject;
        isPlayerControll = GetComponent<PlayerController>() != null;
        // Leaders stand still until EnableControl; the player's crowd touches nothing in the menu.
        _agent.enabled = false;
        if (isPlayerControll)
        {
            _collider.enabled = false;
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        OnTriggerEnter(other.collider);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (isDead || disableAddFollower || !other.gameObject.CompareTag(_LEADER_NAME))
        {
            return;
        }

        var allLeaders = GameManager.Instance.allLeaders;
        if (!allLeaders.Contains(this))
        {
            return;
        }

        // The touching object is another leader or a follower of one.
        var killer = other.GetComponent<Leader>();
        if (killer == null)
        {
            var follower = other.GetComponent<Follower>();
            killer = follower ? follower.targetLeader : null;
        }

        if (killer == null || killer == this || !allLeaders.Contains(killer)
            || followers.Count > 0 || killer.followers.Count <= followers.Count)
        {
            return;
        }

        isDead = true;
        killer.killLeaders.Add(this);
        gameObject.SetActive(false);
        if (isPlayerControll)
        {
            EventControl.Dispatch<Leader>(this, MesgEvent.Player_Dead, killer);
        }

        if (killer.isPlayerControll)
        {
            EventControl.Dispatch<Leader>(this, MesgEvent.Kill_Leader, this);
        }
    }

    public override void OnUpdate(float deltaTime)
    {
        // AI leaders roam: a new random goal whenever the last one is reached.
        if (!isPlayerControll && _agent.enabled && _agent.remainingDistance < 1)
        {
            _agent.destination = RandomPoint();
        }
    }

    private Vector3 RandomPoint()
    {
        var points = GameManager.Instance.allPoints;
        return points[Random.Range(0, points.Count)];
    }

    public void EnableControl()
    {
        disableAddFollower = false;
        _agent.enabled = true;
        // The player's leader holds still until its PlayerController is dragged.
        _agent.destination = isPlayerControll ? transform.position : RandomPoint();
        PlayAnimRun();
        RefreshTips();
    }

    public void EnablePlayerCollider()
    {
        _collider.enabled = true;
        foreach (var f in followers)
        {
            f.GetComponent<Collider>().enabled = true;
        }
    }

    public void AddFollower(Follower follower)
    {
        if (disableAddFollower)
        {
            return;
        }

        followers.Add(follower);
        if (isPlayerControll && CommonData.GameStart)
        {
            EventControl.Dispatch<Follower>(this, MesgEvent.Kill_Follower, follower);
        }

        RefreshTips();
    }

    public void RemoveFollower(Follower follower)
    {
        followers.Remove(follower);
        RefreshTips();
    }

    private void RefreshTips()
    {
        // Only during a match: the arrows exist once UITipsManager has started.
        if (CommonData.GameStart && !disableAddFollower && UITipsManager.HasInstance())
        {
            UITipsManager.Instance.RefreshUI();
        }
    }

    public void SetMat(int skinId)
    {
        if (skinId != _skinId)
        {
            // Pooled bodies wear the old skin.
            foreach (var t in _objectPool)
            {
                Destroy(t.gameObject);
            }

            _objectPool.Clear();
        }

        _skinId = skinId;
        color = ConfigMgr.SkinConfig[skinId.ToString()][2].ConvertToColor();
    }

    public void ShowCrown(bool show)
    {
        _crown.SetActive(show);
    }

    public void SpawnChildFormObjectPool(Follower f)
    {
        var prefab = GameManager.Instance.childPrefabs[_skinId];
        Transform body;
        if (_objectPool.Count > 0)
        {
            body = _objectPool[_objectPool.Count - 1];
            _objectPool.RemoveAt(_objectPool.Count - 1);
            body.gameObject.SetActive(true);
        }
        else
        {
            body = Instantiate(prefab).transform;
        }

        body.SetParent(f.transform);
        body.SetAsFirstSibling();
        body.localPosition = Vector3.zero;
        body.localEulerAngles = Vector3.zero;
        body.localScale = prefab.transform.localScale;
        f.child = body;
    }

    public void AddToObjectPool(Transform t)
    {
        if (!_objectPool.Contains(t))
        {
            t.gameObject.SetActive(false);
            t.SetParent(transform);
            _objectPool.Add(t);
        }
    }

    // Same followers, new bodies of the current skin.
    public void InitFollowerCount()
    {
        foreach (var f in followers)
        {
            if (f.child)
            {
                Destroy(f.child.gameObject);
            }

            SpawnChildFormObjectPool(f);
        }
    }

    public void InitFollowerCount(int count, bool playVfx = false)
    {
        foreach (var f in followers)
        {
            if (f)
            {
                Destroy(f.gameObject);
            }
        }

        followers.Clear();
        var prefab = Resources.Load<GameObject>("Prefabs/Follower");
        // The ring grows with the count so a large crowd does not start in one spot.
        var radius = 1f + Mathf.Sqrt(count) * 0.5f;
        for (var i = 0; i < count; i++)
        {
            var circle = Random.insideUnitCircle * radius;
            var pos = transform.position + new Vector3(circle.x, 0, circle.y);
            var f = Instantiate(prefab, pos, Quaternion.identity).GetComponent<Follower>();
            f.gameObject.tag = _LEADER_NAME;
            f.target = transform;
            f.targetLeader = this;
            // The player's menu crowd touches nothing, like its leader.
            f.GetComponent<Collider>().enabled = _collider.enabled;
            SpawnChildFormObjectPool(f);
            followers.Add(f);
            if (playVfx)
            {
                f.DelayPlayVFX(Random.Range(0f, 0.5f));
            }
        }

        RefreshTips();
    }
}
