/*
 * Keeps a lightweight actor's transform and sprite renderers and moves every renderer onto a
 * camp-specific sorting layer. Renderers are collected once in Awake, so InitRendererSortingLayer
 * only affects those present then. It also records the highest sortingOrder among them in
 * SortingOrder.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 主场景里的简化角色：没有战斗属性，只管朝向、挂点、附加特效(见 ActorState)和渲染层级。
/// 渲染层按阵营放到 "Player" / "Enemy" 层，SortingOrder 为角色渲染器中最高的层级。
/// </summary>
[RequireComponent(typeof(ActorAttachPoint))]
public class ActorBasicStateLite : ActorState
{
    private Transform _cachedTransform;
    private List<SpriteRenderer> _rendererList = new List<SpriteRenderer>();
    private int _sortingOrder;
    private string _sortingLayerName = "Player";

    void Awake()
    {
        _cachedTransform = transform;
        GetComponentsInChildren(_rendererList);
    }

    public Transform CachedTransform
    {
        get { return _cachedTransform; }
    }

    public int SortingOrder
    {
        get { return _sortingOrder; }
    }

    public string SortingLayerName
    {
        get { return _sortingLayerName; }
    }

    /// <summary>按阵营设置角色渲染器的渲染层</summary>
    public void InitRendererSortingLayer(Camp camp)
    {
        _sortingLayerName = camp == Camp.Player ? "Player" : "Enemy";
        // Because the maximum starts from 0, orders 2, 5 and 3 give 5, while all-negative orders
        // leave SortingOrder at 0.
        int maxOrder = 0;
        for (int i = 0; i < _rendererList.Count; ++i)
        {
            var renderer = _rendererList[i];
            renderer.sortingLayerName = _sortingLayerName;
            if (maxOrder < renderer.sortingOrder)
            {
                maxOrder = renderer.sortingOrder;
            }
        }
        _sortingOrder = maxOrder;
    }
}
