/*
 * Places a text label and an icon side by side on one horizontal line by measuring their widths
 * and then setting their local x positions. The static overloads fill in defaults (centred, text
 * before icon, normal gap) and pass the call to an instance method on the singleton. That method
 * sets m_Active and starts one of two coroutines. For a tk2dTextMesh, the coroutine measures
 * widths from object bounds and moves the text object itself. For a SysFontText, the coroutine
 * gets its widths from TextSizeCalculator and moves a parent object instead. IsActive reads the
 * flag that either coroutine clears when it finishes.
 */
using System.Collections;
using UnityEngine;

public class IconUtils : MonoBehaviourSingletonPersistent<IconUtils>
{
    /// <summary>
    /// Scales the measured gap between text and icon. Normal keeps the width of one "0" character,
    /// Half multiplies it by 0.5 and Double multiplies it by 2.
    /// </summary>
    public enum EDivider
    {
        Normal,
        Half,
        Double
    }

    /// <summary>
    /// In stripe mode, the tk2d path divides each width by this and multiplies by (this + 6). With
    /// 4 that is a factor of 10 / 4 = 2.5, so a text width of 2 becomes 5.
    /// </summary>
    private static float BASE_MULTI = 4f;

    /// <summary>
    /// One-shot flag set only through StripeSource. The next tk2d coroutine reads it after all
    /// three waits and sets it back to false at its end. The SysFontText coroutine never reads it.
    /// </summary>
    private bool m_StripeSource = false;
    /// <summary>
    /// A single flag shared by both layout paths. Every start sets it to true and the end of any
    /// coroutine sets it to false, so with two layouts running it turns false when the first one
    /// finishes.
    /// </summary>
    private bool m_Active = false;

    public static bool StripeSource
    {
        set
        {
            Instance.m_StripeSource = value;
        }
    }

    public static bool IsActive
    {
        get
        {
            return Instance.m_Active;
        }
    }

    public static void SetTextWithIcon(tk2dTextMesh textMesh, GameObject iconObject)
    {
        IconUtils.SetTextWithIcon(textMesh, iconObject, TextAlign.Center, false);
    }

    public static void SetTextWithIcon(tk2dTextMesh textMesh, GameObject iconObject, TextAlign alignment)
    {
        IconUtils.SetTextWithIcon(textMesh, iconObject, alignment, false);
    }

    public static void SetTextWithIcon(tk2dTextMesh textMesh, GameObject iconObject, TextAlign alignment, bool iconFirst)
    {
        IconUtils.Instance.SetTextWithIcon(textMesh, iconObject, alignment, iconFirst, EDivider.Normal);
    }

    /// <summary>
    /// Only sets the flag and starts the coroutine. The layout is applied about 0.3 seconds later,
    /// so callers can poll IsActive to know when the positions are final.
    /// </summary>
    public void SetTextWithIcon(tk2dTextMesh textMesh, GameObject iconObject, TextAlign alignment, bool iconFirst, EDivider divider)
    {
        m_Active = true;
        StartCoroutine(Calculate(textMesh, iconObject, alignment, iconFirst, divider));
    }

