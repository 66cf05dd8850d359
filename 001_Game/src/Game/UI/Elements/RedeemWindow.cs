using System.Linq;
using Game.Data;
using UnityEngine;

namespace Game.UI.Elements
{
    /// <summary>
    /// The player's prize list. Each time it is shown it fills its ContainerPrize slots with the
    /// stored spins, newest first; slots left over show the empty "play" state.
    /// </summary>
    public class RedeemWindow : MonoBehaviour
    {
        [SerializeField] private GameObject m_BackButton;

        private static RedeemWindow _Instance;

        public static GameObject BackButton { get { return _Instance.m_BackButton; } }

        private void Awake()
        {
            _Instance = this;
        }

        private void OnEnable()
        {
            var spins = SpinRecord.GetSpins().OrderByDescending(s => s.CreatedDate).ToList();
            var slots = gameObject.GetComponentsInChildren<ContainerPrize>(true);

            for (int i = 0; i < slots.Length; i++)
            {
                slots[i].SetSpinRecord(i < spins.Count ? spins[i] : null);
            }
        }
    }
}
