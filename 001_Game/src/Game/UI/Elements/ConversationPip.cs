using Game.Interaction;

namespace Game.UI.Elements
{
	
	/// <summary>
	/// When given an angel or a devil initialization object, shows the appropriate texture based on the active state; "on" or "off".
	/// </summary>
	public class ConversationPip : UnityEngine.MonoBehaviour
	{
		#region Variables

		/// <summary>
		/// All three colours default to white and must be set in the inspector to tell pips apart.
		/// </summary>
		[UnityEngine.SerializeField] private UnityEngine.Color m_InactiveColor = UnityEngine.Color.white;
		/// <summary>
		/// In MakeActive, any character other than Angel gets the devil colour.
		/// </summary>
		[UnityEngine.SerializeField] private UnityEngine.Color m_ActiveAngelColor = UnityEngine.Color.white;
		[UnityEngine.SerializeField] private UnityEngine.Color m_ActiveDevilColor = UnityEngine.Color.white;
		[UnityEngine.SerializeField] private UISprite m_CircleSprite;
		[UnityEngine.SerializeField] private UISprite m_RingSprite;
		
		// ----------------------------------------------

		#endregion
		
		#region Operations
		
		/// <summary>
		/// Each pip will represent a single record from the dialogue. The this method provided the attributes of the dialogue and the character that will be talking, and will update the pip accordingly.
		/// </summary>
		/// <param name="character">Character based on the record.</param>
		public void Initialize(Game.Interaction.CharacterType character)
		{
			// Every pip starts in the inactive colour. A speaker colour appears only once
			// MakeActive is called.
			m_CircleSprite.color = m_InactiveColor;
		}
		
		/// <summary>
		/// When driving from the conversation controller, makes the current pip change colors based on the character type.
		/// </summary>
		/// <param name="character"></param>
		public void MakeActive(Game.Interaction.CharacterType character)
		{
			// Change the pip color based on the active character.
			m_CircleSprite.color = character == CharacterType.Angel ? m_ActiveAngelColor: m_ActiveDevilColor;
		}
		
		/// <summary>
		/// When driving from the conversation controller, makes the current pip inactive.
		/// </summary>
		public void MakeInactive()
		{
			// Uses the same colour as Initialize, so a deactivated pip returns to its starting
			// look.
			m_CircleSprite.color = m_InactiveColor;
		}
	
		// ----------------------------------------------
		
		#endregion
	}
}
