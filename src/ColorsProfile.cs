/*
 * Holds one scene look as a ScriptableObject asset: lighting, fog, sky, cloud, sun, ambient
 * occlusion and rain settings. Each static Assign method takes a base profile, a blend profile and
 * a blend amount, then writes a linear mix of the two into a render target: RenderSettings, an
 * occlusion effect, the cloud material, lights or sky sprites. None of them clamps the amount, so
 * 0 gives the base values, 1 gives the blend values, and values outside that range extrapolate.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class ColorsProfile : ScriptableObject
{
    public float blendAmount = 1f;
    public Color ambientLight;
    /// <summary>
    /// Written to RenderSettings.fogEndDistance by AssignLightingAndFog, so it sets where linear
    /// fog ends.
    /// </summary>
    public float fogMaxDistance = 18f;
    public Color fogColor;
    public Color skyColorTop;
    public Color skyColorBottom;

    
    public bool overridePostProcessing;
    public PostProcessProfile overridePostProcessingProfile;

    //clouds
    public Color cloudColorAlbedo;
    /// <summary>
    /// Shows alpha and allows HDR values in the inspector, so emission can exceed 1.
    /// </summary>
    [ColorUsage(true, true)]
    public Color cloudColorEmissive;
    public Color cloudUnderLight;
    public Color sunLightColor;

    public float ambientOcclusionIntensity = 0.2f;
    public float ambientOcclusionExponent = 5;
    public float ambientOcclusionBias = 0.15f;
    public float ambientOcclusionOffset = 0.19f;
    public float ambientOcclusionBleed = 4f;

    public bool activateStorm = false;
    public int rainRate = 300;
    public float rainMovementNoiseM = 1f;



    public static void AssignAmbientOcclusion(ColorsProfile baseProfile, ColorsProfile blendProfile, float blendAmount, SSSAO.SimpleScreenSpaceAmbientOcclusion occlusion)
    {
        // Each value is base times (1 - t) plus blend times t; with exponent 5 in base, 3 in blend
        // and t 0.25, the result is 5 * 0.75 + 3 * 0.25 = 4.5.
        occlusion.m_OcclusionExponent = baseProfile.ambientOcclusionExponent * (1 - blendAmount) + blendProfile.ambientOcclusionExponent * blendAmount;
        occlusion.m_OcclusionIntensity = baseProfile.ambientOcclusionIntensity * (1 - blendAmount) + blendProfile.ambientOcclusionIntensity * blendAmount;
        occlusion.m_OcclusionBias = baseProfile.ambientOcclusionBias * (1 - blendAmount) + blendProfile.ambientOcclusionBias * blendAmount;
        occlusion.m_OcclusionOffset = baseProfile.ambientOcclusionOffset * (1 - blendAmount) + blendProfile.ambientOcclusionOffset * blendAmount;
        occlusion.m_BleedingIntensity = baseProfile.ambientOcclusionBleed * (1 - blendAmount) + blendProfile.ambientOcclusionBleed * blendAmount;
    }

    public static void AssignLightingAndFog(ColorsProfile baseProfile, ColorsProfile blendProfile, float blendAmount)
    {
        RenderSettings.ambientLight = baseProfile.ambientLight * (1 - blendAmount) + blendProfile.ambientLight * blendAmount;
        RenderSettings.fogColor = baseProfile.fogColor * (1 - blendAmount) + blendProfile.fogColor * blendAmount;
        // Distance blends the same way as the colors: base 18 and blend 10 at t 0.5 give 14.
        RenderSettings.fogEndDistance = baseProfile.fogMaxDistance * (1 - blendAmount) + blendProfile.fogMaxDistance * blendAmount;
    }

    public static void AssignCloudMaterial(ColorsProfile baseProfile, ColorsProfile blendProfile, float blendAmount, Material cloudMaterial)
    {
        cloudMaterial.SetColor("_Albedo", baseProfile.cloudColorAlbedo * (1 - blendAmount) + blendProfile.cloudColorAlbedo * blendAmount);
        cloudMaterial.SetColor("_Emission", baseProfile.cloudColorEmissive * (1 - blendAmount) + blendProfile.cloudColorEmissive * blendAmount);
    }

    public static void AssignCloudUnderLight(ColorsProfile baseProfile, ColorsProfile blendProfile, float blendAmount, Light cloudUnderLight)
    {
        cloudUnderLight.color = baseProfile.cloudUnderLight * (1 - blendAmount) + blendProfile.cloudUnderLight * blendAmount;
    }

    public static void AssignSunLightColors(ColorsProfile baseProfile, ColorsProfile blendProfile, float blendAmount, Light sunLightLight) {
        sunLightLight.color = baseProfile.sunLightColor * (1 - blendAmount) + blendProfile.sunLightColor * blendAmount;
    }

    public static void AssignSkyColors(ColorsProfile baseProfile, ColorsProfile blendProfile, float blendAmount, SpriteRenderer[] skyTop, SpriteRenderer[] skyBottom)
    {
        // Every sprite in each array gets the same mixed color; an empty array changes nothing,
        // and a null array throws before any sprite is set.
        foreach (var sky in skyTop)
        {
            sky.color = baseProfile.skyColorTop * (1 - blendAmount) + blendProfile.skyColorTop * blendAmount;
        }
        foreach (var sky in skyBottom)
        {
            sky.color = baseProfile.skyColorBottom * (1 - blendAmount) + blendProfile.skyColorBottom * blendAmount;
        }
    }
}
