/*
 * Shared static helpers, mostly extension methods: comparing lists and strings, a recursive search
 * for components under a transform, show, hide and alpha setters for sprites and NGUI widgets, and
 * a bit test on ints; none keeps state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class MyExtention
{
	public static bool ListEqual(List<int> a, List<int> b)
	{
		// Two nulls count as equal; a null against a list does not.
		if (a == null || b == null) return a == b;
		return a.SequenceEqual(b);
	}

	public static bool MultipleConsistent(string value, string[] candidates)
	{
		return candidates.Contains(value);
	}

	/// <summary>The components T under this transform, in hierarchy order, not counting itself.</summary>
	public static List<T> GetAllChildren<T>(this Transform self, bool includeInactive)
	{
		var list = new List<T>();
		foreach (Transform child in self)
		{
			// With includeInactive false, a child whose own flag is off is skipped along with its
			// whole subtree.
			if (!includeInactive && !child.gameObject.activeSelf) continue;
			list.AddRange(child.GetComponents<T>());
			list.AddRange(child.GetAllChildren<T>(includeInactive));
		}
		return list;
	}

	public static void SetActive(this Component self, bool value)
	{
		self.gameObject.SetActive(value);
	}

	/// <summary>Shows or hides the sprite without touching its object.</summary>
	public static void SetActive(this SpriteRenderer self, bool value)
	{
		self.enabled = value;
	}

	public static void SetColor(this SpriteRenderer self, float alpha)
	{
		var color = self.color;
		// Only alpha changes; red, green and blue are kept.
		color.a = alpha;
		self.color = color;
	}

	public static void SetColor(this UILabel self, float alpha)
	{
		var color = self.color;
		color.a = alpha;
		self.color = color;
	}

	public static void SetColor(this UI2DSprite self, Color color)
	{
		self.color = color;
	}

	/// <summary>With iscolor the widget stays shown and is greyed while off; otherwise it is hidden.</summary>
	public static void SetActive(this UIBasicSprite self, bool iscolor, bool value)
	{
		if (!iscolor)
		{
			self.gameObject.SetActive(value);
			return;
		}
		var color = value ? Color.white : Color.gray;
		// The old alpha is carried over, so a faded widget stays faded when greyed.
		color.a = self.color.a;
		self.color = color;
	}

	public static Collider2D GetCollider2D(this Component self)
	{
		return self.GetComponent<Collider2D>();
	}

	public static bool HasFlag(this int self, int bit)
	{
		// True only when all mask bits are set: 6.HasFlag(2) is true, but 6.HasFlag(3) is false
		// because 6 & 3 is 2.
		return (self & bit) == bit;
	}
}
