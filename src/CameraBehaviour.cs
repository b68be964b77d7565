/*
 * Declares inspector settings for a camera-side MonoBehaviour: a ray offset, a translucent tint
 * with alpha 61 of 255, an edge distance percentage, an arrow prefab and offset, plus private
 * caches and two renderer lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraBehaviour : MonoBehaviour
{
    public Vector3 rayOffset;

    // Layer1~n物体的透明度
    public Color32 color = new Color32(112, 124, 174, 61);
    private Transform _transform;
    private Camera _camera;
    private Transform _player;
    private List<MeshRenderer> _currentRends;
    private List<MeshRenderer> _lastRends;

    // 0~100表示人物离边界x%的距离
    [Range(0, 100)] public float distancePercent = 80;
    public GameObject arrowPrefab;
    public int arrowOffset;
    private RectTransform _canvasRT;
    private bool _respawnArrow = true;
}
