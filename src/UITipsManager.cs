/*
 * Draws a coloured tip for every leader on a canvas, using the camera on this object. Start loads
 * the prefab from Resources when unset and creates the player's tip. Update creates one tip per
 * other leader on first sight and hides it once that leader is dead. A living leader's tip sits
 * 150 pixels above it when in view; otherwise it is pinned to the canvas edge and rotated toward
 * the leader as seen from the player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITipsManager : MonoSingleton<UITipsManager>
{
    public Canvas canvas;
    public GameObject tipsPrefab;
    public int offset;
    private Transform _transform;
    private RectTransform _canvasRT;
    private RectTransform _playerUITips;
    private Dictionary<Leader, GameObject> _dict = new Dictionary<Leader, GameObject>();
    private Camera _camera;

    private void Start()
    {
        _transform = transform;
        _canvasRT = canvas.GetComponent<RectTransform>();
        _camera = GetComponent<Camera>();
        if (tipsPrefab == null)
        {
            tipsPrefab = Resources.Load<GameObject>("Prefabs/UIArrowTips");
        }

        _playerUITips = Instantiate(tipsPrefab, canvas.transform).GetComponent<RectTransform>();
        // The player's tip is kept apart from the dictionary, so Update and RefreshUI handle it
        // separately.
        _playerUITips.GetComponent<Image>().color = GameManager.Instance.playerLeader.color;
    }

    private void Update()
    {
        foreach (var leader in GameManager.Instance.allLeaders)
        {
            if (!leader.Equals(GameManager.Instance.playerLeader))
            {
                if (!_dict.ContainsKey(leader))
                {
                    var ui = Instantiate(tipsPrefab, canvas.transform);
                    // As first sibling, the new tip is drawn behind every existing child,
                    // including the player's tip.
                    ui.transform.SetAsFirstSibling();
                    ui.GetComponent<Image>().color = leader.color;
                    _dict.Add(leader, ui);
                }

                if (_dict != null && _dict.Count > 0)
                {
                    if (leader.isDead)
                    {
                        _dict[leader].SetActive(false);
                        continue;
                    }

                    if (IsInViewport(leader.transform.position))
                    {
                        // Resets any tilt left from an earlier off-screen pass before the tip is
                        // placed above the leader.
                        _dict[leader].transform.localEulerAngles = Vector3.zero;
                        _dict[leader].transform.position =
                            _camera.WorldToScreenPoint(leader.transform.position) + Vector3.up * 150f;
                    }
                    else
                    {
                        SetOthersAt(GameManager.Instance.playerLeader.transform.position,
                            leader.transform.position, _dict[leader]);
                    }
                }
            }
            else
            {
                _playerUITips.position = _camera.WorldToScreenPoint(
                                             GameManager.Instance.playerLeader.transform.position)
                                         + Vector3.up * 150f;
            }
        }
    }

    private void SetOthersAt(Vector3 playerPos, Vector3 otherPos, GameObject ui)
    {
        // 计算方向
        var direction = new Vector3(otherPos.x, 0, otherPos.z) - new Vector3(playerPos.x, 0, playerPos.z);
        // World x and z become canvas x and y, so a leader further along world +z than the player
        // points up.
        direction = new Vector3(direction.x, direction.z, 0);
        // 根据方向计算旋转角度
        var angle = Vector3.Angle(Vector3.up, direction);
        // 计算夹角
        var cross = Vector3.Cross(Vector3.up, direction);
        // 上方向和敌人的向量夹角180度时会出现朝向错误，通过cross和相机的方向计算用来判断是否要矫正角度
        angle *= Mathf.Sign(Vector3.Dot(cross, Vector3.forward));
        // Vector3.Angle only gives 0 to 180; the cross product's z equals minus direction.x, so a
        // leader to the right, direction (1,0), turns 90 into -90 and one to the left keeps +90.
        ui.transform.eulerAngles = new Vector3(0, 0, angle);

        // 计算ui距离屏幕中心点的向量值，这儿往屏幕的角落走，画布sizeDelta的值是半款+偏移消除与游戏边界的差距  
        var half = _canvasRT.sizeDelta.x * 0.5f;
        var vertical = _canvasRT.sizeDelta.y * 0.5f;
        // Scaling to the larger half-size plus offset, then clamping each axis, pins the tip to a
        // box of half the canvas size around its anchor: a 1080x1920 canvas with offset 50 scales
        // to 1010, so (1,0) clamps to (540,0) and the diagonal (714,714) becomes (540,714).
        direction = direction.normalized * ((half > vertical ? half : vertical) + offset);
        // 计算x值
        if (direction.x > half)
        {
            direction.x = half;
        }

        if (direction.x < -half)
        {
            direction.x = -half;
        }

        //计算y值
        if (direction.y > vertical)
        {
            direction.y = vertical;
        }

        if (direction.y < -vertical)
        {
            direction.y = -vertical;
        }

        ui.GetComponent<RectTransform>().anchoredPosition3D = direction;
    }

    private bool IsInViewport(Vector3 worldPos)
    {
        var viewportPos = _camera.WorldToViewportPoint(worldPos);
        // Viewport coordinates can also fall within 0..1 for points behind the camera, which the
        // forward dot test rules out.
        var dir = (worldPos - _transform.position).normalized;
        var dot = Vector3.Dot(_transform.forward, dir);
        // 如果目标处于在摄像机前方（>0）且视口坐标x大于0小于1，Y值大于0小于1，那么就认为目标处于摄像机视口内。
        if (dot > 0 && viewportPos.x >= 0 && viewportPos.x <= 1 && viewportPos.y >= 0 && viewportPos.y <= 1)
        {
            return true;
        }

        return false;
    }

    public void RefreshUI()
    {
        // Each label shows followers plus one for the leader itself; Start must have run first to
        // create the player's tip.
        _playerUITips.GetComponentInChildren<Text>().text =
            (GameManager.Instance.playerLeader.followers.Count + 1).ToString();
        foreach (var key in _dict.Keys)
        {
            _dict[key].GetComponentInChildren<Text>().text = (key.followers.Count + 1).ToString();
        }
    }
}
