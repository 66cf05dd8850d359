/*
 * Exposes the main UI panel, the conversation labels and boxes, and the UI camera through static
 * properties backed by a singleton that is set in Awake. Because nothing searches the scene, the
 * getters and RebuildPanels throw a NullReferenceException if they are used before this
 * component's Awake runs.
 */
using UnityEngine;

namespace Game.UI
{
    public class GameUIElements : MonoBehaviour {

        [SerializeField] private UIPanel m_MainPanel;
        [SerializeField] private UILabel m_ConversationLabel;
        [SerializeField] private UILabel m_ConversationAngelChoiceLabel;
        [SerializeField] private UILabel m_ConversationDevilChoiceLabel;
        [SerializeField] private GameObject m_ConversationBoxAngel;
        [SerializeField] private GameObject m_ConversationBoxDevil;
        [SerializeField] private Camera m_UICamera;
        private static GameUIElements _Instance;

        public static UILabel ConversationLabel { get { return _Instance.m_ConversationLabel; } }
        public static UILabel ConversationAngelChoiceLabel { get { return _Instance.m_ConversationAngelChoiceLabel; } }
        public static UILabel ConversationDevilChoiceLabel { get { return _Instance.m_ConversationDevilChoiceLabel; } }
        public static GameObject ConversationBoxAngel { get { return _Instance.m_ConversationBoxAngel; } }
        public static GameObject ConversationBoxDevil { get { return _Instance.m_ConversationBoxDevil; } }
        public static Camera UICamera { get { return _Instance.m_UICamera; } }

        private void Awake()
        {
            if (_Instance != null)
            {
                Debug.LogWarning(string.Format("More than one instance of singleton type {0} exist in scene, destroying.", GetType()));
                // Only the duplicate component is destroyed, not its GameObject, and the first
                // registered instance remains the one the static properties use.
                Destroy(this);
                return;
            }
            _Instance = this;
        }

        public static void RebuildPanels()
        {
            // Refreshes the main panel through the same _Instance that the getters use.
            _Instance.m_MainPanel.Refresh();
        }
    }
}
