/// <summary>
/// HUD fade states: Idle is 0, then FadeIn is 1 and FadeOut is 2.
/// </summary>
public enum EHudFadeState
{
	Idle = 0,
	FadeIn,	
	FadeOut,
}
