// Stand-ins for Unity's renderers, materials, shaders, sprites and textures: they hold their values
// (sorting layer, shader, colour, size); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] Material m_SharedMaterial;
		[SerializeField] string m_SortingLayerName = "Default";
		Own m_Own;

		// [Serializable] with no serialized fields, so a copy made by Instantiate makes its own material.
		[Serializable]
		sealed class Own
		{
			internal Material material;
		}

		public string sortingLayerName
		{
			get { return m_SortingLayerName; }
			set { m_SortingLayerName = value; }
		}

		/// <summary>The renderer's own copy of its material, made on first use as Unity does.</summary>
		public Material material
		{
			get
			{
				if (m_Own == null)
					m_Own = new Own();
				if (m_Own.material == null)
					m_Own.material = new Material { name = m_SharedMaterial != null ? m_SharedMaterial.name + " (Instance)" : "Default-Material", shader = m_SharedMaterial != null ? m_SharedMaterial.shader : null };
				return m_Own.material;
			}
			set
			{
				if (m_Own == null)
					m_Own = new Own();
				m_Own.material = value;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField] Color m_Color = Color.white;

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
	}

	public class Material : Object
	{
		public Shader shader { get; set; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		static Shader()
		{
			Engine.Resetting += found.Clear;
		}

		/// <summary>One Shader object per name, so a found shader compares equal to the next find of it.</summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s))
				found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Sprite : Object
	{
	}

	public class Texture : Object
	{
		public virtual int width { get; internal set; }
		public virtual int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}
	}

	public enum TextureFormat
	{
		DXT1 = 10
	}
}
