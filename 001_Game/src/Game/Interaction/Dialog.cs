/*
 * Holds an ordered list of DialogItem lines plus the labels of the angel and devil choices, read
 * by foreach through IEnumerable; GetDialogForMarker builds the content.
 */
using System.Collections;
using System.Collections.Generic;

namespace Game.Interaction
{
	public class Dialog : IEnumerable<DialogItem>
	{

		private List<DialogItem> _dialogItems;
		private int _currentInteraction;

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public string AngelChoice { get; private set; }

		public string DevilChoice { get; private set; }

		public Dialog()
		{
			_dialogItems = new List<DialogItem>();
		}

		/// <summary>
		/// Returns the same two lines and choices whatever markerIndex is; the object initializer
		/// replaces the list the constructor made.
		/// </summary>
		public static Dialog GetDialogForMarker(int markerIndex)
		{
			return new Dialog
			{
				_dialogItems = new List<DialogItem>
				{
					new DialogItem("Welcome to the Larkspur lodge Frost&Flame! Our barista makes some of the best coffee in all the land.", CharacterType.Angel, CharacterEmotion.Beckoning),
					new DialogItem("In fact, if you throw in a wink, he may even delight you with some coffee art...", CharacterType.Devil, CharacterEmotion.Happy)
				},
				AngelChoice = "Just coffee",
				DevilChoice = "Coffee with a bite"
			};
		}

		/// <summary>
		/// Returns the list's own enumerator, so changing _dialogItems during a foreach throws.
		/// </summary>
		public IEnumerator<DialogItem> GetEnumerator()
		{
			return _dialogItems.GetEnumerator();
		}
	}

	/// <summary>
	/// One line of dialog: its text, the character type that speaks it and the emotion to show,
	/// fixed by the constructor.
	/// </summary>
	public class DialogItem
	{
		private string _text;
		private CharacterType _character;
		private CharacterEmotion _emotion;

		public DialogItem(string text, CharacterType character, CharacterEmotion emotion)
		{
			this._text = text;
			this._character = character;
			this._emotion = emotion;
		}

		public string Text {get {return _text;}}

		public CharacterType Character {get {return _character;}}

		public CharacterEmotion Emotion {get {return _emotion;}}
	}
}
