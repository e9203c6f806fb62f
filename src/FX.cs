/// <summary>
/// Integer codes 0 through 9 naming ten visual effects, so other code can select an effect by
/// number.
/// </summary>
public class FX
{
	public const int FISHEYE = 0;
	public const int VORTEX = 1;
	public const int CONTRAST = 2;
	public const int SPRITEMAP = 3;
	public const int SCATTER = 4;
	public const int CLOSEUP = 5;
	public const int STRIPES = 6;
	public const int MAGNIFY = 7;
	public const int WIGGLE = 8;
	public const int TWIRL = 9;
}
