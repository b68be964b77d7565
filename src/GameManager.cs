/*
 * Scene-wide singleton holding match state: navmesh vertices used as spawn and wander points,
 * every leader with its transform, and the player's leader. StartGame spawns AI leaders with
 * prefab ids distinct from the player's, names them and crowns the largest crowd. SpawnPlayer and
 * SpawnLeader build a leader's model from childPrefabs. Update steers the static flocks of free
 * followers by aiming every member's agent at the first member. The lists are cleared on destroy.
 */
using System;
using System.Collections.Generic;
using SoulEngine;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
using UnityEngine.AI;

public class GameManager : MonoSingleton<GameManager>
{
    public GameObject playerPrefab;
    public GameObject leaderPrefab;
    public GameObject[] childPrefabs;

    public Leader playerLeader;
    public int aiCount = 9;
    public List<Leader> allLeaders = new List<Leader>();
    public List<Vector3> allPoints = new List<Vector3>();
    public List<Transform> allLeaderTransforms = new List<Transform>();


    /// <summary>
    /// Prefab index chosen for the player, so AI leaders never reuse it.
    /// </summary>
    private int _playerUseId;

    protected override void Init()
    {
        base.Init();
        allPoints.AddRange(NavMesh.CalculateTriangulation().vertices);

        EventControl.AddListener(this, MesgEvent.Game_Over, OnGameOver);
        // A Player already in the scene is reused, otherwise one is created at the origin. The
        // Leader is searched for among its children.
        if (playerLeader == null)
        {
            var playerGo = GameObject.Find("Player");
            if (playerGo == null)
            {
                playerGo = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            }

            playerLeader = playerGo.GetComponentInChildren<Leader>();
        }
    }

    private void OnGameOver()
    {
        Leader.disableAddFollower = true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        allLeaders.Clear();
        allLeaderTransforms.Clear();
        allPoints.Clear();
        EventControl.RemvoeListener(this);
    }

    public void StartGame()
    {
        // Keeps the player from being added twice if StartGame runs again.
        if (!allLeaders.Contains(playerLeader))
        {
            allLeaders.Add(playerLeader);
            allLeaderTransforms.Add(playerLeader.transform);
        }

        List<int> usedIds = new List<int>();
        usedIds.Add(_playerUseId);
        // Draws aiCount distinct ids other than the player's. The number of ids so far becomes
        // each leader's attackIndex: with aiCount 9 that gives ids for 10 leaders and indexes 1 to
        // 9. childPrefabs needs at least aiCount + 1 entries for this loop to end.
        while (usedIds.Count < (aiCount + 1))
        {
            int use = Random.Range(0, childPrefabs.Length);
            if (!usedIds.Contains(use))
            {
                SpawnLeader(use, usedIds.Count);
                usedIds.Add(use);
            }
        }

        Queue<string> names = new Queue<string>();
        // Likewise, ConfigMgr.Names needs at least aiCount distinct entries.
        while (names.Count < aiCount)
        {
            string aiName = ConfigMgr.Names[Random.Range(0, ConfigMgr.Names.Length)];

            if (!names.Contains(aiName))
            {
                names.Enqueue(aiName);
            }
        }

        int maxFollower = 0;
        Leader crown = null;
        foreach (var leader in allLeaders)
        {
            if (leader.isPlayerControll)
            {
                leader.userName = CrowdDataMgr.UserData.UserName;
                leader.EnablePlayerCollider();
            }
            else
            {
                leader.userName = names.Dequeue();
                leader.EnableControl();
            }

            // The strict comparison hands ties to the earliest leader in the list, and no crown is
            // shown if every crowd is empty.
            if (maxFollower < leader.followers.Count)
            {
                maxFollower = leader.followers.Count;
                crown = leader;
            }
        }

        if (crown)
        {
            crown.ShowCrown(true);
        }
    }

    public void EnablePlayerController()
    {
        playerLeader.GetComponent<PlayerController>().pause = false;
        playerLeader.EnableControl();
    }

