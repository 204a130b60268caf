// Stand-in for Unity's renderers, particles and projector: they keep their state, nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mMaterials = { new Material() };

		public Material[] materials { get { return mMaterials; } }
		public Material material { get { return mMaterials[0]; } set { mMaterials[0] = value; } }

		// each copy gets its own materials, as Unity's renderer.material does
		internal override void AfterClone()
		{
			base.AfterClone();
			mMaterials = System.Array.ConvertAll(mMaterials, _m => _m == null ? null : new Material(_m));
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5;
		public float startWidth = 1;
		public float endWidth = 1;
	}

	public struct Particle
	{
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;

		// no particle is simulated
		public Particle[] particles { get { return new Particle[0]; } }

		public void ClearParticles()
		{
		}
	}

	public class Projector : Behaviour
	{
	}
}
