/*
 * Vertical grid list that shows any number of data rows with a fixed pool of recycled item
 * renderers, filled with data through a Lua function. InitRendererList must run first: it sizes
 * the pool from the viewport height, creates the items and hooks the ScrollRect's value-changed
 * event to UpdateRender. SetDataProvider or RefreshDataProvider then build one DynamicRect per
 * data index in mDict_dRect, and each render pass binds pooled items to the rects that overlap the
 * viewport, calling luaSetDataFunction for each newly bound one. The locate methods move the
 * content to a row, either at once or through a coroutine tracked in m_Coroutine.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using XLua;

public class DynamicInfinityListCross : DynamicListBase, IDragHandler, IBeginDragHandler, IEndDragHandler {
	public Vector2 CellSize;
	public Vector2 SpacingSize;
	public int ColumnCount;
	public GameObject RenderGo;
	/// <summary>
	/// Size of the renderer pool: ColumnCount times the rows the mask can show, plus one spare row.
	/// </summary>
	protected int mRendererCount;
	private Vector2 mMaskSize;
	private Rect mRectMask;
	protected ScrollRect mScrollRect;
	
	protected List<DynamicInfinityItem> mList_items;
    /// <summary>
    /// Layout rectangle for each data index, rebuilt whenever the data length changes.
    /// </summary>
    private Dictionary<int, DynamicRect> mDict_dRect;
    protected IList mDataProviders;
    protected bool mHasInited = false;

    protected Coroutine m_Coroutine;

    public LuaFunction luaSetDataFunction;

    public virtual void InitRendererList(LuaTable env, 
	DynamicInfinityItem.OnSelect onSelect, 
	DynamicInfinityItem.OnUpdataData onUpdataData)
	{
        // The Lua environment is stored even on repeated calls, before the early return, so a
        // later caller's table replaces the earlier one.
        DynamicListBase.self = env;
        if (mHasInited) return;
		// Init content container
		mRectTransformContainer = base.transform as RectTransform;

		// Init mask
		mMaskSize = base.transform.parent.GetComponent<RectTransform>().sizeDelta;

		// hook event
		mScrollRect = base.transform.parent.GetComponent<ScrollRect>();
		mScrollRect.onValueChanged.AddListener(SelfUpdate);

		// Render count
		mRendererCount = ColumnCount * (Mathf.CeilToInt(mMaskSize.y / GetBlockSizeY()) + 1);

		// Init positions for all render items
		_UpdateDynamicRects(mRendererCount);

		// Init item renders
		mList_items = new List<DynamicInfinityItem>();
		for(int i = 0; i < mRendererCount; i++)
		{
			GameObject go = GameObject.Instantiate(RenderGo);
			go.transform.SetParent(base.transform);
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			go.layer = this.gameObject.layer;
			DynamicInfinityItem item = go.GetComponent<DynamicInfinityItem>();
			if (item == null)
			{
				throw new Exception("Render must extend DynamicInfinityItem");
			}
			mList_items.Add(item);
            // At init every pooled item borrows the rect of its own index; SetDataProvider later
            // detaches them all.
            mList_items[i].DRect = mDict_dRect[i];
            mList_items[i].OnSelectHandler = onSelect;
            mList_items[i].OnUpdataDataHandler = onUpdataData;
            go.SetActive(false);
			_UpdateChildTransformPos(go, i);
		}
		_SetListRenderSize(mRendererCount);

        // finish
        mHasInited = true;
    }

	private void _SetListRenderSize(int count)
	{
		// Height is the number of rows times the row pitch; 10 items in 3 columns give 4 rows, so
		// 440 with a 110 pitch.
		mRectTransformContainer.sizeDelta = 
			new Vector2(mRectTransformContainer.sizeDelta.x, Mathf.CeilToInt((float)count / ColumnCount) * GetBlockSizeY());
		// Content grows downward in negative y, so the mask rect starts at -maskHeight;
		// UpdateRender shifts its y as the content scrolls.
		mRectMask = new Rect(0, -mMaskSize.y, mMaskSize.x, mMaskSize.y);

		// Vertical scrolling is turned off while all rows fit inside the mask.
		mScrollRect.vertical = mRectTransformContainer.sizeDelta.y <= mMaskSize.y ? 
			false : true;
	}

	private void _UpdateChildTransformPos(GameObject child, int index)
	{
		// Index 4 in 3 columns is row 1, column 1: x = 110 and y = -100 - 110 = -210 with 100-high
		// cells and 10 spacing, matching the rect built for that index.
		int row = index / ColumnCount;
		int col = index % ColumnCount;
        Vector2 pos = new Vector2();
        pos.x = col * GetBlockSizeX();
        pos.y = -CellSize.y - row * GetBlockSizeY();
		(child.transform as RectTransform).anchoredPosition3D = Vector3.zero;
		(child.transform as RectTransform).anchoredPosition = pos;
	}

	public float GetBlockSizeY()
	{
		return CellSize.y + SpacingSize.y;
	}
	public float GetBlockSizeX()
	{
        return CellSize.x + SpacingSize.x;
    }
	public void SetDataProvider(int length)
	{
        // Unlike RefreshDataProvider, no render pass runs here, so items stay detached until the
        // next scroll or refresh.
        DataLength = length;
        _UpdateDynamicRects(length);
        _SetListRenderSize(length);
        ClearAllListRenderDr();
    }

	// Init positions for all render item entities
	private void _UpdateDynamicRects(int count)
	{
		mDict_dRect = new Dictionary<int, DynamicRect>();
		for(int i = 0; i < count; i++)
		{
			int row = i / ColumnCount;
			int col = i % ColumnCount;
            DynamicRect itemDynamicRect = new DynamicRect(col * GetBlockSizeX(), 
                                             -row * GetBlockSizeY() - CellSize.y, CellSize.x, CellSize.y, i);
            mDict_dRect[i] = itemDynamicRect;
        }
	}
    
    private void ClearAllListRenderDr()
    {
        if (mList_items != null)
        {
            for (int i = 0, length = mList_items.Count; i < length; ++i)
            {
                var item = mList_items[i];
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

    //指定时间内移动到理想的位置
    public void LocateRenderItemAtIndexInTime(int index ,float delay)
    {
        if (index < 0 || index > DataLength)
        {
            throw new Exception("Locate Index Error " + index);
        }
        // The target row is pulled back so the list does not scroll past where the pool can still
        // fill the view, then floored at 0 for short lists.
        int row = Math.Min(index / ColumnCount, Mathf.CeilToInt((float)DataLength / ColumnCount) - mRendererCount / ColumnCount + 2);
        row = Math.Max(0, row);
        Vector2 pos = mRectTransformContainer.anchoredPosition;
        Vector2 targetPos = new Vector2(pos.x, row * GetBlockSizeY());
        // 上一次的移动还在进行时先停掉，免得它结束时停掉这一次
        if (m_Coroutine != null)
            StopCoroutine(m_Coroutine);
        m_Coroutine = StartCoroutine(TweenMoveToPos(pos, targetPos , delay));
    }

    private IEnumerator TweenMoveToPos(Vector2 pos, Vector2 targetPos, float delay)
    {
        bool running = true;
        float passedTime = 0;
        while (running)
        {
            // Each step waits for the end of the frame and adds Time.deltaTime, so the move lasts
            // about delay seconds; a delay of zero or less jumps to the target on the first step.
            yield return new WaitForEndOfFrame();
            passedTime += Time.deltaTime;
            Vector2 vCur;
            if (passedTime >=  delay)
            {
                vCur = targetPos;
                running = false;
                // At the end the coroutine stops itself and clears m_Coroutine, so a later locate
                // call finds nothing to stop.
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

    public void LocateRenderItemAtIndex(int index , bool isNeedBeSelect)
    {
        if (index < 0 || index > DataLength - 1)
        {
            throw new Exception("Locate Index Error " + index);
        }
        int row = Math.Min(index / ColumnCount, Mathf.CeilToInt((float)DataLength / ColumnCount) - mRendererCount / ColumnCount + 2);
        row = Math.Max(0, row);
        Vector2 pos = mRectTransformContainer.anchoredPosition;
        Vector2 targetPos = new Vector2(pos.x, row * GetBlockSizeY());
        // The jump is immediate, and UpdateRender runs straight after so the item for index is
        // bound before it is looked up.
        mRectTransformContainer.anchoredPosition = targetPos;
        UpdateRender();
        DynamicInfinityItem item = GetDynamicItem(mDict_dRect[index]);
        if (isNeedBeSelect &&  item.OnSelectHandler != null)
        {
            
            StartCoroutine(DoItemSelectHandler(item));
        }
    }

    protected IEnumerator DoItemSelectHandler(DynamicInfinityItem item)
    {
        // The select handler waits one frame at a time until the item's mData is set.
        while (item.mData == null)
        {
            yield return new WaitForEndOfFrame();
        }
        if (item.OnSelectHandler != null)
        {
            item.OnSelectHandler(DynamicListBase.self, item);
        }
    }

    public void UpdateRender()
    {
        // The mask follows the content offset; with the content scrolled up 220 and a 500-high
        // mask it covers y from -720 to -220.
        mRectMask.y = -mMaskSize.y - mRectTransformContainer.anchoredPosition.y;

        Dictionary<int, DynamicRect> viewRects = new Dictionary<int, DynamicRect>();
        foreach (var rect in mDict_dRect.Values)
        {
            if (rect.Overlaps(mRectMask))
            {
                viewRects.Add(rect.Index, rect);
            }
        }
        // Items whose rect has left the view are released before any are assigned, so
        // GetNullDynamicItem can reuse them in the pass below.
        for (int i = 0, length = mList_items.Count; i < length; ++i)
        {
            DynamicInfinityItem item = mList_items[i];
            if (item.DRect != null &&
           !viewRects.ContainsKey(item.DRect.Index))
            {
                item.DRect = null;
            }
        }

        foreach (var rect in viewRects.Values)
        {
            if (GetDynamicItem(rect) == null)
            {
                DynamicInfinityItem freeItem = GetNullDynamicItem();
                freeItem.DRect = rect;
                _UpdateChildTransformPos(freeItem.gameObject, rect.Index);
                // Only newly bound rects trigger the Lua fill, so items that stay in view are not
                // refreshed while scrolling; luaSetDataFunction must be set before the first
                // render.
                luaSetDataFunction.Call(self, freeItem, rect.Index);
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

    private DynamicInfinityItem GetNullDynamicItem()
    {
        for (int i = 0; i < mList_items.Count; ++i)
        {
            var item = mList_items[i];
            if (item.DRect == null)
            {
                return item;
            }
        }
        // The pool was sized so this should not run out; it throws when every item is bound and
        // another rect needs one.
        throw new Exception("Error");
    }

    /// <summary>
    /// Matches by Index rather than by reference, returning null when no item holds that index.
    /// </summary>
    private DynamicInfinityItem GetDynamicItem(DynamicRect rect)
    {
        for (int i = 0; i < mList_items.Count; ++i)
        {
            var item = mList_items[i];
            if (item.DRect == null) continue;

           
            if (rect.Index == item.DRect.Index)
                return item;
        }
        return null;
    }

    private void SelfUpdate(Vector2 vector)
	{
        // Scroll events before InitRendererList finishes are ignored, since the pool and rects do
        // not exist yet.
        if (mHasInited)
        {
            UpdateRender();
        }
	}

    void Start()
    {
    }

    public void Reset() {
        // Keeps the horizontal offset, restores the vertical one from initPos and stops every
        // running move or pending select.
        Vector2 pos = new Vector2(mRectTransformContainer.anchoredPosition.x,initPos.y);
        mRectTransformContainer.anchoredPosition = pos;
        StopAllCoroutines();
    }

    public void OnDrag(PointerEventData eventData){
		mScrollRect.OnDrag (eventData);
	}
	public void OnBeginDrag (PointerEventData eventData){
		mScrollRect.OnBeginDrag (eventData);
		// Clicks are blocked from drag start until drag end; the drag itself is forwarded so the
		// ScrollRect still scrolls.
		isCanBeClick = false;
	}
	public void OnEndDrag(PointerEventData eventData){
		mScrollRect.OnEndDrag (eventData);
		isCanBeClick = true;
	}
}
