/*
 * Tests the helper library: the Timer, the rich-text tag finder, and extension methods for arrays,
 * colours, UI text and images, transforms and RectTransforms. Each test calls the helpers directly
 * and checks the values they leave, including clamping, overflow and positions.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LibraryTests : SceneTest
{
	[Fact]
	public void TimerUpdatesAndFinishesOnce()
	{
		Timer timer = new Timer(0.1f);
		int finished = 0;
		timer.TimerFinished += delegate { finished++; };
		// 0.06 is short of 0.1; the second 0.06 reaches 0.12 and finishes the timer. Later updates
		// still report finished without raising TimerFinished again.
		Assert.False(timer.Update(0.06f));
		Assert.True(timer.Update(0.06f));
		Assert.True(timer.Update());
		Assert.Equal(1, finished);
		// Without overflow, elapsed time is clamped at the total, 0.1 rather than 0.12.
		Assert.Equal(0.1f, timer.ElapsedTime);

		timer.allowOverflow = true;
		timer.Reset();
		// With overflow allowed, the whole 0.25 is kept on a 0.1 timer.
		timer.Update(0.25f);
		Assert.Equal(0.25f, timer.ElapsedTime, 5);
		Assert.Equal(2, finished);

		Time.timeScale = 0;
		timer.Reset(1);
		// At timeScale 0 a scaled update adds nothing, while an unscaled one adds one step of
		// 0.02.
		timer.Update();
		Assert.Equal(0, timer.ElapsedTime);
		timer.useUnscaledTime = true;
		timer.Update();
		Assert.Equal(0.02f, timer.ElapsedTime, 5);
	}

	[Fact]
	public void TimerSettersClampAndFinish()
	{
		Timer timer = new Timer(1);
		int finished = 0;
		timer.TimerFinished += delegate { finished++; };
		// The setters clamp: a negative elapsed time becomes 0, and 0.25 remaining out of 1 leaves
		// Value at 0.75.
		timer.ElapsedTime = -1;
		Assert.Equal(0, timer.ElapsedTime);
		timer.RemainingTime = 0.25f;
		Assert.Equal(0.75f, timer.Value);
		timer.Value = 2;
		Assert.True(timer.IsFinished);
		Assert.Equal(1, finished);
		// Clearing IsFinished lets the timer finish again when its remaining time is set to 0.
		timer.IsFinished = false;
		timer.ElapsedTime = 5;
		timer.RemainingTime = 0;
		Assert.Equal(2, finished);
		timer.RemainingTime = 5;
		Assert.Equal(0, timer.ElapsedTime);
		timer.IsFinished = true;
		// Finish raises TimerFinished even when IsFinished was already set to true.
		timer.Finish();
		Assert.Equal(3, finished);
		// After finishing, Adjust(-0.5) moves elapsed time back by half, leaving 0.5 remaining;
		// Adjust(1) goes past the end and finishes again.
		timer.Adjust(-0.5f);
		Assert.Equal(0.5f, timer.RemainingTime);
		timer.Adjust(1);
		Assert.Equal(4, finished);
	}

	[Fact]
	public void TimerResetsAndRefreshesWithinItsRange()
	{
		Timer timer = new Timer(2, 1);
		Assert.Equal(1, timer.TotalTime);
		// The two-value Reset picks a total inside the range, and a later plain Reset keeps that
		// range.
		timer.Reset(0.5f, 1.5f);
		Assert.InRange(timer.TotalTime, 0.5f, 1.5f);
		timer.Reset();
		Assert.InRange(timer.TotalTime, 0.5f, 1.5f);
		timer.allowOverflow = true;
		timer.Update(2.5f);
		// Both refreshes keep 0.5 of the overflowing elapsed time instead of starting from zero;
		// Refresh with no arguments clears it.
		timer.Refresh(2);
		Assert.Equal(0.5f, timer.ElapsedTime);
		Assert.Equal(2, timer.TotalTime);
		timer.Update(2);
		timer.Refresh(3, 3);
		Assert.Equal(0.5f, timer.ElapsedTime);
		Assert.Equal(3, timer.TotalTime);
		timer.Refresh();
		Assert.Equal(0, timer.ElapsedTime);
	}

	[Fact]
	public void RichTextFindsTagsAndTheirPairs()
	{
		Assert.True(RichTextUtility.IsOpeningTag("<b>"));
		Assert.True(RichTextUtility.IsClosingTag("</b>"));
		Assert.False(RichTextUtility.IsTag("b>") || RichTextUtility.IsTag("") || RichTextUtility.IsClosingTag("<b>"));
		string text = "say <b>it <i>now</i></b>";
		Assert.Equal("<b>", RichTextUtility.GetTag(text));
		// Index 16 is where "</i>" starts, so the search begins on that tag.
		Assert.Equal("</i>", RichTextUtility.GetTag(text, 16));
		// The six characters from index 0 are "say <b", which contain no whole tag.
		Assert.Equal("", RichTextUtility.GetTag(text, 0, 6));
		Assert.Equal(new string[] { "<b>", "<i>", "</i>", "</b>" }, RichTextUtility.GetAllTags(text));
		RichTextTagPair[] pairs = RichTextUtility.FindAllRichTextTagPairs(text);
		// Pairs follow the order of their opening tags, so the outer <b> comes first.
		Assert.Equal("</b>", pairs[0].closingTag);
		Assert.Equal("</i>", pairs[1].closingTag);
		Assert.False(RichTextUtility.FindAllRichTextTagPairs("<b>open")[0].HasClosingTag);
	}

	[Fact]
	public void ExtensionsFillColourAndFindThings()
	{
		int[] numbers = new int[3];
		numbers.Populate(7);
		Assert.Equal(new int[] { 7, 7, 7 }, numbers);
		// 0.5 of 255 rounds to 128, which is 80 in hex.
		Assert.Equal("FF0080", new Color(1, 0, 0.5f).ToHex());
		Color color = "00FF80".ToColor();
		Assert.Equal(new Color32(0, 255, 128, 255), (Color32)color);

		Text text = Level.Text("Text", null, 100);
		text.AddColoredText("red", Color.red);
		Assert.Equal("<color=#FF0000>red</color>", text.text);
		text.SetAlpha(0.5f);
		Assert.Equal(0.5f, text.GetAlpha());
		Image image = Level.Make("Image", text.transform, Vector3.zero).AddComponent<Image>();
		image.SetAlpha(0.25f);
		Assert.Equal(0.25f, image.GetAlpha());
		// Search looks through the child transforms by name and returns null when none matches.
		Assert.Same(image.transform, text.transform.Search("Image"));
		Assert.Null(text.transform.Search("Nothing"));

		text.transform.SetX(1);
		text.transform.SetY(2);
		text.transform.SetZ(3);
		Assert.Equal(new Vector3(1, 2, 3), text.transform.position);
	}

	[Fact]
	public void ExtensionsSizeAndPlaceRectTransforms()
	{
		RectTransform rect = Level.Text("Text", null, 0).rectTransform;
		rect.SetSize(new Vector2(100, 50));
		Assert.Equal(new Vector2(100, 50), rect.GetSize());
		rect.SetWidth(80);
		rect.SetHeight(40);
		Assert.Equal(80, rect.GetWidth());
		Assert.Equal(40, rect.GetHeight());
		// The pivot and anchors go to the top-left corner, (0, 1), which the position setters
		// below measure from.
		rect.SetPivotAndAnchors(new Vector2(0, 1));
		Assert.Equal(new Vector2(0, 1), rect.anchorMax);
		rect.localScale = new Vector3(2, 2, 2);
		rect.SetDefaultScale();
		Assert.Equal(new Vector3(1, 1, 1), rect.localScale);

		rect.SetPositionOfPivot(new Vector2(5, 5));
		Assert.Equal(new Vector3(5, 5, 0), rect.localPosition);
		// With the pivot at the top left, putting the bottom left at the origin raises the pivot
		// by the height, 40; the right-hand setters move it left by the width, 80.
		rect.SetBottomLeftPosition(Vector2.zero);
		Assert.Equal(new Vector3(0, 40, 0), rect.localPosition);
		rect.SetTopLeftPosition(Vector2.zero);
		Assert.Equal(Vector3.zero, rect.localPosition);
		rect.SetBottomRightPosition(Vector2.zero);
		Assert.Equal(new Vector3(-80, 40, 0), rect.localPosition);
		rect.SetTopRightPosition(Vector2.zero);
		Assert.Equal(new Vector3(-80, 0, 0), rect.localPosition);
	}
}
