/// <summary>
/// States a character's power can put it in beside Player_Movement's own (-1 to 6), so their
/// values lie outside that range.
/// </summary>
public static class CharacterState {
	public const int airborne = 7;
	public const int flying = 8;
}