    public void SpawnPlayer(int id)
    {
        SpawnPlayer(playerLeader.transform.position, id);
    }


    public void SpawnPlayer(Vector3 pos, int id)
    {
        Transform playerBody = playerLeader.transform;

        playerBody.position = pos;

        // Replaces any earlier model, and keeps the prefab's own scale because SetParent keeps the
        // world scale.
        if (playerLeader.child)
        {
            Destroy(playerLeader.child.gameObject);
        }

        Transform child = Instantiate(childPrefabs[id]).transform;
        child.SetParent(playerLeader.transform);
        child.SetAsFirstSibling();
        child.localPosition = Vector3.zero;
        child.localEulerAngles = Vector3.zero;
        child.localScale = childPrefabs[id].transform.localScale;
        playerLeader.SetMat(id);
        playerLeader.child = child;
        playerLeader.InitFollowerCount();
        // Stored for StartGame so AI leaders pick other prefabs.
        _playerUseId = id;
    }


    public void SpawnLeader(int id, int attackIndex)
    {
        Vector3 pos = allPoints[Random.Range(0, allPoints.Count)];
        // Redraws until the point is more than 50 units from the player. This loop needs at least
        // one such point to end.
        while (Vector3.Distance(pos, playerLeader.transform.position) <= 50)
        {
            pos = allPoints[Random.Range(0, allPoints.Count)];
        }

        // The prefab root stays at the origin and only its first child, the body carrying Leader,
        // is moved.
        Transform leaderTr = Instantiate(leaderPrefab, Vector3.zero, Quaternion.identity).transform;
        Transform bodyTr = leaderTr.GetChild(0);
        bodyTr.position = pos;

        Transform childTr = Instantiate(childPrefabs[id]).transform;
        childTr.SetParent(bodyTr);
        childTr.SetAsFirstSibling();
        childTr.localPosition = Vector3.zero;
        childTr.localEulerAngles = Vector3.zero;
        childTr.localScale = childPrefabs[id].transform.localScale;

        var leader = bodyTr.GetComponent<Leader>();
        leader.child = childTr;

        leader.SetMat(id);

        leader.attackIndex = attackIndex;

        // The AI crowd size is set from the user's level.
        leader.InitFollowerCount(CrowdDataMgr.UserData.Level, false);

        if (!allLeaders.Contains(leader))
        {
            allLeaders.Add(leader);
            allLeaderTransforms.Add(leader.transform);
        }
    }

    private void Update()
    {
        // Walks backwards so RemoveAt does not skip the next flock. A flock of one or none breaks
        // up, and its remaining member wanders alone.
        for (int i = FollowerGenerator.flocks.Count - 1; i >= 0; --i)
        {
            var flock = FollowerGenerator.flocks[i];
            if (flock.Count <= 1)
            {
                FollowerGenerator.flocks.RemoveAt(i);
                if (flock.Count > 0 && flock[0])
                {
                    flock[0].isFlocking = false;
                }
            }
            else
            {
                for (int j = 0; j < flock.Count; ++j)
                {
                    var follower = flock[j];
                    if (follower == null || follower.agent == null)
                    {
                        // A destroyed member leaves the flock; the other flocks are still steered.
                        flock.RemoveAt(j--);
                        continue;
                    }

                    // A member that has been recruited carries a leader's tag, so it leaves the
                    // flock, and j is stepped back to stay on the shifted slot.
                    if (!follower.CompareTag("Follower"))
                    {
                        follower.isFlocking = false;
                        flock.Remove(follower);
                        j--;
                    }
                    else
                    {
                        // The first member leads: it picks a new waypoint on arrival, and the
                        // others chase its current position.
                        if (flock[0].agent && flock[0].agent.enabled && flock[0].agent.remainingDistance < 1)
                        {
                            flock[0].ChangeGoal();
                        }

                        if (follower != flock[0] && follower.agent.enabled)
                        {
                            follower.agent.destination = flock[0].transform.position;
                        }
                    }
                }
            }
        }
    }
}
