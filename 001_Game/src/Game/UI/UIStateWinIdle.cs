/*
 * Idle view after a win, showing the rose background, wheel and win-idle panel. It handles no
 * clicks itself.
 */
namespace Game.UI
{
  public class UIStateWinIdle : UIState
  {
    public override void Enter()
    {
      GameUIContainers.BackgroundRose.SetActive(true);
      GameUIContainers.Wheel.SetActive(true);
      GameUIContainers.WinIdle.SetActive(true);
    }

    public override void Exit()
    {
      GameUIContainers.BackgroundRose.SetActive(false);
      GameUIContainers.Wheel.SetActive(false);
      GameUIContainers.WinIdle.SetActive(false);
    }
  }
}
