// Stand-in for Unity's AsyncOperation: the work is done at once here.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
	}
}
