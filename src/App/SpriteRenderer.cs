/*
 * Keeps the drawing state of an XNA/MonoGame game and hands it to a SpriteBatch and a lighting
 * effect: blend, culling, scissor crop, depth, lighting, matrices, viewport and camera. Setters
 * first store a value in a field and then, if the lighting effect or graphics device exists, push
 * it there, so a recreated effect can be refilled from the fields. BeginSpriteBatch reads the
 * blend, rasterizer, depth and crop fields, so setters that change them while a batch runs end the
 * batch and begin it again. PrepareFrame and FinishFrame must be paired, as must the matrix and
 * transform pushes and pops. RenderScope wraps all these steps in one using block.
 */
using System;
using System.Collections.Generic;
using Core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace App
{
	public class SpriteRenderer
	{
		/// <summary>
		/// One of the two point-light records held in pointLights. Only slot 0 is passed to the
		/// effect by ApplyPointLight and ApplyPointLightAttenuation; slot 1 is stored in the array
		/// and nothing more.
		/// </summary>
		public struct LightSlot
		{
			public Microsoft.Xna.Framework.Vector3 Position;

			public Microsoft.Xna.Framework.Vector3 Diffuse;

			public float AttenuationConstant;

			public float AttenuationLinear;

			public float AttenuationQuadratic;

			public float Range;

			public float Falloff;
		}

		/// <summary>
		/// Data for the effect's DirectionalLight0, copied there by ApplyPrimaryLight. Every setter
		/// in this class that changes Direction normalises it first.
		/// </summary>
		public struct PrimaryLight
		{
			public Microsoft.Xna.Framework.Vector3 DiffuseColour;

			public Microsoft.Xna.Framework.Vector3 SpecularColour;

			public Microsoft.Xna.Framework.Vector3 Direction;
		}

		/// <summary>
		/// SetLightingMode accepts only Directional and Ambient; the other value is logged and
		/// ignored there.
		/// </summary>
		public enum LightingMode
		{
			Directional,
			Ambient,
			Point
		}

		/// <summary>
		/// Each value's ordinal indexes blendStates, which has BlendModeCount (37) slots, one per
		/// member. The factors each mode really uses are the ones picked in CreateBlendState.
		/// </summary>
		public enum BlendMode
		{
			AlphaBlend,
			AlphaOpaqueSource,
			AlphaSourceFade,
			InverseAlphaBlend,
			SourceAlphaAdd,
			SourceAlphaInvert,
			ScreenBlend,
			ZeroSourceBlend,
			DestinationAlphaBlend,
			SourceAlphaMultiply,
			ZeroBlend,
			InverseDestinationBlend,
			InverseSourceBlend,
			SourceColorBlend,
			OneInverseBlend,
			DestinationColorBlend,
			SourceColorZero,
			ZeroInverseDestination,
			AlphaDestinationAdd,
			AlphaDestinationFade,
			AlphaInverseFade,
			AlphaSaturate,
			AlphaFactorBlend,
			InverseDestinationColor,
			InverseDestinationSource,
			DestinationZero,
			DestinationSourceAlpha,
			DestinationSourceInvert,
			DestinationSourceMultiply,
			DestinationSourceFade,
			DestinationSourceInverseFade,
			DestinationAdditive,
			DestinationOneInverse,
			SourceAlphaDestination,
			SourceAlphaFade,
			InverseSourceAlphaBlend,
			SourceAlphaInverseFade
		}

		/// <summary>
		/// Changes the renderer's state for drawing in its constructor and records which changes it
		/// made itself. Dispose undoes only those, in reverse order, so a state the caller had
		/// already set stays as it was. Meant for a using block, as in RenderOffscreen.
		/// </summary>
		public class RenderScope : IDisposable
		{
			private SpriteRenderer renderer;

			/// <summary>
			/// Set only when the constructor replaced a non-default viewport; null means there is
			/// no viewport to put back.
			/// </summary>
			private Viewport? savedViewport;

			/// <summary>
			/// Flags like this one are true only when this scope changed the state. The two
			/// lighting flags exclude each other, because the constructor calls only one of the two
			/// Try methods.
			/// </summary>
			private bool lightingWasEnabled;

			private bool frameWasPrepared;

			private bool lightingWasDisabled;

			private bool blendWasEnabled;

			private bool batchWasBegun;

			public RenderScope(SpriteRenderer owner, bool disableLighting, bool useDefaultViewport, bool useBlend)
			{
				renderer = owner;
				// With a null owner the scope does nothing, and Dispose returns at once because
				// renderer is null.
				if (renderer == null)
				{
					Log2.ReportIncorrectParameters(null);
					return;
				}
				// Returning here leaves every flag false and savedViewport null, so Dispose runs
				// but undoes nothing.
				if (!renderer.IsDeviceReady())
				{
					Log2.Error("Cannot render now.");
					return;
				}
				// Example: the active viewport is a 320x180 picture in the picture and
				// useDefaultViewport is true. That rectangle is saved, the full default viewport
				// is applied, and Dispose puts the 320x180 one back.
				if (useDefaultViewport && !owner.viewportIsDefault)
				{
					savedViewport = owner.GetCurrentViewport();
					owner.ResetViewportToDefault();
				}
				// This forces lighting to the state asked for. The Try methods return true only
				// when the state really flipped, and only then is the change undone later.
				if (disableLighting)
				{
					lightingWasDisabled = renderer.TryDisableLighting();
				}
				else
				{
					lightingWasEnabled = renderer.TryEnableLighting();
				}
				// An already active blend mode is kept, whatever it is. Only when blending is off
				// does the scope switch to AlphaBlend, and Dispose then turns blending off again.
				if (useBlend && !renderer.IsBlendActive())
				{
					renderer.ResetBlendMode();
					blendWasEnabled = true;
				}
				// TryPrepare returns false when a frame is already prepared, so in nested scopes
				// only the outermost one finishes the frame. The batch is begun last so that it
				// picks up the blend, depth and rasterizer state set above.
				frameWasPrepared = renderer.TryPrepare(disableLighting);
				batchWasBegun = renderer.TryBeginSpriteBatch();
			}

			/// <summary>
			/// The batch is ended first because FinishFrame refuses to run while rendering, and
			/// DisableBlend would otherwise end and restart the batch. The viewport goes back last,
			/// after the frame's matrices are popped.
			/// </summary>
			public void Dispose()
			{
				if (renderer == null)
				{
					return;
				}
				if (batchWasBegun)
				{
					renderer.EndSpriteBatch();
				}
				if (frameWasPrepared)
				{
					renderer.FinishFrame();
				}
				if (blendWasEnabled)
				{
					renderer.DisableBlend();
				}
				if (lightingWasEnabled)
				{
					renderer.DisableLighting();
				}
				else if (lightingWasDisabled)
				{
					renderer.EnableLighting();
				}
				if (savedViewport.HasValue)
				{
					renderer.SetViewport(savedViewport.Value);
				}
			}
		}

		private AppGame game;

		private ScreenScaler screenScaler;

		private SpriteBatch spriteBatch;

		/// <summary>
		/// Null until EnsureEffect manages to create it on a ready device. EnsureEffectReady(true)
		/// drops it on unload and in the finaliser. Lighting and matrix setters keep their values
		/// in fields, so ConfigureEffect and OnContentLoaded can refill a new effect.
		/// </summary>
		internal LightingEffect lightingEffect;

		/// <summary>
		/// depthEnabled gates the depth switches: EnableDepthState and DisableDepthState act only
		/// while it is true. depthActive records which of the two depth states was last applied to
		/// the device.
		/// </summary>
		private bool depthEnabled;

		private bool lightingEnabled;

		private bool depthActive;

		/// <summary>
		/// flipCulling takes priority and selects no culling. Otherwise clockwiseCulling true culls
		/// counter-clockwise faces, and false culls clockwise ones. UpdateRasterizerState turns the
		/// pair into one of the preset states.
		/// </summary>
		private bool flipCulling;

		private bool clockwiseCulling;

		private Color clearColour;

		/// <summary>
		/// True between BeginSpriteBatch and EndSpriteBatch. Setters for state that Begin reads
		/// check it and restart the batch so that the change takes effect.
		/// </summary>
		private bool rendering;

		private BlendMode blendMode;

		/// <summary>
		/// When false, BeginSpriteBatch uses BlendState.NonPremultiplied instead of the cached
		/// state for blendMode; blendMode itself is kept.
		/// </summary>
		private bool blendActive;

		/// <summary>
		/// Selects one of the scissor rasterizer presets and makes BeginSpriteBatch apply cropRect
		/// as the device's scissor rectangle.
		/// </summary>
		private bool cropActive;

		private ManagedTexture offscreenTarget;

		private RasterizerState rasterizerState;

		/// <summary>
		/// Six preset rasterizer states built once. UpdateRasterizerState only picks one of them by
		/// reference, so a new combination of settings needs a new preset here.
		/// </summary>
		private RasterizerState cullCounterClockwise = new RasterizerState
		{
			CullMode = CullMode.CullCounterClockwiseFace
		};

		private RasterizerState cullClockwise = new RasterizerState
		{
			CullMode = CullMode.CullClockwiseFace
		};

		private RasterizerState cullNone = new RasterizerState
		{
			CullMode = CullMode.None
		};

		private RasterizerState scissorCullCounterClockwise = new RasterizerState
		{
			ScissorTestEnable = true,
			CullMode = CullMode.CullCounterClockwiseFace
		};

		private RasterizerState scissorCullClockwise = new RasterizerState
		{
			ScissorTestEnable = true,
			CullMode = CullMode.CullClockwiseFace
		};

		private RasterizerState scissorCullNone = new RasterizerState
		{
			ScissorTestEnable = true,
			CullMode = CullMode.None
		};

		/// <summary>
		/// Equals the number of BlendMode members. SetBlendMode rejects any value outside 0..36.
		/// </summary>
		private const int BlendModeCount = 37;

		/// <summary>
		/// Lazily filled cache: SetBlendMode creates a mode's BlendState the first time the mode is
		/// selected, and reuses it after that.
		/// </summary>
		private BlendState[] blendStates;

		/// <summary>
		/// Starts as None. The depth switches set it to null, and BeginSpriteBatch passes that null
		/// on to SpriteBatch.Begin, which then uses its own default.
		/// </summary>
		private DepthStencilState depthStencilState = DepthStencilState.None;

		private static DateTime? lastInvalidBlendWarning;

		public SpriteBatch GetSpriteBatch()
		{
			return spriteBatch;
		}

		/// <summary>
		/// A single save slot shared by every instance, since these fields are static.
		/// SwapBlendState refuses a second save until the first one has been restored.
		/// </summary>
		private static bool blendStateSaved;

		private static bool savedBlendActive;

		private static BlendMode savedBlendMode;

		/// <summary>
		/// Set when EnableCrop had to restart a running batch; DisableCrop restarts the batch only
		/// when this flag is set and a batch is running.
		/// </summary>
		private bool cropRestartedBatch;

		/// <summary>
		/// The device's scissor rectangle just before BeginSpriteBatch applied cropRect;
		/// EndSpriteBatch writes it back.
		/// </summary>
		private Rectangle savedScissorRect;

		/// <summary>
		/// Stored in device pixels, already rounded by SetCropRectangle.
		/// </summary>
		private Rectangle cropRect;

		public const int MaxLights = 2;

		public const int Unset = -1;

		public const int Invalid = -1;

		private Vector3 ambientColour;

		private Vector3 diffuseColour;

		private Vector3 emissiveColour;

		private Vector3 specularColour;

		private float specularPower;

		private float alpha;

		private LightingMode lightingMode;

		private PrimaryLight primaryLight;

		private int lightingModeIndex;

		private float fieldOfViewDegrees;

		private float fieldOfViewRadians;

		private float aspectRatio;

		private float nearPlane;

		private float farPlane;

		private bool framePrepared;

		/// <summary>
		/// After each PushMatrices, this equals the depth of the projection, view and world stacks,
		/// which move together. transformStackLevel tracks transformStack in the same way.
		/// </summary>
		private int matrixStackLevel;

		private int transformStackLevel;

		private Matrix projection;

		private Matrix view;

		/// <summary>
		/// Recomputed by UpdateView each time view changes through the class's own setters.
		/// UnprojectWithOptionalViewport reads its rotation rows and translation row. Writing view
		/// through GetViewRef leaves this value stale.
		/// </summary>
		private Matrix inverseView;

		private Matrix world;

		private readonly float maxSafeValue = (float)Math.Sqrt(float.MaxValue);

		private LightSlot[] pointLights = new LightSlot[2];

		private List<Matrix> projectionStack = new List<Matrix>();

		private List<Matrix> viewStack = new List<Matrix>();

		private List<Matrix> worldStack = new List<Matrix>();

		private List<Matrix> transformStack = new List<Matrix>();

		private bool savedLightingEnabled;

		private Viewport defaultViewport;

		/// <summary>
		/// Public field: writing it directly changes neither the device nor viewportIsDefault nor
		/// the scale vectors. The Set methods here update all three.
		/// </summary>
		public Viewport ActiveViewport;

		/// <summary>
		/// When true, GetCurrentViewport returns defaultViewport instead of ActiveViewport, and
		/// SetCropRect treats coordinates as whole-screen ones.
		/// </summary>
		private bool viewportIsDefault;

		/// <summary>
		/// Limits the disposed-SpriteBatch error in BeginSpriteBatch to one entry every five
		/// seconds.
		/// </summary>
		private DateTime lastDisposedWarning = DateTime.MinValue;

		public Viewport SavedViewport;

		public bool ViewportSaved;

		/// <summary>
		/// Active viewport size divided by the current screen size; the inverse scale is the
		/// reciprocal. UpdateViewportScale keeps both in step.
		/// </summary>
		public Vector2 ViewportScale = Vector2.One;

		public Vector2 ViewportInverseScale = Vector2.One;

		/// <summary>
		/// Order matters here. The viewports are set up first from the screen scaler. The blend
		/// cache must exist before ResetBlendMode indexes it. No SpriteBatch or effect is created;
		/// CreateSpriteBatch and the content-load handler do that once a device exists.
		/// </summary>
		public SpriteRenderer(AppGame owner)
		{
			game = owner;
			screenScaler = owner.GetGameData();
			InitialiseViewports();
			InitialiseMatrices();
			depthEnabled = true;
			lightingEnabled = true;
			depthActive = true;
			flipCulling = false;
			clockwiseCulling = true;
			clearColour = Color.Black;
			rendering = false;
			blendMode = BlendMode.AlphaBlend;
			blendActive = false;
			cropActive = false;
			CreateBlendStateCache();
			ResetBlendMode();
			InitialiseLighting();
			UpdateRasterizerState();
			game.AddContentLoadHandler(new AppGame.ContentLoadHandler(OnContentLoaded));
			game.AddUnloadHandler(new AppGame.UnloadHandler(OnUnload));
		}

		/// <summary>
		/// Creates the effect if the device is ready and hands it the stored matrices. It returns
		/// true whether or not the effect exists.
		/// </summary>
		private bool OnContentLoaded()
		{
			if (EnsureEffectReady(false))
			{
				lightingEffect.Projection = projection;
				lightingEffect.View = view;
				lightingEffect.World = world;
			}
			return true;
		}

		private void OnUnload()
		{
			EnsureEffectReady(true);
		}

		~SpriteRenderer()
		{
			ReleaseEffect();
		}

		/// <summary>
		/// Needs game.GraphicsDevice to exist. The device state set up afterwards assumes the new
		/// batch is not running.
		/// </summary>
		internal void CreateSpriteBatch()
		{
			spriteBatch = new SpriteBatch(game.GraphicsDevice);
			InitialiseDeviceState();
		}

		/// <summary>
		/// Each flag is first set to the opposite of what is wanted, so that the guarded call after
		/// it really acts. lightingEnabled false makes EnableLighting turn lighting on.
		/// depthEnabled false makes SetDepthEnabled(false) write DepthStencilState.None. Blend is
		/// flipped so that SetBlendMode or DisableBlend re-applies the current blend state instead
		/// of returning early.
		/// </summary>
		private void InitialiseDeviceState()
		{
			ResetDefaults();
			EnsureEffect(true);
			depthEnabled = false;
			lightingEnabled = false;
			EnableLighting();
			SetDepthEnabled(depthEnabled);
			if (blendActive)
			{
				blendActive = false;
				SetBlendMode(blendMode);
			}
			else
			{
				blendActive = true;
				DisableBlend();
			}
			UpdateRasterizerState();
		}

		/// <summary>
		/// Resets the viewport flag, matrix stack levels, lighting, depth and culling flags. Blend
		/// and crop are left alone.
		/// </summary>
		private void ResetDefaults()
		{
			MarkViewportDefault();
			ResetMatrixStacks();
			lightingEnabled = true;
			depthActive = true;
			flipCulling = false;
			clockwiseCulling = true;
			rendering = false;
			UpdateRasterizerState();
			EnsureEffect(true);
		}

		/// <summary>
		/// An existing effect is reconfigured only on request. A failed creation is logged and
		/// returns false, and the next call tries again.
		/// </summary>
		private bool EnsureEffect(bool reconfigure = false)
		{
			if (lightingEffect != null)
			{
				if (reconfigure)
				{
					ConfigureEffect();
				}
				return true;
			}
			if (!IsDeviceReady())
			{
				return false;
			}
			try
			{
				lightingEffect = new LightingEffect(game.GraphicsDevice);
			}
			catch (Exception ex)
			{
				Log2.LogException(ex, null);
				return false;
			}
			ConfigureEffect();
			return true;
		}

		/// <summary>
		/// Vertex colours are turned on and textures off before the stored lighting values are
		/// replayed into the effect.
		/// </summary>
		private void ConfigureEffect()
		{
			if (lightingEffect == null)
			{
				Log2.ReportDoesNotExist(null);
				return;
			}
			lightingEffect.SetVertexColourEnabled(true);
			lightingEffect.SetTextureEnabled(false);
			ApplyLightingSettings();
		}

		/// <summary>
		/// Ignored while no effect exists. A null texture turns texturing off instead of binding
		/// null while texturing stays on.
		/// </summary>
		internal void SetTexture(Texture2D texture)
		{
			if (lightingEffect == null)
			{
				return;
			}
			if (texture == null)
			{
				ClearTexture();
				return;
			}
			lightingEffect.SetTextureEnabled(true);
			lightingEffect.SetTexture(texture);
		}

		internal void ClearTexture()
		{
			if (lightingEffect != null)
			{
				lightingEffect.SetTextureEnabled(false);
				lightingEffect.SetTexture(null);
			}
		}

		public void FlushEffect()
		{
			if (lightingEffect != null)
			{
				lightingEffect.ApplyChanges();
			}
		}

		/// <summary>
		/// Example: crop on, flip off, clockwise on gives scissorCullCounterClockwise. The choice
		/// is read at the next BeginSpriteBatch, so a running batch keeps the old state until it
		/// restarts.
		/// </summary>
		private void UpdateRasterizerState()
		{
			if (cropActive)
			{
				if (flipCulling)
				{
					rasterizerState = scissorCullNone;
				}
				else if (clockwiseCulling)
				{
					rasterizerState = scissorCullCounterClockwise;
				}
				else
				{
					rasterizerState = scissorCullClockwise;
				}
			}
			else if (flipCulling)
			{
				rasterizerState = cullNone;
			}
			else if (clockwiseCulling)
			{
				rasterizerState = cullCounterClockwise;
			}
			else
			{
				rasterizerState = cullClockwise;
			}
		}

		internal void OnResetComplete()
		{
		}

		public void SetClearColour(in Engine.ColourRGB col)
		{
			clearColour = new Color(col.R, col.G, col.B);
		}

		public void SetClearColour(float red, float green, float blue)
		{
			clearColour = new Color(red, green, blue);
		}

		public Engine.ColourRGB GetClearColour()
		{
			return XnaColourExtensions.ToColourRGB(clearColour);
		}

		/// <summary>
		/// Turns the stored bytes back into 0..1 values; a red byte of 128 gives 128/255 ≈ 0.502.
		/// </summary>
		public void GetClearColourComponents(out float red, out float green, out float blue)
		{
			red = clearColour.R / 255f;
			green = clearColour.G / 255f;
			blue = clearColour.B / 255f;
		}

		/// <summary>
		/// With restore, the previous colour is converted to ColourRGB and set back after the
		/// clear, so later ClearScreen calls use the old colour again.
		/// </summary>
		public void ClearWithColour(in Engine.ColourRGB col, bool restore = false)
		{
			if (restore)
			{
				Color color = clearColour;
				SetClearColour(col);
				ClearScreen();
				Engine.ColourRGB colourRGB = XnaColourExtensions.ToColourRGB(color);
				SetClearColour(colourRGB);
			}
			else
			{
				SetClearColour(col);
				ClearScreen();
			}
		}

		/// <summary>
		/// The choice goes by the depth flags: with depth both enabled and active, ClearDepthBuffer
		/// is called; otherwise the colour buffer is cleared with clearColour.
		/// </summary>
		public void ClearScreen()
		{
			if (depthEnabled && depthActive)
			{
				ClearDepthBuffer();
			}
			else
			{
				ClearColourBuffer();
			}
		}

		public void ClearDepthBuffer()
		{
			Log2.ReportNotImplemented(null);
		}

		public void ClearDepth()
		{
			// With ClearOptions.DepthBuffer only, the colour argument has no effect. Depth is
			// cleared to 1 and stencil to 0.
			game.GraphicsDevice.Clear(ClearOptions.DepthBuffer, clearColour, 1f, 0);
		}

		public void ClearColourBuffer()
		{
			game.GraphicsDevice.Clear(clearColour);
		}

		public void ClearWithoutColour()
		{
			Log2.ReportNotImplemented(null);
		}

		public void SetDebugOverlay(bool enabled)
		{
			if (enabled)
			{
				Log2.WarnNotImplemented(null);
			}
		}

		/// <summary>
		/// On disable, both flags are set true for a moment so that DisableDepthState's guard lets
		/// it write DepthStencilState.None. Both are then set false, so later depth switches do
		/// nothing. On enable, depthActive is set false so that EnableDepthState's guard passes.
		/// </summary>
		public void SetDepthEnabled(bool enabled)
		{
			if (!enabled)
			{
				depthEnabled = true;
				depthActive = true;
				DisableDepthState();
				depthEnabled = false;
				depthActive = false;
			}
			else
			{
				depthEnabled = true;
				depthActive = false;
				EnableDepthState();
			}
		}

		/// <summary>
		/// Reports depthActive, the depth state last applied, and not the depthEnabled gate.
		/// </summary>
		public bool IsDepthEnabled()
		{
			return depthActive;
		}

		public void EnableDepthState()
		{
			if (depthEnabled && !depthActive)
			{
				depthStencilState = null;
				if (game.GraphicsDevice != null)
				{
					game.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
				}
				depthActive = true;
			}
		}

		public void DisableDepthState()
		{
			if (depthEnabled && depthActive)
			{
				depthStencilState = null;
				if (game.GraphicsDevice != null)
				{
					game.GraphicsDevice.DepthStencilState = DepthStencilState.None;
				}
				depthActive = false;
			}
		}

		/// <summary>
		/// Returns true only when it turned depth off, so the caller knows whether to turn it back
		/// on.
		/// </summary>
		public bool TryDisableDepth()
		{
			if (!depthEnabled)
			{
				return false;
			}
			if (!depthActive)
			{
				return false;
			}
			DisableDepthState();
			return true;
		}

		private void CreateBlendStateCache()
		{
			blendStates = new BlendState[BlendModeCount];
		}

		/// <summary>
		/// The same factor pair is used for both colour and alpha, combined by Add. Example,
		/// AlphaBlend: result = source × sourceAlpha + destination × (1 − sourceAlpha), so a source
		/// alpha of 0.25 gives 25% source and 75% destination. Each BlendMode member has its own
		/// case.
		/// </summary>
		public BlendState CreateBlendState(BlendMode mode)
		{
			Blend blend;
			Blend blend2;
			switch (mode)
			{
			case BlendMode.AlphaBlend:
				blend = Blend.SourceAlpha;
				blend2 = Blend.InverseSourceAlpha;
				break;
			case BlendMode.AlphaOpaqueSource:
				blend = Blend.SourceAlpha;
				blend2 = Blend.SourceAlpha;
				break;
			case BlendMode.AlphaSourceFade:
				blend = Blend.SourceAlpha;
				blend2 = Blend.DestinationColor;
				break;
			case BlendMode.InverseAlphaBlend:
				blend = Blend.One;
				blend2 = Blend.SourceAlpha;
				break;
			case BlendMode.SourceAlphaAdd:
				blend = Blend.SourceColor;
				blend2 = Blend.SourceAlpha;
				break;
			case BlendMode.SourceAlphaInvert:
				blend = Blend.SourceColor;
				blend2 = Blend.InverseSourceColor;
				break;
			case BlendMode.ScreenBlend:
				blend = Blend.InverseSourceColor;
				blend2 = Blend.InverseSourceColor;
				break;
			case BlendMode.ZeroSourceBlend:
				blend = Blend.One;
				blend2 = Blend.InverseSourceAlpha;
				break;
			case BlendMode.DestinationAlphaBlend:
				blend = Blend.SourceAlpha;
				blend2 = Blend.One;
				break;
			case BlendMode.SourceAlphaMultiply:
				blend = Blend.SourceColor;
				blend2 = Blend.InverseSourceAlpha;
				break;
			case BlendMode.ZeroBlend:
				blend = Blend.One;
				blend2 = Blend.One;
				break;
			case BlendMode.InverseDestinationBlend:
				blend = Blend.InverseSourceAlpha;
				blend2 = Blend.One;
				break;
			case BlendMode.InverseSourceBlend:
				blend = Blend.InverseSourceColor;
				blend2 = Blend.One;
				break;
			case BlendMode.SourceColorBlend:
				blend = Blend.SourceColor;
				blend2 = Blend.One;
				break;
			case BlendMode.OneInverseBlend:
				blend = Blend.Zero;
				blend2 = Blend.InverseSourceColor;
				break;
			case BlendMode.DestinationColorBlend:
				blend = Blend.InverseSourceAlpha;
				blend2 = Blend.SourceAlpha;
				break;
			case BlendMode.SourceColorZero:
				blend = Blend.SourceColor;
				blend2 = Blend.One;
				break;
			case BlendMode.ZeroInverseDestination:
				blend = Blend.One;
				blend2 = Blend.InverseSourceColor;
				break;
			case BlendMode.AlphaDestinationAdd:
				blend = Blend.SourceAlpha;
				blend2 = Blend.SourceColor;
				break;
			case BlendMode.AlphaDestinationFade:
				blend = Blend.SourceAlpha;
				blend2 = Blend.InverseDestinationColor;
				break;
			case BlendMode.AlphaInverseFade:
				blend = Blend.SourceAlpha;
				blend2 = Blend.DestinationAlpha;
				break;
			case BlendMode.AlphaSaturate:
				blend = Blend.SourceAlpha;
				blend2 = Blend.InverseDestinationAlpha;
				break;
			case BlendMode.AlphaFactorBlend:
				blend = Blend.SourceAlpha;
				blend2 = Blend.SourceAlphaSaturation;
				break;
			case BlendMode.InverseDestinationColor:
				blend = Blend.InverseDestinationAlpha;
				blend2 = Blend.InverseSourceAlpha;
				break;
			case BlendMode.InverseDestinationSource:
				blend = Blend.InverseDestinationAlpha;
				blend2 = Blend.SourceAlpha;
				break;
			case BlendMode.DestinationZero:
				blend = Blend.InverseDestinationAlpha;
				blend2 = Blend.One;
				break;
			case BlendMode.DestinationSourceAlpha:
				blend = Blend.InverseDestinationAlpha;
				blend2 = Blend.SourceColor;
				break;
			case BlendMode.DestinationSourceInvert:
				blend = Blend.InverseDestinationAlpha;
				blend2 = Blend.InverseSourceColor;
				break;
			case BlendMode.DestinationSourceMultiply:
				blend = Blend.InverseDestinationAlpha;
				blend2 = Blend.DestinationColor;
				break;
			case BlendMode.DestinationSourceFade:
				blend = Blend.InverseDestinationAlpha;
				blend2 = Blend.InverseDestinationColor;
				break;
			case BlendMode.DestinationSourceInverseFade:
				blend = Blend.InverseDestinationAlpha;
				blend2 = Blend.DestinationAlpha;
				break;
			case BlendMode.DestinationAdditive:
				blend = Blend.InverseDestinationAlpha;
				blend2 = Blend.InverseDestinationAlpha;
				break;
			case BlendMode.DestinationOneInverse:
				blend = Blend.InverseDestinationAlpha;
				blend2 = Blend.Zero;
				break;
			case BlendMode.SourceAlphaDestination:
				blend = Blend.DestinationColor;
				blend2 = Blend.One;
				break;
			case BlendMode.SourceAlphaFade:
				blend = Blend.InverseDestinationColor;
				blend2 = Blend.SourceColor;
				break;
			case BlendMode.InverseSourceAlphaBlend:
				blend = Blend.SourceAlphaSaturation;
				blend2 = Blend.InverseSourceAlpha;
				break;
			case BlendMode.SourceAlphaInverseFade:
				blend = Blend.InverseDestinationColor;
				blend2 = Blend.InverseSourceColor;
				break;
			default:
				// Any value outside the enum gets a new BlendState with the library's default
				// settings, after the error is logged.
				Log2.Error("Unsupported type " + mode);
				return new BlendState();
			}
			return new BlendState
			{
				AlphaSourceBlend = blend,
				AlphaDestinationBlend = blend2,
				AlphaBlendFunction = BlendFunction.Add,
				ColorSourceBlend = blend,
				ColorDestinationBlend = blend2,
				ColorBlendFunction = BlendFunction.Add
			};
		}

		public void ResetBlendMode()
		{
			SetBlendMode(BlendMode.AlphaBlend);
		}

		/// <summary>
		/// An out-of-range mode is only warned about, and the current state stays. Selecting the
		/// mode that is already active returns early.
		/// </summary>
		public void SetBlendMode(BlendMode mode)
		{
			if (mode >= BlendMode.AlphaBlend && (int)mode < BlendModeCount)
			{
				if (blendActive && blendMode == mode)
				{
					return;
				}
				// While a batch runs, an error is logged, yet the batch is still ended, the mode
				// switched and the batch begun again, so the new blend takes effect for the draws
				// that follow.
				if (rendering)
				{
					Log2.Error("Do not call when rendering");
					EndSpriteBatch();
					blendMode = mode;
					blendActive = true;
					if (blendStates[(int)blendMode] == null)
					{
						blendStates[(int)blendMode] = CreateBlendState(blendMode);
					}
					BeginSpriteBatch();
				}
				else
				{
					blendMode = mode;
					blendActive = true;
					if (blendStates[(int)blendMode] == null)
					{
						blendStates[(int)blendMode] = CreateBlendState(blendMode);
					}
				}
			}
			else
			{
				Log2.ThrottledNoteWarning(ref lastInvalidBlendWarning, 1.0, "Invalid Blending Type: " + mode);
			}
		}

		/// <summary>
		/// Same restart rule as SetBlendMode. blendMode is kept, so a later SetBlendMode with that
		/// mode is not skipped, because blendActive is now false.
		/// </summary>
		public void DisableBlend()
		{
			if (blendActive)
			{
				if (rendering)
				{
					Log2.Error("Do not call when rendering");
					EndSpriteBatch();
					blendActive = false;
					BeginSpriteBatch();
				}
				else
				{
					blendActive = false;
				}
			}
		}

		public bool IsBlendActive()
		{
			return blendActive;
		}

		/// <summary>
		/// The return value repeats active, so the method can be used directly in a condition.
		/// </summary>
		public bool GetBlendState(out bool active, out BlendMode mode)
		{
			active = blendActive;
			mode = blendMode;
			return blendActive;
		}

		/// <summary>
		/// With active false, the mode is stored without turning blending on, so the state matches
		/// what GetBlendState reported.
		/// </summary>
		public void RestoreBlendState(bool active, BlendMode mode)
		{
			if (active)
			{
				SetBlendMode(mode);
				return;
			}
			blendMode = mode;
			if (IsBlendActive())
			{
				DisableBlend();
			}
		}

		/// <summary>
		/// true saves and false restores, through the single static slot. The pair must alternate:
		/// a second save or a restore with nothing saved logs an error and returns false.
		/// </summary>
		public bool SwapBlendState(bool save)
		{
			if (save)
			{
				if (blendStateSaved)
				{
					Log2.Error("Already saved");
					return false;
				}
				GetBlendState(out savedBlendActive, out savedBlendMode);
				blendStateSaved = true;
			}
			else
			{
				if (!blendStateSaved)
				{
					Log2.Error("Not saved");
					return false;
				}
				if (savedBlendActive)
				{
					SetBlendMode(savedBlendMode);
				}
				else
				{
					blendMode = savedBlendMode;
					if (IsBlendActive())
					{
						DisableBlend();
					}
				}
				blendStateSaved = false;
			}
			return true;
		}

		public bool IsFlipCulling()
		{
			return flipCulling;
		}

		/// <summary>
		/// Setting the value it already holds is logged as an error and changes nothing. Use
		/// ExchangeFlipCulling when the current value is unknown.
		/// </summary>
		public void SetFlipCulling(bool flip = true)
		{
			if (flip == flipCulling)
			{
				Log2.Error("Flag already set to: " + flip);
			}
			else
			{
				flipCulling = flip;
				UpdateRasterizerState();
			}
		}

		/// <summary>
		/// Returns the value held before the call, which the caller passes back later to restore
		/// it, as MirrorMatrixNormal does.
		/// </summary>
		public bool ExchangeFlipCulling(bool flip = true)
		{
			if (flip == flipCulling)
			{
				return flipCulling;
			}
			bool result = flipCulling;
			flipCulling = flip;
			UpdateRasterizerState();
			return result;
		}

		public void SetClockwiseCulling(bool clockwise)
		{
			if (clockwiseCulling != clockwise)
			{
				clockwiseCulling = clockwise;
				UpdateRasterizerState();
			}
		}

		/// <summary>
		/// The screen scaler's mouseScale turns the area into device pixels before rounding.
		/// Example: with mouseScale (2, 2), an area at x 10 of width 50 becomes a crop at x 20 of
		/// width 100.
		/// </summary>
		public void SetCropScaledDimension(Engine.Dimension area)
		{
			SetCropRectangle(area.X * screenScaler.mouseScale.X, area.Y * screenScaler.mouseScale.Y, area.W * screenScaler.mouseScale.X, area.H * screenScaler.mouseScale.Y);
		}

		public void SetCropScaled(float x, float y, float width, float height)
		{
			SetCropRectangle(x * screenScaler.mouseScale.X, y * screenScaler.mouseScale.Y, width * screenScaler.mouseScale.X, height * screenScaler.mouseScale.Y);
		}

		public void SetCropDimension(Engine.Dimension area)
		{
			SetCropRect(area.X, area.Y, area.W, area.H);
		}

		/// <summary>
		/// With the default viewport, this is the same as SetCropScaled. Otherwise the scaled
		/// rectangle is also squeezed into the active viewport. Example: mouseScale 1, viewport X
		/// 100 and width 400, base width 800: x 200 maps to 100 + 200 × 0.5 = 200, and width 100
		/// maps to 50.
		/// </summary>
		public void SetCropRect(float x, float y, float width, float height)
		{
			if (IsViewportDefault())
			{
				SetCropScaled(x, y, width, height);
				return;
			}
			float scaledX = x * screenScaler.mouseScale.X;
			float scaledY = y * screenScaler.mouseScale.Y;
			float scaledWidth = width * screenScaler.mouseScale.X;
			float scaledHeight = height * screenScaler.mouseScale.Y;
			float num = (float)ActiveViewport.Width / (float)screenScaler.BaseSize().W;
			float num2 = (float)ActiveViewport.Height / (float)screenScaler.BaseSize().H;
			SetCropRectangle((float)ActiveViewport.X + scaledX * num, (float)ActiveViewport.Y + scaledY * num2, scaledWidth * num, scaledHeight * num2);
		}

		public void SetCropUnscaledDimension(Engine.Dimension area)
		{
			SetCropRectangle(area.X, area.Y, area.W, area.H);
		}

		public void SetCropInt(int x, int y, int width, int height)
		{
			SetCropRectangle(x, y, width, height);
		}

		/// <summary>
		/// MathUtil.Round runs on each value separately, so x and width round independently.
		/// </summary>
		private void SetCropRectangle(float x, float y, float width, float height)
		{
			cropRect = new Rectangle(MathUtil.Round(x), MathUtil.Round(y), MathUtil.Round(width), MathUtil.Round(height));
			EnableCrop();
		}

		/// <summary>
		/// The scissor rectangle is applied only at BeginSpriteBatch, so a running batch is
		/// restarted. Calling this again with a new rectangle works the same way: ending the batch
		/// puts back the saved scissor, and beginning it saves the scissor again.
		/// </summary>
		public void EnableCrop()
		{
			if (IsRendering())
			{
				EndSpriteBatch();
				cropRestartedBatch = true;
				cropActive = true;
				UpdateRasterizerState();
				BeginSpriteBatch();
			}
			else
			{
				cropActive = true;
				UpdateRasterizerState();
			}
		}

		public void DisableCrop()
		{
			if (!cropActive)
			{
				Log2.Error("Crop is not on.");
			}
			else if (cropRestartedBatch && IsRendering())
			{
				EndSpriteBatch();
				cropRestartedBatch = false;
				cropActive = false;
				UpdateRasterizerState();
				BeginSpriteBatch();
			}
			else
			{
				cropActive = false;
				UpdateRasterizerState();
			}
		}

		/// <summary>
		/// Returns false, with nothing logged, when crop is already off.
		/// </summary>
		public bool TryDisableCrop()
		{
			if (!cropActive)
			{
				return false;
			}
			DisableCrop();
			return true;
		}

		public bool IsCropActive()
		{
			return cropActive;
		}

		public bool IsRendering()
		{
			return rendering;
		}

		/// <summary>
		/// Immediate sort mode sends each Draw call at once with the state set here. clampSampler
		/// picks LinearClamp over LinearWrap. A batch that is already running is logged and ended
		/// first. A disposed batch returns false and leaves rendering unchanged.
		/// </summary>
		public bool BeginSpriteBatch(bool clampSampler = false)
		{
			if (rendering)
			{
				Log2.Error("Already rendering");
				EndSpriteBatch();
			}
			try
			{
				if (((GraphicsResource)spriteBatch).IsDisposed)
				{
					if (DateTime.Now > lastDisposedWarning.AddSeconds(5.0))
					{
						Log2.Error("SpriteBatch is disposed.");
						lastDisposedWarning = DateTime.Now;
					}
					return false;
				}
				if (blendActive)
				{
					spriteBatch.Begin(SpriteSortMode.Immediate, blendStates[(int)blendMode], clampSampler ? SamplerState.LinearClamp : SamplerState.LinearWrap, depthStencilState, rasterizerState);
				}
				else
				{
					spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, clampSampler ? SamplerState.LinearClamp : SamplerState.LinearWrap, depthStencilState, rasterizerState);
				}
				// The device's scissor is saved after Begin and replaced with cropRect;
				// EndSpriteBatch writes the saved one back.
				if (cropActive)
				{
					savedScissorRect = ((GraphicsResource)spriteBatch).GraphicsDevice.ScissorRectangle;
					((GraphicsResource)spriteBatch).GraphicsDevice.ScissorRectangle = cropRect;
				}
			}
			catch (Exception ex)
			{
				Log2.LogException(ex, null);
			}
			rendering = true;
			return true;
		}

		public void EndSpriteBatch()
		{
			if (!rendering)
			{
				Log2.Error("Not rendering");
				return;
			}
			try
			{
				if (cropActive)
				{
					((GraphicsResource)spriteBatch).GraphicsDevice.ScissorRectangle = savedScissorRect;
					spriteBatch.End();
				}
				else
				{
					spriteBatch.End();
				}
			}
			catch (Exception ex)
			{
				Log2.LogException(ex, null);
			}
			rendering = false;
		}

		/// <summary>
		/// Returns false when a batch is already running, so only the caller that began the batch
		/// ends it.
		/// </summary>
		public bool TryBeginSpriteBatch()
		{
			if (rendering)
			{
				return false;
			}
			BeginSpriteBatch();
			return true;
		}

		public bool TryEndSpriteBatch()
		{
			if (!rendering)
			{
				return false;
			}
			EndSpriteBatch();
			return true;
		}

		/// <summary>
		/// A null, disposed or content-lost device counts as not ready. The effect is created, and
		/// the matrices pushed, only when this is true.
		/// </summary>
		public bool IsDeviceReady()
		{
			if (game.GraphicsDevice == null || game.GraphicsDevice.IsDisposed || game.GraphicsDevice.IsContentLost)
			{
				return false;
			}
			return true;
		}

		public void CreateOffscreenTarget()
		{
			offscreenTarget = new ManagedTexture(game, null, false);
			// Creates a 64x64 black texture, which SetFullScreen then uses to cover the screen.
			offscreenTarget.CreateTextureSized(64, 64, true, Color.Black);
			offscreenTarget.SetFullScreen();
		}

		/// <summary>
		/// Without a target and without create, nothing is drawn. The draw runs inside a scope with
		/// lighting off, the default viewport and blending on. alphaValue sets the target's alpha
		/// first.
		/// </summary>
		public void RenderOffscreen(float alphaValue, bool create = false, bool release = false)
		{
			if (offscreenTarget == null)
			{
				if (create)
				{
					CreateOffscreenTarget();
				}
				else
				{
					return;
				}
			}
			using (new RenderScope(this, true, true, true))
			{
				offscreenTarget.SetAlpha(alphaValue);
				offscreenTarget.Flush();
			}
			if (release)
			{
				ReleaseOffscreenTarget();
			}
		}

		public void ReleaseOffscreenTarget()
		{
			if (offscreenTarget != null)
			{
				offscreenTarget.ReleaseTexture();
				offscreenTarget = null;
			}
		}

		private void ReleaseEffect()
		{
			EnsureEffectReady(true);
		}

		/// <summary>
		/// Resets one slot to the default values. A Range of −1 is stored as given, and
		/// ApplyPointLightAttenuation passes it on to the effect.
		/// </summary>
		public void ResetLight(ref LightSlot light)
		{
			light.Position = new Vector3(0f, 0f, 10f);
			light.Diffuse = new Vector3(0.8f);
			light.AttenuationConstant = 1f;
			light.AttenuationLinear = 0f;
			light.AttenuationQuadratic = 0f;
			light.Range = -1f;
			light.Falloff = 1f;
		}

		/// <summary>
		/// Each slot is reset, then placed at (−10·i, 10, 10): slot 0 at (0, 10, 10) and slot 1 at
		/// (−10, 10, 10). The primary direction (0, 1, 5) normalises to about (0, 0.196, 0.981).
		/// </summary>
		private void InitialiseLighting()
		{
			ambientColour = new Vector3(0.25f);
			diffuseColour = new Vector3(1f);
			emissiveColour = new Vector3(0f);
			specularColour = new Vector3(1f);
			specularPower = 16f;
			alpha = 1f;
			lightingMode = LightingMode.Directional;
			primaryLight.DiffuseColour = new Vector3(0.8f);
			primaryLight.SpecularColour = new Vector3(0f);
			primaryLight.Direction = new Vector3(0f, 1f, 5f);
			primaryLight.Direction.Normalize();
			for (int i = 0; i < 2; i++)
			{
				ResetLight(ref pointLights[i]);
				pointLights[i].Position = new Vector3(-10 * i, 10f, 10f);
			}
		}

		/// <summary>
		/// ApplyAmbientLight runs after ApplyPrimaryLight and sets the same enable flags again,
		/// then pushes point light 0.
		/// </summary>
		private void ApplyLightingSettings()
		{
			if (lightingEffect != null)
			{
				lightingEffect.LightingEnabled = lightingEnabled;
				lightingEffect.AmbientLightColor = ambientColour;
				lightingEffect.SetDiffuseColour(diffuseColour);
				lightingEffect.SetEmissiveColour(emissiveColour);
				lightingEffect.SetSpecularColour(specularColour);
				lightingEffect.SetSpecularPower(specularPower);
				lightingEffect.SetAlpha(alpha);
				ApplyPrimaryLight();
				ApplyAmbientLight();
			}
		}

		public bool IsLightingEnabled()
		{
			return lightingEnabled;
		}

		/// <summary>
		/// The flag is stored even without an effect, so ConfigureEffect replays it when the effect
		/// is created.
		/// </summary>
		public void EnableLighting()
		{
			if (lightingEffect != null)
			{
				lightingEffect.LightingEnabled = true;
			}
			lightingEnabled = true;
		}

		public void DisableLighting()
		{
			if (lightingEffect != null)
			{
				lightingEffect.LightingEnabled = false;
			}
			lightingEnabled = false;
		}

		/// <summary>
		/// Returns true only when lighting actually changed, which RenderScope relies on to know
		/// what to undo.
		/// </summary>
		public bool TryEnableLighting()
		{
			if (lightingEnabled)
			{
				return false;
			}
			EnableLighting();
			return true;
		}

		public bool TryDisableLighting()
		{
			if (!lightingEnabled)
			{
				return false;
			}
			DisableLighting();
			return true;
		}

		/// <summary>
		/// The colour takes effect on the device only if the effect exists; otherwise
		/// ApplyLightingSettings sends it later.
		/// </summary>
		public void SetAmbientColour(in Engine.ColourRGB colour)
		{
			ambientColour.X = colour.R;
			ambientColour.Y = colour.G;
			ambientColour.Z = colour.B;
			ApplyAmbientColour();
		}

		public void SetAmbientIntensity(float intensity)
		{
			ambientColour.X = intensity;
			ambientColour.Y = intensity;
			ambientColour.Z = intensity;
			ApplyAmbientColour();
		}

		public void ApplyAmbientColour()
		{
			if (lightingEffect != null)
			{
				lightingEffect.AmbientLightColor = ambientColour;
			}
		}

		public void UseDefaultLighting()
		{
			SetLightingMode(LightingMode.Directional);
		}

		public void UseAmbientLighting()
		{
			SetLightingMode(LightingMode.Ambient);
		}

		public void ClearLightingDebug()
		{
			Log2.ReportNotImplemented(null);
		}

		/// <summary>
		/// An unsupported mode is rejected before any field changes. Of the accepted modes, Ambient
		/// sets index 1 and Directional sets index 0, before the mode is applied to the effect.
		/// </summary>
		public void SetLightingMode(LightingMode mode)
		{
			if (mode != LightingMode.Directional && mode != LightingMode.Ambient)
			{
				Log2.Error("Unsupported light sytem (" + mode + ")");
				return;
			}
			lightingMode = mode;
			if (mode == LightingMode.Ambient)
			{
				lightingModeIndex = 1;
			}
			else if (mode == LightingMode.Point)
			{
				lightingModeIndex = 2;
			}
			else
			{
				lightingModeIndex = 0;
			}
			ApplyLightingMode();
		}

		public LightingMode GetLightingMode()
		{
			return lightingMode;
		}

		public void ApplyLightingMode()
		{
			switch (lightingMode)
			{
			case LightingMode.Directional:
				UseDirectionalLighting();
				break;
			case LightingMode.Ambient:
				UseAmbientMode();
				break;
			case LightingMode.Point:
				Log2.ReportNotImplemented(null);
				return;
			default:
				Log2.Error("Unknown light type <" + lightingMode + ">");
				return;
			}
			ApplyAmbientColour();
		}

		public void UseDirectionalLighting()
		{
			lightingMode = LightingMode.Directional;
			if (lightingEffect != null)
			{
				lightingEffect.DirectionalLight0.Enabled = true;
				lightingEffect.GetPointLight().SetEnabled(false);
			}
			ApplyPrimaryLight();
		}

		/// <summary>
		/// DirectionalLight0 is on only in Directional mode; the effect's point light is on in
		/// every other mode. The colours and direction are pushed in every mode.
		/// </summary>
		private void ApplyPrimaryLight()
		{
			if (lightingEffect != null)
			{
				lightingEffect.DirectionalLight0.DiffuseColor = primaryLight.DiffuseColour;
				lightingEffect.DirectionalLight0.SpecularColor = primaryLight.SpecularColour;
				lightingEffect.DirectionalLight0.Direction = primaryLight.Direction;
				lightingEffect.DirectionalLight0.Enabled = lightingMode == LightingMode.Directional;
				lightingEffect.GetPointLight().SetEnabled(lightingMode != LightingMode.Directional);
			}
		}

		public void UseAmbientMode()
		{
			lightingMode = LightingMode.Ambient;
			ApplyAmbientLight();
		}

		/// <summary>
		/// Sets the same enable flags as ApplyPrimaryLight, then pushes point light 0's colour,
		/// position and attenuation.
		/// </summary>
		public void ApplyAmbientLight()
		{
			if (lightingEffect != null)
			{
				lightingEffect.DirectionalLight0.Enabled = lightingMode == LightingMode.Directional;
				lightingEffect.GetPointLight().SetEnabled(lightingMode != LightingMode.Directional);
				ApplyPointLight(0);
			}
		}

		/// <summary>
		/// Pass a non-zero direction: Normalize divides by its length.
		/// </summary>
		public void SetDirectionalLight(in Engine.ColourRGB mainCol, in Engine.ColourRGB specularCol, in Vector3 direction)
		{
			primaryLight.DiffuseColour.X = mainCol.R;
			primaryLight.DiffuseColour.Y = mainCol.G;
			primaryLight.DiffuseColour.Z = mainCol.B;
			primaryLight.SpecularColour.X = specularCol.R;
			primaryLight.SpecularColour.Y = specularCol.G;
			primaryLight.SpecularColour.Z = specularCol.B;
			primaryLight.Direction = direction;
			primaryLight.Direction.Normalize();
			ApplyPrimaryLight();
		}

		public void SetLightDirection(in Vector3 direction)
		{
			primaryLight.Direction = direction;
			primaryLight.Direction.Normalize();
			ApplyPrimaryLight();
		}

		public void SetLightDirectionXyz(float x, float y, float z)
		{
			Hud.Vector3Extensions.Set(ref primaryLight.Direction, x, y, z);
			primaryLight.Direction.Normalize();
			ApplyPrimaryLight();
		}

		public void SetDirectionalColours(in Engine.ColourRGB mainCol, in Engine.ColourRGB specularCol)
		{
			primaryLight.DiffuseColour.X = mainCol.R;
			primaryLight.DiffuseColour.Y = mainCol.G;
			primaryLight.DiffuseColour.Z = mainCol.B;
			primaryLight.SpecularColour.X = specularCol.R;
			primaryLight.SpecularColour.Y = specularCol.G;
			primaryLight.SpecularColour.Z = specularCol.B;
			ApplyPrimaryLight();
		}

		public void SetDiffuseColour(in Engine.ColourRGB colour)
		{
			primaryLight.DiffuseColour.X = colour.R;
			primaryLight.DiffuseColour.Y = colour.G;
			primaryLight.DiffuseColour.Z = colour.B;
			ApplyPrimaryLight();
		}

		public void SetSpecularColour(in Engine.ColourRGB colour)
		{
			primaryLight.SpecularColour.X = colour.R;
			primaryLight.SpecularColour.Y = colour.G;
			primaryLight.SpecularColour.Z = colour.B;
			ApplyPrimaryLight();
		}

		public void SetLightingDebug(bool enabled)
		{
			Log2.ReportNotImplemented(null);
		}

		/// <summary>
		/// Index must be 0 or 1. A specular colour other than black is logged and not stored. All
		/// the other values go into the slot, and ApplyPointLight then hands slot 0's values to the
		/// effect.
		/// </summary>
		public void ConfigurePointLight(int index, Engine.ColourRGB diffuse, Engine.ColourRGB specular, Vector3 position, float range, float falloff, float attenuationConstant, float attenuationLinear, float attenuationQuadratic)
		{
			if (index < 0 || index >= 2)
			{
				Log2.Error("Invalid light number " + index + ".");
				return;
			}
			pointLights[index].Diffuse = new Vector3(diffuse.R, diffuse.G, diffuse.B);
			Engine.ColourRGB black = Engine.Colour.Black;
			if (!specular.Equals(black))
			{
				Log2.Error("Specular colour not implemented yet.");
			}
			pointLights[index].Position = position;
			pointLights[index].Range = range;
			pointLights[index].Falloff = falloff;
			pointLights[index].AttenuationConstant = attenuationConstant;
			pointLights[index].AttenuationLinear = attenuationLinear;
			pointLights[index].AttenuationQuadratic = attenuationQuadratic;
			ApplyPointLight(index);
		}

		public void SetPointLightRange(int index, float range)
		{
			if (index < 0 || index >= 2)
			{
				Log2.Error("Invalid light number " + index + ".");
				return;
			}
			pointLights[index].Range = range;
			ApplyPointLightAttenuation(index);
		}

		public void SetPointLightFalloff(int index, float falloff)
		{
			if (index < 0 || index >= 2)
			{
				Log2.Error("Invalid light number " + index + ".");
				return;
			}
			pointLights[index].Falloff = falloff;
			ApplyPointLightAttenuation(index);
		}

		public void SetPointLightAttenuation(int index, float constant, float linear, float quadratic)
		{
			if (index < 0 || index >= 2)
			{
				Log2.Error("Invalid light number " + index + ".");
				return;
			}
			pointLights[index].AttenuationConstant = constant;
			pointLights[index].AttenuationLinear = linear;
			pointLights[index].AttenuationQuadratic = quadratic;
			ApplyPointLightAttenuation(index);
		}

		/// <summary>
		/// For slot 1 an error is logged, and the values stay only in pointLights. The attenuation
		/// step runs even without an effect and then sets nothing.
		/// </summary>
		private void ApplyPointLight(int index)
		{
			if (index < 0 || index >= 2)
			{
				Log2.Error("Invalid light number " + index + ".");
				return;
			}
			if (lightingEffect != null)
			{
				if (index == 0)
				{
					lightingEffect.GetPointLight().SetDiffuseColour(pointLights[0].Diffuse);
					lightingEffect.GetPointLight().SetPosition(pointLights[0].Position);
				}
				else
				{
					Log2.Error("Point light " + index + " not implemented.");
				}
			}
			ApplyPointLightAttenuation(index);
		}

		private void ApplyPointLightAttenuation(int index)
		{
			if (index < 0 || index >= 2)
			{
				Log2.Error("Invalid light number " + index + ".");
				return;
			}
			if (lightingEffect != null)
			{
				if (index == 0)
				{
					// Range, falloff, constant and linear attenuation are passed on; a non-zero
					// quadratic term is only logged.
					lightingEffect.GetPointLight().SetAttenuation(pointLights[0].Range, pointLights[0].Falloff, pointLights[0].AttenuationConstant, pointLights[0].AttenuationLinear);
					if (pointLights[0].AttenuationQuadratic != 0.0)
					{
						Log2.Error("AttenuationQuadratic not implemented.");
					}
				}
				else
				{
					Log2.Error("Point light " + index + " not implemented.");
				}
			}
		}

		public void SetPointLightPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= 2)
			{
				Log2.Error("Invalid light number " + index + ".");
				return;
			}
			pointLights[index].Position = position;
			if (lightingEffect != null)
			{
				if (index == 0)
				{
					lightingEffect.GetPointLight().SetPosition(pointLights[0].Position);
				}
				else
				{
					Log2.Error("Point light " + index + " not implemented.");
				}
			}
		}

		private void InitialiseMatrices()
		{
			fieldOfViewDegrees = 45f;
			// 45° × π/180 ≈ 0.785 rad. Degrees and radians are always updated together, since
			// GetFieldOfView returns the degrees and the matrices use the radians.
			fieldOfViewRadians = fieldOfViewDegrees * ((float)Math.PI / 180f);
			aspectRatio = 1f;
			nearPlane = 0.01f;
			farPlane = 100f;
			framePrepared = false;
			matrixStackLevel = 0;
			transformStackLevel = 0;
			projection = Matrix.Identity;
			view = Matrix.Identity;
			inverseView = Matrix.Identity;
			world = Matrix.Identity;
		}

		private void ResetMatrices()
		{
			ResetMatrixStacks();
			// FeatureFlags sets the view back to identity and recomputes its inverse.
			FeatureFlags();
			ApplyPerspective();
		}

		/// <summary>
		/// With release, or a device that is not ready, the effect reference is dropped and false
		/// is returned. Otherwise the effect is created if needed. Every matrix setter goes through
		/// here, so the effect is created lazily on the first matrix change after the device
		/// becomes ready.
		/// </summary>
		private bool EnsureEffectReady(bool release = false)
		{
			if (release || !IsDeviceReady())
			{
				if (lightingEffect != null)
				{
					lightingEffect = null;
				}
				return false;
			}
			if (!EnsureEffect(false))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The world matrix is re-sent and both stack levels set back to 0.
		/// </summary>
		private void ResetMatrixStacks()
		{
			UpdateWorld();
			framePrepared = false;
			matrixStackLevel = 0;
			transformStackLevel = 0;
		}

		public void SetProjection(ref Matrix matrix)
		{
			projection = matrix;
			if (EnsureEffectReady())
			{
				lightingEffect.Projection = projection;
			}
		}

		public void ResetProjection()
		{
			projection = Matrix.Identity;
			if (EnsureEffectReady())
			{
				lightingEffect.Projection = projection;
			}
		}

		/// <summary>
		/// Reads the entry at level. PopMatrices decrements the level first, so level is the index
		/// of the top entry.
		/// </summary>
		private void RestoreProjection(int level)
		{
			projection = projectionStack[level];
			if (EnsureEffectReady())
			{
				lightingEffect.Projection = projection;
			}
		}

		/// <summary>
		/// A null argument leaves that setting unchanged. Example: SetPerspective(60, null, null,
		/// null) changes only the field of view, to 60° (≈1.047 rad), and rebuilds the projection.
		/// </summary>
		public void SetPerspective(float? fieldOfView, float? aspect, float? near, float? far)
		{
			if (fieldOfView.HasValue)
			{
				fieldOfViewDegrees = fieldOfView.Value;
				fieldOfViewRadians = fieldOfViewDegrees * ((float)Math.PI / 180f);
			}
			if (aspect.HasValue)
			{
				aspectRatio = aspect.Value;
			}
			if (near.HasValue)
			{
				nearPlane = near.Value;
			}
			if (far.HasValue)
			{
				farPlane = far.Value;
			}
			ApplyPerspective();
		}

		public void ApplyPerspective()
		{
			// MonoGame's CreatePerspectiveFieldOfView throws for a field of view outside 0..π and
			// for near or far planes that are not positive or that cross.
			projection = Matrix.CreatePerspectiveFieldOfView(fieldOfViewRadians, aspectRatio, nearPlane, farPlane);
			if (EnsureEffectReady())
			{
				lightingEffect.Projection = projection;
			}
		}

		public Matrix GetProjection()
		{
			return projection;
		}

		/// <summary>
		/// Writes through this reference change the field but not the effect until a setter pushes
		/// the projection again.
		/// </summary>
		public ref Matrix GetProjectionRef()
		{
			return ref projection;
		}

		public Matrix GetView()
		{
			return view;
		}

		public ref Matrix GetViewRef()
		{
			return ref view;
		}

		public Matrix GetWorld()
		{
			return world;
		}

		public ref Matrix GetWorldRef()
		{
			return ref world;
		}

		public bool IsWorldIdentity()
		{
			// Exact comparison of every element, so a matrix that is identity only within rounding
			// error returns false.
			if (world == Matrix.Identity)
			{
				return true;
			}
			return false;
		}

		public void SetView(ref Matrix matrix)
		{
			view = matrix;
			UpdateView();
		}

		public void FeatureFlags()
		{
			view = Matrix.Identity;
			UpdateView();
		}

		private void RestoreView(int level)
		{
			view = viewStack[level];
			UpdateView();
		}

		/// <summary>
		/// The inverse is computed before the effect is updated. Unprojection reads it even when no
		/// effect exists.
		/// </summary>
		private void UpdateView()
		{
			inverseView = Matrix.Invert(view);
			if (EnsureEffectReady())
			{
				lightingEffect.View = view;
			}
		}

		public void SetWorld(ref Matrix matrix)
		{
			world = matrix;
			UpdateWorld();
		}

		public void SetWorldByValue(Matrix matrix)
		{
			world = matrix;
			UpdateWorld();
		}

		public void ResetWorld()
		{
			world = Matrix.Identity;
			UpdateWorld();
		}

		private void RestoreTransform(int level)
		{
			world = transformStack[level];
			UpdateWorld();
		}

		private void RestoreWorld(int level)
		{
			world = worldStack[level];
			UpdateWorld();
		}

		private void UpdateWorld()
		{
			if (EnsureEffectReady())
			{
				lightingEffect.World = world;
			}
		}

		/// <summary>
		/// With apply false, the new value is only stored; the next ApplyPerspective or ApplyCamera
		/// uses it.
		/// </summary>
		public void SetFieldOfView(float degrees, bool apply)
		{
			fieldOfViewDegrees = degrees;
			fieldOfViewRadians = degrees * ((float)Math.PI / 180f);
			if (apply)
			{
				ApplyPerspective();
			}
		}

		public float GetFieldOfView()
		{
			return fieldOfViewDegrees;
		}

		/// <summary>
		/// Zero or negative aspect ratios are logged and ignored, since they would give a
		/// degenerate projection.
		/// </summary>
		public void SetAspectRatio(float aspect, bool apply)
		{
			if (aspect <= 0f)
			{
				Log2.Error("Bad Aspect:" + aspect);
				return;
			}
			aspectRatio = aspect;
			if (apply)
			{
				ApplyPerspective();
			}
		}

		/// <summary>
		/// Example: base size 1024x768 gives a ratio of about 1.333, which is above the 1.28 floor,
		/// so an aspect of 1.28 becomes 1.28 / 1.28 × 1.333 ≈ 1.333. At 800x800 the ratio is raised
		/// to 1.28 and the aspect is unchanged. A height of 0 keeps the ratio at 1, which is also
		/// raised to 1.28.
		/// </summary>
		public void SetFieldOfViewAdjusted(float aspect, bool apply)
		{
			if (PlatformDetector.IsDesktopOrUnset() && game.ViewportManager != null)
			{
				int width = game.ViewportManager.BaseSize().W;
				int height = game.ViewportManager.BaseSize().H;
				float ratio = 1f;
				if (height != 0f)
				{
					ratio = (float)width / (float)height;
				}
				float minRatio = 1.28f;
				if (ratio < minRatio)
				{
					ratio = minRatio;
				}
				aspect /= minRatio;
				aspect *= ratio;
				SetAspectRatio(aspect, apply);
			}
			else
			{
				SetAspectRatio(aspect, apply);
			}
		}

		public float GetAspectRatio()
		{
			return aspectRatio;
		}

		public void SetClipPlanes(float near, float far, bool apply)
		{
			nearPlane = near;
			farPlane = far;
			if (apply)
			{
				ApplyPerspective();
			}
		}

		public void GetClipPlanes(out float near, out float far)
		{
			near = nearPlane;
			far = farPlane;
		}

		public float GetFarPlane()
		{
			return farPlane;
		}

		/// <summary>
		/// Refused when the frame is already prepared or a batch is running. The matrices and
		/// lighting flag are pushed, projection, view and world reset to identity, lighting
		/// optionally turned off, and depth turned off. FinishFrame undoes this.
		/// </summary>
		public void PrepareFrame(bool disableLighting)
		{
			if (framePrepared)
			{
				Log2.Error("Already Called");
			}
			else if (rendering)
			{
				Log2.Error("Do not call when rendering.");
			}
			else
			{
				PushOrPopCamera(true, true);
				ResetProjection();
				FeatureFlags();
				ResetWorld();
				if (disableLighting)
				{
					DisableLighting();
				}
				DisableDepthState();
				framePrepared = true;
			}
		}

		public void BeginFrame(bool disableLighting)
		{
			PrepareFrame(disableLighting);
		}

		/// <summary>
		/// Needs a prepared frame and no running batch. Depth is turned back on, if depthEnabled
		/// allows it, and the pop restores the matrices and the lighting flag saved by
		/// PrepareFrame.
		/// </summary>
		public void FinishFrame()
		{
			if (framePrepared)
			{
				if (rendering)
				{
					Log2.Error("Do not call when rendering.");
				}
				else
				{
					EnableDepthState();
					PushOrPopCamera(false, true);
					framePrepared = false;
				}
			}
			else
			{
				Log2.Error("Not prepared");
			}
		}

		public bool TryFinishFrame()
		{
			if (!framePrepared)
			{
				return false;
			}
			FinishFrame();
			return true;
		}

		public bool IsPrepared()
		{
			return framePrepared;
		}

		/// <summary>
		/// Returns false without acting when a frame is already prepared, so the caller knows
		/// whether to finish it.
		/// </summary>
		public bool TryPrepare(bool disableLighting)
		{
			if (framePrepared)
			{
				return false;
			}
			PrepareFrame(disableLighting);
			return true;
		}

		public bool TryBeginFrame(bool disableLighting)
		{
			return TryPrepare(disableLighting);
		}

		/// <summary>
		/// savedLightingEnabled is a single slot, so a nested push overwrites the lighting flag
		/// saved by the outer one.
		/// </summary>
		public void PushOrPopCamera(bool push, bool restoreLighting)
		{
			if (push)
			{
				PushMatrices();
				savedLightingEnabled = lightingEnabled;
				return;
			}
			PopMatrices();
			if (restoreLighting)
			{
				if (savedLightingEnabled)
				{
					EnableLighting();
				}
				else
				{
					DisableLighting();
				}
			}
		}

		/// <summary>
		/// Projection, view and world are pushed together, so the three stacks always have the same
		/// depth. A transform stack that is not empty is logged and left as it is.
		/// </summary>
		public void PushMatrices()
		{
			if (transformStackLevel != 0)
			{
				Log2.Error("Transform matrix stack level not 0: " + transformStackLevel);
			}
			if (matrixStackLevel < 0)
			{
				Log2.Error("Stack level: " + matrixStackLevel);
				matrixStackLevel = 0;
			}
			projectionStack.Add(projection);
			viewStack.Add(view);
			worldStack.Add(world);
			matrixStackLevel++;
		}

		/// <summary>
		/// Example: after one push the level is 1, decrementing it gives 0, and entry 0 of each
		/// stack is restored and then removed.
		/// </summary>
		public void PopMatrices()
		{
			if (matrixStackLevel <= 0)
			{
				Log2.Error("Not pushed");
				matrixStackLevel = 0;
				return;
			}
			if (transformStackLevel != 0)
			{
				Log2.Error("Transform matrix stack level not 0 : " + transformStackLevel);
			}
			matrixStackLevel--;
			RestoreProjection(matrixStackLevel);
			RestoreView(matrixStackLevel);
			RestoreWorld(matrixStackLevel);
			projectionStack.RemoveAt(projectionStack.Count - 1);
			viewStack.RemoveAt(viewStack.Count - 1);
			worldStack.RemoveAt(worldStack.Count - 1);
		}

		/// <summary>
		/// If the level and the list count disagree, the transform stack is cleared and restarted
		/// from empty. Only the world matrix is saved.
		/// </summary>
		public void PushTransform()
		{
			if (transformStackLevel < 0)
			{
				Log2.Error("Stack level: " + transformStackLevel);
				transformStackLevel = 0;
				transformStack.Clear();
			}
			if (transformStack.Count != transformStackLevel)
			{
				Log2.Error(transformStack.Count + " != " + transformStackLevel);
				transformStackLevel = 0;
				transformStack.Clear();
			}
			transformStack.Add(world);
			transformStackLevel++;
		}

		public void PopTransform()
		{
			if (transformStackLevel <= 0)
			{
				Log2.Error("Not pushed");
				transformStackLevel = 0;
			}
			else
			{
				transformStackLevel--;
				RestoreTransform(transformStackLevel);
				transformStack.RemoveAt(transformStack.Count - 1);
			}
		}

		public void ResetWorldTransform()
		{
			world = Matrix.Identity;
			UpdateWorld();
		}

		/// <summary>
		/// Mirrors what is drawn next left to right, around the centre of the 2D frame (x becomes
		/// -x). The mirrored triangles wind the other way, so culling is turned off until
		/// MirrorMatrixNormal puts the world and the culling back.
		/// </summary>
		public void MirrorMatrixHorizontal()
		{
			PushTransform();
			// The scale is on the left, so it applies before the current world. The point (3, 0,
			// 0) becomes (−3, 0, 0) and is then moved by the world as before.
			SetWorldByValue(Matrix.CreateScale(-1f, 1f, 1f) * world);
			// Kept in one field, so mirrors must not be nested: an inner mirror overwrites the
			// culling flag saved by the outer one.
			mirrorSavedFlipCulling = ExchangeFlipCulling(true);
		}

		public void MirrorMatrixNormal()
		{
			// Culling is restored before the world is popped, which reverses the order of
			// MirrorMatrixHorizontal.
			ExchangeFlipCulling(mirrorSavedFlipCulling);
			PopTransform();
		}

		private bool mirrorSavedFlipCulling;

		/// <summary>
		/// On: a 2D projection in the base screen's pixels, origin top left, so an overlay can be
		/// drawn at pixel positions. Off: the projection that was in use before is put back.
		/// </summary>
		public void Set2dOrtho(bool on)
		{
			if (on)
			{
				savedOrthoProjection = projection;
				// Example, base 800x600: x 0 maps to −1 and 800 to +1. y 0 maps to +1, the top,
				// and 600 to −1.
				Matrix ortho = Matrix.CreateOrthographicOffCenter(0f, screenScaler.BaseSize().W, screenScaler.BaseSize().H, 0f, -1f, 1f);
				SetProjection(ref ortho);
			}
			else
			{
				SetProjection(ref savedOrthoProjection);
			}
		}

		/// <summary>
		/// One slot: turning the ortho off without first turning it on sets the projection to
		/// identity.
		/// </summary>
		private Matrix savedOrthoProjection = Matrix.Identity;

		/// <summary>
		/// A video drawn as a picture in the picture: a viewport a quarter of the screen's size in
		/// its top right corner. Expanded gives the video the whole screen again.
		/// </summary>
		public void PictureInPicture()
		{
			// Integer arithmetic. Example, 1280x720: x 960, y 0, width 320, height 180.
			SetViewportRect(defaultViewport.Width * 3 / 4, 0, defaultViewport.Width / 4, defaultViewport.Height / 4);
		}

		public void Expanded()
		{
			ResetViewportToDefault();
		}

		/// <summary>
		/// The camera that MotionTracker saves, moves and puts back: a view from a position towards a
		/// target, a zoom that narrows the field of view, and an offset that shifts the picture.
		/// A fixed camera is one that orbiting leaves where it is; the orbit is a state that
		/// StartCameraOrbit and StopCameraOrbit switch, with its direction.
		/// </summary>
		private Vector3 cameraPosition = new Vector3(0f, 0f, 1f);
		private Vector3 cameraTarget = Vector3.Zero;
		private float cameraZoom = 1f;
		private float cameraOffsetX;
		private float cameraOffsetY;
		private bool cameraFixed;
		private bool cameraOrbiting;
		private bool cameraOrbitClockwise;

		public bool IsCameraOrbiting()
		{
			return cameraOrbiting;
		}

		public bool IsCameraOrbitClockwise()
		{
			return cameraOrbitClockwise;
		}

		/// <summary>
		/// Returns the previous setting, which the caller hands back later to restore it.
		/// </summary>
		public bool SetCameraFixed(bool isFixed)
		{
			bool previous = cameraFixed;
			cameraFixed = isFixed;
			return previous;
		}

		public float GetCameraZoom()
		{
			return cameraZoom;
		}

		public void GetCameraOffset(out float x, out float y)
		{
			x = cameraOffsetX;
			y = cameraOffsetY;
		}

		public void SetCameraZoom(float zoom, bool apply)
		{
			cameraZoom = zoom;
			if (apply)
			{
				ApplyCamera();
			}
		}

		public void SetCameraOffset(float x, float y, bool apply)
		{
			cameraOffsetX = x;
			cameraOffsetY = y;
			if (apply)
			{
				ApplyCamera();
			}
		}

		public void SetCamera(in Vector3 position, in Vector3 target)
		{
			cameraPosition = position;
			cameraTarget = target;
			ApplyCamera();
		}

		/// <summary>
		/// Builds the view from the position, target and offset, and the projection from the field
		/// of view divided by the zoom.
		/// </summary>
		public void ApplyCamera()
		{
			// The offset is multiplied in after the look-at, so it shifts the picture along the
			// camera's own x and y axes.
			view = Matrix.CreateLookAt(cameraPosition, cameraTarget, Vector3.Up) * Matrix.CreateTranslation(cameraOffsetX, cameraOffsetY, 0f);
			UpdateView();
			// Example: zoom 2 halves the field of view. The 0.01 floor keeps the divisor positive,
			// so a zoom of 0 divides by 0.01.
			projection = Matrix.CreatePerspectiveFieldOfView(fieldOfViewRadians / Math.Max(cameraZoom, 0.01f), aspectRatio, nearPlane, farPlane);
			SetProjection(ref projection);
		}

		public void StartCameraOrbit(bool clockwise)
		{
			cameraOrbiting = true;
			cameraOrbitClockwise = clockwise;
		}

		public void StopCameraOrbit()
		{
			cameraOrbiting = false;
		}

		public void ApplyHostScale()
		{
			ApplyRotationPreset(game.GetCurrentOrientation());
		}

		/// <summary>
		/// Orientations without a case leave the world unchanged. The angles are in radians and go
		/// to SetRotationDegrees, which passes them to CreateRotation without converting them: π is
		/// half a turn.
		/// </summary>
		public void ApplyRotationPreset(AppGame.ScreenOrientation orientation)
		{
			switch (orientation)
			{
			default:
				return;
			case AppGame.ScreenOrientation.Portrait:
				ResetWorldTransform();
				return;
			case AppGame.ScreenOrientation.PortraitUpsideDown:
				SetRotationDegrees(0f, 0f, (float)Math.PI);
				return;
			case AppGame.ScreenOrientation.LandscapeLeft:
				SetRotationDegrees(0f, 0f, (float)Math.PI * 3f / 2f);
				return;
			case AppGame.ScreenOrientation.LandscapeRight:
				SetRotationDegrees(0f, 0f, (float)Math.PI / 2f);
				return;
			}
		}

		public void SetTranslation(float x, float y, float z)
		{
			// Replaces the world with a pure translation; any earlier rotation or scale is
			// dropped.
			world = Matrix.CreateTranslation(x, y, z);
			UpdateWorld();
		}

		/// <summary>
		/// The three values go to CreateRotation unconverted, so they are taken as radians.
		/// </summary>
		public void SetRotationDegrees(float x, float y, float z)
		{
			Matrix matrix = CreateRotation(new Vector3(x, y, z));
			SetWorld(ref matrix);
		}

		public void SetRotationRadians(float x, float y, float z)
		{
			// Each value is multiplied by π/180, so it is taken in degrees: 90 gives about 1.571
			// rad.
			Vector3 rot = new Vector3(x * ((float)Math.PI / 180f), y * ((float)Math.PI / 180f), z * ((float)Math.PI / 180f));
			Matrix matrix = CreateRotation(in rot);
			SetWorld(ref matrix);
		}

		public void SetRotationDegreesVector(in Vector3 rotDeg)
		{
			Vector3 rot = new Vector3(rotDeg.X * ((float)Math.PI / 180f), rotDeg.Y * ((float)Math.PI / 180f), rotDeg.Z * ((float)Math.PI / 180f));
			Matrix matrix = CreateRotation(in rot);
			SetWorld(ref matrix);
		}

		public void SetPositionRotation(float posX, float posY, float posZ, float rotX, float rotY, float rotZ)
		{
			Vector3 pos = new Vector3(posX, posY, posZ);
			Vector3 rot = new Vector3(rotX, rotY, rotZ);
			Matrix matrix = CreateTransform(in pos, in rot);
			SetWorld(ref matrix);
		}

		public void SetRotationZ(float posX, float posY, float posZ, float rotZDeg)
		{
			Vector3 pos = new Vector3(posX, posY, posZ);
			Vector3 rot = new Vector3(0f, 0f, rotZDeg * ((float)Math.PI / 180f));
			Matrix matrix = CreateTransform(in pos, in rot);
			SetWorld(ref matrix);
		}

		public void SetScaledTranslation(float posX, float posY, float posZ, float scaleX, float scaleY, float scaleZ)
		{
			// XNA uses row vectors, so the left matrix applies first. Example: scale 2 and
			// position (5, 0, 0) take the point (1, 0, 0) to (2, 0, 0) and then to (7, 0, 0).
			Matrix matrix = Matrix.Multiply(Matrix.CreateScale(scaleX, scaleY, scaleZ), Matrix.CreateTranslation(posX, posY, posZ));
			SetWorld(ref matrix);
		}

		public void SetPositionRotationScale(float posX, float posY, float posZ, float rotX, float rotY, float rotZ, float scaleX, float scaleY, float scaleZ)
		{
			Vector3 pos = new Vector3(posX, posY, posZ);
			Vector3 rot = new Vector3(rotX, rotY, rotZ);
			Vector3 scale = new Vector3(scaleX, scaleY, scaleZ);
			SetPositionRotationScaleVectors(in pos, in rot, in scale);
		}

		public void SetScaledRotatedTranslation(float posX, float posY, float posZ, float scaleX, float scaleY, float scaleZ, float rotX, float rotY, float rotZ)
		{
			Vector3 pos = new Vector3(posX, posY, posZ);
			Vector3 rot = new Vector3(rotX, rotY, rotZ);
			Matrix matrix = CreateTransform(in pos, in rot);
			// Scale applies first, then the rotation and translation built by CreateTransform.
			matrix = Matrix.Multiply(Matrix.CreateScale(scaleX, scaleY, scaleZ), matrix);
			SetWorld(ref matrix);
		}

		public void SetTranslationVector(in Vector3 pos)
		{
			Matrix matrix = Matrix.CreateTranslation(pos);
			SetWorld(ref matrix);
		}

		public void SetRotationVector(in Vector3 rot)
		{
			Matrix matrix = CreateRotation(in rot);
			SetWorld(ref matrix);
		}

		public void SetScaleVector(in Vector3 scale)
		{
			Matrix matrix = Matrix.CreateScale(scale);
			SetWorld(ref matrix);
		}

		public void SetPositionRotationVectors(in Vector3 pos, in Vector3 rot)
		{
			Matrix matrix = CreateTransform(in pos, in rot);
			SetWorld(ref matrix);
		}

		public void SetPositionRotationDegrees(in Vector3 pos, in Vector3 rot)
		{
			Vector3 rot2 = new Vector3(rot.X * ((float)Math.PI / 180f), rot.Y * ((float)Math.PI / 180f), rot.Z * ((float)Math.PI / 180f));
			Matrix matrix = CreateTransform(in pos, in rot2);
			SetWorld(ref matrix);
		}

		public void SetPositionRotationZyx(in Vector3 pos, in Vector3 rot)
		{
			Matrix matrix = CreateTransformZyx(in pos, in rot);
			SetWorld(ref matrix);
		}

		public void SetPositionRotationZyxDegrees(in Vector3 pos, in Vector3 rot)
		{
			Matrix matrix = CreateTransformZyxDegrees(in pos, in rot);
			SetWorld(ref matrix);
		}

		public void SetPositionRotationScaleVectors(in Vector3 pos, in Vector3 rot, in Vector3 scale)
		{
			Matrix matrix = CreateTransform(in pos, in rot);
			matrix = Matrix.Multiply(Matrix.CreateScale(scale.X, scale.Y, scale.Z), matrix);
			SetWorld(ref matrix);
		}

		public void SetPositionRotationScaleDegrees(in Vector3 pos, in Vector3 rot, in Vector3 scale)
		{
			Vector3 rot2 = new Vector3(rot.X * ((float)Math.PI / 180f), rot.Y * ((float)Math.PI / 180f), rot.Z * ((float)Math.PI / 180f));
			Matrix matrix = CreateTransform(in pos, in rot2);
			matrix = Matrix.Multiply(Matrix.CreateScale(scale.X, scale.Y, scale.Z), matrix);
			SetWorld(ref matrix);
		}

		public void SetScaledRotationX(float scaleX, float rotXDeg, float posX, float posY, float posZ)
		{
			Log2.ReportNotVerified(null);
			Vector3 pos = new Vector3(posX, posY, posZ);
			Vector3 rot = new Vector3(rotXDeg * ((float)Math.PI / 180f), 0f, 0f);
			Matrix matrix = CreateTransform(in pos, in rot);
			matrix = Matrix.Multiply(Matrix.CreateScale(scaleX, 1f, 1f), matrix);
			SetWorld(ref matrix);
		}

		private Matrix CreateTransform(in Vector3 pos, in Vector3 rot)
		{
			// Order of application: rotation about Y, then X, then Z, then the translation. Angles
			// are in radians.
			return Matrix.Multiply(Matrix.Multiply(Matrix.Multiply(Matrix.CreateRotationY(rot.Y), Matrix.CreateRotationX(rot.X)), Matrix.CreateRotationZ(rot.Z)), Matrix.CreateTranslation(pos.X, pos.Y, pos.Z));
		}

		private Matrix CreateTranslation(in Vector3 pos)
		{
			return Matrix.CreateTranslation(pos.X, pos.Y, pos.Z);
		}

		private Matrix CreateRotation(in Vector3 rot)
		{
			return Matrix.Multiply(Matrix.Multiply(Matrix.CreateRotationY(rot.Y), Matrix.CreateRotationX(rot.X)), Matrix.CreateRotationZ(rot.Z));
		}

		private Matrix CreateTransformZyx(in Vector3 pos, in Vector3 rot)
		{
			// The components are used crosswise: rot.Y drives the Z rotation, rot.X the Y rotation
			// and rot.Z the X rotation, applied in that order before the translation.
			return Matrix.Multiply(Matrix.Multiply(Matrix.Multiply(Matrix.CreateRotationZ(rot.Y), Matrix.CreateRotationY(rot.X)), Matrix.CreateRotationX(rot.Z)), Matrix.CreateTranslation(pos.X, pos.Y, pos.Z));
		}

		private Matrix CreateTranslationZyx(in Vector3 pos)
		{
			return Matrix.CreateTranslation(pos.X, pos.Y, pos.Z);
		}

		private Matrix CreateRotationZyx(in Vector3 rot)
		{
			return Matrix.Multiply(Matrix.Multiply(Matrix.CreateRotationZ(rot.Y), Matrix.CreateRotationY(rot.X)), Matrix.CreateRotationX(rot.Z));
		}

		private Matrix CreateTransformZyxDegrees(in Vector3 pos, in Vector3 rot)
		{
			return Matrix.Multiply(Matrix.Multiply(Matrix.Multiply(Matrix.CreateRotationZ(rot.Y * ((float)Math.PI / 180f)), Matrix.CreateRotationY(rot.X * ((float)Math.PI / 180f))), Matrix.CreateRotationX(rot.Z * ((float)Math.PI / 180f))), Matrix.CreateTranslation(pos.X, pos.Y, pos.Z));
		}

		private Matrix CreateTranslationZyxDegrees(in Vector3 pos)
		{
			return Matrix.CreateTranslation(pos.X, pos.Y, pos.Z);
		}

		private Matrix CreateRotationZyxDegrees(in Vector3 rot)
		{
			return Matrix.Multiply(Matrix.Multiply(Matrix.CreateRotationZ(rot.Y * ((float)Math.PI / 180f)), Matrix.CreateRotationY(rot.X * ((float)Math.PI / 180f))), Matrix.CreateRotationX(rot.Z * ((float)Math.PI / 180f)));
		}

		public void LookAtDefaultUp(in Vector3 lookFrom, in Vector3 lookAt)
		{
			// +Z is used as the up axis here; LookAtNegativeZ uses −Z.
			Vector3 upAxis = new Vector3(0f, 0f, 1f);
			view = Matrix.CreateLookAt(lookFrom, lookAt, upAxis);
			UpdateView();
		}

		public void LookAtFromTo(in Vector3 lookFrom, in Vector3 lookAt)
		{
			LookAtDefaultUp(in lookFrom, in lookAt);
		}

		public void LookAtNegativeZ(in Vector3 lookFrom, in Vector3 lookAt)
		{
			Vector3 lookFrom2 = new Vector3(lookFrom.X, lookFrom.Y, lookFrom.Z);
			Vector3 lookAt2 = new Vector3(lookAt.X, lookAt.Y, lookAt.Z);
			Vector3 upAxis = new Vector3(0f, 0f, -1f);
			view = Matrix.CreateLookAt(lookFrom2, lookAt2, upAxis);
			UpdateView();
		}

		public void LookAtWithUp(in Vector3 lookFrom, in Vector3 lookAt, in Vector3 upAxis)
		{
			Vector3 lookFrom2 = new Vector3(lookFrom.X, lookFrom.Y, lookFrom.Z);
			Vector3 lookAt2 = new Vector3(lookAt.X, lookAt.Y, lookAt.Z);
			Vector3 upAxis2 = new Vector3(upAxis.X, upAxis.Y, upAxis.Z);
			view = Matrix.CreateLookAt(lookFrom2, lookAt2, upAxis2);
			UpdateView();
		}

		/// <summary>
		/// Both viewports start at the current screen size, so the scale vectors come out as (1,
		/// 1).
		/// </summary>
		private void InitialiseViewports()
		{
			defaultViewport.X = 0;
			defaultViewport.Y = 0;
			defaultViewport.Width = screenScaler.CurrentSize().W;
			defaultViewport.Height = screenScaler.CurrentSize().H;
			defaultViewport.MinDepth = 0f;
			defaultViewport.MaxDepth = 1f;
			ActiveViewport.X = 0;
			ActiveViewport.Y = 0;
			ActiveViewport.Width = screenScaler.CurrentSize().W;
			ActiveViewport.Height = screenScaler.CurrentSize().H;
			ActiveViewport.MinDepth = 0f;
			ActiveViewport.MaxDepth = 1f;
			viewportIsDefault = true;
			UpdateViewportScale();
		}

		/// <summary>
		/// Example: a 640-wide viewport on a 1280-wide screen gives a scale of 0.5 and an inverse
		/// of 2. A zero width or height sets the inverse to 1 instead of dividing by zero.
		/// </summary>
		private void UpdateViewportScale()
		{
			ViewportScale.X = (float)ActiveViewport.Width / (float)screenScaler.CurrentSize().W;
			ViewportScale.Y = (float)ActiveViewport.Height / (float)screenScaler.CurrentSize().H;
			if (ActiveViewport.Width > 0)
			{
				ViewportInverseScale.X = (float)screenScaler.CurrentSize().W / (float)ActiveViewport.Width;
			}
			else
			{
				ViewportInverseScale.X = 1f;
			}
			if (ActiveViewport.Height > 0)
			{
				ViewportInverseScale.Y = (float)screenScaler.CurrentSize().H / (float)ActiveViewport.Height;
			}
			else
			{
				ViewportInverseScale.Y = 1f;
			}
		}

		private void InvalidateViewport()
		{
			MarkViewportDefault();
		}

		private void MarkViewportDefault()
		{
			viewportIsDefault = true;
		}

		/// <summary>
		/// Here the default viewport is rebuilt from the base size. A default active viewport is
		/// replaced by the new default; a custom one is re-applied unchanged.
		/// </summary>
		public void UseDefaultViewport()
		{
			defaultViewport.X = 0;
			defaultViewport.Y = 0;
			defaultViewport.Width = screenScaler.BaseSize().W;
			defaultViewport.Height = screenScaler.BaseSize().H;
			defaultViewport.MinDepth = 0f;
			defaultViewport.MaxDepth = 1f;
			if (viewportIsDefault)
			{
				ResetViewportToDefault();
			}
			else
			{
				ApplyViewport(ActiveViewport);
			}
		}

		/// <summary>
		/// Only position and size are copied; the active viewport's depth range stays as it was.
		/// </summary>
		public void ResetViewportToDefault()
		{
			ActiveViewport.X = defaultViewport.X;
			ActiveViewport.Y = defaultViewport.Y;
			ActiveViewport.Width = defaultViewport.Width;
			ActiveViewport.Height = defaultViewport.Height;
			viewportIsDefault = true;
			UpdateViewportScale();
			ApplyViewport(defaultViewport);
		}

		public void SetViewportRect(int x, int y, int width, int height)
		{
			ActiveViewport.X = x;
			ActiveViewport.Y = y;
			ActiveViewport.Width = width;
			ActiveViewport.Height = height;
			viewportIsDefault = false;
			UpdateViewportScale();
			ApplyViewport(ActiveViewport);
		}

		public void SetViewportFromDimension(in Engine.Dimension d)
		{
			SetViewportRect((int)d.X, (int)d.Y, (int)d.W, (int)d.H);
		}

		public void SetViewportFromInterface(in Engine.IDimension d)
		{
			SetViewportRect(d.X, d.Y, d.W, d.H);
		}

		/// <summary>
		/// mouseScale turns the values into device pixels before rounding. Example: a scale of 1.5
		/// turns (10, 20, 100, 50) into (15, 30, 150, 75).
		/// </summary>
		public void SetViewportScaled(int x, int y, int width, int height)
		{
			SetViewportRect(MathUtil.Round((float)x * screenScaler.mouseScale.X), MathUtil.Round((float)y * screenScaler.mouseScale.Y), MathUtil.Round((float)width * screenScaler.mouseScale.X), MathUtil.Round((float)height * screenScaler.mouseScale.Y));
		}

		public void SetViewportScaledDimension(in Engine.Dimension d)
		{
			SetViewportRect(MathUtil.Round(d.X * screenScaler.mouseScale.X), MathUtil.Round(d.Y * screenScaler.mouseScale.Y), MathUtil.Round(d.W * screenScaler.mouseScale.X), MathUtil.Round(d.H * screenScaler.mouseScale.Y));
		}

		public void SetViewportRectScaled(int x, int y, int width, int height)
		{
			SetViewportScaled(x, y, width, height);
		}

		public void SetViewportUnscaledDimension(in Engine.Dimension d)
		{
			SetViewportScaled((int)d.X, (int)d.Y, (int)d.W, (int)d.H);
		}

		public static Viewport CreateViewport(int x, int y, int width, int height)
		{
			return new Viewport(x, y, width, height, 0f, 1f);
		}

		public static Viewport CreateViewportFromDimension(Engine.Dimension area)
		{
			return new Viewport((int)area.X, (int)area.Y, (int)area.W, (int)area.H, 0f, 1f);
		}

		public Viewport CreateScaledViewport(int x, int y, int width, int height)
		{
			return CreateViewport(MathUtil.Round((float)x * screenScaler.mouseScale.X), MathUtil.Round((float)y * screenScaler.mouseScale.Y), MathUtil.Round((float)width * screenScaler.mouseScale.X), MathUtil.Round((float)height * screenScaler.mouseScale.Y));
		}

		/// <summary>
		/// Marks the viewport as not default even when vp equals the default one.
		/// </summary>
		public void SetViewport(in Viewport vp)
		{
			ActiveViewport.X = vp.X;
			ActiveViewport.Y = vp.Y;
			ActiveViewport.Width = vp.Width;
			ActiveViewport.Height = vp.Height;
			viewportIsDefault = false;
			UpdateViewportScale();
			ApplyViewport(vp);
		}

		/// <summary>
		/// vp's values are scaled by mouseScale, unlike in SetViewport.
		/// </summary>
		public void SetViewportSize(in Viewport vp)
		{
			int x = vp.X;
			int y = vp.Y;
			int width = vp.Width;
			int height = vp.Height;
			SetViewportScaled(x, y, width, height);
		}

		public void SetViewportDirect(in Viewport vp)
		{
			SetViewportSize(in vp);
		}

		public Viewport GetDefaultViewport()
		{
			return defaultViewport;
		}

		public bool IsViewportDefault()
		{
			return viewportIsDefault;
		}

		public Viewport GetCurrentViewport()
		{
			if (viewportIsDefault)
			{
				return defaultViewport;
			}
			return ActiveViewport;
		}

		private void ApplyViewport(Viewport viewport)
		{
			// game.GraphicsDevice must exist by the time a viewport is applied.
			game.GraphicsDevice.Viewport = viewport;
		}

		/// <summary>
		/// Returns false, saving nothing, when the viewport is already the default. Otherwise the
		/// active viewport is kept and the default applied. A save without a restore between is
		/// logged and then overwritten.
		/// </summary>
		public bool SaveViewport()
		{
			if (ViewportSaved)
			{
				Log2.Error("Not restored.");
				ViewportSaved = false;
			}
			if (viewportIsDefault)
			{
				return false;
			}
			SavedViewport = ActiveViewport;
			ResetViewportToDefault();
			ViewportSaved = true;
			return true;
		}

		public void RestoreViewport()
		{
			if (!ViewportSaved)
			{
				Log2.Error("Not saved.");
				return;
			}
			SetViewport(in SavedViewport);
			ViewportSaved = false;
		}

		public Vector3 ProjectToViewport(in Viewport vp, in Vector3 pos)
		{
			// Maps base-screen coordinates into vp. Example: base width 800, vp X 100 and width
			// 400: x 400 becomes 400 × 400 / 800 + 100 = 300. Z passes through unchanged.
			return new Vector3(pos.X * (float)vp.Width / (float)screenScaler.BaseSize().W + (float)vp.X, pos.Y * (float)vp.Height / (float)screenScaler.BaseSize().H + (float)vp.Y, pos.Z);
		}

		public bool UnprojectToWorld(in Vector2 sPos, float planeZ, ref Vector3 result)
		{
			// With no viewport the whole base screen is the reference area.
			Viewport? vp = null;
			return UnprojectWithOptionalViewport(vp, in sPos, planeZ, ref result);
		}

		public bool UnprojectWithViewport(in Vector2 sPos, float planeZ, ref Vector3 result)
		{
			if (!viewportIsDefault)
			{
				Viewport? vp = ActiveViewport;
				return UnprojectWithOptionalViewport(vp, in sPos, planeZ, ref result);
			}
			Viewport? vp2 = null;
			return UnprojectWithOptionalViewport(vp2, in sPos, planeZ, ref result);
		}

		/// <summary>
		/// A point outside vp returns false. Otherwise it becomes viewport-local. x and y are
		/// mirrored (width − x), turned into a ray through the projection's scale terms, rotated by
		/// the inverse view and cast from the camera position until it meets z = planeZ. Example,
		/// base 800x600 with no viewport: the screen point (600, 300) becomes (200, 300), so ray x
		/// = (400/800 − 1) / M11 = −0.5 / M11 and ray y = 0.
		/// </summary>
		public bool UnprojectWithOptionalViewport(in Viewport? vp, in Vector2 sPos, float planeZ, ref Vector3 result)
		{
			float x = sPos.X;
			float y = sPos.Y;
			int width;
			int height;
			if (vp.HasValue)
			{
				if (x < (float)vp.Value.X || x > (float)(vp.Value.X + vp.Value.Width) || y < (float)vp.Value.Y || y > (float)(vp.Value.Y + vp.Value.Height))
				{
					return false;
				}
				width = vp.Value.Width;
				height = vp.Value.Height;
				x -= (float)vp.Value.X;
				y -= (float)vp.Value.Y;
			}
			else
			{
				width = screenScaler.BaseSize().W;
				height = screenScaler.BaseSize().H;
			}
			// Rejects an empty area and a projection without x or y scale, which would make the
			// divisions below meaningless.
			if (width <= 0 || height <= 0 || projection.M11 == 0f || projection.M22 == 0f)
			{
				return false;
			}
			x = (float)width - x;
			y = (float)height - y;
			Vector3 rayView = new Vector3((2f * x / (float)width - 1f) / projection.M11, (0f - (2f * y / (float)height - 1f)) / projection.M22, 1f);
			Vector3 rayWorld = new Vector3
			{
				X = rayView.X * inverseView.M11 + rayView.Y * inverseView.M21 + rayView.Z * inverseView.M31,
				Y = rayView.X * inverseView.M12 + rayView.Y * inverseView.M22 + rayView.Z * inverseView.M32,
				Z = rayView.X * inverseView.M13 + rayView.Y * inverseView.M23 + rayView.Z * inverseView.M33
			};
			Vector3 origin = new Vector3
			{
				X = inverseView.M41,
				Y = inverseView.M42,
				Z = inverseView.M43
			};
			// A ray parallel to the plane never meets it, so the result is left unchanged and
			// false is returned.
			if (rayWorld.Z == 0f)
			{
				return false;
			}
			float t = (planeZ - origin.Z) / rayWorld.Z;
			result.X = origin.X + t * rayWorld.X;
			result.Y = origin.Y + t * rayWorld.Y;
			if (result.Z != planeZ)
			{
				result.Z = planeZ;
			}
			return true;
		}

		public Vector2 ProjectToScreen(in Vector3 point3dIn, bool scaleToBase = true)
		{
			// Uses the active viewport and the current projection, view and world. With
			// scaleToBase, the device pixels are multiplied by the screen scaler's inverseScale to
			// give base-screen coordinates.
			Vector3 vector = ActiveViewport.Project(point3dIn, projection, view, world);
			if (!scaleToBase)
			{
				return new Vector2(vector.X, vector.Y);
			}
			return new Vector2(vector.X * screenScaler.inverseScale.X, vector.Y * screenScaler.inverseScale.Y);
		}
	}
}
