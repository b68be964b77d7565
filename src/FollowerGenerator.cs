/*
 * Spawns follower NPCs on a randomized timer, pairing each new follower root from followerPrefab
 * with an animated mesh child taken from a pool of inactive instances. Start fills the pool and
 * schedules Generator, which reschedules itself after each roll and spawns either one follower or
 * a flock of two to four at one shared point. Spawned roots go into the static npcList, and
 * multi-member groups go into the static flocks list. AddToObjectPool puts a mesh child back in
 * the pool and drops its parent from npcList. A live-follower count caps spawning at
 * maxSpawnCount.
 */
using System.Collections.Generic;
using UnityEngine;

public class FollowerGenerator : MonoBehaviour
{
    public GameObject followerPrefab;
    public GameObject followerAnimMeshPrefab;
    private Transform _transform;
    private int _currentFollowerCount;

    //list of all followers in the scene
    public static List<Transform> npcList = new List<Transform>(960);
    private List<Transform> _objectPool = new List<Transform>(360);

    //list of followers currently in flocks

    public static List<List<Follower>> flocks = new List<List<Follower>>(960);

    public bool fixedRadius = true;
    public float spawnRadius = 3;
    public float minSpawnTime = 2;
    public float maxSpawnTime = 5;
    public int maxSpawnCount = 50;

    public void AddToObjectPool(Transform t)
    {
        // t.parent is the follower root built in SpawnFollower, so returning the mesh also removes
        // that follower from npcList.
        if (npcList.Contains(t.parent))
			npcList.Remove(t.parent);
			
        //make sure the item isn't already in the pool
        if (!_objectPool.Contains(t))
        {
            t.gameObject.SetActive(false);
            t.SetParent(_transform);
            _objectPool.Add(t);
            // The count drops only when t was not already pooled, so calling this twice for the
            // same mesh does not undercount.
            _currentFollowerCount--;
        }
    }

    // Use this for initialization
    private void Awake()
    {
        _transform = GetComponent<Transform>();
    }

    private void Start()
    {
        // The pool is filled with exactly maxSpawnCount meshes, the same number as the spawn cap.
        for (var i = 0; i < maxSpawnCount; i++)
        {
            var child = Instantiate(followerAnimMeshPrefab).transform;
            AddToObjectPool(child);
        }

        // pre-filling the pool spawns no followers
        _currentFollowerCount = 0;

        // Invoke by name calls the parameterless Generator overload.
        Invoke("Generator", Random.Range(minSpawnTime, maxSpawnTime));
    }

    private void OnDestroy()
    {
        CancelInvoke();
        _objectPool.Clear();
        // npcList and flocks are static, so this clears entries from every generator.
        npcList.Clear();
        flocks.Clear();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, spawnRadius);
    }

    #region Spawn Policy

    // 出现个体的概率：单个：成群 =  50：25（2）：20（3）：5（4）
    // npcList用来存放场上出现的个体

    #endregion

    private void Generator()
    {
        // Integer Random.Range excludes the maximum, so prob is 1 to 100. The branches below give
        // 50, 25, 20 and 5 percent for one, two, three and four followers.
        var prob = Random.Range(1, 101); //p  [1~100]
        if (prob <= 50)
        {
            // p属于[1，50]，生成个体
            SpawnFollower();
        }
        else if (prob > 50 && prob <= 75)
        {
            // p属于（50，75]，生成两个体
            Generator(2);
        }
        else if (prob > 75 && prob <= 95)
        {
            // p属于（75，95]，生成三个体
            Generator(3);
        }
        else if (prob > 95 && prob <= 100)
        {
            Generator(4);
        }


        // Cancelling first leaves only one Generator call pending.
        CancelInvoke();
        Invoke("Generator", Random.Range(minSpawnTime, maxSpawnTime));
    }

    private void Generator(int num)
    {
        var group = new List<Follower>();
        // Every member of the group spawns at this same point.
        var pos = GetSpawnPoint();
        for (var i = 0; i < num; i++)
        {
            var follower = SpawnFollower(pos);
            // Spawning stops at the cap. For example, a group of 3 with only one free slot yields
            // one follower.
            if (follower == null)
                break;

            follower.isFlocking = true;

            // 然后存放于列表中
            group.Add(follower);
        }

        // A single survivor is not a flock, so its isFlocking flag is cleared again.
        if (group.Count >= 2)
            flocks.Add(group);
        else
            foreach (var t in group)
                t.isFlocking = false;
    }

    private Follower SpawnFollower()
    {
        return SpawnFollower(GetSpawnPoint());
    }

    private Follower SpawnFollower(Vector3 pos)
    {
        // Returns null at the cap, and callers check for it.
        if (_currentFollowerCount >= maxSpawnCount)
        {
            return null;
        }

        var followerParent = Instantiate(followerPrefab, pos, Quaternion.identity).transform;

        Transform child;
        if (_objectPool.Count > 0)
        {
            // Reuses the most recently pooled mesh.
            child = _objectPool[_objectPool.Count - 1];
            if (child)
            {
                _objectPool.Remove(child);
                child.gameObject.SetActive(true);
            }
        }
        else
        {
            child = Instantiate(followerAnimMeshPrefab).transform;
        }

        if (child)
        {
            child.SetParent(followerParent);
            child.SetAsFirstSibling();
            // Resets the local transform so the mesh sits on the root with the prefab's own scale.
            child.localPosition = Vector3.zero;
            child.localEulerAngles = Vector3.zero;
            child.localScale = followerAnimMeshPrefab.transform.localScale;
        }
        
        var follower = followerParent.GetComponent<Follower>();
        follower.PlayAnimWalk();
        follower.child = child;
        follower.belongFG = this;
        // The root sits under the generator, like the pooled meshes do.
        followerParent.SetParent(transform);
        npcList.Add(followerParent);
        _currentFollowerCount++;

        return follower;
    }

    private Vector3 GetSpawnPoint()
    {
        if (fixedRadius)
        {
            // insideUnitCircle is 2D, so its y becomes world z and spawns stay at the generator's
            // height.
            var circle = Random.insideUnitCircle * spawnRadius;
            return _transform.position + new Vector3(circle.x, 0, circle.y);
        }
        else
        {
            // Without a GameManager, followers spawn at the world origin.
            if (GameManager.HasInstance())
            {
                var allPoints = GameManager.Instance.allPoints;
                return allPoints[Random.Range(0, allPoints.Count)];
            }

            return Vector3.zero;
        }
    }
}
