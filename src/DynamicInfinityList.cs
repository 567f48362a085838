/*
 * Drives a horizontally scrolling list that reuses a fixed pool of item objects for any number of
 * data entries. Each data index has a rectangle laid out in stacks along x, with ColumnCount slots
 * per stack along y. UpdateRender compares these rectangles with the mask window at the current
 * scroll offset. It frees items that have left the window and binds free items to newly visible
 * indices through luaSetDataFunction. InitRendererList runs first, then SetDataProvider or
 * RefreshDataProvider with the data length.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XLua;
/// <summary>
/// Pairs a content-space rectangle with its data index; Rect.Overlaps is strict, so rectangles that
/// only touch at an edge do not overlap.
/// </summary>
public class DynamicRect
{
    private Rect mRect;
    public int Index;

    public DynamicRect(float x, float y, float width, float height, int index)
    {
        Index = index;
        mRect = new Rect(x, y, width, height);
    }

    public bool Overlaps(DynamicRect otherRect)
    {
        return mRect.Overlaps(otherRect.mRect);
    }

    public bool Overlaps(Rect otherRect)
    {
        return mRect.Overlaps(otherRect);
    }

    public override string ToString()
    {
        return string.Format("index:{0},x:{1},y:{2},w:{3},h:{4}", Index, mRect.x, mRect.y, mRect.width, mRect.height);
    }
}

/// <summary>
/// self is static, so every list instance reads and writes the same Lua table.
/// </summary>
public class DynamicListBase : MonoBehaviour
{
    public static LuaTable self;
    public bool isCanBeClick = true;
    public UnityEngine.Vector2 initPos;
    protected Vector3 lastDargPos = Vector3.zero;
    protected Vector3 currDargPos = Vector3.zero;
    protected int DataLength;
    public float clickRange = 0;
    public bool isOnDrag = false;
    protected RectTransform mRectTransformContainer;

    void Awake()
    {
        mRectTransformContainer = transform as RectTransform;
        initPos = mRectTransformContainer.anchoredPosition;
        isCanBeClick = true;
    }
}
public class DynamicInfinityList : DynamicListBase, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public Vector2 CellSize;
    public Vector2 SpacingSize;
    public int ColumnCount;
    public GameObject RenderGo;

    protected int mRendererCount;

    Vector2 mMaskSize;
    Rect mRectMask;

    protected ScrollRect mScrollRect;
    protected List<DynamicInfinityItem> mList_item;
    private Dictionary<int, DynamicRect> mDict_dRect;

    protected System.Collections.IList mDataProviders;

    protected bool mHadInited = false;
    protected Coroutine m_Coroutine = null;

    public LuaFunction luaSetDataFunction = null;

    /// <summary>
    /// updateTimer grows only while scroll events arrive inside updateInterval; updatePending marks
    /// a render left for LateUpdate.
    /// </summary>
    float updateTimer = 0f;
    float updateInterval = 0.01f;
    bool updatePending = false;
    /// <summary>
    /// The Lua table is stored on every call, but the pool is built only once. It covers the mask
    /// width plus one stack: an 800-wide mask with 200-wide cells and 20 spacing gives ceil(800 /
    /// 220) + 1 = 5 stacks, or 10 items with ColumnCount 2.
    /// </summary>
    public virtual void InitRendererList(LuaTable env, DynamicInfinityItem.OnSelect onSelect, DynamicInfinityItem.OnUpdataData onUpdataData)
    {
        self = env;
        if (mHadInited)
            return;

        mRectTransformContainer = transform as RectTransform;

        mMaskSize = transform.parent.GetComponent<RectTransform>().sizeDelta;
        mScrollRect = transform.parent.GetComponent<ScrollRect>();
        mScrollRect.onValueChanged.AddListener(SelfUpdate);
        mRendererCount = ColumnCount * (Mathf.CeilToInt(mMaskSize.x / GetBlockSizeX()) + 1);
        // Rectangles for the pool count are needed first because each new item takes
        // mDict_dRect[i] below; SetDataProvider replaces them for the data length.
        _UpdateDynamicRects(mRendererCount);

        mList_item = new List<DynamicInfinityItem>();
        for (int i = 0; i < mRendererCount; i++)
        {
            var child = GameObject.Instantiate(RenderGo);
            child.transform.SetParent(transform);
            child.transform.localRotation = Quaternion.identity;
            child.transform.localScale = Vector3.one;
            child.layer = gameObject.layer;

            var item = child.GetComponent<DynamicInfinityItem>();
            mList_item.Add(item);

            mList_item[i].DRect = mDict_dRect[i];
            mList_item[i].OnUpdataDataHandler = onUpdataData;
            mList_item[i].OnSelectHandler = onSelect;

            child.SetActive(false);
            _UpdateChildTransformPos(child, i);
        }

        _SetListRenderSize(mRendererCount);

        mHadInited = true;
    }

    /// <summary>
    /// 7 entries with ColumnCount 2 need ceil(3.5) = 4 stacks, so the width is 4 * 220 = 880.
    /// Horizontal scrolling is on only when this width exceeds the mask width.
    /// </summary>
    void _SetListRenderSize(int count)
    {
        mRectTransformContainer.sizeDelta = new Vector2(Mathf.CeilToInt(count * 1.0f / ColumnCount) * GetBlockSizeX(), mRectTransformContainer.sizeDelta.y);

        mRectMask = new Rect(-mMaskSize.x, 0, mMaskSize.x, mMaskSize.y);

        mScrollRect.horizontal = mRectTransformContainer.sizeDelta.x > mMaskSize.x;
    }

    /// <summary>
    /// With ColumnCount 2, index 5 lands in stack 2, slot 1, which matches the position of its
    /// DynamicRect.
    /// </summary>
    void _UpdateChildTransformPos(GameObject child, int index)
    {
        var stack = index / ColumnCount;
        var slot = index % ColumnCount;
        Vector2 pos;
        pos = new Vector2();
        pos.x = stack * GetBlockSizeX();
        pos.y = slot * GetBlockSizeY();

        (child.transform as RectTransform).anchoredPosition3D = Vector3.zero;
        (child.transform as RectTransform).anchoredPosition = pos;
    }

    protected float GetBlockSizeY()
    {
        return CellSize.y + SpacingSize.y;
    }

    protected float GetBlockSizeX()
    {
        return CellSize.x + SpacingSize.x;
    }

    /// <summary>
    /// The dictionary is rebuilt whole, so rectangles for indices at or beyond count are dropped.
    /// </summary>
    void _UpdateDynamicRects(int count)
    {
        mDict_dRect = new Dictionary<int, DynamicRect>();
        for (int i = 0; i < count; i++)
        {
            var stack = i / ColumnCount;
            var slot = i % ColumnCount;
            DynamicRect dr = new DynamicRect(stack * GetBlockSizeX(), slot * GetBlockSizeY(), CellSize.x, CellSize.y, i);
            mDict_dRect[i] = dr;
        }
    }

    /// <summary>
    /// Unbinds every pooled item but does not redraw; RefreshDataProvider also calls UpdateRender.
    /// </summary>
    public void SetDataProvider(int length)
    {
        DataLength = length;

        _UpdateDynamicRects(length);
        _SetListRenderSize(length);
        ClearAllListRenderDr();
    }

    public void ClearAllListRenderDr()
    {
        if (mList_item != null)
        {
            int count = mList_item.Count;
            for (int i = 0; i < count; i++)
            {
                var item = mList_item[i];
                item.DRect = null;
            }
        }
    }

    [ContextMenu("RefreshDataProvider")]
    public void RefreshDataProvider()
    {
        _UpdateDynamicRects(DataLength);
        _SetListRenderSize(DataLength);
        ClearAllListRenderDr();
        UpdateRender();
    }

    /// <summary>
    /// Slides to the target stack over delay seconds, unlike LocateRenderItemAtIndex, which jumps;
    /// here index may also equal DataLength.
    /// </summary>
    public void LocateRenderItemAtIndexInTime(int index, float delay)
    {
        if (index < 0 || index > DataLength)
        {
            throw new Exception("Locate Index Error " + index);
        }

        // The target stack is capped near the end so the view stays within the content: 20 stacks
        // with a pool of 6 stacks cap at 16, and a negative cap becomes 0.
        int stack = Math.Min(index / ColumnCount, Mathf.CeilToInt((float)DataLength / ColumnCount) - mRendererCount / ColumnCount + 2);
        stack = Math.Max(0, stack);

        var pos = mRectTransformContainer.anchoredPosition;

        var targetPos = new Vector2(-stack * GetBlockSizeX(), pos.y);

        // 上一次的滑动还在进行时先停掉，免得两段滑动争位置
        if (m_Coroutine != null)
            StopCoroutine(m_Coroutine);
        m_Coroutine = StartCoroutine(TweenMoveToPos(pos, targetPos, delay));
    }

    /// <summary>
    /// Steps once at the end of each frame: with delay 0.5, the content is halfway there after 0.25
    /// seconds. Once elapsed time reaches delay, which with a delay of 0 happens on the first step,
    /// it snaps to the target and clears m_Coroutine.
    /// </summary>
    IEnumerator TweenMoveToPos(Vector2 pos, Vector2 targetPos, float delay)
    {
        bool running = true;
        float passedTime = 0;
        while (running)
        {
            yield return new WaitForEndOfFrame();
            passedTime += Time.deltaTime;
            Vector2 vCur;
            if (passedTime >= delay)
            {
                vCur = targetPos;
                running = false;
                StopCoroutine(m_Coroutine);
                m_Coroutine = null;
            }
            else
            {
                vCur = Vector2.Lerp(pos, targetPos, passedTime / delay);
            }

            mRectTransformContainer.anchoredPosition = vCur;
        }
    }
    public void LocateRenderItemAtIndex(int index, bool isNeedBeSelect)
    {
        if (index < 0 || index > DataLength - 1)
        {
            throw new Exception("Locate Index Error " + index);
        }
        int stack = Math.Min(index / ColumnCount, Mathf.CeilToInt((float)DataLength / ColumnCount) - mRendererCount / ColumnCount + 2);
        stack = Math.Max(0, stack);

        var pos = mRectTransformContainer.anchoredPosition;

        var targetPos = new Vector2(-stack * GetBlockSizeX(), pos.y);
        mRectTransformContainer.anchoredPosition = targetPos;

        UpdateRender();
        var item = GetDynamicItem(mDict_dRect[index]);
        if (isNeedBeSelect && item.OnSelectHandler != null)
        {
            // Selection waits, checking at the end of each frame, until the item's mData is
            // non-null.
            StartCoroutine(DoItemSelectHandler(item));
        }
    }

    protected IEnumerator DoItemSelectHandler(DynamicInfinityItem item)
    {
        while (item.mData == null)
        {
            yield return new WaitForEndOfFrame();
        }
        if (item.OnSelectHandler != null)
        {
            item.OnSelectHandler(self, item);
        }
    }


    /// <summary>
    /// An anchored x of -300 places the mask at 300 to 1100. With 220 blocks and 200-wide cells,
    /// stacks 1 to 4 overlap it; stack 5 starts at 1100 and only touches the mask, so it stays out.
    /// </summary>
    public virtual void UpdateRender()
    {
        mRectMask.x = -mRectTransformContainer.anchoredPosition.x;
        Dictionary<int, DynamicRect> viewRects = new Dictionary<int, DynamicRect>();
        foreach (var dr in mDict_dRect.Values)
        {
            if (dr.Overlaps(mRectMask))
                viewRects.Add(dr.Index, dr);
        }

        int childCount = mList_item.Count;
        for (var i = 0; i < childCount; i++)
        {
            var item = mList_item[i];
            if (item.DRect != null && !viewRects.ContainsKey(item.DRect.Index))
            {
                item.DRect = null;
            }
        }

        foreach (var dr in viewRects.Values)
        {
            var boundItem = GetDynamicItem(dr);
            // Indices that are already bound keep their item and are not sent to Lua again.
            if (boundItem == null)
            {
                var item = GetNullDynamicItem();
                item.DRect = dr;
                _UpdateChildTransformPos(item.gameObject, dr.Index);
                luaSetDataFunction.Call(self, item, dr.Index);
            }
        }
    }

    public DynamicInfinityItem GetCurrItem(DynamicInfinityItem item)
    {
        return item;
    }

    public int GetCurrIndex(int index)
    {
        return index;
    }

    /// <summary>
    /// Throws when every item is bound, which happens if more rectangles overlap the window than
    /// the pool holds.
    /// </summary>
    DynamicInfinityItem GetNullDynamicItem()
    {
        int count = mList_item.Count;
        for (int i = 0; i < count; i++)
        {
            var item = mList_item[i];
            if (item.DRect == null)
            {
                return item;
            }
        }

        throw new Exception("Error");
    }

    DynamicInfinityItem GetDynamicItem(DynamicRect rect)
    {
        int count = mList_item.Count;
        for (int i = 0; i < count; i++)
        {
            var item = mList_item[i];
            if (item.DRect == null)
                continue;

            if (rect.Index == item.DRect.Index)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// With a 0.01 interval and 0.016-second frames, the first scroll event only raises the timer
    /// to 0.016; the next one renders at once and resets it.
    /// </summary>
    private void SelfUpdate(Vector2 vector)
    {
        if (!mHadInited)
            return;
        // A scroll event that comes before the interval has passed only adds time; its position
        // is drawn at the end of the frame.
        if (updateTimer < updateInterval)
        {
            updateTimer += Time.deltaTime;
            updatePending = true;
            return;
        }
        UpdateRender();
        updatePending = false;

        updateTimer = 0f;
    }

    /// <summary>
    /// Runs at most one deferred render per frame, however many scroll events were throttled.
    /// </summary>
    void LateUpdate()
    {
        if (updatePending)
        {
            updatePending = false;
            UpdateRender();
        }
    }

    void Start()
    {

    }

    /// <summary>
    /// Restores x from Awake, keeps y, and stops every coroutine here, including a running slide
    /// and pending selections.
    /// </summary>
    public void Reset()
    {
        UnityEngine.Vector2 pos = new UnityEngine.Vector2(initPos.x, mRectTransformContainer.anchoredPosition.y);
        mRectTransformContainer.anchoredPosition = pos;
        StopAllCoroutines();
    }

    /// <summary>
    /// This object takes the drag events itself, so each one is forwarded to the parent ScrollRect
    /// to keep scrolling. isCanBeClick stays false from the start of a drag until its end.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        mScrollRect.OnDrag(eventData);
        isCanBeClick = false;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        mScrollRect.OnBeginDrag(eventData);
        isCanBeClick = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        mScrollRect.OnEndDrag(eventData);
        isCanBeClick = true;
    }
}
