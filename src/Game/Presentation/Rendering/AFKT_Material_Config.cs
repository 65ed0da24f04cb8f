/*
 * Copies the serialized shader values into every listed material when ApplyPropertiesToMaterials
 * is called. The component has no Unity messages, so it never applies them by itself.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Game.Presentation.Rendering
{
    /// <summary>
    /// Holds the world's shader settings and writes them, by property name, into its materials.
    /// </summary>
    public class AFKT_Material_Config : MonoBehaviour
    {
        public List<Material> Materials;

        /// <summary>
        /// These field names must match the shader property names exactly, because nameof passes
        /// them as the property keys. Renaming a field changes which property is written.
        /// </summary>
        public Color _AmbientLight;
        public float _Saturation;
        public float _ToneCorrection;
        public Color _FogColorFar;
        public Color _FogColorNear;
        public float _FogDistance;

        public void ApplyPropertiesToMaterials()
        {
            // The same six values are written into each material in the list, in list order.
            foreach (Material material in Materials)
            {
                MaterialUtils.SetMaterialValue(material, nameof(_AmbientLight), _AmbientLight);
                MaterialUtils.SetMaterialValue(material, nameof(_Saturation), _Saturation);
                MaterialUtils.SetMaterialValue(material, nameof(_ToneCorrection), _ToneCorrection);
                MaterialUtils.SetMaterialValue(material, nameof(_FogColorFar), _FogColorFar);
                MaterialUtils.SetMaterialValue(material, nameof(_FogColorNear), _FogColorNear);
                MaterialUtils.SetMaterialValue(material, nameof(_FogDistance), _FogDistance);
            }
        }
    }
}
