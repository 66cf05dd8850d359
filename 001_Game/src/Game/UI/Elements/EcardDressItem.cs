using System.Collections.Generic;
using UnityEngine;

namespace Game.UI.Elements
{
    /// <summary>
    /// A sticker of the dress-item palette. Tapping it puts a copy of it on the card; the copies
    /// on the current card are kept until ClearCardDressItems starts a new card.
    /// </summary>
    public class EcardDressItem : MonoBehaviour
    {
        private static readonly List<EcardDressItem> _cardItems = new List<EcardDressItem>();

        private bool _onCard;

        internal static int CardItemCount
        {
            get
            {
                _cardItems.RemoveAll(item => item == null);
                return _cardItems.Count;
            }
        }

        private void OnClick()
        {
            // A sticker already on the card stays where it is.
            if (_onCard) return;

            var copy = (GameObject)Instantiate(gameObject);
            copy.transform.parent = EcardWindow.Card;

            var item = copy.GetComponent<EcardDressItem>();
            item._onCard = true;
            _cardItems.Add(item);
        }

        public static void ClearCardDressItems()
        {
            foreach (var item in _cardItems)
            {
                if (item != null) Destroy(item.gameObject);
            }
            _cardItems.Clear();
        }
    }
}
