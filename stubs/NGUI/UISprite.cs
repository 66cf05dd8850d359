// Stand-in for NGUI's UISprite: a widget showing a picture from an atlas (no atlas here).
public class UISprite : UIWidget
{
}
