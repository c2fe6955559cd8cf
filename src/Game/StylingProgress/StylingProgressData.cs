/*
 * An empty class that holds no data and has no behaviour.
 */
namespace Game.StylingProgress
{
	public class StylingProgressData
	{
	}
}
