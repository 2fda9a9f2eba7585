/// <summary>
/// Names three chaser heights: Top, Middle and Bottom.
/// </summary>
public enum EChaserHeight {
    Top, Middle, Bottom
}
