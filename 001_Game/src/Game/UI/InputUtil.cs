using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// This class acts as a wrapper for Unity's input class for finger touch.
    /// This is used so that in the event we need to add a new touch method then
    /// we can easily update all referenes.
    /// </summary>
    public static class InputUtil
    {
        /// <summary>
        /// Gets the value indicating if input is down.
        /// </summary>
        /// <returns>True or False.</returns>
        public static bool GetDown()
        {
            // Only the first touch is considered. Any further fingers are ignored by every method
            // here.
            if (Input.touchCount == 0)
            {
                return false;
            }

            // This is true only on the frame the finger first touches the screen.
            return Input.touches[0].phase == TouchPhase.Began;
        }

        /// <summary>
        /// Gets the value indicating if input is up.
        /// </summary>
        /// <returns>True or false.</returns>
        public static bool GetUp()
        {
            if(Input.touchCount == 0)
            {
                // No touch counts as "up", so this returns true on every frame without a finger,
                // not only on the frame of release.
                return true;
            }

            return Input.touches[0].phase == TouchPhase.Ended;
        }

        /// <summary>
        /// Gets the value indicating if the input is been touch still.
        /// </summary>
        /// <returns>True or false.</returns>
        public static bool Get()
        {
            // A touch that is Moved, Stationary or Canceled all count as held. Only Ended and the
            // no-touch case return false.
            if (Input.touchCount == 0 || Input.touches[0].phase == TouchPhase.Ended)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the input touch position.
        /// </summary>
        /// <returns>The touch position as a Vector3.</returns>
        public static Vector3 GetPosition()
        {
            if (Input.touchCount == 0)
            {
                // Vector3.zero is also a valid screen position at the bottom-left corner, so
                // callers cannot tell "no touch" from a touch there.
                return Vector3.zero;
            }

            // The Vector2 position is widened with z = 0.
            return Input.touches[0].position;
        }
    }
}
