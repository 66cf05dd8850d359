/*
 * Helpers that fit NGUI layouts made for a 2732 by 1536 design screen to the device width. The
 * current width is the snapped aspect ratio times the UIRoot's active height. Its difference from
 * the design width is added to positions, scales and label widths. The UIRoot is looked up once
 * and cached.
 */
using PelviVio.Core.Extensions;
using PelviVio.Core.Linq;
using UnityEngine;

namespace Game.UI
{
  public static class UIUtility
  {
    private static UIRoot _UiRoot;
    public static int DesignScreenPixelHeight
    {
      get { return 1536; }
    }
    public static int DesignScreenPixelWidth
    {
      get { return 2732; }
    }
    public static int ScreenPixelWidth
    {
      get
      {
        // With no UIRoot the width is 0, which makes PixelWidthDifference -2732.
        if( UIRoot == null )
          return 0;

        // Example: an active height of 1536 gives 2048 at 4:3, and 2730.67 rounded to 2731 at
        // 16:9.
        int width = Mathf.RoundToInt(AspectRatio*UIRoot.activeHeight);

        return width;
      }
    }
    public static int ScreenPixelHeight
    {
      get { return UIRoot.manualHeight; }
    }
    public static int PixelWidthDifference
    {
      get { return ScreenPixelWidth - DesignScreenPixelWidth; }
    }

    public static float AspectRatio
    {
      get
      {
        // Ratios within a narrow window of 1.25, 4:3, 1.5, 1.6 or 16:9 snap to the exact value,
        // and any other ratio passes through unchanged. For example, 1024 by 768 gives 1.3333 and
        // returns 4/3, and 1920 by 1080 gives 1.7778 and returns 16/9.
        float aspectRatio = (float)Screen.width/(float)Screen.height;

        if( aspectRatio > 1.247f
         && aspectRatio < 1.253f )
        {
          return 1.25f;
        }

        if( aspectRatio > 1.33f
         && aspectRatio < 1.336f )
        {
          return 4.0f/3;
        }

        if( aspectRatio > 1.497f &&
            aspectRatio < 1.503f )
        {
          return 1.5f;
        }

        if( aspectRatio > 1.597f &&
            aspectRatio < 1.603f )
        {
          return 1.6f;
        }

        if( aspectRatio > 1.774f &&
            aspectRatio < 1.78f )
        {
          return 16f/9f;
        }

        return aspectRatio;
      }
    }

    public static UIRoot UIRoot
    {
      get
      {
        // Unity's null test also treats a destroyed root as missing, which triggers a new search.
        // A failed search logs a warning and returns null, and the lookup is tried again on the
        // next access.
        if( _UiRoot == null )
        {
          _UiRoot = ObjectExtension.FindObjectOfType<UIRoot>();

          if( _UiRoot == null )
          {
            Debug.LogWarning("Unable to find UIRoot");
          }
        }

        return _UiRoot;
      }
    }

    public static void AdjustLeftAlignedTransformPosition( Transform transform, float originalPosition )
    {
      // The difference is halved with integer division. At 4:3 it is -684, so a left-aligned item
      // moves by +342; an odd difference such as -1 halves to 0.
      transform.SetLocalPositionX(originalPosition - PixelWidthDifference/2);
    }
    public static void AdjustRightAlignedContainedTransformPosition( Transform transform, float originalPosition )
    {
      transform.SetLocalPositionX(originalPosition + PixelWidthDifference);
    }
    public static void AdjustRightAlignedTransformPosition( Transform transform, float originalPosition )
    {
      transform.SetLocalPositionX(originalPosition + PixelWidthDifference/2);
    }
    public static void AdjustTransformScale( Transform transform, float originalScale )
    {
      transform.SetLocalScaleX(originalScale + PixelWidthDifference);
    }

    public static void AdjustLabelLineWidth( UILabel label, int originalWidth )
    {
      label.lineWidth = originalWidth + PixelWidthDifference;
    }
    public static void AdjustLabelLineWidthHalf( UILabel label, int originalWidth )
    {
      label.lineWidth = originalWidth + (int)(PixelWidthDifference*0.5f);
    }

    public static float GetLabelContentPixelWidth( UILabel label )
    {
      // The widget bounds are scaled by the label's local x scale, and half a pixel is added to
      // the result.
      float width = NGUIMath.CalculateRelativeWidgetBounds(label.transform).size.x*label.transform.localScale.x + 0.5f;

      return width;
    }
    public static float GetLabelContentPixelHeight( UILabel label )
    {
      float height = NGUIMath.CalculateRelativeWidgetBounds(label.transform).size.y*label.transform.localScale.y + 0.5f;

      return height;
    }
  }
}
