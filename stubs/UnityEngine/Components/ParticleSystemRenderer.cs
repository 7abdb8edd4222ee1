// Stand-in for Unity's ParticleSystemRenderer: a Renderer beside a ParticleSystem, state only.
namespace UnityEngine
{
	public class ParticleSystemRenderer : Renderer
	{
	}
}
