using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace App
{
	/// <summary>
	/// The lit 3D effect of the scene and of scene text, built on MonoGame's BasicEffect. Besides
	/// BasicEffect's directional light 0 it has one point light. BasicEffect has no point lights,
	/// so ApplyChanges turns it into directional light 1, pointing from the origin of the current
	/// world transform to the light (the way the game gives the directional light's direction, such
	/// as (50,50,100)), with its colour scaled by the attenuation at that distance.
	/// </summary>
	public class LightingEffect : BasicEffect
	{
		private readonly PointLight pointLight = new PointLight();

		public LightingEffect(GraphicsDevice device)
			: base(device)
		{
			this.DirectionalLight1.Enabled = false;
			this.DirectionalLight2.Enabled = false;
		}

		public void SetTexture(Texture2D texture)
		{
			this.Texture = texture;
		}

		public void SetTextureEnabled(bool enabled)
		{
			this.TextureEnabled = enabled;
		}

		public void SetVertexColourEnabled(bool enabled)
		{
			this.VertexColorEnabled = enabled;
		}

		public void SetDiffuseColour(Vector3 colour)
		{
			this.DiffuseColor = colour;
		}

		public void SetEmissiveColour(Vector3 colour)
		{
			this.EmissiveColor = colour;
		}

		public void SetSpecularColour(Vector3 colour)
		{
			this.SpecularColor = colour;
		}

		public void SetSpecularPower(float power)
		{
			this.SpecularPower = power;
		}

		public void SetAlpha(float alpha)
		{
			this.Alpha = alpha;
		}

		public PointLight GetPointLight()
		{
			return this.pointLight;
		}

		/// <summary>
		/// Brings the point light up to date with the current world transform. Call it after the
		/// world matrix and the light are set and before the passes are applied.
		/// </summary>
		public void ApplyChanges()
		{
			DirectionalLight target = this.DirectionalLight1;
			if (!this.pointLight.Enabled)
			{
				target.Enabled = false;
				return;
			}
			Vector3 toLight = this.pointLight.Position - this.World.Translation;
			float distance = toLight.Length();
			if (distance <= 0f)
			{
				toLight = new Vector3(0f, 0f, 1f);
				distance = 0f;
			}
			else
			{
				toLight /= distance;
			}
			float attenuation = this.pointLight.GetAttenuation(distance);
			target.Direction = toLight;
			target.DiffuseColor = this.pointLight.Diffuse * attenuation;
			target.SpecularColor = Vector3.Zero;
			target.Enabled = attenuation > 0f;
		}

		/// <summary>
		/// A point light's settings. A range of zero or less means no range limit. Falloff is kept
		/// for the settings but has no effect on a point light.
		/// </summary>
		public class PointLight
		{
			public bool Enabled;
			public Vector3 Diffuse = new Vector3(0.8f);
			public Vector3 Position = new Vector3(0f, 0f, 10f);
			public float Range = -1f;
			public float Falloff = 1f;
			public float AttenuationConstant = 1f;
			public float AttenuationLinear;

			public void SetEnabled(bool enabled)
			{
				this.Enabled = enabled;
			}

			public void SetDiffuseColour(Vector3 colour)
			{
				this.Diffuse = colour;
			}

			public void SetPosition(Vector3 position)
			{
				this.Position = position;
			}

			public void SetAttenuation(float range, float falloff, float constant, float linear)
			{
				this.Range = range;
				this.Falloff = falloff;
				this.AttenuationConstant = constant;
				this.AttenuationLinear = linear;
			}

			/// <summary>
			/// 1 / (constant + linear * distance), or 0 beyond the range.
			/// </summary>
			public float GetAttenuation(float distance)
			{
				if (this.Range > 0f && distance > this.Range)
				{
					return 0f;
				}
				float divisor = this.AttenuationConstant + this.AttenuationLinear * distance;
				if (divisor <= 0f)
				{
					return 1f;
				}
				return Math.Min(1f, 1f / divisor);
			}
		}
	}
}
