// Stand-in for the Unity engine (UnityEngine.Renderer, MeshRenderer, SpriteRenderer): plain C# that does the real work; not Unity's code.

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material[] m_Materials = new Material[1];
		Material[] instances = new Material[1];

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { materials = new[] { value }; }
		}

		// The first read makes this renderer's own copy of the shared material; later reads return that copy.
		public Material material
		{
			get { return Instance(0); }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++)
					Instance(i);
				return (Material[])m_Materials.Clone();
			}
			set
			{
				m_Materials = (Material[])value.Clone();
				instances = new Material[value.Length];
			}
		}

		Material Instance(int i)
		{
			if (i >= m_Materials.Length)
				return null;
			Material m = m_Materials[i];
			if (m == null || ReferenceEquals(m, instances[i]))
				return m;
			m = new Material(m);
			m.name += " (Instance)";
			return m_Materials[i] = instances[i] = m;
		}

		// World-space box around the local bounds of what is drawn.
		public Bounds bounds
		{
			get
			{
				Bounds local;
				if (!LocalBounds(out local))
					return new Bounds(transform.position, Vector3.zero);
				Vector3 c = local.center, e = local.extents, min = Vector3.zero, max = Vector3.zero;
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
					min = i == 0 ? p : Vector3.Min(min, p);
					max = i == 0 ? p : Vector3.Max(max, p);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		internal virtual bool LocalBounds(out Bounds b)
		{
			b = default(Bounds);
			return false;
		}

		protected internal override void EngineCloned(Component source)
		{
			instances = new Material[m_Materials.Length];
		}
	}

	public class MeshRenderer : Renderer
	{
		internal override bool LocalBounds(out Bounds b)
		{
			TextMesh text = GetComponent<TextMesh>();
			MeshFilter filter = GetComponent<MeshFilter>();
			if (text != null)
				b = text.LocalBounds();
			else if (filter != null && filter.sharedMesh != null)
				b = filter.sharedMesh.bounds;
			else
				return base.LocalBounds(out b);
			return true;
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		internal override bool LocalBounds(out Bounds b)
		{
			if (sprite == null)
				return base.LocalBounds(out b);
			b = sprite.bounds;
			return true;
		}
	}
}
