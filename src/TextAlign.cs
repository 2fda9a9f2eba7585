/*
 * Text alignments Left, Center and Right, plus ScreenCenter as 3.
 */
using UnityEngine;

public enum TextAlign
{
    Left,
    Center,
    Right,
    ScreenCenter
}
