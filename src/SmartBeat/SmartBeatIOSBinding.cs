/*
 * Declares an empty SmartBeatIOSBinding class with no members or behaviour.
 */
namespace SmartBeat
{
	public class SmartBeatIOSBinding
	{
	}
}
