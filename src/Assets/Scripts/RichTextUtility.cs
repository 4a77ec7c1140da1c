/*
 * Helpers for angle-bracket rich-text tags: find a single tag, list all tags in order, and pair
 * each closing tag with the latest unclosed opening tag. RichTextTagPair records one pair, and an
 * empty closingTag marks it as unclosed.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

public static class RichTextUtility
{
	public static bool IsTag(string text)
	{
		// A tag is any non-empty text that starts with '<' and ends with '>'; "<>" counts as an
		// opening tag.
		return !string.IsNullOrEmpty(text) && text[0] == '<' && text[text.Length-1] == '>';
	}

	public static bool IsOpeningTag(string text)
	{
		return IsTag(text) && text[1] != '/';
	}

	public static bool IsClosingTag(string text)
	{
		return IsTag(text) && text[1] == '/';
	}

	public static string GetTag(string text)
	{
		return GetTag(text, 0);
	}

	public static string GetTag(string text, int startIndex)
	{
		return GetTag(text, startIndex, text.Length-startIndex);
	}

	public static string GetTag(string text, int startIndex, int length)
	{
		int endIndex = startIndex + length;
		// Returns the first '<' together with the nearest following '>' inside the range, so
		// "a<b>c" gives "<b>"; if there is no match the result is an empty string.
		for(int i = startIndex; i < endIndex; i++)
		{
			if(text[i] == '<')
			{
				for(int j = i+1; j < endIndex; j++)
				{
					if(text[j] == '>') return text.Substring(i, j-i+1);
				}
			}
		}

		return string.Empty;
	}

	public static string[] GetAllTags(string text)
	{
		// The lazy match stops at the first '>', so "<b>x</b>" yields "<b>" and "</b>".
		MatchCollection matches = Regex.Matches(text, @"<(.*?)>");
		string[] tags = new string[matches.Count];
		for(int i = 0; i < tags.Length; i++)
		{
			tags[i] = matches[i].Value;
		}

		return tags;
	}

	public static RichTextTagPair[] FindAllRichTextTagPairs(string text)
	{
		List<RichTextTagPair> tagPairs = new List<RichTextTagPair>();
		string[] tags = GetAllTags(text);
		string tag = string.Empty;

		for(int i = 0; i < tags.Length; i++)
		{
			tag = tags[i];
			if(IsOpeningTag(tag))
			{
				tagPairs.Add(new RichTextTagPair(tag));
			}
			else
			{
				// Closing tags match by position, not by name: in "<b><i>x</i></b>", "</i>" closes
				// i and "</b>" closes b. A closing tag with no unclosed pair is dropped.
				for(int j = tagPairs.Count-1; j >= 0; j--)
				{
					if(!tagPairs[j].HasClosingTag)
					{
						tagPairs[j].closingTag = tag;
						break;
					}
				}
			}
		}

		return tagPairs.ToArray();
	}
}

public class RichTextTagPair
{
	public string openingTag;
	public string closingTag;

	public RichTextTagPair(string openingTag)
	{
		Initialize(openingTag);
	}

	public RichTextTagPair(string openingTag, string closingTag)
	{
		Initialize(openingTag, closingTag);
	}

	public bool HasOpeningTag { get { return !string.IsNullOrEmpty(openingTag); } }
	public bool HasClosingTag { get { return !string.IsNullOrEmpty(closingTag); } }

	void Initialize(string openingTag)
	{
		Initialize(openingTag, string.Empty);
	}

	void Initialize(string openingTag, string closingTag)
	{
		this.openingTag = openingTag;
		this.closingTag = closingTag;
	}

	public override string ToString()
	{
		return string.Format("[RichTextTagPair: openingTag={0}, closingTag={1}]", openingTag, closingTag);
	}
}
