/*
 * Declares an empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Game.Scripts.UI
{
    public class GameUIDebug : MonoBehaviour {
    }
}
