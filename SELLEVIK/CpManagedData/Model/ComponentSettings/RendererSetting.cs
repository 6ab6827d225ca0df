/*
 * Records a Renderer's enabled flag, shadow casting, shadow receiving, light probe and reflection
 * probe settings so they can be changed and later put back. The constructor or Save takes the
 * snapshot. Set, Enable and Optimize change only the live Renderer, and Restore writes the
 * snapshot back. Calls do nothing when the Renderer is null.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace CpManagedData.Model.ComponentSettings
{
	[System.Serializable] public class RendererSetting
	{
		public Renderer _renderer = null;
		public bool _enabled = false;
		public ShadowCastingMode _shadowCastMode = ShadowCastingMode.Off;
		public bool _enableReceiveShadow = false;
		public LightProbeUsage _lightProbeUsage = LightProbeUsage.Off;
		public ReflectionProbeUsage _reflectionProbeUsage = ReflectionProbeUsage.Off;
		
		/// <summary>
		/// The field is assigned only inside the null check, so a null renderer leaves every field
		/// at its default.
		/// </summary>
		public RendererSetting(Renderer r)
		{
			if(r != null)
			{
				_renderer = r;
				_enabled = _renderer.enabled;
				_shadowCastMode = _renderer.shadowCastingMode;
				_enableReceiveShadow = _renderer.receiveShadows;
				_lightProbeUsage = _renderer.lightProbeUsage;
				_reflectionProbeUsage = _renderer.reflectionProbeUsage;
			}
		}
		
		public void Save()
		{
			if(_renderer != null)
			{
				_enabled = _renderer.enabled;
				_shadowCastMode = _renderer.shadowCastingMode;
				_enableReceiveShadow = _renderer.receiveShadows;
				_lightProbeUsage = _renderer.lightProbeUsage;
				_reflectionProbeUsage = _renderer.reflectionProbeUsage;
			}
		}
		
		public void Restore()
		{
			if(_renderer != null)
			{
				_renderer.enabled = _enabled;
				_renderer.shadowCastingMode = _shadowCastMode;
				_renderer.receiveShadows = _enableReceiveShadow;
				_renderer.lightProbeUsage = _lightProbeUsage;
				_renderer.reflectionProbeUsage = _reflectionProbeUsage;
			}
		}
		
		/// <summary>
		/// This does not touch the enabled flag, which only Enable and Restore change.
		/// </summary>
		public void Set(bool enableReceiveShadows, LightProbeUsage lightProbeUsage
			, ShadowCastingMode shadowCastMode, ReflectionProbeUsage refProbUsage)
		{
			if(_renderer != null)
			{
				_renderer.shadowCastingMode = shadowCastMode;
				_renderer.receiveShadows = enableReceiveShadows;
				_renderer.lightProbeUsage = lightProbeUsage;
				_renderer.reflectionProbeUsage = refProbUsage;
			}
		}
		
		public void Enable(bool enableRenderer)
		{
			if(_renderer != null)
			{
				_renderer.enabled = enableRenderer;
			}
		}
		
		/// <summary>
		/// Turns off shadow casting, shadow receiving, light probes and reflection probes, and
		/// leaves the enabled flag as it is. Optimize records nothing, so call Save first if
		/// Restore should bring back the values from just before this call.
		/// </summary>
		public void Optimize()
		{
			if(_renderer != null)
			{
				bool isReceiveShadow = false;
				LightProbeUsage lightProbeUsage = LightProbeUsage.Off;
				ShadowCastingMode shadowCastingMode = ShadowCastingMode.Off;
				ReflectionProbeUsage refProbeUsage = ReflectionProbeUsage.Off;
				
				_renderer.shadowCastingMode = shadowCastingMode;
				_renderer.receiveShadows = isReceiveShadow;
				_renderer.lightProbeUsage = lightProbeUsage;
				_renderer.reflectionProbeUsage = refProbeUsage;
			}
		}
	}
}
