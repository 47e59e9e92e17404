using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of pages, side by side, that the player drags through. Pages are made on demand from the
/// page prefab; OnDrag reports each drag movement, so a button being pressed can tell a drag from a
/// tap.
/// </summary>
public class DragPage : MonoBehaviour
{
	public event Action<Vector3> OnDrag;

	[SerializeField] private GameObject m_pagePrefab;
	[SerializeField] private float m_pageWidth = 10f;

	private readonly List<GameObject> m_pages = new List<GameObject>();

	/// <summary>
	/// The page at index, making it and any pages before it as needed.
	/// </summary>
	public GameObject GetPage(int index)
	{
		while (m_pages.Count <= index)
		{
			GameObject page = Instantiate(m_pagePrefab);
			page.name = "Page" + m_pages.Count;
			page.transform.SetParent(transform, false);
			page.transform.localPosition = new Vector3(m_pages.Count * m_pageWidth, 0f, 0f);
			page.SetActive(true);
			m_pages.Add(page);
		}
		return m_pages[index];
	}

	/// <summary>
	/// Removes every page with its buttons.
	/// </summary>
	public void Reset()
	{
		foreach (GameObject page in m_pages)
		{
			Destroy(page);
		}
		m_pages.Clear();
	}
}
