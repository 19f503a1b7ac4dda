// Stands in for Unity's ParticleSystem: nothing is emitted or drawn; it keeps the module
// settings the game sets.

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[SerializeField] Vector3 shapeScale = new Vector3(1f, 1f, 1f);
		[SerializeField] Vector3 shapePosition = Vector3.zero;
		[SerializeField] bool emissionEnabled = true;
		[SerializeField] float rateOverTime = 10f;
		[SerializeField] float startSize = 1f;

		public ShapeModule shape { get { return new ShapeModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public MainModule main { get { return new MainModule(this); } }

		public bool enableEmission
		{
			get { return emissionEnabled; }
			set { emissionEnabled = value; }
		}

		public struct ShapeModule
		{
			readonly ParticleSystem ps;
			internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
			public Vector3 scale { get { return ps.shapeScale; } set { ps.shapeScale = value; } }
			public Vector3 position { get { return ps.shapePosition; } set { ps.shapePosition = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem ps;
			internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
			public float rateOverTime { get { return ps.rateOverTime; } set { ps.rateOverTime = value; } }
		}

		public struct MainModule
		{
			readonly ParticleSystem ps;
			internal MainModule(ParticleSystem ps) { this.ps = ps; }
			/// <summary>
			/// These are plain floats here; Unity's startSize and rateOverTime are MinMaxCurve
			/// values.
			/// </summary>
			public float startSize { get { return ps.startSize; } set { ps.startSize = value; } }
		}
	}
}
