/*
 * Keeps the redeem window and rose background up without a back button, as a resting main screen
 * while a redeem step such as Sure shows on the redeem layer. Exit hides both containers again.
 */
using PelviVio.Core;
using Game.UI.Elements;
using Game.Data;
using Game.Interaction;

namespace Game.UI
{
    public class UIStateRedeemIdle : UIState
    {
        public override void Enter()
        {
            //Make sure that anything put on the RedeemWindow container is seen
            GameUIContainers.RedeemWindow.SetActive(true);
            GameUIContainers.BackgroundRose.SetActive(true);

            RedeemWindow.BackButton.SetActive(false);
        }

        public override void Exit()
        {
            GameUIContainers.RedeemWindow.SetActive(false);
            GameUIContainers.BackgroundRose.SetActive(false);
        }
    }
}
