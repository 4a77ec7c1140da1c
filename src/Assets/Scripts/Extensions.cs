/*
 * Static extension helpers for filling arrays, converting colours to and from hex, adding
 * rich-text colour tags, searching and moving transforms, setting UI alpha, and positioning or
 * resizing a RectTransform relative to its pivot.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public static class Extensions
{
	// ARRAYS //////////////////////////////////////////////////////////////////
	public static void Populate<T>(this T[] array, T value)
	{
		for(int i = 0; i < array.Length; i++)
		{
			array[i] = value; 
		}
	}

	// COLORS //////////////////////////////////////////////////////////////////
	public static string ToHex(this Color color)
	{
		// Converting to Color32 turns each 0–1 channel into a byte, so red (1,0,0) becomes
		// "FF0000". Alpha is left out.
		Color32 color32 = color;
		string output = color32.r.ToString("X2") + color32.g.ToString("X2") + color32.b.ToString("X2");
		return output;
	}

	public static Color ToColor(this string hex)
	{
		// Expects at least six hex digits with no leading '#'. Shorter input makes Substring
		// throw, and non-hex digits make byte.Parse throw. The result is always fully opaque.
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);

		return new Color32(r, g, b, byte.MaxValue);
	}

	// RICH TEXT ///////////////////////////////////////////////////////////////
	public static void AddColoredText(this Text text, string coloredText, Color color)
	{
		// Produces rich-text markup such as <color=#FF0000>text</color>, so it only shows as
		// colour when rich text is on.
		text.text += "<color=#" + color.ToHex() + ">" + coloredText + "</color>";
	}

	// TRANSFORM ///////////////////////////////////////////////////////////////
	public static void SetX(this Transform transform, float x)
	{
		// Works on world position; the local position is not touched directly.
		transform.position = new Vector3(x, transform.position.y, transform.position.z);
	} 

	public static void SetY(this Transform transform, float y)
	{
		transform.position = new Vector3(transform.position.x, y, transform.position.z);
	}

	public static void SetZ(this Transform transform, float z)
	{
		transform.position = new Vector3(transform.position.x, transform.position.y, z);
	}

	public static Transform Search(this Transform target, string name)
	{
		// Depth-first and pre-order: the target itself is checked first, then each child's whole
		// subtree in order, and the first match is returned. It returns null if nothing in the
		// hierarchy matches.
		if(target.name == name) return target;

		for(int i = 0; i < target.childCount; ++i)
		{
			Transform result = Search(target.GetChild(i), name);
			if(result != null) return result;
		}

		return null;
	}

	// GRAPHICS ////////////////////////////////////////////////////////////////
	public static float GetAlpha(this Text text)
	{
		return text.color.a;
	}

	public static void SetAlpha(this Text text, float alpha)
	{
		Color color = text.color;
		color.a = alpha;
		text.color = color;
	}

	public static float GetAlpha(this Image image)
	{
		return image.color.a;
	}

	public static void SetAlpha(this Image image, float alpha)
	{
		Color color = image.color;
		color.a = alpha;
		image.color = color;
	}

	/// <summary>
	/// Resets the transform's scale to one
	/// </summary>
	/// <param name="trans"></param>
	public static void SetDefaultScale(this RectTransform trans) 
	{
		trans.localScale = new Vector3(1, 1, 1);
	}

	/// <summary>
	/// Sets the pivot point of a RectTransform in a Vector2.
	/// </summary>
	/// <param name="trans"></param>
	/// <param name="aVec"></param>
	public static void SetPivotAndAnchors(this RectTransform trans, Vector2 aVec) 
	{
		// Putting the pivot and both anchors on the same point makes the rect anchor to a single
		// spot instead of stretching.
		trans.pivot = aVec;
		trans.anchorMin = aVec;
		trans.anchorMax = aVec;
	}

	/// <summary>
	/// Will return the RectTransforms size
	/// </summary>
	/// <param name="trans"></param>
	/// <returns></returns>
	public static Vector2 GetSize(this RectTransform trans) 
	{
		return trans.rect.size;
	}

	/// <summary>
	/// Will return the RectTransforms width
	/// </summary>
	/// <param name="trans"></param>
	/// <returns></returns>
	public static float GetWidth(this RectTransform trans) 
	{
		return trans.rect.width;
	}

	/// <summary>
	/// Will return the RectTransforms height
	/// </summary>
	/// <param name="trans"></param>
	/// <returns></returns>
	public static float GetHeight(this RectTransform trans) 
	{
		return trans.rect.height;
	}

	public static void SetPositionOfPivot(this RectTransform trans, Vector2 newPos) 
	{
		trans.localPosition = new Vector3(newPos.x, newPos.y, trans.localPosition.z);
	}

	public static void SetBottomLeftPosition(this RectTransform trans, Vector2 newPos) 
	{
		// localPosition is where the pivot sits, so the pivot's share of the size is added. With
		// width 100 and pivot x 0.5, a left edge at 0 puts the pivot at x 50.
		trans.localPosition = new Vector3(newPos.x + (trans.pivot.x * trans.rect.width), newPos.y + (trans.pivot.y * trans.rect.height), trans.localPosition.z);
	}

	public static void SetTopLeftPosition(this RectTransform trans, Vector2 newPos) 
	{
		// The top edge lies (1 − pivot.y) × height above the pivot, so that much is subtracted to
		// place the pivot.
		trans.localPosition = new Vector3(newPos.x + (trans.pivot.x * trans.rect.width), newPos.y - ((1f - trans.pivot.y) * trans.rect.height), trans.localPosition.z);
	}

	public static void SetBottomRightPosition(this RectTransform trans, Vector2 newPos) 
	{
		trans.localPosition = new Vector3(newPos.x - ((1f - trans.pivot.x) * trans.rect.width), newPos.y + (trans.pivot.y * trans.rect.height), trans.localPosition.z);
	}

	public static void SetTopRightPosition(this RectTransform trans, Vector2 newPos) 
	{
		trans.localPosition = new Vector3(newPos.x - ((1f - trans.pivot.x) * trans.rect.width), newPos.y - ((1f - trans.pivot.y) * trans.rect.height), trans.localPosition.z);
	}

	public static void SetSize(this RectTransform trans, Vector2 newSize) 
	{
		Vector2 oldSize = trans.rect.size;
		Vector2 deltaSize = newSize - oldSize;
		// Splits the change in size by the pivot so that the pivot stays in place. Widening from
		// 100 to 140 with pivot x 0.5 moves offsetMin.x by −20 and offsetMax.x by +20.
		trans.offsetMin = trans.offsetMin - new Vector2(deltaSize.x * trans.pivot.x, deltaSize.y * trans.pivot.y);
		trans.offsetMax = trans.offsetMax + new Vector2(deltaSize.x * (1f - trans.pivot.x), deltaSize.y * (1f - trans.pivot.y));
	}

	public static void SetWidth(this RectTransform trans, float newSize) 
	{
		SetSize(trans, new Vector2(newSize, trans.rect.size.y));
	}

	public static void SetHeight(this RectTransform trans, float newSize) 
	{
		SetSize(trans, new Vector2(trans.rect.size.x, newSize));
	}
}
