/*
 * An empty state with no panels or handlers; a layer set to it shows nothing.
 */
using PelviVio.Core;

namespace Game.UI
{
    public class UIStateNone : UIState
    {
        public override void Enter()
        {

        }

        public override void Exit()
        {

        }
    }
}
