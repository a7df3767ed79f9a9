/*
 * Pools inactive GameObjects by id under subHolder and hands each one back activated and removed
 * from the pool. BeginBatch/EndBatch bracket many list changes so extent updates are summed and
 * clipping waits until the batch ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulkScrollList : UIScrollList
{
	private bool m_inBatch;
	private float m_batchContentDelta;

	public GameObject subHolder;
	public Dictionary<int,GameObject> itemsDic = new Dictionary<int, GameObject>();

	public void AddItemDic( GameObject g, int id ){
		g.transform.parent = this.subHolder.transform;
		// A duplicate id makes Dictionary.Add throw, after the object has already been reparented.
		itemsDic.Add (id, g);
		g.SetActive (false);
	}
	public GameObject TryRetreiveGameobject( int id ){
		if (itemsDic.ContainsKey (id)) {
			GameObject ret = itemsDic[id];
			ret.SetActive (true);
			itemsDic.Remove(id);
			return ret;
		}

		return null;
	}

	public void BeginBatch()
	{
		m_batchContentDelta = 0.0f;
		m_inBatch = true;
	}

	public void EndBatch()
	{
		// Cleared first, or the overrides below would just re-accumulate the total and skip
		// clipping again.
		m_inBatch = false;
		UpdateContentExtents(m_batchContentDelta);
		ClipItems();
		m_batchContentDelta = 0.0f;
	}

	protected override void UpdateContentExtents(float contentDelta)
	{
		if (m_inBatch)
		{
			m_batchContentDelta += contentDelta;
		}
		else
		{
			base.UpdateContentExtents(contentDelta);
		}
	}

	protected override void ClipItems()
	{
		if (!m_inBatch)
		{
			base.ClipItems();
		}
	}
}