    /// <summary>
    /// Measures the current text, the width of a single "0" and the icon, all from bounds, with a
    /// 0.1 s wait before each read. It then positions the text mesh object and the icon relative to
    /// the text's current local position. Both objects are switched on for the whole run and set
    /// back to their earlier active states at the end.
    /// </summary>
    IEnumerator Calculate(tk2dTextMesh textMesh, GameObject iconObject, TextAlign alignment, bool iconFirst, EDivider divider)
    {
        bool textMeshActive = textMesh.gameObject.activeSelf;
        bool iconActive = iconObject.activeSelf;

        textMesh.gameObject.SetActive(true);
        iconObject.SetActive(true);

        // The text is saved here because the mesh briefly shows "0" for the divider measurement
        // and must get its own text back.
        string text = textMesh.text;

        yield return new WaitForSeconds(0.1f);

        Bounds bounds = BoundsUtils.GetBounds(textMesh.gameObject);
        float textWidth = bounds.size.x;

        // The gap is the width of one "0" in the same font and scale as the label, so it grows and
        // shrinks with the text size.
        textMesh.text = "0";
        textMesh.Commit();

        yield return new WaitForSeconds(0.1f);

        bounds = BoundsUtils.GetBounds(textMesh.gameObject);
        float dividerWidth = bounds.size.x;

        // The original text is committed again before the icon is measured and before anything is
        // moved, so the label never stays as "0".
        textMesh.text = text;
        textMesh.Commit();

        yield return new WaitForSeconds(0.1f);

        bounds = BoundsUtils.GetBounds(iconObject);
        float iconWidth = bounds.size.x;

        switch (divider)
        {
            case EDivider.Half:
                dividerWidth *= 0.5f;
                break;
            case EDivider.Double:
                dividerWidth *= 2f;
                break;
        }

        // Example: with textWidth 2, dividerWidth 0.4 and iconWidth 1, the factor 2.5 gives 5, 1
        // and 2.5.
        if (Instance.m_StripeSource)
        {
            float multiplier = BASE_MULTI + 6f;

            textWidth /= BASE_MULTI;
            textWidth *= multiplier;

            dividerWidth /= BASE_MULTI;
            dividerWidth *= multiplier;

            iconWidth /= BASE_MULTI;
            iconWidth *= multiplier;
        }

        // The total span of the group: example 4 + 1 + 2 = 7.
        float fullWidth = textWidth + dividerWidth + iconWidth;

        Vector3 position;

        // The switch has no default branch, so any TextAlign value not listed here leaves both
        // objects where they are.
        switch (alignment)
        {
            // Keeps the group centred on the text's old x. Text first, with widths 4, 1 and 2 and
            // old x 0: the text goes to -3.5 + 2 = -1.5 and the icon to -1.5 + 2 + 1 + 1 = 2.5.
            // The group then spans -3.5 to 3.5.
            case TextAlign.Center:
                if (iconFirst)
                {
                    position = textMesh.gameObject.transform.localPosition;
                    position.x += -fullWidth / 2f + iconWidth / 2f;
                    iconObject.transform.localPosition = position;

                    position.x += iconWidth / 2f + dividerWidth + textWidth / 2f;
                    textMesh.gameObject.transform.localPosition = position;
                }
                else
                {
                    position = textMesh.gameObject.transform.localPosition;
                    position.x += -fullWidth / 2f + textWidth / 2f;
                    textMesh.gameObject.transform.localPosition = position;

                    position.x += textWidth / 2f + dividerWidth + iconWidth / 2f;
                    iconObject.transform.localPosition = position;
                }
                break;

            // Same as Center, but x is assigned rather than offset, so the group is centred on
            // local x 0 whatever the text's old x was. y and z still come from the text.
            case TextAlign.ScreenCenter:
                if (iconFirst)
                {
                    position = textMesh.gameObject.transform.localPosition;
                    position.x = -fullWidth / 2f + iconWidth / 2f;
                    iconObject.transform.localPosition = position;

                    position.x += iconWidth / 2f + dividerWidth + textWidth / 2f;
                    textMesh.gameObject.transform.localPosition = position;
                }
                else
                {
                    position = textMesh.gameObject.transform.localPosition;
                    position.x = -fullWidth / 2f + textWidth / 2f;
                    textMesh.gameObject.transform.localPosition = position;

                    position.x += textWidth / 2f + dividerWidth + iconWidth / 2f;
                    iconObject.transform.localPosition = position;
                }
                break;

            // The offsets treat the text's x as its right edge. With the icon first, only the icon
            // moves, to textWidth + gap + iconWidth/2 left of that edge.
            case TextAlign.Right:
                if (iconFirst)
                {
                    position = textMesh.gameObject.transform.localPosition;
                    position.x -= textWidth + dividerWidth + iconWidth / 2f;
                    iconObject.transform.localPosition = position;
                }
                else
                {
                    // The icon's right edge is placed on the text's old x. The text then moves
                    // iconWidth/2 + gap further left, to old x - iconWidth - gap. Example: old x
                    // 10, icon 2, gap 1 gives an icon at 9 and text at 7.
                    position = textMesh.gameObject.transform.localPosition;
                    position.x -= iconWidth / 2f;
                    iconObject.transform.localPosition = position;

                    position.x -= iconWidth / 2f + dividerWidth;
                    textMesh.gameObject.transform.localPosition = position;
                }
                break;

            // The offsets treat the text's x as its left edge. With the icon first, the text is
            // placed relative to the icon's own position and the icon does not move.
            case TextAlign.Left:
                if (iconFirst)
                {
                    position = iconObject.transform.localPosition;
                    position.x += iconWidth / 2f + dividerWidth;
                    textMesh.gameObject.transform.localPosition = position;
                }
                else
                {
                    position = textMesh.gameObject.transform.localPosition;
                    position.x += textWidth + dividerWidth + iconWidth / 2f;
                    iconObject.transform.localPosition = position;
                }
                break;
        }

        // Restores the active states saved at the start, so an object that was hidden stays hidden
        // after the layout.
        textMesh.gameObject.SetActive(textMeshActive);
        iconObject.SetActive(iconActive);

        Instance.m_StripeSource = false;

        m_Active = false;
    }

    public static void SetTextWithIcon(GameObject parentObject, SysFontText textMesh, GameObject iconObject)
    {
        IconUtils.SetTextWithIcon(parentObject, textMesh, iconObject, TextAlign.Center, false);
    }

    public static void SetTextWithIcon(GameObject parentObject, SysFontText textMesh, GameObject iconObject, TextAlign alignment)
    {
        IconUtils.SetTextWithIcon(parentObject, textMesh, iconObject, alignment, false);
    }

