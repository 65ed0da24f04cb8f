/*
 * Cycles the world lighting through a list of variations using the time within the current UTC
 * hour. Adjacent variations are blended with an ease curve. Each frame the result is written into
 * the material config, the directional light, and the sky and smoke materials. Start caches the
 * light's starting rotation and creates the single working variation that every frame overwrites.
 */
using System;
using System.Collections.Generic;
using Game.Presentation.Rendering;
using DalleMex.Common;
using UnityEngine;
using Utils;

namespace Game.Presentation.World
{
    public class WorldVariationsBehaviour : PixelUnityBehavior<PresentationContext>
    {
        /// <summary>
        /// One look of the world: material tint and fog, directional light, sky gradient and smoke
        /// colour.
        /// </summary>
        [Serializable]
        public class Variation
        {
            public string Name;
            [Header("Material config")]
            public Color AmbientLight;
            [Range(0, 3)] public float Saturation;
            [Range(0, 1)] public float ToneCorrection;
            public Color FogColorFar;
            public Color FogColorNear;
            public float FogDistance;
            [Header("Light")]
            public Color LightColor;
            public float LightIntensity;
            [Range(0, 90)] public float LightVerticalAngle;
            [Header("Skybox")]
            public Color SkyTopColor;
            public Color SkyMiddleColor;
            [Range(0, 1)] public float SkyMiddlePosition;
            [Header("Smoke")]
            public Color SmokeColor;

            /// <summary>
            /// Writes every field except Name into result, which must already exist. A blend of 0
            /// gives v1 and 1 gives v2.
            /// </summary>
            public static void Lerp(ref Variation result, Variation v1, Variation v2, float blend)
            {
                result.AmbientLight = Color.Lerp(v1.AmbientLight, v2.AmbientLight, blend);
                result.Saturation = Mathf.Lerp(v1.Saturation, v2.Saturation, blend);
                result.ToneCorrection = Mathf.Lerp(v1.ToneCorrection, v2.ToneCorrection, blend);
                result.FogColorFar = Color.Lerp(v1.FogColorFar, v2.FogColorFar, blend);
                result.FogColorNear = Color.Lerp(v1.FogColorNear, v2.FogColorNear, blend);
                result.FogDistance = Mathf.Lerp(v1.FogDistance, v2.FogDistance, blend);
                result.LightColor = Color.Lerp(v1.LightColor, v2.LightColor, blend);
                result.LightIntensity = Mathf.Lerp(v1.LightIntensity, v2.LightIntensity, blend);
                result.LightVerticalAngle = Mathf.Lerp(v1.LightVerticalAngle, v2.LightVerticalAngle, blend);
                result.SkyTopColor = Color.Lerp(v1.SkyTopColor, v2.SkyTopColor, blend);
                result.SkyMiddleColor = Color.Lerp(v1.SkyMiddleColor, v2.SkyMiddleColor, blend);
                result.SkyMiddlePosition = Mathf.Lerp(v1.SkyMiddlePosition, v2.SkyMiddlePosition, blend);
                result.SmokeColor = Color.Lerp(v1.SmokeColor, v2.SmokeColor, blend);
            }
        }

        public int DebugVariationIndex = -1;
        public List<Variation> Variations;
        /// <summary>
        /// The number of full passes through Variations per hour.
        /// </summary>
        public int CyclesPerHour = 1;
        public float MountainsFogDistance;
        public Material MountainsMaterial;
        public AFKT_Material_Config MaterialConfig;
        public Light WorldDirectionalLight;
        public Material SkyMaterial;
        public Material SmokeMaterial;
        private Variation _currentVariation;
        /// <summary>
        /// Cached so only the pitch is replaced and the light's other rotation angles stay as
        /// authored.
        /// </summary>
        private Vector3 LightEulerAngles;

        private void Start()
        {
            LightEulerAngles = WorldDirectionalLight.transform.eulerAngles;
            _currentVariation = new Variation();
            UpdateWorldParameters();
        }

        private void Update()
        {
            UpdateWorldParameters();
        }

        private void UpdateWorldParameters()
        {
            // Milliseconds since the start of the UTC hour divided by one hour give a value from 0
            // up to 1. Example: 15 minutes past gives 0.25.
            float timePercent =
                (DateTime.UtcNow.Minute * 60 * 1000 + DateTime.UtcNow.Second * 1000 + DateTime.UtcNow.Millisecond) /
                (float) (60 * 60 * 1000);
            // Scaling and then removing the whole part keeps only the position within the current
            // cycle. Example: CyclesPerHour 2 at 0.75 gives 1.5 and then 0.5.
            timePercent *= CyclesPerHour;
            timePercent -= Mathf.Floor(timePercent);

            // Example: with 4 variations and 0.6, 4 × 0.6 = 2.4, so v1 is 2, v2 is 3 and blend is
            // 0.4. The last variation wraps to the first. An empty list throws at the modulo.
            int v1Index = Mathf.Clamp((int) (Variations.Count * timePercent), 0, Variations.Count - 1);
            int v2Index = (v1Index + 1) % Variations.Count;
            
            float blend = Mathf.Clamp01((Variations.Count * timePercent) - v1Index);
            // Smoothstep (3b² − 2b³) flattens the start and end of each transition. Example: 0.4
            // becomes 0.352.
            blend = (3 - 2 * blend) * blend * blend; // ease-in-out

            Variation.Lerp(ref _currentVariation, Variations[v1Index], Variations[v2Index], blend);
            ApplyVariation(_currentVariation);
        }

        private void ApplyVariation(Variation variation)
        {
            // Config fields are set first, and ApplyPropertiesToMaterials then pushes them onto
            // the materials, so the order matters.
            MaterialConfig._AmbientLight = variation.AmbientLight;
            MaterialConfig._Saturation = variation.Saturation;
            MaterialConfig._ToneCorrection = variation.ToneCorrection;
            MaterialConfig._FogColorFar = variation.FogColorFar;
            MaterialConfig._FogColorNear = variation.FogColorNear;
            MaterialConfig._FogDistance = variation.FogDistance;
            MaterialConfig.ApplyPropertiesToMaterials();
            // The mountains' fog distance comes from a fixed field, not from the variation, and is
            // reapplied every frame.
            MountainsMaterial.SetFloat("_FogDistance", MountainsFogDistance);

            WorldDirectionalLight.color = variation.LightColor;
            WorldDirectionalLight.intensity = variation.LightIntensity;
            var euler = LightEulerAngles;
            euler.x = variation.LightVerticalAngle;
            // Only the pitch comes from the variation; the other angles keep their cached values.
            WorldDirectionalLight.transform.localEulerAngles = euler;

            MaterialUtils.SetMaterialValue(SkyMaterial, "_TopColor", variation.SkyTopColor);
            MaterialUtils.SetMaterialValue(SkyMaterial, "_MiddleColor", variation.SkyMiddleColor);
            // The horizon reuses the far fog colour, so the sky's horizon matches distant fog.
            MaterialUtils.SetMaterialValue(SkyMaterial, "_HorizonColor", variation.FogColorFar);
            MaterialUtils.SetMaterialValue(SkyMaterial, "_MiddlePosition", variation.SkyMiddlePosition);
            SmokeMaterial.SetColor("_BaseColor", variation.SmokeColor);
        }
    }
}
