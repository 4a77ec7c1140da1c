/*
 * Types a speaker's line into a UI Text one character at a time, wrapping words by measuring the
 * text, playing blip sounds and pausing longer around punctuation. Show resets the typing state,
 * splits the dialogue into words and enters TypeDialogue. Update then appends characters whenever
 * the delay timer runs out, and advance input skips straight to the full text. After the last word
 * the box enters ShowDialogue and pulses the advance arrow; one more advance raises Finished so a
 * listener can show the next line or hide the box. Other scripts reach the box through Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(AudioSource))]
public class DialogueBox : MonoBehaviour
{
	/// <summary>
	/// Normal cycle: Show enters TypeDialogue, the typing loop moves to ShowDialogue, and Hide
	/// returns to Hide.
	/// </summary>
	public enum State
	{
		Hide,
		TypeDialogue,
		ShowDialogue
	}

	private const float maxArrowAlpha = 0.75f;
	private const float totalArrowAlphaTime = 1.0f;

	private State state = State.Hide;
	/// <summary>
	/// Set in Awake, so the last box to wake wins, and other scripts can use Instance from their
	/// Start onward.
	/// </summary>
	private static DialogueBox instance = null;
	private Animator animator = null;
	private AudioSource audioSource = null;

	private GUIStyle dialogueStyle = null;
	private string displayedDialogue = null;
	private string currentLine = null;
	private string[] words = null;
	private string currentWord = "";
	private int wordIndex = 0;
	private char currentChar = ' ';
	private int charIndex = 0;

	private List<RichTextTagPair> activeTagPairs = new List<RichTextTagPair>();
	private RichTextTagPair[] tagPairs = null;
	private int tagPairIndex = 0;

	public float typeSpeedMultiplier = 1;
	private Timer typeDelayTimer = new Timer();
	public float normalTypeDelayTime = 0.035f;
	public float longTypeDelayTime = 0.2f;
	public Text actorText = null;
	public Text dialogueText = null;
	public Image advanceImage = null;
	private float curArrowAlphaTime = 0;

	public Timer blipTimer = null;
	public AudioClip maleBlipClip = null;
	public AudioClip femaleBlipClip = null;
	private AudioClip blipClip = null;
	public AudioClip endOfDialogueClip = null;

	public KeyCode[] advanceKeys = new KeyCode[] { KeyCode.Mouse0, KeyCode.E, KeyCode.D, KeyCode.RightArrow };

	public string hideAnimationState = "Hide";
	public string showAnimationState = "Show";

	private bool isSkippingTyping = false;

	/// <summary>
	/// The empty delegate lets Finished be raised without a null check even when nothing has
	/// subscribed.
	/// </summary>
	public event Action Finished = delegate { };

	public static DialogueBox Instance { get { return instance; } }
	public bool IsDisplayingDialogue { get { return state == State.TypeDialogue || state == State.ShowDialogue; } }
	public bool IsFinishedTyping { get { return state == State.ShowDialogue; } }
	public int DialogueIndex { get { return 0; } }

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		animator = GetComponent<Animator>();
		audioSource = GetComponent<AudioSource>();

		// Copies the Text's font and size so that CalcSize in WordFitsOnLine measures text the way
		// the Text will draw it.
		dialogueStyle = new GUIStyle();
		dialogueStyle.richText = true;
		dialogueStyle.font = dialogueText.font;
		dialogueStyle.fontSize = dialogueText.fontSize;

		Hide();
	}

	private void Reset()
	{
		displayedDialogue = string.Empty;
		currentLine = string.Empty;
		words = null;
		currentWord = string.Empty;
		wordIndex = 0;
		currentChar = ' ';
		charIndex = 0;

		actorText.text = string.Empty;
		dialogueText.text = string.Empty;
		if(advanceImage != null) advanceImage.SetAlpha(0);
		curArrowAlphaTime = 0;

		typeDelayTimer.Reset();
		blipTimer.Reset();

		isSkippingTyping = false;
	}

	public void SetState(State state)
	{
		this.state = state;
		switch(state)
		{
			case State.Hide:
				animator.SetBool("IsShowing", false);
				break;
			case State.TypeDialogue:
				animator.SetBool("IsShowing", true);
				break;
			case State.ShowDialogue:
				animator.SetBool("IsShowing", true);
				break;
		}
	}
	
	private void Update()
	{
		switch(state)
		{
			case State.Hide:
				break;
			case State.TypeDialogue:
				ProcessInput();

				// Scaling deltaTime speeds typing up: with a multiplier of 2, the 0.035 s normal
				// delay passes in about 0.0175 s of real time.
				typeDelayTimer.Update(Time.deltaTime * typeSpeedMultiplier);
				// Loops so that several characters can be typed in one long frame; while skipping,
				// the whole remaining text is typed in this single frame.
				while(isSkippingTyping || typeDelayTimer.IsFinished)
				{
					if(blipClip != null && !isSkippingTyping && blipTimer.Update(Time.deltaTime*typeSpeedMultiplier))
					{
						audioSource.PlayOneShot(blipClip);
						blipTimer.Reset();
					}

					currentLine += currentChar;
					displayedDialogue += currentChar;

					dialogueText.text = displayedDialogue;

					charIndex++;

					//Next character
					if(charIndex < currentWord.Length)
					{
						currentChar = currentWord[charIndex];
					}

					//Next word
					if(charIndex >= currentWord.Length)
					{
						wordIndex++;

						//Set up the next new word;
						if(wordIndex < words.Length)
						{
							currentWord = words[wordIndex];
							if(WordFitsOnLine(currentLine, currentWord))
							{
								currentChar = ' ';
							}
							else
							{
								currentChar = '\n';
								currentLine = string.Empty;
							}

							// The separator in currentChar is appended on the next pass, and
							// charIndex then goes from -1 to 0 to load the word's first letter.
							// For "Hi there", the passes type H, i, a space, then t.
							charIndex = -1;
						}
						//We're done
						else
						{
							//Play the EndOfDialog SoundClip
							if(endOfDialogueClip != null) audioSource.PlayOneShot(endOfDialogueClip);
							//Turn On Arrow
							if(advanceImage != null) advanceImage.SetAlpha(1);
							SetState(State.ShowDialogue);
							// Leaves only the while loop, so no delay is set after the final
							// character. With no words at all, the first pass lands here at once.
							break;
						}
					}

					// currentChar already holds the next character to type, so the long pause
					// comes just before a comma or full stop appears.
					if(currentChar == ',' || 
						currentChar == '.' ||
						currentChar == '?' ||
						currentChar == '!')
					{
						typeDelayTimer.Reset(longTypeDelayTime);
					}
					else
					{
						typeDelayTimer.Reset(normalTypeDelayTime);
					}
				}
				
				break;
			case State.ShowDialogue:
				UpdateArrows();
				ProcessInput();
				break;
		}
	}

	private void ProcessInput()
	{
		// Advance input is ignored while the game is paused with timeScale 0. The break allows
		// only one Advance per frame.
		if(Time.timeScale > 0)
		{
			//Check to see if any advance keys were pressed
			for(int i = 0; i < advanceKeys.Length; i++)
			{
				if(Input.GetKeyDown(advanceKeys[i]))
				{
					Advance();
					break;
				}
			}
		}
	}

	bool WordFitsOnLine(string line, string word)
	{
		//Get the total size of line
		var builder = new System.Text.StringBuilder();
		builder.Append(line);
		builder.Append(" ");
		builder.Append(word);
		GUIContent content = new GUIContent(builder.ToString());
		Vector2 totalSize = dialogueStyle.CalcSize(content);

		// Measures the line plus a space plus the word, then applies the Text's horizontal scale.
		// For example, 300 px of measured text at scale 0.5 counts as 150 and fits a 200-wide
		// rect.
		if(totalSize.x*dialogueText.transform.localScale.x <= dialogueText.rectTransform.GetWidth())
		{
			return true;
		}

		return false;
	}

	private void UpdateArrows()
	{
		curArrowAlphaTime += Time.deltaTime;
		if(curArrowAlphaTime >= totalArrowAlphaTime) curArrowAlphaTime -= totalArrowAlphaTime;

		float normTime = curArrowAlphaTime/totalArrowAlphaTime;
		// Maps one second of time to alpha values through a full sine cycle: t = 0 gives 0.5, t =
		// 0.25 gives 1, and t = 0.75 gives 0.
		float curAlpha = ((Mathf.Sin(normTime*2*Mathf.PI)+1)/2);

		if(advanceImage != null) advanceImage.SetAlpha(curAlpha);
	}

	public void Show(string actor, string dialogue)
	{
		Show(actor, dialogue, true, typeSpeedMultiplier);
	}

	public void Show(string speaker, string dialogue, float typeSpeedMultiplier)
	{
		Show(speaker, dialogue, true, typeSpeedMultiplier);
	}
	
	/// <summary>
	/// The two shorter overloads pass isMale true, so they use the male blip clip.
	/// </summary>
	public void Show(string speaker, string dialogue, bool isMale, float typeSpeedMultiplier)
	{
		gameObject.SetActive(true);
		Reset();
		this.typeSpeedMultiplier = typeSpeedMultiplier;

		tagPairs = RichTextUtility.FindAllRichTextTagPairs(dialogue);
		tagPairIndex = 0;
		activeTagPairs.Clear();
		
		// A null separator splits on any whitespace. RemoveEmptyEntries collapses runs of spaces,
		// and newlines in the source are dropped, so line breaks come only from the wrapping.
		words = dialogue.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0)
		{
			currentWord = string.Empty;
			currentChar = '\0';
		}
		else
		{
			currentWord = words[0];
			currentChar = currentWord[0];
		}

		actorText.text = speaker;
		dialogueText.text = string.Empty;
		if(advanceImage != null) advanceImage.SetAlpha(0);
		if(isMale) blipClip = maleBlipClip;
		else blipClip = femaleBlipClip;

		// Starting the timer finished lets the first character appear on the very next Update,
		// with no initial delay.
		typeDelayTimer.IsFinished = true;
		blipTimer.IsFinished = true;

		if(state == State.TypeDialogue || state == State.ShowDialogue)
		{
			SetState(State.TypeDialogue);
		}
		else
		{
			SetState(State.TypeDialogue);
		}
	}

	public void Hide()
	{
		SetState(State.Hide);
	}

	/// <summary>
	/// While typing, this only sets the skip flag, and the rest of the text appears on the next
	/// typing pass. Once the text is fully shown, it raises Finished.
	/// </summary>
	public void Advance()
	{
		if(state == State.TypeDialogue)
		{
			isSkippingTyping = true;
		}
		else if(state == State.ShowDialogue)
		{
			Finish();
		}
	}

	void Finish()
	{
		Finished();
	}
}
