/*
 * Gathers all Character objects in the loaded scene once, at Awake, into _characters for this
 * button.
 */
using UnityEngine;

using Game.Interaction;

public class EmotionButton : MonoBehaviour {
	[SerializeField]
	private CharacterEmotion m_Emotion;

	private Character[] _characters;

	private void Awake() {
		_characters = FindObjectsOfType(typeof(Character)) as Character[];
	}

	private void OnClick() {
		
	}
}