    public static void SetTextWithIcon(GameObject parentObject, SysFontText textMesh, GameObject iconObject, TextAlign alignment, bool iconFirst)
    {
        IconUtils.Instance.SetTextWithIcon(parentObject, textMesh, iconObject, alignment, iconFirst, EDivider.Normal);
    }

    public void SetTextWithIcon(GameObject parentObject, SysFontText textMesh, GameObject iconObject, TextAlign alignment, bool iconFirst, EDivider divider)
    {
        m_Active = true;
        StartCoroutine(Calculate(parentObject, textMesh, iconObject, alignment, iconFirst, divider));
    }

    /// <summary>
    /// Waits until TextSizeCalculator.DataCollected is true, asks it to measure the text, and waits
    /// while it is Active before reading TextWidth and DividerWidth. The icon is measured from its
    /// bounds. The layout math matches the tk2d path, but it moves parentObject rather than the
    /// text, uses no stripe scaling and leaves active states alone.
    /// </summary>
    IEnumerator Calculate(GameObject parentObject, SysFontText textMesh, GameObject iconObject, TextAlign alignment, bool iconFirst, EDivider divider)
    {
        while (!TextSizeCalculator.DataCollected)
        {
            yield return new WaitForFixedUpdate();
        }

        TextSizeCalculator.Instance.Calculate(textMesh);

        while (TextSizeCalculator.Active)
        {
            yield return new WaitForFixedUpdate();
        }

        float textWidth = TextSizeCalculator.TextWidth;
        float dividerWidth = TextSizeCalculator.DividerWidth;

        // Sets DataCollected back to true after reading the results, so the wait loop at the start
        // lets the next queued layout through.
        TextSizeCalculator.DataCollected = true;

        Bounds bounds = BoundsUtils.GetBounds(iconObject);
        float iconWidth = bounds.size.x;

        switch (divider)
        {
            case EDivider.Half:
                dividerWidth *= 0.5f;
                break;
            case EDivider.Double:
                dividerWidth *= 2f;
                break;
        }

        float fullWidth = textWidth + dividerWidth + iconWidth;

        // With no parent given, the text's grandparent is used. The text must then have at least
        // two ancestors, or the lookup throws a NullReferenceException.
        if (parentObject == null)
        {
            parentObject = textMesh.gameObject.transform.parent.gameObject.transform.parent.gameObject;
        }

        Vector3 position;

        switch (alignment)
        {
            case TextAlign.Center:
                if (iconFirst)
                {
                    position = parentObject.transform.localPosition;
                    position.x += -fullWidth / 2f + iconWidth / 2f;
                    iconObject.transform.localPosition = position;

                    position.x += iconWidth / 2f + dividerWidth + textWidth / 2f;
                    parentObject.transform.localPosition = position;
                }
                else
                {
                    position = parentObject.transform.localPosition;
                    position.x += -fullWidth / 2f + textWidth / 2f;
                    parentObject.transform.localPosition = position;

                    position.x += textWidth / 2f + dividerWidth + iconWidth / 2f;
                    iconObject.transform.localPosition = position;
                }
                break;

            case TextAlign.ScreenCenter:
                if (iconFirst)
                {
                    position = parentObject.transform.localPosition;
                    position.x = -fullWidth / 2f + iconWidth / 2f;
                    iconObject.transform.localPosition = position;

                    position.x += iconWidth / 2f + dividerWidth + textWidth / 2f;
                    parentObject.transform.localPosition = position;
                }
                else
                {
                    position = parentObject.transform.localPosition;
                    position.x = -fullWidth / 2f + textWidth / 2f;
                    parentObject.transform.localPosition = position;

                    position.x += textWidth / 2f + dividerWidth + iconWidth / 2f;
                    iconObject.transform.localPosition = position;
                }
                break;

            case TextAlign.Right:
                if (iconFirst)
                {
                    position = parentObject.transform.localPosition;
                    position.x -= textWidth + dividerWidth + iconWidth / 2f;
                    iconObject.transform.localPosition = position;
                }
                else
                {
                    position = parentObject.transform.localPosition;
                    position.x -= iconWidth / 2f;
                    iconObject.transform.localPosition = position;

                    position.x -= iconWidth / 2f + dividerWidth;
                    parentObject.transform.localPosition = position;
                }
                break;

            // As in the tk2d path, the icon-first case reads the icon's position and moves only
            // parentObject.
            case TextAlign.Left:
                if (iconFirst)
                {
                    position = iconObject.transform.localPosition;
                    position.x += iconWidth / 2f + dividerWidth;
                    parentObject.transform.localPosition = position;
                }
                else
                {
                    position = parentObject.transform.localPosition;
                    position.x += textWidth + dividerWidth + iconWidth / 2f;
                    iconObject.transform.localPosition = position;
                }
                break;
        }

        // Only m_Active is cleared here. Unlike the tk2d path, no active states or stripe flag are
        // restored.
        m_Active = false;
    }
}
