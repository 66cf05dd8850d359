// Stand-in for NGUI's UILabel: a text widget. The text keeps NGUI's colour markup ([rrggbb] ... [-]);
// its size is measured with a plain font model (a character is half as wide as a line is high).
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
    const float CharWidth = 0.5f;

    [SerializeField] string mText = "";
    [SerializeField] int mLineWidth;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    // Widest a line may get, in pixels; 0 leaves lines unwrapped.
    public int lineWidth
    {
        get { return mLineWidth; }
        set { mLineWidth = value; }
    }

    // Size in font units (the transform's scale is the font's pixel size): the widest line by the
    // number of lines, lines longer than lineWidth wrapping onto the next.
    public override Vector2 relativeSize
    {
        get
        {
            float maxWidth = mLineWidth > 0 && transform.localScale.x > 0f
                ? mLineWidth / transform.localScale.x : float.MaxValue;
            float width = 0f;
            int lines = 0;
            foreach (string line in Regex.Replace(mText, @"\[([0-9a-fA-F]{6}|-)\]", "").Split('\n'))
            {
                float lineWidthUnits = line.Length * CharWidth;
                int rows = Math.Max(1, (int)Math.Ceiling(lineWidthUnits / maxWidth));
                width = Math.Max(width, Math.Min(lineWidthUnits, maxWidth));
                lines += rows;
            }
            return new Vector2(width, lines);
        }
    }
}
