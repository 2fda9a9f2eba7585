/// <summary>
/// One row of an orb formation: which of the three lanes carry an orb.
/// </summary>
public class OrbLine
{
	public bool SingleColor;
	public bool LeftOccupied;
	public bool CenterOccupied;
	public bool RightOccupied;
}
