// Stand-in for 2D Toolkit's tk2dSpriteCollectionSize: how texture pixels map to units. The only
// size src asks for is the tk2dCamera one, one pixel a unit, which CreateFromTexture assumes.
public class tk2dSpriteCollectionSize
{
	public static tk2dSpriteCollectionSize ForTk2dCamera()
	{
		return new tk2dSpriteCollectionSize();
	}
}
